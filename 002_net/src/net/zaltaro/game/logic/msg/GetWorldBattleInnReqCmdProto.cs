/*
 * Request message whose only field, cityId, names the city whose inn is asked for.
 */
using Jayrock.Json;
using Jayrock.Json.Conversion;
using net.zaltaro.game.model;

namespace net.zaltaro.game.logic.msg
{
	internal class GetWorldBattleInnReqCmdProto : Message
	{
		public int cityId;
	}
}
