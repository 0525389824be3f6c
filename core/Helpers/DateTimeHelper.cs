/*
 * Turns Unix timestamps given in seconds into DateTime values of kind Utc.
 */
using System;

namespace MelraDex.Core.Helpers
{
    public static class DateTimeHelper
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime ConvertFromUnixTimestamp(double timestamp)
        {
            // Fractional seconds are kept; for example, 90.5 gives the epoch plus 1 minute 30.5
            // seconds.
            return UnixEpoch.AddSeconds(timestamp);
        }
    }
}
