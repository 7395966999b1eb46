/*
 * Runs a heist preparation mission as a per-tick state machine: the player takes a dinghy to an
 * aircraft carrier, climbs past patrolling guards, hacks a laptop to disable the air defences,
 * covers a Cargobob that magnet-lifts a randomly picked getaway vehicle to a drop-off point, then
 * drives that vehicle to an apartment for cash and RP. onTick runs every frame and drives two
 * independent switches, a voice-line sequencer keyed by VoicelinesIndex and the mission stages
 * keyed by MissionProgress. Stages pass work to each other only through static fields, so every
 * spawned entity, blip, index and flag is shared static state. Each active stage calls
 * Mission_Controller for the per-frame checks, and a failure goes through Fail_Control into the
 * CleanUp stage. The same CleanUp method runs on success, on failure and when the script is
 * aborted.
 */
using LanviTec.Heists;
using GTA;
using GTA.Math;
using GTA.Native;
using LanviTec.Scaleforms;
using System;
using System.Windows.Forms;
using UI = GTA.UI;
using System.Drawing;
using System.Xml.Serialization;
using NAudio.Wave;
using static LosSantosHeists.LosSantosHeists;
using static LanviTec.Scaleforms.TalmeraScaleforms;

namespace LosSantosHeists
{
    /// <summary>
    /// Registered as a script so its constructor can hook the per-frame Tick and the Aborted event;
    /// almost all of its state is static, so other code can read or set it, and it survives between
    /// runs until CleanUp resets it.
    /// </summary>
    class Prep1Bahama : Script
    {
        /// <summary>
        /// TriggerPrep1 is polled in the NotOnPrep1 stage and starts the mission when it equals 1.
        /// CleanUp puts it back to 0, so the trigger has to be set again for each run.
        /// </summary>
        public static int TriggerPrep1 = 0, Shard = -1, MissionStartswitch1 = 0, missionpassedscreen = -1;
        /// <summary>
        /// PCHackAnim steps HackPC through its laptop animation, VoicelinesIndex steps the
        /// voice-line sequencer, and FailControlIndex steps Fail_Control. VL_Timer and
        /// MissionEndTimer hold Game.GameTime deadlines. GetawayRNG is the random getaway index
        /// that is saved to the settings when the prep is passed. CleanUp sets every one of these
        /// back to its starting value.
        /// </summary>
        public static int GetawayRNG, randomspray, JobCash, JobRP, MissionEndTimer = 0, check2, check = 0, check3 = 0, AircraftHackIndex = -1, PhoneCallCut = -1, FailControlIndex = 0, VoicelinesIndex = -1, VL_Timer = 0, sceneanim, PCHackAnim = 0, iLocal_0 = 0;
        /// <summary>
        /// Display name of the spawned getaway, chosen next to GetawayRNG. It is used in the
        /// failure, subtitle and notification texts.
        /// </summary>
        public static string GetawayString;
        /// <summary>
        /// GUARDS_ALERTED keeps OnAlert's alarm from firing more than once per run. The
        /// scaleformshowing field declared here belongs to this class and is separate from
        /// TalmeraScaleforms.scaleformshowing, which the PassedPrep1 stage reads.
        /// </summary>
        public static bool Prep1Active = false, ShardActive = false, HardMode = false, scaleformshowing = false, TRIP_SKIPPED = false, GUARDS_ALERTED = false;
        /// <summary>
        /// One player per voice-line file, each created by the sequencer in onTick only when its
        /// line starts. Until then a field can be null, so only the sequencer case that created a
        /// player polls it.
        /// </summary>
        public static SoundPlayer PHONE_CALL, GO_AIRCRAFT1, GO_AIRCRAFT2, GO_AIRCRAFT3, AT_AIRCRAFT1, AT_AIRCRAFT2, AIRCRAFT_CAR_C, AIRCRAFT_DELIVER;
        /// <summary>
        /// The eighteen carrier guards are created together in the GoToTop stage. OnAlert calls
        /// each of them every frame from then on, so none may be null while OnAlert runs.
        /// </summary>
        public static SneakyPed Guard1, Guard2, Guard3, Guard4, Guard5, Guard6, Guard7, Guard8, Guard9, Guard10, Guard11, Guard12, Guard13, Guard14, Guard15, Guard16, Guard17, Guard18;
        /// <summary>
        /// The lights and cameras are set dressing placed beside the getaway on the deck. Laptop is
        /// the hack target built in GoToMain, and NoLaptop holds each existing laptop prop found
        /// there just before it is deleted.
        /// </summary>
        public static Prop TVCam1, TVCam2, Light1, Light2, Light3, Light4, Laptop, NoLaptop, USB;
        public static Vehicle Getaway, Dingy, Cargobob, Bombushka;
        public static Ped Pilot;
        public static Blip HackPCBlip, BuyerBlip, DingyBlip, AircraftBlip, AircraftRedBlip, GoToTopBlip, GoToMainBlip, GetawayBlip, ApartmentBlip;
        /// <summary>
        /// An instance field, unlike its neighbours. It is only created and read across the
        /// NotOnPrep1 and Prep1Start stages and is set to null once its shard finishes.
        /// </summary>
        Midsized_Shard PrepStartShard;
        /// <summary>
        /// FailShard stays set from the moment a failure is detected until Fail_Control sees it
        /// finish and switches to the CleanUp stage.
        /// </summary>
        public static Midsized_Shard air_WarningShard, FailShard;
        /// <summary>
        /// Set to 1.1 by AirDefences when an explosion hits a flying player over the carrier, and
        /// reset to 0 by CleanUp.
        /// </summary>
        public static float AlertGuards = 0f;
        /// <summary>
        /// Point 7 m below the Cargobob, used to test whether the magnet is close enough to grab
        /// the getaway.
        /// </summary>
        public static Vector3 iParam_0;

        /// <summary>
        /// The order of these members matters. Fail_Control and Mission_Controller compare
        /// MissionProgress with &lt; and &gt;, so inserting or reordering members changes which
        /// checks run in which stages.
        /// </summary>
        public enum MissionCase
        {
            /// <summary>
            /// Idle state. It is the enum's first member, so a fresh MissionProgress field starts
            /// here.
            /// </summary>
            NotOnPrep1,
            Prep1Start,
            GoToDingy,
            GoToAircraft,
            GoToTop,
            GoToMain,
            HackPC,
            ProtectCargobob,
            Drop,
            Deliver,
            Done,
            /// <summary>
            /// Waits out MissionEndTimer after the fade before the passed screen is shown.
            /// </summary>
            Wait,
            PassedPrep1,
            /// <summary>
            /// Failure path. It fades, teleports the player, resets everything and returns to
            /// NotOnPrep1.
            /// </summary>
            CleanUp
        }

        /// <summary>
        /// Current stage of the mission. The field is never reset by CleanUp itself; every caller
        /// sets it to NotOnPrep1 afterwards.
        /// </summary>
        public static MissionCase MissionProgress;

        /// <summary>
        /// Called every frame in the ProtectCargobob stage. Each call re-tasks the pilot toward the
        /// getaway's current position, so the helicopter tracks the car even if it moves. Pilot,
        /// Cargobob and Getaway must all exist.
        /// </summary>
        public void FollowGetaway()
        {
            Pilot.Task.StartHeliMission(Cargobob, new Vector3(Getaway.Position.X, Getaway.Position.Y, Getaway.Position.Z), VehicleMissionType.GoTo, 20.0f, 0.0f, 20, 20);
        }

        /// <summary>
        /// Called every frame in the Drop stage to keep the pilot heading for the fixed drop-off
        /// point. The Drop stage releases the car once the Cargobob is within 100 m of that point.
        /// </summary>
        public void DeliverGetaway()
        {
            Pilot.Task.StartHeliMission(Cargobob, new Vector3(1260.207f, -3324.193f, 5.135286f), VehicleMissionType.GoTo, 200.0f, 0.0f, 40, 40);
        }

