/*
 * Holds shared crowd and traffic density settings and a base mission lifecycle. Each static method
 * passes its matching static multiplier to the game native of the same name, which applies only to
 * the current frame, so the call must repeat every tick for the value to hold. Instance flags
 * track mission state, and subclasses override the three empty virtual methods.
 */
using GTA;
using GTA.Math;
using GTA.UI;
using LosSantosHeists;
using GTA.Native;
using System.Windows.Forms;

namespace LosSantosHeists
{
    public class Mission
    {
        // Define static fields for multipliers
        public static int PlayerMaxWantedLevel = 5; // Max wanted level limit
        /// <summary>
        /// Shared by every mission because it is static; 1.0 keeps the game's normal density, lower
        /// values thin the crowd.
        /// </summary>
        public static float PED_DENSITY_MULTIPLIER_THIS_FRAME = 1.0f;
        public static float VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME = 1.0f;
        public static float RANDOM_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME = 1.0f;
        public static float PARKED_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME = 1.0f;
        public static float AMBIENT_VEHICLE_RANGE_MULTIPLIER_THIS_FRAME = 1.0f;

        public static void SET_PED_DENSITY_MULTIPLIER_THIS_FRAME()
        {
            Function.Call(Hash.SET_PED_DENSITY_MULTIPLIER_THIS_FRAME, PED_DENSITY_MULTIPLIER_THIS_FRAME);
        }

        public static void SET_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME()
        {
            Function.Call(Hash.SET_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME, VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME);
        }

        public static void SET_RANDOM_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME()
        {
            Function.Call(Hash.SET_RANDOM_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME, RANDOM_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME);
        }

        public static void SET_PARKED_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME()
        {
            Function.Call(Hash.SET_PARKED_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME, PARKED_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME);
        }

        public static void SET_AMBIENT_VEHICLE_RANGE_MULTIPLIER_THIS_FRAME()
        {
            Function.Call(Hash.SET_AMBIENT_VEHICLE_RANGE_MULTIPLIER_THIS_FRAME, AMBIENT_VEHICLE_RANGE_MULTIPLIER_THIS_FRAME);
        }

        /// <summary>
        /// Both flags start false, so an unfinished mission reads as neither complete nor failed.
        /// </summary>
        public bool Complete = false;
        public bool Failed = false;
        public bool MissionActive = false;

        public virtual void StartMission()
        {
        }

        public virtual void UpdateMission()
        {
        }

        /// <summary>
        /// The flag lets one override handle both success and failure endings.
        /// </summary>
        public virtual void EndMission(bool complete)
        {
        }

    }
}
