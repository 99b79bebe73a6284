using System;
using System.Globalization;

namespace RalroRo.Helpers
{
    public static class DateHelper
    {
        /// <summary>
        /// Readable local time of now, e.g. "2024-05-01 13:45:10".
        /// </summary>
        public static string GetTimeStamp()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Now as UTC ticks, so stamps compare as numbers.
        /// </summary>
        public static string GetRealTime()
        {
            return DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "mm:ss" below an hour, "h:mm:ss" below a day, else "d:hh:mm:ss". Negative spans show as zero.
        /// </summary>
        public static string GetFormattedTime(TimeSpan time)
        {
            if (time < TimeSpan.Zero)
            {
                time = TimeSpan.Zero;
            }
            if (time.TotalDays >= 1)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}:{2:00}:{3:00}", (int)time.TotalDays, time.Hours, time.Minutes, time.Seconds);
            }
            if (time.TotalHours >= 1)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
            }
            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", time.Minutes, time.Seconds);
        }
    }
}
