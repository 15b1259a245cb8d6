/*
 * Holds one inspection item as plain data: a 64-bit id, a name and a flag, with IncludeTrailer
 * reading and writing the _include field. The accessors do no checking, so ItemName stays null and
 * the id stays 0 until set.
 */
using System;

namespace WcfSolvalioLibrary.inspection
{
    public class InspectionItem
    {
        private Int64 _inspItem_ID;
        public Int64 InspItem_ID
        {
            get
            {
                return _inspItem_ID;
            }
            set
            {
                _inspItem_ID = value;
            }
        }

        String _itemName;
        public String ItemName
        {
            get
            {
                return _itemName;
            }
            set
            {
                _itemName = value;
            }
        }

        private bool _include;
        public bool IncludeTrailer
        {
            get
            {
                return _include;
            }
            set
            {
                _include = value;
            }
        }

    }
}
