namespace net.zaltaro.common.ui
{
	/// <summary>
	/// Told by LoginForm and MultiLoginForm once an account has been registered with both session
	/// values.
	/// </summary>
	public interface ILoginListener
	{
		void loggedIn(string key);
	}
}
