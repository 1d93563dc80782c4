/*
 * Holds one country's name, id, level, city and member counts, member cap and flag for the world
 * battle.
 */
using FluorineFx.AMF3;

namespace net.zaltaro.game.logic.msg
{
    internal class WorldBattleCountrySimpleInfoProto : Message
    {
        public string countryName;

        public int level;

        public int cityNum;

        public int memberNum;

        public int maxMemberNum;

        public string countryId;

        public WorldBattleFlag flag;
    }
}
