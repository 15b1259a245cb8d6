/*
 * Parses an XML node list into an order update: an order id, an update time converted from a
 * millisecond timestamp, and a list of item id and value pairs. ParserXml fills the public fields
 * of the same instance. A second call on one object therefore appends more items to datas rather
 * than replacing them.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Web.Script.Serialization;
using System.Data.Common;
using WcfSolvalioLibrary;

namespace WcfSolvalioLibrary.orderupdate 
{
    public class SubmitDataObj 
    {
        public long ordId;
        public DateTime dtUpate;
        public List<SubmitDatas> datas = new List<SubmitDatas>();
        /// <summary>
        /// Returns "OK", or "ERROR: " plus the exception message; items parsed before a failure
        /// stay in datas.
        /// </summary>
        public string ParserXml(System.Xml.XmlNodeList nl)
        {
            string msg = "OK";
            try
            {
                foreach (System.Xml.XmlNode node in nl)
                {
                    if ("ordid" == node.Name)
                    {
                        // A later ordid node overwrites an earlier one, and node names other than
                        // ordid, date and osiid are skipped.
                        ordId = long.Parse(node.InnerText);
                    }
                    else if ("date" == node.Name)
                    {
                        long svDate = long.Parse(node.InnerText);
                        dtUpate = DateTimeConvert.ConvertJavaMiliSecondToUtcDateTime(svDate);
                    }
                    else if ("osiid" == node.Name)
                    {
                        SubmitDatas p = new SubmitDatas();
                        p.osiId = long.Parse(node.InnerText);

                        int nCount = node.Attributes.Count;

                        for (int i = 0; i < nCount; i++)
                        {
                            System.Xml.XmlNode att = node.Attributes.Item(i);
                            // Only the attribute named value is kept; without it strValue stays
                            // null.
                            if (att.Name == "value")
                            {
                                p.strValue = att.InnerText;
                            }

                        }
                        datas.Add(p);
                    }
                }
            }
            catch (Exception ex)
            {
                msg = "ERROR: " + ex.Message;
            }

            return msg;

        }
    }

    public class SubmitDatas 
    {
        public long osiId;
        public string strValue;
    }
    
}
