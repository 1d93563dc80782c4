/*
 * Reports a city's mineral and wood stock as two plain integers.
 */
using FluorineFx.AMF3;

namespace net.zaltaro.game.logic.msg
{
    internal class CityResourceProto : Message
    {
        public int mineral;

        public int wood;
    }
}
