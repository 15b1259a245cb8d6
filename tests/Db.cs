/*
 * Reset empties every table in the dbo and cfldvfil schemas with one PostgreSQL DO block, then
 * seeds customer 1, department 10 and asset 100, which has Db.PHONE and pin PIN1. Exec and Rows
 * each open their own ODBC connection on Constant.db_con. Enc makes codes exactly as the phones
 * do, through Key. Test parallelization is switched off because all tests share this one database.
 */
using System.Data;
using System.Data.Odbc;
using Encryption.Keys;
using WcfSolvalioLibrary.order;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The Brims stand-in, reached through the service's own setting (tests/App.config), emptied and seeded per test.
    public static class Db
    {
        public const string PHONE = "5551234567";

        public static void Reset()
        {
            // RESTART IDENTITY sets generated ids back to their start on every reset, so ids a
            // test reads back do not depend on earlier tests.
            Exec("DO $$ DECLARE t text; BEGIN FOR t IN SELECT schemaname||'.'||tablename FROM pg_tables WHERE schemaname IN ('dbo','cfldvfil') " +
                 "LOOP EXECUTE 'TRUNCATE '||t||' RESTART IDENTITY'; END LOOP; END $$",
                 "INSERT INTO Customer VALUES (1, 'Cust One', 8, '" + Constant.db_con + "')",
                 "INSERT INTO Department VALUES (10, 1)",
                 "INSERT INTO Asset VALUES (100, 10, 'SOLVALIO', '" + PHONE + "', 'PIN1', 'driver', 'secret', 'BB100')");
        }

        public static void Exec(params string[] sqls)
        {
            using (OdbcConnection conn = new OdbcConnection(Constant.db_con))
            {
                conn.Open();
                // Statements run in the given order on one connection. No transaction is opened
                // here, so a failing statement leaves the earlier ones applied.
                foreach (string sql in sqls)
                    using (OdbcCommand cmd = new OdbcCommand(sql, conn)) cmd.ExecuteNonQuery();
            }
        }

        public static DataTable Rows(string sql)
        {
            using (OdbcConnection conn = new OdbcConnection(Constant.db_con))
            using (OdbcCommand cmd = new OdbcCommand(sql, conn))
            {
                conn.Open();
                DataTable dt = new DataTable();
                // Load reads every row before the using blocks close the connection.
                dt.Load(cmd.ExecuteReader());
                return dt;
            }
        }

        public static string Enc(int size, string text)
        {
            return new Key().Encryption(size, text);
        }
    }
}
