/*
 * Looks up a shipment by a combined number in two ODBC tables and returns the matching rows as
 * DataTables, with failures reported as message strings. GetPortalData opens the connection,
 * splits the number, then calls GetData first for the header table and, only if that finds rows,
 * for the detail table. The out list ends up holding zero, one or two tables, and the returned
 * list holds at most one error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Odbc;

namespace WcfSolvalioLibrary.cytefen
{
    public class CfDataBasePro
    {
        private string TEST_connstra = @"Driver={iSeries Access ODBC DRIVER};Protocol=TCPIP;System=203.0.113.10;DSN=AS400;UID=your_user;PWD=your_password";

        /// <summary>
        /// An empty return list means no error, so callers must also check list.Count. Only rows
        /// where FHRT equals FHDT and FHDC is not 'Y' count as a header match.
        /// </summary>
        public List<string> GetPortalData(string connstra, string porno, out List<DataTable> list)
        {
            List<string> retList = new List<string>();
            string mErr = null;
            list = new List<DataTable>();
            using (OdbcConnection conn = new OdbcConnection(connstra))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception ex) {
                    mErr = ex.Message;
                    Log.WriteLog(mErr);
                    retList.Add(mErr);
                    return retList;
                }
                // The first three characters are one key and the rest another, e.g. "0050012345"
                // gives OT "5" and PRO "12345" after trimming zeros. A string shorter than three
                // characters throws here, outside any try.
                string OT = porno.Substring(0, 3);
                // Doubling single quotes keeps a quote in the value from closing the SQL string
                // literal.
                OT = OT.TrimStart('0').Replace("'", "''");
                string PRO = porno.Substring(3);
                PRO = PRO.TrimStart('0').Replace("'", "''");
                string sql = "SELECT * FROM CFLDVFIL.FRP001 WHERE FHOT='" + OT + "' AND FHPRO='" + PRO + "' AND FHRT=FHDT AND FHDC<>'Y'";
                mErr = GetData(sql, conn, out DataTable dt0);
                if (mErr != null)
                {
                    Log.WriteLog(mErr);
                    retList.Add(mErr);
                    return retList;
                }
                // With no header rows, the detail query is skipped and both lists stay empty.
                if (dt0 == null || dt0.Rows.Count <= 0)
                {
                    return retList;
                }
                list.Add(dt0);
                sql = "SELECT FDPCS,FDHAZ,FDDES,FDWGT FROM CFLDVFIL.FRP002 WHERE FDOT='" + OT + "' AND FDPRO='" + PRO + "'";
                mErr = GetData(sql, conn, out DataTable dt1);
                if (mErr != null)
                {
                    Log.WriteLog(mErr);
                    retList.Add(mErr);
                    return retList;
                }
                // The header table is already in the list, so a header with no detail rows yields
                // one table.
                if (dt1 == null || dt1.Rows.Count <= 0)
                {
                    return retList;
                }

                list.Add(dt1);

                return retList;
            }
        }

        /// <summary>
        /// Returns null on success or the exception message. If ExecuteReader fails, dt stays null;
        /// if Load fails, dt may be partly filled. The connection is left open for the caller.
        /// </summary>
        public string GetData(string sql, OdbcConnection conn, out DataTable dt)
        {
            string mErr = null;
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
            catch (Exception ex)
            {
                mErr = ex.Message;
            }
            finally
            {
                if (dr != null)
                    dr.Close();
                if (cmd != null)
                    cmd.Dispose();
            }
            return mErr;
        }

    }


}
