/*
 * Exercises the order update call and the scan upload as a phone would send them, then reads the
 * tables back to check what was stored. Each test builds its data string, calls Process through
 * the small Update helper or directly, and compares the rows with fixed values. Every stamp in the
 * data is 1700000000000 milliseconds, which the assertions expect as T. The UptoAS400 rows are
 * polled for rather than read once.
 */
using System;
using System.Data;
using System.Threading;
using WcfSolvalioLibrary;
using Xunit;

namespace Tests
{
    // The order update operation (OrdSttSbm, OrdSttAll, OrdExtrSvc) and the scan upload, as the phone sends them.
    public class OrderTests
    {
        /// <summary>
        /// 1700000000000 milliseconds after the Unix epoch is 2023-11-14 22:13:20 UTC, so stored
        /// dates are compared against this stamp as a plain, unzoned DateTime.
        /// </summary>
        private const string T = "2023-11-14 22:13:20";
        private readonly Process p = new Process();
        /// <summary>
        /// Built once and sent as the first two arguments of every call;
        /// UpdateRefusesBadDataMethodsAndUsers shows that sending "44" instead of "43" is refused
        /// as a format error.
        /// </summary>
        private readonly string app = Db.Enc(256, Db.PHONE), sum = Db.Enc(128, "43");

        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts from a reset database
        /// holding orders 500 to 506 and submit item 11 of department 10, tagged NAME.
        /// </summary>
        public OrderTests()
        {
            Db.Reset();
            Db.Exec("INSERT INTO OrderDetail (OD_ID) VALUES (500), (501), (502), (503), (504), (505), (506)",
                    "INSERT INTO OrderSubmitItem (OSI_ID, Dept_ID, OSI_Tag) VALUES (11, 10, 'NAME')");
        }

        /// <summary>
        /// Only the method name goes through Db.Enc; data1 is passed as written and the last
        /// argument is always empty here.
        /// </summary>
        private Result Update(string method, string data1)
        {
            return p.UploadOrderUpdate(app, sum, Db.Enc(256, method), data1, "");
        }

        [Fact]
        public void OrdSttSbmSavesStatusSubmitDataAndTheAs400Rows()
        {
            // The first line holds order 500, status 9, three flags, the stamp, department 10 and
            // order ORD9; each later line is an item id followed by its values.
            Result r = Update("OrdSttSbm", "500,9,0,1,0,1700000000000,10,ORD9,1,P\r\n11,John\r\n12,a,b,SIG");
            Assert.Equal(new[] { "OK" }, r.Detail);
            DataRow od = Db.Rows("SELECT * FROM OrderDetail WHERE OD_ID=500").Rows[0];
            Assert.Equal("9", od["OD_Status"]);
            Assert.Equal(DateTime.Parse(T), od["OD_Comp_Date"]);
            Assert.Equal(DateTime.Parse(T).AddMinutes(1), od["OD_SendTime"]);
            DataTable sd = Db.Rows("SELECT OSI_ID, OSD_Value, OSI_Tag FROM OrderSubmitData ORDER BY OSI_ID");
            // Item 11 has two fields, so its tag stays empty; item 12 has more than two, so its
            // last field becomes the tag and the middle ones rejoin as "a,b".
            Assert.Equal(new object[] { 11L, "John", "" }, sd.Rows[0].ItemArray);
            Assert.Equal(new object[] { 12L, "a,b", "SIG" }, sd.Rows[1].ItemArray);

            DataTable ua = null;
            // Polls every 100 ms for up to 50 tries, about five seconds, because the two UptoAS400
            // rows may appear only after UploadOrderUpdate has answered.
            for (int i = 0; i < 50 && (ua == null || ua.Rows.Count < 2); i++, Thread.Sleep(100))
                ua = Db.Rows("SELECT UA_TYPE, UA_SQL FROM UptoAS400 WHERE UA_SQL LIKE '%ORD9%' ORDER BY UA_ID");
            Assert.Equal(2, ua.Rows.Count);
            Assert.Equal("1", ua.Rows[0]["UA_TYPE"]);
            // QCOMDT and QCOMTM come from the stamp, 20231114 and 2213, with the seconds dropped;
            // QDIV# and QSAORD come from the 10 and ORD9 fields.
            Assert.StartsWith("update SOLVALIO.QORDS set QTYPE='R', QCOMDT='20231114', QCOMTM='2213' where QDIV#='10' and QSAORD='ORD9'", (string)ua.Rows[0]["UA_SQL"]);
            // Item 11's value is joined to its NAME tag, item 12 follows after "~" with its tag
            // first, and the stamp comes last as 202311142213.
            Assert.Contains("'NAME,John~SIG,a,b','202311142213')", (string)ua.Rows[1]["UA_SQL"]);
        }

