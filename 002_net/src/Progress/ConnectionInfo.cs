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
		/// Does nothing. Its only caller is MainForm's RunFrfAction, which nothing calls.
		/// </summary>
		public void frf()
		{
		}
	}
}
