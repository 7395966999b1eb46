using System;
using GTA;
using GTA.Native;

namespace TrafficController
{
    /// <summary>
    /// Keeps the town's traffic away while switched on. The density natives only hold for the
    /// frame they are called in, so the tick applies them every frame until traffic is let back.
    /// </summary>
    public class Program : Script
    {
        private static bool NoTraffic = false;

        public Program()
        {
            Tick += Program_Tick;
        }

        /// <summary>
        /// true stops traffic (FleecaFin at the start of the job), false lets it back (its CleanUp).
        /// </summary>
        public static void ToggleTraffic(bool toggle)
        {
            NoTraffic = toggle;
        }

        private void Program_Tick(object sender, EventArgs e)
        {
            if (NoTraffic)
            {
                Function.Call(Hash.SET_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME, 0f);
                Function.Call(Hash.SET_RANDOM_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME, 0f);
                Function.Call(Hash.SET_PARKED_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME, 0f);
            }
        }
    }
}
