/*
 * Builds a one-line opening-status text for a venue from a weekly list of trading hours, using the
 * time from TimeProvider.Current. PrintTradingHourSmartText writes computed dates, display texts
 * and InPast back onto each hour as a side effect. It then splits the hours into those for today
 * and those opening tomorrow. The first non-closed entry for today is compared with the current
 * time to pick "Open 24 hours", "Open now", "Closing soon", "Opening in…", or a closed message
 * that may name tomorrow's opening time. IsAllClosed lets it return an empty string when no entry
 * has any times.
 */
namespace MobileApps.Common
{
    using MobileApps.Common.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class TradingHourHelper
    {
        /// <summary>
        /// True for an empty list as well, since TrueForAll holds vacuously.
        /// </summary>
        public static bool IsAllClosed(this List<AppApiTradingHour> hours)
        {
            return hours.TrueForAll(p => p.OpenTime == null && p.CloseTime == null);
        }

        /// <summary>
        /// Defines a sentence that displays the current open status of the trading hours.
        /// </summary>
        /// <param name="hours">From this list, AppApiTradingHour will have additional properties populated with values that match the current day and time.</param>
        public static string PrintTradingHourSmartText(List<AppApiTradingHour> hours)
        {
            string openText = null;
            // One snapshot of the current time is used for every comparison, so all entries are
            // judged against the same instant.
            DateTime nowDate = TimeProvider.Current.Now;
            // Date strips the time part, so nowTime is always midnight. The 24-hour test below
            // therefore looks for entries whose open and close are both 00:00.
            TimeSpan nowTime = nowDate.Date.TimeOfDay;

            // relevantHours collects entries for today or closing today; relevantWeekHours
            // collects entries that open tomorrow.
            List<AppApiTradingHour> relevantHours = new List<AppApiTradingHour>();
            List<AppApiTradingHour> relevantWeekHours = new List<AppApiTradingHour>();

            if (hours != null && hours.Count > 0 && !hours.IsAllClosed())
            {
                foreach (AppApiTradingHour hour in hours)
                {
                    // Moves the current date to this hour's weekday, from yesterday to five days on,
                    // e.g. Wednesday now and a Friday hour gives now plus two days, Sunday now and a
                    // Saturday hour gives yesterday (so its hours past midnight still count today).
                    DateTime desiredDate = nowDate.AddDays(((int)hour.DayOfWeek - (int)nowDate.DayOfWeek + 8) % 7 - 1).Date;

                    // The date string plus the stored time text is parsed with the current
                    // culture's rules.
                    hour.OpenTimeAsDate = DateTime.Parse(desiredDate.ToString("dd-MMM-yyyy") + " " + hour.OpenTime);
                    hour.CloseTimeAsDate = DateTime.Parse(desiredDate.ToString("dd-MMM-yyyy") + " " + hour.CloseTime);
                    // Whole hours drop the minutes, so 09:00 becomes "9am"; 09:30 open becomes
                    // "9:30" and 17:30 close becomes "5:30pm".
                    hour.OpenTimeText = (hour.OpenTimeAsDate.Minute == 0 ? hour.OpenTimeAsDate.ToString("htt") : hour.OpenTimeAsDate.ToString("h:mm")).ToLower();
                    hour.CloseTimeText = (hour.CloseTimeAsDate.Minute == 0 ? hour.CloseTimeAsDate.ToString("htt") : hour.CloseTimeAsDate.ToString("h:mmtt")).ToLower();
                    // Here nowDate.Date.TimeOfDay is midnight, so this catches a close of exactly
                    // 00:00 as well as a close earlier than the open.
                    if (hour.CloseTimeAsDate.TimeOfDay == nowDate.Date.TimeOfDay || hour.CloseTimeAsDate < hour.OpenTimeAsDate)
                    {
                        // For "12:00am - 12:00am" or "8pm - 2am" the actual close date is tomorrow.
                        hour.CloseTimeAsDate = hour.CloseTimeAsDate.AddDays(1);
                    }

                    hour.InPast = hour.CloseTimeAsDate < nowDate && hour.CloseTimeAsDate < nowDate;

                    // Compared on the open date, so a Saturday hour moved to yesterday counts as
                    // tomorrow only when today is Friday.
                    if (nowDate.AddDays(1).DayOfWeek == hour.OpenTimeAsDate.DayOfWeek)
                        relevantWeekHours.Add(hour);

                    // Also admits yesterday's overnight entry, for example 8pm–2am, whose close
                    // now falls on today.
                    if (hour.DayOfWeek == nowDate.DayOfWeek || nowDate.DayOfWeek == hour.CloseTimeAsDate.DayOfWeek)
                        relevantHours.Add(hour);
                }

                // Picks by list order, so if both yesterday's overnight entry and today's entry
                // are present, whichever comes first in the input is used.
                AppApiTradingHour firstHour = relevantHours.FirstOrDefault(p => p.IsClosed == false);
                // The first open entry of tomorrow; only used after checking that there is one.
                AppApiTradingHour futureHour = relevantWeekHours.FirstOrDefault(p => p.IsClosed == false);
                bool showClosed = false;

                if (firstHour != null)
                {
                    string timeText = null;
                    DateTime openTimeAsDate;
                    DateTime closeTimeAsDate;
                    
                    bool isOpen24Hours = firstHour.OpenTimeAsDate.TimeOfDay == nowTime && firstHour.CloseTimeAsDate.TimeOfDay == nowTime;
                    if (isOpen24Hours)
                        openText = "Open 24 hours";
                    else
                    {
                        openTimeAsDate = firstHour.OpenTimeAsDate;
                        closeTimeAsDate = firstHour.CloseTimeAsDate;
                        timeText = string.Format("{0}–{1}", firstHour.OpenTimeText, firstHour.CloseTimeText);
                        if (nowDate >= openTimeAsDate && nowDate < closeTimeAsDate)
                        {
                            // Example: 9am–5pm at 3:30pm spans 8 hours, so the threshold is 2, and
                            // 3:30 + 2 ≥ 5pm gives "Closing soon". An 11am–2pm slot spans 3 hours
                            // and uses a threshold of 1.
                            int closingSoonThresholdHours = 2;
                            if ((closeTimeAsDate - openTimeAsDate).TotalHours <= 4) closingSoonThresholdHours = 1;
                            if (nowDate.AddHours(closingSoonThresholdHours) >= closeTimeAsDate)
                                openText = string.Format("Closing soon · {0}", timeText);
                            else
                            {
                                openText = string.Format("Open now · {0}", timeText);
                            }
                        }
                        else if (nowDate < openTimeAsDate)
                        {
                            // Example: 2.6 hours away rounds to "Opening in 3 hours", 1.2 gives
                            // "Opening in 1 hour", and 0.5 gives "Opening shortly".
                            double diffHours = (openTimeAsDate - nowDate).TotalHours;
                            int diffHoursRounded = (int)Math.Round(diffHours);

                            string mainText = null;
                            if (diffHours >= 1)
                                mainText = string.Format("Opening in {0} hour{1}", diffHoursRounded, diffHoursRounded != 1 ? "s" : null);
                            else
                                mainText = "Opening shortly";
                            openText = string.Format("{0} · {1}", mainText, timeText);
                        }
                        else
                            showClosed = true;
                    }
                    
                }
                else
                {
                    showClosed = true;
                }

                if (showClosed)
                {
                    // This uses the same filter that chose futureHour, so futureHour is non-null
                    // whenever this branch reads it.
                    if (relevantWeekHours.Any(p => p.IsClosed == false))
                        openText = string.Format("Closed now. Opens tomorrow {0}", futureHour.OpenTimeText);
                    else
                        openText = "Closed";
                }
            }
            else
                return string.Empty;

            // A null or empty input, or one with no times at all, returned an empty string before
            // reaching this point.
            return openText;
        }
    }
}
