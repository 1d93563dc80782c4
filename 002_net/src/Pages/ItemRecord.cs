/*
 * Callers read and write these public fields directly; the numbers start at zero and Name starts
 * null. The type shares its name with Core.ItemRecord, so code that imports both namespaces must
 * qualify which one it means.
 */
using System.Collections;

namespace Pages
{
	/// <summary>
	/// One officer (item) of an account.
	/// </summary>
	public class ItemRecord
	{
		public int Serial, Attack, Defense, Agility, Health, Level, Id, TypeId, Cost, Skill, Rank, CreatedTime, Star, Rarity, Grade, Limit;
		public int Slot1Id, Slot2Id, Slot3Id, Slot4Id, Slot1Level, Slot2Level, Slot3Level, Slot4Level, fss, ftn, RemainingSeconds;
		public double Experience, Power, Bonus;
		public string Name;
		public bool IsMaxed, IsLocked, IsBound, ftq;
		/// <summary>
		/// Tags is created with each record, so it is never null on a fresh instance and callers
		/// can add to it at once.
		/// </summary>
		public ArrayList Tags = new ArrayList();
	}
}
