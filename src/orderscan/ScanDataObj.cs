/*
 * Holds one scan record as a set of string properties. Each property is backed by its own private
 * field, with no checks or conversion on get or set. Every value, including weight, piece and skid
 * counts, date and time, stays as text, so parsing and validation belong to the code that fills or
 * reads the object. Fields start as null until set.
 */
namespace WcfSolvalioLibrary.orderscan
{
    public class ScanDataObj
    {
        private string m_Qsacpy;
        private string m_QdivNo;
        private string m_Qsacpn;
        private string m_Qsaord;
        private string m_Qsaseq;
        private string m_Qpdflg;
        private string m_QproNo;
        private string m_Qwgt;
        private string m_Qpcs;
        private string m_Qskids;
        private string m_Qconname;
        private string m_Qconcity;
        private string m_Qconprov;
        private string m_Qpaytype;
        /// <summary>
        /// The stamp, date and time are kept as separate strings, and nothing here keeps them
        /// consistent with one another.
        /// </summary>
        private string m_Qscanstamp;
        private string m_Qtrandate;
        private string m_Qtrantime;
        /// <summary>
        /// OrderId and Status sit alongside the scan fields but have no link to them inside this
        /// class.
        /// </summary>
        private string m_OrderId;
        private string m_Status;

        public string Qsacpy
        {
            get { return m_Qsacpy; }
            set { m_Qsacpy = value; }
        }
        public string QdivNo
        {
            get { return m_QdivNo; }
            set { m_QdivNo = value; }
        }
        public string Qsacpn
        {
            get { return m_Qsacpn; }
            set { m_Qsacpn = value; }
        }
        public string Qsaord
        {
            get { return m_Qsaord; }
            set { m_Qsaord = value; }
        }
        public string Qsaseq
        {
            get { return m_Qsaseq; }
            set { m_Qsaseq = value; }
        }
        public string Qpdflg
        {
            get { return m_Qpdflg; }
            set { m_Qpdflg = value; }
        }
        public string QproNo
        {
            get { return m_QproNo; }
            set { m_QproNo = value; }
        }
        public string Qwgt
        {
            get { return m_Qwgt; }
            set { m_Qwgt = value; }
        }
        public string Qpcs
        {
            get { return m_Qpcs; }
            set { m_Qpcs = value; }
        }
        public string Qskids
        {
            get { return m_Qskids; }
            set { m_Qskids = value; }
        }
        public string Qconname
        {
            get { return m_Qconname; }
            set { m_Qconname = value; }
        }
        public string Qconcity
        {
            get { return m_Qconcity; }
            set { m_Qconcity = value; }
        }
        public string Qconprov
        {
            get { return m_Qconprov; }
            set { m_Qconprov = value; }
        }
        public string Qpaytype
        {
            get { return m_Qpaytype; }
            set { m_Qpaytype = value; }
        }
        public string Qscanstamp
        {
            get { return m_Qscanstamp; }
            set { m_Qscanstamp = value; }
        }
        public string Qtrandate
        {
            get { return m_Qtrandate; }
            set { m_Qtrandate = value; }
        }
        public string Qtrantime
        {
            get { return m_Qtrantime; }
            set { m_Qtrantime = value; }
        }
        public string OrderId
        {
            get { return m_OrderId; }
            set { m_OrderId = value; }
        }
        public string Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }
    }
}
