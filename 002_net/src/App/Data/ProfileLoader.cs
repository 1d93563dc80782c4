/*
 * The officer picker of the attack-task window. The window constructs it with the account key (and
 * false) and hands it to PickOfficerId, which shows it modally and returns OfficerId; the window
 * then reads NonePicked and stops when it is set. It lists the account's officers (the Items of
 * its stored RequestContext), OK keeps the id of the selected one, and NonePicked stays set when
 * the dialog closes with none picked (Cancel, the close box, or OK with no row selected).
 */
using System.Windows.Forms;

namespace App.Data
{
	public class ProfileLoader : Form
	{
		public bool NonePicked = true;
		public int OfficerId;
		internal ListView Officers = new ListView();
		internal Button Ok = new Button(), Cancel = new Button();

		// Every caller passes false for flag, which is not used.
		public ProfileLoader(string account, bool flag)
		{
			Text = account;
			Officers.View = View.Details;
			Officers.FullRowSelect = true;
			Officers.MultiSelect = false;
			Officers.Dock = DockStyle.Fill;
			Officers.Columns.Add("Officer", 140);
			Officers.Columns.Add("Id");
			Officers.Columns.Add("Level");
			foreach (Pages.ItemRecord item in ((Core.RequestContext)App.MainForm.GetStoredContext(account)).Items)
			{
				Officers.Items.Add(new ListViewItem(new string[] { item.Name, item.Id.ToString(), item.Level.ToString() })).Tag = item.Id;
			}
			Ok.Text = "OK";
			Cancel.Text = "Cancel";
			Ok.Dock = Cancel.Dock = DockStyle.Bottom;
			Ok.Click += Pick;
			Cancel.Click += (s, e) => Close();
			AcceptButton = Ok;
			CancelButton = Cancel;
			Controls.Add(Officers);
			Controls.Add(Ok);
			Controls.Add(Cancel);
		}

		private void Pick(object sender, System.EventArgs e)
		{
			if (Officers.SelectedItems.Count > 0)
			{
				OfficerId = (int)Officers.SelectedItems[0].Tag;
				NonePicked = false;
			}
			Close();
		}
	}
}
