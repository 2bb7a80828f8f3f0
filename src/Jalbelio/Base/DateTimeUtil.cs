using System;
using UnityEngine;

namespace Jalbelio.Base
{
    /// <summary>
    /// The device clock in unix time: the time at launch plus the real time the app has run since,
    /// so it moves with the engine's clock.
    /// </summary>
    public static class DateTimeUtil
    {
        static readonly long launchMillis = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - (long)Time.realtimeSinceStartup) * 1000;

        public static int GetUnixTimestamp()
        {
            return (int)(GetUnixTimestampMillis() / 1000);
        }

        public static long GetUnixTimestampMillis()
        {
            return launchMillis + (long)(Time.realtimeSinceStartup * 1000);
        }
    }
}
