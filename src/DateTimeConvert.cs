/*
 * Adds a millisecond count to 1970-01-01 UTC. For example, 86,400,000 gives 1970-01-02 00:00 UTC,
 * and the local variant then shifts that by the host's time zone.
 */
using System;

namespace WcfSolvalioLibrary
{
    // Java time stamps: milliseconds since 1970-01-01 UTC
    public class DateTimeConvert
    {
        private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime ConvertJavaMiliSecondToUtcDateTime(long ms)
        {
            return EPOCH.AddMilliseconds(ms);
        }

        public static DateTime ConvertJavaMiliSecondToLocalDateTime(long ms)
        {
            return EPOCH.AddMilliseconds(ms).ToLocalTime();
        }
    }
}
