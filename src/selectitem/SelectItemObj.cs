/*
 * Holds a DataName with NameEn and NameFr text values as public fields.
 */
using System;
using System.Data.Common;

namespace WcfSolvalioLibrary.selectitem 
{
    public class SelectItemObj 
    {
        public String DataName;
        public String NameEn;
        public String NameFr;
    }
}
