/*
 * Converts a UTC DateTime to whole seconds since the Unix epoch, dropping any fraction.
 */
using System;

namespace WDUtilities
{
    public static class DateTimeUtils
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static uint GetDateTimeInSecondsSince1970(DateTime utc)
        {
            return (uint)(utc - Epoch).TotalSeconds;
        }
    }
}
