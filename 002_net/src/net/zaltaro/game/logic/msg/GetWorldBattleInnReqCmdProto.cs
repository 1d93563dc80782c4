/*
 * Request message whose only field, cityId, names the city whose inn is asked for.
 */
namespace net.zaltaro.game.logic.msg
{
	internal class GetWorldBattleInnReqCmdProto : Message
	{
		public int cityId;
	}
}
