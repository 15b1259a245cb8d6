/*
 * Renders every page of a Word document to its own JPEG file at 72 dpi using Aspose.Words.
 * ConvertDocImage loads the document and gets the save format from GetSaveFormat. It then saves
 * one page per loop pass, moving PageIndex on a single reused ImageSaveOptions.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using Aspose.Words;
using Aspose.Words.Saving;


namespace WcfSolvalioLibrary.image
{
    public class CovertToImage
    {
        public static void ConvertDocImage(string wordFileName, string imageOutputPath)
        {
            try
            {
                Document doc = new Document(wordFileName);

                if (doc == null)
                {
                    throw new Exception("Word invalid or Encription Word!");
                }

                SaveFormat imgFormat = GetSaveFormat(ImageFormat.Jpeg);
                ImageSaveOptions imageOption = new ImageSaveOptions(imgFormat);
                imageOption.Resolution = 72F; //set the size of the photo

                // The loop counter is 1-based for file names, while PageIndex is 0-based: a
                // three-page document writes img_1 to img_3 from pages 0 to 2.
                for (int i = 1; i <= doc.PageCount; i++)
                {
                    imageOption.PageIndex = i - 1;
                    string imgName = "img_" + i;
                    // The extension is the format's ToString text, so the first page becomes
                    // img_1.Jpeg inside imageOutputPath.
                    string pathStr = Path.Combine(imageOutputPath, imgName) + "." + ImageFormat.Jpeg.ToString();
                    doc.Save(pathStr, imageOption);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Maps an image format to the matching Aspose.Words save format.
        /// </summary>
        private static SaveFormat GetSaveFormat(ImageFormat imageFormat)
        {
            SaveFormat result;
            // Only these four formats map to a real save format; any other image format yields
            // SaveFormat.Unknown.
            if (imageFormat.Equals(ImageFormat.Png))
                result = SaveFormat.Png;
            else if (imageFormat.Equals(ImageFormat.Jpeg))
                result = SaveFormat.Jpeg;
            else if (imageFormat.Equals(ImageFormat.Tiff))
                result = SaveFormat.Tiff;
            else if (imageFormat.Equals(ImageFormat.Bmp))
                result = SaveFormat.Bmp;
            else
                result = SaveFormat.Unknown;

            return result;
        }
    }
}
