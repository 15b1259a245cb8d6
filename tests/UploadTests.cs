/*
 * Calls each writing job on Process with a phone's input, then checks the answer's Title and
 * Detail and reads back the rows or files the job wrote. The constructor resets the database
 * before every test, so each test sets up only the extra rows it needs. Some tests also break the
 * schema for a moment, or send bad input, to check how errors come back. Files are looked up by
 * name under the current directory, and the newest match is taken.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using WcfSolvalioLibrary;
using Xunit;

namespace Tests
{
    // The jobs that write: what each answers and what it wrote.
    public class UploadTests
    {
        private readonly Process p = new Process();

        public UploadTests()
        {
            Db.Reset();
        }

        [Fact]
        public void UploadDailyLog()
        {
            // DlStamp 1700000000000 gives DL_Day "20231114" and DL_Stamp 22:13:20, the UTC time of
            // that stamp.
            Result r = p.UploadDailyLog(Db.PHONE, "[{\"DlPin\":\"PIN1\",\"DlUser\":\"driver\",\"DlName\":\"Joe\",\"DlApp\":1,\"DlType\":7,\"DlMode\":2,\"DlStamp\":1700000000000,\"DlNote\":\"break\"}]");
            Assert.Equal("OK", r.Title);
            DataRow row = Db.Rows("SELECT * FROM DailyLog").Rows[0];
            Assert.Equal("20231114", row["DL_Day"]);
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20), row["DL_Stamp"]);
            Assert.Equal(7, row["DL_Type"]);
            // a record that fails is not hidden by the next one
            r = p.UploadDailyLog(Db.PHONE, "[{\"DlStamp\":999999999999999999},{\"DlStamp\":1700000000000}]");
            Assert.Equal(new[] { "Error for saving Daily Log Data into SOLVALIO Database." }, r.Detail);
        }

        [Fact]
        public void UploadOrdDataInsertsThenUpdatesAScanWithinThreeMinutes()
        {
            // The doubled braces are literal braces for string.Format; {0} fills in the piece
            // count and {1} the scan time in milliseconds.
            string scan = "{{\"AssetId\":100,\"OrderId\":5,\"OrdNo\":1234,\"OrdPcs\":{0},\"ScanTime\":{1},\"DesTrmRrv\":\"ON\",\"DesCity\":\"Ottawa\",\"Note\":\"n\"}}";
            Assert.Equal("OK", p.UploadOrdData(Db.PHONE, string.Format(scan, 3, 1700000000000)).Title);
            // This scan comes 100000 ms, or 100 seconds, after the first, so it updates the same
            // row to 4 pieces instead of adding one.
            Assert.Equal("OK", p.UploadOrdData(Db.PHONE, string.Format(scan, 4, 1700000100000)).Title);
            // This scan comes 300 seconds after the second; the assertions show it neither adds a
            // row nor changes the stored pieces or time.
            Assert.Equal("OK", p.UploadOrdData(Db.PHONE, string.Format(scan, 5, 1700000400000)).Title);
            DataTable dt = Db.Rows("SELECT * FROM OrderPickupScan");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal(4, dt.Rows[0]["OPS_Pcs"]);
            Assert.Equal(1700000100000L, dt.Rows[0]["OPS_ScanTime"]);
            Assert.Equal(false, dt.Rows[0]["OPS_Updated"]);
            // a scan the database refuses is an error
            Db.Exec("ALTER TABLE OrderPickupScan ALTER OPS_Note SET NOT NULL");
            try
            {
                // OrdNo 1235 keeps this scan from matching the stored 1234 row, and removing Note
                // leaves OPS_Note null, which the changed column now refuses.
                Assert.Equal("Error", p.UploadOrdData(Db.PHONE, string.Format(scan, 3, 1700000000000).Replace("1234", "1235").Replace(",\"Note\":\"n\"", "")).Title);
            }
            finally
            {
                Db.Exec("ALTER TABLE OrderPickupScan ALTER OPS_Note DROP NOT NULL");
            }
        }

        [Fact]
        public void AppsSetThePinOfTheirOwnAssets()
        {
            // Asset 101 is an ANDROID asset with the same phone, so each call below can be seen to
            // change only its own asset's pin.
            Db.Exec("INSERT INTO Asset VALUES (101, 10, 'ANDROID', '" + Db.PHONE + "', 'OLD', '', '', '')");
            string app = Db.Enc(256, Db.PHONE), sum = Db.Enc(128, "43");
            Result r = p.SolvalioApps(app, sum, Db.Enc(256, "NEWPIN"));
            Assert.Equal(new[] { "OK" }, r.Detail);
            Assert.Equal("OK", p.AndroidApps(app, sum, Db.Enc(256, "DROID")).Title);
            DataTable dt = Db.Rows("SELECT Asset_ID, Asset_Pin FROM Asset ORDER BY Asset_ID");
            // SolvalioApps changed asset 100 and AndroidApps changed asset 101.
            Assert.Equal("NEWPIN", dt.Rows[0]["Asset_Pin"]);
            Assert.Equal("DROID", dt.Rows[1]["Asset_Pin"]);
            Assert.Equal("Input Data is wrong format.", p.SolvalioApps(app, Db.Enc(128, "42"), Db.Enc(256, "X")).Detail[0]);
        }

        [Fact]
        public void UserAnswersTheCustomerOfAWebLogin()
        {
            // A matching web login answers with the customer id "1", and a wrong password is
            // refused.
            Assert.Equal(new[] { "1" }, p.User(Web(Db.PHONE), Web("driver"), Web("secret")).Detail);
            Assert.Equal("Permission Denied.", p.User(Web(Db.PHONE), Web("driver"), Web("wrong")).Detail[0]);
        }

        // what the web page's JavaScript sends: CryptoJS AES-CBC-PKCS7 with the page's key and iv
        private static string Web(string text)
        {
            using (Aes aes = Aes.Create())
            {
                // The key and the IV are 16 UTF-8 bytes each, so this is AES-128; the result is
                // Base64, as the page posts it.
                aes.Key = Encoding.UTF8.GetBytes("Solvalio.Web.Key");
                aes.IV = Encoding.UTF8.GetBytes("Solvalio.Web.Iv.");
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        [Fact]
        public void UploadOrdExtrSvcData()
        {
            // This call takes the item ids as given and the order id from its third argument, 777.
            Result r = p.UploadOrdExtrSvcData(Db.PHONE, "[{\"id\":\"5\",\"value\":\"30\"},{\"id\":\"6\",\"value\":\"1\"}]", "777");
            Assert.Equal("OK", r.Title);
            DataTable dt = Db.Rows("SELECT OD_ID, OESI_ID, OES_Value, Cust_ID FROM OrdExtrSvc ORDER BY OESI_ID");
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal(new object[] { 777L, 5L, "30", 1L }, dt.Rows[0].ItemArray);

            r = p.UploadOrdExtrSvcData(Db.PHONE, "{bad", "777");
            Assert.Equal("Error", r.Title);
            Assert.Equal("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Order Extrs Service Data format Error.\"}", r.Detail[0]);
        }

        [Fact]
        public void UploadDeviceDataAnswersItsErrors()
        {
            Assert.Equal("Input Data is null or empty.", p.UploadDeviceData(Db.PHONE, "").Detail[0]);
            Result r = p.UploadDeviceData(Db.PHONE, "{bad");
            Assert.Equal("Error", r.Title);
            Assert.Equal(new[] { "Upload Device Data Fomat Error." }, r.Detail);
        }

        [Fact]
        public void LoginReplacesTheTokenAndAddsAHistoryRow()
        {
            // The old token row for asset 100 is there to be replaced, and the password holds an
            // apostrophe so the login must match a quoted value.
            Db.Exec("INSERT INTO MngToken VALUES (100, 'old')", "UPDATE Asset SET Asset_Pswd='it''s'");
            Result r = p.Login(Db.Enc(256, "driver"), Db.Enc(256, "it's"), Db.Enc(256, Db.PHONE));
            Assert.Equal("OK", r.Title);
            Assert.Equal(new[] { "OK" }, r.Detail);
            // The token is replaced by the phone rather than added as a second row.
            Assert.Equal(new object[] { 100L, Db.PHONE }, Db.Rows("SELECT * FROM MngToken").Rows[0].ItemArray);
            DataRow hist = Db.Rows("SELECT Asset_ID, Token, Status FROM DevHist").Rows[0];
            Assert.Equal(new object[] { 100L, Db.PHONE, 1 }, hist.ItemArray);
            // the history holds the pin's salted hash, not the pin
            byte[] pin = Convert.FromBase64String((string)Db.Rows("SELECT Pin FROM DevHist").Rows[0][0]);
            byte[] salt = new byte[16];
            Array.Copy(pin, salt, 16);
            Assert.Equal(new Rfc2898DeriveBytes("it's", salt, 10000).GetBytes(32), pin.Skip(16));
            Assert.Equal("Permission Denied.", p.Login(Db.Enc(256, "driver"), Db.Enc(256, "secret"), Db.Enc(256, Db.PHONE)).Detail[0]);
        }

        [Fact]
        public void UploadInspectionDataAndHistory()
        {
            // Trailer2_Plate is not sent and item 2 has no defects, so both are stored as null.
            string data = "{\"InspPara\":{\"Asset_ID\":\"100\",\"Record_UtcTime\":\"1700000000000\",\"Truck_Plate\":\"AB123\",\"Trailer1_Plate\":\"TR1\"}," +
                          "\"InspDataList\":[{\"InspItem_ID\":\"1\",\"Defect_Truck\":\"worn\",\"Defect_Trailer1\":\"flat\"},{\"InspItem_ID\":\"2\"}]}";
            Assert.Equal("OK", p.UploadInspectionData(Db.PHONE, data).Title);
            DataTable dt = Db.Rows("SELECT InspItem_ID, Truck_Plate, Trailer1_Plate, Trailer2_Plate, Defect_Trailer1 FROM InspectionData ORDER BY InspItem_ID");
            Assert.Equal(new object[] { "1", "AB123", "TR1", DBNull.Value, "flat" }, dt.Rows[0].ItemArray);
            Assert.Equal(DBNull.Value, dt.Rows[1]["Defect_Trailer1"]);

            string hx = "{\"InspHxHead\":{\"Asset_ID\":\"100\",\"InspHx_Type\":\"S\",\"InspHx_UtcTime\":\"1700000000000\",\"Trailer_No\":\"T9\"}," +
                        "\"InspHxDataList\":[{\"InspItem_ID\":\"1\",\"Insp_Status\":\"OK\",\"Insp_Note\":\"fine\"}]}";
            Assert.Equal("OK", p.UploadInspHx(Db.PHONE, hx).Title);
            DataRow row = Db.Rows("SELECT * FROM InspectionHx").Rows[0];
            Assert.Equal("S", row["InspHx_Type"]);
            // InspHx_LocTime is the UTC stamp turned into the machine's local time, so the
            // expected value is computed the same way on the test machine.
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"), row["InspHx_LocTime"]);
            // A JSON array where an object is expected gives the format error.
            Assert.Equal("Input Data Fromat Error.", p.UploadInspHx(Db.PHONE, "[1]").Detail[0]);
        }

        [Fact]
        public void UploadWtData()
        {
            // HHmmss has a fixed width, so comparing the strings gives the same order as comparing
            // the times.
            string before = DateTime.Now.ToString("HHmmss");
            Result r = p.UploadWtData(Db.PHONE, "{\"prono\":\"12345678\",\"weight\":\"900\",\"pcs\":\"3\",\"uuid\":\"g-1\",\"status\":\"N\"}");
            Assert.Equal("OK", r.Title);
            DataRow row = Db.Rows("SELECT Cust_ID, WT_Phone, WT_ProNo, WT_Wgt, WT_Skid FROM WtData").Rows[0];
            // WT_Skid is stored empty although pcs is 3.
            Assert.Equal(new object[] { "1", Db.PHONE, "12345678", "900", "" }, row.ItemArray);
            // a 24-hour time: stored as it was read around the call
            Assert.InRange((string)Db.Rows("SELECT WT_AddTime FROM WtData").Rows[0][0], before, DateTime.Now.ToString("HHmmss"));
        }

        [Fact]
        public void DocCaptureSavesTheImageAndItsRow()
        {
            // FF D8 is the opening marker of a JPEG file; the remaining bytes are filler.
            byte[] image = { 0xFF, 0xD8, 1, 2, 3 };
            Result r = p.DocCapture(Db.PHONE, "BOL", "U1", "it's a note", new MemoryStream(image));
            Assert.Equal(new[] { "OK" }, r.Detail);
            DataRow row = Db.Rows("SELECT * FROM DocCapture").Rows[0];
            Assert.Equal("it's a note", row["DC_Note"]);
            // DC_Url holds the path of the saved file, and the bytes are written unchanged.
            Assert.Equal(image, File.ReadAllBytes((string)row["DC_Url"]));
            // the note is optional; a row the database refuses is an error
            Assert.Equal("OK", p.DocCapture(Db.PHONE, "BOL", "U1", null, new MemoryStream(image)).Title);
            Assert.Equal("", Db.Rows("SELECT DC_Note FROM DocCapture ORDER BY DC_ID").Rows[1][0]);
            // A type longer than its column makes the insert fail, which the job answers as Error.
            Assert.Equal("Error", p.DocCapture(Db.PHONE, "A TYPE LONGER THAN ITS COLUMN", "U1", "n", new MemoryStream(image)).Title);
        }

        [Fact]
        public void UploadDocCaptureSavesTheBase64ImageAndItsRow()
        {
            MemoryStream png = new MemoryStream();
            // An 8x8 PNG goes in, and the stored file reads back as a JPEG, so the job re-encodes
            // the image.
            new Bitmap(8, 8).Save(png, ImageFormat.Png);
            Result r = p.UploadDocCapture(Db.PHONE, "POD", "U2", "note", Convert.ToBase64String(png.ToArray()));
            Assert.Equal(new[] { "OK" }, r.Detail);
            DataRow row = Db.Rows("SELECT * FROM DocCapture").Rows[0];
            Assert.Equal("POD", row["DC_Type"]);
            Assert.Equal(ImageFormat.Jpeg, Image.FromFile((string)row["DC_Url"]).RawFormat);
            Assert.Equal("Error", p.UploadDocCapture(Db.PHONE, "A TYPE LONGER THAN ITS COLUMN", "U2", "note", Convert.ToBase64String(png.ToArray())).Title);
            // An empty second id is refused before the Base64 is decoded.
            Assert.Equal("Input Data contain null or empty.", p.UploadDocCapture(Db.PHONE, "POD", "", "note", "x").Detail[0]);
        }

        [Fact]
        public void UploadFileListAndData()
        {
            // The list is saved as a text file named from asset 100 and the file type.
            Assert.Equal("OK", p.UploadFileList(Db.PHONE, "ORD_DTL", "list of files").Title);
            Assert.Equal("OK", p.UploadFileData(Db.PHONE, "LOG_ZIP", "log.zip", Convert.ToBase64String(new byte[] { 9, 8 })).Title);
            // A second upload under the same name is kept as log(2).zip rather than written over
            // the first.
            Assert.Equal("OK", p.UploadFileData(Db.PHONE, "LOG_ZIP", "log.zip", Convert.ToBase64String(new byte[] { 7 })).Title);
            Assert.Equal("list of files", File.ReadAllText(Newest("100_ORD_DTL.txt")));
            Assert.Equal(new byte[] { 7 }, File.ReadAllBytes(Newest("log(2).zip")));
            // a name with a folder in it stays in the asset's folder
            string up = Guid.NewGuid() + ".zip";
            Assert.Equal("OK", p.UploadFileData(Db.PHONE, "LOG_ZIP", "../" + up, Convert.ToBase64String(new byte[] { 6 })).Title);
            Assert.Equal(Path.GetDirectoryName(Newest("log(2).zip")), Path.GetDirectoryName(Newest(up)));
        }

        /// <summary>
        /// Searches the current directory and its subfolders for files whose names end with the
        /// given name, and returns the one written last, or null when none match; files left over
        /// from earlier runs are therefore passed over.
        /// </summary>
        private static string Newest(string name)
        {
            string newest = null;
            foreach (string f in Directory.GetFiles(".", "*" + name, SearchOption.AllDirectories))
                if (newest == null || File.GetLastWriteTimeUtc(f) > File.GetLastWriteTimeUtc(newest)) newest = f;
            return newest;
        }

        [Fact]
        public void GetTntAnswersTheAs400ProUntilItIsSubmitted()
        {
            // FRP001 holds the header of the pro and FRP002 its lines, both keyed '1' and '2345'.
            Db.Exec("INSERT INTO cfldvfil.FRP001 VALUES ('1', '2345', '12', '12', 'N', 'Shipper', 'Consignee', 3, 900)",
                    "INSERT INTO cfldvfil.FRP002 VALUES ('1', '2345', 3, 'N', 'SKIDS', 900)");
            Result r = p.GetTnt(Db.PHONE, "00100002345");
            Assert.Equal("OK", r.Title);
            Assert.Equal(2, r.Detail.Count);
            Assert.Contains("\"fhshnm\":\"Shipper\"", r.Detail[0]);
            // The second Detail entry is the JSON array of the lines, one object per FRP002 row.
            Assert.Equal("[{\"fdpcs\":3,\"fdhaz\":\"N\",\"fddes\":\"SKIDS\",\"fdwgt\":900}]", r.Detail[1]);
            // A pro with no header row gets this message.
            Assert.Equal("The Pro# is not existng or the POD was proved.", p.GetTnt(Db.PHONE, "00100002346").Detail[0]);

            // Once the pro has a Mockup row, the job answers that it is submitted instead of
            // returning the AS400 data.
            Db.Exec("INSERT INTO Mockup (ProNo) VALUES ('00100002345')");
            Assert.Equal("Pro# is submitted.", p.GetTnt(Db.PHONE, "00100002345").Detail[0]);
        }
    }
}
