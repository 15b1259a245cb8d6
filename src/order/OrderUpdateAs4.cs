/*
 * Queues order status changes for the AS400 side by building UPDATE and INSERT statements for
 * SOLVALIO.QORDS and QORDSMISC and storing each statement's text as a row in Brims.dbo.UptoAS400
 * instead of running it. Save hands the list and user to a new thread that runs SaveData; SaveData
 * opens one connection, loads the department's submit-item tags once, and for each updated order
 * queues a status statement and, for completed orders with data items, a misc-data statement.
 * Failures are not thrown back; their message lands in the static Constant.msg.
 */
using System;
using System.Data.Odbc;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Text;

namespace WcfSolvalioLibrary.order
{
    public class OrderUpdateAs4
    {
        /// <summary>
        /// Set by Save and read by the worker thread through DoSave; calling Save again on the same
        /// instance replaces them.
        /// </summary>
        List<OrderUpdateObj> orderList;
        BasicUserInfo userObj;

        public void Save(List<OrderUpdateObj> orderList, BasicUserInfo userObj)
        {
            this.orderList = orderList;
            this.userObj = userObj;
            // Save returns as soon as the thread starts, so the caller gets no result or error
            // from the save; a new Thread is a foreground thread by default, so the process waits
            // for it to finish.
            Thread t = new Thread(new ThreadStart(DoSave));
            t.Start();
        }

        private void DoSave()
        {
            SaveData(orderList);
        }

