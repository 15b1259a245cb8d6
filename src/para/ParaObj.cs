/*
 * Pairs a Name string with a Data string and has no behavior.
 */
using System.Web.Script.Serialization;

namespace WcfSolvalioLibrary.para
{
    public class ParaObj
    {
        public string Name { get; set; }
        public string Data { get; set; }
    }
}
