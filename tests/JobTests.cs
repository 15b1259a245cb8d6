/*
 * Each test runs one job through Process. The constructor resets the database before every test,
 * because xUnit builds a new instance for each test. Tests insert rows with positional VALUES, so
 * the lists follow the tables' column order. Rows for customer 2 or department 20 are added to
 * show that the jobs keep only what belongs to PIN1's customer or department.
 */
using System;
using System.Data;
using WcfSolvalioLibrary;
using Xunit;

namespace Tests
{
    // One test a job, through Process as the host calls it, on rows each test seeds itself.
    public class JobTests
    {
        private readonly Process p = new Process();

        public JobTests()
        {
            Db.Reset();
        }

        [Fact]
        public void GetDeviceInfo()
        {
            Result r = p.GetDeviceInfo("PIN1");
            Assert.Equal("OK", r.Title);
            // Numeric columns come back as JSON strings, in the order cid, cname, cprolen,
            // assetid, bbid.
            Assert.Equal("{\"cid\":\"1\",\"cname\":\"Cust One\",\"cprolen\":\"8\",\"assetid\":\"100\",\"bbid\":\"BB100\"}", r.Detail[0]);
            // An unknown pin gives a message rather than an empty reply.
            Assert.Equal("Pin is not existing in system.", p.GetDeviceInfo("PIN9").Detail[0]);
        }

        [Fact]
        public void ExtraServiceItemListsBelongToTheCustomer()
        {
            Db.Exec("INSERT INTO OrdExtrSvcItem VALUES (1, 1, 'Tailgate', 'Hayon', 'B', '0', '', 'TG', 'EA'), (2, 2, 'Other', '', 'B', '0', '', 'OT', 'EA')",
                    "INSERT INTO MockupExtrSvcItem VALUES (5, 1, 'Detention', 'Attente', 'N', '1', '', 'DT', 'MIN')");
            Result r = p.GetOrdExtrSvcItem("PIN1");
            Assert.Equal("OK", r.Title);
            // Item 2 belongs to customer 2, so only item 1 is listed.
            Assert.Single(r.Detail);
            Assert.Contains("\"Oesi_Id\":\"1\",\"Oesi_Name\":\"Tailgate\"", r.Detail[0]);

            // The eleven-digit form with a leading 1 still finds the asset, whose phone is stored
            // with ten digits.
            r = p.GetMockupExtrSvcItem("1" + Db.PHONE);
            Assert.Equal("OK", r.Title);
            Assert.Single(r.Detail);
            Assert.Contains("\"Oesi_Name\":\"Detention\"", r.Detail[0]);
            Assert.Equal("No Extra Service Item Data for Pin.", p.GetOrdExtrSvcItem("PIN9").Detail[0]);
        }

        [Fact]
        public void GetDailyLogType()
        {
            Db.Exec("INSERT INTO DailyLogType VALUES (7, 1, 'Break', 'Pause', 'A', 'note'), (8, 2, 'Other', '', 'A', '')");
            Result r = p.GetDailyLogType("PIN1");
            Assert.Equal("OK", r.Title);
            // The JSON field order differs from the query's column order: Dlt_Name_Fr comes last.
            Assert.Equal(new[] { "{\"Dlt_Id\":\"7\",\"Dlt_Name\":\"Break\",\"Dlt_Status\":\"A\",\"Dlt_Note\":\"note\",\"Cust_Id\":\"1\",\"Dlt_Name_Fr\":\"Pause\"}" }, r.Detail);
        }

        [Fact]
        public void GetParaData()
        {
            Db.Exec("INSERT INTO ParaMng VALUES (1, '60', '30', '1', '0', '7', '7', '7', '4', '1', '0', 'cube')");
            Result r = p.GetParaData(Db.PHONE);
            Assert.Equal("OK", r.Title);
            // Detail[0] is one JSON array of Name and Data pairs, in the order of the query's
            // columns.
            Assert.StartsWith("[{\"Name\":\"PM_GPSSendTime\",\"Data\":\"60\"},{\"Name\":\"PM_GPSCaptureTime\",\"Data\":\"30\"}", r.Detail[0]);
            Assert.EndsWith("{\"Name\":\"PM_OrdScanCubeData\",\"Data\":\"cube\"}]", r.Detail[0]);
        }

