namespace Progress
{
	public partial class ConnectionInfo
	{
		/// <summary>
		/// Nothing in the project says what this does: its only caller is MainForm's RunFrfAction,
		/// which nothing calls and whose use implies no effect, so it does nothing.
		/// </summary>
		public void frf()
		{
		}
	}
}
