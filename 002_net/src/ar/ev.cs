/*
 * A window of the account that the attack-task window's ExportRecord opens top-most and modeless,
 * constructed with the account key. Nothing in the tree shows its contents, so it is a plain
 * window titled with the account key.
 */
namespace ar
{
	public class ev : System.Windows.Forms.Form
	{
		public ev(string account)
		{
			Text = account;
		}
	}
}
