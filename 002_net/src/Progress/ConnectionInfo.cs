using System.Collections;

namespace Progress
{
	/// <summary>
	/// One logged-in account's progress and the id lists its windows keep.
	/// </summary>
	public class ConnectionInfo
	{
		public int Current, Total;
		public bool flx;
		// Officer id lists of the attack-task window, and its AttackTaskInfo entries (fkh).
		public ArrayList fpw = new ArrayList(), fpy = new ArrayList(), fqf = new ArrayList(), fmv = new ArrayList(), fkh = new ArrayList();
		public Hashtable fpt = new Hashtable();

		/// <summary>
		/// Nothing in the project says what this does: its only caller is MainForm's RunFrfAction,
		/// which nothing calls and whose use implies no effect, so it does nothing.
		/// </summary>
		public void frf()
		{
		}
	}
}
