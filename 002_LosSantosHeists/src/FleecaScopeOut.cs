/*
 * Runs a multi-stage scripted mission in the game, advanced once per frame by the Tick handler
 * through two independent switches: a CCTV camera sequencer keyed on CCTVPart, and a mission state
 * machine keyed on MissionProgress. The mission begins when TriggerScopeOut is 1 and plays an
 * intro cutscene. The player then drives Lester to the bank, the CCTV sequence takes over, and the
 * mission continues with a drive to a factory and delivery of a second vehicle before a closing
 * cutscene. All state sits in static fields, so the stage, dialogue step, timers and spawned
 * entities are shared by every method here. Mission_Controller keeps the companion blips current
 * and calls Fail_Control, which can divert a driving stage to ScopeOutFail; every way the mission
 * ends, and an aborted script, goes through CleanUp.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using LanviTec;
using LanviTec.Heists;
using LanviTec.Scaleforms;
using Cline;
using static LosSantosHeists.LosSantosHeists;


namespace LosSantosHeists
{
    /// <summary>
    /// A Script subclass, so the script host constructs it and raises Tick every frame; a Wait call
    /// inside the Tick handler stalls this script's handler for that long.
    /// </summary>
    class FleecaScopeOut : Script
    {
        public FleecaScopeOut()
        {
            // Tick drives both the CCTV sequencer and the mission stages.
            Tick += FleecaScopeOut_Tick;
            // Aborted routes to CleanUp, so the spawned peds, vehicles, props, blips and cameras
            // are removed when the script is stopped mid-mission.
            Aborted += FleecaScopeOut_Aborted;
        }

        /// <summary>
        /// The value 1, which no line here assigns, starts the mission from the idle stage; CleanUp
        /// puts it back to 0 so the idle stage does not start the mission again right after it
        /// ends.
        /// </summary>
        public static int TriggerScopeOut = 0;
        /// <summary>
        /// Latch for GetIn: 0 until the player first sits in Lester's car, then 1, so Lester's
        /// enter-vehicle task is issued once and not every frame.
        /// </summary>
        public static int PlayerInCar = 0;
        /// <summary>
        /// Compared with 0 in Deliver before Paige is sent to the Granger again; CleanUp resets it.
        /// </summary>
        public static int PaigeTask = 0;
        /// <summary>
        /// Compared with 0 in Deliver before Lester is sent to the Granger again; CleanUp resets
        /// it.
        /// </summary>
        public static int LesterTask = 0;
        /// <summary>
        /// Arrival sub-step at the bank: 0 while approaching, 1 while the camera hint and FocusIn
        /// effect play, 2 once FocusOut has played and the in-car scene may start.
        /// </summary>
        public static int PointAtBank = 0;
        /// <summary>
        /// Latch so Lester and the player are put back in their seats only once while the CCTV
        /// shots play.
        /// </summary>
        public static int ResAnim = 0;
        public static int Task = 0;

        /// <summary>
        /// Dialogue step within the current stage, reused with different values by DriveTo (0, 2,
        /// 4, 7), GoToFac (0, 1, 2) and Deliver (0, 1, 2), so it is set to 0 each time one of those
        /// stages begins.
        /// </summary>
        private static int voiceint = 0;

        /// <summary>
        /// Title wall created when the intro cutscene ends and polled in JobStart; unlike the other
        /// state here it is an instance field.
        /// </summary>
        TalmeraScaleforms.MissionStartWall introWall;
        public static Vehicle LesterCar;
        public static Vehicle Granger;
        public static Prop Hei_Prop;
        public static Ped Lester;
        public static Blip LesterBlip;
        public static Ped Paige;
        private static Blip PaigeBlip;
        private static Blip LesterCarBlip;
        private static Blip FleecaBlip;
        private static Blip FactoryBlip;
        private static Blip GrangerBlip;
        private static Blip DeliverBlip;
        /// <summary>
        /// Shaking handheld camera for the bank arrival shot; the CAM_ fields below are the CCTV
        /// shots, and World.DestroyAllCameras removes all of them together, both at the end of the
        /// CCTV sequence and in CleanUp.
        /// </summary>
        private static Camera LesCarIntroCam;
        private static Camera CAM_01_PART1;
        private static Camera CAM_01_PART2;
        private static Camera CAM_02;
        private static Camera CAM_03_PART1;
        private static Camera CAM_03_PART2;
        private static Camera CAM_04;
        private static Camera CAM_05;
        private static Camera CAM_06;
        private static Camera CAM_07;
        /// <summary>
        /// Phone prop held in Lester's left hand during the arrival scene and deleted once the CCTV
        /// sequence reaches its fourth shot.
        /// </summary>
        private static Prop LesPhone;
        /// <summary>
        /// Handle of the synchronized scene that keeps the player's and Lester's in-car clips in
        /// step.
        /// </summary>
        private static int sceneanim;
        /// <summary>
        /// Id of the CCTV frontend sound now playing; the previous id is stopped before a new one
        /// is fetched.
        /// </summary>
        private static int GetSoundID;
        /// <summary>
        /// Invisible freemode ped bound to the MP_2 handle of both the intro and the closing
        /// cutscene.
        /// </summary>
        public static Ped MP_2;
        public static int Lester_Timer;
        public static int Paige_Timer;
        /// <summary>
        /// CCTV sequencer step: -1 is idle, DriveTo sets 0 to start it, the run goes 1, 2, 3, 4, 5,
        /// 6, 8, 10, 11, 13, 16, 18 and then rests at 20, which no case handles and which OnCCTV
        /// waits for.
        /// </summary>
        private static int CCTVPart = -1;
        /// <summary>
        /// While true, Tick draws the CCTV overlay chosen by CCTVPart before the sequencer step
        /// runs.
        /// </summary>
        private static bool DRAW_CCTV = false;

        /// <summary>
        /// Stages declared in the order a normal run walks them, NotOnFleecaScopeOut through
        /// PaigeCut; Fail_Control sends the driving stages to ScopeOutFail, which goes back to
        /// NotOnFleecaScopeOut.
        /// </summary>
        public enum MissionCase
        {
            NotOnFleecaScopeOut,
            CutscenePlaying,
            JobStart,
            GetIn,
            DriveTo,
            OnCCTV,
            GoToFac,
            Deliver,
            Passed,
            PaigeCut,
            ScopeOutFail
        }
        /// <summary>
        /// CleanUp does not touch this, so each path that ends the mission sets it back to
        /// NotOnFleecaScopeOut itself.
        /// </summary>
        public static MissionCase MissionProgress = MissionCase.NotOnFleecaScopeOut;
        /// <summary>
        /// Set by Fail_Control together with the failed stage; ScopeOutFail shows it on the failure
        /// screen.
        /// </summary>
        public static string Fail_Reason;

        private void FleecaScopeOut_Aborted(object sender, EventArgs e)
        {
            CleanUp();
        }

        /// <summary>
        /// Puts the shared counters back to their idle values and deletes each spawned entity, blip
        /// and camera held in the fields. Every delete is guarded by a null check and followed by
        /// nulling the field, so a second call, or a call before anything was spawned, only resets
        /// values. The stage is left for the caller to set.
        /// </summary>
        public static void CleanUp()
        {
            TriggerScopeOut = 0;
            // Moves the radar away from the zoom of 0 that the mission kept while it ran.
            Function.Call(Hash.SET_RADAR_ZOOM, 5);
            Game.Player.WantedLevel = 0;
            PlayerInCar = 0;
            PaigeTask = 0;
            LesterTask = 0;
            PointAtBank = 0;
            ResAnim = 0;
            Task = 0;
            sceneanim = 0;
            voiceint = 0;
            // -1 parks the CCTV sequencer so its switch does nothing until DriveTo sets 0.
            CCTVPart = -1;
            GetSoundID = 0;
            DRAW_CCTV = false;
            if (LesterCar != null) { LesterCar.Delete(); LesterCar = null; }
            if (Granger != null) { Granger.Delete(); Granger = null; }
            if (Lester != null) { Lester.Delete(); Lester = null; }
            if (Paige != null) { Paige.Delete(); Paige = null; }
            if (MP_2 != null) { MP_2.Delete(); MP_2 = null; }
            // Deletes the peds in the shared MissionPeds collection through a ToList copy,
            // skipping null entries.
            if (MissionPeds.Count > 0)
            {
                foreach (var p in MissionPeds.ToList())
                {
                    if (p != null) { p.Delete(); }
                }
            }
            if (Hei_Prop != null) { Hei_Prop.Delete(); Hei_Prop = null; }
            if (LesPhone != null) { LesPhone.Delete(); LesPhone = null; }
            if (LesterBlip != null) { LesterBlip.Delete(); LesterBlip = null; }
            if (PaigeBlip != null) { PaigeBlip.Delete(); PaigeBlip = null; }
            if (LesterCarBlip != null) { LesterCarBlip.Delete(); LesterCarBlip = null; }
            if (FleecaBlip != null) { FleecaBlip.Delete(); FleecaBlip = null; }
            if (FactoryBlip != null) { FactoryBlip.Delete(); FactoryBlip = null; }
            if (GrangerBlip != null) { GrangerBlip.Delete(); GrangerBlip = null; }
            if (DeliverBlip != null) { DeliverBlip.Delete(); DeliverBlip = null; }
            // World.DestroyAllCameras removes every scripted camera, so the camera fields are only
            // nulled afterwards to drop the stale references.
            World.DestroyAllCameras();
            LesCarIntroCam = null;
            CAM_01_PART1 = null;
            CAM_01_PART2 = null;
            CAM_02 = null;
            CAM_03_PART1 = null;
            CAM_03_PART2 = null;
            CAM_04 = null;
            CAM_05 = null;
            CAM_06 = null;
            CAM_07 = null;
        }
        /// <summary>
        /// Per-frame helper for the stages with companions. It creates a short-range blip for
        /// Lester and for Paige on the first frame each ped exists and restyles it every frame.
        /// Each blip is hidden while its ped is in any vehicle and shown otherwise. Paige is
        /// spawned only when the CCTV sequence ends, so her blip appears from GoToFac on. It
        /// finishes by running the failure checks.
        /// </summary>
        public void Mission_Controller()
        {
            if (Lester != null && LesterBlip == null)
            {
                LesterBlip = Lester.AddBlip();
                LesterBlip.IsShortRange = true;
                AddBlipList(LesterBlip);
            }
            if (LesterBlip != null)
            {
                LesterBlip.Sprite = (BlipSprite)270;
                LesterBlip.Color = BlipColor.Blue;
                LesterBlip.Scale = 0.7f;
                LesterBlip.Name = "Lester";
                // The blip is faded to alpha 0 and not deleted, so it comes back at full alpha on
                // the frame Lester leaves the vehicle.
                if (Lester.IsInVehicle() && LesterBlip.Alpha != 0)
                {
                    LesterBlip.Alpha = 0;
                }
                if (!Lester.IsInVehicle() && !(LesterBlip.Alpha == 255))
                {
                    LesterBlip.Alpha = 255;
                }
            }
            if (Paige != null && PaigeBlip == null)
            {
                PaigeBlip = Paige.AddBlip();
                PaigeBlip.IsShortRange = true;
                AddBlipList(PaigeBlip);
            }
            if (PaigeBlip != null)
            {
                PaigeBlip.Sprite = (BlipSprite)270;
                PaigeBlip.Color = BlipColor.Blue;
                PaigeBlip.Scale = 0.7f;
                PaigeBlip.Name = "Paige";
                if (Paige.IsInVehicle() && PaigeBlip.Alpha != 0)
                {
                    PaigeBlip.Alpha = 0;
                }
                if (!Paige.IsInVehicle() && !(PaigeBlip.Alpha == 255))
                {
                    PaigeBlip.Alpha = 255;
                }
            }
            Fail_Control();
        }

        /// <summary>
        /// Fails the mission when the vehicle the current stage depends on is destroyed: Lester's
        /// car in GetIn, DriveTo, OnCCTV and GoToFac, and the Granger only in Deliver. No other
        /// stage can fail here. The shared missionfailedscreen flag and the stage are set in the
        /// same call, and ScopeOutFail then shows Fail_Reason.
        /// </summary>
        public void Fail_Control()
        {
            if (MissionProgress == MissionCase.GetIn ||
                MissionProgress == MissionCase.DriveTo || 
                MissionProgress == MissionCase.OnCCTV || 
                MissionProgress == MissionCase.GoToFac)
            {
                if (LesterCar != null)
                {
                    // IsConsideredDestroyed is the test, so a wrecked car that still exists counts
                    // as lost.
                    if (LesterCar.IsConsideredDestroyed)
                    {
                        Fail_Reason = "Lester's car was destroyed";
                        TalmeraScaleforms.missionfailedscreen = 1;
                        MissionProgress = MissionCase.ScopeOutFail;
                    }
                }
            }
            if (MissionProgress == MissionCase.Deliver)
            {
                if (Granger != null)
                {
                    if (Granger.IsConsideredDestroyed)
                    {
                        Fail_Reason = "The Granger was destroyed";
                        TalmeraScaleforms.missionfailedscreen = 1;
                        MissionProgress = MissionCase.ScopeOutFail;
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per frame. The CCTV overlay and sequencer come first, so the cameras keep
        /// advancing while the mission switch sits in OnCCTV. Both switches advance only when their
        /// timer or condition is met, so on most frames the state is unchanged.
        /// </summary>
        private void FleecaScopeOut_Tick(object sender, EventArgs e)
        {
            // The overlay label follows the camera on screen: part 1 is the first pan, 2 and 3 the
            // second shot, 4 the third pan, 5 and 6 the fourth shot, then 8 and 10, 11 and 13, and
            // 16 and 18; in each pair the first part is the short cut-sound step and the second
            // the longer hold.
            if (DRAW_CCTV)
            {
                if (CCTVPart == 1)
                {
                    TalmeraScaleforms.CCTV("INT ENTR", "CAM: 01");
                }
                if (CCTVPart == 2 || CCTVPart == 3)
                {
                    TalmeraScaleforms.CCTV("INT CNTR", "CAM: 02");
                }
                if (CCTVPart == 4)
                {
                    TalmeraScaleforms.CCTV("INT HALL", "CAM: 03");
                }
                if (CCTVPart == 5 || CCTVPart == 6)
                {
                    TalmeraScaleforms.CCTV("INT VLT DR", "CAM: 04");
                }
                if (CCTVPart == 8 || CCTVPart == 10)
                {
                    TalmeraScaleforms.CCTV("INT VLT DR", "CAM: 05");
                }
                if (CCTVPart == 11 || CCTVPart == 13)
                {
                    TalmeraScaleforms.CCTV("EXT NRTH", "CAM: 06");
                }
                if (CCTVPart == 16 || CCTVPart == 18)
                {
                    TalmeraScaleforms.CCTV("EXT STH", "CAM: 07");
                }
            }
            
            // Each case waits for Game.GameTime to pass the shared Timer, then cuts or pans to the
            // next camera, changes the sound and arms the next wait with CREATE_TIMER. The mission
            // switch below arms Timer again only when OnCCTV moves on at part 20, so the two do
            // not compete while the shots play.
            switch (CCTVPart)
            {
                // Hides the HUD and radar every frame until Lester's arrival line has finished. It
                // then starts the CCTV audio scene, turns the overlay on, starts a new Lester
                // conversation and begins the first pan.
                case 0:
                    HudandRadar(false, false);
                    if (!Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                    {
                        Function.Call(Hash.START_AUDIO_SCENE, "DLC_HEIST_BANK_CCTV_SCENE");
                        DRAW_CCTV = true;
                        Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                        Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, Lester, "lester");
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_afaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_afac", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_afad", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_afae", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_afaf", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_afag", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_afai", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_afaj", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
                        // The two cameras share a position and differ only in heading, 150 to 170
                        // degrees, so InterpTo over 3000 ms gives a slow 20 degree pan, and the
                        // 3000 ms timer ends the step when the pan ends.
                        CAM_01_PART1 = World.CreateCamera(new Vector3(-2962.176f, 486.5187f, 17.80000f), new Vector3(-20.00000f, 0.0000000f, 150f), 45f);
                        World.RenderingCamera = CAM_01_PART1;
                        CAM_01_PART2 = World.CreateCamera(new Vector3(-2962.176f, 486.5187f, 17.80000f), new Vector3(-20.00000f, 0.0000000f, 170f), 45f);
                        CAM_01_PART1.InterpTo(CAM_01_PART2, 3000, 1000, 1000);
                        World.RenderingCamera = CAM_01_PART2;
                        CREATE_TIMER(3000);
                        GetSoundID = Function.Call<int>(Hash.GET_SOUND_ID);
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, GetSoundID, "Pan", "DLC_Arena_CCTV_SOUNDSET", false);
                        CCTVPart = 1;
                    }
                    break;

                // After the pan, stops its sound and hard-cuts to CAM_02 with a change-camera
                // sound; the 500 ms step that follows stops that sound.
                case 1:
                    if (Game.GameTime > Timer)
                    {
                        Function.Call(Hash.STOP_SOUND, GetSoundID);
                        CAM_02 = World.CreateCamera(new Vector3(-2960.8f, 486.1245f, 18.18f), new Vector3(-30f, 0.0000000f, 171.8258f), 45f);
                        World.RenderingCamera = CAM_02;
                        GetSoundID = Function.Call<int>(Hash.GET_SOUND_ID);
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, GetSoundID, "Change_Cam", "DLC_Arena_CCTV_SOUNDSET", false);
                        CREATE_TIMER(500);
                        CCTVPart = 2;
                    }
                    break;

                // Stops the cut sound and holds CAM_02 for 3000 ms.
                case 2:
                    if (Game.GameTime > Timer)
                    {
                        Function.Call(Hash.STOP_SOUND, GetSoundID);
                        CREATE_TIMER(3000);
                        CCTVPart = 3;
                    }
                    break;

                // The third shot pans from heading 330.805 to 290.3575 over 5000 ms, a sweep of
                // about 40 degrees, and the 5000 ms timer ends the step with it.
                case 3:
                    if (Game.GameTime > Timer)
                    {
                        CAM_03_PART1 = World.CreateCamera(new Vector3(-2965.391f, 477.2743f, 17.57478f), new Vector3(-24f, 0.000000f, 330.805f), 45f);
                        World.RenderingCamera = CAM_03_PART1;
                        CAM_03_PART2 = World.CreateCamera(new Vector3(-2965.391f, 477.2743f, 17.57478f), new Vector3(-24f, 0.0000000f, 290.3575f), 45f);
                        CAM_03_PART1.InterpTo(CAM_03_PART2, 5000, 1000, 1000);
                        World.RenderingCamera = CAM_03_PART2;
                        GetSoundID = Function.Call<int>(Hash.GET_SOUND_ID);
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, GetSoundID, "Pan", "DLC_Arena_CCTV_SOUNDSET", false);
                        CREATE_TIMER(5000);
                        CCTVPart = 4;
                    }
                    break;

                // Cuts to CAM_04 with a 50 degree field of view; OnCCTV uses parts 5 and 6, while
                // this shot is on screen, to put Lester and the player back in their seats.
                case 4:
                    if (Game.GameTime > Timer)
                    {
                        Function.Call(Hash.STOP_SOUND, GetSoundID);
                        CAM_04 = World.CreateCamera(new Vector3(-2958.42f, 478.9f, 17.34299f), new Vector3(-25f, 0.0000000f, -28.00000f), 50f);
                        World.RenderingCamera = CAM_04;
                        GetSoundID = Function.Call<int>(Hash.GET_SOUND_ID);
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, GetSoundID, "Change_Cam", "DLC_Arena_CCTV_SOUNDSET", false);
                        CREATE_TIMER(500);
                        CCTVPart = 5;
                    }
                    break;

                // Stops the cut sound and holds CAM_04 for 3000 ms.
                case 5:
                    if (Game.GameTime > Timer)
                    {
                        Function.Call(Hash.STOP_SOUND, GetSoundID);
                        CREATE_TIMER(3000);
                        CCTVPart = 6;
                    }
                    break;

                // Cuts to CAM_05 and jumps to part 8; the sequence skips 7 and 9, which is why the
                // overlay tests 8 and 10 for this shot.
                case 6:
                    if (Game.GameTime > Timer)
                    {
                        Function.Call(Hash.STOP_SOUND, GetSoundID);
                        CAM_05 = World.CreateCamera(new Vector3(-2952.688f, 486.0753f, 17.62609f), new Vector3(-30.00000f, 0.0000000f, 138.3222f), 50f);
                        World.RenderingCamera = CAM_05;
                        GetSoundID = Function.Call<int>(Hash.GET_SOUND_ID);
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, GetSoundID, "Change_Cam", "DLC_Arena_CCTV_SOUNDSET", false);
                        CREATE_TIMER(500);
                        CCTVPart = 8;
                    }
                    break;

                // Stops the cut sound and holds CAM_05 for 3000 ms.
                case 8:
                    if (Game.GameTime > Timer)
                    {
                        Function.Call(Hash.STOP_SOUND, GetSoundID);
                        CREATE_TIMER(3000);
                        CCTVPart = 10;
                    }
                    break;

                // CAM_06 uses a 60 degree field of view, the widest of the seven shots.
                case 10:
                    if (Game.GameTime > Timer)
                    {
                        CAM_06 = World.CreateCamera(new Vector3(-2966.874f, 475.0475f, 18.00000f), new Vector3(-20.00000f, 0.0000000f, 33f), 60f);
                        World.RenderingCamera = CAM_06;
                        GetSoundID = Function.Call<int>(Hash.GET_SOUND_ID);
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, GetSoundID, "Change_Cam", "DLC_Arena_CCTV_SOUNDSET", false);
                        CREATE_TIMER(500);
                        CCTVPart = 11;
                    }
                    break;

                // Stops the cut sound and holds CAM_06 for 3000 ms.
                case 11:
                    if (Game.GameTime > Timer)
                    {
                        Function.Call(Hash.STOP_SOUND, GetSoundID);
                        CREATE_TIMER(3000);
                        CCTVPart = 13;
                    }
                    break;

                // Last cut, to the CAM_07 exterior shot.
                case 13:
                    if (Game.GameTime > Timer)
                    {
                        CAM_07 = World.CreateCamera(new Vector3(-2968.352f, 489.8861f, 17.68000f), new Vector3(-20.00000f, 0.0000000f, 172f), 50f);
                        World.RenderingCamera = CAM_07;
                        GetSoundID = Function.Call<int>(Hash.GET_SOUND_ID);
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, GetSoundID, "Change_Cam", "DLC_Arena_CCTV_SOUNDSET", false);
                        CREATE_TIMER(500);
                        CCTVPart = 16;
                    }
                    break;

                // Stops the cut sound and holds CAM_07 for 3000 ms.
                case 16:
                    if (Game.GameTime > Timer)
                    {
                        Function.Call(Hash.STOP_SOUND, GetSoundID);
                        CREATE_TIMER(3000);
                        CCTVPart = 18;
                    }
                    break;

                // Ends the sequence: stops the audio scene and overlay, clears the timecycle
                // modifier, returns rendering to the gameplay camera, restores the HUD and radar
                // hidden in part 0, and destroys the scripted cameras. Part 20 matches no case, so
                // the sequencer then idles until CleanUp sets -1, while OnCCTV takes 20 as its
                // signal to continue.
                case 18:
                    if (Game.GameTime > Timer)
                    {
                        Function.Call(Hash.STOP_AUDIO_SCENE, "DLC_HEIST_BANK_CCTV_SCENE");
                        DRAW_CCTV = false;
                        CLEAR_TIMECYCLE_MODIFIER();
                        World.RenderingCamera = null;
                        HudandRadar(true, true);
                        World.DestroyAllCameras();
                        CCTVPart = 20;
                    }
                    break;

                default:
                    break;
            }
            // Each case handles one stage and sets MissionProgress to the next stage only when its
            // exit condition holds, so the stage's body runs every frame until then.
            switch (MissionProgress)
            {
                // Does nothing until TriggerScopeOut is 1, then loads and starts the intro
                // cutscene within a single frame and moves to CutscenePlaying.
                case MissionCase.NotOnFleecaScopeOut:
                    if (TriggerScopeOut == 1)
                    {
                        Cutscenes.LoadCutscene("mph_tut_int");
                        // MP_2 is spawned invisible at the player's position and bound to the
                        // cutscene's MP_2 handle; the field keeps it for the closing cutscene in
                        // Passed.
                        MP_2 = World.CreatePed(RequestModel(PedHash.FreemodeMale01), Game.Player.Character.Position);
                        MP_2.IsVisible = false;
                        Cutscenes.REGISTER_ENTITY_FOR_CUTSCENE(MP_2, "MP_2");
                        // The bedroom door is registered only if EclipseTowers holds it; the
                        // cutscene starts either way.
                        if (EclipseTowers.apa_p_mp_door_mpa != null)
                        {
                            Cutscenes.REGISTER_ENTITY_FOR_CUTSCENE(EclipseTowers.apa_p_mp_door_mpa, "bedroom_door");
                        }
                        TalmeraScaleforms.StopAllAnimPostFX();
                        Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 1f);
                        Function.Call(Hash.SET_DITCH_POLICE_MODELS, true);
                        // Takes heist-board control from EclipseTowers and sets its index to 5 for
                        // the mission; PaigeCut gives control back with index 2.
                        EclipseTowers.CONTROLLING_HEI = false;
                        EclipseTowers.index = 5;
                        Game.Player.Character.IsVisible = true;
                        Cutscenes.StartCutscene(true, -771.3888f, 322.205f, 188.9086f, 273.0481f);
                        Cine.CineIn();
                        // Radar zoom 0 lasts for the whole mission and is changed back in CleanUp.
                        Function.Call(Hash.SET_RADAR_ZOOM, 0);
                        Game.Player.WantedLevel = 0;
                        MissionProgress = MissionCase.CutscenePlaying;
                    }
                    break;

                // While the cutscene plays, the heist map scaleform is drawn into the
                // EclipseTowers render target every frame, and text rendering is pointed back at
                // the default target afterwards so later drawing is unaffected. All controls are
                // disabled meanwhile.
                case MissionCase.CutscenePlaying:
                    Function.Call(Hash.SET_SCALEFORM_MOVIE_TO_USE_SUPER_LARGE_RT, EclipseTowers.HEISTMAP_MP, 1);
                    Function.Call(Hash.SET_TEXT_RENDER_ID, EclipseTowers._RenderTarget);
                    Function.Call(Hash.SET_SCRIPT_GFX_DRAW_ORDER, 4);
                    Function.Call(Hash.SET_SCRIPT_GFX_DRAW_BEHIND_PAUSEMENU, 1);
                    Function.Call(Hash.DRAW_SCALEFORM_MOVIE, EclipseTowers.HEISTMAP_MP, 0.125f, 0.5f, 0.25f, 0.99f, 255, 255, 255, 255, 0);
                    Function.Call(Hash.SET_TEXT_RENDER_ID, Function.Call<int>(Hash.GET_DEFAULT_SCRIPT_RENDERTARGET_RENDER_ID));
                    Game.DisableAllControlsThisFrame();
                    // Leaves 1000 ms before the cutscene's total duration, or at once if no
                    // cutscene is active; with a 60000 ms cutscene this fires once the cutscene
                    // time passes 59000.
                    if (Function.Call<int>(Hash.GET_CUTSCENE_TIME) > Function.Call<int>(Hash.GET_CUTSCENE_TOTAL_DURATION) - 1000 || (!Game.IsCutsceneActive))
                    {
                        HudandRadar(false, false);
                        TalmeraScaleforms.PlayAnimPostFX("MP_job_load");
                        Audio.PlaySoundFrontend("SCREEN_FLASH", "CELEBRATION_SOUNDSET");
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "MP_MC_START_HEIST_PREP_NEW");
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "MP_MC_SUSPENSE_HPREP");
                        Function.Call(Hash.SET_GAMEPLAY_CAM_MAX_MOVE_RATIO, 1f);
                        Function.Call(Hash.SET_DITCH_POLICE_MODELS, false);
                        
                        // Spawns Lester's car and Lester outside the building and the two bank
                        // staff peds at the bank, so everything the later stages use exists before
                        // the player gets control.
                        LesterCar = World.CreateVehicle(RequestModel(VehicleHash.Asea), new Vector3(-775.2979f, 293.0519f, 85.21857f), 96.84224f);
                        LesterCar.Mods.PrimaryColor = VehicleColor.MetallicBlue;
                        LesterCar.Mods.SecondaryColor = VehicleColor.MetallicBlue;
                        Lester = World.CreatePed(PedHash.LesterCrest, new Vector3(-777.0479f, 294.1298f, 85.60568f), 296.1308f);
                        // Lester ignores ambient events and cannot be targeted or hurt, so the
                        // failure checks only ever look at the vehicles.
                        Lester.BlockPermanentEvents = true;
                        Lester.CanBeTargetted = false;
                        Lester.IsInvincible = true;
                        LoadDict("anim@heists@fleeca_bank@hostages@intro");
                        LoadDict("anim@heists@fleeca_bank@scope_out@cashier_loop");
                        LoadDict("amb@world_human_hang_out_street@female_hold_arm@idle_a");
                        // pedlist is cleared before the two bank peds are made, and DriveTo later
                        // animates pedlist[0] and pedlist[1].
                        pedlist.Clear();
                        pedcreate(new Vector3(-2960.961f, 482.9686f, 14.69701f), 86.53592f, (PedHash)(-1697435671));
                        pedcreate(new Vector3(-2962.612f, 483.085f, 14.708f), 270f, (PedHash)(-1745486195));
                        World.Weather = Weather.ExtraSunny;
                        World.CurrentTimeOfDay = new TimeSpan(12, 0, 0);
                        // Wait(4000) stalls this script's Tick for four seconds while the
                        // MP_job_load effect plays; nothing else in this class runs meanwhile.
                        Wait(4000);

                        // Only after the wait is the player placed beside Lester's car, the
                        // effects and camera reset, and the title wall started.
                        Game.Player.Character.Position = new Vector3(-776.3499f, 307.6149f, 85.69351f);
                        Game.Player.Character.Heading = 179.7584f;
                        TalmeraScaleforms.StopAllAnimPostFX();
                        World.RenderingCamera = null;
                        Game.Player.Character.Task.ClearAll();
                        Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, 1f);
                        Function.Call(Hash.SET_DITCH_POLICE_MODELS, true);
                        Cine.CineOut();
                        EclipseTowers.Delete_HEISTMAP_MP();
                        introWall = new TalmeraScaleforms.MissionStartWall();
                        introWall.Start();
                        MissionProgress = MissionCase.JobStart;
                    }
                    break;

                // Redraws the title wall every frame until it reports inactive; ON_MISSION is
                // raised only then, and the in-car animation dictionary is preloaded for the bank
                // arrival.
                case MissionCase.JobStart:
                    introWall.Wallcreator("The Fleeca Job - Scope Out", "CELEB_HEIST", "HUD_COLOUR_HSHARD");
                    if (!introWall.IS_WALL_ACTIVE())
                    {
                        ON_MISSION = true;
                        LoadDict("ANIM@HEISTS@FLEECA_BANK@SCOPE_OUT@LESTER_IN_CAR");
                        MissionProgress = MissionCase.GetIn;
                    }
                    break;

                // The first frame only adds the car blip; from the next frame Mission_Controller
                // runs and the car blip hides while the player sits in the car.
                case MissionCase.GetIn:
                    if (LesterCarBlip == null)
                    {
                        LesterCarBlip = LesterCar.AddBlip();
                        AddBlipList(LesterCarBlip);
                    }
                    else
                    {
                        Mission_Controller();
                        Screen.ShowSubtitle("Get in ~d~Lester's car.", 2500);
                        LesterCarBlip.Sprite = BlipSprite.Standard;
                        LesterCarBlip.Color = (BlipColor)54;
                        LesterCarBlip.Name = "Lester's car";
                        if (Game.Player.Character.IsInVehicle(LesterCar) && LesterCarBlip.Alpha != 0)
                        {
                            LesterCarBlip.Alpha = 0;
                        }
                        else
                        {
                            LesterCarBlip.Alpha = 255;
                        }
                    }
                    // On the player's first frame in the car, Lester is sent to the right rear
                    // seat; PlayerInCar keeps the task from being issued again on later frames.
                    if (Game.Player.Character.IsInVehicle(LesterCar) && PlayerInCar == 0)
                    {
                        Lester.Task.EnterVehicle(LesterCar, VehicleSeat.RightRear);
                        PlayerInCar = 1;
                    }
                    // The stage ends only when both are in the car; a running line is stopped
                    // before the boarding conversation starts, and voiceint and a 10000 ms timer
                    // are set for DriveTo.
                    if (Game.Player.Character.IsInVehicle(LesterCar) && Lester.IsInVehicle(LesterCar))
                    {
                        if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                        {
                            Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                        }
                        Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                        Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, Lester, "lester");
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_abaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION , 0, "tusco_asad", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION , 0, "tusco_asae", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION , 0, "tusco_acaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION , 0, "tusco_acab", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION , 0, "tusco_acae", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION , 0, "tusco_acac", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION , 0, "tusco_acad", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION , 0, "tusco_acaf", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.START_SCRIPT_CONVERSATION , 0, 0);
                        voiceint = 0;
                        CREATE_TIMER(10000);
                        MissionProgress = MissionCase.DriveTo;
                    }
                    break;

                // Drive to the bank. The bank blip is created on the first frame and its body runs
                // from the next one, while the blip toggling after the else runs on every frame.
                case MissionCase.DriveTo:
                    if (FleecaBlip == null)
                    {
                        FleecaBlip = World.CreateBlip(new Vector3(-2974.804f, 482.0016f, 14.27723f));
                        AddBlipList(FleecaBlip);
                    }
                    else
                    {
                        FleecaBlip.Sprite = BlipSprite.Standard;
                        FleecaBlip.Color = BlipColor.Yellow;
                        FleecaBlip.Name = "Fleeca Bank";
                        Mission_Controller();
                        // Dialogue chain: at 0 it waits for the boarding conversation to finish,
                        // arms 5000 ms and moves to 2; at 2 the next conversation starts once that
                        // timer passes; at 4 the third starts once the second ends; 7 matches no
                        // branch, so the chain stops there.
                        if (voiceint == 0)
                        {
                            if (!Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                            {
                                CREATE_TIMER(5000);
                                voiceint = 2;
                            }
                        }
                        if (voiceint == 2 && Game.GameTime > Timer)
                        {
                            if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                            {
                                Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                            }
                            Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                            Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, Lester, "lester");
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION , 0, "tusco_adaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION , 0, "tusco_adab", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION , 0, "tusco_adac", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION , 0, "tusco_adad", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION , 0, "tusco_adae", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION , 0, "tusco_adaf", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.START_SCRIPT_CONVERSATION , 0, 0);
                            voiceint = 4;
                        }
                        if (voiceint == 4 && !Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                        {
                            Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                            Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, Lester, "lester");
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_arab", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_arac", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_arad", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_arae", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_araf", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_arag", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_arah", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_araj", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_arak", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
                            voiceint = 7;
                        }
                        // The marker is drawn within 300 m, but only while PointAtBank is 0, so it
                        // goes away once the arrival hint starts.
                        if (Game.Player.Character.Position.DistanceTo(FleecaBlip.Position) < 300f && PointAtBank == 0)
                        {
                            World.DrawMarker(MarkerType.VerticalCylinder, FleecaBlip.Position, Vector3.Zero, Vector3.Zero, new Vector3(0.5f, 0.5f, 1f), Color.FromArgb(189, 156, 9));
                        }
                        // Arrival within 5 m starts the staff idles, hides the bank blip, halts
                        // the car, cuts any running dialogue for one Lester line, and points the
                        // gameplay camera at the bank for 5000 ms under a FocusIn effect.
                        if (Game.Player.Character.Position.DistanceTo(FleecaBlip.Position) < 5f && PointAtBank == 0)
                        {
                            pedlist[0].Task.PlayAnimation("anim@heists@fleeca_bank@scope_out@cashier_loop", "cashier_loop", 500f, -1, AnimationFlags.Loop);
                            pedlist[1].Task.PlayAnimation("amb@world_human_hang_out_street@female_hold_arm@idle_a", "idle_b", 500f, -1, AnimationFlags.Loop);
                            FleecaBlip.Alpha = 0;
                            LesterCar.BringToHalt(1f, -1, false);
                            if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                            {
                                Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                            }
                            Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                            Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, Lester, "lester");
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_afal", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
                            Function.Call(Hash.SET_GAMEPLAY_COORD_HINT, -2968.198f, 482.1341f, 15.464f, 5000, 1000, 1000, 0);
                            TalmeraScaleforms.PlayAnimPostFX("FocusIn");
                            CREATE_TIMER(5000);
                            PointAtBank = 1;
                        }
                        // Moves on only when the hint is over and the 5000 ms timer armed above
                        // has passed, so FocusOut cannot play while the hint is still showing.
                        if (PointAtBank == 1 && !Function.Call<bool>(Hash.IS_GAMEPLAY_HINT_ACTIVE) && Game.GameTime > Timer)
                        {
                            TalmeraScaleforms.PlayAnimPostFX("FocusOut");
                            PointAtBank = 2;
                        }
                        // The in-car scene needs the player within 5 m once PointAtBank is 2; if
                        // the player has driven off, the stage waits for a return, and the marker
                        // is no longer drawn.
                        if (Game.Player.Character.Position.DistanceTo(FleecaBlip.Position) < 5f && PointAtBank == 2)
                        {
                            // Freezes the car, removes control and snaps the car to a fixed spot
                            // and heading, so the synchronized scene, anchored on the car's
                            // position and rotation, lines up with the camera placed just beside
                            // it.
                            LesterCar.IsPositionFrozen = true;
                            TalmeraScaleforms.StopAllAnimPostFX();
                            HudandRadar(false, false);
                            Game.Player.CanControlCharacter = false;
                            Game.Player.Character.CanSwitchWeapons = false;
                            LesCarIntroCam = World.CreateCamera(new Vector3(-2973.51f, 483.96f, 15.50f), new Vector3(0f, 0f, 170.9f), 40f);
                            LesCarIntroCam.Shake(CameraShake.Hand, 1f);
                            World.RenderingCamera = LesCarIntroCam;
                            LesterCar.Position = new Vector3(-2973.606f, 482.1817f, 14.82429f);
                            LesterCar.Heading = 357.4489f;
                            // The phone goes into Lester's left hand for the scene and is deleted
                            // in OnCCTV.
                            LesPhone = World.CreateProp(RequestModel("prop_amb_phone"), Lester.Position, new Vector3(0f, 0f, 0f), false, false);
                            LesPhone.AttachTo(Lester.Bones[Bone.PH_L_Hand], new Vector3(), new Vector3());
                            LoadDict("ANIM@HEISTS@FLEECA_BANK@SCOPE_OUT@LESTER_IN_CAR");
                            // Both peds play their intro clips in one synchronized scene whose
                            // origin is read from the car after it was repositioned above, so the
                            // two animations stay in step with the car and each other.
                            sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, LesterCar.Position.X, LesterCar.Position.Y, LesterCar.Position.Z, LesterCar.Rotation.X, LesterCar.Rotation.Y, LesterCar.Rotation.Z);
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "ANIM@HEISTS@FLEECA_BANK@SCOPE_OUT@LESTER_IN_CAR", "driver_intro", 1f, -1f, 3341, 16, 1148846080, 0);
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Lester, sceneanim, "ANIM@HEISTS@FLEECA_BANK@SCOPE_OUT@LESTER_IN_CAR", "lester_intro", 1f, -1f, 3341, 16, 1148846080, 0);

                            if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                            {
                                Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                            }
                            Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                            Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, Lester, "lester");
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_afak", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
                            // Wait(5000) holds the script on the arrival shot while Lester's line
                            // plays; after it, CCTVPart 0 starts the sequencer, which in turn
                            // waits for the line to end.
                            Wait(5000);
                            CCTVPart = 0;
                            MissionProgress = MissionCase.OnCCTV;
                        }
                    }
                    // The car blip and the bank blip are toggled against each other every frame:
                    // in the car the bank blip and its route show and the car blip hides; out of
                    // the car the reverse, with a prompt to get back in.
                    if (Game.Player.Character.IsInVehicle(LesterCar))
                    {
                        if (LesterCarBlip.Alpha != 0)
                        {
                            LesterCarBlip.Alpha = 0;
                        }
                        if (!(FleecaBlip.Alpha == 255))
                        {
                            FleecaBlip.Alpha = 255;
                        }
                        if (!FleecaBlip.ShowRoute)
                        {
                            FleecaBlip.ShowRoute = true;
                        }
                        Screen.ShowSubtitle("Take ~b~Lester ~w~to the ~y~Fleeca Bank.", 2500);
                    }
                    if (!Game.Player.Character.IsInVehicle(LesterCar))
                    {
                        if (!(LesterCarBlip.Alpha == 255))
                        {
                            LesterCarBlip.Alpha = 255;
                        }
                        if (FleecaBlip.Alpha != 0)
                        {
                            FleecaBlip.Alpha = 0;
                        }
                        if (FleecaBlip.ShowRoute)
                        {
                            FleecaBlip.ShowRoute = false;
                        }
                        Screen.ShowSubtitle("Get in ~d~Lester's car.", 2500);
                    }
                    break;

                // Waits on the CCTV sequencer, which runs at the top of Tick; the bank blip is
                // removed on the first frame here.
                case MissionCase.OnCCTV:
                    if (FleecaBlip != null)
                    {
                        FleecaBlip.Delete();
                        FleecaBlip = null;
                    }
                    Mission_Controller();
                    // && binds before ||, so this reads as part 5 or part 6, each with ResAnim 0.
                    // While CAM_04 is on screen, the scene animations are cleared and both peds
                    // are set back into their seats, out of view behind the CCTV shot, and ResAnim
                    // stops it from repeating.
                    if (CCTVPart == 5 && ResAnim == 0 || CCTVPart == 6 && ResAnim == 0)
                    {
                        if (LesPhone != null)
                        {
                            LesPhone.Delete();
                            LesPhone = null;
                        }
                        Lester.Task.ClearAll();
                        Game.Player.Character.Task.ClearAll();
                        Lester.SetIntoVehicle(LesterCar, VehicleSeat.RightRear);
                        Game.Player.Character.SetIntoVehicle(LesterCar, VehicleSeat.Driver);
                        ResAnim = 1;
                    }
                    // At part 20 the shots are over: Lester plays one line, the Granger with its
                    // attached prop and Paige are spawned at the factory, the car is released,
                    // control is returned, and a 20000 ms timer delays GoToFac's dialogue.
                    if (CCTVPart == 20)
                    {
                        if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                        {
                            Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                        }
                        Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                        Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, Lester, "lester");
                        Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_agaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                        Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
                        voiceint = 0;
                        Granger = World.CreateVehicle(RequestModel(VehicleHash.Granger), new Vector3(716.752f, -989.831f, 23.067f), 276.7847f);
                        Granger.Mods.PrimaryColor = VehicleColor.MetallicBlack;
                        Granger.Mods.SecondaryColor = VehicleColor.MetallicBlack;
                        Granger.Mods.InstallModKit();
                        Hei_Prop = World.CreateProp(RequestModel("hei_prop_hei_ammo_pile_02"), Granger.Position, new Vector3(0f, 0f, 0f), false, false);
                        // The prop sits 2 m back from the Granger's centre and 0.25 m up, turned
                        // 90 degrees.
                        Hei_Prop.AttachTo(Granger, new Vector3(0f, -2f, 0.25f), new Vector3(0f, 0f, 90f));
                        Paige = World.CreatePed(RequestModel(PedHash.Paige), new Vector3(724.8343f, -988.7752f, 24.11827f), 0);
                        // Paige cannot be hurt, ignores ambient events and keeps her tasks; Lester
                        // is also set to keep his, so the enter-vehicle tasks in GoToFac and
                        // Deliver are not dropped.
                        Paige.IsInvincible = true;
                        Paige.BlockPermanentEvents = true;
                        Paige.AlwaysKeepTask = true;
                        Lester.AlwaysKeepTask = true;
                        LesterCar.StopBringingToHalt();
                        LesterCar.IsPositionFrozen = false;
                        Game.Player.CanControlCharacter = true;
                        Game.Player.Character.CanSwitchWeapons = true;
                        CREATE_TIMER(20000);
                        MissionProgress = MissionCase.GoToFac;
                    }
                    break;

                // Drive to the factory. Unlike the bank stage, the blip is created and styled in
                // the same frame, because the second check is a separate if.
                case MissionCase.GoToFac:
                    if (FactoryBlip == null)
                    {
                        FactoryBlip = World.CreateBlip(new Vector3(710.1364f, -979.1141f, 23.12853f));
                        AddBlipList(FactoryBlip);
                        FactoryBlip.ShowRoute = true;
                    }
                    if (FactoryBlip != null)
                    {
                        FactoryBlip.Sprite = BlipSprite.Standard;
                        FactoryBlip.Color = BlipColor.Yellow;
                        FactoryBlip.Name = "Lester's Factory";
                        Mission_Controller();
                        // Dialogue chain: at 0, once the 20000 ms timer from OnCCTV passes, a long
                        // conversation starts and voiceint becomes 1; at 1 the next starts when
                        // that one ends; 2 ends the chain.
                        if (voiceint == 0 && Game.GameTime > Timer)
                        {
                            if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                            {
                                Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                            }
                            Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                            Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, Lester, "lester");
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ahaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ahab", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ahad", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ahac", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_aiaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_aiab", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_aiac", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_aiad", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_aiae", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_aiaf", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_aiag", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
                            voiceint = 1;
                        }
                        if (voiceint == 1 && !Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                        {
                            Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                            Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, Lester, "lester");
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajab", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajah", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajak", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajal", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajam", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajan", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajao", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajap", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajaq", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajar", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajas", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajat", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajau", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_ajav", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
                            voiceint = 2;
                        }
                        if (Game.Player.Character.Position.DistanceTo(FactoryBlip.Position) < 300f)
                        {
                            World.DrawMarker(MarkerType.VerticalCylinder, FactoryBlip.Position, Vector3.Zero, Vector3.Zero, new Vector3(0.5f, 0.5f, 1f), Color.FromArgb(189, 156, 9));
                        }
                        // Arrival within 5 m halts Lester's car, deletes the factory blip, plays
                        // one line and sends Lester and Paige to the Granger's rear seats before
                        // switching to Deliver.
                        if (Game.Player.Character.Position.DistanceTo(FactoryBlip.Position) < 5f)
                        {
                            Task = 0;
                            LesterCar.BringToHalt(1f, -1, false);
                            FactoryBlip.Delete();
                            Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                            Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, Lester, "lester");
                            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_akaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                            Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
                            Lester.Task.EnterVehicle(Granger, VehicleSeat.RightRear);
                            Paige.Task.EnterVehicle(Granger, VehicleSeat.LeftRear);
                            MissionProgress = MissionCase.Deliver;
                        }
                        // Same in-car and out-of-car blip toggling as the bank stage, with the
                        // factory blip in place of the bank blip.
                        if (Game.Player.Character.IsInVehicle(LesterCar))
                        {
                            if (LesterCarBlip.Alpha != 0)
                            {
                                LesterCarBlip.Alpha = 0;
                            }
                            if (!(FactoryBlip.Alpha == 255))
                            {
                                FactoryBlip.Alpha = 255;
                            }
                            if (!FactoryBlip.ShowRoute)
                            {
                                FactoryBlip.ShowRoute = true;
                            }
                            Screen.ShowSubtitle("Take ~b~Lester ~w~to his ~y~factory.", 2500);
                        }
                        if (!Game.Player.Character.IsInVehicle(LesterCar))
                        {
                            if (!(LesterCarBlip.Alpha == 255))
                            {
                                LesterCarBlip.Alpha = 255;
                            }
                            if (FactoryBlip.Alpha != 0)
                            {
                                FactoryBlip.Alpha = 0;
                            }
                            if (FactoryBlip.ShowRoute)
                            {
                                FactoryBlip.ShowRoute = false;
                            }
                            Screen.ShowSubtitle("Get in ~d~Lester's car.", 2500);
                        }
                    }
                    break;

                // Deliver the Granger; Mission_Controller now fails the mission on the Granger and
                // no longer on Lester's car.
                case MissionCase.Deliver:
                    Mission_Controller();
                    // A companion who is not in the Granger is sent to it again whenever the
                    // shared Timer has passed, and 30000 ms is armed after each retry. If both are
                    // out on the same frame, only Lester is retried, because his branch arms the
                    // timer before Paige's test runs.
                    if (LesterTask == 0 && !Lester.IsInVehicle(Granger) && Game.GameTime > Timer)
                    {
                        Lester.Task.EnterVehicle(Granger, VehicleSeat.RightRear);
                        CREATE_TIMER(30000);
                    }
                    if (PaigeTask == 0 && !Paige.IsInVehicle(Granger) && Game.GameTime > Timer)
                    {
                        Paige.Task.EnterVehicle(Granger, VehicleSeat.LeftRear);
                        CREATE_TIMER(30000);
                    }
                    // On the first frame the car blip is deleted, voiceint reset and the Granger
                    // blip created; the else branch runs from the next frame.
                    if (GrangerBlip == null && Granger != null)
                    {
                        voiceint = 0;
                        if (LesterCarBlip != null)
                        {
                            LesterCarBlip.Delete();
                        }
                        GrangerBlip = Granger.AddBlip();
                        AddBlipList(GrangerBlip);
                    }
                    else
                    {
                        if (!Game.Player.Character.IsInVehicle(Granger))
                        {
                            Screen.ShowSubtitle("Get in the ~d~Granger.", 2500);
                            if (!(GrangerBlip.Alpha == 255))
                            {
                                GrangerBlip.Alpha = 255;
                            }
                            if (DeliverBlip != null)
                            {
                                if (DeliverBlip.Alpha != 0)
                                {
                                    DeliverBlip.Alpha = 0;
                                }
                                if (DeliverBlip.ShowRoute)
                                {
                                    DeliverBlip.ShowRoute = false;
                                }
                            }
                        }
                        if (Game.Player.Character.IsInVehicle(Granger))
                        {
                            if (GrangerBlip.Alpha != 0)
                            {
                                GrangerBlip.Alpha = 0;
                            }
                        }
                        // The wait prompt shows while the player is in the Granger and either
                        // companion is not.
                        if (Game.Player.Character.IsInVehicle(Granger) && !Lester.IsInVehicle(Granger) || 
                            Game.Player.Character.IsInVehicle(Granger) && !Paige.IsInVehicle(Granger))
                        {
                            Screen.ShowSubtitle("Wait for your ~b~team ~w~to enter the ~d~Granger.", 2500);
                        }
                        // The garage blip and route show only while all three are in the Granger;
                        // when the player leaves, the branch above hides the blip and turns its
                        // route off.
                        if (Game.Player.Character.IsInVehicle(Granger) && Lester.IsInVehicle(Granger) && Paige.IsInVehicle(Granger))
                        {
                            Screen.ShowSubtitle("Deliver the ~d~Granger ~w~to the ~y~garage.", 2500);
                            if (DeliverBlip == null)
                            {
                                DeliverBlip = World.CreateBlip(new Vector3(-796.1212f, 311.7817f, 84.72735f));
                                AddBlipList(GrangerBlip);
                            }
                            if (DeliverBlip != null)
                            {
                                DeliverBlip.Sprite = BlipSprite.Standard;
                                DeliverBlip.Color = BlipColor.Yellow;
                                if (!(DeliverBlip.Alpha == 255))
                                {
                                    DeliverBlip.Alpha = 255;
                                }
                                if (!DeliverBlip.ShowRoute)
                                {
                                    DeliverBlip.ShowRoute = true;
                                }
                                if (Game.Player.Character.Position.DistanceTo(DeliverBlip.Position) < 300f)
                                {
                                    World.DrawMarker(MarkerType.VerticalCylinder, DeliverBlip.Position, Vector3.Zero, Vector3.Zero, new Vector3(0.5f, 0.5f, 1f), Color.FromArgb(189, 156, 9));
                                }
                                // Arrival within 5 m stops the Granger and any dialogue, raises
                                // preppassedscreen and moves to Passed.
                                if (Game.Player.Character.Position.DistanceTo(DeliverBlip.Position) < 5f)
                                {
                                    if (DeliverBlip != null)
                                    {
                                        DeliverBlip.Delete();
                                    }
                                    Granger.BringToHalt(1f, -1, false);
                                    if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                                    {
                                        Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                                    }
                                    TalmeraScaleforms.preppassedscreen = 1;
                                    MissionProgress = MissionCase.Passed;
                                }
                            }
                        }
                        GrangerBlip.Sprite = BlipSprite.Standard;
                        GrangerBlip.Color = (BlipColor)54;
                        GrangerBlip.Name = "Granger";
                        // The dialogue needs both companions seated, not merely in the vehicle. At
                        // 0 a two-line exchange starts with a 10000 ms timer, at 1 the long
                        // exchange starts once that passes, and 2 ends the chain. Slots 0 and 1
                        // from ADD_PED_TO_CONVERSATION tie Lester and Paige to the speaker numbers
                        // used in each line.
                        if (Game.Player.Character.IsInVehicle(Granger) && Lester.IsSittingInVehicle(Granger) && Paige.IsSittingInVehicle(Granger))
                        {
                            if (voiceint == 0)
                            {
                                if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                                {
                                    Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                                }
                                Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                                Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, Lester, "lester");
                                Function.Call(Hash.ADD_PED_TO_CONVERSATION, 1, Paige, "paige");
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_alaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 1, "tusco_amaa", "paige", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
                                CREATE_TIMER(10000);
                                voiceint = 1;
                            }
                            if (voiceint == 1 && Game.GameTime > Timer)
                            {
                                Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
                                Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, Lester, "lester");
                                Function.Call(Hash.ADD_PED_TO_CONVERSATION, 1, Paige, "paige");
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_anaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_aoaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 1, "tusco_aoab", "paige", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 1, "tusco_aoac", "paige", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 1, "tusco_aoad", "paige", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_aoae", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 1, "tusco_aoaf", "paige", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 1, "tusco_aoag", "paige", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 1, "tusco_aoah", "paige", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 1, "tusco_aoai", "paige", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 1, "tusco_aoaj", "paige", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_aoak", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 1, "tusco_aoal", "paige", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 1, "tusco_aoam", "paige", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_aoan", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 1, "tusco_aoao", "paige", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_aoap", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_aoaq", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tusco_aoar", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 1, "tusco_aoas", "paige", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
                                Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
                                voiceint = 2;
                            }
                        }
                    }
                    break;

                // Shows the passed screen each frame until scaleformshowing goes false, then moves
                // the player into the apartment and looks for the bedroom door prop within 1.5 m.
                case MissionCase.Passed:
                    TalmeraScaleforms.setuppassedscale(1000, 2000, 15);
                    if (!TalmeraScaleforms.scaleformshowing)
                    {
                        Game.Player.Character.Position = new Vector3(-767.0649f, 333.1606f, 196.2355f);
                        Prop[] nearbydoor = World.GetNearbyProps(new Vector3(-767.0649f, 333.1606f, 196.2355f), 1.5f, new Model[] { new Model("apa_p_mp_door_mpa") });
                        // If no door is found, the stage stays in Passed and tries again,
                        // teleporting again, on the next frame. For a matching prop the map and
                        // board are reloaded, the closing cutscene starts with the door and MP_2
                        // registered, and completion is saved through scriptSettings and
                        // LosSantosHeists.FleecaScopeOut before PaigeCut.
                        if (nearbydoor.Length > 0)
                        {
                            for (int i = 0; i < nearbydoor.Length; i++)
                            {
                                if (nearbydoor[i].Model == new Model("apa_p_mp_door_mpa"))
                                {
                                    EclipseTowers.apa_p_mp_door_mpa = nearbydoor[i];
                                    EclipseTowers.Delete_HEISTMAP_MP();
                                    EclipseTowers.Request_HEISTMAP_MP();
                                    TalmeraScaleforms.Delete_HEIST_MP();
                                    TalmeraScaleforms.Request_HEIST_MP();
                                    OGHeistBoard.FleecaScopeOutCut_Setup();
                                    Cutscenes.LoadCutscene("mph_tut_mid");
                                    Cutscenes.REGISTER_ENTITY_FOR_CUTSCENE(EclipseTowers.apa_p_mp_door_mpa, "bedroom_door");
                                    Cutscenes.REGISTER_ENTITY_FOR_CUTSCENE(MP_2, "MP_2");
                                    MP_2.IsVisible = false;
                                    Cutscenes.StartCutscene(true, -771.3888f, 322.205f, 188.9086f, 273.0481f);
                                    Cine.CineIn();
                                    scriptSettings.SetValue("FLEECA", "ScopeOut", true);
                                    scriptSettings.Save();
                                    LosSantosHeists.FleecaScopeOut = true;
                                    MissionProgress = MissionCase.PaigeCut;
                                }
                            }
                        }
                    }
                    break;

                // Same render-target drawing as CutscenePlaying, plus the heist board, for the
                // closing cutscene.
                case MissionCase.PaigeCut:
                    Function.Call(Hash.SET_SCALEFORM_MOVIE_TO_USE_SUPER_LARGE_RT, EclipseTowers.HEISTMAP_MP, 1);
                    Function.Call(Hash.SET_TEXT_RENDER_ID, EclipseTowers._RenderTarget);
                    Function.Call(Hash.SET_SCRIPT_GFX_DRAW_ORDER, 4);
                    Function.Call(Hash.SET_SCRIPT_GFX_DRAW_BEHIND_PAUSEMENU, 1);
                    Function.Call(Hash.DRAW_SCALEFORM_MOVIE, EclipseTowers.HEISTMAP_MP, 0.125f, 0.5f, 0.25f, 0.99f, 255, 255, 255, 255, 0);
                    Function.Call(Hash.SET_TEXT_RENDER_ID, Function.Call<int>(Hash.GET_DEFAULT_SCRIPT_RENDERTARGET_RENDER_ID));
                    OGHeistBoard.DrawHeistBoard(-760.9640f, 332.5122f, 197.6086f);
                    Game.DisableAllControlsThisFrame();

                    // Leaves 2000 ms before the end, or once the cutscene stops. CleanUp runs
                    // here, the EclipseTowers blip is removed, and heist-board control goes back
                    // to EclipseTowers at index 2 with its camera forced.
                    if (Function.Call<int>(Hash.GET_CUTSCENE_TIME) > Function.Call<int>(Hash.GET_CUTSCENE_TOTAL_DURATION) - 2000 || (!Game.IsCutsceneActive))
                    {
                        Cine.CineOut();
                        CleanUp();
                        ON_MISSION = false;
                        EclipseTowers.index = 2;
                        if (EclipseTowers.EclipseTowersBlip != null)
                        {
                            EclipseTowers.EclipseTowersBlip.Delete();
                            EclipseTowers.EclipseTowersBlip = null;
                        }
                        EclipseTowers.CONTROLLING_HEI = true;
                        EclipseTowers.FORCE_CAM();
                        MissionProgress = MissionCase.NotOnFleecaScopeOut;
                    }
                    break;

                // Failure stage: stops any dialogue and keeps the failed screen up with
                // Fail_Reason, or with a fixed message if it is null.
                case MissionCase.ScopeOutFail:
                    if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING))
                    {
                        Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                    }
                    TalmeraScaleforms.missionfailedscale("SETUP", 100, 10, 0, Fail_Reason ?? "The Granger was destroyed");
                    // Once the failed screen has closed, the player is placed outside beside the
                    // starting spot, the state is cleaned up and the mission returns to idle.
                    if (!TalmeraScaleforms.scaleformshowing)
                    {
                        ON_MISSION = false;
                        Game.Player.Character.Position = new Vector3(-777.8669f, 297.1473f, 85.7647f);
                        Game.Player.Character.Heading = -173f;
                        CleanUp();
                        MissionProgress = MissionCase.NotOnFleecaScopeOut;
                    }
                    break;      
            }
        }
    }
}
