/*
 * Checks the number, time, text and colour formatting helpers on fixed inputs. Short joins a
 * number's text and unit directly, while Long puts a bar between them so that the unit, which is
 * empty for small values, is checked on its own.
 */
using UnityEngine;
using Xunit;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace IdleCats.Tests
{
    public class FormatTests
    {
        private static string Short(double value) { string unit; return value.ToShortUnit(out unit) + unit; }
        private static string Long(double value) { string unit; return value.ToLongUnit(out unit) + "|" + unit; }

        [Theory]
        [InlineData(0.174d, "0.17", "0.17|")]
        [InlineData(1000.4d, "1K", "1.000|")]
        [InlineData(1234567d, "1.23M", "1.23|M")]
        [InlineData(6e93, "6ba", "6|ba")]
        public void UnitsStartAtAThousandShortAndAMillionLongAndGoOnInLetterPairs(double value, string shortText, string longText)
        {
            // 1000.4 gives 1K short but 1.000 with no unit long, so long units begin at a million
            // and group thousands with dots.
            Assert.Equal(shortText, Short(value));
            Assert.Equal(longText, Long(value));
        }

        [Theory]
        [InlineData(999.996d, "1K")]
        [InlineData(999995d, "1M")]
        [InlineData(1235d, "1.24K")]
        public void RoundingUpTo1000PassesToTheNextUnit(double value, string text)
        {
            // 999.996 rounds to 1000.00, which is shown as 1K rather than 1000K-less text; 1235
            // gives 1.24K.
            Assert.Equal(text, Short(value));
        }

        [Fact]
        public void NoDecimalsRoundsAndRatesTakeTheirSuffix()
        {
            string unit;
            // 12.5 is expected as 13, not the 12 that banker's rounding would give.
            Assert.Equal("13", 12.5d.ToShortNoDecimalsInUnit(out unit));
            Assert.Equal("2", 1500d.ToShortNoDecimalsInUnit(out unit));
            Assert.Equal("K", unit);
            Assert.Equal("12.5", 12500d.ToPerSecondUnit(out unit));
            Assert.Equal("K/s", unit);
            Assert.Equal("42", 41.7d.ToNoDecimalsPerMinuteUnit(out unit));
            Assert.Equal("/min", unit);
            Assert.Equal("1.234.567", 1234567.ToDotSeparated());
        }

        [Fact]
        public void TimesShowTheirLargestUnits()
        {
            Assert.Equal("1h 2m", 3725.ToShortReadableTime());
            Assert.Equal("1d 1h", 90000.ToShortReadableTime());
            // 3605 s is 1 h 0 m 5 s and shows as 1h, so a zero minute part is dropped along with
            // the seconds.
            Assert.Equal("1h", 3605.ToShortReadableTime());
            Assert.Equal("0s", 0.ToShortReadableTime());
            // 180000 s is 2 days 2 hours, and with one unit allowed only 2 Days is shown.
            Assert.Equal("2 Days", 180000.ToLongReadableTime(1, TIME_UNIT.SECS, TIME_UNIT.DAYS));
            Assert.Equal("05:09", 309.ToCronometer());
            // 93605 s gives 26:00:05 because hours are the largest unit allowed, so they are not
            // folded into days.
            Assert.Equal("26:00:05", 93605.ToCronometer(TIME_UNIT.SECS, TIME_UNIT.HOURS));
        }

        [Fact]
        public void TextsJoinTheirWords()
        {
            // Capitals, spaces, underscores and colons all become single dashes in lower case.
            Assert.Equal("tutorial-step-2", "TutorialStep 2".ToDashSeparated());
            Assert.Equal("tutorial-step-2", "tutorial_step:2".ToDashSeparated());
            Assert.Equal("a/b", new[] { "a", "b" }.ToReadableString("/"));
        }

        [Fact]
        public void ColorLibraryGivesTheEntryColourElseWhite()
        {
            ColorLibrary library = ScriptableObject.CreateInstance<ColorLibrary>();
            library.entries = new[] { new ColorLibrary.Entry { key = "saleTitleRed", color = Color.red } };
            Assert.True(library.GetAssociatedColor("saleTitleRed") == Color.red);
            // A key that is not in the entries gives white.
            Assert.True(library.GetAssociatedColor("missing") == Color.white);
        }
    }
}