        /// <summary>
        /// Called each frame through Mission_Controller. It draws the minimap as the carrier's
        /// interior layout centred on the carrier, and within 300 m of the deck point it also zooms
        /// the radar to 0.5. These radar natives act on one frame only, which is why they must be
        /// repeated every tick.
        /// </summary>
        public static void AircraftMinimap()
        {
            Function.Call(Hash.SET_RADAR_AS_INTERIOR_THIS_FRAME, Function.Call<int>(Hash.GET_HASH_KEY, "V_FakeHeistAC"), 3050f, -4650f, 0, 0);
            Function.Call(Hash.SET_RADAR_AS_EXTERIOR_THIS_FRAME);
            if (Game.Player.Character.Position.DistanceTo(new Vector3(3084.730f, -4770.709f, 15.261670f)) < 300.0f)
            {
                Function.Call(Hash.SET_RADAR_ZOOM_PRECISE, 0.5f);
            }
        }

        /// <summary>
        /// Tick drives the whole mission. Aborted runs CleanUp, so entities spawned by an
        /// unfinished run are removed when the script is stopped.
        /// </summary>
        public Prep1Bahama()
        {
            Tick += onTick;
            Aborted += OnShutdown;
        }

        /// <summary>
        /// Runs only before the HackPC stage, while the air defences are still up. Entering any
        /// flying vehicle shows a one-time warning shard, guarded by check, which CleanUp resets.
        /// It also shows a red 300 m radius blip around the carrier while the player is airborne
        /// and hides it on foot.
        /// </summary>
        public static void AirDefences()
        {
            // check goes to 1 after the first warning, so later flights in the same run show the
            // blip but no new shard.
            if ((Function.Call<bool>(Hash.IS_PED_IN_FLYING_VEHICLE, Game.Player.Character) && check == 0))
            {
                air_WarningShard = new Midsized_Shard();
                air_WarningShard.Shard_In("WARNING", "Flying over the carrier while Air Defences are active isn't a good idea", 2, 0.3f, 1);
                check = 1;
            }
            if (Function.Call<bool>(Hash.IS_PED_IN_FLYING_VEHICLE, Game.Player.Character))
            {
                if (AircraftRedBlip == null)
                {
                    // Created lazily the first time the player is airborne, then only its alpha is
                    // toggled: 100 while flying, 0 otherwise, so the blip is never recreated in
                    // the same run.
                    AircraftRedBlip = Function.Call<Blip>(Hash.ADD_BLIP_FOR_RADIUS, 3050f, -4650f, 15f, 300f);
                    AircraftRedBlip.Color = BlipColor.Red;
                }
                if (AircraftRedBlip != null)
                {
                    if (AircraftRedBlip.Alpha != 100)
                    {
                        AircraftRedBlip.Alpha = 100;
                    }
                }
            }
            if (!Function.Call<bool>(Hash.IS_PED_IN_FLYING_VEHICLE, Game.Player.Character))
            {
                if (AircraftRedBlip != null)
                {
                    if (AircraftRedBlip.Alpha != 0)
                    {
                        AircraftRedBlip.Alpha = 0;
                    }
                }
            }
            // Inside 300 m of the carrier centre, every frame spent in a flying vehicle spawns
            // another explosion on the player, so flying in is punished until the hack is done.
            if (Game.Player.Character.Position.DistanceTo(new Vector3(3050f, -4650f, 15f)) < 300.0f)
            {
                if (Function.Call<bool>(Hash.IS_PED_IN_FLYING_VEHICLE, Game.Player.Character))
                {
                    World.AddExplosion(new Vector3(Game.Player.Character.Position.X, Game.Player.Character.Position.Y, Game.Player.Character.Position.Z), ExplosionType.ShipDestroy, 50f, 5.0f, Game.Player.Character, true, false);
                    AlertGuards = 1.1f;
                }
            }
        }

        /// <summary>
        /// Runs every frame from the GoToTop stage on, which is after all eighteen guards are
        /// created. Each CheckPed call can set the shared static SneakyPed.Alerted flag. The alarm,
        /// music cue and help text then fire once, because GUARDS_ALERTED latches until CleanUp
        /// clears both flags.
        /// </summary>
        public void OnAlert()
        {
            Guard1.CheckPed();
            Guard2.CheckPed();
            Guard3.CheckPed();
            Guard4.CheckPed();
            Guard5.CheckPed();
            Guard6.CheckPed();
            Guard7.CheckPed();
            Guard8.CheckPed();
            Guard9.CheckPed();
            Guard10.CheckPed();
            Guard11.CheckPed();
            Guard12.CheckPed();
            Guard13.CheckPed();
            Guard14.CheckPed();
            Guard15.CheckPed();
            Guard16.CheckPed();
            Guard17.CheckPed();
            Guard18.CheckPed();

            if (SneakyPed.Alerted && !GUARDS_ALERTED)
            {
                UI.Screen.ShowHelpText(Game.Player.Name + " has alerted the guards", 15000, true, false);
                // Turns on the carrier alarm ambient zone persistently. CleanUp turns the same
                // zone off, so the alarm keeps playing until the run ends either way.
                Function.Call<int>(Hash.SET_AMBIENT_ZONE_STATE_PERSISTENT, "az_dlc_hei_aircraft_carrier_alarm", true, true);
                Function.Call(Hash.TRIGGER_MUSIC_EVENT, "BTL_GUNFIGHT");
                Script.Wait(50);
                GUARDS_ALERTED = true;
            }
        }

        /// <summary>
        /// Two-step failure check called each frame by Mission_Controller. Step 0 watches the
        /// vehicles that matter in the current stage and, when one is destroyed, shows a failure
        /// shard and moves to step 1. Step 1 waits for that shard to finish and then switches the
        /// mission to the CleanUp stage.
        /// </summary>
        public static void Fail_Control()
        {
            switch (FailControlIndex)
            {
                case 0:
                    // The getaway matters in every stage that calls this. A destroyed getaway
                    // fails the run from Prep1Start onward.
                    if (Getaway != null)
                    {
                        if (Getaway.IsConsideredDestroyed)
                        {
                            FailShard = new Midsized_Shard();
                            FailShard.Shard_In("PREP FAILED", "The " + GetawayString + " was destroyed", 2, 0.3f, 1);
                            FailControlIndex = 1;
                        }
                    }

                    // The dinghy only matters before GoToMain, once the player is on board the
                    // carrier. Losing it later does not fail the run.
                    if (MissionProgress < MissionCase.GoToMain)
                    {
                        if (Dingy != null)
                        {
                            if (Dingy.IsConsideredDestroyed)
                            {
                                FailShard = new Midsized_Shard();
                                FailShard.Shard_In("PREP FAILED", "The Dingy was destroyed", 2, 0.3f, 1);
                                FailControlIndex = 1;
                            }
                        }
                    }

                    // The Cargobob only exists from ProtectCargobob onward, which is every stage
                    // after HackPC. It is also null again once the Deliver stage deletes it, so
                    // the null check ends this test then.
                    if (MissionProgress > MissionCase.HackPC)
                    {
                        if (Cargobob != null)
                        {
                            if (Cargobob.IsConsideredDestroyed)
                            {
                                FailShard = new Midsized_Shard();
                                FailShard.Shard_In("PREP FAILED", "The Cargobob was destroyed", 2, 0.3f, 1);
                                FailControlIndex = 1;
                            }
                        }
                    }
                    break;

                case 1:
                    // FailShard was set in step 0 of an earlier frame, so it is not null here.
                    // FailControlIndex goes back to 0 so the next run starts with a fresh check.
                    if (FailShard.IS_SHARD_COMPLETE())
                    {
                        MissionProgress = MissionCase.CleanUp;
                        FailControlIndex = 0;
                    }
                    break;
            }
        }

