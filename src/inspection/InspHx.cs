/*
 * Holds one inspection history record: a header object and its list of data entries. Both are set
 * through plain properties and stay null until assigned.
 */
using System.Collections.Generic;

namespace WcfSolvalioLibrary.inspection
{
    public class InspHx
    {
        // inspection history header
        private InspHxHead inspHxHead;
        public InspHxHead InspHxHead
        {
            get { return inspHxHead; }
            set { inspHxHead = value; }
        }

        // inspection history data
        private List<InspHxData> inspHxDataList;
        public List<InspHxData> InspHxDataList
        {
            get { return inspHxDataList; }
            set { inspHxDataList = value; }
        }
    }
}
