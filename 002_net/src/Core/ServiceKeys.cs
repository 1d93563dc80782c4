using System.Collections;

namespace Core
{
	/// <summary>
	/// Per-account state tables, keyed by the account (server) key.
	/// </summary>
	public class ServiceKeys
	{
		// Account key -> its ConnectionInfo.
		public static Hashtable Connections = new Hashtable();
		public static Hashtable MemberLists = new Hashtable();
		public static Hashtable UserIds = new Hashtable();
		// The logged-in account keys, and per key its table of browser cookies (name -> value).
		public static ArrayList AccountKeys = new ArrayList();
		public static Hashtable Cookies = new Hashtable();
		// Account key -> ArrayList of its stored RequestContexts; index 0 is the account's own.
		public static Hashtable Contexts = new Hashtable();
		// Account key -> the last reply the game server sent for it.
		public static Hashtable Replies = new Hashtable();

		public static object GetContext(object key)
		{
			return GetContextAt(key, 0);
		}

		public static object GetContextAt(object key, int index)
		{
			ArrayList list = (ArrayList)Contexts[key];
			return list != null && index < list.Count ? list[index] : null;
		}
	}
}
