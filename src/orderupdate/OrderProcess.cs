/*
 * Authenticates an encrypted upload request and sends its payload to an order handler. UploadData
 * rejects empty app, para, method or data1 and reports only the first one that fails. It then
 * decrypts the first three with Key, checks the decrypted cell number against the decrypted sum,
 * and loads the user through CheckUser. The decrypted method name selects OrderUpdateProcess or
 * OrdExtrSvcProcess, and the error list that handler returns becomes the Result through GetResult.
 * Error messages are JSON strings with Key, Id and Msg fields.
 */
using System.Collections.Generic;

using WcfSolvalioLibrary.order;
using Encryption.Keys;

namespace WcfSolvalioLibrary.orderupdate
{
     public class OrderProcess
    {
        /// <summary>
        /// Filled by CheckUser through its out parameter and then passed to both handler
        /// constructors in UploadOrdData, so UploadOrdData has to run after CheckUser succeeds.
        /// </summary>
        private BasicUserInfo userObj;

        public Result UploadData(
            string app, string para,string method, string data1, string data2
            )
        {
            Result rlt = new Result();

            // data2 is never checked and may be null or empty.
            if (string.IsNullOrEmpty(app))
            {
                rlt.Title = "Error";
                rlt.Detail.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"App is null or empty.\"}");
              
            }
            else if (string.IsNullOrEmpty(para))
            {
                rlt.Title = "Error";
                rlt.Detail.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Para is null or empty.\"}");
                
            }
            else if (string.IsNullOrEmpty(method))
            {
                rlt.Title = "Error";
                rlt.Detail.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Method is null or empty.\"}");
                
            }
            else if (string.IsNullOrEmpty(data1))
            {
                rlt.Title = "Error";
                rlt.Detail.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Data1 is null or empty.\"}");
                
            }
            else
            {

                string cellno = "";
                string sum = "0";
                string name = "";

                // Any exception from decryption becomes the same generic format error, so callers
                // cannot tell which input was bad.
                try
                {
                    Key key = new Key();
                    // app and method are decrypted with 256 and para with 128.
                    cellno = key.Decryption(256, app);
                    sum = key.Decryption(128, para);
                    name = key.Decryption(256, method);                     
                }
                catch
                {
                    rlt.Title = "Error";
                    rlt.Detail.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Input Data is wrong format.\"}");
                    return rlt;
                }

                // The decrypted sum is turned into an integer by Utilities.getInteger and checked
                // against the cell number; a mismatch gives the same message as a decryption
                // failure.
                if (!Utilities.CheckSum(cellno, Utilities.getInteger(sum)))
                {
                    rlt.Title = "Error";
                    rlt.Detail.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Input Data is wrong format.\"}");
                    return rlt;
                }

                // The userObj field is passed as the out argument, so the field holds the loaded
                // user for the later handler calls.
                List<string> err_list = CheckUser(cellno, out userObj);
                if (err_list.Count > 0)
                {
                    // The list is not empty, so GetResult returns an Error result and the "OK"
                    // argument is not used.
                    rlt = GetResult(err_list,"OK");
                    return rlt;
                }

               err_list = UploadOrdData(name,data1,data2);

               // On success the Result carries the literal "OK" and no data from the handler.
               rlt = GetResult(err_list, "OK");
            }

            return rlt;
        }
        private List<string> UploadOrdData(string name,string data1, string data2)
        {
            List<string> err_list = new List<string>();

            OrdExtrSvcProcess ordExtrsvc = new OrdExtrSvcProcess(userObj);
            OrderUpdateProcess orderUpdate = new OrderUpdateProcess(userObj);

            // The match is exact and case-sensitive, so "ordsttsbm" ends up in the default branch.
            switch (name)
            {
                case "OrdSttSbm":
                    err_list = orderUpdate.Uoload(data1);
                    break;
                case "OrdSttAll":
                    err_list = orderUpdate.UoloadAll(data1);
                    break;
                case "OrdExtrSvc":

                    err_list = ordExtrsvc.Uoload(data1);
                    break;

                default:
                    err_list.Add("{\"Key\":\"Method\",\"Id\":\"0\",\"Msg\":\"Cannot find suitable method.\"}");
                    break;
            }
            
            return err_list;
        }
        
        /// <summary>
        /// Returns an empty list when the user is found. A database error message is placed
        /// unchanged into the Msg field, and a missing user gives "Permission Denied."
        /// </summary>
        public List<string> CheckUser(string cellno, out BasicUserInfo userObj)
        {
            userObj = null;
            List<string> retList = new List<string>();
            
            string err = null;
            DataProMs db = new DataProMs();
            err = db.GetUserInfo(cellno, out userObj);
            if (err != null)
            {
                retList.Add("{\"Key\":\"DB\",\"Id\":\"0\",\"Msg\":\"" + err + "\"}");
            }
            else
            {
                if (userObj == null)
                {
                    retList.Add("{\"Key\":\"DB\",\"Id\":\"0\",\"Msg\":\"Permission Denied.\"}");
                }
            }
            return retList;
        }

        /// <summary>
        /// An empty list gives Title "OK" with outData as the only detail. Otherwise the Title is
        /// "Error" and every message is copied in order: two errors give two Detail entries.
        /// </summary>
        public Result GetResult(List<string> err_list,string outData)
        {
            Result rlt = new Result();
            if (err_list.Count == 0)
            {
                rlt.Title = "OK";
                rlt.Detail.Add(outData);
            }
            else
            {
                rlt.Title = "Error";
                foreach (string s in err_list)
                    rlt.Detail.Add(s);
            }

            return rlt;
        }
    }

}