        [Fact]
        public void GetOrdSubmitItemGroupsByOrderType()
        {
            Db.Exec("INSERT INTO OrderSubmitItem VALUES (3, 10, 'SIG', 'Signature', 'P', '', 2, 'Y', 'TEXT', ''), " +
                    "(1, 10, 'NAME', 'Name', 'D', '', 1, 'Y', 'TEXT', ''), (2, 10, 'PCS', 'Pieces', 'P', '', 1, 'N', 'NUM', ''), " +
                    "(4, 20, 'X', 'Other department', 'D', '', 1, 'N', 'TEXT', '')");
            Result r = p.GetOrdSubmitItem("PIN1");
            Assert.Equal("OK", r.Title);
            // One entry per order type: D first, then P.
            Assert.Equal(2, r.Detail.Count);
            Assert.StartsWith("[{\"OSI_ID\":\"1\",\"OSI_Tag\":\"NAME\"", r.Detail[0]);
            Assert.DoesNotContain("\"OSI_ID\":\"4\"", r.Detail[0]);
            // Within type P, item 2 (sequence 1) comes before item 3 (sequence 2), although item 3
            // was inserted first.
            Assert.Matches("^\\[\\{\"OSI_ID\":\"2\".*\\},\\{\"OSI_ID\":\"3\".*\\}\\]$", r.Detail[1]);
        }

        [Fact]
        public void GetSelectItemData()
        {
            Db.Exec("INSERT INTO SelectItemMng VALUES (4, 'DMG', 'Damaged', 'Endommage'), (5, 'X', 'Other', 'Autre')");
            Result r = p.GetSelectItemData(Db.Enc(256, Db.PHONE), "4");
            Assert.Equal("OK", r.Title);
            // Only the row with the asked id, 4, is returned.
            Assert.Equal(new[] { "{\"DataName\":\"DMG\",\"NameEn\":\"Damaged\",\"NameFr\":\"Endommage\"}" }, r.Detail);
        }

        [Fact]
        public void GetSmsMng()
        {
            Db.Exec("INSERT INTO ShortMessageMng VALUES (3, '5550001111', 'ops@company.example', 'Call dispatch', 'localhost')");
            Result r = p.GetSmsMng(Db.Enc(256, Db.PHONE), "3");
            Assert.Equal("OK", r.Title);
            Assert.Equal(new[] { "{\"Phone\":\"5550001111\",\"Email\":\"ops@company.example\",\"Body\":\"Call dispatch\"}" }, r.Detail);
        }

        [Fact]
        public void UnknownPhoneIsPermissionDenied()
        {
            Assert.Equal("Permission Denied.", p.GetSmsMng(Db.Enc(256, "5559999999"), "3").Detail[0]);
            // UploadWtData takes the phone as plain text, not as cipher text, and still refuses an
            // unknown number.
            Assert.Equal("Permission Denied.", p.UploadWtData("5559999999", "{}").Detail[0]);
            Assert.Equal("Permission Denied.", p.CheckPermission(Db.Enc(256, "5559999999")).Detail[0]);
            Assert.Equal("OK", p.CheckPermission(Db.Enc(256, Db.PHONE)).Title);
            // An empty code is refused with the same message instead of throwing.
            Assert.Equal(new[] { "Permission Denied." }, p.CheckPermission("").Detail);
        }

        [Fact]
        public void GetInspectionItem()
        {
            Db.Exec("INSERT INTO InspectionItem VALUES (1, 'Brakes', true), (2, 'Horn', false)");
            Result r = p.GetInspectionItem(Db.PHONE);
            Assert.Equal("OK", r.Title);
            // Unlike the other jobs, this one gives the id as a JSON number and the flag as a JSON
            // boolean.
            Assert.Contains("{\"InspItem_ID\":1,\"ItemName\":\"Brakes\",\"IncludeTrailer\":true}", r.Detail);
            Assert.Contains("{\"InspItem_ID\":2,\"ItemName\":\"Horn\",\"IncludeTrailer\":false}", r.Detail);
        }
    }
}
