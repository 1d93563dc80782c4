/*
 * The login window: the user gives an account key and the two session values the remoting
 * headers send (the first goes to ConfigKeys.SessionId, the second to the account's
 * RequestContext.SessionKey). Logging in stores them where the remoting code reads them, adds the
 * account to the tables the other windows read, and tells the registered listener.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Config;
using Core;

namespace net.zaltaro.common.ui
{
	public class LoginForm : Form
	{
		private ILoginListener listener;
		private TextBox keyBox = new TextBox(), sessionIdBox = new TextBox(), sessionKeyBox = new TextBox();

		public LoginForm()
		{
			string[] captions = { "Account key", "Session value 1", "Session value 2" };
			TextBox[] boxes = { keyBox, sessionIdBox, sessionKeyBox };
			for (int i = 0; i < boxes.Length; i++)
			{
				Controls.Add(new Label { Text = captions[i], Location = new Point(10, 13 + 30 * i), AutoSize = true });
				boxes[i].SetBounds(120, 10 + 30 * i, 200, 20);
				Controls.Add(boxes[i]);
			}
			Button button = new Button { Text = "Log in", Location = new Point(120, 100) };
			button.Click += delegate
			{
				login(listener, keyBox.Text, sessionIdBox.Text, sessionKeyBox.Text);
				Close();
			};
			Controls.Add(button);
			AcceptButton = button;
			Text = "Log in";
			ClientSize = new Size(340, 135);
		}

		public void registerListener(ILoginListener listener)
		{
			this.listener = listener;
		}

		/// <summary>
		/// Records the account key with its first session value (the value of the first remoting
		/// header, ConfigKeys.SessionId) and adds the account to the tables the other windows
		/// read: a new ConnectionInfo in ServiceKeys.Connections, the key in AccountKeys, an empty cookie
		/// table in Cookies.
		/// </summary>
		public static void register(string key, string sessionId)
		{
			ConfigKeys.SessionId[key] = sessionId;
			ServiceKeys.Connections[key] = new Progress.ConnectionInfo();
			ServiceKeys.Cookies[key] = new Hashtable();
			if (!ArrayListContains(ServiceKeys.AccountKeys, key))
			{
				AddToArrayList(ServiceKeys.AccountKeys, key);
			}
		}

		/// <summary>
		/// Drops the account from every table that register and the account's reads filled.
		/// </summary>
		public static void unregister(string key)
		{
			foreach (Hashtable table in new Hashtable[] { ConfigKeys.SessionId, ConfigKeys.ResponseTokens, ServiceKeys.Connections, ServiceKeys.MemberLists, ServiceKeys.UserIds, ServiceKeys.Cookies, ServiceKeys.Contexts, ServiceKeys.Replies })
			{
				table.Remove(key);
			}
			ServiceKeys.AccountKeys.Remove(key);
		}

		/// <summary>
		/// Registers the account, stores its context with the second session value (the value of
		/// the second remoting header) and tells the listener.
		/// </summary>
		internal static void login(ILoginListener listener, string key, string sessionId, string sessionKey)
		{
			register(key, sessionId);
			Core.RequestContext context = new Core.RequestContext();
			context.SessionKey = sessionKey;
			StoreContext(key, context);
			listener.loggedIn(key);
		}
	}
}
