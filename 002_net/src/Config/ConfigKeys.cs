using System.Collections;

namespace Config
{
	/// <summary>
	/// Per-account configuration tables, keyed by the account key.
	/// </summary>
	public class ConfigKeys
	{
		// Accounts that take the alternate endpoint and PrimaryHeaders; the others use SecondaryHeaders.
		public static ArrayList DefaultCode = new ArrayList();
		public static Hashtable PrimaryHeaders = new Hashtable();
		public static Hashtable SecondaryHeaders = new Hashtable();
		// Accounts whose endpoint gets the first, second and third text rewrite.
		public static ArrayList RewriteCodesA = new ArrayList();
		public static ArrayList RewriteCodesB = new ArrayList();
		public static ArrayList RewriteCodesC = new ArrayList();
		// Account key -> value of the first remoting header.
		public static Hashtable SessionId = new Hashtable();
		// Account key -> token taken from the last reply that carried one.
		public static Hashtable ResponseTokens = new Hashtable();
		public static int MainEntryId;

		/// <summary>
		/// Does nothing. Its only caller is MainForm's RunDuhAction, which nothing calls.
		/// </summary>
		public static void duh()
		{
		}
	}
}
