using GTA;
using GTA.Native;

namespace LanviTec.Heists
{
    /// <summary>
    /// Loads and removes the map parts (IPLs) and interior entity sets that the missions' places
    /// need but single player does not load. Requesting an IPL that is already active does nothing,
    /// so the Load methods may be called every tick.
    /// </summary>
    public class Interiors
    {
        // The aircraft carrier off the east coast, with its hangar and bridge interiors.
        private static readonly string[] AircraftIpls =
        {
            "hei_carrier",
            "hei_carrier_int1", "hei_carrier_int1_lod",
            "hei_carrier_int2", "hei_carrier_int2_lod",
            "hei_carrier_int3", "hei_carrier_int3_lod",
            "hei_carrier_int4", "hei_carrier_int4_lod",
            "hei_carrier_int5", "hei_carrier_int5_lod",
            "hei_carrier_int6", "hei_carrier_int6_lod",
            "hei_carrier_lodlights",
            "hei_carrier_slod",
        };

        // Ludendorff, North Yankton, as in the prologue.
        private static readonly string[] NorthYanktonIpls =
        {
            "plg_01", "prologue01", "prologue01_lod", "prologue01c", "prologue01c_lod",
            "prologue01d", "prologue01d_lod", "prologue01e", "prologue01e_lod",
            "prologue01f", "prologue01f_lod", "prologue01g", "prologue01h", "prologue01h_lod",
            "prologue01i", "prologue01i_lod", "prologue01j", "prologue01j_lod",
            "prologue01k", "prologue01k_lod", "prologue01z", "prologue01z_lod",
            "plg_02", "prologue02", "prologue02_lod",
            "plg_03", "prologue03", "prologue03_lod", "prologue03b", "prologue03b_lod",
            "prologue03_grv_dug", "prologue03_grv_dug_lod", "prologue_grv_torch",
            "plg_04", "prologue04", "prologue04_lod", "prologue04b", "prologue04b_lod", "prologue04_cover",
            "des_protree_end", "des_protree_start", "des_protree_start_lod",
            "plg_05", "prologue05", "prologue05_lod", "prologue05b", "prologue05b_lod",
            "plg_06", "prologue06", "prologue06_lod", "prologue06b", "prologue06b_lod",
            "prologue06_int", "prologue06_int_lod", "prologue06_pannel", "prologue06_pannel_lod",
            "prologue_m2_door", "prologue_m2_door_lod",
            "plg_occl_00", "prologue_occl",
            "plg_rd", "prologuerd", "prologuerdb", "prologuerd_lod",
            "prologue_distantlights", "prologue_lodlights",
        };

        // The base under Bahama Mamas is the vehicle warehouse: its upper floor (FinBahama waits on
        // this IPL) and the lower floor where the containers stand.
        private const string BunkerUpperIpl = "imp_impexp_interior_placement_interior_1_impexp_intwaremed_milo_";
        private const string BunkerLowerIpl = "imp_impexp_interior_placement_interior_3_impexp_int_02_milo_";
        private static readonly string[] BunkerUpperSets = { "basic_style_set", "car_floor_hatch" };

        // The agency in Rockford Hills: its exterior and the office's furniture.
        private const string AgencyIpl = "sf_fixeroffice_bh1_05";
        private static readonly string[] AgencySets = { "Entity_Set_Standard_Office" };

        public static void RequestIPL(string name)
        {
            Function.Call(Hash.REQUEST_IPL, name);
        }

        private static void RemoveIPL(string name)
        {
            Function.Call((Hash)0xEE6C5AD3ECE0A82D, name); // REMOVE_IPL
        }

        public static void LoadAircraft()
        {
            foreach (string ipl in AircraftIpls)
            {
                RequestIPL(ipl);
            }
        }

        public static void RemoveAircraft()
        {
            foreach (string ipl in AircraftIpls)
            {
                RemoveIPL(ipl);
            }
        }

        /// <summary>
        /// Also switches the minimap to the North Yankton map.
        /// </summary>
        public static void LoadNorthYankton()
        {
            foreach (string ipl in NorthYanktonIpls)
            {
                RequestIPL(ipl);
            }

            Function.Call((Hash)0x9133955F1A2DA957, true); // SET_MINIMAP_IN_PROLOGUE
        }

        public static void RemoveNorthYankton()
        {
            Function.Call((Hash)0x9133955F1A2DA957, false); // SET_MINIMAP_IN_PROLOGUE

            foreach (string ipl in NorthYanktonIpls)
            {
                RemoveIPL(ipl);
            }
        }

        public static void LoadBahamaBunker()
        {
            RequestIPL(BunkerUpperIpl);
            RequestIPL(BunkerLowerIpl);
            EnableEntitySets(994.5925f, -3002.594f, -39.64699f, BunkerUpperSets);
        }

        public static void RemoveBahamaBunker()
        {
            DisableEntitySets(994.5925f, -3002.594f, -39.64699f, BunkerUpperSets);
            RemoveIPL(BunkerLowerIpl);
            RemoveIPL(BunkerUpperIpl);
        }

        /// <summary>
        /// The agency stays loaded after the heist; nothing removes it.
        /// </summary>
        public static void RequestAgencyHeist()
        {
            RequestIPL(AgencyIpl);
            // The point where TheAgencyHeist puts the player inside the office.
            EnableEntitySets(-1030.545f, -433.2953f, 63.84742f, AgencySets);
        }

        /// <summary>
        /// Switches on the entity sets of the interior at that point, refreshing it only when a set
        /// was off, so that calling this every tick does not rebuild the interior each frame.
        /// </summary>
        private static void EnableEntitySets(float x, float y, float z, string[] sets)
        {
            int interior = Function.Call<int>(Hash.GET_INTERIOR_AT_COORDS, x, y, z);

            if (interior != 0)
            {
                bool changed = false;

                foreach (string set in sets)
                {
                    if (!Function.Call<bool>((Hash)0x35F7DD45E8C0A16D, interior, set)) // IS_INTERIOR_ENTITY_SET_ACTIVE
                    {
                        Function.Call(Hash.ENABLE_INTERIOR_PROP, interior, set);
                        changed = true;
                    }
                }

                if (changed)
                {
                    Function.Call(Hash.REFRESH_INTERIOR, interior);
                }
            }
        }

        private static void DisableEntitySets(float x, float y, float z, string[] sets)
        {
            int interior = Function.Call<int>(Hash.GET_INTERIOR_AT_COORDS, x, y, z);

            if (interior != 0)
            {
                foreach (string set in sets)
                {
                    Function.Call(Hash.DISABLE_INTERIOR_PROP, interior, set);
                }

                Function.Call(Hash.REFRESH_INTERIOR, interior);
            }
        }
    }
}
