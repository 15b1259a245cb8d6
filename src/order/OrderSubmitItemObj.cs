/*
 * Plain holder pairing a long id, starting at 0, with a string tag.
 */
using WcfSolvalioLibrary;

namespace WcfSolvalioLibrary.order
{
    public class OrderSubmitItemObj
    {
        public long osiId = 0;
        public string osiTag = "";
    }
}
