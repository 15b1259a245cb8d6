/*
 * Plain carrier that pairs an order id with its upload data string; neither value is checked.
 */
namespace WcfSolvalioLibrary.order
{
    class OrdExtrSvcUploadData
    {
        private string _ordid;
        public string ordid
        {
            get { return _ordid; }
            set { _ordid = value; }
        }

        private string _data;
        public string data
        {
            get { return _data; }
            set { _data = value; }
        }

    }
}
