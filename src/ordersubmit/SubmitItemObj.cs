/*
 * Describes one item of an order submit form through plain get/set properties over private fields,
 * with no checks or conversion. Every value is held as a string, including the sequence number,
 * the mandatory flag and the item list, so callers must parse them themselves.
 */
namespace WcfSolvalioLibrary.ordersubmit
{
    public class SubmitItemObj
    {
        private string osi_id;
        public string OSI_ID
        {
            get { return osi_id; }
            set { osi_id = value; }
        }

        private string osi_tag;
        public string OSI_Tag
        {
            get { return osi_tag; }
            set { osi_tag = value; }
        }

        private string osi_displayname;
        public string OSI_DisplayName
        {
            get { return osi_displayname; }
            set { osi_displayname = value; }
        }

        private string osi_ordertype;
        public string OSI_OrderType
        {
            get { return osi_ordertype; }
            set { osi_ordertype = value; }
        }

        private string osi_displayvalue;
        public string OSI_DisplayValue
        {
            get { return osi_displayvalue; }
            set { osi_displayvalue = value; }
        }

        /// <summary>
        /// The sequence number is text, so comparing two of them goes character by character: "10"
        /// sorts before "2".
        /// </summary>
        private string osi_seqno;
        public string OSI_SeqNo
        {
            get { return osi_seqno; }
            set { osi_seqno = value; }
        }      

        private string osi_mandatory;
        public string OSI_Mandatory
        {
            get { return osi_mandatory; }
            set { osi_mandatory = value; }
        }
        
        private string osi_itemtype;
        public string OSI_ItemType
        {
            get { return osi_itemtype; }
            set { osi_itemtype = value; }
        }

        /// <summary>
        /// The item list is a single string, and nothing in this class splits it.
        /// </summary>
        private string osi_itemlist;
        public string OSI_ItemList
        {
            get { return osi_itemlist; }
            set { osi_itemlist = value; }
        }

        
    }
}
