/*
 * Records extra services for orders. DataConvert turns the input text into OrdExtrSvcObject items,
 * DataSql builds one insert per requested service, and DbProcess runs them over one shared
 * connection. Errors come back as JSON-shaped strings. Input that is unparsable or empty yields
 * one DATA error, and a failed connection yields one DB error, with no further database work in
 * either case. The user's Cust_ID from userObj goes into every insert.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;

namespace WcfSolvalioLibrary.order
{
    public class OrdExtrSvcProcess
    {
        private BasicUserInfo userObj;

        public OrdExtrSvcProcess(BasicUserInfo userObj)
        {
            this.userObj = userObj;
        }

        /// <summary>
        /// An empty returned list means every service row was written.
        /// </summary>
        public List<string> Uoload(string data1)
        {
            List<string> err_list = new List<string>();

            //---- Step 1: Convert string to ordExtrSvcObj_list
            DataConvert dataConvert = new DataConvert();
            List<OrdExtrSvcObject> ordExtrSvcObj_list = dataConvert.GetOrdExtrSvcList(data1);
            if (ordExtrSvcObj_list == null || ordExtrSvcObj_list.Count == 0)
            {
                err_list.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Order Extrs Service Data format Error.\"}");
                return err_list;
            }

            //---- Step 2: Upload the data to database
            err_list = UploalStatusDb(ordExtrSvcObj_list);

            return err_list;
        }

        private List<string> UploalStatusDb(List<OrdExtrSvcObject> list)
        {
            List<string> err_list = new List<string>();
            string ret = null;
            using (OdbcConnection conn = new OdbcConnection(Constant.db_con))
            {
                //---- Step 1: Open db connection
                try
                {
                    conn.Open();
                }
                catch (Exception e)
                {
                    ret = e.Message;
                    err_list.Add("{\"Key\":\"DB\",\"Id\":\"0\",\"Msg\":\"SOLVALIO Database Connection Error.\"}");
                    return err_list;
                }

                // Orders are handled independently: a failure adds an error with that order's id
                // and the loop moves on.
                foreach (OrdExtrSvcObject obj in list)
                {
                     ret = this.InsertExtrSvcPro(conn, obj);
                     if (ret != null)
                     {
                         err_list.Add("{\"Key\":\"DB\",\"Id\":\"" + obj.OrderId + "\",\"Msg\":\"" + ret + "\"}");
                     }
                }
            }// end for using sqlconnection

            return err_list;
        }

        /// <summary>
        /// Stops at the first failing statement and returns its message; statements already run for
        /// the order stay written. Returns null when all succeed or when the order requested no
        /// service.
        /// </summary>
        private string InsertExtrSvcPro(OdbcConnection conn, OrdExtrSvcObject obj)
        {
            string ret = null;

            List<string> saveSql_list = this.GetInsertExtrSvcSqls(obj);

            DbProcess dbProcess = new DbProcess();
            foreach (string saveSql in saveSql_list)
            {
                ret = dbProcess.UploalDB(conn, saveSql);
                if (ret != null)
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Service codes 1 to 4 are yes/no flags, written only when the value is exactly "1". Codes
        /// 5 and 6 carry an amount and are written for any value except null, empty or "0": a
        /// detention value of "30" produces a code 5 row with "30", while "0" produces none. All
        /// rows of one order share one local timestamp taken here.
        /// </summary>
        private List<string> GetInsertExtrSvcSqls(OrdExtrSvcObject obj)
        {
            List<string> strList = new List<string>();
            DataSql sql = new DataSql();

            string dt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string str;
            if (obj.Tailgate != null && obj.Tailgate == "1")
            {
                str = sql.GetInsertExtrSvcSql(obj.OrderId, "1", obj.Tailgate, dt, userObj.Cust_ID);
                strList.Add(str);
            }

            if (obj.Pomp_truck != null && obj.Pomp_truck == "1")
            {
                str = sql.GetInsertExtrSvcSql(obj.OrderId, "2", obj.Pomp_truck, dt, userObj.Cust_ID);
                strList.Add(str);
            }

            if (obj.Private_residence != null && obj.Private_residence == "1")
            {
                str = sql.GetInsertExtrSvcSql(obj.OrderId, "3", obj.Private_residence, dt, userObj.Cust_ID);
                strList.Add(str);
            }

            if (obj.Inside_pd != null && obj.Inside_pd == "1")
            {
                str = sql.GetInsertExtrSvcSql(obj.OrderId, "4", obj.Inside_pd, dt, userObj.Cust_ID);
                strList.Add(str);
            }

            if (obj.Detention_driver != null && !(obj.Detention_driver == "" || obj.Detention_driver == "0"))
            {
                str = sql.GetInsertExtrSvcSql(obj.OrderId, "5", obj.Detention_driver, dt, userObj.Cust_ID);
                strList.Add(str);
            }

            if (obj.Lumper_charge != null && !(obj.Lumper_charge == "" || obj.Lumper_charge == "0"))
            {
                str = sql.GetInsertExtrSvcSql(obj.OrderId, "6", obj.Lumper_charge, dt, userObj.Cust_ID);
                strList.Add(str);
            }

            return strList;

        }

    }
}
