/*
 * Checks a device login and records its token. Login decrypts the three encrypted inputs with a
 * Key and checks phone number, PIN and token through DataProMs.LoginCheck. It then makes one
 * SetData call that replaces the asset's MngToken row and adds a DevHist row. The three SQL
 * builders return statements with ? placeholders, and the single parameter array that Login passes
 * fills them in order.
 */
using System;
using System.Text;
using System.Data;
using System.Security.Cryptography;
using Encryption.Keys;

namespace WcfSolvalioLibrary.devicedata
{
    public class LoginProcess
    {

        public Result Login(string user, string pswd, string data)
        {
            Result result;

            // Any empty input fails before decryption, with Title "Error" and the reason in
            // Detail.
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(pswd) || string.IsNullOrEmpty(data))
            {
                result = new Result();
                result.Title = "Error";
                result.Detail.Add("Input Data contain null or empty.");
                return result;
            }
            else
            {
                Key key = new Key();
                string token = key.Decryption(256, data);
                string tel = key.Decryption(256, user); // cell phone number
                string pin = key.Decryption(256, pswd); // pin
                DataProMs db = new DataProMs();
                DataTable dt = new DataTable();
                string error = db.LoginCheck(tel, pin, token, out dt);
                // A non-null error from LoginCheck is passed back as it is. An empty or null table
                // is reported as Permission Denied.
                if (error != null)
                {
                    result = new Result();
                    result.Title = "Error";
                    result.Detail.Add(error);
                    return result;
                }

                if (dt == null || dt.Rows.Count == 0)
                {
                    result = new Result();
                    result.Title = "Error";
                    result.Detail.Add("Permission Denied.");
                    return result;
                }

                // Only the Asset_ID of the first returned row is used.
                string asset_id = dt.Rows[0]["Asset_ID"].ToString();
                // The eight values match the placeholders of the joined statements in order: one
                // for the delete, two for the MngToken insert and five for DevHist (asset, PIN
                // hash, token, UTC time, status "1"). The delete runs before the insert, so the
                // asset is left with exactly one token row.
                error = db.SetData(DataProMs.db_solvalio, GetDeleteMngTokenSql(asset_id) + ";" + GetInsertMngTokenSql(asset_id, token) + ";" + GetInsertDevHistSql(asset_id, pin, token),
                                   new string[] { asset_id, asset_id, token, asset_id, HashPin(pin), token, DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"), "1" });
                result = new Result();
                if (error != null)
                {
                    result.Title = "Error";
                }
                // On success Detail holds "OK" and Title is left unset. On failure Detail holds
                // the SetData error.
                result.Detail.Add(error ?? "OK");
                return result;
            }
        }

        int TOKEN_LEN = 6;

        private string GetInsertDevHistSql(string asset_id, string pin, string token)
        {
            
            StringBuilder sb = new StringBuilder(16);
            // the values go as parameters, in this order: asset_id, the pin's hash, token, the time, 1
            sb.Append("insert into Brims.dbo.DevHist (Asset_ID, Pin, Token, LastUpdate, Status) values (?, ?, ?, ?, ?)");

            string s = sb.ToString();
            return s;
        }

        private string GetDeleteMngTokenSql(string asset_id)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("delete from Brims.dbo.MngToken where Asset_ID=?");
            return sb.ToString();
        }

        private string GetInsertMngTokenSql(string asset_id, string token)
        {
            StringBuilder sb = new StringBuilder(16);
            sb.Append("insert into Brims.dbo.MngToken (Asset_ID, Token) values (?, ?)");

            string s = sb.ToString();
            return s;
        }

        // the history keeps no pin as typed: a salted PBKDF2 hash, Base64 of the salt (16 bytes) then the hash (32 bytes)
        private string HashPin(string pin)
        {
            // This constructor draws a random 16-byte salt and runs 10000 iterations, so the same
            // PIN hashes differently on each call. Checking a PIN later needs the first 16 decoded
            // bytes as the salt. The 48 bytes encode to 64 Base64 characters.
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(pin, 16, 10000))
            {
                byte[] hash = kdf.GetBytes(32);
                byte[] bytes = new byte[48];
                kdf.Salt.CopyTo(bytes, 0);
                hash.CopyTo(bytes, 16);
                return Convert.ToBase64String(bytes);
            }
        }
    }
}
