using System;

namespace net.zaltaro.common
{
	public class DateUtil
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// The current time in whole seconds since 1970-01-01 UTC.
		/// </summary>
		public static int getCurTime()
		{
			return (int)(DateTime.UtcNow - Epoch).TotalSeconds;
		}

		/// <summary>
		/// The local time of a getCurTime value.
		/// </summary>
		public static DateTime toDateTime(int seconds)
		{
			return Epoch.AddSeconds(seconds).ToLocalTime();
		}

		/// <summary>
		/// A duration as h:mm:ss, or as mm:ss when showHours is false and it is under an hour.
		/// </summary>
		public static string formatSeconds(int seconds, bool showHours)
		{
			TimeSpan span = TimeSpan.FromSeconds(seconds);
			if (!showHours && span.TotalHours < 1)
			{
				return span.ToString(@"mm\:ss");
			}
			return (int)span.TotalHours + span.ToString(@"\:mm\:ss");
		}
	}
}
