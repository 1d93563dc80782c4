/*
 * Holds an inn's level, its upgrade cost in minutes, mineral and wood, and the upgrade time left,
 * with no logic.
 */
namespace net.zaltaro.game.logic.msg
{
	internal class WorldBattleInnProto : Message
	{
		public int upLevelNeedMinutes;

		public int level;

		public int refreshContribute;

		public int upLevelNeedMineral;

		public int upLevelNeedWood;

		public int upLevelLeftTime;
	}
}
