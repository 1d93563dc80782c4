namespace net.zaltaro.common
{
	public class StatusChecker
	{
		/// <summary>
		/// Reports false. Its only caller is MainForm's CheckElc, which nothing calls.
		/// </summary>
		public static bool elc()
		{
			return false;
		}
	}
}
