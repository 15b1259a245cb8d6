// Stand-in for ZBar's .NET binding (not served by NuGet): the members zbarcode calls.
// Scanning is handed on to ZXing.Net, for the symbologies that SetConfiguration enabled.
using System;
using System.Collections.Generic;
using System.Drawing;
using ZXing;

namespace ZBar
{
    public enum SymbolType
    {
        None,
        CODE39,
        CODE128
    }

    public enum Config
    {
        Enable
    }

    public class Symbol
    {
        public string Data { get; set; }
        public int Quality { get; set; }
    }

    public class ImageScanner : IDisposable
    {
        private readonly HashSet<SymbolType> enabled = new HashSet<SymbolType> { SymbolType.CODE39, SymbolType.CODE128 };

        // SymbolType.None stands for every symbology, as in ZBar.
        public void SetConfiguration(SymbolType symbol, Config config, int value)
        {
            List<SymbolType> types = symbol == SymbolType.None
                ? new List<SymbolType> { SymbolType.CODE39, SymbolType.CODE128 }
                : new List<SymbolType> { symbol };
            foreach (SymbolType type in types)
            {
                if (value != 0) enabled.Add(type);
                else enabled.Remove(type);
            }
        }

        public List<Symbol> Scan(Image image)
        {
            List<Symbol> symbols = new List<Symbol>();
            if (enabled.Count == 0) return symbols;

            BarcodeReader reader = new BarcodeReader { AutoRotate = true };
            reader.Options.TryHarder = true;
            reader.Options.PossibleFormats = new List<BarcodeFormat>();
            if (enabled.Contains(SymbolType.CODE39)) reader.Options.PossibleFormats.Add(BarcodeFormat.CODE_39);
            if (enabled.Contains(SymbolType.CODE128)) reader.Options.PossibleFormats.Add(BarcodeFormat.CODE_128);

            Result[] results = reader.DecodeMultiple(new Bitmap(image));
            if (results == null) return symbols;
            foreach (Result result in results)
            {
                // Quality here is the number of ZXing result points, not ZBar's quality score.
                symbols.Add(new Symbol { Data = result.Text, Quality = result.ResultPoints.Length });
            }
            return symbols;
        }

        public void Dispose()
        {
        }
    }
}
