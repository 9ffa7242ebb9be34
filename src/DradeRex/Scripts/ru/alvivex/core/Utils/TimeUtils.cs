using System;

namespace ru.alvivex.core.Utils
{
    public static class TimeUtils
    {
        /// <summary>
        /// Wall-clock UTC time in seconds since 1970.
        /// </summary>
        public static uint EpochNow
        {
            get { return (uint) DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }
    }
}
