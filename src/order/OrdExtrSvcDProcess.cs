/*
 * Saves a user's order extra-service values. Uoload parses data through DataConvert,
 * UploalOrdExtrSvcData opens an ODBC connection, and GetInsertExtrSvcSqls builds one insert for
 * each parsed item, tagged with para and the user's Cust_ID. InsertExtrSvcPro then runs all the
 * inserts in a single transaction. Problems come back as JSON-formatted message strings, and an
 * empty returned list means every insert succeeded.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;

namespace WcfSolvalioLibrary.order
{
    class OrdExtrSvcDProcess
    {
        /// <summary>
        /// Set once by the constructor. Its Cust_ID goes into every insert.
        /// </summary>
        BasicUserInfo userObj;
        public OrdExtrSvcDProcess(BasicUserInfo userObj)
        {
            this.userObj = userObj;
        }

        public List<string> Uoload(string data, string para)
        {
            List<string> list = new List<string>();
            DataConvert dc = new DataConvert();
            List<OrdExtrSvcDataObject> reslist = dc.GetOrdExtrSvcDataObjectList(data);
            if (reslist != null && reslist.Count > 0)
            {
                // data
                list = UploalOrdExtrSvcData(reslist, para);
                return list;
            }
            else
            {
                // A null or empty parse result gives this single message, with Key DATA and Id 0.
                string msg = "{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Order Extrs Service Data format Error.\"}";
                list.Add(msg);
                return list;
            }
        }

        private List<string> UploalOrdExtrSvcData(List<OrdExtrSvcDataObject> list, string para)
        {
            List<string> messageList = new List<string>();
            string error = null;
            // database connection

            string connString = Constant.db_con;
            using (OdbcConnection conn = new OdbcConnection(connString))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    // A connection failure reports Id 0, and the exception text is not put into
                    // the message.
                    string msg = "{\"Key\":\"DB\",\"Id\":\"0\",\"Msg\":\"SOLVALIO Database Connection Error.\"}";
                    messageList.Add(msg);
                    return messageList;
                }

                error = InsertExtrSvcPro(conn, list, para);
                if (error != null)
                {
                    // An insert failure uses para as the Id and the database error text as Msg.
                    string msg = "{\"Key\":\"DB\",\"Id\":\"" + para + "\",\"Msg\":\"" + error + "\"}";
                    messageList.Add(msg);
                }
            }
            return messageList;
        }

        private string InsertExtrSvcPro(OdbcConnection conn, List<OrdExtrSvcDataObject> list, string para)
        {
            string res = null;
            // get sqls
            List<string> sqls = GetInsertExtrSvcSqls(list, para);
            DbProcess db = new DbProcess();

            // save to db, all or none
            OdbcTransaction tx = conn.BeginTransaction();
            foreach (string sql in sqls)
            {
                res = db.UploalDB(conn, sql, tx);
                if (res != null)
                {
                    break;
                }
            }
            if (res == null) tx.Commit(); else tx.Rollback();
            return res;
        }

        private List<string> GetInsertExtrSvcSqls(List<OrdExtrSvcDataObject> list, string para)
        {
            List<string> resList = new List<string>();

            DataSql ds = new DataSql();
            // One local timestamp, taken before the loop, is shared by every row of the batch.
            string cdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            foreach (OrdExtrSvcDataObject od in list)
            {
                string insertsql = ds.GetInsertExtrSvcSql(para, od.id, od.value, cdate, userObj.Cust_ID);
                resList.Add(insertsql);
            }
            return resList;
        }

    }
}
