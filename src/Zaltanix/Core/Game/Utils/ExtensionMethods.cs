// The scripts reach the formats with Zaltanix.Core.Game.Utils alone, and name them as ExtensionMethods.IntExtensions.
global using Zaltanix.Core.Game.Utils.ExtensionMethods;
global using ExtensionMethods = Zaltanix.Core.Game.Utils.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    /// <summary>
    /// SECOND and HOUR share the values of SECS and HOURS, and the SECS-to-DAYS order is what
    /// SplitTime indexes by.
    /// </summary>
    public enum TIME_UNIT { SECS, MINS, HOURS, DAYS, SECOND = SECS, HOUR = HOURS }

    public static class IntExtensions
    {
        /// <summary>
        /// "N0" rounds to a whole number with dots between thousands, so 1234567 gives "1.234.567".
        /// </summary>
        public static string ToDotSeparated(this int value, string format = "N0")
        {
            return ((double)value).ToDotSeparated(format);
        }

        public static string ToShortReadableTime(this int seconds)
        {
            // Shows at most two units from days down to seconds, with short names: 3725 gives "1h
            // 2m", and 0 gives "0s".
            return NumberFormat.ReadableTime(seconds, 2, TIME_UNIT.SECS, TIME_UNIT.DAYS, false);
        }

        public static string ToLongReadableTime(this int seconds, int units, TIME_UNIT smallest, TIME_UNIT largest)
        {
            return NumberFormat.ReadableTime(seconds, units, smallest, largest, true);
        }

        public static string ToCronometer(this int seconds, TIME_UNIT smallest = TIME_UNIT.SECS, TIME_UNIT largest = TIME_UNIT.MINS)
        {
            TIME_UNIT from = smallest < largest ? smallest : largest, to = smallest < largest ? largest : smallest;
            // Each unit is padded to two digits, and the largest unit absorbs any overflow: 125
            // gives "02:05", and 3725 with minutes as largest gives "62:05".
            return string.Join(":", Array.ConvertAll(NumberFormat.SplitTime(seconds, from, to), amount => amount.ToString("00")));
        }
    }

    public static class DoubleExtensions
    {
        public static string ToDotSeparated(this double value, string format = "#,0.##")
        {
            // The default format uses a comma for decimals and dots for groups, so 1234.5 gives
            // "1.234,5".
            return value.ToString(format, NumberFormat.dotSeparated);
        }

        public static string ToShortUnit(this double value, out string unit)
        {
            return NumberFormat.InUnits(value, 1, 2, out unit);
        }

        public static string ToShortNoDecimalsInUnit(this double value, out string unit)
        {
            return NumberFormat.InUnits(value, 1, 0, out unit);
        }

        public static string ToLongUnit(this double value, out string unit)
        {
            // Starts at M, so values under one million come back unscaled; 2990, for example,
            // comes back as "2.990".
            return NumberFormat.InUnits(value, 2, 2, out unit);
        }

        public static string ToLongNoDecimalsUnit(this double value, out string unit)
        {
            return NumberFormat.InUnits(value, 2, 0, out unit);
        }

        public static string ToPerSecondUnit(this double value, out string unit)
        {
            string text = value.ToShortUnit(out unit);
            // The rate suffix joins the unit, giving "K/s" for 1500 and "/s" below 1000.
            unit += "/s";
            return text;
        }

        public static string ToNoDecimalsPerMinuteUnit(this double value, out string unit)
        {
            string text = value.ToShortNoDecimalsInUnit(out unit);
            unit += "/min";
            return text;
        }
    }

    public static class FloatExtensions
    {
        public static string ToShortNoDecimalsInUnit(this float value, out string unit)
        {
            return ((double)value).ToShortNoDecimalsInUnit(out unit);
        }
    }

    public static class DateTimeExtensions
    {
        public static long ToTimestamp(this DateTime date)
        {
            // A date of unspecified kind is taken as local time.
            return new DateTimeOffset(date.ToUniversalTime()).ToUnixTimeSeconds();
        }
    }

    public static class CollectionExtensions
    {
        public static string ToReadableString<T>(this IEnumerable<T> items, string separator)
        {
            return string.Join(separator, items);
        }
    }

    public static class StringExtensions
    {
        public static string ToDashSeparated(this string value)
        {
            // A dash goes between a lowercase letter or digit and a capital, other
            // non-alphanumeric runs become one dash, and dashes at the ends are trimmed:
            // "PlayerInfo Menu!" gives "player-info-menu".
            return Regex.Replace(Regex.Replace(value, "([a-z0-9])([A-Z])", "$1-$2"), "[^A-Za-z0-9]+", "-").Trim('-').ToLowerInvariant();
        }
    }

    internal static class NumberFormat
    {
        public static readonly NumberFormatInfo dotSeparated = new NumberFormatInfo { NumberGroupSeparator = ".", NumberDecimalSeparator = "," };
        /// <summary>
        /// Dots serve for both separators; InUnits shows decimals only on values under 1000, and
        /// those never have a group separator.
        /// </summary>
        private static readonly NumberFormatInfo _dotDecimals = new NumberFormatInfo { NumberGroupSeparator = ".", NumberDecimalSeparator = "." };

        /// <summary>
        /// Past "T" the unit becomes two letters: index 5 is "aa", 6 is "ab" and 31 is "ba".
        /// </summary>
        private static readonly string[] _units = { "", "K", "M", "B", "T" };
        private static readonly int[] _unitSeconds = { 1, 60, 3600, 86400 };
        private static readonly string[] _shortTimeNames = { "s", "m", "h", "d" };
        private static readonly string[] _longTimeNames = { "Second", "Minute", "Hour", "Day" };

        public static string InUnits(double value, int firstUnit, int decimals, out string unit)
        {
            // Below the first unit the decimals show while no thousands separator does ("12.5", "2.990").
            double rounded = Math.Round(value, Math.Abs(value) < 1000 ? decimals : 0, MidpointRounding.AwayFromZero);
            // For the firstUnit values of 1 and 2 used here, zero and small values stay unscaled,
            // so Math.Log never sees zero.
            if (Math.Abs(rounded) < Math.Pow(1000, firstUnit))
            {
                unit = "";
                return rounded.ToString("#,0.##", _dotDecimals);
            }
            // The index is the value's power of 1000, but at least firstUnit: 1500 gives 1, and
            // 2,500,000 gives 2.
            int index = Math.Max(firstUnit, (int)Math.Floor(Math.Log(Math.Abs(value), 1000)));
            double scaled = Math.Round(value / Math.Pow(1000, index), decimals, MidpointRounding.AwayFromZero);
            // Rounding can reach 1000, so the next unit is taken: 999999 rounds to 1000 K and
            // shows as "1" M.
            if (Math.Abs(scaled) >= 1000)
            {
                index++;
                scaled /= 1000;
            }
            unit = index < _units.Length ? _units[index] : "" + (char)('a' + (index - _units.Length) / 26) + (char)('a' + (index - _units.Length) % 26);
            // Invariant culture makes the decimal point a dot, as in "1.5".
            return scaled.ToString("0.##", CultureInfo.InvariantCulture);
        }

        public static int[] SplitTime(int seconds, TIME_UNIT smallest, TIME_UNIT largest)
        {
            // One slot per unit, largest first; negative seconds count as zero.
            int[] amounts = new int[largest - smallest + 1];
            int rest = Math.Max(seconds, 0);
            for (int i = 0; i < amounts.Length; i++)
            {
                // Units are taken from the largest down, so smaller units get the remainder, and
                // seconds below the smallest unit are dropped.
                int size = _unitSeconds[(int)largest - i];
                amounts[i] = rest / size;
                rest %= size;
            }
            return amounts;
        }

        public static string ReadableTime(int seconds, int units, TIME_UNIT smallest, TIME_UNIT largest, bool longNames)
        {
            int[] amounts = SplitTime(seconds, smallest, largest);
            int first = Array.FindIndex(amounts, amount => amount > 0);
            // When every unit is zero, the smallest unit alone is shown, as zero.
            if (first < 0)
            {
                first = amounts.Length - 1;
            }
            List<string> parts = new List<string>();
            // The window of units starts at the first non-zero unit, and zero units inside it are
            // skipped, so 3605 with two units gives "1h", not "1h 5s".
            for (int i = first; i < amounts.Length && i < first + units; i++)
            {
                int unitIndex = (int)largest - i;
                if (amounts[i] > 0 || i == first)
                {
                    // Long names take a plural s unless the amount is 1, as in "1 Hour" and "2
                    // Minutes".
                    parts.Add(longNames ? amounts[i] + " " + _longTimeNames[unitIndex] + (amounts[i] == 1 ? "" : "s") : amounts[i] + _shortTimeNames[unitIndex]);
                }
            }
            return string.Join(" ", parts);
        }
    }
}
