/*
 * An order's id and status, plus arrived, completed and departed values, all kept as strings.
 */
namespace WcfSolvalioLibrary.orderupdate
{
    public class OrderStatusObj
    {
        public string OrderId{get; set;}
        public string Status{get; set;}
        public string Arrived{get; set;}
        public string Completed{get; set;}
        public string Departed{get; set;}

    }

}
