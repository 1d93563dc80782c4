/*
 * Asks the server to recruit the officer for one lodge record into a city.
 */
using FluorineFx.AMF3;

namespace net.zaltaro.game.logic.msg
{
    internal class RecruitOfficerReqCmdProto : Message
    {
        public int lodgeRecordId;

        public int cityId;
    }
}
