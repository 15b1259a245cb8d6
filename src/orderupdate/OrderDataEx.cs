/*
 * Turns JSON text into order status or order submit objects, one at a time or as a list, using
 * JavaScriptSerializer. Each method catches every exception and returns null. So null stands for
 * malformed JSON, a null input, or input over the serializer's default length limit. The JSON
 * literal null also gives null.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace WcfSolvalioLibrary.orderupdate
{
    public class OrderDataEx
    {
        public OrderStatusObj GetOrderStatusObj(string data)
        {
            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                OrderStatusObj obj = serializer.Deserialize<OrderStatusObj>(data);
                return obj;
            }
            catch
            {
                // Callers cannot tell a failure from the literal null, so only a non-null result
                // can be used.
                return null;
            }
        }
        public List<OrderStatusObj> GetOrderStatusList(string data)
        {
            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // A JSON object given where an array is expected fails conversion and so returns
                // null.
                List<OrderStatusObj> listobj = serializer.Deserialize<List<OrderStatusObj>>(data);
                return listobj;
            }
            catch
            {
                return null;
            }
        }

        public OrderSubmitObj GetOrderSubmitObj(string data)
        {
            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                OrderSubmitObj obj = serializer.Deserialize<OrderSubmitObj>(data);
                return obj;
            }
            catch
            {
                return null;
            }
        }

        public List<OrderSubmitObj> GetOrderSubmitList(string data)
        {
            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                List<OrderSubmitObj> listobj = serializer.Deserialize<List<OrderSubmitObj>>(data);
                return listobj;
            }
            catch
            {
                return null;
            }
        }
    }
}
