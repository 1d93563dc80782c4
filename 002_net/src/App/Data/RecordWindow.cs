/*
 * A plain window titled with the account key, which the attack-task window's OpenRecordWindow
 * opens top-most and modeless.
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
