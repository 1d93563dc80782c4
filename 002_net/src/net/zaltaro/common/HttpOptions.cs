namespace net.zaltaro.common
{
	public class HttpOptions
	{
		// The default timeout of a remoting post, in milliseconds.
		public static int DefaultTimeout = 30000;

		/// <summary>
		/// These give null. Their only callers are MainForm's GetEroValue and GetErpValue, which
		/// nothing calls.
		/// </summary>
		public static object ero()
		{
			return null;
		}

		public static object erp()
		{
			return null;
		}
	}
}
