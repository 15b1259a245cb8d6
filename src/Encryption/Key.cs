using System;
using System.Security.Cryptography;
using System.Text;

namespace Encryption.Keys
{
    // AES (CBC, PKCS7) over Base64 text, shared with the phone apps: the key and iv are made from the
    // secret in the setting KeySecret and the number the caller passes, so only the same number decrypts.
    public class Key
    {
        /// <summary>
        /// Read once when the type loads. If the setting is absent, Rfc2898DeriveBytes throws on
        /// first use.
        /// </summary>
        private static readonly string SECRET = System.Configuration.ConfigurationManager.AppSettings["KeySecret"];

        public string Encryption(int size, string text)
        {
            using (Aes aes = GetAes(size))
            using (ICryptoTransform enc = aes.CreateEncryptor())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(enc.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        // throws on text that is not cipher text of this number
        public string Decryption(int size, string text)
        {
            using (Aes aes = GetAes(size))
            using (ICryptoTransform dec = aes.CreateDecryptor())
            {
                byte[] bytes = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(dec.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        private Aes GetAes(int size)
        {
            // size only changes the salt, so 128 and 256 derive different keys from the same
            // secret. The key is always 32 bytes (AES-256) whatever size is.
            byte[] salt = Encoding.UTF8.GetBytes("Solvalio" + size);
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(SECRET, salt, 1000))
            {
                Aes aes = Aes.Create();
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                // Key and IV are consecutive outputs of one derivation, so taking the key first
                // and the IV second must match the apps' order.
                aes.Key = kdf.GetBytes(32);
                aes.IV = kdf.GetBytes(16);
                return aes;
            }
        }
    }
}
