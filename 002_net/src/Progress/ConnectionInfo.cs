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
		// For the attack-task window: the officer ids of its OfficerList1-3, and the AttackTaskInfo entries of its attack list (AttackTasks).
		public ArrayList OfficerIds1 = new ArrayList(), OfficerIds2 = new ArrayList(), OfficerIds3 = new ArrayList(), fmv = new ArrayList(), AttackTasks = new ArrayList();
		public Hashtable fpt = new Hashtable();

		/// <summary>
		/// Does nothing. Its only caller is MainForm's RunFrfAction, which nothing calls.
		/// </summary>
		public void frf()
		{
		}
	}
}
