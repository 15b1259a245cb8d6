/*
 * Plain holder of a record's type, id and data, all as strings.
 */
namespace WcfSolvalioLibrary.devicedata
{
    public class DataObject
    {
        public string Type;
        public string Id;
        public string Data;
    }
}
