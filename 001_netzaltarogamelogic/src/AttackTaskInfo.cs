using System;

namespace net.zaltaro.game.logic
{
	[Serializable]
	public class AttackTaskInfo
	{
		public int myfficerId;

		public int toUserId;

		public int toUserCityId;

		public int myFootmanNum;

		public int myRidermanNum;

		public int myArchermanNum;

		public int mySpecialmanNum;

		public int startHour;

		public int endHour;
		
		public bool needchangeOfficer;
		
		/// <summary>
		/// Two tasks count as equal when they target the same user and city; the officer, troop
		/// counts, hours and flags are ignored, so Equals-based lookups match on the target alone.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is AttackTaskInfo) {
				AttackTaskInfo a = (AttackTaskInfo)obj;
				if (a.toUserId == this.toUserId && a.toUserCityId == this.toUserCityId) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// This starts true on every new instance, unlike the other fields, which start at zero or
		/// false.
		/// </summary>
		public bool needWithdraw = true;
	}
}
