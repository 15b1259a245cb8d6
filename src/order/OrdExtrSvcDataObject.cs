/*
 * Holds an id and a value as plain get/set string properties, with no logic.
 */
namespace WcfSolvalioLibrary.order
{
    public class OrdExtrSvcDataObject
    {
        private string idField;
        private string valueField;

        public string id { get => idField; set => idField = value; }
        public string value { get => valueField; set => valueField = value; }
    }
}
