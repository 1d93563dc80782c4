namespace net.zaltaro.common
{
	/// <summary>
	/// These do nothing. Their only callers are MainForm's RunDosAction, RunDouAction and
	/// RunDovAction, which nothing calls.
	/// </summary>
	public class AppActions
	{
		public static void dos()
		{
		}

		public static void dou()
		{
		}

		public static void dov(object value)
		{
		}
	}
}
