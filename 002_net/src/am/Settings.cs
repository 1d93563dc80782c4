namespace am
{
	public class Settings
	{
		public static string ServerName;
		public static int ServerCode;
	}
}
