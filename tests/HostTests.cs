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
                Assert.Equal("{\"GetDeviceInfoResult\":{\"__type\":\"Result:#WcfSolvalioLibrary\",\"Detail\":[\"The Pin is null or empty.\"],\"Title\":\"Error\"}}", answer);

                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                answer = client.UploadString(address + "GetBarcode", "{\"type\":\"png\",\"code\":\"\",\"data\":\"x\"}");
                Assert.Contains("\"Detail\":[\"Input Data is null or empty.\"]", answer);
            }
            finally
            {
                host.Close();
            }
        }
    }
}
