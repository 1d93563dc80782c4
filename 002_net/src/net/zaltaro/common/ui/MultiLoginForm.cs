/*
 * The login window for several accounts at once: one account a line, its key and two session
 * values separated by spaces. Each line is logged in as LoginForm logs in one account.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace net.zaltaro.common.ui
{
	public class MultiLoginForm : Form
	{
		private ILoginListener listener;
		private TextBox accountsBox = new TextBox { Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical };

		public MultiLoginForm()
		{
			Controls.Add(new Label { Text = "One account a line: key, session value 1, session value 2", Location = new Point(10, 10), AutoSize = true });
			accountsBox.SetBounds(10, 35, 400, 150);
			Controls.Add(accountsBox);
			Button button = new Button { Text = "Log in", Location = new Point(10, 195) };
			button.Click += delegate
			{
				foreach (string line in accountsBox.Lines)
				{
					string[] values = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					if (values.Length > 0)
					{
						LoginForm.login(listener, values[0], values.Length > 1 ? values[1] : "", values.Length > 2 ? values[2] : "");
					}
				}
				Close();
			};
			Controls.Add(button);
			Text = "Log in several";
			ClientSize = new Size(420, 230);
		}

		public void registerListener(ILoginListener listener)
		{
			this.listener = listener;
		}

		/// <summary>
		/// Registers one account as LoginForm.register does.
		/// </summary>
		public static void register(string key, string sessionId)
		{
			LoginForm.register(key, sessionId);
		}
	}
}
