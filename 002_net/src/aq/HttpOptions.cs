namespace aq
{
	public partial class HttpOptions
	{
		// The default timeout of a remoting post, in milliseconds.
		public static int DefaultTimeout = 30000;
	}
}
