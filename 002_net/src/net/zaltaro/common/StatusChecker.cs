namespace net.zaltaro.common
{
	public class StatusChecker
	{
		/// <summary>
		/// Nothing in the project says what this checks: its only caller is MainForm's CheckElc,
		/// which nothing calls, so it reports false.
		/// </summary>
		public static bool elc()
		{
			return false;
		}
	}
}
