/*
 * Grants or denies access for an encrypted cell number. Check decrypts it, looks up the user
 * through DataProMs.GetUserInfo, and puts "OK" in Detail when at least one row comes back. Empty
 * input, a lookup error or no matching row set Title to "Error", and a lookup error's text is
 * passed back as it is.
 */
using Encryption.Keys;
using System.Data;

namespace WcfSolvalioLibrary.doccapture
{
    public class CheckPermission
    {
        public Result Check(string data)
        {
            Result result = new Result();
            if (string.IsNullOrEmpty(data))
            {
                result.Title = "Error";
                result.Detail.Add("Permission Denied.");
                return result;
            }
            else
            {
                Key key = new Key();
                string cellNo = key.Decryption(256, data);

                // db user check
                DataProMs db = new DataProMs();
                DataTable dt = null;
                string error = db.GetUserInfo(cellNo, out dt);
                if (error != null)
                {
                    result.Title = "Error";
                    result.Detail.Add(error);
                    return result;
                }

                if (dt == null || dt.Rows.Count == 0)
                {
                    result.Title = "Error";
                    result.Detail.Add("Permission Denied.");
                    return result;
                }
            }

            // Title is left unset on success.
            result.Detail.Add("OK");
            return result;
        }

    }
}
