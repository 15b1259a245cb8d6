/*
 * Sends a GET or a JSON POST with HttpWebRequest and returns the response body through
 * responseData. The return value is null on success. On a WebException it is that exception's
 * message, and responseData stays null. Non-success HTTP statuses make GetResponse throw
 * WebException, so they take the same path.
 */
using System.Text;
using System.Net;

using System.IO;
namespace WcfSolvalioLibrary.samsara
{
    public class HttpPro
    {
        public string GetQuery(string url, out string responseData)
        {
            string strRet = null;

            responseData = null;

            // Create runs outside the try, so an invalid URL throws to the caller instead of
            // coming back as a message.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            try
            {
                
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        responseData = sr.ReadToEnd();
                    }
                }
            }
            catch (WebException ex)
            {
                strRet = ex.Message;
                // Closing the error response releases its connection.
                if (ex.Response != null) ex.Response.Close();
            }
            return strRet;
        }

        public string PostQuery(string url, string jsonContent, out string responseData)
        {
            string strRet = null;

            responseData = null;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            // The length is the UTF-8 byte count, which matches what StreamWriter writes by
            // default (UTF-8 without a byte-order mark). For example, "é" counts as 2 bytes, and a
            // wrong length would make the request fail.
            request.ContentLength = Encoding.UTF8.GetByteCount(jsonContent);

            try
            {
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(jsonContent);
                    streamWriter.Flush();
                }

                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        responseData = sr.ReadToEnd();
                    }
                }
            }
            catch (WebException ex)
            {
                strRet = ex.Message;
                if (ex.Response != null) ex.Response.Close();
            }
            return strRet;
        }
    }
}
