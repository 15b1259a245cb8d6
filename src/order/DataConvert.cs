/*
 * Turns JSON text into order objects with JavaScriptSerializer, either a single OrdExtrSvcObject
 * or a list of OrdExtrSvcObject, OrdExtrSvcItemObject or OrdExtrSvcDataObject. Each method creates
 * its own serializer and turns any exception, such as malformed JSON or values that don't fit the
 * target type, into a null return. Callers must therefore check for null, and no error detail is
 * kept.
 */
using System.Collections.Generic;

namespace WcfSolvalioLibrary.order
{
    public class DataConvert
    {
        public OrdExtrSvcObject GetOrdExtrSvcObject(string data)
        {
            try
            {
                System.Web.Script.Serialization.JavaScriptSerializer MyJSON = new System.Web.Script.Serialization.JavaScriptSerializer();
                // JSON members are matched by name to OrdExtrSvcObject's public properties. The
                // JSON literal null also yields null, which looks the same as a failure.
                OrdExtrSvcObject output = MyJSON.Deserialize<OrdExtrSvcObject>(data);
                return output;

            }
            catch
            {
                return null;
            }
        }

        public List<OrdExtrSvcObject> GetOrdExtrSvcList(string data)
        {
            try
            {
                System.Web.Script.Serialization.JavaScriptSerializer MyJSON = new System.Web.Script.Serialization.JavaScriptSerializer();
                List<OrdExtrSvcObject> output = MyJSON.Deserialize<List<OrdExtrSvcObject>>(data);
                return output;

            }
            catch
            {
                return null;
            }
        }

        public List<OrdExtrSvcItemObject> GetOrdExtrSvcItemList(string data)
        {
            try
            {
                System.Web.Script.Serialization.JavaScriptSerializer MyJSON = new System.Web.Script.Serialization.JavaScriptSerializer();
                List<OrdExtrSvcItemObject> output = MyJSON.Deserialize<List<OrdExtrSvcItemObject>>(data);
                return output;

            }
            catch
            {
                return null;
            }
        }

        public List<OrdExtrSvcDataObject> GetOrdExtrSvcDataObjectList(string data)
        {
            try
            {
                System.Web.Script.Serialization.JavaScriptSerializer MyJSON = new System.Web.Script.Serialization.JavaScriptSerializer();
                List<OrdExtrSvcDataObject> output = MyJSON.Deserialize<List<OrdExtrSvcDataObject>>(data);
                return output;

            }
            catch
            {
                return null;
            }
        }
    }
}
