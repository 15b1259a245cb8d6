using System;
using WcfSolvalioLibrary.formlib.dao;
using System.Data.Common;
using WcfSolvalioLibrary.structure;

namespace WcfSolvalioLibrary.selectitem 
{
    public class SelectItemObj 
    {
        public String DataName;
        public String NameEn;
        public String NameFr;
    }
}
