// Stand-in for iTextSharp (not served by NuGet): the members ScanCode.GetBarCode(code) calls.
// Barcode39 draws the Code 39 bars of Code: narrow width X (at least one pixel), wide N times narrow,
// BarHeight pixels high, with a quiet zone of ten narrow widths each side; the text settings are kept only.
using System;
using System.Drawing;

namespace iTextSharp.text.pdf
{
    public class BaseFont
    {
        public string Name { get; private set; }

        /// <summary>
        /// Only the name is stored; encoding and embedded are ignored and no font is loaded, unlike
        /// iTextSharp, which loads the font and throws for one it cannot find.
        /// </summary>
        public static BaseFont CreateFont(string name, string encoding, bool embedded)
        {
            return new BaseFont { Name = name };
        }
    }

    public class Barcode39
    {
        private const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%*";

        // nine elements per character (bar, space, bar, ...), first element in the highest bit; 1 = wide
        private static readonly int[] Patterns =
        {
            0x034, 0x121, 0x061, 0x160, 0x031, 0x130, 0x070, 0x025, 0x124, 0x064,
            0x109, 0x049, 0x148, 0x019, 0x118, 0x058, 0x00D, 0x10C, 0x04C, 0x01C,
            0x103, 0x043, 0x142, 0x013, 0x112, 0x052, 0x007, 0x106, 0x046, 0x016,
            0x181, 0x0C1, 0x1C0, 0x091, 0x190, 0x0D0, 0x085, 0x184, 0x0C4, 0x0A8,
            0x0A2, 0x08A, 0x02A, 0x094
        };

        public string Code { get; set; }
        public float X { get; set; } = 0.8f;
        public float N { get; set; } = 2;
        public float InkSpreading { get; set; }
        public BaseFont Font { get; set; }
        public float Size { get; set; }
        public float Baseline { get; set; }
        public float BarHeight { get; set; }
        public bool GenerateChecksum { get; set; }
        public bool ChecksumText { get; set; }
        public bool StartStopText { get; set; }
        /// <summary>
        /// Extended is stored but never read, so text outside the Code 39 alphabet throws instead
        /// of being encoded as full ASCII, as iTextSharp does when Extended is true.
        /// </summary>
        public bool Extended { get; set; }

        public static char GetChecksum(string text)
        {
            int sum = 0;
            foreach (char c in text)
            {
                int k = Alphabet.IndexOf(c);
                if (k < 0 || c == '*') throw new ArgumentException("The character '" + c + "' is illegal in code 39.");
                sum += k;
            }
            return Alphabet[sum % 43];
        }

        public Image CreateDrawingImage(Color foreground, Color background)
        {
            string text = Code;
            if (GenerateChecksum) text += GetChecksum(text);
            text = "*" + text + "*";

            int narrow = Math.Max(1, (int)Math.Round(X));
            int wide = Math.Max(narrow + 1, (int)Math.Round(narrow * N));
            int height = Math.Max(1, (int)Math.Round(BarHeight));
            int charWidth = 6 * narrow + 3 * wide;
            int width = 20 * narrow + text.Length * (charWidth + narrow) - narrow;

            Bitmap bmp = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Brush bar = new SolidBrush(foreground))
            {
                g.Clear(background);
                int x = 10 * narrow;
                foreach (char c in text)
                {
                    int k = Alphabet.IndexOf(c);
                    if (k < 0) throw new ArgumentException("The character '" + c + "' is illegal in code 39.");
                    for (int e = 0; e < 9; e++)
                    {
                        int w = (Patterns[k] >> (8 - e) & 1) == 1 ? wide : narrow;
                        if (e % 2 == 0) g.FillRectangle(bar, x, 0, w, height);
                        x += w;
                    }
                    x += narrow;
                }
            }
            return bmp;
        }
    }
}
