/*
 * Carries one equipment's star-skill state: the current effect, a skill list, and remaining versus
 * total star points.
 */
using System.Collections;

namespace net.zaltaro.game.logic.msg
{
	internal class WorldBattleEquipStarInfoProto : Message
	{
		public int currentEffectPercentage;

		public int currentEffectIndex;

		public ArrayList starSkills;

		public int leftStarPoint;

		public int totalStarPoint;

		private WorldBattleEquipStarSkillProto starSkillsDummy;
	}
}
