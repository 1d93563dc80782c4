/*
 * Inn response message carrying a WorldBattleInnProto, an untyped ArrayList of records and a
 * single LodgeRecordProto field.
 */
using System.Collections;

namespace net.zaltaro.game.logic.msg
{
	internal class GetWorldBattleInnRespCmdProto : Message
	{
		public ArrayList record;

		public LodgeRecordProto recordDummy;

		public WorldBattleInnProto inn;
	}
}
