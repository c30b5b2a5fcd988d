/*
 * Turns dates and time spans into short English phrases such as "about 35 minutes ago", "Tomorrow"
 * or "in 5 days (Friday)" for the reminder texts. GetRelativeTextFromNow chooses a time-of-day
 * comparison for events close to now and a calendar-day comparison for the rest. The time path
 * ends in GetRelativeTimeText and the day path in GetRelativeDateText. Both round the raw count in
 * coarser steps as it grows, add "about" or "over" when the rounding hides a remainder, and let
 * Pluralize match the unit to the count.
 */
using System;
namespace ELLARIO.Reminder
{
	public class NaturalDateTime
	{
		/// <summary>
		/// Returns the relative date text from the current datetime.
		/// </summary>
		/// <param name="date"></param>
		/// <returns></returns>
		public static string GetRelativeTextFromNow(DateTime date)
		{
			DateTime now = DateTime.Now;
			// Within the last 24 hours or the next 4, the date becomes a span since today's
			// midnight and is compared with the current time of day; dates farther away fall back
			// to whole calendar days.
			if(date < now && now.Subtract(date).TotalHours < 24)
				return GetRelativeTextFromNow(date.Subtract(now.Date));
			else if(date > now && date.Subtract(now).TotalHours <= 4)
				return GetRelativeTextFromNow(date.Subtract(now.Date));
			else
				return GetRelativeTextFromToday(date);
		}

		/// <summary>
		/// Returns relative date string from today.
		/// </summary>
		/// <param name="date">Date as DateTime</param>
		/// <returns>Friendly string for the date.</returns>
		public static string GetRelativeTextFromToday(DateTime date)
		{
			// Time of day is dropped, so Today, Yesterday and Tomorrow match on calendar days
			// only.
			DateTime now = DateTime.Today;
			date = date.Date;
			if(date == now)
				return "Today";
			else if(date == now.AddDays(-1))
				return "Yesterday";
			else if(date == now.AddDays(1))
				return "Tomorrow";
			else
			{
				// Days either way: a future date gives a positive count too.
				int numDays = (int)Math.Floor(Math.Abs(now.Subtract(date).TotalDays));
				if(date < now)
				{
					// Within a week the weekday name is added: a date 3 days back, seen on a
					// Friday, gives "3 days ago (last Tuesday)".
					if(numDays <= 7)
						return string.Format("{0} ago (last {1})", GetRelativeDateText(date, now), date.ToString("dddd"));
					else
						return string.Format("{0} ago", GetRelativeDateText(date, now));
				}
				else
				{
					if(numDays <= 7)
						return string.Format("in {0} ({1})", GetRelativeDateText(date, now), date.ToString("dddd"));
					else
						return "in " + GetRelativeDateText(date, now);
				}
			}
		}
		
		/// <summary>
		/// Returns relative time string from the current time.
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		public static string GetRelativeTextFromNow(TimeSpan time)
		{
			DateTime nowDateTime = DateTime.Now;
			// The current time of day, on the same midnight-based scale as the span built by
			// GetRelativeTextFromNow(DateTime).
			TimeSpan now = nowDateTime.Subtract(DateTime.Now.Date);
			if (time < now)
			{
                return string.Format("{0} ago", GetRelativeTimeText(time, now));

			}
			else
			{
				return "in " + string.Format("{0}", GetRelativeTimeText(time, now));
			}

		}

		/// <summary>
		/// Returns relative time string.
		/// </summary>
		/// <param name="time1"></param>
		/// <param name="time2"></param>
		/// <returns></returns>
		public static string GetRelativeTimeText(TimeSpan time1, TimeSpan time2)
		{
			// Whole seconds between the two spans with the sign dropped; the caller adds "ago" or
			// "in".
			double numSeconds = Math.Abs((int)(time1.TotalSeconds - time2.TotalSeconds));
			double amount = numSeconds;
			string units = "seconds";
			string pre = "about";
            int part = 0;
            if (numSeconds > 129600)
            {
                units = "days";
                amount = NaturalDateTime.GetNearest(numSeconds / 86400, 1, out part);
                pre = "";
            }
            if(numSeconds > 14400)
            {
                units = "hours";
                amount = NaturalDateTime.GetNearest(numSeconds / 3600, 1, out part);
            }
			else if(numSeconds > 3600)
			{
				units = "hours";
                // Between 1 and 4 hours the value rounds to quarter hours: 3700 seconds is 1.03
                // hours, which rounds to 1 and gives "about 1 hour".
                amount = NaturalDateTime.GetNearest(numSeconds / 3600, .25, out part);
            }
            else if(numSeconds > 900)
            {
                units = "minutes";
                // Over 15 minutes the value rounds to the nearest 5: 2000 seconds is 33.3 minutes,
                // which becomes "about 35 minutes".
                amount = NaturalDateTime.GetNearest(numSeconds / 60, 5, out part);
            }
			else if(numSeconds > 120)
			{
				units = "minutes";
                amount = NaturalDateTime.GetNearest(numSeconds / 60, 1, out part);
				pre = "";

			}
            else if (numSeconds > 60)
            {
                units = "minutes";
                // Between one and two minutes the value keeps quarter steps and has no prefix: 90
                // seconds gives "1.5 minutes".
                amount = NaturalDateTime.GetNearest(numSeconds / 60, .25, out part);
				pre = "";

            }
            else if (numSeconds > 50)
            {
                units = "minutes";
                amount = NaturalDateTime.GetNearest(numSeconds / 60, 1, out part);
				pre = "";

            }
			else if(numSeconds > 30)
			{
				units = "seconds";
                // From 31 to 50 seconds the value rounds to 15-second steps: 40 seconds gives "45
                // seconds".
                amount = NaturalDateTime.GetNearest(numSeconds / 1, 15, out part);
                pre = "";
			}
			else
			{
				units = "seconds";
				pre = "";
			}
			// Trim removes the leading space left when pre is empty.
			return string.Format("{0} {1} {2}", pre, amount, Pluralize(amount, units)).Trim();
		}
		
