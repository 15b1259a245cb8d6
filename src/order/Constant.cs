/*
 * Holds the library's shared reply texts and connection strings as static members. The MSG_
 * constants are fixed replies: MSG_OK is the success value and MSG_ERR is a prefix for error
 * details. db_con is the connection string that DataProMs uses.
 */
using System;
using System.Data.Odbc;

namespace WcfSolvalioLibrary.order
{	
	public class Constant
	{			
		public const String MSG_OK="OK";
		public const String MSG_ERR="Error: ";
		public const String MSG_IMG_SAVE_ERR="Image File cannot uploaded.";

		public const String MSG_ADMIN_DATA_NO_CORRECT="You don't have the authority to open this function!";
		public const String MSG_LOGIN_DATA_NO_CORRECT="The login data is not correct!";
		public const String MSG_DATA_FORMAT_NO_CORRECT="The data format is not correct!";
		public const String MSG_INVALID_PIN="Invalid PIN for the solvalio system!";
		public const String MSG_INVALID_DATA="Invalid Updated Data for the solvalio system!";
		public const String MSG_TOEKN_NO_CORRECT="The Token is not correct!";
		public const String MSG_USER_PSWD_NO_EXIST="The user is not existing.";
		public const String MSG_TOKEN_NO_EXIST="The token is not existing.";
		public const String MSG_LOCATION_NO_CORRECT="The location data is not correct!";
		public const String MSG_MSG_NO_CORRECT="The message data structure is not correct!";
		public const String MSG_ORDER_NO_CORRECT="The order update data structure is not correct!";
		
		/// <summary>
		/// One value for the whole process, shared by every request rather than kept per call.
		/// </summary>
		public static String msg=null; // for returning message for database no connection error.
		
		/// <summary>
		/// Evaluated once, when the class is first used. It takes the "Brims" entry from the
		/// application's connectionStrings section when present, otherwise the literal after ??.
		/// Later config edits take effect only after a restart.
		/// </summary>
		public static String db_con=System.Configuration.ConfigurationManager.ConnectionStrings["Brims"]?.ConnectionString ?? "Driver={SQL Server};Server=dbhost.example;Database=Brims;UID=sa;PWD=<password>;";
		
		public static String db2_con="Driver={iSeries Access ODBC DRIVER};System=10.10.10.202;DSN=AS400;UID=<user>;PWD=<password>;Protocol=TCPIP";

        public const String db1="Driver={SQL Server};Server=dbhost1.example\\SQLEXPRESS;Database=Brims;UID=sa;PWD=<password>;";
		public const String db3="Driver={SQL Server};Server=dbhost3.example;Database=Brims;UID=sa;PWD=<password>;";	
        /// <summary>
        /// This const is not what DataProMs.db_solvalio returns; that property reads db_con.
        /// </summary>
        public const String db_solvalio="Driver={SQL Server};Server=dbhost.example;Database=Brims;UID=sa;PWD=<password>;";
		public const String db2_1="Driver={iSeries Access ODBC DRIVER};System=10.10.10.202;DSN=AS400;UID=<user>;PWD=<password>;Protocol=TCPIP";
		public const String db2_2="Driver={iSeries Access ODBC DRIVER};System=10.10.10.202;DSN=AS400;UID=<user>;PWD=<password>;Protocol=TCPIP";
	}
}
