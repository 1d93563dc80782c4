/*
 * Message with one country's name, string id, level, member and online member counts, and its
 * WorldBattleFlag.
 */
namespace net.zaltaro.game.logic.msg
{
	internal class WorldBattleCountryProto : Message
	{
		public string countryName;

		public int level;

		public int memberNum;

		public string countryId;

		public int onlineMemberNum;

		public WorldBattleFlag flag;
	}
}
