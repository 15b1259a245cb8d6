/*
 * Five string fields, filled from the device-info query's customer and asset columns.
 */
namespace WcfSolvalioLibrary.order
{
    public class DeviceInfoObj
    {
        public string cid;
        public string cname;
        public string cprolen;
        public string assetid;
        public string bbid;
    }
}
