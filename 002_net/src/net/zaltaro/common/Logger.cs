namespace net.zaltaro.common
{
	public class Logger
	{
		/// <summary>
		/// Writes the item to the program's log (log4net, set up by Bootstrapper.EnsureStarted).
		/// </summary>
		public static void Log(object item)
		{
			log4net.LogManager.GetLogger(typeof(Logger)).Info(item);
		}
	}
}
