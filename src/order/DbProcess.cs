/*
 * Runs SQL over an ODBC connection that the caller opens, owns and closes. Failure comes back as a
 * fixed message string rather than an exception, and null means success. UploalDB runs a
 * non-query, optionally inside a transaction, and GetDataFromDB loads a query's rows into a
 * DataTable.
 */
using System.Data;
using Encryption;
using System.Data.Odbc;

namespace WcfSolvalioLibrary.order
{
    public class DbProcess
    {
        public string UploalDB(OdbcConnection conn, string sql, OdbcTransaction tx = null)
        {
            string err = null;
            OdbcCommand cmd = null;
            try
            {
                // While conn has a transaction in progress, that transaction must be passed as tx;
                // otherwise ODBC refuses the command and the error string is returned.
                cmd = new OdbcCommand(sql, conn, tx);
                cmd.ExecuteNonQuery();
            }
            catch
            {
                err = "Error for SOLVALIO Database Set Data Operation.";
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
            }

            return err;
        }

        public string GetDataFromDB(OdbcConnection conn, string sql, out DataTable dt)
        {
            string result = null;

            dt = null;

            OdbcCommand cmd = null;
            OdbcDataReader drData = null;
            try
            {
                cmd = new OdbcCommand(sql, conn);
                drData = cmd.ExecuteReader();
                // dt exists before Load runs, so a failed load can leave a partly filled table;
                // check the returned string, not dt.
                dt = new DataTable();
                dt.Load(drData);
            }
            catch
            {
                result = "Error for SOLVALIO Database Get Data Operation.";
            }
            finally
            {
                if (drData != null) drData.Close();
                if (cmd != null) cmd.Dispose();
            }

            return result;
        }


    }
}
