/*
 * Runs a multi-stage mission as a per-tick state machine. Each frame, onTick first advances a
 * chain of voice clips, then the garage cutscene when LSPDCutActive is set, then the step named by
 * MissionProgress. Almost all state lives in public static fields, so the mission steps,
 * Mission_Controller, Fail_Control and CleanUp all read and write the same entities, blips and
 * counters. A run starts once TriggerPrep2 is 1 and moves forward one MissionCase at a time. Each
 * step creates what it needs when its field is null and deletes it before moving on. A fail and
 * PrepPassed both end in CleanUp and return MissionProgress to NotOnPrep2, ready for the next run.
 */
using System;
using GTA;
using GTA.UI;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;
using GTA.Math;
using GTA.Native;
using System.Drawing.Design;
using LosSantosHeists;
using LanviTec.Heists;
using LanviTec.Scaleforms;
using Control = GTA.Control;
using static LosSantosHeists.LosSantosHeists;

namespace LosSantosHeists
{
    /// <summary>
    /// As a Script, this class gets onTick from the host every frame and OnShutdown when it is
    /// aborted. Most of its fields are static, which lets the static Mission_Controller,
    /// Fail_Control and CleanUp reach them without an instance.
    /// </summary>
    class Prep2Bahama : Script
    {
        #region Variables

        #region Runtime
        /// <summary>
        /// Start request: the NotOnPrep2 step begins a run when this is 1, and CleanUp sets it back
        /// to 0. Nothing in this class sets it to 1.
        /// </summary>
        public static int TriggerPrep2 = 0;
        public static int Shard = -1;

        public static bool Prep2Active = false;
        public static bool ShardActive = false;
        /// <summary>
        /// Gates the cutscene switch in onTick. EMPOn sets it together with LSPDCut = 0, and the
        /// cutscene's last step clears it.
        /// </summary>
        public static bool LSPDCutActive = false;
        public static bool HardMode = false;
        public static bool scaleformshowing = false;
        /// <summary>
        /// Step of the garage cutscene, 0 to 4 while it runs and -1 when idle.
        /// </summary>
        public static int LSPDCut = -1;

        public static int ShardTimer = 0;

        public static int shardtimer = 0;
        public static int docheckTimer = 0;
        /// <summary>
        /// Deadline in Game.GameTime milliseconds, used twice per run: 10 s from a successful hack
        /// to the blackout, then 4 s from reaching the exit to the cutscene.
        /// </summary>
        public static int EMPTimer = 0;
        public static int alertTimer = 0;
        public static int guardTimer = 0;
        public static int LSPDCutTimer = 0;

        public static int check = 0;

        /// <summary>
        /// Boarding steps in EnterTruck. At 0 the player has not yet been tasked to board, and 1
        /// means the enter task was given. At 2 the driver is sent on to the airport, after which
        /// it returns to 0.
        /// </summary>
        public static int entercheck = 0;
        public static int check3 = 0;
        public static int docheck = 0;

        public static int alertcheck1 = 0;
        public static int alertcheck2 = 0;
        public static int alertcheck3 = 0;
        public static int alertcheck4 = 0;
        public static int alertcheck5 = 0;

        public static int fail = 0;
        public static int walkcheck = 0;
        #endregion
        /// <summary>
        /// Start position of the safehouse phone clip, read from the animation with
        /// GET_ANIM_INITIAL_OFFSET_POSITION in Prep2Start.
        /// </summary>
        private Vector3 Prep2PhonePOS;
        /// <summary>
        /// Boarding spot behind the van, recomputed every tick from the van's current position and
        /// heading so that it follows the van as it moves.
        /// </summary>
        private Vector3 PounderBehindPOS;
        /// <summary>
        /// Chosen once in LoadInBank and read in DoVoltlabHack to decide where the cutter bag is
        /// placed.
        /// </summary>
        public static int PlasmaSpawnRNG;
        public static int CopRNG;
        public static int JobRP;
        /// <summary>
        /// Handle of the synchronized scene made in cutscene step 0. Later steps poll its phase,
        /// which runs from 0 to 1, to time the door, the camera cuts and the end of the scene.
        /// </summary>
        public static int HitButton;
        /// <summary>
        /// Cover point handle from ADD_COVER_POINT. It is made only when no scripted cover point
        /// exists at those coordinates, and the player is then put into it.
        /// </summary>
        public static int cover;
        public static int check2;
        public static int sup;
        /// <summary>
        /// Current mission step. Enum order matters here: Mission_Controller compares with &gt;, so
        /// every value declared after LoadInBank counts as being inside the bank for the guard and
        /// box upkeep.
        /// </summary>
        public static MissionCase MissionProgress;
        #region blips
        public static Blip GoToPOSBlip;
        public static Blip PostOPBlip;
        public static Blip LSIABlip;
        public static Blip GoInsideBankBlip;
        public static Blip VoltageBlip;
        public static Blip PlasamBlip;
        public static Blip LeaveBankBlip;
        #endregion
        #region Vehicles
        public static Vehicle PostOP;

        public static Vehicle Rancher1;
        public static Vehicle Rancher2;
        public static Vehicle Rancher3;
        public static Vehicle Rancher4;
        #endregion

        #region peds 
        public static Ped PostOPDriver;

        public static SneakyPed SGuard1;
        public static SneakyPed SGuard2;
        public static SneakyPed SGuard3;
        public static SneakyPed SGuard4;
        public static SneakyPed SGuard5;




        public static Ped Cop1;
        public static Ped Cop2;
        public static Ped Cop3;
        public static Ped Cop4;
        public static Ped Cop5;
        public static Ped Cop6;
        public static Ped Cop7;
        public static Ped Cop8;

        public static List<Ped> guards = new List<Ped>();

        #endregion

        #region props
        public static Prop ElecBox;
        public static Prop PlasmaBag;
        /// <summary>
        /// Garage door prop found near the button in cutscene step 0 and animated open in step 1.
        /// </summary>
        Prop Door;
        #endregion
        #region Camera
        /// <summary>
        /// Script cameras for the garage cutscene. Camera 1 blends into 2 and camera 3 blends into
        /// 4, while camera 5 is a hard cut near the end of the scene.
        /// </summary>
        Camera LSPDCutCam1;
        Camera LSPDCutCam2;
        Camera LSPDCutCam3;
        Camera LSPDCutCam4;
        Camera LSPDCutCam5;
        #endregion
        #region Scaleforms
        /// <summary>
        /// Shard shown when a run starts. Prep2Start waits for it to finish before moving on, then
        /// drops it.
        /// </summary>
        public static TalmeraScaleforms.Midsized_Shard PrepStartShard = new TalmeraScaleforms.Midsized_Shard();
        /// <summary>
        /// A new shard is made for each fail. Fail_Control step 1 waits for IS_SHARD_COMPLETE
        /// before resetting the run and then sets the field to null.
        /// </summary>
        public static TalmeraScaleforms.Midsized_Shard FailShard = new TalmeraScaleforms.Midsized_Shard();
        #endregion

        #region Songs
        private SoundPlayer LEV_BANK_SONG;

        #endregion



        #region Enums                                                                                        
        /// <summary>
        /// Listed in the order a run passes through the steps. The &gt; comparisons in
        /// Mission_Controller rely on this order.
        /// </summary>
        public enum MissionCase
        {
            NotOnPrep2,
            Prep2Start,
            GoToPOS,
            LoadBandito,
            AttackTruck,
            LoadOutBandito,
            EnterTruck,
            LoadNorthYankton,
            GoInsideBank,
            LoadInBank,
            DoVoltlabHack,
            WaitEMP,
            FindBag,
            CollectBag,
            LeaveBank,
            EMPOn,
            Escape,
            PrepPassed
        };
        #endregion


        #region VoiceLines
        private SoundPlayer INTRO_LINE1_PREP2;
        public SoundPlayer INTRO_FOXLINE_PREP2;
        public SoundPlayer INTRO_YANGYLINE2_PREP2;
        public SoundPlayer FOX_TALK_PLANPREP2;
        public SoundPlayer YANGY_TALK_PLANPREP2;
        public SoundPlayer FOX_EXP_CUTPREP2;
        public SoundPlayer YANGY_EXP_CUTPREP2;
        public SoundPlayer IN_BANDITO_PREP2;
        public SoundPlayer PISS_LINE;
        public SoundPlayer FIN_PREP2;
        #endregion

        #region VoiceLineCaseVariables
        /// <summary>
        /// Step of the intro voice chain. At -1 it is idle and 0 starts the first clip, while 1 to
        /// 5 each wait for the previous clip to finish before starting the next.
        /// </summary>
        private int Voiceline = -1;
        private int VoicelineTimer = 0;
        #endregion

        #region RCBandito
        /// <summary>
        /// Created in LoadBandito and ticked through Run() in AttackTruck and LoadOutBandito. It is
        /// disposed and set to null when the player leaves it.
        /// </summary>
        public static RCBandito bandito;
        #endregion
        #endregion


