namespace ab
{
	public class Logger
	{
		/// <summary>
		/// Writes the item to the program's log (log4net, set up by Bootstrapper.gpg).
		/// </summary>
		public static void dqi(object item)
		{
			log4net.LogManager.GetLogger(typeof(Logger)).Info(item);
		}
	}
}
