/*
 * Message holding three integers: a star skill id, a star point and a floating percentage.
 */
using FluorineFx;

namespace net.zaltaro.game.logic.msg
{
	internal class WorldBattleEquipStarSkillProto : Message
	{
		public int floatingPercentage;

		public int starSkillId;

		public int starPoint;
	}
}
