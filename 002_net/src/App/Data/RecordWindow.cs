/*
 * A window of the account that the attack-task window's OpenRecordWindow opens top-most and modeless,
 * constructed with the account key. Nothing in the tree shows its contents, so it is a plain
 * window titled with the account key.
 */
namespace App.Data
{
	public class RecordWindow : System.Windows.Forms.Form
	{
		public RecordWindow(string account)
		{
			Text = account;
		}
	}
}
