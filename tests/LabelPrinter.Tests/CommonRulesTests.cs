/*
 * Checks shared helpers from the common library without a server: trading-hour status text, URL
 * and phone-number normalizers, and string extensions. The trading-hour tests build a Sunday-first
 * week of open and close times with Week. TextAt then pins the clock and the culture around a
 * single call and restores both in a finally block, so a failing assertion cannot leave a frozen
 * clock for the next test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MobileApps.Common;
using MobileApps.Common.Models;
using Xunit;
using TimeProvider = MobileApps.Common.TimeProvider;

namespace LabelPrinter.Tests
{
    /// <summary>MobileApps.Common rules that need no server: trading-hour text, URL and phone helpers, string extensions.</summary>
    public class CommonRulesTests
    {
        /// <summary>
        /// Clock frozen at one instant. UtcNow converts that same instant, so a Local or
        /// Unspecified DateTime is shifted by the machine's offset, while Now returns exactly the
        /// value given.
        /// </summary>
        class FixedTime : TimeProvider
        {
            readonly DateTime now;
            public FixedTime(DateTime now) => this.now = now;
            public override DateTime Now => now;
            public override DateTime UtcNow => now.ToUniversalTime();
        }

        /// <summary>
        /// Maps the i-th argument to DayOfWeek i, so the first argument is Sunday (0) and seven
        /// arguments cover a week. A null argument gives a day with null open and close times. A
        /// non-null string must contain a '-', or the [1] index throws. For example, "20:00-02:00"
        /// becomes OpenTime "20:00" and CloseTime "02:00".
        /// </summary>
        static List<AppApiTradingHour> Week(params string[] hoursFromSunday)
            => hoursFromSunday.Select((h, day) => new AppApiTradingHour
            {
                DayOfWeek = (DayOfWeek)day,
                OpenTime = h?.Split('-')[0],
                CloseTime = h?.Split('-')[1]
            }).ToList();

        // Sunday closed, Monday to Thursday 9-5, Friday 8pm-2am, Saturday 6pm-1am.
        static List<AppApiTradingHour> Nights() => Week(null, "09:00-17:00", "09:00-17:00", "09:00-17:00", "09:00-17:00", "20:00-02:00", "18:00-01:00");

        static string TextAt(DateTime now, List<AppApiTradingHour> hours)
        {
            // The current culture is saved first so the finally block can put it back. Invariant
            // culture keeps the formatted text independent of the machine's culture.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // TimeProvider.Current is static, so the fixed clock applies to anything that reads it
            // until the reset below.
            TimeProvider.Current = new FixedTime(now);
            try
            {
                return TradingHourHelper.PrintTradingHourSmartText(hours);
            }
            finally
            {
                TimeProvider.ResetToDefault();
                CultureInfo.CurrentCulture = culture;
            }
        }

        // 5 January 2024 is a Friday.
        [Fact]
        public void TradingHoursPastMidnightCountOnTheNextDayIncludingSaturdayIntoSunday()
        {
            // Friday 21:00 lies inside Friday's 20:00-02:00 window.
            Assert.Equal("Open now · 8pm–2am", TextAt(new DateTime(2024, 1, 5, 21, 0, 0), Nights()));
            // Saturday 01:30 still belongs to Friday's window, which closes 30 minutes later at
            // 02:00, so the text shows Friday's hours rather than Saturday's.
            Assert.Equal("Closing soon · 8pm–2am", TextAt(new DateTime(2024, 1, 6, 1, 30, 0), Nights()));
            // Sunday 00:30 falls in Saturday's 18:00-01:00 window, so the carry-over also wraps
            // from DayOfWeek 6 back to 0.
            Assert.Equal("Closing soon · 6pm–1am", TextAt(new DateTime(2024, 1, 7, 0, 30, 0), Nights()));
            // Saturday 10:00 is before Saturday's 18:00 opening: 18 - 10 = 8 hours.
            Assert.Equal("Opening in 8 hours · 6pm–1am", TextAt(new DateTime(2024, 1, 6, 10, 0, 0), Nights()));
        }

        [Fact]
        public void TradingHoursOnClosedDaysAndAfterClosingPointToTomorrow()
        {
            // Sunday has no hours, and Monday opens at 09:00.
            Assert.Equal("Closed now. Opens tomorrow 9am", TextAt(new DateTime(2024, 1, 7, 10, 0, 0), Nights()));
            // Monday 18:00 is after Monday's 17:00 close, so the text points to Tuesday's 09:00.
            Assert.Equal("Closed now. Opens tomorrow 9am", TextAt(new DateTime(2024, 1, 8, 18, 0, 0), Nights()));
            // Monday 06:00 is before opening: 09 - 06 = 3 hours.
            Assert.Equal("Opening in 3 hours · 9am–5pm", TextAt(new DateTime(2024, 1, 8, 6, 0, 0), Nights()));
            var weekdays = Week(null, "09:00-17:00", "09:00-17:00", "09:00-17:00", "09:00-17:00", "09:00-17:00", null);
            // On Saturday with Sunday also closed, the next open day is not tomorrow, and the text
            // is only "Closed".
            Assert.Equal("Closed", TextAt(new DateTime(2024, 1, 6, 10, 0, 0), weekdays));
            // A week with no hours at all yields an empty string, not null.
            Assert.Equal("", TextAt(new DateTime(2024, 1, 6, 10, 0, 0), Week(null, null, null, null, null, null, null)));
        }

        [Fact]
        public void UrlHelpersAddAMissingSchemeAndFixSpaces()
        {
            Assert.Equal("http://harbour-cafe.example/menu", SharedMobileHelper.ParseUrl("harbour-cafe.example/menu"));
            Assert.Equal("https://harbour-cafe.example", SharedMobileHelper.ParseUrl("https://harbour-cafe.example"));
            // FixUrl adds the scheme and also encodes the space as %20.
            Assert.Equal("http://harbour-cafe.example/our%20menu", SharedMobileHelper.FixUrl("harbour-cafe.example/our menu"));
            Assert.Equal("https://harbour-cafe.example/a%20b", SharedMobileHelper.FixUrl("https://harbour-cafe.example/a b"));
            Assert.Null(SharedMobileHelper.FixUrl(""));
        }

        [Fact]
        public void FixPhoneNumberKeepsOnlyDigitsPlusAndLetters()
        {
            // Spaces, parentheses and dashes are dropped; the leading + stays.
            Assert.Equal("+61255500100", SharedMobileHelper.FixPhoneNumber("+61 (2) 5550-0100"));
            Assert.Equal("1800CAFE", SharedMobileHelper.FixPhoneNumber("1800 CAFE"));
            Assert.Null(SharedMobileHelper.FixPhoneNumber(null));
        }

        [Fact]
        public void StringExtensionsEllipsizeTitleCaseFixEmailsAndJoinQueries()
        {
            // The limit of 12 includes the three dots: "The quick" (9 characters) plus "..." makes
            // 12, cut at a word boundary.
            Assert.Equal("The quick...", "The quick brown fox jumps".EllipsizeMob(12));
            // With no space to break on, the word is cut: 7 letters plus "..." makes 8.
            Assert.Equal("Superca...", "Supercalifragilistic".EllipsizeMob(8));
            Assert.Equal("short", "short".EllipsizeMob(10));
            // Each word is title-cased, while the run of inner spaces is kept as is.
            Assert.Equal("Hello   World", "hELLO   wORLD".TrimOrNullTitleCase());
            Assert.Null("   ".TrimOrNullTitleCase());
            // Outer and inner spaces are removed and the address is lower-cased.
            Assert.Equal("jane.citizen@example.com", " Jane.Citizen @Example.COM".FixEmailAddress());
            // Values are not URL-encoded, so "x y" keeps its space.
            Assert.Equal("a=1&b=x y", new Dictionary<string, string> { { "a", "1" }, { "b", "x y" } }.toQueryString());
        }
    }
}
