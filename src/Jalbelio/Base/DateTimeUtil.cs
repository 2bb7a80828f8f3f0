using System;

namespace Jalbelio.Base
{
    public static class DateTimeUtil
    {
        public static int GetUnixTimestamp()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public static long GetUnixTimestampMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
