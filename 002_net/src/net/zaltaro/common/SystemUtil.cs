// TODO placeholder signatures (to be written in the main-window work)
namespace net.zaltaro.common
{
	public class SystemUtil { public static bool SetAllowUnsafeHeaderParsing() { throw new System.NotImplementedException(); } public static void DoExitWin(int mode) { throw new System.NotImplementedException(); } }
	public class HotKeyUtil { public static object registerHotKey(System.Windows.Forms.Control c) { throw new System.NotImplementedException(); } public static void removeHotKey(System.Windows.Forms.Control c) { throw new System.NotImplementedException(); } }
}
