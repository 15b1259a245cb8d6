/*
 * Posts JSON to a URL asynchronously with HttpWebRequest. PostQuery only starts the request and
 * returns. GetRequestStreamCallback writes JsonContent as UTF-8 and then starts the response, and
 * GetResponsetStreamCallback stores the body in JsonResponse. Url and JsonContent must be set
 * before PostQuery. JsonResponse is filled later on another thread, so reading it right after
 * PostQuery still gives its old value.
 */
using System;
using System.Net;
using System.Text;
using System.IO;

namespace WcfSolvalioLibrary.samsara
{
    public class HttpProAsync
    {
        private string url;
        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        private string jsonContent;
        public string JsonContent
        {
            get { return jsonContent; }
            set { jsonContent = value; }
        }

        private string jsonResponse;
        public string JsonResponse
        {
            get { return jsonResponse; }
            set { jsonResponse = value; }
        }

        public void PostQuery()
        {
            // Url must use http or https; any other scheme creates a non-HTTP request, and the as
            // cast then gives null.
            var request = WebRequest.Create(Url) as HttpWebRequest;
            request.ContentType = "application/json";
            request.Method = "POST";

            request.BeginGetRequestStream(new AsyncCallback(GetRequestStreamCallback), request);
        }

        private void GetRequestStreamCallback(IAsyncResult callbackResult)
        {
            try
            {
                var request = (HttpWebRequest)callbackResult.AsyncState;

                // End the operation
                using (var postStream = request.EndGetRequestStream(callbackResult))
                {
                    // A null JsonContent makes GetBytes throw. The catch logs it, and no response
                    // is requested.
                    var byteArray = Encoding.UTF8.GetBytes(JsonContent);

                    // Write to the request stream.
                    postStream.Write(byteArray, 0, byteArray.Length);
                    postStream.Flush();
                }

                // Start the asynchronous operation to get the response
                request.BeginGetResponse(new AsyncCallback(GetResponsetStreamCallback), request);
            }
            catch (Exception ex)
            {
                // a thread-pool callback: what it throws would end the process
                Log.WriteLog("HttpProAsync Error: " + ex.ToString());
            }
        }

        private void GetResponsetStreamCallback(IAsyncResult callbackResult)
        {
            try
            {
                var request = (HttpWebRequest)callbackResult.AsyncState;
                // An error status from the server makes EndGetResponse throw a WebException.
                // JsonResponse then stays unchanged, and the failure only reaches the log.
                using (var response = (HttpWebResponse)request.EndGetResponse(callbackResult))
                {
                    string content = string.Empty;
                    var stream = response.GetResponseStream();
                    using (var sr = new StreamReader(stream))
                    {
                        content = sr.ReadToEnd();
                        stream.Flush();
                    }
                    JsonResponse = content;
                }
            }
            catch (Exception ex)
            {
                // a thread-pool callback: what it throws would end the process
                Log.WriteLog("HttpProAsync Error: " + ex.ToString());
            }
        }

    }
}
