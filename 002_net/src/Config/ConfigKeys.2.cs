namespace Config
{
	public partial class ConfigKeys
	{
		/// <summary>
		/// Nothing in the project says what this does: its only caller is MainForm's RunDuhAction,
		/// which nothing calls and whose use implies no effect, so it does nothing.
		/// </summary>
		public static void duh()
		{
		}
	}
}
