/*
 * Spawns an RC Bandito vehicle and, on each Run call while Active is set, draws the DRONE_CAM
 * scaleform with an EMP meter, then advances a two-step state machine held in the static RCIndex.
 * Step 0 locks and recolours the vehicle, calls natives on it, disarms the player and seats them
 * as driver; step 1 keeps the player seated and blocks exiting. Active, RCIndex and EMP are
 * static, so all instances share them. Dispose resets this state and releases the vehicle and
 * scaleform.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;

namespace LosSantosHeists
{
    class RCBandito : Script
    {
        public RCBandito()
        {
            // Hooks the script's abort so Dispose runs when the script is stopped; only this
            // constructor subscribes.
            this.Aborted += RCBandito_Aborted;
        }

        public static bool Active = false;
        /// <summary>
        /// 0 runs one-time vehicle setup, 1 holds the player in the vehicle, and -1 (set by
        /// Dispose) matches no case, so Run skips the switch.
        /// </summary>
        public static int RCIndex = 0;
        /// <summary>
        /// Sent to the camera as the meter percentage; step 1 clamps negatives to 0.
        /// </summary>
        public static float EMP = 100;

        Scaleform Cam;

        public Vehicle handle;

        /// <summary>
        /// Setting the static Active here affects every instance, and the vehicle is spawned
        /// immediately.
        /// </summary>
        public RCBandito(Vector3 pos, float heading = 0f, bool active = true)
        {
            Active = active;
            handle = World.CreateVehicle (VehicleHash.RCBandito, pos, heading);
        }

        public void Run()
        {
            if (Active) 
            {
                // Created lazily on the first active Run and reused on later calls until Dispose.
                if (Cam == null)
                {
                    Cam = new Scaleform ("DRONE_CAM");
                }
                Cam.CallFunction ("SET_EMP_METER_IS_VISIBLE", true);
                Cam.CallFunction ("SET_EMP_PERCENTAGE", EMP);
                Cam.Render2D ();
            }    

            if (Active) 
            {
                switch (RCIndex) 
                {
                case 0:
                    // With no vehicle the state stays 0 and setup is retried on the next call.
                    if (handle != null)
                    {
                        handle.LockStatus = VehicleLockStatus.Locked;
                        handle.Mods.PrimaryColor = VehicleColor.MetallicCandyRed;
                        handle.Mods.SecondaryColor = VehicleColor.MetallicCandyRed;
                        Function.Call((Hash)0x1F2AA07F00B3217A, handle, 0);
                        Function.Call ((Hash)0x6AF0636DDEDCB6DD, handle, 9, 0, false);
                        Function.Call ((Hash)0x6AF0636DDEDCB6DD, handle, 41, 2, false);
                        Function.Call ((Hash)0x6AF0636DDEDCB6DD, handle, 8, 0, false);
                        Game.Player.Character.CanSwitchWeapons = false;
                        Game.Player.Character.Weapons.Select (WeaponHash.Unarmed);
                        Game.Player.Character.SetIntoVehicle (handle, VehicleSeat.Driver);
                        RCIndex = 1;
                    }
                    break;
                
                case 1:
                    // The exit control is disabled for this frame only, so it must be repeated on
                    // every Run.
                    Game.DisableControlThisFrame (GTA.Control.VehicleExit);

                    if (Game.Player.Character.IsInVehicle(handle) == false)
                    {
                        Game.Player.Character.SetIntoVehicle (handle, VehicleSeat.Driver);
                    }

                    // For example, an EMP of -5 becomes 0, though the meter drawn earlier in this
                    // call already received -5.
                    if (EMP < 0) 
                    {
                        EMP = 0;
                    }
                    break;
                }
            }
        }

        // Gracefully cleans up any objects if the mod is disabled while this script is active
        public void Dispose()
        {
            Active = false;
            // -1 matches no switch case, so any later Run does nothing even if Active is set
            // again.
            RCIndex = -1;
            Game.Player.Character.CanSwitchWeapons = true;

            if (handle != null)
            {
                handle.Delete ();
                // Nulling after delete lets a second Dispose skip the already-released objects.
                handle = null;
            }

            if (Cam != null) 
            {
                Cam.Dispose ();
                Cam = null;
            }
        }

        void RCBandito_Aborted(object sender, EventArgs e)
        {
            this.Dispose();
        }
    }
}
