// Stand-in for Aspose.Words (needs a paid licence): the members CovertToImage calls.
// A document renderer is not rebuilt: the file is opened and read, and each page is written as a blank
// letter-size page image at the resolution and in the format asked.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Aspose.Words.Saving;

namespace Aspose.Words
{
    public enum SaveFormat
    {
        Unknown,
        Png,
        Jpeg,
        Tiff,
        Bmp
    }

    public class Document
    {
        public Document(string fileName)
        {
            File.ReadAllBytes(fileName);
            PageCount = 1;
        }

        public int PageCount { get; private set; }

        public void Save(string fileName, ImageSaveOptions options)
        {
            if (options.PageIndex < 0 || options.PageIndex >= PageCount) throw new ArgumentOutOfRangeException("PageIndex");
            using (Bitmap page = new Bitmap((int)(8.5 * options.Resolution), (int)(11 * options.Resolution)))
            {
                using (Graphics g = Graphics.FromImage(page)) g.Clear(Color.White);
                page.Save(fileName, GetImageFormat(options.SaveFormat));
            }
        }

        private static ImageFormat GetImageFormat(SaveFormat format)
        {
            switch (format)
            {
                case SaveFormat.Png: return ImageFormat.Png;
                case SaveFormat.Jpeg: return ImageFormat.Jpeg;
                case SaveFormat.Tiff: return ImageFormat.Tiff;
                case SaveFormat.Bmp: return ImageFormat.Bmp;
                default: throw new ArgumentException("Unknown image save format.");
            }
        }
    }
}

namespace Aspose.Words.Saving
{
    public class ImageSaveOptions
    {
        public ImageSaveOptions(SaveFormat saveFormat)
        {
            SaveFormat = saveFormat;
            Resolution = 96;
        }

        public SaveFormat SaveFormat { get; private set; }
        public float Resolution { get; set; }
        public int PageIndex { get; set; }
    }
}
