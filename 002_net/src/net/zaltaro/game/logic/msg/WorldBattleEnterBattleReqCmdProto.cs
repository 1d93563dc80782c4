/*
 * Data-only request: a session token and user id, both plain strings.
 */
namespace net.zaltaro.game.logic.msg
{
    public class WorldBattleEnterBattleReqCmdProto : Message
	{
		public string token;
		public string userIdStr;
	}
}
