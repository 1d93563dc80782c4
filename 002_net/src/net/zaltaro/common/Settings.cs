/*
 * Process-wide static values with no logic; ServerName is null and ServerCode is 0 until something
 * assigns them.
 */
namespace net.zaltaro.common
{
	public class Settings
	{
		public static string ServerName;
		public static int ServerCode;
	}
}
