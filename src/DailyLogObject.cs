/*
 * Plain holder of four string, three int and one long public fields, without methods.
 */
namespace WcfSolvalioLibrary
{
    public class DailyLogObject
    {
        public string DlPin;
        public string DlUser;
        public string DlName;
        public int DlApp;
        public int DlType;
        public int DlMode;
        public long DlStamp;
        public string DlNote;
    }
}
