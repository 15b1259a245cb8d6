/*
 * Starts the real host on a free loopback port and posts JSON bodies to three operations. It
 * checks the wrapped JSON replies and that UploadOrderUpdate stores its submit rows.
 */
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel.Web;
using Xunit;

namespace Tests
{
    public class HostTests
    {
        [Fact]
        public void TheHostServesAnOperationAsJson()
        {
            // Binding port 0 lets the system choose a free port, which is read and released before
            // the host opens it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();

            WebServiceHost host = WcfSolvalioHost.Program.Open(address);
            try
            {
                WebClient client = new WebClient();
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                string answer = client.UploadString(address + "GetDeviceInfo", "{\"Pin\":\"\"}");
                // The reply is wrapped under the operation's name plus Result and carries a __type
                // naming the Result class.
                Assert.Equal("{\"GetDeviceInfoResult\":{\"__type\":\"Result:#WcfSolvalioLibrary\",\"Detail\":[\"The Pin is null or empty.\"],\"Title\":\"Error\"}}", answer);

                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // The body members are matched by name, so the empty code gives the null-or-empty
                // message.
                answer = client.UploadString(address + "GetBarcode", "{\"type\":\"png\",\"code\":\"\",\"data\":\"x\"}");
                Assert.Contains("\"Detail\":[\"Input Data is null or empty.\"]", answer);

                Db.Reset();
                Db.Exec("INSERT INTO OrderDetail (OD_ID) VALUES (9101)", "INSERT INTO OrderSubmitItem (OSI_ID, Dept_ID, OSI_Tag) VALUES (51, 70, 'RCV')");
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // The para value is 43, the digit sum of Db.PHONE. The escaped \r\n in data1
                // separates the order line from the two submit lines and must reach the parser as
                // CR LF.
                answer = client.UploadString(address + "UploadOrderUpdate", "{\"app\":\"" + Db.Enc(256, Db.PHONE) + "\",\"para\":\"" + Db.Enc(128, "43") +
                    "\",\"method\":\"" + Db.Enc(256, "OrdSttSbm") + "\",\"data1\":\"9101,9,0,1,0,1765000000000,70,ORD77,2,D\\r\\n51,Bob Smith\\r\\n52,a,b,SIG\",\"data2\":\"\"}");
                Assert.Contains("\"Detail\":[\"OK\"]", answer);
                DataTable sd = Db.Rows("SELECT OSI_ID, OSD_Value, OSI_Tag FROM OrderSubmitData ORDER BY OSI_ID");
                // For "51,Bob Smith" the value is Bob Smith and the tag is empty. For "52,a,b,SIG"
                // the last field becomes the tag and the middle keeps its comma. The ids come back
                // as long.
                Assert.Equal(new object[] { 51L, "Bob Smith", "" }, sd.Rows[0].ItemArray);
                Assert.Equal(new object[] { 52L, "a,b", "SIG" }, sd.Rows[1].ItemArray);
            }
            finally
            {
                // Closing in finally releases the port even when an assertion fails.
                host.Close();
            }
        }
    }
}
