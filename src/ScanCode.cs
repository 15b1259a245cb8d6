/*
 * Decodes barcodes from uploaded images, saves uploaded signature images and draws Code 39
 * barcodes with iTextSharp. Except for the drawing method, results come back in a Result whose
 * Title is "OK" or "Error" and whose Detail holds decoded text, a saved path or a message.
 * Decoding goes through ZXing, optionally after ImagePro.Resize shrinks large pictures, or through
 * the Aspose-based Barcode reader, whose hits GetBarCodeQ filters with IsMinovioCode, IsNumber and
 * GetMod43. File names join the current time with a new GUID, so calls in the same second still
 * differ. Each Result-returning method catches its own exceptions, so callers check Title instead
 * of catching.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;

using iTextSharp.text.pdf;

using ZXing;

namespace WcfSolvalioLibrary
{
    class ScanCode
    {
        /// <summary>
        /// 获取条形码
        /// </summary>
        /// <param name="type">图片类型 (bmp/jpg/gif/png)</param>
        /// <param name="ImgIn">图片Base64加密字符串</param>
        /// <returns>条形码</returns>        
        public Result GetBarCode(string type, string ImgIn)
        {
            Result rRet = new Result();
            string fileFullName = null;

            try
            {
                string code = "";

                // 得到图片文件全名并转化 (a name of its own for each call)
                string fileTime = DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Guid.NewGuid().ToString("N");
                string baseDir = @"C:\work\2018\html5\barcode\";
                // type goes straight into the file name and ends up as its extension.
                fileFullName = Path.GetFullPath(baseDir + fileTime + "_temp." + type);
                // The file must sit in the same folder as a name built without type. A type
                // holding a separator, such as "a\b", moves the file into another folder and is
                // rejected.
                if (!string.Equals(Path.GetDirectoryName(fileFullName), Path.GetDirectoryName(Path.GetFullPath(baseDir + fileTime)), StringComparison.OrdinalIgnoreCase))
                {
                    // Cleared so that the catch block does not delete a file outside the base
                    // folder.
                    fileFullName = null; // not this folder's: left alone
                    throw new ArgumentException("Invalid image type.");
                }
                if (System.IO.File.Exists(fileFullName))
                {
                    System.IO.File.Delete(fileFullName);
                }

                // Line breaks and spaces are dropped before decoding. Text that is still not valid
                // Base64 throws FormatException and ends in the Error result.
                ImgIn = ImgIn.Replace("\r\n", string.Empty);
                ImgIn = ImgIn.Replace(" ", string.Empty);
                byte[] b = Convert.FromBase64String(ImgIn);

                using (MemoryStream ms = new MemoryStream(b))
                {
                    using (Bitmap bmp = (Bitmap)Image.FromStream(ms))
                    {
                        // The bitmap is written in JPEG format whatever extension type gives.
                        // Decoding uses the in-memory bitmap, and the file is deleted again on
                        // both the success and the error path.
                        bmp.Save(fileFullName, ImageFormat.Jpeg);

                        // c# - How to set TryInverted option with zxing dotnet? - Stack Overflow
                        // https://stackoverflow.com/questions/22116193/how-to-set-tryinverted-option-with-zxing-dotnet

                        // C# Barcode-Scanner auf Bildern suchen [MVPS.NET]
                        // http://www.activevb.de/tipps/vb2010tipps/tipp0666.html

                        ZXing.BarcodeReader reader = new BarcodeReader { AutoRotate = true, TryInverted = true };
                        var result = reader.Decode(bmp);
                        // Decode returns null when no barcode is found. Calling ToString on null
                        // then throws, so such images end in the Error branch.
                        code = result.ToString().Trim();
                        
                    }

                }

                rRet.Title = "OK";
                            
                rRet.Detail.Add(code);

                if (System.IO.File.Exists(fileFullName))
                {
                    System.IO.File.Delete(fileFullName);
                }

            }
            catch(Exception ex)
            {
                rRet.Title = "Error";
                rRet.Detail.Add("Cannot found barcode from image.");
                if (fileFullName != null && System.IO.File.Exists(fileFullName))
                {
                    System.IO.File.Delete(fileFullName);
                }
                
            }

            return rRet;

            
        }

        /// <summary>
        /// 获取条形码
        /// </summary>
        /// <param name="stream">图片数据流</param>
        /// <returns>条形码</returns>        
        public Result GetBarCode(System.IO.Stream stream)
        {
            Result rRet = new Result();
            
            try
            {
                
                string code = "";
                // c# - How to set TryInverted option with zxing dotnet? - Stack Overflow
                // https://stackoverflow.com/questions/22116193/how-to-set-tryinverted-option-with-zxing-dotnet

                // C# Barcode-Scanner auf Bildern suchen [MVPS.NET]
                // http://www.activevb.de/tipps/vb2010tipps/tipp0666.html

                using (Bitmap processedBmp = new Bitmap(stream))
                {
                    int method = 0;
                    Bitmap bmp;
                    // Images longer than 600 px are shrunk to fit 600x400 when landscape or
                    // 400x600 otherwise. For example, 1800x900 gives f=1/3 and becomes 600x300.
                    if (processedBmp.Width > processedBmp.Height)
                    {
                        if (processedBmp.Width > 600)
                        {
                            bmp = ImagePro.Resize(processedBmp, new Size(600, 400));
                            method = 1;
                        }
                        else
                        {
                            bmp = processedBmp;
                        }
                    }
                    else // width < height
                    {
                        if (processedBmp.Height > 600)
                        {
                            bmp = ImagePro.Resize(processedBmp, new Size(400, 600));
                            method = 1;
                        }
                        else
                        {
                            bmp = processedBmp;
                        }
                    }

                    ZXing.BarcodeReader reader = new BarcodeReader { AutoRotate = true, TryInverted = true };
                    var result = reader.Decode(bmp);

                    // Unlike the string overload, no result leaves code empty, so the Result is
                    // "OK" with one empty string.
                    if (result != null) code = result.ToString().Trim();

                    // method 1 means bmp is a new bitmap owned here. Otherwise bmp is processedBmp
                    // itself, which the using block disposes.
                    if (method == 1)
                    {
                        bmp.Dispose();
                        bmp = null;
                    }
                   
                }

                rRet.Title = "OK";

                rRet.Detail.Add(code);

            }
            catch (Exception ex)
            {
                rRet.Title = "Error";
                rRet.Detail.Add("Cannot found code from image.");

            }

            return rRet;

        }


        /// <summary>
        /// 上传签名文件
        /// </summary>
        /// <param name="ImgIn">图片Base64加密字符串</param>
        /// <returns>结果</returns>        
        public Result UploadImage(string ImgIn)
        {
            Result rRet = new Result();

            try
            {
                
                
                ImgIn = ImgIn.Replace("\r\n", string.Empty);
                // Form encoding turns a Base64 '+' into a space, so spaces are mapped back to '+'
                // here. GetBarCode(string, string) instead removes them.
                ImgIn = ImgIn.Replace(" ", "+");
                string code = "";
                
                // 得到图片文件全名并转化 (a name of its own for each call)
                string fileTime = DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Guid.NewGuid().ToString("N");
                string fileFullName = @"C:\work\2018\html5\Signature\Signature2\" + fileTime + "_temp.png";
                // The folder on E:\ is used whenever that drive exists; otherwise the C:\ folder
                // is used.
                if (Directory.Exists(@"E:\"))
                {
                    fileFullName = @"E:\brimswebservice\server\signatures\" + fileTime + "_temp.png";
                }
                if (System.IO.File.Exists(fileFullName))
                {
                    System.IO.File.Delete(fileFullName);
                }

                // The decoded bytes are written as they are, with no check that they form an
                // image. On success Detail holds an empty string, not the path.
                using (FileStream fs = new FileStream(fileFullName, FileMode.Create))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        byte[] bFile = Convert.FromBase64String(ImgIn);
                        bw.Write(bFile);
                        bw.Close();
                    }
                }

                rRet.Title = "OK";

                rRet.Detail.Add(code);

            }
            catch (Exception ex)
            {
                rRet.Title = "Error";
                rRet.Detail.Add("image data error.");

            }

            return rRet;


        }

        /// <summary>
        /// 从网络流读取图片信息
        /// </summary>
        /// <param name="stream">图片数据流</param>
        public Result SendFile(System.IO.Stream stream)
        {
            Result rRet = new Result();

            try
            {
                // 得到图片文件全名并转化 (a name of its own for each call)
                string fileTime = DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Guid.NewGuid().ToString("N");
                string fileFullName = "";
                // The folder is chosen as in UploadImage, but the name has no "_temp" part.
                if (!Directory.Exists(@"E:\"))
                {
                    fileFullName = @"C:\work\2018\html5\Signature\Signature2\" + fileTime + ".png";   
                }
                else
                {
                    fileFullName = @"E:\brimswebservice\server\signatures\" + fileTime + ".png";
                }
                
                // A failed delete is ignored; Save below then overwrites the file or throws.
                if (System.IO.File.Exists(fileFullName))
                {
                    try
                    {
                        System.IO.File.Delete(fileFullName);
                    }
                    catch
                    {
                       
                    }
                    
                }

                Log.WriteLog("File: " + fileFullName);

                using (Bitmap bmp = new Bitmap(stream))
                {
                    // Whatever format the stream held is re-encoded as PNG.
                    bmp.Save(fileFullName, ImageFormat.Png);
                }

                Log.WriteLog("Save Image File Process is OK.");

                rRet.Title = "OK";

                // The full saved path is what the caller receives on success.
                rRet.Detail.Add(fileFullName);

               
            }
            catch(Exception ex)
            {
                rRet.Title = "Error";
                rRet.Detail.Add("Cannot found code from image.");

            }

            return rRet;

        }

        /// <summary>
        /// Returns a System.Drawing.Image that the caller must dispose. An invalid code surfaces as
        /// an exception from iTextSharp, since nothing is caught here.
        /// </summary>
        public System.Drawing.Image GetBarCode(string code )
        {
            Barcode39 p = new Barcode39();

            p.Code = code;
            // X is the narrow bar width and N the wide-to-narrow ratio, so wide bars are 2.4
            // units.
            p.X = 0.8f;
            p.InkSpreading = 0;
            p.N = 3;
            p.Font = iTextSharp.text.pdf.BaseFont.CreateFont("Helvetica", "winansi", false);
            p.Size = 10;
            p.Baseline = 10f;
            p.BarHeight = 28f;
            // A Code 39 check character is added and printed, together with the start/stop
            // characters. Extended false keeps the basic character set.
            p.GenerateChecksum = true;
            p.ChecksumText = true;
            p.StartStopText = true;
            p.Extended = false;

            System.Drawing.Image img = p.CreateDrawingImage(Color.Black, Color.White);

            return img;

        }

        public Result GetBarCodeQ(System.IO.Stream stream)
        {
            Result rRet = new Result();

            try
            {
                List<string> list;
                using (Bitmap bmp = new Bitmap(stream))
                {
                    Log.WriteLog("ScanCode GetBarCode start.");

                    // C# JAVA BARCODE READING LIBRARY | Aspose.BarCode for .NET and Java - Read Barcode from Image or Stream
                    // https://products.aspose.com/total/barcode-for-net-java/BarCodeRecognition-How-to-Read-Barcode-from-Image-or-Stream-in-Csharp-2/
                    // http://www.aspose-net-doc.com/api/Aspose.BarCode.BarCodeRecognition.BarCodeReader
                    barcode.Barcode c = new barcode.Barcode();
                    
                    c.readBarcode(bmp, out list);

                }
                // list is still readable here because readBarcode assigned it before the bitmap
                // was disposed.
                Log.WriteLog("ScanCode Result Count: " + list.Count);
                rRet.Title = "OK";

                foreach(string li in list)
                {
                    Log.WriteLog("ScanCode Result: " + li);
                    // Only texts that pass IsMinovioCode are kept, and each is cut to its first 8
                    // characters, so "23123101-2" is returned as "23123101".
                    if (IsMinovioCode(li)) rRet.Detail.Add(li.Substring(0,8));
                }

                // An "OK" result always has at least one entry, empty when no code qualified.
                if(rRet.Detail.Count == 0) rRet.Detail.Add("");
                

            }
            catch (Exception ex)
            {
                rRet.Title = "Error";
                rRet.Detail.Add("Cannot found code from image.");

            }

            return rRet;

        }

        /// <summary>
        /// Accepts three shapes: any 8 characters; 8 numeric characters plus a matching mod-43
        /// check character; or 10 characters whose part before the first '-' has 8 numeric
        /// characters.
        /// </summary>
        private bool IsMinovioCode(string mCode)
        {
            //CODE23123100
            //CODE23123101-2
            //CODE23123110-0

            if (mCode.Length == 8)
            {
                // only pro#
            }
            else if (mCode.Length == 9)
            {
                // pro#+MOD43
                string code8 = mCode.Substring(0, 8);
                if (IsNumber(code8))
                {
                    string code = GetMod43(code8);
                    // "231231000" is accepted here, because the digit sum 12 selects the table
                    // entry "C" and not "0".
                    if (code != mCode.Substring(8, 1))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }
            else if (mCode.Length == 10)
            {
                if (mCode.Contains("-"))
                {
                    string[] mRet = mCode.Split(new char[] { '-' });
                    // The 10-character form accepts "23123110-0" but rejects "1234-56789", whose
                    // first part has only 4 characters.
                    if (mRet[0].Length == 8)
                    {
                        if (!IsNumber(mRet[0]))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;

        }


        /// <summary>
        /// Accepts whatever Convert.ToInt64 parses, so a leading sign or surrounding whitespace
        /// also counts as a number.
        /// </summary>
        private bool IsNumber(string mCode)
        {
            bool bRet = false;
            try
            {
                Convert.ToInt64(mCode);
                bRet = true;
            }
            catch
            {
                bRet = false;
            }


            return bRet;
        }

        // Reference: http://www.aspose-net-doc.com/api/Aspose.BarCode.BarCodeGeneration.Barcode39

        private string GetMod43(string data)
        {
            // Data Table for MOD 43
            string B = @"0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

            int h = 0;
            for (int i = 0; i < data.Length; i++)
            {
                // Each character is converted on its own and must be a digit; any other character
                // makes Convert.ToInt32 throw FormatException.
                h = h + System.Convert.ToInt32(data.Substring(i, 1));
            }

            // For "23123100" the digits sum to 12, and 12 % 43 = 12 picks "C" from B.
            int ModIdx = h % 43;
            string Code39 = B.Substring(ModIdx, 1);

            return Code39;
        }


    }
}
