using System.Collections;

namespace Core
{
	/// <summary>
	/// One account's state as the game server reports it.
	/// </summary>
	public class RequestContext
	{
		// Value of the second remoting header.
		public string SessionKey;
		public int ServerId, ObjectId, LoginTime, GuildId, OptionLevel, ExpireTime, Score, Rank, Level, UserId, Power, MaxPower, Coins, ResetTime, BonusValue;
		public int StageId, StageStep, StageProgress, StageState, TaskAValue, TaskBValue, TaskCValue, TaskDValue, Status;
		public string SessionName, Notice, GuildName;
		public bool IsEnabled, IsVerified, IsOptionOne, IsOptionTwo, IsOptionThree, TaskAActive, TaskBActive, TaskCActive, TaskDActive, IsDefault;
		public float Ratio;
		public object ActiveBatch, Leader, CurrentItem, Timer, FirstSlot, SecondSlot, ThirdSlot, FirstCost, SecondCost, ThirdCost;
		public ArrayList Entries = new ArrayList(), Achievements = new ArrayList(), OptionNames = new ArrayList(), Records = new ArrayList(), Items = new ArrayList();
		public ArrayList Mappings = new ArrayList(), BatchItems = new ArrayList(), Batches = new ArrayList(), PendingItems = new ArrayList(), PendingBatches = new ArrayList();
		public Hashtable Counters = new Hashtable();
		// Address parts of the account's game page, for the browser window.
		public string eza, ezb, ezc, ezd, eze, ezf;
		// Set through SetItemName, SetItemCount, SetItemIndex and SetItemRange while a reply is read.
		public string Name;
		public int ItemCount, ItemIndex;
		public int[] ItemRange;

		/// <summary>
		/// The text that names the account in lists: its player name.
		/// </summary>
		public string DisplayName()
		{
			return Name;
		}

		// Contexts with the same user id are the same member, so a member list holds each id once.
		public override bool Equals(object obj)
		{
			return obj is RequestContext && ((RequestContext)obj).UserId == UserId;
		}

		public override int GetHashCode()
		{
			return UserId;
		}
	}
}
