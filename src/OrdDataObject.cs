/*
 * Holds one order's values as plain public fields with no logic, so any code can read or set them
 * directly; numbers start at zero and strings at null until assigned.
 */
namespace WcfSolvalioLibrary
{
    public class OrdDataObject
    {
        public long AssetId;
        public long OrderId;
        public int OrdNo;
        public int OrdPcs;
        public int OrdWt;
        public int OrdSkid;
        public int DesTrm;
        public string DesTrmRrv;
        public string DesCity;
        public string Shipper;
        public string Consignee;
        public int Collect;
        public long ScanTime;
        public int OrdDate;
        public int OrdTime;
        public string Updated;
        public string UpTime;
        public string Note;
    }
}
