/*
 * Builds a WebServiceHost for Process with a single webHttpBinding endpoint at the base address.
 * Open fits the binding and endpoint behavior before calling host.Open, because a WCF host needs
 * its endpoints and behaviors set before it opens.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Threading;
using WcfSolvalioLibrary;

namespace WcfSolvalioHost
{
    // Opens the Process service as WCF REST (webHttpBinding, wrapped JSON) and waits until it is stopped.
    public class Program
    {
        public static WebServiceHost Open(string baseAddress)
        {
            WebServiceHost host = new WebServiceHost(typeof(Process), new Uri(baseAddress));
            WebHttpBinding binding = new WebHttpBinding();
            // 64 * 1024 * 1024 is 67,108,864 bytes; the binding rejects any larger request.
            binding.MaxReceivedMessageSize = 64 * 1024 * 1024;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            // Makes every body Raw, which JsonRequestBehavior's formatter needs in order to read
            // the JSON itself.
            binding.ContentTypeMapper = new JsonRequestBehavior.RawMapper();
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(Process), binding, "");
            endpoint.Behaviors.Add(new JsonRequestBehavior
            {
                DefaultBodyStyle = WebMessageBodyStyle.Wrapped,
                DefaultOutgoingRequestFormat = WebMessageFormat.Json,
                DefaultOutgoingResponseFormat = WebMessageFormat.Json
            });
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            string baseAddress = ConfigurationManager.AppSettings["BaseAddress"] ?? "http://127.0.0.1:8733/";
            WebServiceHost host = Open(baseAddress);
            Console.WriteLine("Listening on " + baseAddress);
            // The host is never closed, so serving ends only when the process ends.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
