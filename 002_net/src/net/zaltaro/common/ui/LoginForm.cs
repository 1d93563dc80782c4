// TODO placeholder signatures (to be written in the main-window work)
namespace net.zaltaro.common.ui
{
	public class LoginForm : System.Windows.Forms.Form { public void registerListener(ILoginListener l) { throw new System.NotImplementedException(); } public static void register(string a, string b) { throw new System.NotImplementedException(); } }
	public class MultiLoginForm : System.Windows.Forms.Form { public void registerListener(ILoginListener l) { throw new System.NotImplementedException(); } public static void register(string a, string b) { throw new System.NotImplementedException(); } }
	public interface ILoginListener {}
}
