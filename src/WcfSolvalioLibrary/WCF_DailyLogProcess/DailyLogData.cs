using Encryption.Keys;
using WcfSolvalioLibrary.order;
using WcfSolvalioLibrary.map;

namespace WcfSolvalioLibrary
{
    public class DailyLogData
    {
        public DailyLogObject DlObject;
    }
}
