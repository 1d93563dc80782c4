/*
 * A reply message whose only payload is the refreshed player profile in userInfo.
 */
namespace net.zaltaro.game.logic.msg
{
	public class RefreshUserInfoRespCmdProto : Message
	{
		public WorldBattleUserProto userInfo;
	}
}
