using System;
using System.Security.Cryptography;
using System.Text;

namespace WcfSolvalioLibrary.cryption
{
    // Decrypts what the web page's JavaScript encrypted the CryptoJS way: AES-CBC-PKCS7, Base64, UTF-8 key and iv.
    public class JsEncryptHelper
    {
        // the page's key and iv, from the settings WebKey and WebIv
        private static readonly string DEFAULT_KEY = System.Configuration.ConfigurationManager.AppSettings["WebKey"];
        private static readonly string DEFAULT_IV = System.Configuration.ConfigurationManager.AppSettings["WebIv"];

        private string key;
        private string iv;

        /// <summary>
        /// A null or empty key or iv falls back to the WebKey or WebIv setting.
        /// </summary>
        public JsEncryptHelper(string key, string iv)
        {
            this.key = string.IsNullOrEmpty(key) ? DEFAULT_KEY : key;
            this.iv = string.IsNullOrEmpty(iv) ? DEFAULT_IV : iv;
        }

        public string Decrypt(string data)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                // The UTF-8 byte length of the key must be 16, 24 or 32 and that of the iv 16, or
                // the assignment throws.
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = Encoding.UTF8.GetBytes(iv);
                using (ICryptoTransform dec = aes.CreateDecryptor())
                {
                    // Input that isn't Base64 throws a FormatException. A wrong key or iv usually
                    // fails in the padding check.
                    byte[] bytes = Convert.FromBase64String(data);
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(bytes, 0, bytes.Length));
                }
            }
        }
    }
}