        /// <summary>
        /// Per-frame checks shared by the active stages, from GoToDingy to Deliver, each of which
        /// calls this once per tick. Air defences apply only before HackPC and guard checks only
        /// after GoToAircraft. The minimap and the failure check run in every calling stage.
        /// </summary>
        public void Mission_Controller()
        {
            Function.Call(unchecked((Hash)(-5085970351465261185L)), 0.1f);
            AircraftMinimap();
            if (MissionProgress < MissionCase.HackPC)
            {
                AirDefences();
            }
            if (MissionProgress > MissionCase.GoToAircraft)
            {
                OnAlert();
            }
            Fail_Control();
        }

        /// <summary>
        /// Returns all static state to its starting values and deletes every spawned prop, vehicle,
        /// blip, pilot and guard. Each deletion is null-checked and then nulled, so it only skips
        /// entities that were never spawned or were already removed. It can therefore be called
        /// after any stage, on success, on failure or on abort. MissionProgress is left for the
        /// caller to set.
        /// </summary>
        public static void CleanUp()
        {
            iLocal_0 = 0;
            TRIP_SKIPPED = false;
            SneakyPed.Alerted = false;
            TriggerPrep1 = 0;
            Shard = -1;
            MissionStartswitch1 = 0;
            missionpassedscreen = -1;
            GetawayRNG = 0;
            randomspray = 0;
            JobCash = 0;
            JobRP = 0;
            MissionEndTimer = 0;
            check = 0;
            check2 = 0;
            check3 = 0;
            AircraftHackIndex = -1;
            PhoneCallCut = -1;
            FailControlIndex = 0;
            VoicelinesIndex = -1;
            VL_Timer = 0;
            sceneanim = 0;
            PCHackAnim = 0;
            AlertGuards = 0f;
            GUARDS_ALERTED = false;
            Prep1Active = false;
            ShardActive = false;
            HardMode = false;
            scaleformshowing = false;
            // Stops any voice line still playing before the player fields are cleared, so no sound
            // outlives the run.
            SoundPlayer.CleanUp();
            PHONE_CALL = null;
            GO_AIRCRAFT1 = null;
            GO_AIRCRAFT2 = null;
            GO_AIRCRAFT3 = null;
            AT_AIRCRAFT1 = null;
            AT_AIRCRAFT2 = null;
            AIRCRAFT_CAR_C = null;
            AIRCRAFT_DELIVER = null;
            Function.Call<int>(Hash.SET_AMBIENT_ZONE_STATE_PERSISTENT, "az_dlc_hei_aircraft_carrier_alarm", false, false);
            Score.STOP_GTAO_SCORE();
            Function.Call(unchecked((Hash)(-6170209823631145799L)), 5);
            // Unloads the carrier interior that the Prep1Start stage loaded.
            Interiors.RemoveAircraft();
            if (USB != null)
            {
                USB.Delete();
                USB = null;
            }
            if (Light1 != null)
            {
                Light1.Delete();
                Light1 = null;
            }
            if (Light2 != null)
            {
                Light2.Delete();
                Light2 = null;
            }
            if (Light3 != null)
            {
                Light3.Delete();
                Light3 = null;
            }
            if (Light4 != null)
            {
                Light4.Delete();
                Light4 = null;
            }
            if (TVCam1 != null)
            {
                TVCam1.Delete();
                TVCam1 = null;
            }
            if (TVCam2 != null)
            {
                TVCam2.Delete();
                TVCam2 = null;
            }
            if (Dingy != null)
            {
                Dingy.Delete();
                Dingy = null;
            }
            if (Bombushka != null)
            {
                Bombushka.Delete();
                Bombushka = null;
            }
            if (Getaway != null)
            {
                Getaway.Delete();
                Getaway = null;
            }
            if (Cargobob != null)
            {
                Cargobob.Delete();
                Cargobob = null;
            }
            if (DingyBlip != null)
            {
                DingyBlip.Delete();
                DingyBlip = null;
            }
            if (AircraftBlip != null)
            {
                AircraftBlip.Delete();
                AircraftBlip = null;
            }
            if (AircraftRedBlip != null)
            {
                AircraftRedBlip.Delete();
                AircraftRedBlip = null;
            }
            if (GoToTopBlip != null)
            {
                GoToTopBlip.Delete();
                GoToTopBlip = null;
            }
            if (GoToMainBlip != null)
            {
                GoToMainBlip.Delete();
                GoToMainBlip = null;
            }
            if (HackPCBlip != null)
            {
                HackPCBlip.Delete();
                HackPCBlip = null;
            }
            if (BuyerBlip != null)
            {
                BuyerBlip.Delete();
                BuyerBlip = null;
            }
            if (GetawayBlip != null)
            {
                GetawayBlip.Delete();
                GetawayBlip = null;
            }
            if (ApartmentBlip != null)
            {
                ApartmentBlip.Delete();
                ApartmentBlip = null;
            }
            if (Pilot != null)
            {
                Pilot.Delete();
                Pilot = null;
            }
            if (Guard1 != null)
            {
                Guard1.Delete();
                Guard1 = null;
            }
            if (Guard2 != null)
            {
                Guard2.Delete();
                Guard2 = null;
            }
            if (Guard3 != null)
            {
                Guard3.Delete();
                Guard3 = null;
            }
            if (Guard4 != null)
            {
                Guard4.Delete();
                Guard4 = null;
            }
            if (Guard5 != null)
            {
                Guard5.Delete();
                Guard5 = null;
            }
            if (Guard6 != null)
            {
                Guard6.Delete();
                Guard6 = null;
            }
            if (Guard7 != null)
            {
                Guard7.Delete();
                Guard7 = null;
            }
            if (Guard8 != null)
            {
                Guard8.Delete();
                Guard8 = null;
            }
            if (Guard9 != null)
            {
                Guard9.Delete();
                Guard9 = null;
            }
            if (Guard10 != null)
            {
                Guard10.Delete();
                Guard10 = null;
            }
            if (Guard11 != null)
            {
                Guard11.Delete();
                Guard11 = null;
            }
            if (Guard12 != null)
            {
                Guard12.Delete();
                Guard12 = null;
            }
            if (Guard13 != null)
            {
                Guard13.Delete();
                Guard13 = null;
            }
            if (Guard14 != null)
            {
                Guard14.Delete();
                Guard14 = null;
            }
            if (Guard15 != null)
            {
                Guard15.Delete();
                Guard15 = null;
            }
            if (Guard16 != null)
            {
                Guard16.Delete();
                Guard16 = null;
            }
            if (Guard17 != null)
            {
                Guard17.Delete();
                Guard17 = null;
            }
            if (Guard18 != null)
            {
                Guard18.Delete();
                Guard18 = null;
            }
        }

