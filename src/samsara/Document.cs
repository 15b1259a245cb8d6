/*
 * Holds two text properties, id and driverId, and has no behavior.
 */
using WcfSolvalioLibrary.order;

namespace WcfSolvalioLibrary.samsara
{
    public class Document
    {
        public string id { get; set; }
        public string driverId { get; set; }
    }
}
