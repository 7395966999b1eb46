/*
 * Static helpers for the heist script: one repaints a vehicle with a random primary color, the
 * others delete map blips attached to peds, either only dead ones or every ped in a list.
 */
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;

using static GTA.Native.Function;

namespace LosSantosHeists
{
    class FM_Mission_Controller
    {
        public static void RNG_SPRAY_CAR(Vehicle vehicle)
        {
            if (vehicle != null)
            {
                // The random integer is cast straight to VehicleColor, so each drawn number picks
                // a paint index directly.
                var Color = Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 161);
                vehicle.Mods.PrimaryColor = (VehicleColor)Color;
            }
        }


        public static void DELETE_DEAD_PED_BLIPS()
        {
            // Enumerating a ToList() snapshot keeps the loop valid even if the shared list changes
            // meanwhile.
            foreach (var ped in LosSantosHeists.pedlist.ToList())
            {
                if (ped != null)
                {
                    // Living peds keep their blips; only a dead ped's blip is removed.
                    if (!ped.IsAlive && ped.AttachedBlip != null)
                    {
                        ped.AttachedBlip.Delete();
                    }
                }
            }
        }


        public static void DELETE_DEAD_PED_BLIPS_FROM_LIST(List<Ped> peds)
        {
            foreach (var ped in peds.ToList())
            {
                if (ped != null)
                {
                    if (!ped.IsAlive && ped.AttachedBlip != null)
                    {
                        ped.AttachedBlip.Delete();
                    }
                }
            }
        }


        /// <summary>
        /// Unlike the dead-ped variant, this removes blips whether or not the ped is alive.
        /// </summary>
        public static void DELETE_PED_BLIPS_FROM_LIST(List<Ped> peds)
        {
            foreach (var ped in peds.ToList())
            {
                if (ped != null)
                {
                    if (ped.AttachedBlip != null)
                    {
                        ped.AttachedBlip.Delete();
                    }
                }
            }
        }
    }
}
