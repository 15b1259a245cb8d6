/*
 * Collects, in read order, the text of each Code 39 Standard barcode that Aspose's BarCodeReader
 * finds in a bitmap. list is created first, so it is empty, not null, when nothing is found.
 */
using System.Collections.Generic;
using Aspose.BarCode.BarCodeRecognition;
using Aspose.BarCode;
using System.Drawing;

namespace WcfSolvalioLibrary.barcode
{
    public class Barcode
    {
        public void readBarcode(Bitmap bmp, out List<string> list)
        {

            list = new List<string>();
            using (BarCodeReader rdr = new BarCodeReader(bmp,
                DecodeType.Code39Standard))
            {
                while (rdr.Read())
                {
                    string Bcode = rdr.GetCodeText();
                    list.Add(Bcode);
                }
            }
        }
    }
}
