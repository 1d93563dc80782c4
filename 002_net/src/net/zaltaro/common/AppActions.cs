namespace net.zaltaro.common
{
	/// <summary>
	/// Nothing in the project says what these do: their only callers are MainForm's RunDosAction,
	/// RunDouAction and RunDovAction, which nothing calls and whose use implies no effect, so they
	/// do nothing.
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