        [Fact]
        public void OrdSttAllSetsEachStatusItsOwnWay()
        {
            string batch = "";
            // The fields after each order id are the status and three flags; each line is wrapped
            // in ordst tags and the lines are concatenated.
            foreach (string o in new[] { "501,2,0,0,0", "502,1,0,0,0", "503,9,1,1,0", "504,3,0,0,1", "505,3,0,1,0", "506,3,1,0,0" })
                batch += "<ordst>" + o + ",1700000000000,10,ORD,1,P</ordst>";
            Assert.Equal("OK", Update("OrdSttAll", batch).Title);

            DataTable dt = Db.Rows("SELECT OD_ID, OD_Status, OD_SubStatus, OD_Ready_At, OD_Arrived, OD_Comp_Date, OD_Departed FROM OrderDetail WHERE OD_ID>500 ORDER BY OD_ID");
            // The rows show each case: status 2 sets OD_Ready_At, status 1 sets it to 1900-01-01,
            // status 9 or 3 copies the status into OD_SubStatus, and status 3 with a single flag
            // leaves OD_Status null and sets OD_SubStatus to 2 or 1.
            object n = DBNull.Value, t = DateTime.Parse(T), t0 = new DateTime(1900, 1, 1);
            Assert.Equal(new object[] { 501L, "2", n, t, n, n, n }, dt.Rows[0].ItemArray);
            Assert.Equal(new object[] { 502L, "1", n, t0, n, n, n }, dt.Rows[1].ItemArray);
            Assert.Equal(new object[] { 503L, "9", "9", n, t, t, n }, dt.Rows[2].ItemArray);
            Assert.Equal(new object[] { 504L, "3", "3", n, n, n, t }, dt.Rows[3].ItemArray);
            Assert.Equal(new object[] { 505L, n, "2", n, n, t, n }, dt.Rows[4].ItemArray);
            Assert.Equal(new object[] { 506L, n, "1", n, t, n, n }, dt.Rows[5].ItemArray);
        }

        [Fact]
        public void OrdExtrSvcSavesTheServicesAsked()
        {
            // Only services with a nonzero value are stored: Tailgate becomes item 1 and
            // Detention_driver becomes item 5, both under order 600.
            Result r = Update("OrdExtrSvc", "[{\"OrderId\":\"600\",\"Tailgate\":\"1\",\"Pomp_truck\":\"0\",\"Detention_driver\":\"30\",\"Lumper_charge\":\"0\"}]");
            Assert.Equal("OK", r.Title);
            DataTable dt = Db.Rows("SELECT OD_ID, OESI_ID, OES_Value, Cust_ID FROM OrdExtrSvc ORDER BY OESI_ID");
            Assert.Equal(new object[] { 600L, 1L, "1", 1L }, dt.Rows[0].ItemArray);
            Assert.Equal(new object[] { 600L, 5L, "30", 1L }, dt.Rows[1].ItemArray);
            Assert.Equal(2, dt.Rows.Count);
        }

        [Fact]
        public void UpdateRefusesBadDataMethodsAndUsers()
        {
            // A first line with four fields fails the data check, and an unknown method name fails
            // the method lookup.
            Assert.Equal("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Order Update Status Data format Error.\"}", Update("OrdSttSbm", "500,9,0,1").Detail[0]);
            Assert.Equal("{\"Key\":\"Method\",\"Id\":\"0\",\"Msg\":\"Cannot find suitable method.\"}", Update("OrdX", "1").Detail[0]);
            Assert.Equal("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Input Data is wrong format.\"}", p.UploadOrderUpdate(app, Db.Enc(128, "44"), Db.Enc(256, "OrdX"), "1", "").Detail[0]);
            // An unknown phone is refused as Permission Denied before its method is looked at.
            Assert.Equal("{\"Key\":\"DB\",\"Id\":\"0\",\"Msg\":\"Permission Denied.\"}",
                p.UploadOrderUpdate(Db.Enc(256, "5550000001"), Db.Enc(128, "16"), Db.Enc(256, "OrdX"), "1", "").Detail[0]);
        }

        [Fact]
        public void UploadScanDataQueuesEachScanForTheAs400()
        {
            // The second scan carries only QproNo, yet it is still queued as its own row.
            Result r = p.UploadScanData(app, sum, "[{\"QproNo\":\"12345678\",\"Qsaord\":\"77\",\"Qpcs\":\"2\"},{\"QproNo\":\"12345679\"}]");
            Assert.Equal(new[] { "OK" }, r.Detail);
            DataTable dt = Db.Rows("SELECT UA_TYPE, UA_Data FROM UptoScanOrdAS400 ORDER BY UA_ID");
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("1", dt.Rows[0]["UA_TYPE"]);
            // Fields a scan leaves out are serialized as null, in the order Qsaord, Qsaseq,
            // Qpdflg, QproNo.
            Assert.Contains("\"Qsaord\":\"77\",\"Qsaseq\":null,\"Qpdflg\":null,\"QproNo\":\"12345678\"", (string)dt.Rows[0]["UA_Data"]);
        }
    }
}