        #region Main
        #region Initializer 
        /// <summary>
        /// Hooks onTick to every frame and OnShutdown to the script being aborted, so spawned
        /// entities are removed even if the script stops part way through a run.
        /// </summary>
        public Prep2Bahama()
        {
            Tick += onTick;
            Aborted += OnShutdown;
        }
        #endregion
        #endregion

        #region Functions
        #region Mission_Controller
        /// <summary>
        /// Per-tick upkeep called by most steps: it drives the guards' checks, keeps the box
        /// frozen, then runs Fail_Control. Fail_Control can reset the whole run inside this call.
        /// For that reason the bank steps test for NotOnPrep2 right after it and break, rather than
        /// touch entities that CleanUp has already deleted.
        /// </summary>
        public static void Mission_Controller()
        {
            #region Guards

            // The guards are only created at the end of LoadInBank, so their checks start from
            // DoVoltlabHack. The null tests skip a guard that was never made or has already been
            // removed.
            if (MissionProgress > MissionCase.LoadInBank)
            {

                #region SGuard1

                if (SGuard1 != null) { SGuard1.CheckPed(); }

                #endregion
                #region SGuard2

                if (SGuard2 != null) { SGuard2.CheckPed(); }

                #endregion
                #region SGuard3

                if (SGuard3 != null) { SGuard3.CheckPed(); }

                #endregion
                #region SGuard4

                if (SGuard4 != null) { SGuard4.CheckPed(); }

                #endregion
                #region SGuard5

                if (SGuard5 != null) { SGuard5.CheckPed(); }

                #endregion

            }
            #endregion
            #region ElecBox

            if (MissionProgress > MissionCase.LoadInBank)
            {

                // Refreezes the box on any tick where it is found unfrozen, so the hack prop stays
                // fixed in place for the whole bank section.
                if (ElecBox != null && !ElecBox.IsPositionFrozen) { ElecBox.IsPositionFrozen = true; }

            }

            #endregion

            // Runs after the guard checks, so the fail tests see any alert raised by this tick's
            // CheckPed calls.
            Fail_Control();

        }
        #endregion
        #region Fail_Control
        /// <summary>
        /// At 0 the fail conditions are watched. At 1 the method waits for the fail shard and then
        /// resets the run.
        /// </summary>
        public static int FailControlIndex = 0;

        /// <summary>
        /// Set only by the fail for a destroyed RC Bandito. Nothing in this class clears it.
        /// </summary>
        public static bool RCBanditoFail = false;

