/*
 * Plain holder of nine public string fields and no methods, so every value stays text.
 */
namespace WcfSolvalioLibrary.weight
{
    public class WtData
    {
        public string prono;
        public string weight;
        public string pcs;
        public string skid;
        public string uuid;
        public string trmNo;
        public string user;
        public string status;
        public string upData;
    }
}
