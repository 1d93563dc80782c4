namespace net.zaltaro.common
{
	public class HttpOptions
	{
		// The default timeout of a remoting post, in milliseconds.
		public static int DefaultTimeout = 30000;

		/// <summary>
		/// Nothing in the project says which options these are: their only callers are MainForm's
		/// GetEroValue and GetErpValue, which nothing calls, so they give null.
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
