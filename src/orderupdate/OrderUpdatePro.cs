/*
 * Parses comma-separated order update text into an OrderUpdateObj. It also records order fetch and
 * delete events by inserting one row per order id with the current UTC time. Both upload methods
 * work the same way: open one connection, split the input on commas, convert each part to a long
 * and insert a row for it. They return null on success or the last error message seen.
 */
using System;
using System.Text;
using System.Data.Odbc;

namespace WcfSolvalioLibrary.orderupdate
{
    class OrderUpdatePro
    {
        /// <summary>
        /// Needs at least six fields: id, status, arrived, completed, departed and a millisecond
        /// time. Fields seven to nine are read only when all three are present, and the tenth only
        /// when there are more than nine. Six or eight fields leave departid, orderno, seqid and
        /// type unset. Returns null on success; obj stays null on any error.
        /// </summary>
        public string GetOrderUpdateObj(string str, out OrderUpdateObj obj)
        {
            obj = null;
            string[] arr = str.Split(',');
            int iLength = arr.Length;
            if (iLength < 6)
                return "The order update data structure is not correct!";

            long lngTime;

            try
            {
                // A non-numeric time such as "abc" throws. That is reported as "Error: " plus the
                // message, with obj still null.
                lngTime = Convert.ToInt64(arr[5]);
            }
            catch(Exception ex)
            {
                return "Error: " + ex.Message;
            }

            obj = new OrderUpdateObj();
            obj.id = arr[0];
            obj.status = arr[1];
            obj.arrived = arr[2];
            obj.completed = arr[3];
            obj.departed = arr[4];
            // The Java-style epoch milliseconds are turned into a UTC DateTime by DateTimeConvert.
            obj.updatetime = DateTimeConvert.ConvertJavaMiliSecondToUtcDateTime(lngTime);

            if (iLength >= 9)
            {
                obj.departid = arr[6];
                obj.orderno = arr[7];
                obj.seqid = arr[8];
            }

            if (iLength > 9)
            {
                obj.type = arr[9];
            }
            return null;
        }

        /// <summary>
        /// Each id gets its own insert. A failing insert stores its message and the loop carries
        /// on, so the return holds only the last failure.
        /// </summary>
        public string UploadGetOrderData(string data)
        {
            string sError = null;
            try
            {
                using (OdbcConnection conn = new OdbcConnection(WcfSolvalioLibrary.order.Constant.db_con))
                {
                    try
                    {
                        conn.Open();
                        // The timestamp is taken once, before the loop, so every row in a batch
                        // gets the same UTC time.
                        DateTime dtToday = DateTime.Now;
                        dtToday = dtToday.ToUniversalTime();

                        string[] list = data.Split(',');
                        foreach (string str in list)
                        {
                            // A part that is not a number ends the whole batch through the outer
                            // catch. With "12,x,14", 12 is written, x throws and 14 is never
                            // tried; a trailing comma throws the same way.
                            long lng = Convert.ToInt64(str);

                            string sql = GetOrdGetSQL(lng, dtToday);

                            OdbcCommand cmd = null;
                            try
                            {
                                cmd = new OdbcCommand(sql, conn);
                                cmd.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                sError = ex.Message;
                            }
                            finally
                            {
                                if (cmd != null)
                                    cmd.Dispose();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        sError = ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                sError = ex.Message;
            }
            return sError;
        }

        /// <summary>
        /// The insert lists no columns, so the values must match the table's own column order: id,
        /// then time. The id is a long, so only digits and a sign reach the SQL text.
        /// </summary>
        private string GetOrdGetSQL(long lng_id, DateTime dt_get)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("INSERT INTO Brims.dbo.OrderGetTime VALUES ('");
            sbSql.Append(lng_id);
            sbSql.Append("', '");
            sbSql.Append(dt_get.ToString("yyyy-MM-dd HH:mm:ss"));
            sbSql.Append("')");
            return sbSql.ToString();
        }

        /// <summary>
        /// Follows the same flow and error handling as UploadGetOrderData, but writes to
        /// OrderDeleteTime with named columns.
        /// </summary>
        public string UploadDeleteOrderData(string data)
        {
            string sError = null;
            try
            {
                using (OdbcConnection conn = new OdbcConnection(WcfSolvalioLibrary.order.Constant.db_con))
                {
                    try
                    {
                        conn.Open();
                        DateTime dtToday = DateTime.Now;
                        dtToday = dtToday.ToUniversalTime();

                        string[] list = data.Split(',');
                        foreach (string str in list)
                        {
                            long lng = Convert.ToInt64(str);
                            string sql = GetDeleteOrderSQL(lng, dtToday);

                            OdbcCommand cmd = null;
                            try
                            {
                                cmd = new OdbcCommand(sql, conn);
                                cmd.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                sError = ex.Message;
                            }
                            finally
                            {
                                if (cmd != null)
                                    cmd.Dispose();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        sError = ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                sError = ex.Message;
            }
            return sError;
        }


        private string GetDeleteOrderSQL(long lng_id, DateTime dt_get)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("INSERT INTO Brims.dbo.OrderDeleteTime (OD_ID, OD_Del_Time) VALUES ('");
            sbSql.Append(lng_id);
            sbSql.Append("', '");
            sbSql.Append(dt_get.ToString("yyyy-MM-dd HH:mm:ss"));
            sbSql.Append("')");
            return sbSql.ToString();
        }
    }
}
