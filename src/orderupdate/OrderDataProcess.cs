/*
 * Writes batches of order status and order submit records to the database and reports failures as
 * small JSON strings. Each public method parses its input text with OrderDataEx and returns a
 * single DATA error if parsing gives null. Otherwise it passes the list to a DB method that opens
 * one connection for the whole list. An empty result list means every row succeeded. Status rows
 * are all attempted, while submit rows stop at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data;

namespace WcfSolvalioLibrary.orderupdate
{
    class OrderDataProcess
    {
        public List<string> UoloadStatus(string data1, string data2)
        {
            List<string> result = new List<string>();
            OrderDataEx odx = new OrderDataEx();
            List<OrderStatusObj> list = odx.GetOrderStatusList(data1);
            if (list == null)
            {
                // Error entries share the shape Key, Id, Msg. An Id of "0" marks an error that is
                // not tied to one order.
                result.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Order Status Data format Error.\"}");
                return result;
            }
            result = this.UploalStatusDb(list);
            return result;
        }

        public List<string> UoloadSubmit(string data1, string data2)
        {
            List<string> result = new List<string>();
            OrderDataEx odx = new OrderDataEx();
            List<OrderSubmitObj> list = odx.GetOrderSubmitList(data1);
            if (list == null)
            {
                result.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Order Submit Data format Error.\"}");
                return result;
            }
            result = this.UploalSubmitDb(list);
            return result;
        }

        /// <summary>
        /// Both inputs are parsed before any write, so a format error in either one leaves the
        /// database untouched.
        /// </summary>
        public List<string> UoloadStatusSubmit(string data1, string data2)
        {
            List<string> result = new List<string>();
            OrderDataEx odx = new OrderDataEx();
            List<OrderStatusObj> list1 = odx.GetOrderStatusList(data1);
            if (list1 == null)
            {
                result.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Order Status Data format Error.\"}");
                return result;
            }

            List<OrderSubmitObj> list2 = odx.GetOrderSubmitList(data2);
            if (list2 == null)
            {
                result.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Order Submit Data format Error.\"}");
                return result;
            }

            result = this.UploalStatusDb(list1);
            // Any entry here means at least one status write failed, so the submits are not
            // attempted.
            if (result.Count > 0) return result;

            result = this.UploalSubmitDb(list2);
            return result;
        }

        private List<string> UploalStatusDb(List<OrderStatusObj> list)
        {
            List<string> result = new List<string>();
            string sError = null;
            // One connection serves every statement in the list. The using block closes it,
            // including on the early return after a failed open.
            using (OdbcConnection conn = new OdbcConnection(WcfSolvalioLibrary.order.Constant.db_con))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {
                    sError = ex.Message;
                    result.Add("{\"Key\":\"DB\",\"Id\":\"0\",\"Msg\":\"SOLVALIO Database Connection Error.\"}");
                    return result;
                }

                
                OrderDataSql ods = new OrderDataSql();
                // Every status is tried. A failed statement adds an entry keyed by OrderId and the
                // loop carries on, so two failures in five rows give two entries.
                foreach (OrderStatusObj obj in list)
                {
                    string sql = ods.GetUploadStatusSql(obj);
                    sError = this.UploalDB(conn, sql);
                    if (sError != null)
                    {
                        result.Add("{\"Key\":\"DB\",\"Id\":\"" + obj.OrderId + "\",\"Msg\":\"" + sError + "\"}");
                    }
                }
            }

            return result;
        }

        private List<string> UploalSubmitDb(List<OrderSubmitObj> list)
        {
            List<string> result = new List<string>();
            string sError = null;
            using (OdbcConnection conn = new OdbcConnection(WcfSolvalioLibrary.order.Constant.db_con))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {
                    sError = ex.Message;
                    result.Add("{\"Key\":\"DB\",\"Id\":\"0\",\"Msg\":\"SOLVALIO Database Connection Error.\"}");
                    return result;
                }

                OrderDataSql ods = new OrderDataSql();
                DataTable dt = null;
                foreach (OrderSubmitObj obj in list)
                {
                    // An existence query decides between update and insert, so sending the same
                    // OD_ID again updates its row instead of adding another.
                    sError = this.GetDataFromDB(conn, ods.GetExistSubmitSql(obj), out dt);
                    if (sError != null)
                    {
                        result.Add("{\"Key\":\"DB\",\"Id\":\"" + obj.OD_ID + "\",\"Msg\":\"" + sError + "\"}");
                        // Processing stops at the first failure: rows before it stay written and
                        // rows after it are not tried.
                        break;
                    }

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        sError = this.UploalDB(conn, ods.GetUpdateSubmitSql(obj));
                    }
                    else
                    {
                        sError = this.UploalDB(conn, ods.GetInsertSubmitSql(obj));
                    }

                    if (sError != null)
                    {
                        result.Add("{\"Key\":\"DB\",\"Id\":\"" + obj.OD_ID + "\",\"Msg\":\"" + sError + "\"}");
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null on success and a fixed message on any failure. The driver's exception text
        /// is not passed back.
        /// </summary>
        private string UploalDB(OdbcConnection conn, string sql)
        {
            string sError = null;
            OdbcCommand cmd = null;
            try
            {
                cmd = new OdbcCommand(sql, conn);
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                sError = "Error for SOLVALIO Database Set Data Operation.";
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }
            return sError;
        }

        /// <summary>
        /// dt is null on failure and a loaded table otherwise. A table with zero rows means no
        /// match, which UploalSubmitDb treats as a case for insert.
        /// </summary>
        private string GetDataFromDB(OdbcConnection conn, string sql, out DataTable dt)
        {
            string sError = null;
            dt = null;
            OdbcCommand cmd = null;
            OdbcDataReader dr = null;
            try
            {
                cmd = new OdbcCommand(sql, conn);
                dr = cmd.ExecuteReader();
                dt = new DataTable();
                dt.Load(dr);
            }
            catch (Exception)
            {
                sError = "Error for SOLVALIO Database Get Data Operation.";
            }
            finally
            {
                // Closing the reader frees the shared connection for the next command in the
                // caller's loop.
                if (dr != null)
                    dr.Close();
                if (cmd != null)
                    cmd.Dispose();
            }
            return sError;
        }
    }
}
