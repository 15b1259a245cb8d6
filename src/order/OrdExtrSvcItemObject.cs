/*
 * Holds nine string values, each behind a public get/set property that reads or writes its private
 * field directly, with no checks or conversions.
 */
namespace WcfSolvalioLibrary.order
{
    public class OrdExtrSvcItemObject
    {
        private string oesi_id;
        private string oesi_name;
        private string oesi_type;
        private string oesi_addday;
        private string oesi_note;
        private string cust_id;
        private string oesi_item;
        private string oesi_unit;
        private string oesi_name_fr;

        /// <summary>
        /// If instances are serialised by property name, these property names, not the field names,
        /// are what appear in the data, so renaming one changes the external shape.
        /// </summary>
        public string Oesi_Id { get => oesi_id; set => oesi_id = value; }
        public string Oesi_Name { get => oesi_name; set => oesi_name = value; }
        public string Oesi_Type { get => oesi_type; set => oesi_type = value; }
        public string Oesi_Addday { get => oesi_addday; set => oesi_addday = value; }
        public string Oesi_Note { get => oesi_note; set => oesi_note = value; }
        public string Cust_Id { get => cust_id; set => cust_id = value; }
        public string Oesi_Item { get => oesi_item; set => oesi_item = value; }
        public string Oesi_Unit { get => oesi_unit; set => oesi_unit = value; }
        public string Oesi_Name_Fr { get => oesi_name_fr; set => oesi_name_fr = value; }
    }
}
