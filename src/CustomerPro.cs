/*
 * Reads and writes order data over an ODBC connection the caller has already opened.
 * SaveOrderUpdate inserts a text payload into Brims.dbo.UptoAS400 together with a type code and
 * the current UTC time. It reports failure as the exception message instead of throwing. The two
 * lookups find a customer id through the asset and department tables, using GetData to run a
 * one-parameter query into a DataTable, and return "0" when no row comes back.
 */
using System;
using System.Data;
using System.Data.Odbc;

namespace WcfSolvalioLibrary
{
    public class CustomerPro
    {
        /// <summary>
        /// Returns null on success. The connection is neither opened nor closed here, so it must
        /// already be open.
        /// </summary>
        public string SaveOrderUpdate(OdbcConnection conn, string cid, string str)
        {
            OdbcCommand cmd = null;
            try
            {
                string sql = this.GetSaveOrderUpdateSql(cid, str);
                cmd = new OdbcCommand(sql, conn);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                cmd = null;
            }
            catch (Exception e1)
            {
                if (cmd != null)
                    cmd.Dispose();
                return e1.Message;
            }
            return null;
        }

        private string GetSaveOrderUpdateSql(string cid, string strSql)
        {
            // Single quotes are doubled so each value stays inside its SQL string literal, for
            // example cid "A'1" becomes 'A''1'. A null cid becomes an empty string, while a null
            // strSql throws, which SaveOrderUpdate catches and returns as a message.
            string strIns = strSql.Replace("'", "''");

            DateTime dt = System.DateTime.Now.ToUniversalTime();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string s1 = "insert into Brims.dbo.UptoAS400 (UA_TYPE, UA_SQL, UA_DATE) values ('" + (cid ?? "").Replace("'", "''") + "','";
            sb.Append(s1);
            sb.Append(strIns);
            sb.Append("','");
            sb.Append(dt.ToString("yyyy-MM-dd HH:mm:ss"));
            sb.Append("')");
            string strSql1 = sb.ToString();

            return strSql1;
        }


        public string GetCustomerIdByOrdId(OdbcConnection conn, string ord_id)
        {
            string custId = "0";

            string sql = "SELECT C.Cust_ID FROM Brims.dbo.OrderDetail AS A "
                + "LEFT JOIN Brims.dbo.Asset AS B ON A.OD_UnitId=B.Asset_ID "
                + "LEFT JOIN Brims.dbo.Department AS C ON B.Dept_ID=C.Dept_ID "
                + "WHERE A.OD_Id=?";
            DataTable dt;

            GetData(conn, sql, ord_id, out dt);
            // Both joins are LEFT JOINs, so an order with no matching asset or department still
            // returns a row with a null Cust_ID, and DBNull's ToString makes that an empty string
            // rather than "0".
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                custId = dr["Cust_ID"].ToString(); 
            } 

            return custId;
        }

        public string GetCustomerIdByBBid(OdbcConnection conn, string bb_id)
        {
            string custId = "0";

            string sql = "SELECT C.Cust_ID FROM Brims.dbo.Asset AS B "
               + "LEFT JOIN Brims.dbo.Department AS C ON B.Dept_ID=C.Dept_ID WHERE B.Asset_BBID=?";
            DataTable dt;

            this.GetData(conn, sql, bb_id, out dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                custId = dr["Cust_ID"].ToString();
            }

            return custId;
        }

        private string GetData(OdbcConnection conn, string sql, string param, out DataTable dt)
        {
            string ret = null;
            dt = null;

            OdbcCommand cmd = null;
            OdbcDataReader dr = null;
            try
            {
                cmd = new OdbcCommand(sql, conn);
                cmd.Parameters.AddWithValue("@p1", param ?? string.Empty);
                dr = cmd.ExecuteReader();
                dt = new DataTable();
                dt.Load(dr);
            }
            catch (Exception e1)
            {
                ret = "Error for SOLVALIO Database Get Data Operation.";
            }
            finally
            {
                if (dr != null)
                    dr.Close();
                if (cmd != null)
                    cmd.Dispose();
            }

            return ret;
        }
    }
}
