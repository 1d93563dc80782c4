/*
 * Carries a city's id, state code and WorldBattleFlag as plain public fields.
 */
#pragma warning disable 1591

namespace net.zaltaro.game.logic.msg {
  #region Messages
  internal class WorldBattleCitySimpleInfoProto : Message {
    #region Fields
    public int state;
    
    public int cityId;

    public WorldBattleFlag flag;

    #endregion
  }
  #endregion
}
