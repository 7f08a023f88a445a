/*
 * Converts between Unix-style timestamps and local DateTime values, using the 1970 epoch shifted
 * into the current time zone as the base in both directions.
 */
using System;

namespace com.quavalia.fenmero
{
    public sealed class DateTimeUtility
    {
        /// <summary>
        /// 把时间戳转换成日期
        /// </summary>
        public static DateTime ConvertToDateTime(string timeStamp)
        {
            if (string.IsNullOrEmpty(timeStamp))
            {
                // Empty input gives DateTime's default value, 0001-01-01 00:00:00.
                return new DateTime();
            }

            long timeStampLong;

            // Strings shorter than 18 digits are taken as seconds, and seven zeros turn them into
            // 100-nanosecond ticks: "1700000000" becomes 17000000000000000. Longer strings are
            // read as ticks already.
            if (timeStamp.Length < 18)
            {
                timeStampLong = Int64.Parse(timeStamp + "0000000");
            }
            else
            {
                timeStampLong = Int64.Parse(timeStamp);
            }

            TimeSpan ts = new TimeSpan(timeStampLong);
            return TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).Add(ts);
        }

        /// <summary>
        /// 把DataTime转成时间戳
        /// </summary>
        public static int ConvertToTimeStamp(DateTime time)
        {
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Whole seconds from the local epoch; any fraction is cut off by the int cast.
            return (int)(time - startTime).TotalSeconds;
        }

        /// <summary>
        /// 将时间戳转成指定格式的“yyyy-MM-dd HH:mm:ss”类型的时间
        /// </summary>
        public static string ConvertToUniversalTime(string timeStamp)
        {
            return ConvertToDateTime(timeStamp).ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