        public void SaveData(List<OrderUpdateObj> listObj)
        {
            OdbcConnection conn = null;
            OdbcCommand cmd = null;
            try
            {
                conn = new OdbcConnection(Constant.db_con);
                conn.Open();

                // Tags are loaded only for the first order's departid and reused for every order
                // in the list; an empty list throws here and the message ends up in Constant.msg.
                List<OrderSubmitItemObj> listOrderSubmitItemObj = GetOrderSubmitItems(conn, listObj[0].departid);

                // An exception inside this loop skips all remaining orders, while errors in
                // SaveString are caught there and let the loop go on.
                foreach (OrderUpdateObj obj in listObj)
                {
                    // The customer id becomes the UA_TYPE of each queued row, see
                    // GetSaveOrderUpdateSql(cid, strSql).
                    string custid = userObj.Cust_ID;
                    // Orders whose updated flag is not 1 are skipped entirely, including their
                    // misc data.
                    if (obj.updated == 1)
                    {
                        string strSql = GetUpdateOrderStatusSqlForAS400(obj);
                        // Only the bare prefix comes back when no branch matched, e.g. a status
                        // other than 1, 2 or 9 with none of departed, completed or arrived equal
                        // to "1".
                        if (!strSql.EndsWith(" set ")) // nothing to set: no statement
                            SaveString(conn, custid, strSql);

                        // The misc insert depends only on completed and on having data items, not
                        // on status.
                        if (obj.completed == "1")
                        {
                            if (obj.datas.Count > 0)
                            {
                                string strSqlSmi = GetUpdateOrderSmiSqlForAS400(custid, listOrderSubmitItemObj, obj);
                                SaveString(conn, custid, strSqlSmi);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                //小事件，不处理
                Constant.msg = e.Message;
            }
            finally
            {
                if (conn != null)
                    conn.Close();
                if (cmd != null)
                    cmd.Dispose();
            }
        }

        /// <summary>
        /// Queues each given statement with UA_TYPE '1' over its own connection; a failing
        /// statement is skipped silently, and the return value is "OK" unless opening the
        /// connection failed, in which case it is that exception's message.
        /// </summary>
        private string SaveOrderUpdateInBrims(List<string> list)
        {
            Constant.msg = "OK";
            OdbcConnection conn = null;
            OdbcCommand cmd = null;
            try
            {
                conn = new OdbcConnection(Constant.db_con);
                conn.Open();

                foreach (string strSql in list)
                {
                    try
                    {
                        string updateSql = GetSaveOrderUpdateSql(strSql);
                        cmd = new OdbcCommand(updateSql, conn);
                        cmd.ExecuteNonQuery();
                        cmd.Dispose();
                        // Clearing cmd keeps the finally block from disposing a command that was
                        // already disposed.
                        cmd = null;
                    }
                    catch (Exception)
                    {
                        //小事件，不处理
                        if (cmd != null)
                            cmd.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                //小事件，不处理
                Constant.msg = e.Message;
            }
            finally
            {
                if (conn != null)
                    conn.Close();
                if (cmd != null)
                    cmd.Dispose();
            }
            return Constant.msg;
        }

        private string GetSaveOrderUpdateSql(string strSql)
        {
            // Quotes are doubled so the statement fits inside a SQL string literal, e.g.
            // QPDFLG='P' is stored as QPDFLG=''P''.
            string updortinf = strSql.Replace("'", "''");
            // UA_DATE is the current UTC time, formatted as yyyy-MM-dd HH:mm:ss.
            DateTime updatetime = DateTime.Now.ToUniversalTime();
            StringBuilder sb = new StringBuilder();
            sb.Append("insert into Brims.dbo.UptoAS400 (UA_TYPE, UA_SQL, UA_DATE) values ('1','");
            sb.Append(updortinf);
            sb.Append("','");
            sb.Append(updatetime.ToString("yyyy-MM-dd HH:mm:ss"));
            sb.Append("')");
            string savingsql = sb.ToString();
            return savingsql;
        }

        /// <summary>
        /// Builds one or more QORDS updates joined by ';' into a single string, choosing columns
        /// from status and from the departed, completed and arrived flags ("1" means set). Each
        /// clause stamps a date as yyyyMMdd and a time as HHmm, e.g. 14:05 gives '1405', and leaves
        /// the time literal open for SetLatterHalfStatus to close. Except for status 1, each update
        /// also requires the time column to still be '0', so a stamp already written is not
        /// overwritten.
        /// </summary>
        private string GetUpdateOrderStatusSqlForAS400(OrderUpdateObj obj)
        {
            DateTime updatetime = obj.updatetime;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("update SOLVALIO.QORDS set ");
            if (obj.status == "2")
            {
                sb.Append("QDSPDT='");
                sb.Append(updatetime.ToString("yyyyMMdd"));
                sb.Append("', QDSPTM='");
                sb.Append(updatetime.ToString("HHmm"));
                SetLatterHalfStatus(obj, sb);
                sb.Append(" and QDSPTM='0'");
            }
            else if (obj.status == "1")
            {
                // Status 1 writes '0' to the QSAA and QDSP date and time columns with no '0'
                // guard, so existing stamps are cleared.
                sb.Append("QSAADT='");
                sb.Append(0);
                sb.Append("', QSAATM='");
                sb.Append(0);
                sb.Append("', QDSPDT='");
                sb.Append(0);
                sb.Append("', QDSPTM='");
                sb.Append(0);
                SetLatterHalfStatus(obj, sb);
            }
            else if (obj.status == "9")
            {
                // Status 9 also sets QTYPE to 'R' and always stamps completion, then adds arrival
                // and departure updates when their flags are "1"; the completed flag is not
                // checked here.
                sb.Append("QTYPE='R', ");
                sb.Append("QCOMDT='");
                sb.Append(updatetime.ToString("yyyyMMdd"));
                sb.Append("', QCOMTM='");
                sb.Append(updatetime.ToString("HHmm"));
                SetLatterHalfStatus(obj, sb);
                sb.Append(" and QCOMTM='0'");
                if (obj.arrived == "1")
                {
                    sb.Append(";update SOLVALIO.QORDS set ");
                    sb.Append("QARVDT='");
                    sb.Append(updatetime.ToString("yyyyMMdd"));
                    sb.Append("', QARVTM='");
                    sb.Append(updatetime.ToString("HHmm"));
                    SetLatterHalfStatus(obj, sb);
                    sb.Append(" and QARVTM='0'");
                }
                if (obj.departed == "1")
                {
                    sb.Append(";update SOLVALIO.QORDS set ");
                    sb.Append("QDEPDT='");
                    sb.Append(updatetime.ToString("yyyyMMdd"));
                    sb.Append("', QDEPTM='");
                    sb.Append(updatetime.ToString("HHmm"));
                    SetLatterHalfStatus(obj, sb);
                    sb.Append(" and QDEPTM='0'");
                }
            }
            else
            {
                // For other statuses departed leads, with completed and arrived as extra
                // statements; without departed, completed leads with arrived added; otherwise only
                // arrived. E.g. departed and arrived "1", completed "0" gives a departure update
                // followed by an arrival update.
                if (obj.departed == "1")
                {
                    sb.Append("QDEPDT='");
                    sb.Append(updatetime.ToString("yyyyMMdd"));
                    sb.Append("', QDEPTM='");
                    sb.Append(updatetime.ToString("HHmm"));
                    SetLatterHalfStatus(obj, sb);
                    sb.Append(" and QDEPTM='0'");

                    if (obj.completed == "1")
                    {
                        sb.Append(";update SOLVALIO.QORDS set ");
                        sb.Append("QCOMDT='");
                        sb.Append(updatetime.ToString("yyyyMMdd"));
                        sb.Append("', QCOMTM='");
                        sb.Append(updatetime.ToString("HHmm"));
                        SetLatterHalfStatus(obj, sb);
                        sb.Append(" and QCOMTM='0'");
                    }
                    if (obj.arrived == "1")
                    {
                        sb.Append(";update SOLVALIO.QORDS set ");
                        sb.Append("QARVDT='");
                        sb.Append(updatetime.ToString("yyyyMMdd"));
                        sb.Append("', QARVTM='");
                        sb.Append(updatetime.ToString("HHmm"));
                        SetLatterHalfStatus(obj, sb);
                        sb.Append(" and QARVTM='0'");
                    }
                }
                else
                {
                    if (obj.completed == "1")
                    {
                        sb.Append("QCOMDT='");
                        sb.Append(updatetime.ToString("yyyyMMdd"));
                        sb.Append("', QCOMTM='");
                        sb.Append(updatetime.ToString("HHmm"));
                        SetLatterHalfStatus(obj, sb);
                        sb.Append(" and QCOMTM='0'");
                        if (obj.arrived == "1")
                        {
                            sb.Append(";update SOLVALIO.QORDS set ");
                            sb.Append("QARVDT='");
                            sb.Append(updatetime.ToString("yyyyMMdd"));
                            sb.Append("', QARVTM='");
                            sb.Append(updatetime.ToString("HHmm"));
                            SetLatterHalfStatus(obj, sb);
                            sb.Append(" and QARVTM='0'");
                        }
                    }
                    else
                    {
                        if (obj.arrived == "1")
                        {
                            sb.Append("QARVDT='");
                            sb.Append(updatetime.ToString("yyyyMMdd"));
                            sb.Append("', QARVTM='");
                            sb.Append(updatetime.ToString("HHmm"));
                            SetLatterHalfStatus(obj, sb);
                            sb.Append(" and QARVTM='0'");
                        }
                    }
                }
            }
            string strSql = sb.ToString();
            return strSql;
        }

        /// <summary>
        /// Closes the open time literal with its leading quote and appends the key shared by all
        /// QORDS statements: QDIV#, QSAORD, QSASEQ and QPDFLG from departid, orderno, seqid and
        /// type, each quote-escaped.
        /// </summary>
        private void SetLatterHalfStatus(OrderUpdateObj obj, StringBuilder sb)
        {
            sb.Append("' where QDIV#='");
            sb.Append(EscapeSql(obj.departid));
            sb.Append("' and QSAORD='");
            sb.Append(EscapeSql(obj.orderno));
            sb.Append("' and QSASEQ='");
            sb.Append(EscapeSql(obj.seqid));
            sb.Append("' and QPDFLG='");
            sb.Append(EscapeSql(obj.type));
            sb.Append("'");
        }

        /// <summary>
        /// Builds one QORDSMISC insert whose QMISC packs every data item as tag,value joined by
        /// "~". A tag comes from osiTag when non-empty, otherwise from osiList by osiId. E.g. items
        /// (osiId 7, value A) and (osiTag SIG, value B) with 7 mapped to POD give "POD,A~SIG,B".
        /// The first item is read without a check, so datas must hold at least one item, as
        /// SaveData ensures.
        /// </summary>
        private string GetUpdateOrderSmiSqlForAS400(string cid, List<OrderSubmitItemObj> osiList, 
                        OrderUpdateObj obj)
        {
            StringBuilder sb = new StringBuilder();

            if (string.IsNullOrEmpty(obj.datas[0].osiTag))
                sb.Append(GetTagById(osiList, obj.datas[0].osiId));
            else
                sb.Append(obj.datas[0].osiTag);
            sb.Append(",");
            sb.Append(obj.datas[0].strValue);

            int total = obj.datas.Count;
            for (int i = 1; i < total; i++)
            {
                sb.Append("~");
                if (string.IsNullOrEmpty(obj.datas[i].osiTag))
                    sb.Append(GetTagById(osiList, obj.datas[i].osiId));
                else
                    sb.Append(obj.datas[i].osiTag);
                sb.Append(",");
                sb.Append(obj.datas[i].strValue);
            }

            string strQMisc = sb.ToString();
            DateTime updatetime = obj.updatetime;

            StringBuilder sbRet = new StringBuilder();
            sbRet.Append("INSERT INTO SOLVALIO.QORDSMISC (QSACPY,QSAORD, QSASEQ, QTLDIV, QPDFLG, QMISC, QTIMES) VALUES (");
            sbRet.Append("'");
            sbRet.Append(EscapeSql(cid));
            sbRet.Append("','");
            sbRet.Append(EscapeSql(obj.orderno));
            sbRet.Append("','");
            sbRet.Append(EscapeSql(obj.seqid));
            sbRet.Append("','");
            sbRet.Append(EscapeSql(obj.departid));
            sbRet.Append("','");
            sbRet.Append(EscapeSql(obj.type));
            sbRet.Append("','");
            // Escaping happens twice: O'Neil in a value becomes O''Neil in this statement and
            // O''''Neil once the statement is stored in UA_SQL.
            sbRet.Append(EscapeSql(strQMisc));
            sbRet.Append("','");
            // QTIMES is the update time as twelve digits, yyyyMMddHHmm.
            sbRet.Append(updatetime.ToString("yyyyMMddHHmm"));
            sbRet.Append("')");
            string strSql = sbRet.ToString();
            return strSql;
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted literal; Convert.ToString turns a null
        /// value into an empty string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            string text = Convert.ToString(value);
            return text == null ? null : text.Replace("'", "''");
        }

        /// <summary>
        /// Queues one statement through the given open connection, which it does not close; a
        /// failure is recorded in the static Constant.msg instead of being thrown, so the caller's
        /// loop continues.
        /// </summary>
        public void SaveString(OdbcConnection conn, string cid, string str)
        {
            OdbcCommand cmd = null;
            try
            {
                string updateSql = GetSaveOrderUpdateSql(cid, str);
                cmd = new OdbcCommand(updateSql, conn);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                cmd = null;
            }
            catch (Exception e)
            {
                Constant.msg = e.Message;
                if (cmd != null)
                    cmd.Dispose();
            }
        }

        private string GetSaveOrderUpdateSql(string cid, string strSql)
        {
            string updortinf = strSql.Replace("'", "''");
            DateTime updatetime = DateTime.Now.ToUniversalTime();
            StringBuilder sb = new StringBuilder();
            // Unlike the other overload, UA_TYPE here carries the escaped customer id instead of
            // the fixed '1'.
            string prefixSql = "insert into Brims.dbo.UptoAS400 (UA_TYPE, UA_SQL, UA_DATE) values ('"+ EscapeSql(cid) + "','";
            sb.Append(prefixSql);
            sb.Append(updortinf);
            sb.Append("','");
            sb.Append(updatetime.ToString("yyyy-MM-dd HH:mm:ss"));
            sb.Append("')");
            string savingsql = sb.ToString();
            return savingsql;
        }

        /// <summary>
        /// Reads tag names for a department from OrderSubmitItem; a query error leaves dt null and
        /// yields an empty list, while a non-numeric OSI_ID throws to the caller.
        /// </summary>
        public List<OrderSubmitItemObj> GetOrderSubmitItems(OdbcConnection conn, string departid)
        {
            List<OrderSubmitItemObj> osiList = new List<OrderSubmitItemObj>();

            string sql = "SELECT OSI_ID, OSI_Tag FROM Brims.dbo.OrderSubmitItem WHERE Dept_ID='" +
                EscapeSql(departid) + "'";
            DataTable dt;
            GetData(conn, sql, out dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    long osiId = System.Convert.ToInt64(dr["OSI_ID"].ToString());
                    string osiTag = dr["OSI_Tag"].ToString().TrimEnd();
                    OrderSubmitItemObj osiObj = new OrderSubmitItemObj();
                    osiObj.osiId = osiId;
                    osiObj.osiTag = osiTag;
                    osiList.Add(osiObj);
                }
            }

            return osiList;
        }

        private string GetTagById(List<OrderSubmitItemObj> osiList, long id)
        {
            // Falls back to the id as text, e.g. 42 gives "42", when no item matches; the first
            // match wins.
            string tag = id + "";
            foreach (OrderSubmitItemObj obj in osiList)
            {
                if (id == obj.osiId)
                {
                    tag = obj.osiTag;
                    break;
                }
            }
            return tag;
        }

        /// <summary>
        /// Returns null on success with dt filled, or a fixed error text with dt left null; the
        /// exception itself is discarded. dt.Load reads all rows before the reader is closed, so
        /// the table stays usable afterwards.
        /// </summary>
        private string GetData(OdbcConnection conn, string sql, out DataTable dt)
        {
            string ret = null;
            dt = null;

            OdbcCommand cmd = null;
            OdbcDataReader odr = null;
            try
            {
                cmd = new OdbcCommand(sql, conn);
                odr = cmd.ExecuteReader();
                dt = new DataTable();
                dt.Load(odr);
            }
            catch (Exception)
            {
                ret = "Error for SOLVALIO Database Get Data Operation.";
            }
            finally
            {
                if (odr != null)
                    odr.Close();
                if (cmd != null)
                    cmd.Dispose();
            }
            return ret;
        }
    }
}
