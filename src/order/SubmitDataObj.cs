/*
 * Parses a submitted XML node list into an order id, an update time, and a list of osiid entries
 * with their value attributes.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Security.Principal;

namespace WcfSolvalioLibrary.order
{
	public class SubmitDataObj
	{
		public List<SubmitDatas> datas= new List<SubmitDatas>();
		
		public long ordId;
		public DateTime dtUpate;
			
		#region __METHOD__
		/// <summary>
		/// Unknown node names are skipped, and a repeated ordid or date overwrites the earlier one.
		/// The first parse failure stops the loop and returns "Error: " plus the message, keeping
		/// whatever was already set or added.
		/// </summary>
		public String ParserXml(XmlNodeList nl) {
			String ret=Constant.MSG_OK;
			try {
				foreach(XmlNode xn in nl) {
					if("ordid"==xn.Name) { ordId=long.Parse(xn.InnerText); } else
					if("date"==xn.Name) { long time=long.Parse(xn.InnerText);
						dtUpate=DateTimeConvert.ConvertJavaMiliSecondToUtcDateTime(time);
					} else
					if("osiid"==xn.Name) {
						SubmitDatas sd=new SubmitDatas();
						sd.osiId=long.Parse(xn.InnerText);
						
						Int32 cnt=xn.Attributes.Count;
						for(int i=0; i<cnt; i++) {
							XmlNode xnn=xn.Attributes.Item(i);
							if("value"==xnn.Name) { sd.strValue=xnn.InnerText; }
						}
						
						datas.Add(sd);
					}
				}
			} catch(Exception ex) {
				ret="Error: "+ex.Message;
			}
			
			return ret;
		}
		#endregion
	}
	
	public class SubmitDatas
	{
		public long osiId;
		public String osiTag="";
		public String strValue;
	}
}