        /// <summary>
        /// Each fail is tied to the steps where its entity matters. The car counts in AttackTruck
        /// and LoadOutBandito, the van and its driver count through EnterTruck, and the guards'
        /// alert counts from the hack to leaving the bank. Any hit shows a shard and moves to step
        /// 1, and nothing is torn down until that shard has played.
        /// </summary>
        public static void Fail_Control()
        {
            switch (FailControlIndex)
            {
                case 0:

                    #region RC Bandito

                    // Both sides of | are plain comparisons, so evaluating both does no harm. The
                    // handle check is needed because bandito itself stays non-null in these two
                    // steps until the player leaves the car.
                    if (MissionProgress == MissionCase.AttackTruck | MissionProgress == MissionCase.LoadOutBandito)
                    {
                        if (bandito.handle != null)
                        {

                            if (bandito.handle.IsConsideredDestroyed)
                            {

                                #region FailControl
                                FailShard = new TalmeraScaleforms.Midsized_Shard();
                                FailShard.Shard_In("PREP FAILED", "RC Bandito Destroyed", 2, 0.3f, 1);
                                RCBanditoFail = true;
                                FailControlIndex = 1;

                                #endregion

                            }
                        }
                    }

                    #endregion
                    #region Post OP Van

                    // EnterTruck is included because the van has to survive until the player has
                    // ridden it to the airport.
                    if (MissionProgress == MissionCase.AttackTruck || MissionProgress == MissionCase.LoadOutBandito || MissionProgress == MissionCase.EnterTruck)
                    {
                        if (PostOP != null)
                        {
                            if (PostOP.IsConsideredDestroyed)
                            {

                                #region FailControl
                                FailShard = new TalmeraScaleforms.Midsized_Shard();
                                FailShard.Shard_In("PREP FAILED", "Post OP Van Destroyed", 2, 0.3f, 1);
                                FailControlIndex = 1;

                                #endregion

                            }
                        }
                    }

                    #endregion
                    #region PostOPDriver

                    if (MissionProgress == MissionCase.AttackTruck || MissionProgress == MissionCase.LoadOutBandito || MissionProgress == MissionCase.EnterTruck)
                    {
                        if (PostOPDriver != null)
                        {
                            if (!PostOPDriver.IsAlive)
                            {
                                #region FailControl
                                FailShard = new TalmeraScaleforms.Midsized_Shard();
                                FailShard.Shard_In("PREP FAILED", "The Post OP driver was killed", 2, 0.3f, 1);
                                FailControlIndex = 1;

                                #endregion

                            }
                        }
                    }
                    #endregion
                    #region Alert
                    // Alerted is a single static flag on SneakyPed, so one guard noticing the
                    // player fails the run. CleanUp clears it for the next run.
                    if (MissionProgress == MissionCase.DoVoltlabHack || MissionProgress == MissionCase.WaitEMP || MissionProgress == MissionCase.FindBag || MissionProgress == MissionCase.CollectBag || MissionProgress == MissionCase.LeaveBank)
                    {
                        if (SneakyPed.Alerted)
                        {
                            FailShard = new TalmeraScaleforms.Midsized_Shard();
                            FailShard.Shard_In("PREP FAILED", "You alerted the guards", 2, 0.3f, 1);
                            FailControlIndex = 1;
                        }
                    }
                    #endregion

                    break;
                case 1:

                    // Step 1 polls once per tick. Once the shard is done, the fades and Waits
                    // block this script for about 2 s while the player is moved back.
                    if (FailShard.IS_SHARD_COMPLETE())
                    {
                        FailShard = null;
                        Screen.FadeOut(1000);
                        Script.Wait(1000);
                        // Moves the player to a fixed spot and heading behind the black screen, so
                        // the teardown below is not seen.
                        Game.Player.Character.Position = new Vector3(-777.8669f, 297.1473f, 85.7647f);
                        Game.Player.Character.Heading = -173f;

                        // NotOnPrep2 is the value the bank steps test after Mission_Controller
                        // returns, so they stop before using entities that CleanUp deletes next.
                        MissionProgress = MissionCase.NotOnPrep2;
                        CleanUp();
                        ON_MISSION = false;
                        Script.Wait(1000);
                        Screen.FadeIn(1000);
                        // Back to 0, so that the next run of this mission checks failures again.
                        FailControlIndex = 0;
                    }
                    break;
            }

        }
        #endregion
        #region CleanUp
        /// <summary>
        /// Undoes whatever a run may have created, whichever step it stopped in. Each field is
        /// deleted only if set and then nulled, so the null checks in the steps create it again on
        /// the next run. With nothing spawned, every test here simply skips its delete.
        /// </summary>
        public static void CleanUp()
        {

            // Shared state goes back first: the guard alert, the wanted level, the blackout from
            // the EMP, the score music and the duffel added when the cutter was taken.
            SneakyPed.Alerted = false;
            Game.Player.WantedLevel = 0;
            World.Blackout = false;
            Score.STOP_GTAO_SCORE();
            OnTheGoLooting.trollygrabs.DelDuffel();

            // Unloads the interior that EnterTruck loaded. Setting TriggerPrep2 to 0 keeps the
            // idle step from starting a new run straight away.
            Interiors.RemoveNorthYankton();
            Bar.barperc = 0;
            TriggerPrep2 = 0;
            Gen9UIRemake.MISSION_TRIGGER = 0;

            #region entity cleanup
            if(PostOP != null) { PostOP.Delete(); PostOP = null; }
            if(bandito != null) { bandito.Dispose(); }
            if(Rancher1 != null) { Rancher1.Delete(); Rancher1 = null; }
            if(Rancher2 != null) { Rancher2.Delete(); Rancher2 = null; }
            if(Rancher3 != null) { Rancher3.Delete(); Rancher3 = null;}
            if(Rancher4 != null) {Rancher4.Delete(); Rancher4 = null; }
            #endregion

            #region blip cleanup
            if(GoToPOSBlip != null) { GoToPOSBlip.Delete(); GoToPOSBlip = null; }
            if(PostOPBlip != null) { PostOPBlip.Delete(); PostOPBlip = null; }
            if(LSIABlip != null) {LSIABlip.Delete(); LSIABlip = null; }
            if(GoInsideBankBlip != null) { GoInsideBankBlip.Delete(); GoInsideBankBlip = null; }
            if(VoltageBlip != null) {VoltageBlip.Delete(); VoltageBlip = null; }
            if(PlasamBlip != null) {PlasamBlip.Delete(); PlasamBlip = null; }
            if(LeaveBankBlip != null) {LeaveBankBlip.Delete(); LeaveBankBlip = null; }
            #endregion
            #region prop cleanup
            // Anims.Crate is a shared prop held by Anims. It is deleted and nulled here along with
            // this class's own props.
            if (Anims.Crate != null) { Anims.Crate.Delete(); Anims.Crate = null; }
            if(ElecBox != null) { ElecBox.Delete(); ElecBox = null; }
            if (PlasmaBag != null) { PlasmaBag.Delete(); PlasmaBag = null; }
            if(PostOPDriver != null) {PostOPDriver.Delete(); PostOPDriver = null; }

            #endregion
            #region Guards
            // Nulling the guards also stops Mission_Controller from calling CheckPed on them.
            if(SGuard1 != null) { SGuard1.Delete(); SGuard1 = null; }
            if(SGuard2 != null) { SGuard2.Delete(); SGuard2 = null; }
            if(SGuard3 != null) { SGuard3.Delete(); SGuard3 = null; }
            if(SGuard4 != null) { SGuard4.Delete(); SGuard4 = null; }
            if(SGuard5 != null) {SGuard5.Delete(); SGuard5 = null; }
            #endregion
            #region Cops
            // Cop1 is the creation key in Escape, so nulling it lets the cops and their cars be
            // made again on the next run.
            if(Cop1 != null) { Cop1.Delete(); Cop1 = null; }
            if(Cop2 != null) { Cop2.Delete(); Cop2 = null; }
            if(Cop3 != null) { Cop3.Delete(); Cop3 = null; }
            if(Cop4 != null) {Cop4.Delete(); Cop4 = null; }
            if(Cop5 != null) { Cop5.Delete(); Cop5 = null; }   
            if(Cop6 != null) { Cop6.Delete(); Cop6 = null; }    
            if(Cop7 != null) { Cop7.Delete(); Cop7 = null; }    
            if(Cop8 != null) { Cop8.Delete(); Cop8 = null; }    
            #endregion


            



        }
        #endregion
        #region onTick
        /// <summary>
        /// Three parts run in order each frame: the voice chain, then the cutscene if it is active,
        /// then the current mission step. The cutscene runs alongside the Escape step, because
        /// EMPOn turns both on in the same tick.
        /// </summary>
        void onTick(object sender, EventArgs e)
        {

            #region VoiceLineCase
            // Each clip is created and started in one step, and the next step waits for
            // IS_SOUND_PLAYING to turn false. Because of this the lines never overlap, whatever
            // their lengths.
            switch (Voiceline)
            {

                #region INTRO_LINE1_PREP2
                case 0:

                    #region INTRO_LINE1_PREP2
                    // Every clip in this chain plays at volume 0.5.
                    INTRO_LINE1_PREP2 = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\INTRO_LINE1_PREP2.mp3");
                    INTRO_LINE1_PREP2.Play(0.5f);
                    Voiceline = 1;
                    #endregion

                    break;
                #endregion

                #region INTRO_FOXLINE_PREP2
                case 1:
                    if (!INTRO_LINE1_PREP2.IS_SOUND_PLAYING())
                    {

                        VoicelineTimer = Game.GameTime + 2000;
                        INTRO_FOXLINE_PREP2 = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\INTRO_FOXLINE_PREP2.mp3");
                        INTRO_FOXLINE_PREP2.Play(0.5f);
                        Voiceline = 2;

                    }

                    break;
                #endregion

                #region INTRO_YANGYLINE2_PREP2
                case 2:

                    if (!INTRO_FOXLINE_PREP2.IS_SOUND_PLAYING())
                    {


                        INTRO_YANGYLINE2_PREP2 = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\INTRO_YANGYLINE2_PREP2.mp3");
                        INTRO_YANGYLINE2_PREP2.Play(0.5f);
                        Voiceline = 3;

                    }

                    break;
                #endregion

                #region FOX_TALK_PLANPREP2
                case 3:

                    if (!INTRO_YANGYLINE2_PREP2.IS_SOUND_PLAYING())
                    {

                        FOX_TALK_PLANPREP2 = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\FOX_TALK_PLANPREP2.mp3");
                        FOX_TALK_PLANPREP2.Play(0.5f);
                        Voiceline = 4;

                    }

                    break;
                #endregion

                #region YANGY_TALK_PLANPREP2
                case 4:

                    if (!FOX_TALK_PLANPREP2.IS_SOUND_PLAYING())
                    {

                        YANGY_TALK_PLANPREP2 = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\YANGY_TALK_PLANPREP2.mp3");
                        YANGY_TALK_PLANPREP2.Play(0.5f);
                        Voiceline = 5;

                    }

                    break;
                #endregion

                #region FOX_EXP_CUTPREP2
                case 5:

                    if (!YANGY_TALK_PLANPREP2.IS_SOUND_PLAYING())
                    {

                        FOX_EXP_CUTPREP2 = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\FOX_EXP_CUTPREP2.mp3");
                        FOX_EXP_CUTPREP2.Play(0.5f);
                        // Jumps to 7, which has no case, so the chain ends after this clip.
                        // GoToPOS can also stop it early by setting -1.
                        Voiceline = 7;

                    }

                    break;
                #endregion

            }
            #endregion
            #region LSPDCut
            // A nested state machine timed by the phase of one synchronized scene, so the camera
            // cuts and the door stay in step with the player's animation rather than with elapsed
            // time.
            if (LSPDCutActive)
            {
                switch (LSPDCut)
                {

                    #region Init
                    case 0:
                        // Setup runs once. It adds the cinematic bars, starts the music at 0.1 and
                        // the line at 0.6, gives and selects a carbine with 1000 rounds, and
                        // builds the first two cameras.
                        Cline.Cine.CineIn();

                        LEV_BANK_SONG = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\LEV_BANK_SONG.mp3");
                        LEV_BANK_SONG.Play(0.1f);

                        FIN_PREP2 = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\FIN_PREP2.mp3");
                        FIN_PREP2.Play(0.6f);



                        Game.Player.Character.Weapons.Give(WeaponHash.SpecialCarbine, 1000, true, true);
                        Game.Player.Character.Weapons.Select(WeaponHash.SpecialCarbine);



                        // Camera 1 renders first. InterpTo below then blends it into camera 2 over
                        // 5000 ms, with 1000 ms of easing for position and for rotation.
                        LSPDCutCam1 = World.CreateCamera(new Vector3(5316.88f, -5190.197f, (83.4385f)), new Vector3(0, 0, -20.78589f), 40f);
                        LSPDCutCam1.Shake(CameraShake.Hand, 1.0f);

                        World.RenderingCamera = LSPDCutCam1;

                        LSPDCutCam2 = World.CreateCamera(new Vector3(5318.6816f, -5189.797f, (83.4385f)), new Vector3(0, 0, -61.58502f), 40f);
                        LSPDCutCam2.Shake(CameraShake.Hand, 1.0f);





                        // Looks for the door model within 5 m of the button. If several props
                        // match, the loop keeps the last one. The Model test inside the loop
                        // repeats the filter already given to GetNearbyProps.
                        if (World.GetNearbyProps(new Vector3(5320.6f, -5188.56f, (float)82.52), 5f, new Model[]
                            {
                            new Model("prop_gar_door_a_01")
                            }).Length != 0)
                        {
                            Prop[] LSPD_DOOR = World.GetNearbyProps(new Vector3(5320.6f, -5188.56f, (float)82.52), 5f, new Model[]
                            {
                            new Model("prop_gar_door_a_01")
                            });
                            for (int i = 0; i < LSPD_DOOR.Length; i++)
                            {
                                if (LSPD_DOOR[i].Model == new Model("prop_gar_door_a_01"))
                                {
                                    Door = LSPD_DOOR[i];
                                }
                            }
                        }
                        
                        // The player's button clip and the door's GDoor_Open clip come from these
                        // two dictionaries, which are loaded before the scene plays.
                        LosSantosHeists.LoadDict("missprologueig_5@press_button_duck");
                        LosSantosHeists.LoadDict("Map_Objects");

                        LSPDCutCam1.InterpTo(LSPDCutCam2, 5000, 1000, 1000);

                        // The scene is placed at the button with a full-turn yaw, and
                        // TASK_SYNCHRONIZED_SCENE plays the player's clip in it. The phase is set
                        // to 0.1 so that the clip starts a tenth of the way in.
                        HitButton = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, 5320.868f, -5188.369f, (float)82.519, 0f, 0f, 360f);

                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, (Entity)Game.Player.Character, HitButton, "missprologueig_5@press_button_duck", "duck_shutter_brad", 2f, -4f, 1, 0, 1148846080, 0);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, HitButton, 0.1f);
                        LSPDCut = 1;



                        break;
                    #endregion
                    #region PlayerHits Button
                    case 1:
                        // Camera 2 is made the rendering camera on every tick of this step.
                        World.RenderingCamera = LSPDCutCam2;


