using System;
using System.Globalization;

namespace drataVio.core
{
    public static class Utilities
    {
        /// <summary>
        /// Whole seconds rounded up, so a countdown shows 00:00:01 until it has ended; e.g. 90061
        /// gives "1d 01:01:01", 59 gives "00:00:59". Negative values show as zero.
        /// </summary>
        public static string FormatTime(double seconds)
        {
            var t = TimeSpan.FromSeconds(Math.Ceiling(Math.Max(0, seconds)));
            var hms = t.Hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
            return t.Days > 0 ? t.Days + "d " + hms : hms;
        }

        public static string FormatTime(TimeSpan time)
        {
            return FormatTime(time.TotalSeconds);
        }

        /// <summary>
        /// Short form rounded down to one decimal: 950, 12.3K, 4.5M; showSign puts "+" before
        /// positive values.
        /// </summary>
        public static string ShortNum(int value, bool showSign = false)
        {
            double abs = Math.Abs((long)value);
            string text;
            if (abs < 1000)
                text = abs.ToString("0", CultureInfo.InvariantCulture);
            else if (abs < 1000000)
                text = (Math.Floor(abs / 100) / 10).ToString("0.#", CultureInfo.InvariantCulture) + "K";
            else
                text = (Math.Floor(abs / 100000) / 10).ToString("0.#", CultureInfo.InvariantCulture) + "M";
            if (value < 0)
                return "-" + text;
            return showSign && value > 0 ? "+" + text : text;
        }
    }
}
