/*
 * Calls Process directly with codes made by Db.Enc, the phone number plus comma-separated fields,
 * paired with a check number equal to the digit sum of the code's last field. For example, ",4096"
 * goes with "19", ",123" with "6" and ",55" with "10". The bar code tests draw images with
 * GetBarCode or the ZXing writer and feed them back to the readers. Tests that need the seeded
 * asset call Db.Reset first.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using WcfSolvalioLibrary;
using Xunit;
using BarcodeFormat = ZXing.BarcodeFormat;
using BarcodeWriter = ZXing.BarcodeWriter;

namespace Tests
{
    // The codes the phones send (Key cipher text with a digit sum) and the Pro# bar codes.
    public class CodeTests
    {
        private readonly Process p = new Process();

        [Fact]
        public void SmsRecordIsAddedAndFetchedWithItsCodes()
        {
            Db.Reset();
            Result r = p.AddSmsRecord(Db.Enc(512, Db.PHONE + ",4096"), "PICKUP", "Order 77 ready", "19");
            Assert.Equal("OK", r.Title);
            string id = r.Detail[0];
            // The returned id is the new row's ID, and the row belongs to asset 100, the asset
            // whose phone is Db.PHONE.
            Assert.Equal(id, Db.Rows("SELECT ID FROM SmsRecord WHERE NoticeInfo='Order 77 ready' AND Asset_ID=100").Rows[0]["ID"].ToString());

            r = p.GetSmsRecord(Db.Enc(512, Db.PHONE + "," + id + ",123"), "6");
            Assert.Equal(new[] { "{\"NoticeType\":\"PICKUP\",\"NoticeInfo\":\"Order 77 ready\"}" }, r.Detail);
            // Fetching a record changes its NoticeStatus, so a second fetch finds it already
            // marked.
            Assert.Equal("fetched by phone", Db.Rows("SELECT NoticeStatus FROM SmsRecord").Rows[0][0]);
            // An id with no matching row gets a message, not an exception.
            Assert.Equal("Wrong Notice.", p.GetSmsRecord(Db.Enc(512, Db.PHONE + ",999,123"), "6").Detail[0]);

            r = p.SendSmsRecord(Db.Enc(512, Db.PHONE + "," + id + ",55"), "10");
            Assert.Equal(2, r.Detail.Count);
            // SendSmsRecord returns a new code and its check number, which GetSmsRecord accepts as
            // is. Offset 15 is just past the opening {"NoticeType":" of the record's JSON.
            Assert.Equal("PICKUP", p.GetSmsRecord(r.Detail[0], r.Detail[1]).Detail[0].Substring(15, 6));
        }

        [Fact]
        public void CodesWithAWrongSumOrAnotherNumberAreRefused()
        {
            // 4+0+9+6 is 19, so 18 is refused. On the following lines, 5 and 7 are one off the 6
            // that belongs with ",123".
            Assert.Equal("Error: wrong code", p.AddSmsRecord(Db.Enc(512, Db.PHONE + ",4096"), "T", "I", "18").Detail[0]);
            Assert.Equal("Error: wrong code", p.SendSmsRecord(Db.Enc(512, Db.PHONE + ",4096"), "19").Detail[0]);
            Assert.Equal("Error: wrong code", p.GetSmsRecord(Db.Enc(512, Db.PHONE + ",1,123"), "5").Detail[0]);
            Assert.Equal("Error: wrong code", p.GetFileListNotcie(Db.Enc(512, Db.PHONE + ",ORD_DTL,123"), "7").Detail[0]);
            // Cipher text made with another number than 512 fails to decrypt and throws out of the
            // call instead of giving the wrong-code answer.
            Assert.ThrowsAny<CryptographicException>(() => p.AddSmsRecord(Db.Enc(256, Db.PHONE + ",4096"), "T", "I", "19"));
            Assert.ThrowsAny<CryptographicException>(() => p.GetSmsRecord(Db.Enc(128, Db.PHONE + ",1,123"), "6"));
            Assert.ThrowsAny<CryptographicException>(() => p.GetFileDataNotcie(Db.Enc(256, Db.PHONE + ",ORD_DTL,123"), "6"));
        }

        [Fact]
        public void TextThatIsNoCipherTextIsWrongFormat()
        {
            // Exact answer for input that cannot be decrypted, whichever argument is at fault.
            string wrong = "{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Input Data is wrong format.\"}";
            Assert.Equal(wrong, p.UploadOrderUpdate("plain", "text", "OrdSttSbm", "x", "").Detail[0]);
            // The app code is valid cipher text here, but "%%%" is not Base64.
            Assert.Equal(wrong, p.UploadScanData(Db.Enc(256, Db.PHONE), "%%%", "[]").Detail[0]);
        }

        [Fact]
        public void GetCodeReadsTheProNumberGetBarCodeDrew()
        {
            // GetBarCode draws the Pro# as an image stream, and GetCode reads the same eight
            // digits back.
            Result r = p.GetCode(p.GetBarCode("23123100"));
            Assert.Equal("OK", r.Title);
            Assert.Equal(new[] { "23123100" }, r.Detail);
        }

        [Fact]
        public void ZbarcodeReadsTheProNumberGetBarCodeDrew()
        {
            // A second reader, zbarcode, gets the same text from the same image.
            Assert.Equal(new[] { "23123100" }, new zbarcode().GetBarCode(p.GetBarCode("23123100")).Detail);
        }

        [Fact]
        public void SendFileSavesThePostedImageAsPng()
        {
            Result r = p.SendFile(p.GetBarCode("23123100"));
            Assert.Equal("OK", r.Title);
            Assert.Equal(ImageFormat.Png, Image.FromFile(r.Detail[0]).RawFormat);
            // a second file in the same second gets a name of its own
            Assert.NotEqual(r.Detail[0], p.SendFile(p.GetBarCode("23123101")).Detail[0]);
            Assert.True(File.Exists(r.Detail[0]));
            // A single byte is not an image, so nothing is saved and a message is returned.
            Assert.Equal("Cannot found code from image.", p.SendFile(new MemoryStream(new byte[] { 1 })).Detail[0]);
        }

        [Fact]
        public void UploadImageTakesBase64Only()
        {
            // Files left by earlier runs are noted, so only this test's uploads are compared.
            string[] before = Directory.GetFiles(".", "*_temp.png");
            Assert.Equal(new[] { "" }, p.UploadImage(Convert.ToBase64String(new byte[] { 1, 2 })).Detail);
            Assert.Equal("OK", p.UploadImage(Convert.ToBase64String(new byte[] { 3 })).Title);
            // each upload is kept, under a name of its own
            Assert.Equal(new[] { "1,2", "3" }, Directory.GetFiles(".", "*_temp.png").Except(before)
                .Select(f => string.Join(",", File.ReadAllBytes(f))).OrderBy(b => b));
            // "%%" is not Base64.
            Assert.Equal("image data error.", p.UploadImage("%%").Detail[0]);
            Assert.Equal("Input Data is null or empty.", p.GetImageByte("", "p").Detail[0]);
        }

        [Fact]
        public void GetBarcodeReadsABase64ImageOfAPlainType()
        {
            Db.Reset();
            MemoryStream png = new MemoryStream();
            Image.FromStream(p.GetBarCode("23123100")).Save(png, ImageFormat.Png);
            string data = Convert.ToBase64String(png.ToArray());
            // The answer carries a C after the eight-digit Pro#.
            Assert.Equal(new[] { "23123100C" }, p.GetBarcode(Db.PHONE, "png", data).Detail);
            // A type holding path segments is not taken as a plain type, and the call answers as
            // if no code were found.
            Assert.Equal(new[] { "Cannot found barcode from image." }, p.GetBarcode(Db.PHONE, "png/../../x", data).Detail);
        }

        /// <summary>
        /// Eight digits are kept as they are. A ninth digit is dropped when it equals the digit sum
        /// of the first eight (1+5=6 for 10000005) and empties the result otherwise. A suffix after
        /// a hyphen is dropped. A non-digit or a seven-digit code gives "".
        /// </summary>
        [Theory]
        [InlineData("12345678", "12345678")]
        [InlineData("100000056", "10000005")]
        [InlineData("100000057", "")]
        [InlineData("12345678-1", "12345678")]
        [InlineData("1234567A-1", "")]
        [InlineData("1234567", "")]
        public void GetCodeKeepsProNumbersOnly(string code, string pro)
        {
            BarcodeWriter writer = new BarcodeWriter { Format = BarcodeFormat.CODE_39 };
            writer.Options.Width = 400;
            writer.Options.Height = 80;
            MemoryStream image = new MemoryStream();
            writer.Write(code).Save(image, ImageFormat.Png);
            // The stream is rewound so that GetCode reads the image from its first byte.
            image.Position = 0;
            Assert.Equal(new[] { pro }, p.GetCode(image).Detail);
        }
    }
}
