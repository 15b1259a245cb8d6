/*
 * Carries a status word and a list of detail strings back from the ScanCode methods. A new
 * instance starts with Title "OK" and an empty, non-null Detail list, so callers can add to Detail
 * at once.
 */
using System.Collections.Generic;

namespace WcfSolvalioLibrary
{
    public class Result
    {
        string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        List<string> _detail;
        public List<string> Detail
        {
            get
            {
                return _detail;
            }
            set
            {
                _detail = value;
            }
        }

        public Result()
        {
            Title = "OK";
            Detail = new List<string>();
        }

    }
}
