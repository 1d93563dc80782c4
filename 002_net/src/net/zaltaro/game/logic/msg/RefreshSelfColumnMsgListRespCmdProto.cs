/*
 * Returns the player's refreshed own message list as an untyped ArrayList.
 */
using FluorineFx.AMF3;
using System.Collections;

namespace net.zaltaro.game.logic.msg
{
    internal class RefreshSelfColumnMsgListRespCmdProto : Message
    {
        public ArrayList msgs;

        private WorldBattleMsgProto msgsDummy;
    }
}