        /// <summary>
        /// Laptop hack as a state machine on PCHackAnim, stepped once per call. It must be called
        /// every frame with the same prop, because sceneanim carries the current synchronized scene
        /// from one call to the next. The steps are: 0 waits for the prompt and plays the enter
        /// animation, 1 loops the idle and starts the hacking minigame, 2 waits for the minigame to
        /// end and plays the exit, 3 restores the player, and 4 settles to -1. Values with no
        /// matching case do nothing.
        /// </summary>
        public static void HackPC(Prop PC)
        {
            switch (PCHackAnim)
            {
                case 0:
                    // The prompt shows only within 2 m of the laptop, and the context control
                    // starts the hack only on the frame it is pressed.
                    if (Game.Player.Character.Position.DistanceTo(PC.Position) < 2.0f)
                    {
                        UI.Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to hack the Laptop");
                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            // The phone is disabled and the player made invincible for the whole
                            // animation. Both are restored in step 3.
                            iFruit.IS_ALLOW = false;
                            Game.Player.Character.IsInvincible = true;
                            LosSantosHeists.LoadDict("anim@gangops@morgue@office@laptop@");
                            // The USB drive is spawned 10 m under the laptop with collision off.
                            // The synchronized scene then moves it into place for the animation.
                            USB = World.CreateProp(RequestModel("hei_prop_hst_usb_drive"), new Vector3(PC.Position.X, PC.Position.Y, PC.Position.Z - 10f), new Vector3(PC.Rotation.X, PC.Rotation.Y, PC.Rotation.Z), false, false);
                            if (USB != null)
                            {
                                USB.IsCollisionEnabled = false;
                            }
                            sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, PC.Position.X, PC.Position.Y, PC.Position.Z, PC.Rotation.X, PC.Rotation.Y, PC.Rotation.Z);
                            // The player and the USB play matching clips from the same dictionary
                            // in the one scene, so they stay in sync.
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@gangops@morgue@office@laptop@", "enter", 1.0f, -1.0f, 3341, 16, 1148846080, 0);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, USB, sceneanim, "enter_usb", "anim@gangops@morgue@office@laptop@", 1.0f, -1.0f, 0, 1148846080);
                            PCHackAnim = 1;
                        }
                    }
                    break;

                case 1:
                    // Repeated every frame of the enter animation so the phone scripts stay closed
                    // while it plays.
                    Respawn.TerminateAllScriptsWithThisName("cellphone_controller");
                    Respawn.TerminateAllScriptsWithThisName("cellphone_flashhand");
                    // A phase above 0.999 is treated as the end of the enter clip. A new scene is
                    // built for the idle and set to loop, so the player keeps typing for as long
                    // as the minigame runs.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.999f)
                    {
                        sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, PC.Position.X, PC.Position.Y, PC.Position.Z, PC.Rotation.X, PC.Rotation.Y, PC.Rotation.Z);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@gangops@morgue@office@laptop@", "idle", 1.0f, -1.0f, 3341, 16, 1148846080, 0);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, USB, sceneanim, "idle_usb", "anim@gangops@morgue@office@laptop@", 1.0f, -1.0f, 0, 1148846080);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, sceneanim, true);
                        // The hacking minigame is loaded once, then again after a one-second wait,
                        // and its index is reset to 0 before step 2 starts polling
                        // hackingScaleform.
                        HackingPC.Loadehacker(true);
                        Script.Wait(1000);
                        HackingPC.Loadehacker(true);
                        HackingPC.indexint = 0;
                        PCHackAnim = 2;
                    }
                    break;

