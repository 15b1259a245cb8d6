/*
 * Applies order status updates sent as comma-separated text, where each record's first line is a
 * header and any further lines are submitted data values. UpdateStatus takes one record, and
 * UpdateStatusTogether takes several wrapped in ordst XML elements. Both feed
 * GetOrderUpdateObjList, then SaveStatus, which writes OrderDetail updates and OrderSubmitData
 * inserts, and then OrderUpdateAs4.Save. One err_list of JSON-shaped strings is passed through
 * every step, and any entry stops the later steps.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;

namespace WcfSolvalioLibrary.order
{
    public class DBOrderUpdateStatus
    {
        /// <summary>
        /// Used only to pass to OrderUpdateAs4.Save after a fully successful update.
        /// </summary>
        private BasicUserInfo userObj;

        public DBOrderUpdateStatus(BasicUserInfo userObj)
        {
            this.userObj = userObj;
        }

        /// <summary>
        /// Splits each record on CRLF if present, else on LF. A break found only at position 0 does
        /// not count, so such a record stays one line. A header that fails to parse adds one
        /// generic DATA error, and its data lines are dropped because obj stays null.
        /// </summary>
        private void GetOrderUpdateObjList(List<string> listStr, List<OrderUpdateObj> listObj, List<string> err_list)
        {
            string[] value1_list;
            int crlfIndex;
            int lfIndex;
            foreach (string str in listStr)
            {
                // seq string: nStr1;nStr2;..., is a big string with '\r\n'
                crlfIndex = str.IndexOf("\r\n");
                lfIndex = str.IndexOf("\n");
                if (crlfIndex > 0)
                {
                    value1_list = Regex.Split(str, "\r\n"); // for title
                }
                else if (lfIndex > 0)
                {
                    value1_list = Regex.Split(str, "\n"); // for test case
                }
                else
                {
                    value1_list = new string[1];
                    value1_list[0] = str;
                }

                OrderUpdateObj obj;
                string retStr1 = GetOrderUpdateObj(value1_list[0], out obj);
                if (retStr1 != "OK")
                    err_list.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Order Update Status Data format Error.\"}");

                if (obj != null)
                {
                    listObj.Add(obj);

                    int num = value1_list.Length;
                    for (int i = 1; i < num; i++)
                    {
                        // A data line is "osiId,value" or "osiId,value,...,tag". With three or
                        // more fields the last is the tag and the middle ones are rejoined with
                        // commas, so "12,a,b,T" gives osiId 12, value "a,b" and tag "T", while
                        // "12,a" leaves the tag unset. A line with no comma, or a non-numeric or
                        // empty first field (including the empty line left by a trailing line
                        // break), throws out of this method instead of adding to err_list.
                        string[] strCon_list = value1_list[i].Split(',');
                        SubmitDatas submitData = new SubmitDatas();
                        submitData.osiId = Convert.ToInt64(strCon_list[0]);
                        submitData.strValue = strCon_list[1];
                        if (strCon_list.Length > 2)
                        {
                            string strValue = strCon_list[1];
                            int pos1 = strCon_list.Length - 1;
                            for (int j = 2; j < pos1; j++)
                            {
                                strValue = strValue + "," + strCon_list[j];
                            }
                            submitData.strValue = strValue;
                            submitData.osiTag = strCon_list[pos1];
                        }

                        obj.datas.Add(submitData);
                    }
                }
            }
        }

        /// <summary>
        /// Header layout is id,status,arrived,completed,departed,updateMillis, optionally followed
        /// by departid,orderno,seqid and then type. With 7 or 8 fields the extras are ignored. Only
        /// 9 or more fill the three optional values, and a tenth fills type. obj is created only
        /// after the count and the time field both pass, so a non-OK result always leaves obj null.
        /// </summary>
        private string GetOrderUpdateObj(string str, out OrderUpdateObj obj)
        {
            obj = null;
            string[] value_list = str.Split(',');
            int num = value_list.Length;
            if (num < 6)
                return "The order update data structure is not correct!";

            long t;
            try
            {
                t = Convert.ToInt64(value_list[5]);
            }
            catch (Exception e)
            {
                return "Error: " + e.Message;
            }

            obj = new OrderUpdateObj();
            obj.id = value_list[0];
            obj.status = value_list[1];
            obj.arrived = value_list[2];
            obj.completed = value_list[3];
            obj.departed = value_list[4];
            obj.updatetime = DateTimeConvert.ConvertJavaMiliSecondToUtcDateTime(t);

            if (num >= 9)
            {
                obj.departid = value_list[6];
                obj.orderno = value_list[7];
                obj.seqid = value_list[8];
            }
            if (num > 9)
            {
                obj.type = value_list[9];
            }

            return "OK";
        }

        /// <summary>
        /// Uses one connection for all orders without a transaction, so each statement commits on
        /// its own and rows written before a failure stay. If opening fails, the error is recorded
        /// and the loop still runs, so each order's first command also fails and adds its own DB
        /// error with that order's id.
        /// </summary>
        private void SaveStatus(List<OrderUpdateObj> listObj, List<string> err_list)
        {
            Constant.msg = "OK";
            using (OdbcConnection conn = new OdbcConnection(Constant.db_con))
            {
                // step 1: open db connection
                try
                {
                    conn.Open();
                }
                catch
                {
                    err_list.Add("{\"Key\":\"DB\",\"Id\":\"0\",\"Msg\":\"SOLVALIO Database Connection Error.\"}");
                }

                OdbcCommand cmd = null;
                foreach (OrderUpdateObj obj in listObj)
                {
                    try
                    {
                        //----- update order status
                        string updateStr1 = GetUpdateOrderStatusSql(obj);
                        cmd = new OdbcCommand(updateStr1, conn);
                        cmd.ExecuteNonQuery();
                        cmd.Dispose();
                        // Set once the status update has run and before the submit-data inserts,
                        // so it stays 1 even when one of those inserts later fails.
                        obj.updated = 1;

                        #region // Update submit data
                        foreach (SubmitDatas smData in obj.datas)
                        {
                            string insertStr1 = BatchGetOrderSubmitSql(obj, smData);
                            cmd = new OdbcCommand(insertStr1, conn);
                            cmd.ExecuteNonQuery();
                            cmd.Dispose();
                        }
                        #endregion
                    }
                    catch (Exception e1)
                    {
                        err_list.Add("{\"Key\":\"DB\",\"Id\":\"" + obj.id + "\",\"Msg\":\"" + e1.Message + "\"}");
                    }
                    finally
                    {
                        if (cmd != null)
                            cmd.Dispose();
                    }
                }//end for
            }// end for using sqlconnection
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted literal and passes null through.
        /// StringBuilder.Append(null) then adds nothing, so a null id becomes ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds the status update for one order and may add further statements joined with ';' so
        /// that one ExecuteNonQuery runs them all. Status "2" stamps OD_Ready_At, "1" resets it to
        /// the 1900-01-01 placeholder, and "9" completes the order. Any other status is decided by
        /// the flags in the order departed, completed, arrived. The extra statements fill
        /// OD_Comp_Date or OD_Arrived only where the column still holds the placeholder or NULL, so
        /// a time recorded earlier is kept.
        /// </summary>
        private string GetUpdateOrderStatusSql(OrderUpdateObj obj)
        {
            DateTime dt = obj.updatetime;
            // OD_SendTime is one minute after the update time: an update at 10:15:00 gives a send
            // time of 10:16:00.
            DateTime dt1 = dt.AddMinutes(1);
            string id = SqlText(obj.id);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("update OrderDetail set ");
            if (obj.status == "2")
            {
                sb.Append("OD_Status='2', OD_Ready_At='");
                sb.Append(dt.ToString("yyyy-MM-dd HH:mm:ss"));
                this.SetLatterHalfStatusSql(obj, sb, dt, dt1);
            }
            else if (obj.status == "1")
            {
                sb.Append("OD_Status='1', OD_Ready_At='1900-01-01 00:00:00.000");
                this.SetLatterHalfStatusSql(obj, sb, dt, dt1);
            }
            else if (obj.status == "9")
            {
                sb.Append("OD_Status='9', OD_SubStatus='9', OD_Comp_Date='");
                sb.Append(dt.ToString("yyyy-MM-dd HH:mm:ss"));
                this.SetLatterHalfStatusSql(obj, sb, dt, dt1);

                // set below two status for completed but appear again 
                if (obj.completed == "1")
                {
                    sb.Append(";update OrderDetail set ");
                    sb.Append("OD_Comp_Date='");
                    sb.Append(dt.ToString("yyyy-MM-dd HH:mm:ss"));
                    sb.Append("' where (OD_Comp_Date='1900-01-01 00:00:00.000' or OD_Comp_Date is NULL) and OD_ID='");
                    sb.Append(id);
                    sb.Append("'");
                }
                if (obj.arrived == "1")
                {
                    sb.Append(";update OrderDetail set ");
                    sb.Append("OD_Arrived='");
                    sb.Append(dt.ToString("yyyy-MM-dd HH:mm:ss"));
                    sb.Append("' where (OD_Arrived='1900-01-01 00:00:00.000' or OD_Arrived is NULL) and OD_ID='");
                    sb.Append(id);
                    sb.Append("'");
                }
            }
            else
            {
                if (obj.departed == "1")
                {
                    sb.Append("OD_Status='3', OD_SubStatus='3', OD_Departed='");
                    sb.Append(dt.ToString("yyyy-MM-dd HH:mm:ss"));
                    this.SetLatterHalfStatusSql(obj, sb, dt, dt1);
                    // set below two status for departed but appear again 
                    if (obj.completed == "1")
                    {
                        sb.Append(";update OrderDetail set ");
                        sb.Append("OD_Comp_Date='");
                        sb.Append(dt.ToString("yyyy-MM-dd HH:mm:ss"));
                        sb.Append("' where (OD_Comp_Date='1900-01-01 00:00:00.000' or OD_Comp_Date is NULL) and OD_ID='");
                        sb.Append(id);
                        sb.Append("'");
                    }
                    if (obj.arrived == "1")
                    {
                        sb.Append(";update OrderDetail set ");
                        sb.Append("OD_Arrived='");
                        sb.Append(dt.ToString("yyyy-MM-dd HH:mm:ss"));
                        sb.Append("' where (OD_Arrived='1900-01-01 00:00:00.000' or OD_Arrived is NULL) and OD_ID='");
                        sb.Append(id);
                        sb.Append("'");
                    }
                }
                else if (obj.completed == "1")
                {
                    sb.Append("OD_SubStatus='2', OD_Comp_Date='");
                    sb.Append(dt.ToString("yyyy-MM-dd HH:mm:ss"));
                    this.SetLatterHalfStatusSql(obj, sb, dt, dt1);
                    // set below status for appear again status
                    if (obj.arrived == "1")
                    {
                        sb.Append(";update OrderDetail set ");
                        sb.Append("OD_Arrived='");
                        sb.Append(dt.ToString("yyyy-MM-dd HH:mm:ss"));
                        sb.Append("' where (OD_Arrived='1900-01-01 00:00:00.000' or OD_Arrived is NULL) and OD_ID='");
                        sb.Append(id);
                        sb.Append("'");
                    }
                }
                else if (obj.arrived == "1")
                {
                    sb.Append("OD_SubStatus='1', OD_Arrived='");
                    sb.Append(dt.ToString("yyyy-MM-dd HH:mm:ss"));
                    this.SetLatterHalfStatusSql(obj, sb, dt, dt1);
                }
            }
            string strSql = sb.ToString();
            return strSql;
        }

        /// <summary>
        /// Every caller leaves a value quote open, and the first appended "'" closes it. The text
        /// ends with the where clause on OD_ID, so anything added later must start a new statement.
        /// </summary>
        private void SetLatterHalfStatusSql(OrderUpdateObj obj, System.Text.StringBuilder sb, DateTime dtUpdate, DateTime dtSend)
        {
            sb.Append("', OD_UpdateTime='");
            sb.Append(dtUpdate.ToString("yyyy-MM-dd HH:mm:ss"));
            sb.Append("', OD_SendTime='");
            sb.Append(dtSend.ToString("yyyy-MM-dd HH:mm:ss"));
            sb.Append("' where OD_ID='");
            sb.Append(SqlText(obj.id));
            sb.Append("'");
        }

        /// <summary>
        /// Produces one insert per submitted value. Every item of an order gets the header's update
        /// time, the value goes through Escape.Done, and the id and tag go through SqlText.
        /// </summary>
        private string BatchGetOrderSubmitSql(OrderUpdateObj obj, SubmitDatas smData)
        {
            StringBuilder strBuilder = new StringBuilder(10);
            strBuilder.Append("insert into OrderSubmitData (OSI_ID, OD_ID, OSD_Value, OSD_UpateTime, OSI_Tag) values (");
            strBuilder.Append("'");
            strBuilder.Append(smData.osiId);
            strBuilder.Append("'");
            strBuilder.Append(",");
            strBuilder.Append("'");
            strBuilder.Append(SqlText(obj.id));
            strBuilder.Append("'");
            strBuilder.Append(",");
            strBuilder.Append("'");
            strBuilder.Append(Escape.Done(smData.strValue));
            strBuilder.Append("'");
            strBuilder.Append(",");
            strBuilder.Append("'");
            strBuilder.Append(obj.updatetime.ToString("yyyy-MM-dd HH:mm:ss"));   // date type should be internal time type
            strBuilder.Append("'");
            strBuilder.Append(",");
            strBuilder.Append("'");
            strBuilder.Append(SqlText(smData.osiTag));
            strBuilder.Append("'");
            strBuilder.Append(")");
            string strRet = strBuilder.ToString();

            return strRet;
        }

        /// <summary>
        /// Returns the collected errors; an empty list means the record was parsed, written and
        /// passed on to the AS400 step.
        /// </summary>
        public List<string> UpdateStatus(string data)
        {
            List<string> err_list = new List<string>();
            this.SaveStatusProcess(data, err_list);
            return err_list;
        }

        private void SaveStatusProcess(string data, List<string> err_list)
        {
            List<string> list = new List<string>();
            // A single record is wrapped in a one-item list so it goes through the same parser as
            // the batch path.
            list.Add(data);

            //---- Step 4 :convert string to list 
            List<OrderUpdateObj> order_list = new List<OrderUpdateObj>();
            this.GetOrderUpdateObjList(list, order_list, err_list);
            if (err_list.Count > 0)
                return;

            //---- Step 5 :upload data to database
            SaveStatus(order_list, err_list);

            //----Step 6: As400 upload 
            if (err_list.Count == 0)
            {
                OrderUpdateAs4 oua = new OrderUpdateAs4();
                // An error from any one order skips this step for every order in the call,
                // including those already written.
                oua.Save(order_list, this.userObj);
            }
        }

        /// <summary>
        /// Takes several records as a sequence of ordst elements; an empty returned list means full
        /// success.
        /// </summary>
        public List<string> UpdateStatusTogether(string data)
        {
            List<string> err_list = new List<string>();
            this.SaveStatusProcessTogether(data, err_list);
            return err_list;
        }

        private void SaveStatusProcessTogether(string data, List<string> err_list)
        {
            List<string> list = new List<string>();

            this.ParserUpdateStatusTogether(list, data, err_list);
            if (err_list.Count > 0)
                return;

            //---- Step 4 :convert string to list 
            List<OrderUpdateObj> order_list = new List<OrderUpdateObj>();
            this.GetOrderUpdateObjList(list, order_list, err_list);
            if (err_list.Count > 0)
                return;

            //---- Step 5 :upload data to database
            SaveStatus(order_list, err_list);

            //----Step 6: As400 upload 
            if (err_list.Count == 0)
            {
                OrderUpdateAs4 oua = new OrderUpdateAs4();
                oua.Save(order_list, this.userObj);
            }
        }

        /// <summary>
        /// Wraps the fragment in a solvalio root so that sibling ordst elements form one
        /// well-formed document. Setting XmlResolver to null stops external resources named in the
        /// text from being fetched. GetElementsByTagName matches ordst at any depth, and InnerText
        /// joins all the text inside the element. With no ordst element the list stays empty and no
        /// error is added, so the later steps run on an empty list.
        /// </summary>
        private void ParserUpdateStatusTogether(List<string> listStr, string data, List<string> err_list)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\"?><solvalio>" + data + "</solvalio>");
                XmlElement root = doc.DocumentElement;
                XmlNodeList nodeList = root.GetElementsByTagName("ordst");
                string strOrdSt;
                foreach (XmlNode child in nodeList)
                {
                    strOrdSt = child.InnerText;
                    listStr.Add(strOrdSt);
                }
            }
            catch (Exception err_data)
            {
                err_list.Add("{\"Key\":\"DB\",\"Id\":\"0\",\"Msg\":\"" + err_data.Message + "\"}");
            }
        }
    }
}
