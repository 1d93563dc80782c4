/*
 * The element classes of two repeated message fields. Each holds only what its name ties to the
 * other messages: the wrap holds one WorldBattleCountrySimpleInfoProto, and a lodge record holds
 * the id that RecruitOfficerReqCmdProto sends back as lodgeRecordId.
 */
namespace net.zaltaro.game.logic.msg
{
    internal class WorldBattleCountrySimpleInfoWrapProto : Message
    {
        public WorldBattleCountrySimpleInfoProto countrySimpleInfo;
    }

    internal class LodgeRecordProto : Message
    {
        public int lodgeRecordId;
    }
}
