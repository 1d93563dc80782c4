/*
 * Declares three Message subclasses that only hold public fields for a battle report, an
 * official's upgrade costs and an equipment list, with no logic.
 */
using System.Collections;

namespace net.zaltaro.game.logic.msg
{
	internal class WorldBattleMsgProto : Message
	{
		public string fightId;
		public int columnType;
		public string countryId;
		/// <summary>
		/// ArrayList is untyped, so readers must cast each element themselves.
		/// </summary>
		public ArrayList msgs;
		public int msgType;
		public string timeStr;
		public int movieNum;
	}

	internal class OfficialsProto : Message
	{
		public int upLevelNeedMinutes;
		public int level;
		public int upLevelNeedMineral;
		public int upLevelNeedWood;
		public int upLevelLeftTime;
	}

	internal class GetEquipsRespCmdProto : Message
	{
		/// <summary>
		/// Also an untyped ArrayList; element types are not enforced.
		/// </summary>
		public ArrayList equips;
		private WorldBattleEquipProto equipsDummy;
	}
}