                case 2:
                    // Waits for HackingPC.hackingScaleform to return to 0 before playing the exit
                    // animation.
                    if (HackingPC.hackingScaleform == 0)
                    {
                        sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, PC.Position.X, PC.Position.Y, PC.Position.Z, PC.Rotation.X, PC.Rotation.Y, PC.Rotation.Z);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@gangops@morgue@office@laptop@", "exit", 1.0f, -1.0f, 3341, 16, 1148846080, 0);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, USB, sceneanim, "exit_usb", "anim@gangops@morgue@office@laptop@", 1.0f, -1.0f, 0, 1148846080);
                        PCHackAnim = 3;
                    }
                    break;

                // When the exit clip ends, the USB is deleted and the phone and damage are
                // restored. The player's tasks are cleared so the looping scene lets go of the
                // character.
                case 3:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.999f)
                    {
                        if (USB != null)
                        {
                            USB.Delete();
                            USB = null;
                        }
                        iFruit.IS_ALLOW = true;
                        Game.Player.Character.IsInvincible = false;
                        Game.Player.Character.Task.ClearAll();
                        // The HackPC stage checks for 4 right after this call in the same tick, so
                        // that is the frame the stage moves on.
                        PCHackAnim = 4;
                    }
                    break;

                case 4:
                    // Blocks this script for one second, then parks the state at -1, which matches
                    // no case.
                    Script.Wait(1000);
                    PCHackAnim = -1;
                    break;
            }
        }

        /// <summary>
        /// Runs every frame. The voice-line switch runs first, then the mission-stage switch. Any
        /// Script.Wait inside a stage pauses both switches, because they share this one tick.
        /// </summary>
        void onTick(object sender, EventArgs e)
        {
            // Voice-line sequencer. A mission stage starts a sequence by setting the index to 0,
            // 7, 12 or 15. Each sequence plays its files in turn, waiting for one to finish, and
            // sometimes a short gap, before starting the next, and then rests on 6, 11, 14 or 17.
            // Those values, and -1, have no case, so the sequencer stays idle until a stage sets a
            // new start value.
            switch (VoicelinesIndex)
            {
                case 0:
                    // Each case that starts a file advances on the same frame, so the file is
                    // created and played only once.
                    GO_AIRCRAFT1 = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\GO_AIRCRAFT1.mp3");
                    GO_AIRCRAFT1.Play(0.5f);
                    VoicelinesIndex = 1;
                    break;

                case 1:
                    if (!GO_AIRCRAFT1.IS_SOUND_PLAYING())
                    {
                        // Gap before the next line. For example, if GO_AIRCRAFT1 ends at GameTime
                        // 50000, VL_Timer becomes 53000 and GO_AIRCRAFT2 starts on the first frame
                        // after 53000.
                        VL_Timer = Game.GameTime + 3000;
                        VoicelinesIndex = 2;
                    }
                    break;

                case 2:
                    if (Game.GameTime > VL_Timer)
                    {
                        GO_AIRCRAFT2 = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\GO_AIRCRAFT2.mp3");
                        GO_AIRCRAFT2.Play(0.5f);
                        VoicelinesIndex = 3;
                    }
                    break;

                case 3:
                    if (!GO_AIRCRAFT2.IS_SOUND_PLAYING())
                    {
                        VL_Timer = Game.GameTime + 1000;
                        VoicelinesIndex = 4;
                    }
                    break;

                case 4:
                    if (Game.GameTime > VL_Timer)
                    {
                        GO_AIRCRAFT3 = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\GO_AIRCRAFT3.mp3");
                        GO_AIRCRAFT3.Play(0.5f);
                        VoicelinesIndex = 5;
                    }
                    break;

                case 5:
                    if (!GO_AIRCRAFT3.IS_SOUND_PLAYING())
                    {
                        VoicelinesIndex = 6;
                    }
                    break;

                // Sequence started on arrival at the carrier, with a one-second gap between its
                // two lines.
                case 7:
                    AT_AIRCRAFT1 = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\AT_AIRCRAFT1.mp3");
                    AT_AIRCRAFT1.Play(0.5f);
                    VoicelinesIndex = 8;
                    break;

                case 8:
                    if (!AT_AIRCRAFT1.IS_SOUND_PLAYING())
                    {
                        VL_Timer = Game.GameTime + 1000;
                        VoicelinesIndex = 9;
                    }
                    break;

                case 9:
                    if (Game.GameTime > VL_Timer)
                    {
                        AT_AIRCRAFT2 = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\AT_AIRCRAFT2.mp3");
                        AT_AIRCRAFT2.Play(0.5f);
                        VoicelinesIndex = 10;
                    }
                    break;

                case 10:
                    if (!AT_AIRCRAFT2.IS_SOUND_PLAYING())
                    {
                        VoicelinesIndex = 11;
                    }
                    break;

                // Single line, started when the Cargobob collects the getaway.
                case 12:
                    AIRCRAFT_CAR_C = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\AIRCRAFT_CAR_C.mp3");
                    AIRCRAFT_CAR_C.Play(0.5f);
                    VoicelinesIndex = 13;
                    break;

                case 13:
                    if (!AIRCRAFT_CAR_C.IS_SOUND_PLAYING())
                    {
                        VoicelinesIndex = 14;
                    }
                    break;

                // Single line, started when the getaway reaches the apartment.
                case 15:
                    AIRCRAFT_DELIVER = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\AIRCRAFT_DELIVER.mp3");
                    AIRCRAFT_DELIVER.Play(0.5f);
                    VoicelinesIndex = 16;
                    break;

                case 16:
                    if (!AIRCRAFT_DELIVER.IS_SOUND_PLAYING())
                    {
                        VoicelinesIndex = 17;
                    }
                    break;
            }

            switch (MissionProgress)
            {
                case MissionCase.NotOnPrep1:
                    // TriggerPrep1 is set elsewhere. ON_MISSION comes from the statically imported
                    // LosSantosHeists class and is cleared again when the run ends by success or
                    // failure.
                    if (TriggerPrep1 == 1)
                    {
                        ON_MISSION = true;
                        Function.Call(unchecked((Hash)(-6170209823631145799L)), 0);
                        PrepStartShard = new Midsized_Shard();
                        PrepStartShard.Shard_In("PREP 1 - GETAWAY VEHICLE", "Steal the Getaway Vehicle from the Aircraft Carrier", 2, 0.3f, 1);
                        MissionProgress = MissionCase.Prep1Start;
                    }
                    break;

                case MissionCase.Prep1Start:
                    // Nothing is spawned until the start shard finishes. The carrier interior,
                    // music, parked Bombushka and getaway all appear together on that frame.
                    if (PrepStartShard.IS_SHARD_COMPLETE())
                    {
                        PrepStartShard = null;
                        Interiors.LoadAircraft();
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "BTL_IDLE_START");
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "BTL_SUSPENSE");
                        Bombushka = World.CreateVehicle(RequestModel((VehicleHash)0xFE0A508C), new Vector3(3018.7153f, -4627.11f, 14.8f), 20.7029f);
                        // Draws the getaway index. Each number maps to one vehicle model and its
                        // display name below, and the index is later saved under BAHAMA/GETAWAY
                        // when the prep is passed.
                        GetawayRNG = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 23);
                        if (GetawayRNG == 0)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0x6322B39A), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "T20";
                        }
                        if (GetawayRNG == 1)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0x185484e1), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Turismo R";
                        }
                        if (GetawayRNG == 2)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0xBB78956A), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Itali RSX";
                        }
                        if (GetawayRNG == 3)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0x5C6C00B4), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Issi Rally";
                        }
                        if (GetawayRNG == 4)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0xAC5DF515), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Zentorno";
                        }
                        if (GetawayRNG == 5)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0x4DC079D7), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Growler";
                        }
                        if (GetawayRNG == 6)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0xEC3E3404), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Itali GTO";
                        }
                        if (GetawayRNG == 7)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0x42836BE5), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Hotring Sabre";
                        }
                        if (GetawayRNG == 8)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0xC1E908D2), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Banshee";
                        }
                        if (GetawayRNG == 9)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0x2B7F9DE3), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Slam Van";
                        }
                        if (GetawayRNG == 10)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0x2D3BD401), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Z-Type";
                        }
                        if (GetawayRNG == 11)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0xB779A091), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Adder";
                        }
                        if (GetawayRNG == 12)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0xC1E908D2), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Banshee";
                        }
                        if (GetawayRNG == 13)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0x177DA45C), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "JB700";
                        }
                        if (GetawayRNG == 14)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0xB8D657AD), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Calico";
                        }
                        if (GetawayRNG == 15)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0xA9EC907B), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Ignus";
                        }
                        if (GetawayRNG == 16)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0xFF5968CD), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "LM87";
                        }
                        if (GetawayRNG == 17)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0xE550775B), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Paragon";
                        }
                        if (GetawayRNG == 18)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0x2D3BD401), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Z-Type";
                        }
                        if (GetawayRNG == 19)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0x026ED430), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Greenwood";
                        }
                        if (GetawayRNG == 20)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0x9114EADA), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Insurgent";
                        }
                        if (GetawayRNG == 21)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0x5D1903F9), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Comet Safari";
                        }
                        if (GetawayRNG == 22)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0x3B639C8D), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Boor";
                        }
                        if (GetawayRNG == 23)
                        {
                            Getaway = World.CreateVehicle(RequestModel((VehicleHash)0x39da2754), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
                            GetawayString = "Sultan";
                        }
                        // The getaway stays locked, so the player cannot drive it off the carrier.
                        // It is unlocked only once the Cargobob has it.
                        Getaway.LockStatus = VehicleLockStatus.Locked;
                        // Starts the incoming call. The GoToDingy stage waits for iFruit.ON_CALL
                        // to clear before doing anything.
                        iFruit.SETUP_PHONECALL("Yangy", "char_yangy", "INCOMING CALL", "CONNECTED", false, 4000, 6000, @"scripts\LSHeistsAssets\Bahama\prep1_call.mp3");
                        MissionProgress = MissionCase.GoToDingy;
                    }
                    break;

                case MissionCase.GoToDingy:
                    // Everything in this stage waits for the phone call to end.
                    if (!iFruit.ON_CALL)
                    {
                        // DingyBlip doubles as the once-only flag: the dinghy, deck props and
                        // pistol are spawned on the first frame after the call, and later frames
                        // skip this block.
                        if (DingyBlip == null)
                        {
                            iFruit.IS_ALLOW = true;
                            // The parked Bombushka is locked and halted so it cannot be used to
                            // fly onto the carrier.
                            Bombushka.LockStatus = VehicleLockStatus.Locked;
                            Bombushka.BringToHalt();
                            Dingy = World.CreateVehicle(RequestModel((VehicleHash)0x3D961290), new Vector3(316.0368f, -3244.811f, 0.5325f), -174.4633f);
                            Light1 = World.CreatePropNoOffset(RequestModel("prop_kino_light_02"), new Vector3(3067.7063f, -4720.004f, 15.23232f), new Vector3(0.0f, 0.0f, -78.16229f), true);
                            Light2 = World.CreatePropNoOffset(RequestModel("prop_kino_light_02"), new Vector3(3065.851f, -4725.563f, 15.23232f), new Vector3(0.0f, -0.0f, -146.69363f), true);
                            Light3 = World.CreatePropNoOffset(RequestModel("prop_kino_light_02"), new Vector3(3060.8694f, -4724.953f, 15.23232f), new Vector3(0.0f, -0.0f, 153.16891f), true);
                            Light4 = World.CreatePropNoOffset(RequestModel("prop_studio_light_02"), new Vector3(3058.9585f, -4717.068f, 14.4397f), new Vector3(0.0f, 0.0f, 50.96323f), true);
                            TVCam1 = World.CreatePropNoOffset(RequestModel("prop_tv_cam_02"), new Vector3(3068.8245f, -4723.5845f, 15.26336f), new Vector3(0.0f, 0.0f, 65.057686f), true);
                            TVCam2 = World.CreatePropNoOffset(RequestModel("prop_tv_cam_02"), new Vector3(3063.1287f, -4713.6084f, 15.26336f), new Vector3(0.0f, -0.0f, 177.25969f), true);
                            DingyBlip = Dingy.AddBlip();
                            AddBlipList(DingyBlip);
                            DingyBlip.Color = BlipColor.Yellow;
                            DingyBlip.ShowRoute = true;
                            Game.Player.Character.Weapons.Give(WeaponHash.Pistol, 1000, false, true);
                        }
                        if (DingyBlip != null)
                        {
                            // Sprite, colour and name are written again every frame along with the
                            // subtitle.
                            DingyBlip.Sprite = (BlipSprite)404;
                            DingyBlip.Color = BlipColor.Yellow;
                            DingyBlip.Name = "Dinghy";
                            UI.Screen.ShowSubtitle("Go to the ~y~Dinghy.", 2500);
                            Mission_Controller();
                        }
                        // Boarding the dinghy hides its blip, starts the first voice-line sequence
                        // and moves on. The blip is kept so it can reappear if the player gets
                        // out.
                        if (Game.Player.Character.IsInVehicle(Dingy))
                        {
                            DingyBlip.Alpha = 0;
                            VoicelinesIndex = 0;
                            MissionProgress = MissionCase.GoToAircraft;
                        }
                    }
                    break;

                case MissionCase.GoToAircraft:
                    if (AircraftBlip == null)
                    {
                        // Approach point at water level beside the carrier. The stage finishes
                        // when the player is within 10 m of it.
                        AircraftBlip = World.CreateBlip(new Vector3(3095.625f, -4809.264f, 0.2400308f));
                        AddBlipList(AircraftBlip);
                    }
                    if (AircraftBlip != null)
                    {
                        AircraftBlip.Sprite = BlipSprite.Standard;
                        AircraftBlip.Color = BlipColor.Yellow;
                        AircraftBlip.Name = "Aircraft Carrier";
                        UI.Screen.ShowSubtitle("Go to the ~y~Aircraft Carrier.", 2500);
                        Mission_Controller();
                        if (Game.Player.Character.Position.DistanceTo(AircraftBlip.Position) < 100.0f)
                        {
                            World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(3095.625f, -4809.264f, 0.2400308f), Vector3.Zero, Vector3.Zero, new Vector3(0.5f, 0.5f, 1.0f), Color.FromArgb(189, 156, 9));
                        }
                        // Arrival stops any playing voice line, then starts the arrival sequence.
                        // The stage moves on both in and out of a boat, but a boat is also brought
                        // to a halt. Both blips must still exist for the stage to advance.
                        if (Game.Player.Character.Position.DistanceTo(AircraftBlip.Position) < 10.0f)
                        {
                            SoundPlayer.CleanUp();
                            // Short pause after stopping the sounds, before the new sequence is
                            // queued.
                            Script.Wait(500);
                            VoicelinesIndex = 7;
                            if (Function.Call<bool>(Hash.IS_PED_IN_ANY_BOAT, Game.Player.Character))
                            {
                                Game.Player.Character.CurrentVehicle.BringToHalt(3.0f);
                                if (AircraftBlip != null && DingyBlip != null)
                                {
                                    AircraftBlip.Delete();
                                    AircraftBlip = null;
                                    DingyBlip.Delete();
                                    DingyBlip = null;
                                    MissionProgress = MissionCase.GoToTop;
                                }
                            }
                            if (!Function.Call<bool>(Hash.IS_PED_IN_ANY_BOAT, Game.Player.Character))
                            {
                                if (AircraftBlip != null && DingyBlip != null)
                                {
                                    AircraftBlip.Delete();
                                    AircraftBlip = null;
                                    DingyBlip.Delete();
                                    DingyBlip = null;
                                    MissionProgress = MissionCase.GoToTop;
                                }
                            }
                        }
                    }
                    // While the stage is still active, the dinghy blip is shown whenever the
                    // player is off the dinghy and hidden while on it.
                    if (DingyBlip != null && Dingy != null)
                    {
                        if (DingyBlip.Alpha != 255 && !Game.Player.Character.IsInVehicle(Dingy))
                        {
                            DingyBlip.Alpha = 255;
                        }
                        if (DingyBlip.Alpha != 0 && Game.Player.Character.IsInVehicle(Dingy))
                        {
                            DingyBlip.Alpha = 0;
                        }
                    }
                    break;

                case MissionCase.GoToTop:
                    // GoToTopBlip is null only on the first frame of this stage, so the guards are
                    // spawned once, before any call to Mission_Controller can reach OnAlert.
                    if (GoToTopBlip == null)
                    {
                        // Every guard takes the same three 5 m values, 0.7, a red blip and a
                        // pistol, and differs only in model, position and heading.
                        Guard1 = new SneakyPed((PedHash)0xF161D212, new Vector3(3067.563f, -4735.536f, 6.074637f), 0.0f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard2 = new SneakyPed((PedHash)0x2930C1AB, new Vector3(3058.003f, -4748.0977f, 10.737003f), 0.0f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard3 = new SneakyPed((PedHash)0x1EEAAD1F, new Vector3(3076.4446f, -4705.8125f, 10.736842f), -164.48079f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard4 = new SneakyPed((PedHash)0xF161D212, new Vector3(3047.1018f, -4691.204f, 6.0772796f), 0.0f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard5 = new SneakyPed((PedHash)0x2930C1AB, new Vector3(3086.4636f, -4706.763f, 15.2284f), -75.1243f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard6 = new SneakyPed((PedHash)0x1EEAAD1F, new Vector3(3086.04f, -4705.168f, 15.2279f), -75.1243f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard7 = new SneakyPed((PedHash)0xF161D212, new Vector3(3092.8562f, -4702.537f, 18.3313f), 98.2713f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard8 = new SneakyPed((PedHash)0x2930C1AB, new Vector3(3088.995f, -4686.8994f, 27.253895f), 168.38971f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard9 = new SneakyPed((PedHash)0x1EEAAD1F, new Vector3(3081.504f, -4690.8833f, 27.252169f), -144.83064f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard10 = new SneakyPed((PedHash)0xF161D212, new Vector3(3092.8562f, -4702.537f, 18.3313f), 98.2713f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard11 = new SneakyPed((PedHash)0x2930C1AB, new Vector3(3094.7446f, -4722.037f, 15.26077f), 49.18281f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard12 = new SneakyPed((PedHash)0x1EEAAD1F, new Vector3(3054.0784f, -4784.706f, 15.25951f), -35.515396f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard13 = new SneakyPed((PedHash)0xF161D212, new Vector3(3077.6648f, -4826.597f, 15.260043f), 9.063643f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard14 = new SneakyPed((PedHash)0x2930C1AB, new Vector3(3074.5034f, -4825.853f, 15.259888f), 3.5876176f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard15 = new SneakyPed((PedHash)0x1EEAAD1F, new Vector3(3116.7793f, -4812.611f, 11.868402f), -52.35685f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard16 = new SneakyPed((PedHash)0xF161D212, new Vector3(3065.323f, -4592.2876f, 15.259889f), 162.74995f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard17 = new SneakyPed((PedHash)0x2930C1AB, new Vector3(3071.2798f, -4595.573f, 15.259888f), 146.06468f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        Guard18 = new SneakyPed((PedHash)0x1EEAAD1F, new Vector3(3072.9229f, -4596.6763f, 15.259773f), 146.06516f, 5f, 5f, 5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        // Waits half a second after the guards spawn before placing the target
                        // blip.
                        Script.Wait(500);
                        GoToTopBlip = World.CreateBlip(new Vector3(3087.465f, -4703.626f, 9.747233f));
                        AddBlipList(GoToTopBlip);
                    }
                    if (GoToTopBlip != null)
                    {
                        UI.Screen.ShowSubtitle("Go to the ~y~top floor.", 2500);
                        Mission_Controller();
                    }
                    // A yellow marker is drawn within 100 m of the top-floor point, and the stage
                    // moves on within 5 m.
                    if (Game.Player.Character.Position.DistanceTo(GoToTopBlip.Position) < 100.0f)
                    {
                        World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(3087.465f, -4703.626f, 9.747233f), Vector3.Zero, Vector3.Zero, new Vector3(1.0f, 1.0f, 1.0f), Color.FromArgb(189, 156, 9));
                    }
                    if (Game.Player.Character.Position.DistanceTo(GoToTopBlip.Position) < 5.0f)
                    {
                        if (GoToTopBlip != null)
                        {
                            GoToTopBlip.Delete();
                            GoToTopBlip = null;
                        }
                        MissionProgress = MissionCase.GoToMain;
                    }
                    break;

                case MissionCase.GoToMain:
                    // Runs once on entering the stage. It creates the blip, deletes each laptop
                    // prop within 5 m of the deck desk and spawns a replacement laptop there,
                    // frozen so it cannot be knocked off during the hack animation.
                    if (GoToMainBlip == null)
                    {
                        GoToMainBlip = World.CreateBlip(new Vector3(3086.832f, -4698.77f, 26.28179f));
                        AddBlipList(GoToMainBlip);
                        Prop[] props = World.GetNearbyProps(new Vector3(3084.2407f, -4685.786f, 26.9469f), 5, new Model("prop_laptop_01a"));
                        // The nearby-prop search is already filtered by model. The model check
                        // inside the loop only re-confirms that before each delete.
                        if (props.Length != 0)
                        {
                            for (int i = 0; i < props.Length; i++)
                            {
                                if (props[i].Model == new Model("prop_laptop_01a"))
                                {
                                    NoLaptop = props[i];
                                    NoLaptop.Delete();
                                }
                            }
                        }
                        Laptop = World.CreateProp(RequestModel("as_prop_as_laptop_01a"), new Vector3(3084.0205f, -4686.083f, 26.9446f), new Vector3(0f, 0f, 15.8432f), false, false);
                        Laptop.IsPositionFrozen = true;
                    }
                    if (GoToMainBlip != null)
                    {
                        GoToMainBlip.Sprite = BlipSprite.Standard;
                        GoToMainBlip.Color = BlipColor.Yellow;
                        UI.Screen.ShowSubtitle("Take the ~y~stairs ~w~to the main deck.", 2500);
                        Mission_Controller();
                    }
                    if (Game.Player.Character.Position.DistanceTo(GoToMainBlip.Position) < 50.0f)
                    {
                        World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(3086.832f, -4698.77f, 26.28179f), Vector3.Zero, Vector3.Zero, new Vector3(1.0f, 1.0f, 1.0f), Color.FromArgb(189, 156, 9));
                    }
                    // Within 3 m of the stairs point the blip is removed and the stage moves on to
                    // the hack.
                    if (Game.Player.Character.Position.DistanceTo(GoToMainBlip.Position) < 3.0f)
                    {
                        if (GoToMainBlip != null)
                        {
                            GoToMainBlip.Delete();
                            GoToMainBlip = null;
                        }
                        // Stops any playing voice lines, and their sequence, before the hack begins.
                        SoundPlayer.CleanUp();
                        VoicelinesIndex = -1;
                        MissionProgress = MissionCase.HackPC;
                    }
                    break;

                case MissionCase.HackPC:
                    // First frame of the stage. PCHackAnim is set to 0 here so HackPC starts from
                    // its prompt step, whatever a previous run left in it.
                    if (HackPCBlip == null)
                    {
                        HackPCBlip = World.CreateBlip(new Vector3(3083.9197f, -4686.102f, 26.9446f));
                        AddBlipList(HackPCBlip);
                        PCHackAnim = 0;
                    }
                    if (HackPCBlip != null)
                    {
                        HackPCBlip.Sprite = BlipSprite.Laptop;
                        HackPCBlip.Color = BlipColor.Green;
                        UI.Screen.ShowSubtitle("Hack the ~g~laptop ~w~to disable the air defenses.", 2500);
                        Mission_Controller();
                    }
                    // The Laptop spawned in GoToMain is the hack target, and HackPC must get it
                    // every frame until the hack finishes.
                    HackPC(Laptop);
                    // 4 is the state HackPC reaches once the exit animation completes. From the
                    // next stage on the air defences stop, because Mission_Controller only runs
                    // them before HackPC.
                    if (PCHackAnim == 4)
                    {
                        UI.Notification.Show("~b~<C>" + Game.Player.Name + " ~w~</C>disabled the air defenses");
                        MissionProgress = MissionCase.ProtectCargobob;
                    }
                    break;

                case MissionCase.ProtectCargobob:
                    // First frame of the stage. The hack blip is removed and an invincible pilot
                    // is spawned in a Cargobob away from the carrier, with its magnet hook lowered
                    // ready to lift the getaway.
                    if (Cargobob == null)
                    {
                        Game.Player.Character.Task.ClearAll();
                        if (HackPCBlip != null)
                        {
                            HackPCBlip.Delete();
                            HackPCBlip = null;
                        }
                        Cargobob = World.CreateVehicle(RequestModel((VehicleHash)0xFCFCB68B), new Vector3(2385.1995f, -4058.66f, 95.0f), -135.0f);
                        BuyerBlip = Cargobob.AddBlip();
                        AddBlipList(BuyerBlip);
                        Pilot = World.CreatePed(RequestModel((PedHash)0x705E61F2), new Vector3(2385.1995f, -4058.66f, 95.0f), -135.0f);
                        TheAgencyHeist.Set_Ped_TGG(Pilot);
                        Pilot.IsInvincible = true;
                        Pilot.SetIntoVehicle(Cargobob, VehicleSeat.Driver);
                        Cargobob.DropCargobobHook(CargobobHook.Magnet);
                    }
                    if (Cargobob != null)
                    {
                        BuyerBlip.Sprite = BlipSprite.Helicopter;
                        BuyerBlip.Color = BlipColor.Blue;
                        UI.Screen.ShowSubtitle("Protect the ~b~Cargobob ~w~while it collects the ~g~" + GetawayString + ".", 2500);
                        // The follow task is reissued every frame, so the heli keeps heading for
                        // the getaway's latest position.
                        FollowGetaway();
                        Mission_Controller();
                        if (!Game.Player.Character.IsAlive)
                        {
                            Pilot.Task.StartHeliMission(Cargobob, new Vector3(Getaway.Position.X, Getaway.Position.Y, Getaway.Position.Z), VehicleMissionType.GoTo, 20.0f, 0.0f, 20, 50);
                        }
                    }
                    // The grab is tested from a point 7 m below the Cargobob. For example, with
                    // the heli at height 22 and the car at 15 on the same x and y, the distance is
                    // 0, so the magnet grabs it.
                    iParam_0 = new Vector3(Cargobob.Position.X, Cargobob.Position.Y, Cargobob.Position.Z - 7f);
                    if (iParam_0.DistanceTo(Getaway.Position) < 5.0f)
                    {
                        Cargobob.CargoBobMagnetGrabVehicle();
                    }
                    // Once the car hangs from the magnet, it is unlocked, the collection notice
                    // and voice line fire, and the stage changes to Drop.
                    if (Function.Call<bool>(Hash.IS_VEHICLE_ATTACHED_TO_CARGOBOB, Cargobob, Getaway))
                    {
                        Function.Call<int>(unchecked((Hash)(-6761734719883764690L)), Cargobob, 0.0f, 0.0f, 0.0f, 0, 4000, 1000, 1000);
                        Getaway.StopBringingToHalt();
                        Getaway.LockStatus = VehicleLockStatus.Unlocked;
                        UI.Notification.Show("The ~b~<C>Cargobob</C> ~w~has collected the ~g~<C>" + GetawayString);
                        VoicelinesIndex = 12;
                        MissionProgress = MissionCase.Drop;
                    }
                    break;

                case MissionCase.Drop:
                    // From here the pilot is re-tasked every frame toward the drop-off point
                    // instead of the car.
                    UI.Screen.ShowSubtitle("Wait for the ~b~Cargobob ~w~to drop the ~g~" + GetawayString + "~w~ off.", 2500);
                    DeliverGetaway();
                    Mission_Controller();
                    // Within 100 m of the drop-off, the blip is removed, the car is released and
                    // the hook retracted, and the helicopter is sent to the apartment coordinates.
                    // A random RP bonus between 150 and 200 is also awarded.
                    if (Cargobob.Position.DistanceTo(new Vector3(1260.207f, -3324.193f, 5.135286f)) < 100.0f)
                    {
                        if (BuyerBlip != null)
                        {
                            BuyerBlip.Delete();
                            BuyerBlip = null;
                        }
                        Getaway.LockStatus = VehicleLockStatus.Unlocked;
                        Cargobob.CargoBobMagnetReleaseVehicle();
                        Cargobob.RetractCargobobHook();
                        Pilot.Task.StartHeliMission(Cargobob, new Vector3(-791.7532f, 334.4463f, 84.7203f), VehicleMissionType.GoTo, 100.0f, 0.0f, 40, 40);
                        int iLocal_0 = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 150, 200);
                        LosSantosHeists.ADD_RP(iLocal_0);
                        MissionProgress = MissionCase.Deliver;
                    }
                    break;

                case MissionCase.Deliver:
                    Mission_Controller();
                    // The Cargobob and pilot are deleted once they are more than 300 m from the
                    // player. After that Fail_Control's Cargobob check finds null and skips.
                    if (Cargobob != null && Pilot != null)
                    {
                        if (Cargobob.Position.DistanceTo(Game.Player.Character.Position) > 300.0f)
                        {
                            Cargobob.Delete();
                            Cargobob = null;
                            Pilot.Delete();
                            Pilot = null;
                        }
                    }
                    // First frame of the stage. The getaway gets its blip, and the garage door
                    // sound bank is requested for the fade in the Done stage.
                    if (GetawayBlip == null)
                    {
                        GetawayBlip = Getaway.AddBlip();
                        AddBlipList(GetawayBlip);
                        Function.Call((Hash)1065429086337593735L, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        Function.Call(Hash.REQUEST_MISSION_AUDIO_BANK, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                    }
                    if (GetawayBlip != null)
                    {
                        GetawayBlip.Sprite = BlipSprite.PersonalVehicleCar;
                        GetawayBlip.Color = BlipColor.Blue;
                        GetawayBlip.Name = "Getaway";
                    }
                    // The apartment blip has its route shown, and its position is the delivery
                    // target tested below.
                    if (ApartmentBlip == null)
                    {
                        ApartmentBlip = World.CreateBlip(new Vector3(-791.7532f, 334.4463f, 84.7203f));
                        AddBlipList(ApartmentBlip);
                        ApartmentBlip.ShowRoute = true;
                    }
                    if (ApartmentBlip != null)
                    {
                        ApartmentBlip.Sprite = BlipSprite.Safehouse;
                        ApartmentBlip.Color = BlipColor.Yellow;
                        ApartmentBlip.Name = "Apartment";
                    }
                    // The marker and the arrival test count only while the player is in the
                    // getaway. Arriving on foot does nothing.
                    if (Game.Player.Character.IsInVehicle(Getaway) & Getaway.Position.DistanceTo(ApartmentBlip.Position) < 50.0f)
                    {
                        World.DrawMarker(MarkerType.VerticalCylinder, ApartmentBlip.Position, Vector3.Zero, Vector3.Zero, new Vector3(1.0f, 1.0f, 1.0f), Color.FromArgb(189, 156, 9));
                    }
                    // Within 5 m of the apartment point the car is slowed to a stop, the player is
                    // told to get out, and the delivery voice line starts.
                    if (Game.Player.Character.IsInVehicle(Getaway) & Getaway.Position.DistanceTo(ApartmentBlip.Position) < 5.0f)
                    {
                        VoicelinesIndex = 15;
                        Getaway.BringToHalt(5f);
                        Game.Player.Character.Task.LeaveVehicle(LeaveVehicleFlags.None);
                        MissionProgress = MissionCase.Done;
                    }
                    // The subtitle and the getaway blip switch with the player's seat: the blip is
                    // shown while on foot so the car can be found, and hidden while driving it.
                    if (!Game.Player.Character.IsInVehicle(Getaway))
                    {
                        UI.Screen.ShowSubtitle("Enter the ~b~" + GetawayString + ".", 2500);
                        if (GetawayBlip != null)
                        {
                            if (GetawayBlip.Alpha != 255)
                            {
                                GetawayBlip.Alpha = 255;
                            }
                        }
                    }
                    if (Game.Player.Character.IsInVehicle(Getaway))
                    {
                        UI.Screen.ShowSubtitle("Deliver the ~b~" + GetawayString + " ~w~to your ~y~apartment." , 2500);
                        if (GetawayBlip != null)
                        {
                            if (GetawayBlip.Alpha != 0)
                            {
                                GetawayBlip.Alpha = 0;
                            }
                        }
                    }
                    break;

                case MissionCase.Done:
                    // Waits until the player has left the getaway. The fade then hides the car
                    // being deleted behind the garage door sound, using the bank requested in the
                    // Deliver stage. The waits block this script for about 5 s in total.
                    if (!Game.Player.Character.IsInVehicle(Getaway))
                    {
                        if (ApartmentBlip != null)
                        {
                            ApartmentBlip.Delete();
                            ApartmentBlip = null;
                        }
                        UI.Screen.FadeOut(1000);
                        Script.Wait(3000);
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Garage_Door_Close", "GTAO_Script_Doors_Faded_Screen_Sounds", true);
                        if (Getaway != null)
                        {
                            Getaway.Delete();
                            Getaway = null;
                        }
                        Script.Wait(2000);
                        UI.Screen.FadeIn(1000);
                        // Starts a 4 s hold after the fade-in before the passed screen appears.
                        MissionEndTimer = Game.GameTime + 4000;
                        MissionProgress = MissionCase.Wait;
                    }
                    break;

                case MissionCase.Wait:
                    if (Game.GameTime > MissionEndTimer)
                    {
                        Function.Call((Hash)1065429086337593735L, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        // Setting preppassedscreen to 1 lets setuppassedscale, called in the next
                        // stage, start showing the passed screen.
                        TalmeraScaleforms.preppassedscreen = 1;
                        MissionProgress = MissionCase.PassedPrep1;
                    }
                    break;

                case MissionCase.PassedPrep1:
                    // Called every frame with the 10500 cash and 5000 RP shown on the screen. The
                    // rewards below are granted only after the screen has stopped showing.
                    TalmeraScaleforms.setuppassedscale(10500, 5000, 1);
                    if (!TalmeraScaleforms.scaleformshowing)
                    {
                        MPCash.ADD_BANK(10500);
                        LosSantosHeists.ADD_RP(5000);
                        // Marks the prep as done in memory and saves the flag and the getaway
                        // index in the settings file before the reset.
                        LosSantosHeists.BahamaPrep1Done = true;
                        scriptSettings.SetValue("BAHAMA", "GETAWAY", GetawayRNG);
                        scriptSettings.SetValue("BAHAMA", "Prep1", true);
                        scriptSettings.Save();
                        // Success ends like a failure: CleanUp, ON_MISSION cleared, back to idle,
                        // just without the teleport.
                        CleanUp();
                        ON_MISSION = false;
                        MissionProgress = MissionCase.NotOnPrep1;
                    }
                    break;

                case MissionCase.CleanUp:
                    // Failure exit reached through Fail_Control. The fade covers the teleport to
                    // the fixed spot and the reset. The two waits block this script for about 2 s.
                    UI.Screen.FadeOut(1000);
                    Script.Wait(1000);
                    Game.Player.Character.Position = new Vector3(-777.8669f, 297.1473f, 85.7647f);
                    Game.Player.Character.Heading = -173.0000f;
                    CleanUp();
                    ON_MISSION = false;
                    Script.Wait(1000);
                    UI.Screen.FadeIn(1000);
                    MissionProgress = MissionCase.NotOnPrep1;
                    break;
            }
        }

        /// <summary>
        /// Handler for the script's Aborted event, so an interrupted run removes its spawned
        /// entities and resets its flags.
        /// </summary>
        public void OnShutdown(object sender, EventArgs e)
        {
            CleanUp();
        }
    }
}
