/*
 * Plain holder of public fields for one order update. The datas list starts empty and updated
 * starts at 0; the other fields keep their defaults.
 */
using System;
using System.Collections.Generic;

namespace WcfSolvalioLibrary.order
{
    public class OrderUpdateObj
    {
        public string id;
        public string status;
        public string arrived;
        public string completed;
        public string departed;
        public DateTime updatetime;
        public List<SubmitDatas> datas = new List<SubmitDatas>();
        public string departid;
        public string orderno;
        public string seqid;
        public string type;
        public int updated = 0;
    }
}
