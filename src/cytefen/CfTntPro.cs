/*
 * Looks up tracking data for a pro number on behalf of a user identified by a cell number, and
 * returns it in a Result. GetTnt checks the pro number and has Process confirm that the user and
 * the pro exist. It then asks CfDataBasePro for portal tables using the user's connection string,
 * and DataPro turns each table into one JSON Detail entry. A failure at any step comes back as
 * Title "Error" with the messages in Detail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

namespace WcfSolvalioLibrary.cytefen
{
    public class CfTntPro
    {
        public Result GetTnt(string CellNo, string ProNo)
        {
            Result result = new Result();
            if (string.IsNullOrEmpty(ProNo))
            {
                result.Title = "Error";
                result.Detail.Add("Pro# is null or empty.");
                return result;
            }

            BasicUserInfo userObj;
            Process mProcess = new Process();
            // CheckUserAndProExist returns null on success and fills userObj; any non-null Result
            // is an error and is passed back unchanged.
            result = mProcess.CheckUserAndProExist(CellNo, ProNo, out userObj);
            if (result != null)
            {
                return result;
            }

            result = new Result();

            List<string> statuslist = new List<string>();
            try
            {
                //result from portal 
                List<DataTable> dataList = null;
                CfDataBasePro dbObj = new CfDataBasePro();
                // A non-empty status list means the lookup failed, and its entries become the
                // error details.
                statuslist = dbObj.GetPortalData(userObj.Conn_String, ProNo, out dataList);
                if (statuslist.Count == 0)
                {
                    // With no status messages and no tables, the pro is reported as missing or
                    // already proved.
                    if (dataList.Count > 0)
                    {
                        result.Title = "OK";
                        foreach (DataTable td in dataList)
                        {
                            // Each table becomes its own Detail entry, so three tables give three
                            // JSON strings in the same order.
                            DataPro dp = new DataPro();
                            string str = dp.GetString(td);
                            result.Detail.Add(str);
                        }
                    }
                    else
                    {
                        result.Title = "Error";
                        result.Detail.Add("The Pro# is not existng or the POD was proved.");
                    }
                }
                else
                {
                    result.Title = "Error";
                    foreach (string str in statuslist) result.Detail.Add(str);
                }
            }
            catch (Exception e)
            {
                result.Title = "Error";
                result.Detail.Add(e.Message);
            }

            return result;
        }

    }

}
