/*
 * Bundles the officials reply into five public fields of nested message types; the king and the
 * troop leader share the WorldBattleUserProto type.
 */
#pragma warning disable 1591

namespace net.zaltaro.game.logic.msg {
  #region Messages
  internal class GetOfficialsRespCmdProto : Message {
    #region Fields
    public WorldBattleTroopSimpleInfoProto troopSimpleInfo;
    
    public WorldBattleUserProto king;
    
    public OfficialsProto officials;
    
    public CityResourceProto cityResource;
    
    public WorldBattleUserProto troopLeader;

    #endregion
  }
  #endregion
}
