namespace net.zaltaro.common
{
	/// <summary>
	/// Process-wide set-up that constructors run first; only the first call does the work.
	/// </summary>
	public static class Bootstrapper
	{
		private static bool started;

		public static void EnsureStarted()
		{
			if (started)
			{
				return;
			}
			started = true;
			log4net.Config.BasicConfigurator.Configure();
		}
	}
}
