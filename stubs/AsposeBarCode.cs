// Stand-in for Aspose.BarCode (not served by NuGet): the members Barcode.readBarcode calls.
// Reading is handed on to ZXing.Net: every symbol of the asked type found in the image, one per Read().
using System;
using System.Collections.Generic;
using System.Drawing;
using ZXing;

namespace Aspose.BarCode
{
    public enum DecodeType
    {
        Code39Standard
    }
}

namespace Aspose.BarCode.BarCodeRecognition
{
    public class BarCodeReader : IDisposable
    {
        private readonly Result[] results;
        private int current = -1;

        public BarCodeReader(Bitmap image, DecodeType type)
        {
            BarcodeReader reader = new BarcodeReader { AutoRotate = true, TryInverted = true };
            reader.Options.PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.CODE_39 };
            reader.Options.TryHarder = true;
            results = reader.DecodeMultiple(image) ?? new Result[0];
        }

        public bool Read()
        {
            current++;
            return current < results.Length;
        }

        public string GetCodeText()
        {
            return results[current].Text;
        }

        public void Dispose()
        {
        }
    }
}
