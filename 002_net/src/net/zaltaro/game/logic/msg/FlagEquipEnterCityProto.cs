/*
 * Data classes for game messages, each deriving from Message and storing its values in public
 * fields. WorldBattleEquipProto nests a WorldBattleEquipTechnologyProto and a star-info object.
 * EnterCityRespCmdProto groups the defending country, troop leader, city resources, defending
 * troop and city-build data. Every class carries the same three static helpers: EnsureInitialized
 * calls Bootstrapper.EnsureStarted, and the other two return fixed booleans.
 */
using System.Collections;

namespace net.zaltaro.game.logic.msg
{
    /// <summary>
    /// Four integer parts of a world battle flag; no ranges are enforced here.
    /// </summary>
    internal class WorldBattleFlag : Message
    {
        public int ribbon;
        public int pole;
        public int logo;
        public int surface;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void EnsureInitialized(
                )
        {
            Bootstrapper.EnsureStarted();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysTrue(
                )
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysFalse(
                )
        {
            return false;
        }
    }

    /// <summary>
    /// Technology attached to a piece of equipment.
    /// </summary>
    internal class WorldBattleEquipTechnologyProto : Message
    {
        /// <summary>
        /// Untyped ArrayList, so callers must cast each element when they read it.
        /// </summary>
        public ArrayList pores;
        public int technologyId;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void EnsureInitialized(
                )
        {
            Bootstrapper.EnsureStarted();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysTrue(
                )
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysFalse(
                )
        {
            return false;
        }
    }

    /// <summary>
    /// One piece of equipment. It nests its technology and star info, which stay null until
    /// assigned.
    /// </summary>
    internal class WorldBattleEquipProto : Message
    {
        public int level;
        public int durability;
        public WorldBattleEquipTechnologyProto technology;
        /// <summary>
        /// Stored as long, unlike the int counters below it.
        /// </summary>
        public long mergeTimeRemaining;
        public int doubleMergeRemainTimes;
        public int advancedDoubleMergeRemainTimes;
        public int xmlId;
        /// <summary>
        /// Also stored as long; its unit is not fixed here.
        /// </summary>
        public long durabilityRevertAt;
        public WorldBattleEquipStarInfoProto starInfo;
        public int position;
        public int equipId;
        public int mergeCaiLiaoXmlId;
        public int effectLevel;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void EnsureInitialized(
                )
        {
            Bootstrapper.EnsureStarted();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysTrue(
                )
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysFalse(
                )
        {
            return false;
        }
    }

    /// <summary>
    /// Reply to entering a city. Each part is a separate object reference and may be null if it is
    /// not filled in.
    /// </summary>
    internal class EnterCityRespCmdProto : Message
    {
        public WorldBattleCountryProto defendCountry;
        public WorldBattleUserProto defendTroopLeader;
        public CityResourceProto cityResource;
        public WorldBattleTroopSimpleInfoProto defendTroop;
        public CityBuildCityProto cityBuildCity;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void EnsureInitialized(
                )
        {
            Bootstrapper.EnsureStarted();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysTrue(
                )
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysFalse(
                )
        {
            return false;
        }
    }
}
