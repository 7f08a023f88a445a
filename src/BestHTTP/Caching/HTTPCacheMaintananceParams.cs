using System;

namespace BestHTTP.Caching
{
    /// <summary>
    /// Parameters of maintanance.
    /// </summary>
    public sealed class HTTPCacheMaintananceParams
    {
        /// <summary>
        /// With the 90% rule, a MaxCacheSize of 1000 means deletion stops once the total falls to
        /// about 900. The limit is unsigned, so it cannot be negative.
        /// </summary>
        public HTTPCacheMaintananceParams(TimeSpan deleteOlder, UInt64 maxCacheSize)
        {
            this.DeleteOlder = deleteOlder;
            this.MaxCacheSize = maxCacheSize;
        }

        /// <summary>
        /// Delete cached entities that are unused for a given time.
        /// </summary>
        public TimeSpan DeleteOlder { get; private set; }

        /// <summary>
        /// If the sum size of cache files grows larger, will start deleting older files
        /// until it reaches back the safe size(%90 of MaxCacheSize).
        /// </summary>
        public UInt64 MaxCacheSize { get; private set; }
    }
}
