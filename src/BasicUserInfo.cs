/*
 * Plain public-field record filled by DataProMs.GetUserInfo and handed to later order-processing
 * steps.
 */
namespace WcfSolvalioLibrary
{
    public class BasicUserInfo
    {
        public string Asset_ID;
        public string Dept_ID;
        public string Cust_ID;
        public string Asset_AppName;
        public string Asset_Phone;

        public string Conn_String;

    }
}
