/*
 * Carries a city refresh as plain public fields, with no behavior of its own.
 */
namespace net.zaltaro.game.logic.msg {
    internal class WorldBattleRefreshCityCmdProto : Message {
        public WorldBattleTroopSimpleInfoProto troopSimpleInfo;

        /// <summary>
        /// A bare string id, unlike the summary objects beside it.
        /// </summary>
        public string troopLeaderId;

        public WorldBattleCountrySimpleInfoProto countrySimpleInfo;

        public WorldBattleCitySimpleInfoProto citySimpleInfo;
    }
}
