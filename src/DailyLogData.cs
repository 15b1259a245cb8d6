/*
 * Wraps one DailyLogObject in a single public field.
 */
using Encryption.Keys;
using WcfSolvalioLibrary.order;

namespace WcfSolvalioLibrary
{
    public class DailyLogData
    {
        public DailyLogObject DlObject;
    }
}
