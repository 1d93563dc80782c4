/*
 * Carries one world-battle player's data as public fields of a Message subclass, covering
 * identity, country, rank, contribution, star-equip values and timers; it has no methods, so
 * nothing checks these values or keeps them consistent.
 */
namespace net.zaltaro.game.logic.msg
{
	public class WorldBattleUserProto : Message
	{
		public bool mustWaitUntilTimeOut;

		public int level;

		public int refreshInnNum;

		public int dispatchOfficerNum;

		public string name;

		public string worldBattleCountry;

		public int contribution;

		public int countryId;

		public int convenePower;

		/// <summary>
		/// This value and starEquipPowerRecoverLeftTime are separate longs, and no code here
		/// derives one from the other.
		/// </summary>
		public long starEquipPowerRecoverAt;

		public int nextUpLevelLeftTime;

		public string id;

		public int starEquipProbability;

		public int title;

		public int starEquipPower;

		public long starEquipPowerRecoverLeftTime;

		public string image;

		public string platformId;

		public long refreshRecordLeftTime;

		public long starEquipProbabilityChangeAt;
	}
}
