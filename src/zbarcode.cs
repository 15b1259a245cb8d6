/*
 * Reads barcodes from an uploaded image. The stream is decoded into a bitmap, converted to
 * grayscale, and scanned with ZBar limited to Code 39 and Code 128. Each decoded value that passes
 * the IsMinovioCode format check is cut to its first 8 characters and added to Result.Detail. Any
 * exception is logged and returned as an error Result instead of being thrown, so callers inspect
 * Title and Detail rather than catching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using ZBar;

namespace WcfSolvalioLibrary
{
    public class zbarcode
    {
        public Result GetBarCode(System.IO.Stream stream)
        {
            Result result = new Result();
            try
            {
                using (Bitmap bmp = new Bitmap(stream))
                {
                    using (Bitmap bitmap = MakeGrayscale3(bmp))
                    using (ImageScanner scanner = new ImageScanner())
                    {
                        // Configuring SymbolType.None applies to every symbology, so the 0
                        // disables all of them and the next two lines re-enable only Code 39 and
                        // Code 128.
                        scanner.SetConfiguration(ZBar.SymbolType.None, Config.Enable, 0);
                        scanner.SetConfiguration(ZBar.SymbolType.CODE39, Config.Enable, 1);
                        scanner.SetConfiguration(ZBar.SymbolType.CODE128, Config.Enable, 1);

                        List<Symbol> symbols = scanner.Scan(bitmap);

                        if (symbols != null && symbols.Count > 0)
                        {
                            Log.WriteLog("ScanCode Result Count: " + symbols.Count);

                            string barcode;
                            foreach (Symbol s in symbols)
                            {
                                // Duplicates are not removed, so the same code read twice is added
                                // twice.
                                if (IsMinovioCode(s.Data))
                                {
                                    barcode = s.Data.Substring(0, 8);
                                    Log.WriteLog("Barode: " + barcode);
                                    result.Detail.Add(barcode);
                                }
                            }
                        }
                        
                        // On this path Detail is never left empty; an empty string means no
                        // matching code was found.
                        if (result.Detail.Count == 0)
                            result.Detail.Add("");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("ScanCode Error: "+ex.Message);
                // Title is set only here, so it marks the failure path.
                result.Title = "Error";
                result.Detail.Add("Cannot found code from image.");
            }
            return result;
        }

        /// <summary>
        /// Accepts three shapes. The first is any 8 characters. The second is 8 digits plus a Mod
        /// 43 check character, so "12345678-" passes because its digits sum to 36, which maps to
        /// '-'. The third is 10 characters containing a dash, with 8 digits before the first dash,
        /// such as "12345678-X".
        /// </summary>
        private bool IsMinovioCode(string mCode)
        {
            if (mCode.Length == 8)
            { 
                // do nothing
            }
            else if (mCode.Length == 9)
            {
                string str1 = mCode.Substring(0, 8);
                if (IsNumber(str1))
                {
                    string checkChar = GetMod43(str1);
                    if (checkChar != mCode.Substring(8, 1))
                    {
                        return false;
                    }
                }
                else
                    return false;
            }
            else if (mCode.Length == 10)
            {
                if (mCode.Contains("-"))
                {
                    string[] codes = mCode.Split('-');
                    if (codes[0].Length == 8)
                    {
                        if (!IsNumber(codes[0]))
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false; 

            return true; 
        }

        /// <summary>
        /// Treats anything Convert.ToInt64 accepts as a number, so a digit string too large for a
        /// long is rejected.
        /// </summary>
        private bool IsNumber(string mCode)     // quick check
        {
            bool flag = false;
            try
            {
                System.Convert.ToInt64(mCode);
                flag = true;
            }
            catch
            {
                flag = false;
            }
            return flag;
        }

        //-----func for checking barcode string is correct or not
        private string GetMod43(string data)
        {
            // Sums the digit values and picks the character at sum mod 43 from the Code 39
            // character set: "12345678" sums to 36, and index 36 is '-'. Every character must be a
            // digit, or Convert.ToInt32 throws.
            string table = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
            int sum = 0;
            int i = 0;
            for (i = 0; i < data.Length; i++)
            {
                sum += System.Convert.ToInt32(data.Substring(i, 1));
            }
            int mod = sum % 43;
            string mCode = table.Substring(mod, 1);
            return mCode;
        }

        private void ScanBarCode(string fileName)
        {
            DateTime startTime = DateTime.Now;

            using (Image img = Image.FromFile(fileName))
            using (Bitmap bitmap = MakeGrayscale3((Bitmap)img))
            using (ImageScanner scanner = new ImageScanner())
            {
                scanner.SetConfiguration(ZBar.SymbolType.None, Config.Enable, 0);
                scanner.SetConfiguration(ZBar.SymbolType.CODE39, Config.Enable, 1);
                scanner.SetConfiguration(ZBar.SymbolType.CODE128, Config.Enable, 1);

                List<Symbol> symbols = scanner.Scan(bitmap);

                if (symbols != null && symbols.Count > 0)
                {
                    string result = string.Empty;
                    symbols.ForEach(s => result += "Barcode:" + s.Data + " Quality:" + s.Quality + Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// Each output channel becomes 0.3R + 0.59G + 0.11B with alpha kept, so pure red (255,0,0)
        /// turns into a gray of about 76. The new bitmap belongs to the caller, which must dispose
        /// it.
        /// </summary>
        public Bitmap MakeGrayscale3(Bitmap original)
        {
            //create a blank bitmap the same size as original
            Bitmap newBitmap = new Bitmap(original.Width, original.Height);

            //get a graphics object from the new image
            using Graphics g = Graphics.FromImage(newBitmap);

            //create the grayscale ColorMatrix
            ColorMatrix colorMatrix = new ColorMatrix(
               new float[][]
              {
                 new float[] {.3f, .3f, .3f, 0, 0},
                 new float[] {.59f, .59f, .59f, 0, 0},
                 new float[] {.11f, .11f, .11f, 0, 0},
                 new float[] {0, 0, 0, 1, 0},
                 new float[] {0, 0, 0, 0, 1}
              });

            //create some image attributes
            using ImageAttributes attributes = new ImageAttributes();

            //set the color matrix attribute
            attributes.SetColorMatrix(colorMatrix);

            //draw the original image on the new image
            //using the grayscale color matrix
            g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
               0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);

            //dispose the Graphics object
            g.Dispose();
            return newBitmap;
        }

    }
}
