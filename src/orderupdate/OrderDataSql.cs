/*
 * Builds SQL statement text for order updates by putting values inside quoted literals, with
 * SqlText doubling the quotes in ids and status. GetDateString turns numeric timestamps into
 * formatted text through DateTimeConvert, and gives an empty string when the value is missing or
 * cannot be parsed. The submit-data builders all use the same OD_ID and OSI_ID key, so the
 * existence check, the update and the insert address the same row.
 */
using System;
using System.Linq;
using System.Text;

namespace WcfSolvalioLibrary.orderupdate
{
    class OrderDataSql
    {
        public string GetUploadStatusSql(OrderStatusObj obj)
        {
            // Each date is optional, and an empty result leaves its column out of the SET list
            // below. For example, Arrived "1x" fails Int64 parsing, so OD_Arrived is not updated.
            string arrive = GetDateString(obj.Arrived);
            string comp = GetDateString(obj.Completed);
            string depart = GetDateString(obj.Departed);

            StringBuilder strb = new StringBuilder();
            strb.Append("UPDATE Brims.dbo.OrderDetail SET ");
            
            // Status is always written. A null status appends nothing and so becomes an empty
            // literal.
            strb.Append("OD_Status='");
            strb.Append(SqlText(obj.Status));
            strb.Append("', OD_SubStatus='");
            strb.Append(SqlText(obj.Status));
            strb.Append("'");
            
            if (!string.IsNullOrEmpty(arrive))
            {
                strb.Append(", OD_Arrived='");
                strb.Append(arrive);
                strb.Append("'");
            }
            if (!string.IsNullOrEmpty(comp))
            {
                strb.Append(", OD_Comp_Date='");
                strb.Append(comp);
                strb.Append("'");
            }
            if (!string.IsNullOrEmpty(depart))
            {
                strb.Append(", OD_Departed='");
                strb.Append(depart);
                strb.Append("'");
            }

            // The WHERE clause picks the OrderDetail row by OD_ID.
            strb.Append(" WHERE OD_ID='");
            strb.Append(SqlText(obj.OrderId));
            strb.Append("'");

            string strSql = strb.ToString();
            return strSql;
        }

        public string GetExistSubmitSql(OrderSubmitObj obj)
        {
            string sql = "SELECT * FROM Brims.dbo.OrderSubmitData WHERE OD_ID='" + SqlText(obj.OD_ID) + "' AND OSI_ID='" + SqlText(obj.OSI_ID) + "'";
            return sql;
        }

        public string GetUpdateSubmitSql(OrderSubmitObj obj)
        {
            // An empty date string is still written, as the literal ''.
            string mdate = GetDateString(obj.OSD_UpateTime);
            string updatesql = "UPDATE Brims.dbo.OrderSubmitData SET OSD_Value='" + Escape.Done(obj.OSD_Value) + "', OSD_UpateTime='" + mdate + "' WHERE OD_ID='" + SqlText(obj.OD_ID) + "' AND OSI_ID='" + SqlText(obj.OSI_ID) + "'";
            return updatesql;
        }

        public string GetInsertSubmitSql(OrderSubmitObj obj)
        {          
            string mdate = GetDateString(obj.OSD_UpateTime);
            string insertsql = "INSERT INTO Brims.dbo.OrderSubmitData(OD_ID, OSI_ID, OSD_Value, OSD_UpateTime) VALUES ('" + SqlText(obj.OD_ID) + "', '" + SqlText(obj.OSI_ID) + "', '" + Escape.Done(obj.OSD_Value) + "', '" + mdate + "')";
            return insertsql;
        }

        public string GetOrderInfoSql(string orderId)
        {
            StringBuilder strb = new StringBuilder();
            strb.Append("select OD_Type, OD_Departid, OD_Orderno, OD_SeqId from Brims.dbo.OrderDetail where OD_ID='");
            strb.Append(SqlText(orderId));
            strb.Append("'");
            string strSql = strb.ToString();
            return strSql;
        }

        /// <summary>
        /// Stores a whole statement as a string literal in a queue insert. Every quote is doubled,
        /// so WHERE OD_ID='5' is stored as WHERE OD_ID=''5''. The row gets type '0' and a UTC
        /// timestamp.
        /// </summary>
        public string GetSaveOrderReadTimeSql(string strSql)
        {
            string sqls = strSql.Replace("'", "''");
            DateTime cdate = DateTime.Now.ToUniversalTime();
            StringBuilder strb = new StringBuilder();
            strb.Append("insert into Brims.dbo.UptoAS400 (UA_TYPE, UA_SQL, UA_DATE) values ('0','");
            strb.Append(sqls);
            strb.Append("','");
            strb.Append(cdate.ToString("yyyy-MM-dd HH:mm:ss"));
            strb.Append("')");
            string s = strb.ToString();
            return s;
        }

        public string GetDateString(string data)
        {
            string result = "";
            if (!string.IsNullOrEmpty(data))
            {
                // Convert Timestamp to String
                try
                {
                    // Convert.ToInt64 rejects decimals and text, and the empty catch then leaves
                    // result as "".
                    result = DateTimeConvert.ConvertJavaMiliSecondToUtcDateTime(System.Convert.ToInt64(data)).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch
                {
                }
            }
            return result;
        }

        // doubles single quotes so a value stays inside its SQL string literal
        private static string SqlText(string value)
        {
            // A null value stays null, and both Append and + turn it into an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