                        // Once the scene passes a quarter of its length, the door animation
                        // starts. The step advances in the same tick, so the door is triggered
                        // only once.
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, HitButton) > 0.25f)
                        {
                            Function.Call(Hash.PLAY_ENTITY_ANIM, (Entity)Door, "GDoor_Open", "Map_Objects", 1000f, false, true, false, 0f, 0);

                            LSPDCut = 2;
                        }



                        break;
                    #endregion
                    #region Camera pan
                    case 2:
                        // Past 0.45 the last three cameras are built together. Camera 3 is shown
                        // and blends into camera 4 over 4000 ms.
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, HitButton) > 0.45f)
                        {




                            LSPDCutCam3 = World.CreateCamera(new Vector3(5322.762f, -5188.055f, 83.37898f), new Vector3(0, 0, 120), 40f);
                            LSPDCutCam3.Shake(CameraShake.Hand, 1.0f);

                            LSPDCutCam4 = World.CreateCamera(new Vector3(5321.561f, -5188.055f, 83.37898f), new Vector3(0, 0, 172.236f), 40f);
                            LSPDCutCam4.Shake(CameraShake.Hand, 1.0f);

                            LSPDCutCam5 = World.CreateCamera(new Vector3(5322.889f, -5191.642f, 83.43882f), new Vector3(0, 0, 267), 40f);
                            LSPDCutCam5.Shake(CameraShake.Hand, 1.0f);

                            World.RenderingCamera = LSPDCutCam3;

                            LSPDCutCam3.InterpTo(LSPDCutCam4, 4000, 1000, 1000);

                            LSPDCut = 3;
                        }




                        break;
                    #endregion
                    #region CutScene middle
                    case 3:

                        // The cut to camera 5 at 0.9 is repeated each tick until the end of the
                        // scene. Past 0.999 the scene counts as finished, so the code does not
                        // wait for an exact 1.0.
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, HitButton) > 0.9f)
                        {

                            World.RenderingCamera = LSPDCutCam5;

                        }
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, HitButton) > 0.999f)
                        {
                            LSPDCut = 4;
                        }

                        break;

                    #endregion
                    #region End
                    case 4:



                        // The existence check keeps repeated runs from stacking cover points at
                        // the same place. If one already exists, the handle still held in cover
                        // from an earlier run is used.
                        if (!Function.Call<bool>(Hash.DOES_SCRIPTED_COVER_POINT_EXIST_AT_COORDS, 5326.354f, -5191.832f, 81.7743f))
                        {
                            cover = Function.Call<int>(Hash.ADD_COVER_POINT, 5326.354f, -5191.832f, 81.7743f, 277.2627f, 1, 0, 0, false);

                        }

                        // Scripted cameras are switched off with a 3000 ms blend back to the
                        // gameplay camera, and the player is put straight into the cover point.
                        Function.Call(Hash.RENDER_SCRIPT_CAMS, false, true, 3000, false, false, 0);
                        Function.Call(Hash.TASK_PUT_PED_DIRECTLY_INTO_COVER, (Entity)Game.Player.Character, 5326.343f, -5191.857f, 82.77438f, -1, false, (float)0, true, true, cover, false);

                        // The two headings cancel, so the relative heading becomes 0. Together
                        // with a pitch of 0, this sets the gameplay camera straight behind the
                        // player.
                        GameplayCamera.RelativeHeading = Game.Player.Character.Heading - Game.Player.Character.Heading;
                        GameplayCamera.RelativePitch = 0f;

                        Cline.Cine.CineOut();
                        // Setting LSPDCut to -1 and clearing the flag end the cutscene, and the
                        // Escape step carries on alone.
                        LSPDCut = -1;
                        LSPDCutActive = false;
                        break;

                        #endregion

                }

            }



            #endregion

            #region MissionCase
            // Only the step for the current MissionProgress runs each tick. A step that changes
            // MissionProgress hands over on the next tick.
            switch (MissionProgress)
            {

                #region NotOnPrep2
                case MissionCase.NotOnPrep2:

                    #region StartMission
                    if (TriggerPrep2 == 1)
                    {
                        // ON_MISSION is a shared flag from LosSantosHeists. PrepPassed and the
                        // fail reset both set it back to false.
                        ON_MISSION = true;
                        // What a previous run left is set back: the RC Bandito's step (-1 after
                        // its Dispose) and the Voltlab's result.
                        RCBandito.RCIndex = 0;
                        Anims.IS_HACK_SUCCESS = false;
                        #region Scaleforms
                        PrepStartShard = new TalmeraScaleforms.Midsized_Shard();
                        PrepStartShard.Shard_In("PREP 2 - PLASMA CUTTER", "Sneak inside a Post OP van and steal a Plasma Cutter all the way in North Yankton", 2, 0.3f, 1);
                        #endregion
                        MissionProgress = MissionCase.Prep2Start;

                    }


                    #endregion

                    break;
                #endregion
                #region Prep2Start
                case MissionCase.Prep2Start:
                    #region ScoreAPI
                    // Called on every tick while the start shard plays, not just once.
                    Score.CasinoPrepStart();

                    #endregion
                    #region Scaleforms
                    if (PrepStartShard.IS_SHARD_COMPLETE())
                    {
                        PrepStartShard = null;

                        // Reads the start position of the phone clip placed at the vantage point,
                        // then has Anims play the safehouse intro from index 0. The voice chain
                        // starts in the same tick.
                        Prep2PhonePOS = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@heists@heist_safehouse_intro@phone", "phone_intro", -679.5538f, -2203.413f, 6.1242f, 0f, -0f, -133.4756f, 0f, 2);
                        Anims.HeistSafehouseActive = true;
                        Anims.HeistSafehouseIndex = 0;

                        Voiceline = 0;
                        MissionProgress = MissionCase.GoToPOS;
                    }


                    #endregion




                    break;
                #endregion

                #region GoToPOS
                case MissionCase.GoToPOS:

                    #region GoToPOSBlip

                    // The blip is created once and registered with AddBlipList. Its sprite, colour
                    // and the subtitle are reapplied on every tick of the step.
                    if (GoToPOSBlip == null)
                    {
                        #region Create
                        GoToPOSBlip = World.CreateBlip(new Vector3(-679.5538f, -2203.413f, 6.1242f));
                        AddBlipList(GoToPOSBlip);
                        #endregion
                    }

                    if (GoToPOSBlip != null)
                    {
                        #region Setup
                        GoToPOSBlip.Sprite = BlipSprite.Standard;
                        GoToPOSBlip.Color = (BlipColor)66;
                        #endregion

                        #region HUD
                        // The 2500 ms subtitle is refreshed every tick, so it stays on screen for
                        // the whole step.
                        Screen.ShowSubtitle("Go to the ~y~vantage point.", 2500);
                        #endregion

                        Mission_Controller();
                    }

                    // Within 50 m a marker is drawn about 1 m below the blip point, so it sits on
                    // the ground. The step ends once Anims has moved HeistSafehouseIndex past 0.
                    if (Game.Player.Character.Position.DistanceTo(GoToPOSBlip.Position) < 50.0f)
                    {

                        World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(-679.5538f, -2203.413f, 5.1422f), Vector3.Zero, Vector3.Zero, new Vector3(0.5f, 0.5f, 0.7f), Color.FromArgb(189, 156, 9), false, false, false);

                        if (Anims.HeistSafehouseIndex > 0)
                        {
                            if (GoToPOSBlip != null)
                            {
                                GoToPOSBlip.Delete();
                                GoToPOSBlip = null;
                            }
                            // Setting Voiceline to -1 stops the chain from starting more clips.
                            // The shared audio handles are disposed so any clip still playing is
                            // cut off.
                            Voiceline = -1;
                            if (SoundPlayer.audio != null)
                            {
                                SoundPlayer.audio.Dispose();
                            }

                            if (SoundPlayer.waveout != null)
                            {
                                SoundPlayer.waveout.Dispose();
                            }



                            MissionProgress = MissionCase.LoadBandito;
                        }
                    }

                    #endregion

                    break;
                #endregion

                #region LoadBandito
                case MissionCase.LoadBandito:
                    // Waits until the safehouse intro in Anims reaches index 3.
                    if (Anims.HeistSafehouseIndex == 3)
                    {
                        Screen.FadeOut(1000);
                        Script.Wait(1000);
                        // Behind the black screen the car is spawned at the player's position, its
                        // handle joins MissionVehicles, and Run() is called once. The screen then
                        // stays dark for 5 s before fading in.
                        bandito = new RCBandito(Game.Player.Character.Position, 0f, true);
                        MissionVehicles.Add(bandito.handle);
                        bandito.Run();
                        Script.Wait(5000);
                        Screen.FadeIn(1000);
                        IN_BANDITO_PREP2 = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\IN_BANDITO_PREP2.mp3");
                        IN_BANDITO_PREP2.Play(0.5f);
                        MissionProgress = MissionCase.AttackTruck;
                    }

                    break;
                #endregion

                #region AttackTruck
                case MissionCase.AttackTruck:

                    #region Blips
                    if (PostOPBlip == null)
                    {
                        #region Create
                        // The van and its blip are made together, once, keyed on PostOPBlip. The
                        // driver below is set into this van, so the van must exist first.
                        PostOP = World.CreateVehicle(RequestModel(VehicleHash.Boxville4), new Vector3(-41.9321f, -2133.839f, 10.3864f), -110);
                        PostOPBlip = PostOP.AddBlip();
                        AddBlipList(PostOPBlip);
                        Screen.ShowHelpText("You can tap ~INPUT_VEH_HORN~ to use the RC Bandito jump", 15000, true, false);
                        #endregion
                    }


                    if (PostOPDriver == null)
                    {
                        #region Create
                        // With BlockPermanentEvents set, the driver keeps to the DriveTo task
                        // instead of reacting to events around it.
                        PostOPDriver = World.CreatePed(RequestModel((PedHash)(-634611634)), new Vector3(-41.9321f, -2133.839f, 10.3864f), -110);
                        PostOPDriver.BlockPermanentEvents = true;
                        PostOPDriver.SetIntoVehicle(PostOP, VehicleSeat.Driver);
                        PostOPDriver.Task.DriveTo(PostOP, new Vector3(962.9489f, -2787.803f, 14.0691f), 200f, 50, (DrivingStyle)1074528293);
                        #endregion
                    }

                    if (PostOPBlip != null)
                    {
                        #region Setup
                        PostOPBlip.Sprite = (BlipSprite)477;
                        PostOPBlip.Color = BlipColor.Blue;
                        #endregion

                        #region HUD
                        Screen.ShowSubtitle("Intercept the ~b~Post OP van.", 2500);
                        #endregion

                        // Run() is the car's per-tick update. It is called on every tick of this
                        // step, before the fail checks.
                        bandito.Run();
                        Mission_Controller();

                    }


                    // The EMP prompt appears only within 25 m of the van. A single press stops the
                    // driver and brakes the van to a halt. A fail reset in Mission_Controller has
                    // already disposed the car's handle.
                    if (bandito.handle != null && bandito.handle.Position.DistanceTo(PostOP.Position) < 25.0f)
                    {
                        #region GTAO Finale Start
                        Score.CasinoFinAction();
                        #endregion

                        // A help text with duration -1 has to be shown again each tick. This
                        // happens for as long as the car stays within range.
                        Screen.ShowHelpText("Press ~INPUT_ATTACK~ to trigger ~g~EMP", -1, true, false);

                        if (Game.IsControlJustPressed(Control.Attack))
                        {


                            // The driver is given an endless Wait, and BringToHalt stops the van
                            // within 5 m with duration -1. The halt lasts until StopBringingToHalt
                            // is called in EnterTruck.
                            Score.CasinoPrepAction();
                            PostOPDriver.Task.ClearAll();
                            PostOPDriver.Task.Wait(-1);
                            PostOP.BringToHalt(5f, -1, false);
                            MissionProgress = MissionCase.LoadOutBandito;
                        }
                    }
                    #endregion
                    break;
                #endregion

                #region LoadOutBandito
                case MissionCase.LoadOutBandito:

                    // EMP is a shared static value on RCBandito, drained by 0.5 per tick while it
                    // is positive. Starting from 10, for example, it reaches 0 after 20 ticks.
                    if(RCBandito.EMP > 0f)
                    {
                        RCBandito.EMP -= 0.5f;
                    }

                    #region HUD
                    Screen.ShowSubtitle("Exit the RC Bandito.", 2500);
                    #endregion
                    #region Update

                    if (bandito != null)
                    {
                        bandito.Run();

                    }
                    #endregion
                    // Runs before the exit press below, so the bandito fail check still sees a
                    // live bandito in this step.
                    Mission_Controller();
                    Screen.ShowHelpText("Press ~INPUT_ATTACK~ to leave RC Bandito mode", -1, true, false);
                    #region PlayerLeaveBandito
                    if (GTA.Game.IsControlJustPressed(Control.Attack))
                    {
                        Screen.FadeOut(1000);
                        Script.Wait(1000);
                        // bandito is nulled in the same tick that this step ends. Fail_Control
                        // reads bandito.handle only in this step and AttackTruck, so it never
                        // meets a null bandito.
                        bandito.Dispose();
                        bandito = null;
                        Script.Wait(5000);
                        Screen.FadeIn(1000);

                        MissionProgress = MissionCase.EnterTruck;
                    }
                    #endregion


                    break;
                #endregion

                #region EnterTruck
                case MissionCase.EnterTruck:

                    #region Blips

                    // The airport blip is made once. It stays hidden at alpha 0 while the player
                    // is outside the van.
                    if (LSIABlip == null)
                    {
                        #region Create
                        LSIABlip = World.CreateBlip(new Vector3(-1033.22f, -2728.698f, 20.04528f));
                        AddBlipList(LSIABlip);


                        #endregion
                    }


                    if (LSIABlip != null)
                    {
                        #region Setup
                        LSIABlip.Sprite = (BlipSprite)90;
                        LSIABlip.Color = (BlipColor)66;
                        LSIABlip.Name = "LSIA";

                        #endregion
                    }




                    if (PostOPBlip != null)
                    {
                        #region Setup
                        PostOPBlip.Sprite = (BlipSprite)477;
                        PostOPBlip.Color = (BlipColor)66;
                        PostOPBlip.Name = "Post OP";


                        #endregion




                        Mission_Controller();

                        // There are two phases. Outside the van, the van blip and a marker 5 m
                        // behind it are shown; inside, the airport blip and its route are shown
                        // instead.
                        if (!Game.Player.Character.IsInVehicle(PostOP))
                        {

                            Game.Player.Character.CanSwitchWeapons = true;
                            #region HUD
                            Screen.ShowSubtitle("Sneak inside the ~y~Post OP van.", 2500);
                            #endregion
                            // Alpha is written only when it differs, so the blips are not reset on
                            // every tick.
                            if (PostOPBlip.Alpha != 255) { PostOPBlip.Alpha = 255; }
                            if (LSIABlip.Alpha != 0) { LSIABlip.Alpha = 0; }

                            // The offset is in the van's own frame: 5 m behind its origin and 0.7
                            // m lower, which is the spot the player must reach to climb in the
                            // back.
                            PounderBehindPOS = PostOP.GetOffsetPosition(new Vector3(0.0f, -5.0f, -0.7f));


                            if (Game.Player.Character.Position.DistanceTo(PounderBehindPOS) < 50.0f)
                            {
                                World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(PounderBehindPOS.X, PounderBehindPOS.Y, PounderBehindPOS.Z), new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(0.5f, 0.5f, 0.7f), Color.FromArgb(255, 255, 255), false, false, false);
                            }

                            // Because of the entercheck 0 test, the enter task is issued only
                            // once. Without it, the task would restart on every tick the player
                            // stands there.
                            if (Game.Player.Character.Position.DistanceTo(PounderBehindPOS) < 3.0f && entercheck == 0)
                            {

                                // The player is tasked into the left rear seat with no timeout and
                                // speed 1.
                                Game.Player.Character.Task.EnterVehicle(PostOP, VehicleSeat.LeftRear, -1, 1f, 0);
                                entercheck = 1;
                            }

                        }
                        else
                        {

                            // While the player is inside, weapon switching and the exit control
                            // are disabled on every tick, so they stay aboard until the airport.
                            Game.Player.Character.CanSwitchWeapons = false;
                            Game.DisableControlThisFrame(Control.VehicleExit);

                            #region HUD
                            Screen.ShowSubtitle("Wait for the Post OP van to arrive at ~y~LSIA.", 2500);
                            #endregion




                            #region HUD
                            // On the first tick inside the van, this shows the help text, releases
                            // the halt set in AttackTruck and moves entercheck to 2.
                            if (entercheck == 1 && Game.Player.Character.IsInVehicle(PostOP) == true)
                            {
                                Screen.ShowHelpText("Wait for the driver to arrive at ~HUD_COLOUR_YELLOW~~BLIP_FLIGHT_SCHOOL~~s~. ~n~Once there you will be on a trip to North Yankton.", 15000, true, false);




                                PostOP.StopBringingToHalt();
                                entercheck = 2;
                            }
                            // Runs in the same tick as the block above. The driver gets a new
                            // DriveTo to the airport, and entercheck returns to 0 so the order is
                            // given only once.
                            if (entercheck == 2)
                            {
                                PostOPDriver.Task.DriveTo(PostOP, new Vector3(-1033.22f, -2728.698f, 20.04528f), -1f, 50, (DrivingStyle)1074528293);
                                entercheck = 0;
                            }
                            #endregion

                            #region BlipApperance
                            if (PostOPBlip.Alpha != 0)
                            {
                                PostOPBlip.Alpha = 0;
                            }

                            if (LSIABlip.Alpha != 255)
                            {
                                LSIABlip.Alpha = 255;
                            }
                            if (LSIABlip.ShowRoute != true)
                            {
                                LSIABlip.ShowRoute = true;
                            }
                            #endregion

                        }


                    }
                    #endregion
                    // The step ends when the player, still in the van, is within 5 m of the
                    // airport point.
                    if (Game.Player.Character.IsInVehicle(PostOP) && Game.Player.Character.Position.DistanceTo(new Vector3(-1033.22f, -2728.698f, 20.04528f)) < 5)
                    {

                        PostOP.BringToHalt(1f, -1, false);

                        #region BlipCleanup
                        if (PostOPBlip != null)
                        {
                            PostOPBlip.Delete();
                            PostOPBlip = null;
                        }
                        if (LSIABlip != null)
                        {
                            LSIABlip.Delete();
                            LSIABlip = null;
                        }
                        #endregion

                        // Behind the fade, the van and driver are deleted, the interior loads, the
                        // player is moved there and the crate clip is started once its dictionary
                        // is in memory.
                        Screen.FadeOut(1000);
                        Script.Wait(1000);

                        #region LoadCleanup
                        if (PostOPDriver != null)
                        {
                            PostOPDriver.Delete();
                            PostOPDriver = null;
                        }

                        if (PostOP != null)
                        {
                            PostOP.Delete();
                            PostOP = null;
                        }


                        Interiors.LoadNorthYankton();
                        #endregion
                        #region PlayerPos
                        Game.Player.Character.Position = new Vector3(5329.24f, -5183.677f, 82.7852f); ;
                        Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@cbr6@ig1_climb_out_box@male@");
                        Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@cbr6@ig1_climb_out_box@male@");
                        // Yields one frame at a time with Wait(0) until the dictionary has loaded,
                        // because the crate animation needs it.
                        while (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, "anim@scripted@cbr6@ig1_climb_out_box@male@"))
                        {
                            Script.Wait(0);
                        }

                        Anims.JumpOutCrateActive = true;
                        Anims.JumpOutCrateIndex = 0;
                        #endregion

                        Script.Wait(1000);
                        Screen.FadeIn(1000);

                        MissionProgress = MissionCase.LoadNorthYankton;
                    }

                    break;
                #endregion

                #region LoadNorthYankton
                case MissionCase.LoadNorthYankton:
                    // The next line plays and the bank step begins only once JumpOutCrateActive is
                    // false again.
                    if (!Anims.JumpOutCrateActive)
                    {

                        PISS_LINE = new SoundPlayer(@"scripts\LSHeistsAssets\Bahama\PISS_LINE.mp3");
                        PISS_LINE.Play(0.5f);
                        MissionProgress = MissionCase.GoInsideBank;

                    }

                    break;
                #endregion

                #region GoInsideBank
                case MissionCase.GoInsideBank:

                    #region blips
                    if (GoInsideBankBlip == null)
                    {
                        #region Create
                        GoInsideBankBlip = World.CreateBlip(new Vector3(5308.5645f, -5221.63f, 83.5302f));
                        AddBlipList(GoInsideBankBlip);


                        #endregion
                    }


                    if (GoInsideBankBlip != null)
                    {
                        #region Setup
                        GoInsideBankBlip.Sprite = BlipSprite.Standard;
                        GoInsideBankBlip.Color = (BlipColor)66;

                        #endregion

                        #region HUD
                        Screen.ShowSubtitle("Head inside ~y~Bobcat Security Depot.", 2500);
                        #endregion
                        Mission_Controller();
                    }
                    #endregion

                    // Within 5 m of the door, the music shifts and Anims plays the
                    // walk-through-door scene from index 0.
                    if (Game.Player.Character.Position.DistanceTo(GoInsideBankBlip.Position) < 5f)
                    {

                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "MP_CHF_MED_INTENSITY");
                        Anims.WalkBackDoorActive = true;
                        Anims.WalkBackDoorIndex = 0;
                        #region BlipCleanup
                        if (GoInsideBankBlip != null)
                        {
                            GoInsideBankBlip.Delete();
                            GoInsideBankBlip = null;
                        }
                        #endregion

                        MissionProgress = MissionCase.LoadInBank;
                    }

                    break;
                #endregion

                #region LoadInBank
                case MissionCase.LoadInBank:

                    // Anims.WalkBack is the handle of that walk's synchronized scene. The step
                    // waits for it to pass 80 % before cutting away.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, Anims.WalkBack) > 0.8f)
                    {

                        Screen.FadeOut(1000);
                        Script.Wait(1000);

                        // Behind the fade, the script camera, hidden HUD and tasks left by the
                        // door scene are undone. SignalBoxIndex is set to 0, ready for the hack.
                        World.RenderingCamera = null;
                        HudandRadar(true, true);
                        Game.Player.Character.Task.ClearAll();
                        Game.Player.Character.CanSwitchWeapons = true;

                        Anims.SignalBoxIndex = 0;

                        Game.Player.Character.Position = new Vector3(5309.345f, -5213.076f, 83.517f);
                        Game.Player.Character.Rotation = new Vector3(0f, -0f, -0.9164f);


                        #region Guards

                        #region SGuard1

                        // The five guards share model, weapon, blip style and the same numeric
                        // arguments; only their positions and headings differ. Their CheckPed
                        // calls begin on the next tick, once MissionProgress is past LoadInBank.
                        SGuard1 = new SneakyPed((PedHash)(-634611634), new Vector3(5313.951f, -5207.611f, 83.5137f), -123f, 5f, 5f, 5f, 0.7f, BlipSprite.Enemy, BlipColor.Red, true, WeaponHash.Pistol);
                        #endregion
                        #region SGuard2

                        SGuard2 = new SneakyPed((PedHash)(-634611634), new Vector3(5308.628f, -5197.94f, 83.5137f), -172f, 5f, 5f, 5f, 0.7f, BlipSprite.Enemy, BlipColor.Red, true, WeaponHash.Pistol);
                        #endregion
                        #region SGuard3

                        SGuard3 = new SneakyPed((PedHash)(-634611634), new Vector3(5295.297f, -5193.276f, 83.51485f), 0.3555377f, 5f, 5f, 5f, 0.7f, BlipSprite.Enemy, BlipColor.Red, true, WeaponHash.Pistol);
                        #endregion
                        #region SGuard4

                        SGuard4 = new SneakyPed((PedHash)(-634611634), new Vector3(5317.09f, -5181.768f, 83.51398f), 51.92245f, 5f, 5f, 5f, 0.7f, BlipSprite.Enemy, BlipColor.Red, true, WeaponHash.Pistol);
                        #endregion
                        #region SGuard5

                        SGuard5 = new SneakyPed((PedHash)(-634611634), new Vector3(5301.551f, -5175.986f, 83.51435f), 65.05612f, 5f, 5f, 5f, 0.7f, BlipSprite.Enemy, BlipColor.Red, true, WeaponHash.Pistol);
                        #endregion

                        #endregion

                        #region SpawnRNGplasma
                        // The cutter spot is chosen here, once per run, before DoVoltlabHack
                        // places the bag.
                        PlasmaSpawnRNG = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 4);
                        #endregion

                        // The screen stays dark for 5 s after the guards spawn.
                        Script.Wait(5000);
                        Screen.FadeIn(1000);


                        MissionProgress = MissionCase.DoVoltlabHack;
                    }

                    break;
                #endregion

                #region DoVoltlabHack
                case MissionCase.DoVoltlabHack:
                    #region ObjectiveVisualCreate
                    // The box also serves as the once-only key for this step's setup. The bag, the
                    // box blip and the audio calls are all made in the same tick as the box.
                    if (ElecBox == null)
                    {
                        #region ElecBox
                        ElecBox = World.CreateProp(RequestModel("h4_prop_h4_elecbox_01a"), new Vector3(5318.483f, -5209.128f, 82.5186f), new Vector3(0f, -0f, -179.7588f), false, false);
                        ElecBox.IsPositionFrozen = true;
                        #endregion
                        #region PlasmaCutter
                        // Values 0 and 1 give the same spot, and so do 3 and 4. Each spot has its
                        // own rotation.
                        if (PlasmaSpawnRNG == 0)
                        {
                            #region PlasmaBag1
                            PlasmaBag = World.CreateProp(RequestModel("h4_prop_h4_bag_cutter_01a"), new Vector3(5302.556f, -5174.63f, 83.32358f), new Vector3(0f, 0f, 1.550569f), false, false);

                            #endregion
                        }
                        if (PlasmaSpawnRNG == 1)
                        {
                            #region PlasmaBag2
                            PlasmaBag = World.CreateProp(RequestModel("h4_prop_h4_bag_cutter_01a"), new Vector3(5302.556f, -5174.63f, 83.32358f), new Vector3(0f, 0f, 1.550569f), false, false);
                            #endregion
                        }
                        if (PlasmaSpawnRNG == 2)
                        {
                            #region PlasmaBag2
                            PlasmaBag = World.CreateProp(RequestModel("h4_prop_h4_bag_cutter_01a"), new Vector3(5307.767f, -5175.92f, 83.31763f), new Vector3(0f, 0f, 97.39841f), false, false);
                            #endregion
                        }
                        if (PlasmaSpawnRNG == 3)
                        {
                            #region PlasmaBag3
                            PlasmaBag = World.CreateProp(RequestModel("h4_prop_h4_bag_cutter_01a"), new Vector3(5319.487f, -5174.289f, 83.31763f), new Vector3(0f, 0f, 271.3207f), false, false);
                            #endregion
                        }
                        if (PlasmaSpawnRNG == 4)
                        {
                            #region PlasmaBag4
                            PlasmaBag = World.CreateProp(RequestModel("h4_prop_h4_bag_cutter_01a"), new Vector3(5319.487f, -5174.289f, 83.31763f), new Vector3(0f, 0f, 271.3207f), false, false);
                            #endregion
                        }
                        // Frozen so that the bag stays where it was placed until the player takes
                        // it.
                        PlasmaBag.IsPositionFrozen = true;
                        #endregion


                        #region ObjectiveVisualCreate
                        VoltageBlip = ElecBox.AddBlip();
                        AddBlipList(VoltageBlip);
                        #endregion

                        #region Audio Bank Prep

                        // Each name is passed twice to the same native. LeaveBank passes the same
                        // two names to a different native.
                        Function.Call((Hash)0x7345BDD95E62E0F2, $"DLC_HEIST3/CASINO_HEIST_FINALE_GENERAL_01", true, -1);
                        Function.Call((Hash)0x7345BDD95E62E0F2, $"DLC_HEIST3/CASINO_HEIST_FINALE_GENERAL_01", true, -1);

                        Function.Call((Hash)0x7345BDD95E62E0F2, $"dlc_ch_heist_finale_sounds", true, -1);
                        Function.Call((Hash)0x7345BDD95E62E0F2, $"dlc_ch_heist_finale_sounds", true, -1);

                        #endregion

                    }

                    #endregion
                    #region Objective
                    if (VoltageBlip != null)
                    {
                        #region Blip
                        VoltageBlip.Sprite = (BlipSprite)354;
                        VoltageBlip.Color = BlipColor.Green;
                        #endregion

                        #region HUD
                        Screen.ShowSubtitle("Hack into the bank's ~g~power system.", 2500);
                        #endregion

                        Mission_Controller();
                        // Breaks out if Mission_Controller has just failed and reset the run,
                        // because CayoPericoBox would otherwise be handed a deleted box.
                        if (MissionProgress == MissionCase.NotOnPrep2) { break; }

                        // The hack at the box is driven through Anims on every tick. This step
                        // reads its outcome below from SignalBoxIndex and IS_HACK_SUCCESS.
                        Anims.CayoPericoBox(ElecBox);



                    }
                    // Success needs both index 9 and the success flag. EMPTimer is then set 10 s
                    // ahead; for example, GameTime 120000 gives a deadline of 130000.
                    if (Anims.SignalBoxIndex == 9 && Anims.IS_HACK_SUCCESS == true)
                    {
                        EMPTimer = Game.GameTime + 10000;

                        if (VoltageBlip != null)
                        {
                            VoltageBlip.Delete();
                            VoltageBlip = null;
                        }

                        MissionProgress = MissionCase.WaitEMP;
                    }
                    #endregion


                    break;
                #endregion

                #region WaitEMP
                case MissionCase.WaitEMP:
                    #region HUD
                    Screen.ShowSubtitle("Wait for the power to go off.", 2500);
                    #endregion
                    Mission_Controller();
                    if (MissionProgress == MissionCase.NotOnPrep2) { break; }



                    // Once GameTime passes the deadline, the EMP sound plays and the world blacks
                    // out. If the player has no flashlight, one is given with no ammo.
                    if (Game.GameTime > EMPTimer)
                    {
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "emp_activate", "dlc_ch_heist_finale_sounds", true);
                        World.Blackout = true;


                        if(!Game.Player.Character.Weapons.HasWeapon(WeaponHash.Flashlight))
                        {
                            Game.Player.Character.Weapons.Give(WeaponHash.Flashlight, 0, false, false);
                        }

                        Screen.ShowHelpText("Use a flashlight to find the Plasma Cutter inside Bobcat Security", 15000, true, false);
                        MissionProgress = MissionCase.FindBag;
                    }

                    break;
                #endregion

                #region FindBag
                case MissionCase.FindBag:
                    #region HUD
                    Screen.ShowSubtitle("Search for the Plasma Cutter", 2500);
                    #endregion
                    #region Distance
                    Mission_Controller();
                    if (MissionProgress == MissionCase.NotOnPrep2) { break; }

                    // No blip marks the bag at this point; the player finds it by coming within
                    // 1.5 m of it.
                    if (Game.Player.Character.Position.DistanceTo(PlasmaBag.Position) < 1.5)
                    {
                        MissionProgress = MissionCase.CollectBag;
                    }
                    #endregion
                    break;
                #endregion

                #region CollectBag
                case MissionCase.CollectBag:

                    #region Blip
                    if (PlasamBlip == null)
                    {
                        #region Create
                        // The blip is attached to the bag. The distance test below reads the bag's
                        // position through this blip.
                        PlasamBlip = PlasmaBag.AddBlip();
                        AddBlipList(PlasamBlip);
                        #endregion
                    }

                    if (PlasamBlip != null)
                    {
                        #region Setup
                        PlasamBlip.Sprite = (BlipSprite)850;
                        PlasamBlip.Color = BlipColor.Green;
                        #endregion

                        #region HUD
                        Screen.ShowSubtitle("Collect the ~g~Plasma Cutter.", 2500);
                        #endregion

                        #region Arrow
                        // A green arrow is drawn on every tick, 0.7 m above the bag.
                        DrawArrow(2,PlasmaBag.Position.X,PlasmaBag.Position.Y,PlasmaBag.Position.Z+0.7f, 0,0,0,0,180,0,0.12f,0.12f,0.12f,144,238,144,255,true,true,false);
                        #endregion
                        Mission_Controller();
                        if (MissionProgress == MissionCase.NotOnPrep2) { break; }
                    }
                    #endregion

                    #region Distance
                    // PlasamBlip.Position is read here, after the reset check above, so the blip
                    // still exists when it is used.
                    if (Game.Player.Character.Position.DistanceTo(PlasamBlip.Position) < 1.5)
                    {

                        Screen.ShowHelpText("Press ~INPUT_CONTEXT~ to collect the ~g~Plasma Cutter", -1, true, false);
                        if (Game.IsControlJustPressed(Control.Context))
                        {

                            // The player is made unarmed and turned to the bag's rotation before
                            // the 4000 ms grab clip. The duffel is added and the bag deleted in
                            // the same tick, while the clip is still playing.
                            Game.Player.Character.Weapons.Select(WeaponHash.Unarmed);
                            Game.Player.Character.Rotation = PlasmaBag.Rotation;
                            Game.Player.Character.Task.PlayAnimation("anim@scripted@player@freemode@tun_prep_grab_midd_ig3@male@", "tun_prep_grab_midd_ig3", 1000f, 4000, AnimationFlags.None);
                            OnTheGoLooting.trollygrabs.AddDuffel();


                            if (PlasmaBag != null)
                            {
                                PlasmaBag.Delete();
                                PlasmaBag = null;
                            }





                            #region Blip Cleanup


                            if (PlasamBlip != null)
                            {
                                PlasamBlip.Delete();
                                PlasamBlip = null;
                            }

                            #endregion

                            MissionProgress = MissionCase.LeaveBank;


                        }
                    }
                    #endregion

                    break;
                #endregion

                #region LeaveBank
                case MissionCase.LeaveBank:

                    #region HUD
                    Screen.ShowSubtitle("Leave the ~y~bank.", 2500);
                    #endregion
                    Mission_Controller();
                    if (MissionProgress == MissionCase.NotOnPrep2) { break; }


                    #region Blips

                    if (LeaveBankBlip == null)
                    {
                        #region Create
                        LeaveBankBlip = World.CreateBlip(new Vector3(5318.198f, -5184.65f, 82.5385f));
                        AddBlipList(LeaveBankBlip);
                        #endregion
                    }



                    if (LeaveBankBlip != null)
                    {
                        #region Setup
                        LeaveBankBlip.Sprite = BlipSprite.Standard;
                        LeaveBankBlip.Color = (BlipColor)66;
                        #endregion

                    }
                    // A marker is shown within 50 m of the exit, and coming within 5 m ends the
                    // step.
                    if (Game.Player.Character.Position.DistanceTo(LeaveBankBlip.Position) < 50.0f)
                    {

                        World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(5318.198f, -5184.65f, 82.5385f), new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(0.5f, 0.5f, 0.7f), Color.FromArgb(189, 156, 9), false, false, false);
                    }
                    #endregion

                    #region Distance
                    if (Game.Player.Character.Position.DistanceTo(LeaveBankBlip.Position) < 5)
                    {

                        if (LeaveBankBlip != null)
                        {
                            LeaveBankBlip.Delete();
                            LeaveBankBlip = null;
                        }
                        // At the exit, a 4 s deadline is set for the cutscene, the power comes
                        // back on and night vision is switched off.
                        EMPTimer = Game.GameTime + 4000;

                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "power_on", "dlc_ch_heist_finale_sounds", true);
                        // Matching calls for the two audio names used in DoVoltlabHack, again made
                        // twice each.
                        Function.Call((Hash)0x0EC92A1BF0857187, "DLC_HEIST3/CASINO_HEIST_FINALE_GENERAL_01", true, -1);
                        Function.Call((Hash)0x0EC92A1BF0857187, "DLC_HEIST3/CASINO_HEIST_FINALE_GENERAL_01", true, -1);

                        Function.Call((Hash)0x0EC92A1BF0857187, "dlc_ch_heist_finale_sounds", true, -1);
                        Function.Call((Hash)0x0EC92A1BF0857187, "dlc_ch_heist_finale_sounds", true, -1);

                       

                        World.Blackout = false;
                        Game.IsNightVisionActive = false;
                        MissionProgress = MissionCase.EMPOn;
                    }
                    break;
                    #endregion

                #endregion

                #region EMPOn
                case MissionCase.EMPOn:


                    Mission_Controller();


                    // After the 4 s deadline, the score stops and the cutscene starts from step 0
                    // while the mission moves on to Escape.
                    if (Game.GameTime > EMPTimer)
                    {
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "GTA_ONLINE_STOP_SCORE");
                        LSPDCutActive = true;
                        LSPDCut = 0;
                        MissionProgress = MissionCase.Escape;
                    }



                    break;
                #endregion
                #region Escape
                case MissionCase.Escape:
                   


                    #region Cops
                    // Cop1 keys the whole setup, so all eight cops and four cars are made in one
                    // tick. Each car is created only inside the previous car's block, and two cops
                    // ride in each, one as driver and one as passenger.
                    if (Cop1 == null)
                    {
                        #region Cops
                        // One requested ped model serves all eight cops. Four are placed near the
                        // garage and four further away, each with an SMG and 1000 rounds.
                        Model PoliceModel = RequestModel((PedHash)451459928);
                        Cop1 = World.CreatePed(PoliceModel, new Vector3(5359.484f, -5189.875f, 82.77884f));
                        Cop2 = World.CreatePed(PoliceModel, new Vector3(5358.092f, -5188.833f, 82.77698f));
                        Cop3 = World.CreatePed(PoliceModel, new Vector3(5357.834f, -5186.397f, 82.78239f));
                        Cop4 = World.CreatePed(PoliceModel, new Vector3(5358.669f, -5185.252f, 82.77967f));
                        Cop5 = World.CreatePed(PoliceModel, new Vector3(5439.015f, -5130.423f, 78.03396f));
                        Cop6 = World.CreatePed(PoliceModel, new Vector3(5437.784f, -5130.971f, 78.0460f));
                        Cop7 = World.CreatePed(PoliceModel, new Vector3(5434.211f, -5131.086f, 78.05799f));
                        Cop8 = World.CreatePed(PoliceModel, new Vector3(5433.077f, -5130.153f, 78.06219f));


                        #region PoliceNPCs

                        Cop1.Heading = 91.98609f;
                        Cop2.Heading = 80.89957f;
                        Cop3.Heading = 79.77367f;
                        Cop4.Heading = 80.89957f;
                        Cop5.Heading = 177.8197f;
                        Cop6.Heading = 179.0322f;
                        Cop7.Heading = 176.1739f;
                        Cop8.Heading = 177.7331f;

                        MissionPeds.Add(Cop1);
                        MissionPeds.Add(Cop2);
                        MissionPeds.Add(Cop3);
                        MissionPeds.Add(Cop4);
                        MissionPeds.Add(Cop5);
                        MissionPeds.Add(Cop6);
                        MissionPeds.Add(Cop7);
                        MissionPeds.Add(Cop8);

                        Cop1.Weapons.Give(WeaponHash.SMG, 1000, true, true);
                        Cop2.Weapons.Give(WeaponHash.SMG, 1000, true, true);
                        Cop3.Weapons.Give(WeaponHash.SMG, 1000, true, true);
                        Cop4.Weapons.Give(WeaponHash.SMG, 1000, true, true);
                        Cop5.Weapons.Give(WeaponHash.SMG, 1000, true, true);
                        Cop6.Weapons.Give(WeaponHash.SMG, 1000, true, true);
                        Cop7.Weapons.Give(WeaponHash.SMG, 1000, true, true);
                        Cop8.Weapons.Give(WeaponHash.SMG, 1000, true, true);
                        #endregion
                        #endregion
                        #region Patrol-1
                        if (Rancher1 == null)
                        {
                            #region Cops
                            Model PoliceModel2 = RequestModel((VehicleHash)(-1779120616));
                            Rancher1 = World.CreateVehicle(PoliceModel2, new Vector3(5356.203f, -5190.638f, 82.4192f));
                            Rancher1.Heading = 66.15152f;
                            MissionVehicles.Add(Rancher1);
                            Cop1.SetIntoVehicle(Rancher1, VehicleSeat.Driver);
                            Cop2.SetIntoVehicle(Rancher1, VehicleSeat.Passenger);





                            #endregion

                            #region Patrol-2
                            if (Rancher2 == null)
                            {
                                #region Cops
                                Model PoliceModel3 = RequestModel((VehicleHash)(-1779120616));
                                Rancher2 = World.CreateVehicle(PoliceModel3, new Vector3(5357.207f, -5184.254f, 82.4399f));
                                Rancher2.Heading = 147.0561f;
                                MissionVehicles.Add(Rancher2);

                                Cop3.SetIntoVehicle(Rancher2, VehicleSeat.Driver);
                                Cop4.SetIntoVehicle(Rancher2, VehicleSeat.Passenger);





                                #endregion

                                #region Patrol-3
                                if (Rancher3 == null)
                                {
                                    #region Cops
                                    Model PoliceModel4 = RequestModel((VehicleHash)(-1779120616));
                                    Rancher3 = World.CreateVehicle(PoliceModel4, new Vector3(5439.374f, -5133.072f, 77.6311f)); ;
                                    Rancher3.Heading = 131.4562f;
                                    MissionVehicles.Add(Rancher3);

                                    Cop5.SetIntoVehicle(Rancher3, VehicleSeat.Driver);
                                    Cop6.SetIntoVehicle(Rancher3, VehicleSeat.Passenger);





                                    #endregion

                                    #region Patrol-4
                                    if (Rancher4 == null)
                                    {
                                        #region Cops
                                        Model PoliceModel5 = RequestModel((VehicleHash)(-1779120616));
                                        Rancher4 = World.CreateVehicle(PoliceModel5, new Vector3(5431.869f, -5132.763f, 77.64776f));
                                        Rancher4.Heading = 215.3845f;
                                        MissionVehicles.Add(Rancher4);

                                        Cop7.SetIntoVehicle(Rancher4, VehicleSeat.Driver);
                                        Cop8.SetIntoVehicle(Rancher4, VehicleSeat.Passenger);





                                        #endregion

                                    }
                                    #endregion
                                }
                                #endregion
                            }
                            #endregion
                        }
                        #endregion
                    }

                    // Within 1000 m of the exit, the objective subtitle shows and the fail checks
                    // run.
                    if (Game.Player.Character.Position.DistanceTo(new Vector3(5318.198f, -5184.65f, 82.5385f)) < 1000f)
                    {
                        Screen.ShowSubtitle("Escape North Yankton.", 2500);
                        Mission_Controller();
                    }

                    #endregion


                    // Going past 1000 m stops the audio and sets preppassedscreen to 1 for the
                    // passed screen, and the run moves to PrepPassed.
                    if (Game.Player.Character.Position.DistanceTo(new Vector3(5318.198f, -5184.65f, 82.5385f)) > 1000f)
                    {

                        Voiceline = -1;
                        if (SoundPlayer.audio != null)
                        {
                            SoundPlayer.audio.Dispose();
                        }

                        if (SoundPlayer.waveout != null)
                        {
                            SoundPlayer.waveout.Dispose();
                        }

                        TalmeraScaleforms.preppassedscreen = 1;

                        MissionProgress = MissionCase.PrepPassed;

                    }


                    break;
                    #endregion

                #region PrepPassed
                case MissionCase.PrepPassed:

                    // Called on every tick while the passed screen shows. The player is held at
                    // this point until the screen is gone.
                    TalmeraScaleforms.setuppassedscale(11000, 4000, 3);
                    Game.Player.Character.Position = new Vector3(-1728.76f, -1122.746f, 13.0344f);
                    // When the screen is done, 11000 goes to the bank and 4000 RP is added. The
                    // done flag is set and the BAHAMA/Prep2 setting is saved, then CleanUp runs
                    // and the mission returns to idle.
                    if (TalmeraScaleforms.scaleformshowing == false)
                    {
                        MPCash.ADD_BANK(11000);
                        ADD_RP(4000);
                        BahamaPrep2Done = true;
                        scriptSettings.SetValue("BAHAMA", "Prep2", true);
                        scriptSettings.Save();
                        CleanUp();
                        ON_MISSION = false;
                        MissionProgress = MissionCase.NotOnPrep2;
                    }


                    break;
                    #endregion
            }
            #endregion

        }
        #endregion
        #region OnShutdown
        /// <summary>
        /// Aborted is raised when this script is stopped. CleanUp then removes the run's entities
        /// and blips so none are left in the world.
        /// </summary>
        void OnShutdown(object sender, EventArgs e)
        {
            CleanUp();
        }
        #endregion


        #endregion
    }
}
