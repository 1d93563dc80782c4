/*
 * Response message whose public data is an untyped ArrayList, alongside a private
 * WorldBattleCountrySimpleInfoWrapProto field.
 */
using System.Collections;

namespace net.zaltaro.game.logic.msg
{
	internal class GetCountrysRespCmdProto : Message
	{
		private WorldBattleCountrySimpleInfoWrapProto countrysSimpleWrapInfoDummy;

		public ArrayList countrysSimpleWrapInfo;
	}
}
