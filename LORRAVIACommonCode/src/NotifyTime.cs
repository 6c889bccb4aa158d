/*
 * Defines a fixed set of named reminder intervals, from one day to three months, and finds one by
 * its display name. List yields them in order from shortest to longest, and FromString searches
 * that sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA.CommonCode
{
	public class NotifyTime
	{
		public string Name { get; }
		public TimeSpan Time { get; }

		public NotifyTime(string name, TimeSpan time)
		{
			Name = name;
			Time = time;
		}

		public static NotifyTime Day1 = new NotifyTime("1 day", TimeSpan.FromDays(1));
		public static NotifyTime Day2 = new NotifyTime("2 days", TimeSpan.FromDays(2));
		public static NotifyTime Day3 = new NotifyTime("3 days", TimeSpan.FromDays(3));
		public static NotifyTime Week1 = new NotifyTime("1 week", TimeSpan.FromDays(7));
		public static NotifyTime Week2 = new NotifyTime("2 weeks", TimeSpan.FromDays(14));
		public static NotifyTime Week3 = new NotifyTime("3 weeks", TimeSpan.FromDays(21));
		/// <summary>
		/// Months count as 30 days each, so Month3 is 90 days.
		/// </summary>
		public static NotifyTime Month1 = new NotifyTime("1 month", TimeSpan.FromDays(30));
		public static NotifyTime Month2 = new NotifyTime("2 months", TimeSpan.FromDays(60));
		public static NotifyTime Month3 = new NotifyTime("3 months", TimeSpan.FromDays(90));

		public static IEnumerable<NotifyTime> List()
		{
			yield return Day1;
			yield return Day2;
			yield return Day3;
			yield return Week1;
			yield return Week2;
			yield return Week3;
			yield return Month1;
			yield return Month2;
			yield return Month3;
		}

		public static NotifyTime? FromString(string name)
		{
			// Case-insensitive, so "1 WEEK" matches Week1. An unknown name, or null, gives null.
			return List().FirstOrDefault(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
