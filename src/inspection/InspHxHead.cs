using System.Data.Odbc;

namespace WcfSolvalioLibrary.inspection
{
    /// <summary>
    /// Plain holder for one inspection history record. Every value, including time and coordinates,
    /// is kept as a string, and no setter checks the length limits noted on the fields; callers
    /// must keep values within them.
    /// </summary>
    public class InspHxHead
    {
        private string assetId;         /* max len for asset ID is 20 */
        /* N - 60 minutes*/
        /* P - 120 minutes*/
        /* T */
        /* S - startup */
        /* M - mileage threshold met */
        /* B - poll it if inspection not done after mixing */
        /* G - CE Inspection*/
        private string inspHxType;      /* See above */
        private string inspHxUtcTime;   /* max len is 23, totally 31 characters. submit in batch */
        private string locLat;          /* max len is 14 */
        private string locLong;         /* max len is 14 */
        private string trailerNo;       /*max len is 12 */

        public string Asset_ID { get => assetId; set => assetId = value; }
        public string InspHx_Type { get => inspHxType; set => inspHxType = value; }
        public string InspHx_UtcTime { get => inspHxUtcTime; set => inspHxUtcTime = value; }
        public string Loc_Lat { get => locLat; set => locLat = value; }
        public string Loc_Long { get => locLong; set => locLong = value; }
        public string Trailer_No { get => trailerNo; set => trailerNo = value; }
    }
}