		/// <summary>
		/// Returns the value converted to nearest.  e.g. (123, 5) = 125; (123, 15) = 120
		/// </summary>
		/// <param name="value"></param>
		/// <param name="precision"></param>
		/// <returns></returns>
		public static double GetNearest(double value, double precision, out int part)
		{
			double result = 0;
            if (precision < 1)
            {
                // Below 1, the fraction is rounded in steps of precision and added back to the
                // whole part, and part counts the steps: 1.6 with .25 gives part 2 and result 1.5.
                double partial = value - (int)value;
                part = (int)Math.Round(partial / precision);
                result = (int)value + part * precision;
                return result;

            }
            else
            {
                // At 1 or more, the value is rounded to a multiple of precision, and part becomes
                // the remainder of the truncated value: 123 with 5 gives 125 and part 3.
                result = (Math.Round(value / precision) * precision);
                long remainder = 0;
                part = (int)Math.DivRem((long)value, (long)precision, out remainder);
                part = (int)remainder;
                return result;
            }
        }

		/// <summary>
		/// Returns relative datetime string.
		/// </summary>
		/// <param name="date1"></param>
		/// <param name="date2"></param>
		/// <returns></returns>
		public static string GetRelativeDateText(DateTime date1, DateTime date2)
		{
			// Whole days between the dates, floored before the sign is dropped, so the caller
			// supplies "ago" or "in".
			int numDays = (int)Math.Abs(Math.Floor(date2.Subtract(date1).TotalDays));
			float amount = numDays;
			string units = "days";
			if(amount >= 365 * 2)
			{
				amount = numDays / 365f;
				units = "years";
			}
            else if(amount >= 438)
            {
				// From 438 days up to two years the unit starts as the singular "year"; Pluralize
				// makes it plural only if rounding lifts the count above 1.
				amount = numDays / 365f;
				units = "year";
            }
            else if (amount >= 30 * 2)
            {
                amount = numDays / 30f;
                units = "months";
            }
			else if(amount >= 7 * 2)
			{
				amount = numDays / 7f;
				units = "weeks";
			}
			else if(amount == 1)
				units = "day";


			string pre = "";
            float part = amount - (int)amount;
			// Up to two weeks the count is exact and has no prefix: 10 days gives "10 days", and
			// 14 days gives "2 weeks".
			if(numDays <= 7)
			{
				return string.Format("{0} {1}", (int)amount, Pluralize((int)amount, units));
			}
			else if(numDays <= (7 * 2))
			{
				return string.Format("{0} {1}", (int)amount, Pluralize((int)amount, units));
			}
			else
			{
				// Past two weeks the fraction picks the prefix. Under .18 it is "about", dropped
				// when the dates line up on a whole year, month or week. Weeks round up past .5.
				// Under .35 it is "about", under .75 "over", and above that the count goes up by
				// one. For example, 100 days is 3.33 months, giving "about 3 months".
				if(part < .18)
				{
					pre = "about ";
					switch(units)
					{
						case "years":
							if(date2.Month == date1.Month && date2.Day == date1.Day)
								pre = "";
							break;
						case "year":
							if(date2.Month == date1.Month && date2.Day == date1.Day)
								pre = "";
							break;
						case "months":
							if(date2.Day == date1.Day)
								pre = "";
							break;
						case "weeks":
							if(part == 0)
								pre = "";
							break;
					}
				}
                else if(units == "weeks")
                {
                    pre = "about ";
                    if (part > .5)
                        amount += 1;
                }
				else if(part < .35)
					pre = "about ";
				else if(part < .75)
					pre = "over ";
				else
				{
					amount += 1;
					pre = "about ";
				}
			}

			return string.Format("{0}{1} {2}", pre, (int)amount, Pluralize((int)amount, units));
		}

		/// <summary>
		/// Pluralizes value and units.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="units"></param>
		/// <returns></returns>
		public static string Pluralize(double value, string units)
		{
			// A value of exactly 1 maps plural unit names to singular; any other value, such as 0
			// or 1.5, maps singular to plural, and unknown units pass through unchanged.
			if(value == 1)
			{
				switch(units)
				{
					case "seconds":
						units = "second";
						break;
					case "minutes":
						units = "minute";
						break;
					case "hours":
						units = "hour";
						break;
					case "days":
						units = "day";
						break;
					case "weeks":
						units = "week";
						break;
					case "months":
						units = "month";
						break;
					case "years":
						units = "year";

						break;
				}
			}
			else
			{
				switch(units)
				{
					case "second":
						units = "seconds";
						break;
					case "minute":
						units = "minutes";
						break;
					case "hour":
						units = "hours";
						break;
					case "day":
						units = "days";
						break;
					case "week":
						units = "weeks";
						break;
					case "month":
						units = "months";
						break;
					case "year":
						units = "years";
						break;
				}
			}
			return units;
		}

	}
}
