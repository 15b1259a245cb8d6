using System;
using System.Text;
using System.Data;
using Encryption.Keys;

namespace WcfSolvalioLibrary.devicedata
{
    public class LoginProcess
    {

        public Result Login(string user, string pswd, string data)
        {
            Result result;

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

                string asset_id = dt.Rows[0]["Asset_ID"].ToString();
                error = db.SetData(DataProMs.db_solvalio, GetDeleteMngTokenSql(asset_id) + ";" + GetInsertMngTokenSql(asset_id, token) + ";" + GetInsertDevHistSql(asset_id, pin, token));
                result = new Result();
                if (error != null)
                {
                    result.Title = "Error";
                }
                result.Detail.Add(error ?? "OK");
                return result;
            }
        }

        int TOKEN_LEN = 6;

        private string GetInsertDevHistSql(string asset_id, string pin, string token)
        {
            
            StringBuilder sb = new StringBuilder(16);
            sb.Append("insert into Brims.dbo.DevHist (Asset_ID, Pin, Token, LastUpdate, Status) values (");
            sb.Append("'");
            sb.Append(asset_id);
            sb.Append("',");
            sb.Append("'");
            sb.Append(pin);
            sb.Append("',");
            sb.Append("'");
            sb.Append(token);
            sb.Append("',");
            sb.Append("'");
            sb.Append(DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
            sb.Append("',");
            sb.Append("'");
            sb.Append(1);
            sb.Append("')");

            string s = sb.ToString();
            return s;
        }

        private string GetDeleteMngTokenSql(string asset_id)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("delete from Brims.dbo.MngToken where Asset_ID=");
            sb.Append("'");
            sb.Append(asset_id);
            sb.Append("'");
            return sb.ToString();
        }

        private string GetInsertMngTokenSql(string asset_id, string token)
        {
            StringBuilder sb = new StringBuilder(16);
            sb.Append("insert into Brims.dbo.MngToken (Asset_ID, Token) values (");
            sb.Append("'");
            sb.Append(asset_id);
            sb.Append("',");
            sb.Append("'");
            sb.Append(token);
            sb.Append("')");

            string s = sb.ToString();
            return s;
        }
    }
}
