/*
 * Runs the Bahama Mamas heist finale as a per-frame state machine. onTick switches on the static
 * MissionProgress; each case does its stage's work every frame and moves to the next MissionCase
 * value once its condition is met. Side tasks keep their own static step indexes and run from
 * inside those cases: CollectWeapons in BZGas, OpenContainer in GoFloor, and FoxAI through
 * Mission_Controller. Entities are spawned mostly in BahamaStart, HackFadeOut and Deliver and kept
 * in static fields, and CleanUp deletes them after the results wall or when the script is aborted.
 * Many steps call Script.Wait, which holds the current tick, so fades, teleports and cutscene
 * setup run in sequence.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;
using System.Windows.Forms;
using GTA.UI;
using System.Collections.Generic;
using System.Linq;
using Control = GTA.Control;
using System.Drawing;
using LanviTec.Scaleforms;
using LanviTec.Heists;
using LanviTec.Anims;
using NAudio.Wave;

namespace LosSantosHeists
{
    /// <summary>
    /// Almost every field is static, so helper methods and other classes can read and set mission
    /// state without an instance; the instance itself only receives Tick and Aborted. Static values
    /// carry over from one run to the next, so any field that must start fresh has to be reset in
    /// CleanUp or by the stage that uses it.
    /// </summary>
    class FinBahama : Script
    {
        public static int EnterBahama = 0;
        public static float AlertDuggans = 0f;
        public static bool DUGGANS_ALERTED = false;
        public static string gotoBahama;
        public static Vector3 enterpos = new Vector3(-1388.606f, -586.6318f, 29.2177f);
        public static bool Hard = false;
        public static bool LSPDCutActive = false;
        /// <summary>
        /// Set when the player picks up the bolt cutter prop in GoFloor. OpenContainer's first
        /// stage offers the cut only while this is true, and CleanUp clears it for the next run.
        /// </summary>
        public static bool BoltGot = false;
        /// <summary>
        /// Target point for the gas throw. The BZGas stage puts its blip here, draws the arrow one
        /// unit above it and tests for the BZ gas weapon within 3 units of it.
        /// </summary>
        public static Vector3 BZGasPos = new Vector3(-1381.83f, -618f, 48.76f);
        /// <summary>
        /// Start offset of the chain-lock clip for a container placed at 954.84, -3009.2, -48.545
        /// with heading 181. It is computed once when the class loads, and again with the same
        /// arguments in BahamaStart, where the chain-lock prop is placed at it.
        /// </summary>
        public static Vector3 vehlockpos = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@freemode@ig1_cut_open_container_positive@male@", "action_chain", 954.84f, -3009.2f, -48.5453789f, -0f, -0f, 181f, 0f, 2);
        /// <summary>
        /// Scratch values written by trollyrandspawner: the model name of the trolly just rolled
        /// and its loot category, which picks the blip style. Only the latest roll is kept.
        /// </summary>
        public static string rndstringtrolly;
        public static string trollyblipstring;
        public static int ReactAnim = 0;
        public static int ChillCarRNG;
        public static int rndconcar;
        public static int rndtrolly;
        /// <summary>
        /// Handle of the synchronized scene that the current animation step polls. CollectWeapons,
        /// OpenContainer and both door-charge stages all reuse it, so these flows must not run at
        /// the same time, or one would read the other's phase.
        /// </summary>
        public static int sceneanim;
        /// <summary>
        /// Second scene handle, used where a prop or camera plays in its own scene beside the
        /// player's, such as the weapons bag and the container-opening camera.
        /// </summary>
        public static int sceneanim2;
        /// <summary>
        /// Step of OpenContainer. At -1 no case in its switch matches, so the method does nothing.
        /// HackFadeOut sets it to 0 to arm the container, and step 6 returns it to -1 when the
        /// sequence is over.
        /// </summary>
        public static int VehConBahamaIndex = -1;
        /// <summary>
        /// Start flag read by the idle stage: when another part of the program sets it to 1, the
        /// next tick begins the mission. The Wall stage and CleanUp set it back to 0.
        /// </summary>
        public static int TriggerBahamaFinLoud = 0;
        /// <summary>
        /// Index into GetawaySpawns for the getaway car in Deliver. LeaveBahama rolls it when the
        /// player leaves on foot, and GetVehicleHash overwrites it with the BAHAMA GETAWAY setting.
        /// The garage route skips LeaveBahama and keeps whatever value the field held, which is 1
        /// right after load.
        /// </summary>
        public static int GetawayRNG = 1;
        /// <summary>
        /// Step of CollectWeapons. Values 0 to 3 move through blip, prompt, animation and reward,
        /// and -1 marks the task done because no case matches it. CleanUp resets it to 0.
        /// </summary>
        public static int collectweaponsindex = 0;
        /// <summary>
        /// Mission blips are created only when the stage that needs them finds the field null, and
        /// they are registered with LosSantosHeists.AddBlipList. The null check then stops them
        /// from being recreated every tick.
        /// </summary>
        public static Blip BZGasBlip;
        public static Blip WeaponsBlip;
        public static Blip KeypadBlip;
        public static Blip LeaveBaseBlip;
        public static Blip LeaveBaseVehBlip;
        public static Blip LeaveBahamaBlip;
        public static Blip GetawayBlip;
        public static Blip BuyerBlip;
        /// <summary>
        /// Animated camera for the container opening. OpenContainer renders through it from step 4
        /// until step 6 sets the rendering camera back to null.
        /// </summary>
        public static Camera VehCam;
        /// <summary>
        /// Camera for the two door-charge scenes, started in Hack and GoFloor. HackFadeOut and
        /// LoadOutBasement go back to the gameplay camera by clearing World.RenderingCamera.
        /// </summary>
        public static Camera DEFAULT_ANIMATED_CAMERA;
        /// <summary>
        /// Becomes true once PlasmaCutter.CutIndex reaches 14 in GoFloor. Both basement exits check
        /// it, so neither lets the player out before the secondary target is cut free. While it is
        /// true, GoFloor also runs the basement alarm routine each tick.
        /// </summary>
        private bool SEC_TARGET = false;
        public static Camera SWATCam1;
        public static Camera SWATCam2;
        public static Camera SWATCam3;
        public static Prop insidedoor1;
        public static Prop insidedoor2;
        public static Prop door1;
        public static Prop door2;
        public static Prop testdoor;
        public static Prop lovecdooc;
        public static Prop Art1;
        public static Vector3 lock1pos;
        public static Vector3 lock2pos;
        public static int boltanim = 0;
        /// <summary>
        /// Trolly props added by trollyrandspawner. Both exits from GoFloor delete the entries at
        /// positions 0 to 2, together with their blips.
        /// </summary>
        public static List<Prop> trollylist = new List<Prop>();
        /// <summary>
        /// Filled by copcreate, which adds a car and both of its cops only when all three were
        /// created. Deliver reads coplist to arm and configure the cops.
        /// </summary>
        public static List<Ped> coplist = new List<Ped>();
        public static List<Vehicle> copcarlist = new List<Vehicle>();
        /// <summary>
        /// Four getaway spawn points near the club. Deliver indexes them with GetawayRNG and pairs
        /// each with its own heading: 114, 0, 212 and -150.
        /// </summary>
        public static List<Vector3> GetawaySpawns = new List<Vector3>()
        {
            new Vector3(-1375.861f, -333.0985f, 38.47028f),
            new Vector3(-1450.747f, -379.9955f, 37.78025f),
            new Vector3(-1405.803f, -262.1141f, 45.70373f),
            new Vector3(-1433.41f, -392.9299f, 35.663f)
        };
        /// <summary>
        /// Club1 to Club25 are the patrons placed on the club floor in BahamaStart. The BZGas stage
        /// kills them all when the gas lands, and CleanUp deletes them.
        /// </summary>
        public static Ped Club1;
        public static Ped Club2;
        public static Ped Club3;
        public static Ped Club4;
        public static Ped Club5;
        public static Ped Club6;
        public static Ped Club7;
        public static Ped Club8;
        public static Ped Club9;
        public static Ped Club10;
        public static Ped Club11;
        public static Ped Club12;
        public static Ped Club13;
        public static Ped Club14;
        public static Ped Club15;
        public static Ped Club16;
        public static Ped Club17;
        public static Ped Club18;
        public static Ped Club19;
        public static Ped Club20;
        public static Ped Club21;
        public static Ped Club22;
        public static Ped Club23;
        public static Ped Club24;
        public static Ped Club25;
        public static Ped Club26;
        public static Ped Club27;
        public static Ped Club28;
        public static Ped Club29;
        public static Ped Club30;
        /// <summary>
        /// Companion ped created in BahamaStart and driven by FoxAI. Every teleport moves it along
        /// with the player, and the celebration cutscene registers it as MP_2.
        /// </summary>
        public static Ped Fox;
        /// <summary>
        /// Created by FoxAI on its first call. A null value here is what makes FoxAI issue the
        /// follow task, so the task and the blip are set up together.
        /// </summary>
        public static Blip FoxBlip;
        /// <summary>
        /// Four peds seated in BuyerCar during Deliver. Each tick recreates any of them that is
        /// null; they are deleted when the delivery triggers and again in CleanUp.
        /// </summary>
        public static Ped BuyerPed1;
        public static Ped BuyerPed2;
        public static Ped BuyerPed3;
        public static Ped BuyerPed4;
        public static int HackCheck = 0;
        private int botTeam = World.AddRelationshipGroup("aiteam").Hash;
        private int playersTeam = Function.Call<int>(Hash.GET_HASH_KEY, "PLAYER");
        /// <summary>
        /// Basement set dressing spawned in BahamaStart (vehicles, covers, desk, monitors, crates)
        /// and removed in CleanUp.
        /// </summary>
        private Vehicle Stock;
        private Vehicle DisplayVeh;
        private Vehicle DisplayVeh2;
        private Vehicle DisplayVeh3;
        private Vehicle ThraxEasterEgg;
        private Vehicle BuyerCar;
        private Prop coverveh1;
        private Prop coverveh2;
        private Prop crate;
        private Prop Desk;
        private Prop Mon1;
        private Prop Mon2;
        private Prop PC;
        private Prop bagdesk;
        private Prop ifruitpad;
        private Prop key;
        private Prop floor1;
        private Prop floor2;
        private Prop floor3;
        private Prop bolt;
        private Prop imp_prop_impexp_mechbench;
        private Prop ex_prop_crate_money_sc;
        private Prop ba_prop_battle_crate_beer_double;
        /// <summary>
        /// Model rolled by concarspawn for the car that starts inside the vehicle container.
        /// </summary>
        public static VehicleHash concarhash;
        /// <summary>
        /// Car spawned at the exact pose of the vehicle container. OpenContainer freezes it during
        /// the cut and then rolls it out with ForwardSpeed, and the garage exit in GoFloor requires
        /// the player to be sitting in it.
        /// </summary>
        public static Vehicle VehConCar;
        /// <summary>
        /// Garage exit blip. GoFloor creates it once VehConBahamaIndex goes past 5.
        /// </summary>
        public static Blip VehConCarBlip;
        public static int fillinggas = 0;
        public static int fillinggas2 = 0;
        /// <summary>
        /// Invisible copy of the container that keeps collision. It is made when the opening
        /// starts, while the animated container loses collision, and it is made visible when the
        /// player's opening clip ends.
        /// </summary>
        public static Prop fakecon;
        public static Prop disp;
        /// <summary>
        /// Secondary loot props. disp is the glass case shared by all three options, and only the
        /// prop picked by RNGSecLoot is spawned: diam with its stand, the bottle, or the painting.
        /// </summary>
        public static Prop diam;
        public static Prop diamstand;
        public static Prop h4_prop_h4_t_bottle_02a;
        public static Prop h4_prop_h4_art_pant_01a;
        /// <summary>
        /// vehcon1 is the vehicle container and vehloc1 its chain lock, both frozen when created.
        /// OpenContainer receives them as vehcon and vehloc.
        /// </summary>
        public static Prop vehcon1;
        /// <summary>
        /// con1 and loc1 are a second container and its lock, worked by TunersAnim.containerdrill1
        /// during GoFloor. The lock sits at the action_lock start offset for that container's pose.
        /// </summary>
        public static Prop con1;
        public static Prop con2;
        public static Prop vehloc1;
        public static Prop loc1;
        public static Prop loc2;
        /// <summary>
        /// Bolt cutter prop. OpenContainer creates it at the container position and deletes it
        /// after the cutting scene.
        /// </summary>
        public static Prop cut;
        /// <summary>
        /// Dumpster placed on the weapons stash point, the same coordinates CollectWeapons uses for
        /// its blip, prompt and animation.
        /// </summary>
        public static Prop dump;
        /// <summary>
        /// Bag prop that plays its own clip in the weapons collection scene.
        /// </summary>
        public static Prop stashbag;
        /// <summary>
        /// Which secondary target HackFadeOut spawned: 0 is the diamond, 1 the bottle and 2 the
        /// painting. Each GoFloor tick passes the matching prop to the plasma cutter.
        /// </summary>
        int RNGSecLoot;
        /// <summary>
        /// Handle of the looped haze effect started when the gas lands. Deliver stops it if it
        /// still exists.
        /// </summary>
        public static int haze1;
        /// <summary>
        /// Colour index rolled for VehConCar and cast directly to VehicleColor.
        /// </summary>
        public static int randomspray;
        /// <summary>
        /// Roll made when the gas lands. Only a value of 4 spawns the art piece, and only then does
        /// the Hack stage hide that art's blip.
        /// </summary>
        public static int randomArt;
        public static int alertint = 0;
        public static int CutTimer = 0;
        public static int Timer = 0;
        /// <summary>
        /// Latch that makes FoxAI start the fight only once after SneakyPed.Alerted turns true in
        /// GoFloor.
        /// </summary>
        public static int MakeFoxAttack = 0;
        /// <summary>
        /// True while DISPLAY_RESULT_WALL runs. CelebCut3 waits until it is false before finishing
        /// the mission.
        /// </summary>
        public static bool WallInProgress = false;
        /// <summary>
        /// Game time at which the Wall stage leaves the passed screen. EndCut sets it to 30000 ms
        /// after that moment.
        /// </summary>
        public static int EndTimer = 0;
        public static bool ElitePassed = false;
        /// <summary>
        /// Stays 0 until the player is wanted in Deliver, is 1 while wanted, and becomes -1 once
        /// the lose-cops line has played. A new wanted level sets it back to 1, so the line can
        /// play again after each escape.
        /// </summary>
        public static int CopsLostVL = 0;
        public static Vector3 AnimStartPos;
        /// <summary>
        /// Start wall created in the idle stage. BahamaStart redraws it every tick until
        /// IS_WALL_ACTIVE reports false.
        /// </summary>
        private LanviTec.Scaleforms.TalmeraScaleforms.MissionStartWall HeistStartWall;
        /// <summary>
        /// Ten basement guards made in HackFadeOut. Mission_Controller calls CheckPed on each of
        /// them only while the stage is GoFloor.
        /// </summary>
        public static SneakyPed sneakyPed1;
        public static SneakyPed sneakyPed2;
        public static SneakyPed sneakyPed3;
        public static SneakyPed sneakyPed4;
        public static SneakyPed sneakyPed5;
        public static SneakyPed sneakyPed6;
        public static SneakyPed sneakyPed7;
        public static SneakyPed sneakyPed8;
        public static SneakyPed sneakyPed9;
        public static SneakyPed sneakyPed10;
        public static int Alarm;
        /// <summary>
        /// Set by PlayerModelSet to record the player's model so PlayerModelSetBack knows what to
        /// write back. When both are false, PlayerPreviousModel holds the model instead.
        /// </summary>
        private static bool IsFreemodeMale;
        private static bool IsFreemodeFemale;
        /// <summary>
        /// Four props created at the player for the celebration cutscene. They are registered under
        /// its collision handles and deleted once the cutscene time passes 500 ms.
        /// </summary>
        private Prop fakeProp1;
        private Prop fakeProp2;
        private Prop fakeProp3;
        private Prop fakeProp4;
        /// <summary>
        /// FoxRun and FoxGetIn latch FoxAI's vehicle orders: FoxRun stops the run order from being
        /// issued again each tick, and FoxGetIn marks an enter order in progress. FoxTimer is the
        /// game time after which an unfinished enter order may be issued again.
        /// </summary>
        public static int FoxRun = 0;
        public static int FoxGetIn = 0;
        public static int IsOpeningCon = 0;
        public static int FoxTimer = 0;
        /// <summary>
        /// Stays 0 until the at-club line plays, when the player first comes within 200 m of the
        /// vent, and is then -1 so the line plays only once.
        /// </summary>
        public static int TriggerAtClubVL = 0;
        /// <summary>
        /// Two freemode peds created for the celebration cutscene as MP_3 and MP_4 and deleted in
        /// CelebCut.
        /// </summary>
        public static Ped CutsceneExtra1;
        public static Ped CutsceneExtra2;
        /// <summary>
        /// Getaway car. While it is null, Deliver treats the tick as its first one, spawning the
        /// cops and the car.
        /// </summary>
        public static Vehicle Getaway;
        /// <summary>
        /// Model kept by PlayerModelSet when the player is neither freemode model;
        /// PlayerModelSetBack writes it back.
        /// </summary>
        public static PedHash PlayerPreviousModel;
        /// <summary>
        /// Voice lines loaded from mp3 files under scripts\LSHeistsAssets\Bahama and played at
        /// volume 0.5. Each one is created at the moment its line is due.
        /// </summary>
        public static SoundPlayer FIN_INTRO;
        public static SoundPlayer FIN_AT_CLUB;
        public static SoundPlayer FIN_INSIDE;
        public static SoundPlayer FIN_GOT_FILES;
        public static SoundPlayer FUCK_FOX;
        public static SoundPlayer FIN_BASE;
        public static SoundPlayer FIN_ALARM;
        public static SoundPlayer FIN_LOSE_COPS;

        /// <summary>
        /// Stages in the order onTick moves through them. The order matters because
        /// Mission_Controller runs FoxAI for every value after BZGas, so moving a value across
        /// BZGas changes when the companion acts. The garage route jumps from GoFloor straight to
        /// Deliver, skipping LoadOutBasement and LeaveBahama.
        /// </summary>
        public enum MissionCase
        {
            NotOnFinLoud,
            BahamaStart,
            BZGas,
            GoToBahama,
            StealMusic,
            Hack,
            HackFadeOut,
            WaitBaseLoad,
            GoFloor,
            LoadOutBasement,
            InsideBahama,
            LeaveBahama,
            WaitSwat,
            LoseCops,
            Deliver,
            EndCut,
            Wall,
            CelebCut,
            CelebCut2,
            CelebCut3

        };
        /// <summary>
        /// Current stage. It starts idle, and each onTick case moves it forward when its condition
        /// is met.
        /// </summary>
        public static MissionCase MissionProgress = MissionCase.NotOnFinLoud;

        /// <summary>
        /// Running vertical position, as a screen fraction, for the results wall rows.
        /// DISPLAY_RESULT_WALL rebuilds it from scratch every frame.
        /// </summary>
        public static float fVar1;

        public static float fVar69;

        /// <summary>
        /// fVar9 and fVar10 are the left and right wrap edges set by SET_TEXT_LEFT, 0.305 and
        /// 0.693.
        /// </summary>
        public static float fVar9;

        public static float fVar10;

        /// <summary>
        /// Left wrap edge and x position of the wall text: 0.305 + 0.119 / 1 / 2.5 = 0.3526, with
        /// func_14612 returning 1.
        /// </summary>
        public static float fVar20;

        /// <summary>
        /// SET_TEXT_RIGHT sets fVar21 to 0.5 + 0.143 = 0.643 as the right wrap edge, and fVar22 to
        /// 0.643 - 0.286 = 0.357.
        /// </summary>
        public static float fVar21;

        public static float fVar22;

        /// <summary>
        /// Alpha used to fade in the wall's separator lines and text; the scaleform itself is drawn
        /// at full alpha.
        /// </summary>
        public static int alpha;

        /// <summary>
        /// Scaleform handle for the big passed message; 0 means no movie is held.
        /// </summary>
        public static int MISSIONPASSED;

        /// <summary>
        /// Set from Bar.take when the delivery triggers and drawn on the results wall's first row.
        /// </summary>
        public static int ActualTake;

        public static int CrewCut;

        public static int TotalCashEarned;

        /// <summary>
        /// Hooks the per-frame stage machine and the abort cleanup. The script host creates the
        /// instance, and the mission stays idle until TriggerBahamaFinLoud is 1.
        /// </summary>
        public FinBahama()
        {
            Tick += onTick;
            Aborted += OnShutdown;
        }

        /// <summary>
        /// Turns a length given in 720ths of the screen into a screen fraction. For example,
        /// func_14613(30f) = 30 / 720 ≈ 0.0417. The wall layout writes all its vertical offsets
        /// this way.
        /// </summary>
        public static float func_14613(float fParam0)
        {
            float v_0;

            v_0 = (1f / 720f);
            return fParam0 * v_0;
        }

        /// <summary>
        /// Same conversion for 1080ths. The wall's separator lines use func_14607(1f), about
        /// 0.00093, as their height.
        /// </summary>
        public static float func_14607(float fParam0)
        {
            float v_0;

            v_0 = (1f / 1080f);
            return fParam0 * v_0;
        }

        /// <summary>
        /// Scale factor for the wall layout. The PC-version branch is empty, so the method returns
        /// 1, and multiplying or dividing by it in DISPLAY_RESULT_WALL leaves values unchanged.
        /// </summary>
        public static float func_14612()
        {
            float v_0;

            v_0 = 1f;
            if (Function.Call<bool>(Hash.IS_PC_VERSION))
            {
            }
            return v_0;
        }

        /// <summary>
        /// Releases the scaleform in MISSIONPASSED by passing the native a pointer to a local copy
        /// of the handle. It then sets the field to 0, so later code sees no movie held.
        /// </summary>
        public static unsafe void DeleteMissionPassScaleform()
        {
            int handle = MISSIONPASSED;
            Function.Call(Hash.SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED, &handle);

            MISSIONPASSED = 0;
        }

        /// <summary>
        /// Yields once, then stores in MISSIONPASSED the handle the native returns for the
        /// MP_BIG_MESSAGE_FREEMODE movie. DISPLAY_RESULT_WALL waits 500 ms after this before
        /// drawing with it.
        /// </summary>
        public static void RequestMissionPassScaleform()
        {
            Script.Yield();

            MISSIONPASSED = Function.Call<int>((Hash)0x65E7E78842E74CDB, "MP_BIG_MESSAGE_FREEMODE");
        }

        /// <summary>
        /// Sets white text at the current alpha, left-justified, wrapping between 0.305 and 0.693,
        /// at scale 0.4 in font 0. Text style settings apply to the next text draw, so the wall
        /// calls this before each label.
        /// </summary>
        public static void SET_TEXT_LEFT()
        {
            fVar9 = 0.30500004f;

            fVar10 = 0.693f;

            Function.Call(Hash.SET_TEXT_COLOUR, 255, 255, 255, alpha);
            Function.Call(Hash.SET_TEXT_WRAP, fVar9, fVar10);
            Function.Call(Hash.SET_TEXT_JUSTIFICATION, 1);
            Function.Call(Hash.SET_TEXT_SCALE, 1f, 0.4f);
            Function.Call(Hash.SET_TEXT_CENTRE, false);
            Function.Call(Hash.SET_TEXT_FONT, 0);
        }

        /// <summary>
        /// Right-justified counterpart that wraps from fVar20 to fVar21 = 0.643, so values end at x
        /// 0.643. It reads fVar20, which the caller has to set first; in DISPLAY_RESULT_WALL the
        /// label code sets it to 0.3526.
        /// </summary>
        public static void SET_TEXT_RIGHT()
        {
            fVar21 = 0.5f;

            fVar21 += 0.143f;

            fVar22 = fVar21;

            fVar22 -= 0.286f;

            Function.Call(Hash.SET_TEXT_COLOUR, 255, 255, 255, alpha);
            Function.Call(Hash.SET_TEXT_WRAP, fVar20, fVar21);
            Function.Call(Hash.SET_TEXT_JUSTIFICATION, 2);
            Function.Call(Hash.SET_TEXT_SCALE, 1f, 0.4f);
            Function.Call(Hash.SET_TEXT_CENTRE, false);
            Function.Call(Hash.SET_TEXT_FONT, 0);
        }

        /// <summary>
        /// Draws the end results and returns only when done, about 15.4 s of game time (500 + 500 +
        /// 1000 + 400 + 13000 ms), holding the calling tick that long. The sequence is: release any
        /// old movie, request a fresh one, show the passed message for 1000 ms, move it up over 400
        /// ms, then draw the wall for 13000 ms. The wall has rows for Actual Take, Crew Cut, the
        /// player's name and Elite Challenge, plus a Total Cash Earned line. WallInProgress stays
        /// true throughout.
        /// </summary>
        public static void DISPLAY_RESULT_WALL()
        {

            // HUD and radar are hidden for the whole wall. This method does not restore them;
            // CelebCut3 does after it returns.
            LosSantosHeists.HudandRadar(false, false);

            WallInProgress = true;

            Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "HUD_321_GO", false, -1);

            // Clears any handle left from earlier before requesting a new one; each call also
            // resets MISSIONPASSED to 0.
            DeleteMissionPassScaleform();
            Script.Wait(500);

            DeleteMissionPassScaleform();

            RequestMissionPassScaleform();
            Script.Wait(500);

            Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "WINNER", "CELEBRATION_SOUNDSET", true);

            TalmeraScaleforms.CallFunction(MISSIONPASSED, "SHOW_MISSION_PASSED_MESSAGE", "~w~HEIST PASSED~w~", "The Bahama Mamas Heist", 100, true, 5, false, 2);
            TalmeraScaleforms.PlayAnimPostFX("SuccessNeutral", 1000, false);

            // A scaleform stays on screen only while it is drawn, so each phase below has its own
            // loop that draws the movie every frame with Wait(0) between frames.
            int delayy = Game.GameTime + 1000;


            while (Game.GameTime < delayy)
            {
                Function.Call(Hash.DRAW_SCALEFORM_MOVIE_FULLSCREEN, MISSIONPASSED, 255, 255, 255, 255, 0);

                Wait(0);
            }

            // After 1000 ms the message moves up, making room for the wall drawn beneath it.
            TalmeraScaleforms.CallFunction(MISSIONPASSED, "TRANSITION_UP", 0.15f, true);

            Function.Call((Hash)0xDFC252D8A3E15AB7, false);

            delayy = Game.GameTime + 400;

            while (Game.GameTime < delayy)
            {
                Function.Call(Hash.DRAW_SCALEFORM_MOVIE_FULLSCREEN, MISSIONPASSED, 255, 255, 255, 255, 0);

                Wait(0);
            }

            TalmeraScaleforms.CallFunction(MISSIONPASSED, "ROLL_DOWN_BACKGROUND");

            // alpha restarts at 0 and grows by 5 per frame until it reaches 255, which takes 51
            // frames, fading in the lines and text.
            alpha = 0;

            int delay = Game.GameTime + 13000;

            while (Game.GameTime < delay)
            {
                if (alpha < 255)

                {
                    alpha += 5;
                }

                Function.Call(Hash.DRAW_SCALEFORM_MOVIE_FULLSCREEN, MISSIONPASSED, 255, 255, 255, 255, 0);

                // fVar1 is rebuilt each frame: 0.3 × 1 − 6/720 + 30/720 − 4/720 = 0.3 + 20/720 ≈
                // 0.3278, the position of the top separator.
                fVar1 = 0.3f * func_14612();

                fVar1 -= func_14613(6f);

                fVar1 += func_14613(30f) - func_14613(4f);

                // Top separator, centred at x 0.5, 0.3 wide and 1/1080 high, drawn at fVar1 −
                // 0.5/720 ≈ 0.3271.
                Function.Call(Hash.DRAW_RECT, 0.5f, fVar1 - (func_14613(1.5f) - (1f / 720f)), 0.3f, func_14607(1f), 255, 255, 255, alpha, false);

                // Rows start 5/720 lower, at about 0.3347. Labels then sit 4, 28, 52 and 80 units
                // of 720 below that: 24 units per row, with a wider gap before Elite Challenge.
                fVar1 += func_14613(5f);

                SET_TEXT_LEFT();
                fVar20 = fVar9;
                // fVar20 becomes the left x for the labels and also the left wrap edge for the
                // right-aligned values: 0.3526.
                fVar20 = fVar9 + (0.119f / func_14612() / 2.5f);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Actual Take");
                Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, fVar20, fVar1 + func_14613(4f), 0);

                SET_TEXT_LEFT();
                fVar20 = fVar9;
                fVar20 = fVar9 + (0.119f / func_14612() / 2.5f);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Crew Cut");
                Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, fVar20, fVar1 + func_14613(28f), 0);

                SET_TEXT_LEFT();
                fVar20 = fVar9;
                fVar20 = fVar9 + (0.119f / func_14612() / 2.5f);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "STRING");
                // The third row is labelled with the player's name and shows TotalCashEarned on
                // the right.
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, Game.Player.Name);
                Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, fVar20, fVar1 + func_14613(52f), 0);

                SET_TEXT_LEFT();
                // This label reuses the fVar20 set for the row above, because SET_TEXT_LEFT does
                // not change it.
                Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Elite Challenge");
                Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, fVar20, fVar1 + func_14613(80f), 0);

                SET_TEXT_RIGHT();
                Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "STRING");

                // The Elite Challenge value reads ElitePassed, which the Wall stage set from the
                // elite timer.
                if (ElitePassed)
                {
                    Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "~g~Passed");
                }

                else
                {
                    Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "~r~Failed");
                }

                Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, fVar20, fVar1 + func_14613(80f), 0);

                Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "ESDOLLA");
                Function.Call(Hash.ADD_TEXT_COMPONENT_FORMATTED_INTEGER, 0, true);

                // Each value is drawn through the ESDOLLA text label with a formatted integer
                // component, at the same height as its row label. CrewCut is shown as stored,
                // negative.
                SET_TEXT_RIGHT();
                Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "ESDOLLA");
                Function.Call(Hash.ADD_TEXT_COMPONENT_FORMATTED_INTEGER, ActualTake, true);
                Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, fVar20, fVar1 + func_14613(4f), 0);

                SET_TEXT_RIGHT();
                Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "ESDOLLA");
                Function.Call(Hash.ADD_TEXT_COMPONENT_FORMATTED_INTEGER, CrewCut, true);
                Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, fVar20, fVar1 + func_14613(28f), 0);

                SET_TEXT_RIGHT();
                Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "ESDOLLA");
                Function.Call(Hash.ADD_TEXT_COMPONENT_FORMATTED_INTEGER, TotalCashEarned, true);
                Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, fVar20, fVar1 + func_14613(52f), 0);

                // These four steps add 110/720 in total, moving fVar1 to 0.3 + 135/720 = 0.4875
                // for the bottom separator and the total line.
                fVar1 += func_14613(14f);

                fVar1 += func_14613(69f);

                fVar1 += func_14613(19f);

                fVar1 += func_14613(8f);

                // Bottom separator at fVar1 + 1/720 ≈ 0.4889.
                Function.Call(Hash.DRAW_RECT, 0.5f, fVar1 + func_14613(1f), 0.3f, func_14607(1f), 255, 255, 255, alpha, false);

                // Justification 0, with the label at x 0.45 and the amount at x 0.55, puts the
                // total on one line, 8/720 below fVar1, under the separator.
                Function.Call(Hash.SET_TEXT_COLOUR, 255, 255, 255, alpha);
                Function.Call(Hash.SET_TEXT_WRAP, fVar20, fVar21);
                Function.Call(Hash.SET_TEXT_JUSTIFICATION, 0);
                Function.Call(Hash.SET_TEXT_SCALE, 1f, 0.4f);
                Function.Call(Hash.SET_TEXT_CENTRE, false);
                Function.Call(Hash.SET_TEXT_FONT, 0);

                Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, "Total Cash Earned");
                Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, 0.45f, fVar1 + func_14613(8f), 0);

                Function.Call(Hash.SET_TEXT_COLOUR, 255, 255, 255, alpha);
                Function.Call(Hash.SET_TEXT_WRAP, fVar20, fVar21);
                Function.Call(Hash.SET_TEXT_JUSTIFICATION, 0);
                Function.Call(Hash.SET_TEXT_SCALE, 1f, 0.4f);
                Function.Call(Hash.SET_TEXT_CENTRE, false);
                Function.Call(Hash.SET_TEXT_FONT, 0);

                Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "ESDOLLA");
                Function.Call(Hash.ADD_TEXT_COMPONENT_FORMATTED_INTEGER, TotalCashEarned, true);
                Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, 0.55f, fVar1 + func_14613(8f), 0);

                Wait(0);
            }

            // Releases the audio bank requested at the start and the movie, then clears
            // WallInProgress, which lets CelebCut3 continue.
            Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "HUD_321_GO");

            DeleteMissionPassScaleform();

            WallInProgress = false;
        }

        /// <summary>
        /// Returns the native frame time, how long the last frame took.
        /// </summary>
        public float GET_FRAME_TIME()
        {
            return Function.Call<float>(Hash.GET_FRAME_TIME);
        }

        /// <summary>
        /// Picks the getaway model from the BAHAMA GETAWAY setting (default 0), spawns it at a
        /// fixed point with heading -150.7181 and returns the spawned car's model. As side effects
        /// it assigns both GetawayRNG and Getaway. Setting values 0 to 23 each have a branch, and
        /// some of them repeat a model; for example, 8 and 12 spawn the same hash.
        /// </summary>
        public static VehicleHash GetVehicleHash()
        {

            // A setting outside 0 to 23 matches no branch below, so the return reads whatever
            // Getaway held before this call.
            GetawayRNG = LosSantosHeists.scriptSettings.GetValue<int>("BAHAMA", "GETAWAY", 0);

            if (GetawayRNG == 0)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel(VehicleHash.T20), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 1)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel(VehicleHash.Turismor), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 2)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0xBB78956A), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 3)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x5C6C00B4), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 4)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel(VehicleHash.Zentorno), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 5)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x4DC079D7), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 6)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0xEC3E3404), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 7)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x42836BE5), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 8)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0xC1E908D2), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 9)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x2B7F9DE3), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 10)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x2D3BD401), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 11)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel(VehicleHash.Adder), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 12)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0xC1E908D2), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 13)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x177DA45C), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 14)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0xB8D657AD), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 15)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0xA9EC907B), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 16)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0xFF5968CD), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 17)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel(VehicleHash.Paragon), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 18)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x2D3BD401), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 19)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x026ED430), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 20)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x9114EADA), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 21)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x5D1903F9), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 22)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x3B639C8D), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            if (GetawayRNG == 23)
            {
                Getaway = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x39DA2754), new Vector3(3062.7964f, -4720.22f, 14.840132f), -150.7181f);
            }

            // Deliver uses this model to create the getaway at one of GetawaySpawns.
            return (VehicleHash)Getaway.Model;
        }

        /// <summary>
        /// Shared per-tick work for the stages where Fox is present. It runs FoxAI for every stage
        /// after BZGas in enum order, and the ten guard checks only in GoFloor. HackFadeOut creates
        /// the guards before GoFloor starts.
        /// </summary>
        public static void Mission_Controller()
        {
            if (MissionProgress > MissionCase.BZGas)
            {
                FoxAI();
            }

            if (MissionProgress == MissionCase.GoFloor)
            {
                sneakyPed1.CheckPed();
                sneakyPed2.CheckPed();
                sneakyPed3.CheckPed();
                sneakyPed4.CheckPed();
                sneakyPed5.CheckPed();
                sneakyPed6.CheckPed();
                sneakyPed7.CheckPed();
                sneakyPed8.CheckPed();
                sneakyPed9.CheckPed();
                sneakyPed10.CheckPed();
            }
        }

        /// <summary>
        /// Records whether the player is the freemode male, the freemode female or another model,
        /// keeping any other model in PlayerPreviousModel. It then overwrites one value reached
        /// through the ped's memory address. PlayerModelSetBack writes the recorded model's hash
        /// back into that same slot, so the two are used as a pair around the celebration cutscene
        /// registration.
        /// </summary>
        public static unsafe void PlayerModelSet(Ped ped)
        {
            if (ped.Model == (Model)PedHash.FreemodeMale01)
            {
                IsFreemodeMale = true;
                IsFreemodeFemale = false;
            }
            else if (ped.Model == (Model)PedHash.FreemodeFemale01)
            {
                IsFreemodeMale = false;
                IsFreemodeFemale = true;
            }
            else
            {
                IsFreemodeMale = false;
                IsFreemodeFemale = false;
                PlayerPreviousModel = (PedHash)ped.Model;
            }

            ulong address = (ulong)(long)ped.MemoryAddress;

            ulong pedFactory = *(ulong*)(address + 32UL);

            *(long*)(pedFactory + 24UL) = 0xBF9672F4;
        }

        /// <summary>
        /// Writes the recorded model hash back: freemode male, then freemode female, otherwise
        /// PlayerPreviousModel. It depends on PlayerModelSet having run on the same ped first;
        /// without that, the flags hold whatever an earlier call left.
        /// </summary>
        public static unsafe void PlayerModelSetBack(Ped ped)
        {
            if (IsFreemodeMale)
            {
                ulong address = (ulong)(long)ped.MemoryAddress;

                ulong pedFactory = *(ulong*)(address + 32UL);

                *(long*)(pedFactory + 24UL) = (long)PedHash.FreemodeMale01;
            }

            else if (IsFreemodeFemale)
            {
                ulong address = (ulong)(long)ped.MemoryAddress;

                ulong pedFactory = *(ulong*)(address + 32UL);

                *(long*)(pedFactory + 24UL) = (long)PedHash.FreemodeFemale01;
            }

            else
            {
                ulong address = (ulong)(long)ped.MemoryAddress;

                ulong pedFactory = *(ulong*)(address + 32UL);

                *(ulong*)(pedFactory + 24UL) = (uint)PlayerPreviousModel;
            }
        }

        /// <summary>
        /// Weapons stash side task, run each tick during BZGas. It steps collectweaponsindex from 0
        /// to 3 and then to -1. Step 1 holds the tick for 2.5 s while the player slides into place;
        /// steps 2 and 3 play a synchronized scene and hand out the weapons when it ends.
        /// </summary>
        public static void CollectWeapons()
        {
            switch (collectweaponsindex)
            {
                case 0:
                    // The blip is created only while no help text is on screen; until then this
                    // step retries each tick. Once the blip exists, it is styled, the clips are
                    // loaded and the step advances.
                    if (WeaponsBlip == null && !GTA.UI.Screen.IsHelpTextDisplayed)
                    {
                        WeaponsBlip = World.CreateBlip(new Vector3(-1372.570f, -641.0930f, 27.67537f));
                        LosSantosHeists.AddBlipList(WeaponsBlip);
                        GTA.UI.Screen.ShowHelpText("Grab your stashed weapons from ~HUD_COLOUR_WHITE~~BLIP_DUFFEL_BAG~~s~ before entering the Bahama Mamas Nightclub", 15000, true, false);
                    }
                    if (WeaponsBlip != null)
                    {
                        WeaponsBlip.Sprite = (BlipSprite)850;
                        WeaponsBlip.Color = BlipColor.White;
                        WeaponsBlip.Name = "Weapons";
                        WeaponsBlip.IsShortRange = true;
                        // Both animation sets are loaded here because step 1 reads its start
                        // offset from the male set while step 2 plays the heeled set.
                        LosSantosHeists.LoadDict("anim@scripted@freemode@ig5_collect_weapons@male@");
                        LosSantosHeists.LoadDict("anim@scripted@freemode@ig5_collect_weapons@heeled@");
                        collectweaponsindex = 1;
                    }
                    break;

                //gather weapons
                case 1:
                    // The prompt appears within 2 m of the stash point, the spot where the
                    // dumpster prop stands.
                    if (Game.Player.Character.Position.DistanceTo(new Vector3(-1372.570f, -641.0930f, 27.67537f)) < 2f)
                    {
                        GTA.UI.Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to collect the stashed weapons");

                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            if (WeaponsBlip != null)
                            {
                                WeaponsBlip.Delete();
                                WeaponsBlip = null;
                            }

                            // Start position of the player's clip relative to the stash point, so
                            // the slide ends where the scene will begin.
                            Vector3 tun_prepbag_anc = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@freemode@ig5_collect_weapons@male@", "collect_weapon_2h", -1372.570f, -641.093f, 27.7000f, 0f, 0f, 302.770f, 0f, 2);

                            Game.Player.Character.Task.SlideTo(tun_prepbag_anc, 302.770f);

                            // Holds this tick for 2.5 s while the slide runs; onTick does no other
                            // work in that time.
                            Script.Wait(2500);

                            stashbag = World.CreateProp(LosSantosHeists.RequestModel("m23_2_p_m32_m_bag_var22_arm_s_g"), new Vector3(-1372.570f, -641.093f, 27.7000f), new Vector3(0f, 0f, 302.770f), false, false);

                            collectweaponsindex = 2;
                        }
                    }

                    break;
                        
                        case 2:

                            // Two scenes share the same origin, one for the player and one for the
                            // bag, each with its own clip from the same dictionary. Step 3 polls
                            // only the player's scene.
                            sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, -1372.570f, -641.0930f, 27.7000f, 0f, 0f, 302.770f);
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@freemode@ig5_collect_weapons@heeled@", "collect_weapon_2h", 4.0f, -15.0f, 3341, 16, 1148846080, 0);
                            sceneanim2 = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, -1372.570f, -641.093f, 27.7000f, 0f, 0f, 302.770f);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, stashbag, sceneanim2, "collect_weapon_2h_bag", "anim@scripted@freemode@ig5_collect_weapons@heeled@", 1f, -1f, 0, 1148846080);
                            collectweaponsindex = 3;

                            break;

                        case 3:

                            // Phase runs from 0 to 1, and above 0.999 the clip counts as finished.
                            // The reward is an SMG and a Mk II pump shotgun with 10000 rounds each
                            // plus five sticky bombs, with the shotgun selected. Setting -1 then
                            // ends the task, since no case matches it.
                            if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.999f)
                            {
                                Function.Call((Hash)0x394B9CD12435C981, sceneanim2, true);
                                Game.Player.Character.Weapons.Give(WeaponHash.SMG, 10000, false, true);
                                Game.Player.Character.Weapons.Give(WeaponHash.PumpShotgunMk2, 10000, false, true);
                                Game.Player.Character.Weapons.Give(WeaponHash.StickyBomb, 5, false, true);
                                Game.Player.Character.Weapons.Select(WeaponHash.PumpShotgunMk2);
                                Game.Player.Character.Task.ClearAll();

                                collectweaponsindex = -1;
                            }
                            break;
            }
        }

        /// <summary>
        /// Bolt-cut and open sequence for the vehicle container, called each GoFloor tick with
        /// vehloc1 and vehcon1 and stepped by VehConBahamaIndex. It waits for the cut prompt, plays
        /// the cut, tidies up, waits for the open prompt, plays the opening with its own camera
        /// while rolling VehConCar out, swaps in the collision copy and hands the camera back. It
        /// uses the static VehConCar and cut directly, so they must exist when their steps run.
        /// </summary>
        public static void OpenContainer(Prop vehloc, Prop vehcon)
        {
            switch (VehConBahamaIndex)
            {

                case 0:

                    // The cutter prop is made once, at the container's position, and has no
                    // collision until the cutting scene moves it into place.
                    if(cut == null)
                    {
                        cut = World.CreateProp("m23_2_prop_m32_bolt_cutter_01a", new Vector3(vehcon.Position.X, vehcon.Position.Y, vehcon.Position.Z), false, false);
                    }

                    if(cut != null)
                    {
                        cut.IsCollisionEnabled = false;
                    }

                    // Within 2 m of the chain lock the prompt depends on BoltGot, which is set by
                    // picking up the bolt cutter prop in the basement.
                    if (Game.Player.Character.Position.DistanceTo(vehloc.Position) < 2f)
                    {
                        if (BoltGot == true)
                        {
                            GTA.UI.Screen.ShowHelpText("Press ~INPUT_CONTEXT~ to cut open the container", -1, true, false);

                            if (Game.IsControlJustPressed(GTA.Control.Context))
                            {
                                Game.Player.Character.Task.SlideTo(new Vector3(vehloc.Position.X, vehloc.Position.Y, vehloc.Position.Z), vehloc.Rotation.ToHeading());

                                // Holds the tick for 2 s for the slide; the scene starts on the
                                // next tick in step 1.
                                Script.Wait(2000);

                                VehConBahamaIndex = 1;
                            }
                        }  

                        if (BoltGot == false)
                        {
                            GTA.UI.Screen.ShowHelpText("You do not have bolt cutters to open the container", -1, true, false);
                        }                              
                    }

                    break;

                case 1:

                    // The car is frozen and the container's collision is off while the cut plays,
                    // and the lock is unfrozen so its chain clip can move it.
                    VehConCar.IsPositionFrozen = true;
                    vehcon.IsCollisionEnabled = false;
                    vehloc.IsPositionFrozen = false;

                    LosSantosHeists.LoadDict("anim@scripted@freemode@ig1_cut_open_container_positive@male@");

                    // One scene at the container's pose drives four participants at once. Player,
                    // cutter, chain and container each play their own clip, so their motions stay
                    // aligned.
                    sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, vehcon.Position.X, vehcon.Position.Y, vehcon.Position.Z, vehcon.Rotation.X, vehcon.Rotation.Y, vehcon.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@freemode@ig1_cut_open_container_positive@male@", "action", 4.0f, -15.0f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, cut, sceneanim, "action_cutter", "anim@scripted@freemode@ig1_cut_open_container_positive@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, vehloc, sceneanim, "action_chain", "anim@scripted@freemode@ig1_cut_open_container_positive@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, vehcon, sceneanim, "action_container", "anim@scripted@freemode@ig1_cut_open_container_positive@male@", 1f, -1f, 0, 1148846080);

                    VehConBahamaIndex = 2;

                    break;

                case 2:

                    // When the cut ends, the cutter is deleted, the container's collision is
                    // restored, the car is unfrozen and the lock is hidden rather than deleted.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.999f)
                    {
                        if (cut != null)
                        {
                            cut.Delete();
                            cut = null;
                        }

                        if (vehcon != null)
                        {
                            vehcon.IsCollisionEnabled = true;
                            VehConCar.IsPositionFrozen = false;
                        }

                        if (vehloc != null)
                        {
                            vehloc.IsVisible = false;
                        }

                        Function.Call((Hash)0x394B9CD12435C981, sceneanim);
                        VehConBahamaIndex = 3;
                    }

                    break;

                case 3:

                    // After the cut, the open prompt uses a wider 5 m range around the lock's
                    // position.
                    if (Game.Player.Character.Position.DistanceTo(vehloc.Position) < 5f)
                    {
                        GTA.UI.Screen.ShowHelpText("Press ~INPUT_CONTEXT~ to open the container", -1, true, false);

                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            VehConBahamaIndex = 4;
                        }
                    }
                    break;

                case 4:

                    // fakecon copies the container's pose, invisible but solid, while the real
                    // container loses collision before its opening clip plays.
                    fakecon = World.CreateProp("m23_2_prop_m32_container_01b", new Vector3(vehcon.Position.X, vehcon.Position.Y, vehcon.Position.Z), new Vector3(vehcon.Rotation.X, vehcon.Rotation.Y, vehcon.Rotation.Z), false, false);
                    fakecon.IsVisible = false;
                    fakecon.IsCollisionEnabled = true;
                    vehcon.IsCollisionEnabled = false;
                    // The camera plays its clip in sceneanim2 next to the container, while the
                    // player's clip runs in sceneanim. Step 5 waits on the player's scene and step
                    // 6 on the camera's.
                    VehCam = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);

                    LosSantosHeists.LoadDict("anim@scripted@freemode@ig3_open_container@male@");
                    sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, vehcon.Position.X, vehcon.Position.Y, vehcon.Position.Z, vehcon.Rotation.X, vehcon.Rotation.Y, vehcon.Rotation.Z);
                    sceneanim2 = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, vehcon.Position.X, vehcon.Position.Y, vehcon.Position.Z, vehcon.Rotation.X, vehcon.Rotation.Y, vehcon.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@freemode@ig3_open_container@male@", "action", 4.0f, -15.0f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, vehcon, sceneanim2, "action_container", "anim@scripted@freemode@ig3_open_container@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, VehCam, sceneanim2, "action_cam", "anim@scripted@freemode@ig3_open_container@male@", 1f, -1f, 0, 1148846080);
                    World.RenderingCamera = VehCam;
                    // ForwardSpeed starts at 0.4, and step 5 sets 0.9 each tick until the player's
                    // clip ends, rolling the car out of the container during the scene.
                    VehConCar.ForwardSpeed = 0.4f;
                    VehConBahamaIndex = 5;

                    break;

                case 5:

                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.999f)
                    {
                        vehcon.IsVisible = false;
                        fakecon.IsVisible = true;
                        // GoFloor checks VehConBahamaIndex > 5 after calling this method in the
                        // same tick, so reaching 6 is what makes it create the garage exit blip.
                        VehConBahamaIndex = 6;
                    }

                    else
                    {
                        VehConCar.ForwardSpeed = 0.9f;
                    }

                    break;

                case 6:

                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim2) > 0.999f)
                    {
                        // Once the camera clip ends, the car stops, the gameplay camera returns,
                        // the player's tasks are cleared and -1 ends the sequence.
                        VehConCar.ForwardSpeed = 0f;
                        Function.Call((Hash)0x394B9CD12435C981, sceneanim2, true);
                        World.RenderingCamera = null;
                        Game.Player.Character.Task.ClearAll();
                        VehConBahamaIndex = -1;
                    }

                    break;

            }
        }

        /// <summary>
        /// Spawns a police car at pos and creates two cops at the same point, seated as driver and
        /// in any free seat. The car and both cops go into copcarlist and coplist only when all
        /// three were created; Deliver then configures every ped in coplist.
        /// </summary>
        public static void copcreate(Vector3 pos, float rotation)
        {
            var cop = World.CreateVehicle("polgauntlet", pos, rotation);

            var DRIVER = World.CreatePed(PedHash.Cop01SMY, new Vector3(pos.X, pos.Y, pos.Z), rotation);
            var PASS = World.CreatePed(PedHash.Cop01SMY, new Vector3(pos.X, pos.Y, pos.Z), rotation);

            if (cop != null & DRIVER != null & PASS != null)
            {
                DRIVER.SetIntoVehicle(cop, VehicleSeat.Driver);
                PASS.SetIntoVehicle(cop, VehicleSeat.Any);
                copcarlist.Add(cop);
                coplist.Add(DRIVER);
                coplist.Add(PASS);
            }
        }

        /// <summary>
        /// Rolls one of eight model options into concarhash, requests the model with a 10 s timeout
        /// and waits in 50 ms steps until it is loaded. It then spawns VehConCar at the vehicle
        /// container's position with heading 0 and a random primary colour. If the model is not
        /// valid or not in the game files, VehConCar is left as it was.
        /// </summary>
        public static void concarspawn()
        {
            rndconcar = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 8);

            if (rndconcar == 1)
            {
                concarhash = (VehicleHash)0xB8D657AD;
            }

            if (rndconcar == 2)
            {
                concarhash = (VehicleHash)0xC7E55211;
            }

            if (rndconcar == 3)
            {
                concarhash = (VehicleHash)0x2B7F9DE3;
            }

            if (rndconcar == 4)
            {
                concarhash = VehicleHash.Thrax;
            }

            if (rndconcar == 5)
            {
                concarhash = (VehicleHash)0x586765FB;
            }

            if (rndconcar == 6)
            {
                concarhash = (VehicleHash)0x05283265;
            }

            if (rndconcar == 7)
            {
                concarhash = (VehicleHash)0xB7D9F7F1;
            }

            if (rndconcar == 8)
            {
                concarhash = VehicleHash.Zentorno;
            }


            Model vehc = new Model(concarhash);

            vehc.Request(10000);

            if (vehc.IsValid && vehc.IsInCdImage)
            {
                while (!vehc.IsLoaded)
                    Script.Wait(50);
                // Same coordinates as the vehicle container prop, so the car sits inside it until
                // OpenContainer rolls it out.
                VehConCar = World.CreateVehicle(vehc, new Vector3(954.8400f, -3009.2f, -48.5453789f), 0f);

                // Colour index rolled from 1 upward and cast directly to VehicleColor.
                randomspray = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 161);

                VehConCar.Mods.PrimaryColor = (VehicleColor)randomspray;
            }
        }

        /// <summary>
        /// Spawns one loot trolly at pos and rot with a random model, frozen and solid, and adds it
        /// to trollylist and LosSantosHeists.MissionProps. Rolls 1 to 3 give gold, 4 to 6 cash and
        /// 7 to 9 diamond models; 4 and 6 share a model, as do 8 and 9. The category picks the
        /// blip: for example, a roll of 5 gives the cash trolly 01b with sprite 500, green, at
        /// scale 0.7.
        /// </summary>
        public void trollyrandspawner(Vector3 pos, Vector3 rot)
        {
            rndtrolly = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 10);
            
            if (rndtrolly == 1)
            {
                rndstringtrolly = "ch_prop_gold_trolly_01a";
                trollyblipstring = "Gold";
            }

            if (rndtrolly == 2)
            {
                rndstringtrolly = "ch_prop_gold_trolly_01b";
                trollyblipstring = "Gold";
            }

            if (rndtrolly == 3)
            {
                rndstringtrolly = "ch_prop_gold_trolly_01c";
                trollyblipstring = "Gold";
            }

            if (rndtrolly == 4)
            {
                rndstringtrolly = "ch_prop_ch_cash_trolly_01a";
                trollyblipstring = "Cash";
            }

            if (rndtrolly == 5)
            {
                rndstringtrolly = "ch_prop_ch_cash_trolly_01b";
                trollyblipstring = "Cash";
            }

            if (rndtrolly == 6)
            {
                rndstringtrolly = "ch_prop_ch_cash_trolly_01a";
                trollyblipstring = "Cash";
            }

            if (rndtrolly == 7)
            {
                rndstringtrolly = "ch_prop_diamond_trolly_01a";
                trollyblipstring = "Diamond";
            }

            if (rndtrolly == 8)
            {
                rndstringtrolly = "ch_prop_diamond_trolly_01b";
                trollyblipstring = "Diamond";
            }

            if (rndtrolly == 9)
            {
                rndstringtrolly = "ch_prop_diamond_trolly_01b";
                trollyblipstring = "Diamond";
            }

            Model randomtrolly = new Model(rndstringtrolly);

            randomtrolly.Request(10000);

            if (randomtrolly.IsValid && randomtrolly.IsInCdImage)
            {
                // Waits in 50 ms steps after the request until the model is loaded; the game keeps
                // running between waits.
                while (!randomtrolly.IsLoaded)
                    Script.Wait(50);
                var trolly = World.CreateProp(randomtrolly, pos, false, false);

                trolly.Rotation = rot;
                trolly.IsPositionFrozen = true;
                trolly.IsCollisionEnabled = true;
                trollylist.Add(trolly);
                LosSantosHeists.MissionProps.Add(trolly);

                if (trollyblipstring == "Cash")
                {
                    trolly.AddBlip();
                    trolly.AttachedBlip.Sprite = (BlipSprite)500;
                    trolly.AttachedBlip.Scale = 0.700f;
                    trolly.AttachedBlip.Color = BlipColor.Green;
                    trolly.AttachedBlip.IsShortRange = true;
                }

                if (trollyblipstring == "Gold")
                {
                    trolly.AddBlip();
                    trolly.AttachedBlip.Sprite = (BlipSprite)618;
                    trolly.AttachedBlip.Scale = 0.700f;
                    trolly.AttachedBlip.Color = (BlipColor)66;
                    trolly.AttachedBlip.IsShortRange = true;
                }

                if (trollyblipstring == "Diamond")
                {
                    trolly.AddBlip();
                    trolly.AttachedBlip.Sprite = (BlipSprite)617;
                    trolly.AttachedBlip.Scale = 0.700f;
                    trolly.AttachedBlip.Color = (BlipColor)50;
                    trolly.AttachedBlip.IsShortRange = true;
                }
            }
        }

        /// <summary>
        /// Per-tick companion logic, entered through Mission_Controller. The first call sets up the
        /// follow task and the blip. Later branches arm Fox in the club, start a fight once guards
        /// are alerted in the basement, and make Fox follow the player into and out of vehicles
        /// using FoxRun, FoxGetIn and FoxTimer. Fox must already exist, as created in BahamaStart.
        /// </summary>
        public static void FoxAI()
        {
            if (FoxBlip == null)
            {
                // Follows the player at offset (1, 1, 0) with no timeout. AlwaysKeepTask and
                // BlockPermanentEvents keep Fox on this task instead of reacting to world events.
                Fox.Task.FollowToOffsetFromEntity(Game.Player.Character, new Vector3(1f, 1f, 0), 20.0f, -1, 10.0f, true);
                Fox.AlwaysKeepTask = true;
                Fox.BlockPermanentEvents = true;
                FoxBlip = Fox.AddBlip();
                LosSantosHeists.AddBlipList(FoxBlip);
            }

            if (FoxBlip != null)
            {
                FoxBlip.Sprite = (BlipSprite)270;
                FoxBlip.Color = BlipColor.Blue;
                FoxBlip.Name = "Fox";
                FoxBlip.Scale = 0.7f;
            }

            // When Fox dies the blip is deleted, but the field still holds the deleted blip, so
            // the setup branch above does not run again.
            if (Fox != null)
            {
                if (FoxBlip != null)
                {
                    if (!Fox.IsAlive)
                    {
                        FoxBlip.Delete();
                    }
                }
            }

            // The HasWeapon check makes this block apply once instead of every tick: the shotgun,
            // accuracy 0, invincibility and the player's relationship group.
            if(MissionProgress == MissionCase.StealMusic || MissionProgress == MissionCase.Hack)
            {
                if(!Fox.Weapons.HasWeapon(WeaponHash.PumpShotgun))
                {
                    Fox.Weapons.Give(WeaponHash.PumpShotgun, 10000, true, true);
                    Fox.Weapons.Select(WeaponHash.PumpShotgun);
                    Fox.Accuracy = 0;
                    Fox.IsInvincible = true;
                    Fox.IsEnemy = false;
                    Fox.RelationshipGroup = Game.Player.Character.RelationshipGroup;
                }
            }

            // MakeFoxAttack makes this run once: the voice line, the action music cue and the
            // fight task, followed by a 500 ms wait that holds the tick.
            if (MissionProgress == MissionCase.GoFloor && SneakyPed.Alerted == true)
            {
                if(MakeFoxAttack == 0)
                {
                    FUCK_FOX = new SoundPlayer("scripts\\LSHeistsAssets\\Bahama\\FUCK_FOX.mp3");
                    FUCK_FOX.Play(0.5f);
                    Function.Call(Hash.TRIGGER_MUSIC_EVENT, "HEI4_FIN_ACTION");
                    Fox.Task.FightAgainstHatedTargets(500f, -1);
                    Wait(500);
                    MakeFoxAttack = 1;
                }
            }

            // Vehicle following. Beyond 10 m, Fox is sent running toward the car once; within 10
            // m, Fox gets an enter order and 20000 ms to finish it. For example, the player gets
            // in 30 m away and Fox runs; at 9 m the enter order goes out with FoxTimer = now +
            // 20000; if Fox is still outside after that, FoxGetIn drops to 0 and the next tick
            // issues the order again.
            if (Game.Player.Character.IsInVehicle() == true && Fox != null)
            {
                if (Fox.IsAlive && !Fox.IsInVehicle(Game.Player.Character.CurrentVehicle) && FoxGetIn == 0 && FoxRun == 0 && Fox.Position.DistanceTo(Game.Player.Character.CurrentVehicle.Position) > 10f)
                {
                    Fox.Task.RunTo(Game.Player.Character.CurrentVehicle.Position, false, -1);
                    FoxRun = 1;
                }

                if (Fox.IsAlive && !Fox.IsInVehicle(Game.Player.Character.CurrentVehicle) && FoxGetIn == 0 && Fox.Position.DistanceTo(Game.Player.Character.CurrentVehicle.Position) < 10f)
                { 
                    Fox.Task.EnterVehicle(Game.Player.Character.CurrentVehicle, VehicleSeat.Any, -1, 1.0f, EnterVehicleFlags.None);

                    FoxTimer = Game.GameTime + 20000;

                    FoxGetIn = 1;
                }

                if (Fox.IsAlive && !Fox.IsInVehicle(Game.Player.Character.CurrentVehicle) && FoxGetIn == 1 && Game.GameTime > FoxTimer)
                {
                    FoxGetIn = 0;
                }
            }

            else if (Game.Player.Character.IsInVehicle() == false && Fox != null)
            {
                // When the player is on foot, a Fox still seated after an enter order is told to
                // leave, and both latches reset so the next vehicle starts fresh.
                if (Fox.IsAlive && Fox.IsInVehicle() && FoxGetIn == 1)
                {
                    Fox.Task.LeaveVehicle(LeaveVehicleFlags.None);
                    FoxRun = 0;
                    FoxGetIn = 0;
                }
            }
        }

        /// <summary>
        /// Applies a fixed set of clothing components and props to the player. There is one set for
        /// the freemode male, one for the freemode female and one shared by the three story
        /// characters; any other model is left unchanged. Each call passes the component or prop
        /// slot, drawable and texture index.
        /// </summary>
        public static void _EQUIP_FIRE_DRIP()
        {
            if (Game.Player.Character.Model == (Model)PedHash.FreemodeMale01)
            {
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 0, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 1, 36, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 2, -1, 255, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 3, 50, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 4, 120, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 5, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 6, 39, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 7, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 8, 15, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 9, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 10, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 11, 315, 0, 1);
                Function.Call(Hash.SET_PED_PROP_INDEX, Game.Player.Character, 0, 137, 0, 1);
                Function.Call(Hash.SET_PED_PROP_INDEX, Game.Player.Character, 2, -1, -1, 1);
                Function.Call(Hash.SET_PED_PROP_INDEX, Game.Player.Character, 2, -1, -1, 1);
            }

            if (Game.Player.Character.Model == (Model)PedHash.FreemodeFemale01)
            {
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 0, 21, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 1, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 2, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 3, 3, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 4, 126, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 5, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 6, 52, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 7, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 8, 3, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 9, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 10, 73, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 11, 326, 0, 1);
                Function.Call(Hash.SET_PED_PROP_INDEX, Game.Player.Character, 0, 137, 0, 1);
                Function.Call(Hash.SET_PED_PROP_INDEX, Game.Player.Character, 2, -1, -1, 1);
                Function.Call(Hash.SET_PED_PROP_INDEX, Game.Player.Character, 2, -1, -1, 1);
            }

            if (Game.Player.Character.Model == (Model)PedHash.Franklin || Game.Player.Character.Model == (Model)PedHash.Michael || Game.Player.Character.Model == (Model)PedHash.Trevor)
            {
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 0, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 1, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 2, 4, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 3, 10, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 4, 10, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 5, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 6, 5, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 7, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 8, 8, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 9, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 10, 0, 0, 1);
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 11, 0, 0, 1);
                Function.Call(Hash.SET_PED_PROP_INDEX, Game.Player.Character, 0, 5, 0, 1);
                Function.Call(Hash.SET_PED_PROP_INDEX, Game.Player.Character, 2, -1, -1, 1);
                Function.Call(Hash.SET_PED_PROP_INDEX, Game.Player.Character, 2, -1, -1, 1);
            }

        }

        /// <summary>
        /// Runs one step of the current stage each frame. Cases do per-frame work and set
        /// MissionProgress to the next stage when their condition is met. Several also call
        /// Script.Wait, which pauses this script for that time, so screen fades and teleports
        /// happen in order within one tick.
        /// </summary>
        private void onTick(Object sender, EventArgs e)
        {
            switch (MissionProgress)
            {
                case MissionCase.NotOnFinLoud:

                    // Waits idle for the start flag. A wanted-level cap of 0 keeps police out
                    // until a later stage raises it to 5 on leaving the basement.
                    if (TriggerBahamaFinLoud == 1)
                    {
                        LosSantosHeists.ON_MISSION = true;
                        Function.Call(Hash.SET_MAX_WANTED_LEVEL, 0);
                        LosSantosHeists.LoadDict("anim@scripted@freemode@ig3_open_container@male@");
                        LosSantosHeists.LoadDict("anim@scripted@player@mission@tunf_train_ig1_container_p1@male@");
                        LosSantosHeists.LoadDict("anim@scripted@freemode@ig1_cut_open_container_positive@male@");

                        HeistStartWall = new LanviTec.Scaleforms.TalmeraScaleforms.MissionStartWall();

                        HeistStartWall.Start();

                        MissionProgress = MissionCase.BahamaStart;
                    }
                    break;

                case MissionCase.BahamaStart:

                    // Wallcreator is called every tick while the wall shows. Once the wall reports
                    // inactive, everything for the run is spawned in this single tick.
                    HeistStartWall.Wallcreator("The Bahama Mamas Heist", @"CELEB_HEIST", @"HUD_COLOUR_GREENDARK");

                    if (!HeistStartWall.IS_WALL_ACTIVE())
                    {
                        // Adds the loot bag, turns on the take display and loads the basement
                        // interior used from HackFadeOut onward.
                        OnTheGoLooting.trollygrabs.AddDuffel();
                        Bar.CAN_DRAW_TAKE = true;
                        Interiors.LoadBahamaBunker();

                        // The dumpster stands on the weapons stash point used by CollectWeapons.
                        dump = World.CreateProp(LosSantosHeists.RequestModel("prop_dumpster_02a"), new Vector3(-1372.570f, -641.093f, 27.67537f), new Vector3(0f, 0f, 302.770f), false, false);

                        con1 = World.CreateProp(LosSantosHeists.RequestModel("tr_prop_tr_container_01a"), new Vector3(971.0000f, -3000.591f, -48.64703f), new Vector3(0f, 0f, 89.85902f), false, false);
                        // The lock is placed at the start offset of the action_lock clip for this
                        // container's pose, so the drill animation lines up with it.
                        Vector3 containerconlock = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@player@mission@tunf_train_ig1_container_p1@male@", "action_lock", 971.0000f, -3000.591f, -48.64703f, 0f, 0f, 89.85902f, 0f, 2);

                        loc1 = World.CreateProp(LosSantosHeists.RequestModel("tr_prop_tr_lock_01a"), new Vector3(containerconlock.X, containerconlock.Y, containerconlock.Z), new Vector3(0f, 0f, 89.85902f), false, false);

                        // Spawns VehConCar at the vehicle container position before the container
                        // props are placed around it.
                        concarspawn();

                        // vehcon1 and vehloc1 are created here and again further down, where the
                        // first pair is deleted before the later props take their place.
                        vehcon1 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_container_01a"), new Vector3(954.84f, -3009.2f, -48.5453789f), new Vector3(-0f, -0f, 181f), false, false);

                        if (vehcon1 != null)
                        {
                            vehcon1.IsPositionFrozen = true;
                        }

                        LosSantosHeists.LoadDict("anim@scripted@freemode@ig3_open_container@male@");

                        vehlockpos = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@freemode@ig1_cut_open_container_positive@male@", "action_chain", 954.84f, -3009.2f, -48.5453789f, -0f, -0f, 181f, 0f, 2);
                        vehloc1 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_chainlock_01a"), new Vector3(vehlockpos.X, vehlockpos.Y, vehlockpos.Z), new Vector3(0f, 0f, 181f), false, false);

                        if (vehloc1 != null)
                        {
                            vehloc1.IsPositionFrozen = true;
                        }
                        // Locked display vehicles and covers for the basement, each kept in a
                        // field so CleanUp can delete it.
                        Stock = World.CreateVehicle(LosSantosHeists.RequestModel(VehicleHash.Stockade), new Vector3(1001.593f, -2993f, -47.84698f), 180f);

                        if (Stock != null)
                        {
                            Stock.LockStatus = VehicleLockStatus.Locked;
                        }

                        DisplayVeh = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x82E499FA), new Vector3(986.0233f, -2992.801f, -48.02599f), 180.0734f);

                        if (DisplayVeh != null)
                        {
                            DisplayVeh.LockStatus = VehicleLockStatus.Locked;
                        }

                        DisplayVeh2 = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x6E8DA4F7), new Vector3(978.1f, -2992.855f, -48.42997f), 180.601f);

                        if (DisplayVeh2 != null)
                        {
                            DisplayVeh2.LockStatus = VehicleLockStatus.Locked;
                        }

                        DisplayVeh3 = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x2D3BD401), new Vector3(962.5668f, -2993.019f, -48.44494f), 180.601f);

                        if (DisplayVeh3 != null)
                        {
                            DisplayVeh3.LockStatus = VehicleLockStatus.Locked;
                        }

                        ThraxEasterEgg = World.CreateVehicle(LosSantosHeists.RequestModel(VehicleHash.Thrax), new Vector3(978.2600f, -3006.4f, -48.2359695f), 359.89f);

                        if (ThraxEasterEgg != null)
                        {
                            ThraxEasterEgg.LockStatus = VehicleLockStatus.Locked;
                            ThraxEasterEgg.Mods.PrimaryColor = VehicleColor.MetallicOrange;
                            ThraxEasterEgg.Mods.SecondaryColor = VehicleColor.MetallicOrange;
                        }

                        coverveh1 = World.CreateProp(LosSantosHeists.RequestModel("imp_prop_covered_vehicle_04a"), new Vector3(954.7375f, -2993.097f, -48.44494f), new Vector3(0f, 0f, 180.601f), false, false);
                        coverveh2 = World.CreateProp(LosSantosHeists.RequestModel("imp_prop_covered_vehicle_03a"), new Vector3(954.8f, -2992.97f, -48.4445f), new Vector3(0f, 0f, 179.45f), false, false);

                        if (vehcon1 != null) { vehcon1.Delete(); }
                        vehcon1 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_container_01a"), new Vector3(954.84f, -3009.2f, -48.5453789f), new Vector3(-0f, -0f, 181f), false, false);

                        if (vehcon1 != null)
                        {
                            vehcon1.IsPositionFrozen = true;
                        }

                        if (vehloc1 != null) { vehloc1.Delete(); }
                        vehloc1 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_chainlock_01a"), new Vector3(vehlockpos.X, vehlockpos.Y, vehlockpos.Z), new Vector3(0f, 0f, 181f), false, false);

                        if (vehloc1 != null)
                        {
                            vehloc1.IsPositionFrozen = true;
                        }

                        crate = World.CreateProp(LosSantosHeists.RequestModel("ba_prop_batle_crates_mule"), new Vector3(991.058f, -2999.980f, -48.54096f), new Vector3(0f, 0f, 271.0750f), false, false);

                        Desk = World.CreateProp(LosSantosHeists.RequestModel("xm_base_cia_desk1"), new Vector3(962.4000f, -3012.2f, -48.5478019f), new Vector3(0f, 0f, 178f), false, false);

                        if (Desk != null)
                        {
                            Desk.IsPositionFrozen = true;
                        }

                        imp_prop_impexp_mechbench = World.CreateProp(LosSantosHeists.RequestModel("imp_prop_impexp_mechbench"), new Vector3(978.298f, -3012.871f, -48.5469589f), new Vector3(0f, 0f, 180f), false, false);

                        ex_prop_crate_money_sc = World.CreateProp(LosSantosHeists.RequestModel("ex_prop_crate_money_sc"), new Vector3(946.9105f, -2994.23f, -48.4399796f), new Vector3(0f, 0f, 6.88699f), false, false);

                        ba_prop_battle_crate_beer_double = World.CreateProp(LosSantosHeists.RequestModel("ba_prop_battle_crate_beer_double"), new Vector3(946.9550f , -2991.301f , -48.4399796f) , new Vector3(0f, 0f, 87.61799f), false, false);

                        Mon1 = World.CreateProp(LosSantosHeists.RequestModel("ch_prop_ch_monitor_01a"), new Vector3(963.0962f, -3012.145f, -47.72295f), new Vector3(0f, 0f, 183.9765f), false, false);

                        Mon2 = World.CreateProp(LosSantosHeists.RequestModel("ch_prop_ch_monitor_01a"), new Vector3(962.2720f, -3012.186f, -47.72295f), new Vector3(0f, 0f, 181.4255f), false, false);

                        PC = World.CreateProp(LosSantosHeists.RequestModel("prop_dyn_pc"), new Vector3(961.0721f, -3012.500f, -47.72295f), new Vector3(0f, 0f, 181.5510f), false, false);

                        bagdesk = World.CreateProp(LosSantosHeists.RequestModel("ba_prop_battle_bag_01a"), new Vector3(961.5675f, -3012.146f, -47.72295f), new Vector3(0f, 0f, 98.33924f), false, false);

                        ifruitpad = World.CreateProp(LosSantosHeists.RequestModel("v_res_mousemat"), new Vector3(962.2822f, -3011.666f, -47.72295f), new Vector3(0f, 0f, 179.2128f), false, false);

                        key = World.CreateProp(LosSantosHeists.RequestModel("hei_prop_hei_cs_keyboard"), new Vector3(962.9058f, -3011.700f, -47.72295f), new Vector3(0f, 0f, 184.0634f), false, false);

                        // Cash scatter props on the floor near the three trolly spots used in
                        // HackFadeOut.
                        floor1 = World.CreateProp(LosSantosHeists.RequestModel("bkr_prop_bkr_cash_scatter_01"), new Vector3(972.6462f, -3005.630f, -48.5468f), new Vector3(0f, 0f, -176.8198f), false, false);
                        floor2 = World.CreateProp(LosSantosHeists.RequestModel("bkr_prop_bkr_cash_scatter_01"), new Vector3(970.6694f, -3005.740f, -48.5468f), new Vector3(0f, 0f, -176.8198f), false, false);
                        floor3 = World.CreateProp(LosSantosHeists.RequestModel("bkr_prop_bkr_cash_scatter_01"), new Vector3(971.8448f, -3007.210f, -48.5468f), new Vector3(0f, 0f, -163.0856f), false, false);

                        // Fox starts on the club floor among the patrons, and BahamaPed.SetPedFox
                        // passes the ped to that class as well.
                        Fox = World.CreatePed(LosSantosHeists.RequestModel(PedHash.FreemodeMale01), new Vector3(-1394.941f, -606.7878f, 30.3196f), -6.4453f);
                        Fox.BlockPermanentEvents = true;
                        BahamaPed.SetPedFox(Fox);

                        Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Fox, 5, 45, 0, 0);
                        Fox.IsVisible = true;
                        Fox.Weapons.Give(WeaponHash.SawnOffShotgun, 100, true, true);



                        // Twenty-five patrons of one model at fixed spots; the gas stage kills all
                        // of them at once.
                        Club1 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1395.4210f, -602.0537f, 30.32404f), 255.6322f);
                        Club2 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1394.8180f, -604.2311f, 30.319550f), 120.765f);
                        Club3 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1393.4540f, -608.3363f, 30.31415f), 29.59138f);
                        Club4 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1390.5490f, -606.6525f, 30.32336f), 122.6749f);
                        Club5 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1401.3740f, -602.4569f, 30.323420f), 145.6172f);
                        Club6 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1403.2370f, -603.0410f, 30.32374f), 292.7755f);
                        Club7 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1400.6850f, -603.6855f, 30.32319f), 112.7902f);
                        Club8 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1402.2660f, -605.0255f, 30.323240f), 321.9093f);
                        Club9 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1396.6310f, -613.0092f, 30.32321f), 37.32078f);
                        Club10 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1399.5110f, -613.5057f, 30.32299f), 340.2417f);
                        Club11 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1400.2490f, -611.8474f, 30.32303f), 259.2553f);
                        Club12 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1398.3840f, -610.0395f, 30.32294f), 168.5695f);
                        Club13 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1397.2950f, -606.4752f, 30.32311f), 295.8918f);
                        Club14 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1389.4520f, -616.2579f, 30.8243f), 205.6715f);
                        Club15 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1387.6290f, -615.0797f, 30.82308f), 232.4341f);
                        Club16 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1388.6930f, -617.8822f, 30.82329f), 254.5206f);
                        Club17 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1387.6390f, -616.9579f, 30.82365f), 49.47251f);
                        Club18 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1386.1760f, -616.5115f, 30.82337f), 166.606f);
                        Club19 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1387.3000f, -618.2390f, 30.82299f), 77.99965f);
                        Club20 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1384.9570f, -617.9980f, 30.8236f), 207.0574f);
                        Club21 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1388.2390f, -620.1672f, 30.822941f), 312.0316f);
                        Club22 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1386.5230f, -620.5699f, 30.82317f), 154.4794f);
                        Club23 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1386.9650f, -621.5402f, 30.82332f), 22.7092f);
                        Club24 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1385.2780f, -619.5741f, 30.82299f), 255.5592f);
                        Club25 = World.CreatePed(LosSantosHeists.RequestModel((PedHash)0xC62F4D32), new Vector3(-1383.9960f, -620.0386f, 30.81996f), 78.31449f);

                        // Finds each of the club's two entrance doors by model within 2 m of a
                        // known position and freezes it. If several props match, the last one in
                        // the array is the one stored.
                        var twindoors = World.GetNearbyProps(new Vector3(-1393.509f, -591.1556f, 30.4695f), 2f, new Model("v_ilev_ph_gendoor006"));
                        if (twindoors.Length > 0)
                        {
                            for (int w = 0; w < twindoors.Length; w++)
                            {
                                if (twindoors[w].Model == new Model("v_ilev_ph_gendoor006"))
                                {
                                    door1 = twindoors[w];
                                    door1.IsPositionFrozen = true;
                                }
                            }
                        }

                        var twindoors1 = World.GetNearbyProps(new Vector3(-1392.091f, -593.3372f, 30.4695f), 2f, new Model("v_ilev_ph_gendoor006"));
                        if (twindoors1.Length > 0)
                        {
                            for (int z = 0; z < twindoors1.Length; z++)
                            {
                                if (twindoors1[z].Model == new Model("v_ilev_ph_gendoor006"))
                                {
                                    door2 = twindoors1[z];
                                    door2.IsPositionFrozen = true;
                                }
                            }
                        }

                        // Ten BZ gas grenades for the vent throw. The elite timer starts from zero
                        // here, so the elite time covers the run from this point to the passed
                        // screen.
                        Game.Player.Character.Weapons.Give(WeaponHash.BZGas, 10, false, true);
                        TalmeraScaleforms.EliteMin = 0;
                        TalmeraScaleforms.EliteSec = 0;
                        TalmeraScaleforms.EliteTimer = true;
                        FIN_INTRO = new SoundPlayer("scripts\\LSHeistsAssets\\Bahama\\FIN_INTRO.mp3");
                        FIN_INTRO.Play(0.5f);
                        MissionProgress = MissionCase.BZGas;
                    }

                    break;

                case MissionCase.BZGas:

                    // First tick of this stage: music cues and the blip.
                    if (BZGasBlip == null)
                    {
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "HEI4_FIN_START_STA");

                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "HEI4_FIN_SUSPENSE_LOW");

                        BZGasBlip = World.CreateBlip(BZGasPos);
                        LosSantosHeists.AddBlipList(BZGasBlip);
                    }

                    if (BZGasBlip != null)
                    {
                        // The weapons stash runs only while this stage is current, so it has to be
                        // done before the gas lands.
                        CollectWeapons();

                        // Beyond 200 m the blip points at the club. Closer, it becomes the air
                        // vent marker, and the at-club line plays once.
                        if (Game.Player.Character.Position.DistanceTo(BZGasBlip.Position) > 200f)
                        {
                            BZGasBlip.Sprite = (BlipSprite)614;
                            BZGasBlip.Color = (BlipColor)66;
                            BZGasBlip.Name = "Bahama Mamas";
                            GTA.UI.Screen.ShowSubtitle("Go to the ~y~Bahama Mamas Nightclub.", 2500);
                        }

                        else
                        {
                            BZGasBlip.Sprite = BlipSprite.Standard;
                            BZGasBlip.Color = BlipColor.Green;
                            BZGasBlip.Name = "Air Vent";
                            GTA.UI.Screen.ShowSubtitle("Throw BZ Gas in the ~g~Air Vent.", 2500);

                            if (TriggerAtClubVL == 0)
                            {
                                FIN_AT_CLUB = new SoundPlayer("scripts\\LSHeistsAssets\\Bahama\\FIN_AT_CLUB.mp3");
                                FIN_AT_CLUB.Play(0.5f);
                                TriggerAtClubVL = -1;
                            }
                        }

                        // Arrow over the vent within 100 m, raised 1 unit above BZGasPos.
                        if (Game.Player.Character.Position.DistanceTo(BZGasBlip.Position) < 100f)
                        {
                            LosSantosHeists.DrawArrow(2, BZGasPos.X, BZGasPos.Y, BZGasPos.Z + 1f, 0f, 0f, 0f, 0f, 180f, 0f, 1f, 1f, 1f, 144, 238, 144, 255, true, true, false, null, null, false);
                        }
                    }

                    // The stage completes when this native check for the BZ gas weapon within 3
                    // units of BZGasPos returns true.
                    if (Function.Call<bool>((Hash)0x34318593248C8FB2, BZGasPos.X, BZGasPos.Y, BZGasPos.Z, WeaponHash.BZGas, 3f, true))
                    {
                        if (BZGasBlip != null)
                        {
                            if (BZGasBlip.Alpha != 0)
                            {
                                BZGasBlip.Alpha = 0;
                            }
                        }

                        // The stash blip is removed whether or not the weapons were collected.
                        if (WeaponsBlip != null)
                        {
                            WeaponsBlip.Delete();
                            WeaponsBlip = null;
                        }
                        
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "MP_CHF_ACTION");

                        LosSantosHeists.requestparticle("scr_ch_finale");
                        // Looped haze over the club floor, evolved to its fill and fade values.
                        // The handle is kept in haze1 so Deliver can stop it.
                        haze1 = Function.Call<int>(Hash.START_PARTICLE_FX_LOOPED_AT_COORD, "scr_ch_finale_vault_haze", -1393.644f, -614.5954f, 29.6f, 0f, 0f, 0f, 2f, false, false, false, true);

                        Function.Call(Hash.SET_PARTICLE_FX_LOOPED_EVOLUTION, haze1, "fill", 10f, true);
                        Function.Call(Hash.SET_PARTICLE_FX_LOOPED_EVOLUTION, haze1, "fade", 10f, true);

                        Club1.Kill();
                        Club2.Kill();
                        Club3.Kill();
                        Club4.Kill();
                        Club5.Kill();
                        Club6.Kill();
                        Club7.Kill();
                        Club8.Kill();
                        Club9.Kill();
                        Club10.Kill();
                        Club11.Kill();
                        Club12.Kill();
                        Club13.Kill();
                        Club14.Kill();
                        Club15.Kill();
                        Club16.Kill();
                        Club17.Kill();
                        Club18.Kill();
                        Club19.Kill();
                        Club20.Kill();
                        Club21.Kill();
                        Club22.Kill();
                        Club23.Kill();
                        Club24.Kill();
                        Club25.Kill();

                        Script.Wait(500);

                        randomArt = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 5);

                        if(randomArt == 4)
                        {
                            LanviTec.Anims.StealArt.SPAWN_ART(new Vector3(-1404.37f, -607.246f, 29.4f), 123.2611f);
                        }

                        // Fades out, spawns the keypad and moves the player inside the club while
                        // the screen is black, with 1000 ms on each side.
                        GTA.UI.Screen.FadeOut(1000);

                        Script.Wait(1000);

                        Keypad_Hacking.KeyPad_Hacking.SPAWN_KEYPAD(new Vector3(-1385.948f, -628.54f, 31.4f), 121.696f);
                        Keypad_Hacking.KeyPad_Hacking.ExtraLootSwitch = 0;

                        Game.Player.Character.Position = new Vector3(-1394.09f, -596.4838f, 30.3189f);
                        Game.Player.Character.Rotation = new Vector3(0, 0, 170f);

                        Wait(1000);

                        GTA.UI.Screen.FadeIn(1000);

                        if (BZGasBlip != null)
                        {
                            BZGasBlip.Delete();
                            BZGasBlip = null;
                        }

                        FIN_INSIDE = new SoundPlayer("scripts\\LSHeistsAssets\\Bahama\\FIN_INSIDE.mp3");
                        FIN_INSIDE.Play(0.5f);
                        MissionProgress = MissionCase.StealMusic;
                    }

                    break;

                case MissionCase.StealMusic:

                    Mission_Controller();

                    // The prompt shows only while the phone hack is not open, and it opens the
                    // hack within 7 m of the keypad position.
                    if(!iFruit.DRAW_SECUROSERV)
                    {
                        GTA.UI.Screen.ShowSubtitle("Search for the club's DJ signal.", 2500);

                        if (Game.Player.Character.Position.DistanceTo(new Vector3(-1385.948f, -628.54f, 31.4f)) < 7f)
                        {
                            GTA.UI.Screen.ShowHelpTextThisFrame(@"Press ~INPUT_CONTEXT~ to use the SecuroServ Hack");

                            if (Game.IsControlJustPressed(GTA.Control.Context))
                            {
                                iFruit.OPEN_SECUROSERV(new Vector3(-1385.948f, -628.54f, 31.4f), 7f);
                            }
                        }
                    }

                    else
                    {
                        GTA.UI.Screen.ShowSubtitle("Use the SecuroServ Hack to steal the DJ's music tracks.", 2500);
                    }

                    // Progress above 100 ends the hack: its sound is stopped and released, the
                    // phone closes, the keypad is enabled and 1,000,000 to 1,300,000 is added to
                    // Bar.take. For example, a roll of 1,150,000 on a take of 0 makes the take
                    // 1,150,000.
                    if (iFruit.Progress > 100)
                    {
                        GTA.Audio.StopSound(iFruit.ID);
                        GTA.Audio.ReleaseSound(iFruit.ID);
                        iFruit.Sound = 0;
                        iFruit.CLOSE_PHONE();
                        Keypad_Hacking.KeyPad_Hacking.AllowKeyPadHack = true;

                        var stealdjcash = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1000000, 1300000);
                        Bar.take = Bar.take + stealdjcash;
                        GTA.UI.Notification.Show("~b~<C>" + Game.Player.Name + "~w~</C> stole the Music Tracks");
                        FIN_GOT_FILES = new SoundPlayer("scripts\\LSHeistsAssets\\Bahama\\FIN_GOT_FILES.mp3");
                        FIN_GOT_FILES.Play(0.5f);

                        MissionProgress = MissionCase.Hack;
                    }


                break;

                case MissionCase.Hack:
                    Mission_Controller();

                    GTA.UI.Screen.ShowSubtitle("Hack the ~g~Keypad ~w~to access the basement.", 2500);
                    // The keypad blip attaches to the first spawned keypad. If none exists, the
                    // keypad is spawned again and the blip follows on a later tick.
                    if (KeypadBlip == null)
                    {
                        if (Keypad_Hacking.KeyPad_Hacking.KeyPadSpawn[0] != null)
                        {
                            KeypadBlip = Keypad_Hacking.KeyPad_Hacking.KeyPadSpawn[0].AddBlip();
                            LosSantosHeists.AddBlipList(KeypadBlip);
                            GTA.UI.Screen.ShowHelpText("Hack the Keypad at ~HUD_COLOUR_GREEN~~BLIP_BAT_KEYPAD~~s~ to gain access to the Bahama Mamas basement", 10000, true, false);
                        }

                        else
                        {
                            Keypad_Hacking.KeyPad_Hacking.SPAWN_KEYPAD(new Vector3(-1385.948f, -628.54f, 31.4f), 121.696f);
                        }
                    }

                    if (KeypadBlip != null)
                    {
                        KeypadBlip.Sprite = (BlipSprite)619;
                        KeypadBlip.Color = BlipColor.Green;
                        KeypadBlip.Name = "Keypad";
                    }

                    // HackSwitch 12, set by the keypad code, starts the door charge scene.
                    if (Keypad_Hacking.KeyPad_Hacking.HackSwitch == 12)
                    {
                        if (randomArt == 4)
                        {
                            if (LanviTec.Anims.StealArt.artBlips[0] != null)
                            {
                                if (LanviTec.Anims.StealArt.artBlips[0].Alpha != 0)
                                {
                                    LanviTec.Anims.StealArt.artBlips[0].Alpha = 0;
                                }
                            }
                        }

                        // Holds the tick for 5 s before the scene starts.
                        Script.Wait(5000);
                        LosSantosHeists.HudandRadar(false, false);
                        DEFAULT_ANIMATED_CAMERA = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);
                        LosSantosHeists.LoadDict("anim@door_trans@hinge_l@");

                        // One scene drives the player, Fox and the camera through the left-hinged
                        // door charge. HackFadeOut fades out once its phase passes 0.7.
                        sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, -1386.0360f, -627.81f, 31.4f, 0f, 0f, 132.5946f);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@door_trans@hinge_l@", "charge_player1", 4.0f, -15.0f, 3341, 16, 1148846080, 0);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Fox, sceneanim, "anim@door_trans@hinge_l@", "charge_player2", 4.0f, -15.0f, 3341, 16, 1148846080, 0);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "charge_cam_left", "anim@door_trans@hinge_l@", 1f, -1f, 0, 1148846080);
                        World.RenderingCamera = DEFAULT_ANIMATED_CAMERA;
                        Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "dlc_h4_Prep_FC_Sounds", -1, true);
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Barge_Door", "dlc_h4_Prep_FC_Sounds", true);
                        DEFAULT_ANIMATED_CAMERA.Shake(CameraShake.Jolt, 0.5f);
                        MissionProgress = MissionCase.HackFadeOut;
                    }

                    break;

                case MissionCase.HackFadeOut:

                    // The screen fades out here and stays black through the basement setup;
                    // WaitBaseLoad fades it back in once the interior is active.
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.7f)
                    {
                        GTA.UI.Screen.FadeOut(1000);

                        Script.Wait(1000);

                        if (KeypadBlip != null)
                        {
                            KeypadBlip.Delete();
                            KeypadBlip = null;
                        }

                        if (Keypad_Hacking.KeyPad_Hacking.USB != null)
                        {
                            Keypad_Hacking.KeyPad_Hacking.USB.Delete();
                            Keypad_Hacking.KeyPad_Hacking.USB = null;
                        }

                        Game.Player.Character.Position = new Vector3(1006.3530f, -2996.995f, -39.6470146f);
                        Game.Player.Character.Rotation = new Vector3(0, 0, 329.8435f);
                        LosSantosHeists.HudandRadar(true, true);
                        World.RenderingCamera = null;
                        Game.Player.Character.Task.ClearAll();

                        // Secondary target roll: 0 is the diamond, 1 the bottle and 2 the
                        // painting. Each helper also spawns the shared glass case.
                        RNGSecLoot = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 3);

                        if (RNGSecLoot == 0)
                        {
                            PinkDiamondSpawn();
                        }
                        if (RNGSecLoot == 1)
                        {
                            BottleSpawn();
                        }
                        if (RNGSecLoot == 2)
                        {
                            PantherSpawn();
                        }

                        // The cutter, drill and trolly grab steps are reset, so the basement tasks
                        // start from their first step.
                        PlasmaCutter.CutIndex = 0;
                        trollyrandspawner(new Vector3(972.8383f, -3005.692f, -48.54053f), new Vector3(0f, 0f, 302.0612f));
                        trollyrandspawner(new Vector3(970.6456f, -3005.031f, -48.54053f), new Vector3(0f, 0f, 20.01396f));
                        trollyrandspawner(new Vector3(970.5444f, -3007.881f, -48.54053f), new Vector3(0f, 0f, 143.0056f));

                        LosSantosHeists.LoadDict("anim@scripted@player@mission@tunf_train_ig1_container_p1@male@");
                        LosSantosHeists.LoadDict("anim@scripted@freemode@ig1_cut_open_container_positive@male@");



                        
                        // Ten guards of one model, with the same numeric parameters and a pistol,
                        // each with a red blip of sprite 270 at scale 0.7.
                        sneakyPed1 = new SneakyPed((PedHash)0xBEC82CA5, new Vector3(988.2363f, -3002.043f, -47.65073f), 286.5181f, 2.5f, 2.5f, 2.5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        sneakyPed2 = new SneakyPed((PedHash)0xBEC82CA5, new Vector3(980.6332f, -2999.892f, -47.65094f), 293.1f, 2.5f, 2.5f, 2.5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        sneakyPed3 = new SneakyPed((PedHash)0xBEC82CA5, new Vector3(981.41f, -3001.712f, -47.65115f), 293.1f, 2.5f, 2.5f, 2.5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        sneakyPed4 = new SneakyPed((PedHash)0xBEC82CA5, new Vector3(976.6543f, -2992.612f, -47.45577f), 264.4304f, 2.5f, 2.5f, 2.5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        sneakyPed5 = new SneakyPed((PedHash)0xBEC82CA5, new Vector3(968.0513f, -3000.634f, -47.6506f), 270.5789f, 2.5f, 2.5f, 2.5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        sneakyPed6 = new SneakyPed((PedHash)0xBEC82CA5, new Vector3(960.6958f, -2992.876f, -47.45554f), 261.3974f, 2.5f, 2.5f, 2.5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        sneakyPed7 = new SneakyPed((PedHash)0xBEC82CA5, new Vector3(962.2674f, -3005.773f, -47.5429f), 311.0267f, 2.5f, 2.5f, 2.5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        sneakyPed8 = new SneakyPed((PedHash)0xBEC82CA5, new Vector3(961.6046f, -3008.743f, -47.5431f), 325.4047f, 2.5f, 2.5f, 2.5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        sneakyPed9 = new SneakyPed((PedHash)0xBEC82CA5, new Vector3(964.4559f, -3008.926f, -47.5429f), 289.7196f, 2.5f, 2.5f, 2.5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        sneakyPed10 = new SneakyPed((PedHash)0xBEC82CA5, new Vector3(937.4843f, -2993.15f, -47.45569f), 255.7682f, 2.5f, 2.5f, 2.5f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);

                        SneakyPed.SetPedsStuff(WeaponHash.HeavyPistol, true);
                        SneakyPed.SetPedsStuff(WeaponHash.MicroSMG, true);

                        LS_Heists.TunersAnim.containerswitch1 = 0;
                        PlasmaCutter.CutIndex = 0;
                        OnTheGoLooting.trollygrabs.mainindex = 0;

                        LosSantosHeists.HudandRadar(true, true);
                        Script.Wait(1000);
                        World.RenderingCamera = null;

                        // Freezes the basement door found within 3 m of the point where the exit
                        // door charge later plays.
                        var swoogledoor = World.GetNearbyProps(new Vector3(1005.1678f, -2998.266f, -39.4961f), 3f, new Model("v_ilev_vag_door"));
                        if (swoogledoor.Length > 0)
                        {
                            for (int bi = 0; bi < swoogledoor.Length; bi++)
                            {
                                if (swoogledoor[bi].Model == new Model("v_ilev_vag_door"))
                                {
                                    lovecdooc = swoogledoor[bi];
                                    lovecdooc.IsPositionFrozen = true;
                                }
                            }
                        }

                        LS_Heists.TunersAnim.containerswitch1 = 0;
                        // Arms OpenContainer, which stayed at -1 until now.
                        VehConBahamaIndex = 0;

                        MissionProgress = MissionCase.WaitBaseLoad;
                    }

                    break;


                case MissionCase.WaitBaseLoad:

                    // LoadBahamaBunker is called every tick until the interior IPL reports active.
                    // Only then is Fox moved in and the screen faded back in.
                    Interiors.LoadBahamaBunker();

                    if (Function.Call<bool>(Hash.IS_IPL_ACTIVE, "imp_impexp_interior_placement_interior_1_impexp_intwaremed_milo_"))
                    {
                        Function.Call((Hash)0x7345BDD95E62E0F2, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        Function.Call((Hash)0x7345BDD95E62E0F2, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);

                        Fox.Position = new Vector3(1006.3530f, -2996.995f, -39.6470146f);
                        Fox.Rotation = new Vector3(0, 0, 329.8435f);
                        Wait(500);
                        GTA.UI.Screen.FadeIn(1000);

                        MissionProgress = MissionCase.GoFloor;
                    }

                    break;

                case MissionCase.GoFloor:
                    Mission_Controller();

                    // First tick of GoFloor: the foot exit blip, the base voice line and the take
                    // display.
                    if (LeaveBaseBlip == null)
                    {
                        Bar.CAN_DRAW_TAKE = true;
                        FIN_BASE = new SoundPlayer("scripts\\LSHeistsAssets\\Bahama\\FIN_BASE.mp3");
                        FIN_BASE.Play(0.5f);
                        LeaveBaseBlip = World.CreateBlip(new Vector3(1006.1390f, -2997.671f, -40.6268921f));
                        LosSantosHeists.AddBlipList(LeaveBaseBlip);
                        Function.Call((Hash)0x0EC92A1BF0857187, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        Function.Call((Hash)0x7345BDD95E62E0F2, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                    }

                    if (LeaveBaseBlip != null)
                    {
                        LeaveBaseBlip.Sprite = (BlipSprite)614;
                        LeaveBaseBlip.Color = (BlipColor)66;
                        LeaveBaseBlip.Name = "Bahama Mamas";

                        // The container drill, vehicle container and plasma cutter steps each run
                        // every tick from their own index. The plasma cutter gets the glass case
                        // and the prop RNGSecLoot spawned.
                        LS_Heists.TunersAnim.containerdrill1(con1, loc1);

                        OpenContainer(vehloc1, vehcon1);

                        if(RNGSecLoot == 0)
                        {
                            PlasmaCutter.DoPlasmaCutter(disp, diam);
                        }

                        if (RNGSecLoot == 1)
                        {
                            PlasmaCutter.DoPlasmaCutter(disp, h4_prop_h4_t_bottle_02a);
                        }

                        if (RNGSecLoot == 2)
                        {
                            PlasmaCutter.DoPlasmaCutter(disp, h4_prop_h4_art_pant_01a);
                        }
                    }

                    
                    if(SEC_TARGET == false)
                    {
                        GTA.UI.Screen.ShowSubtitle("Steal the Secondary Target.", 2500);
                    }

                    else if(SEC_TARGET == true)
                    {
                        Alarms.BahamaBasement();
                        GTA.UI.Screen.ShowSubtitle("Continue looting the ~g~duggans basement ~w~or ~y~leave.", 2500);
                    }

                    // Cut step 14 marks the secondary target as taken. The alarm routine starts
                    // from index 0 on the next tick, the alarm line plays, and both exits open.
                    if (PlasmaCutter.CutIndex == 14 && SEC_TARGET == false)
                    {

                        Alarms.BahamaBasementIndex = 0;
                        FIN_ALARM = new SoundPlayer("scripts\\LSHeistsAssets\\Bahama\\FIN_ALARM.mp3");
                        FIN_ALARM.Play(0.5f);
                        SEC_TARGET = true;
                    }

                    // The garage exit appears once the container sequence passes step 5, with help
                    // text naming both ways out.
                    if (VehConBahamaIndex > 5 && VehConCarBlip == null)
                    {
                        VehConCarBlip = World.CreateBlip(new Vector3(944.450f, -2999.000f, -48.6270523f));
                        LosSantosHeists.AddBlipList(VehConCarBlip);
                        GTA.UI.Screen.ShowHelpText("You can exit via the ~HUD_COLOUR_YELLOW~~BLIP_GARAGE~~s~ with the vehicle or leave on foot from where you came in.", 20000, true, false);
                    }

                    if(VehConCarBlip != null)
                    {
                        VehConCarBlip.Sprite = BlipSprite.Garage;
                        VehConCarBlip.Color = (BlipColor)66;
                        VehConCarBlip.Name = "Garage Exit";

                        if (Game.Player.Character.Position.DistanceTo(VehConCarBlip.Position) < 50f && Game.Player.Character.IsInVehicle(VehConCar))
                        {
                            World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(944.450f, -2999.000f, -48.6270523f), Vector3.Zero, Vector3.Zero, new Vector3(0.5000f, 0.50f, 0.7f), Color.FromArgb(3, 152, 252));
                        }

                        // The garage exit needs the secondary target and the player seated in
                        // VehConCar within 2 m of the exit point.
                        if (Game.Player.Character.Position.DistanceTo(VehConCarBlip.Position) < 2f && Game.Player.Character.IsInVehicle(VehConCar) && SEC_TARGET == true)
                        {
                            GTA.UI.Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT_SECONDARY~ to leave ~g~Duggans Basement ~w~via Garage Exit");

                            if (Game.IsControlJustPressed(GTA.Control.ContextSecondary))
                            {
                                if (LeaveBaseBlip != null)
                                {
                                    LeaveBaseBlip.Delete();
                                }

                                if (VehConCarBlip != null)
                                {
                                    VehConCarBlip.Delete();
                                }

                                // Garage route: fade out, move the car with the player in it to
                                // the street near the club, lift the wanted cap to 5 and go
                                // straight to Deliver. GetawayRNG is not rolled on this route.
                                Function.Call(Hash.TRIGGER_MUSIC_EVENT, "HEI4_FIN_VEHICLE_CHASE");
                                GTA.UI.Screen.FadeOut(1000);

                                Wait(3000);

                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Garage_Door_Close", "GTAO_Script_Doors_Faded_Screen_Sounds", true);

                                VehConCar.Position = new Vector3(-1403.4120f, -638.2194f, 28.2631187f);
                                LosSantosHeists.HudandRadar(true, true);
                                World.RenderingCamera = null;
                                Game.Player.Character.Task.ClearAll();
                                Script.Wait(2000);
                                GTA.UI.Screen.FadeIn(1000);

                                Function.Call(Hash.SET_MAX_WANTED_LEVEL, 5);

                                // The trollies at list positions 0 to 2 and their blips are
                                // removed on leaving the basement.
                                if (trollylist[0] != null)
                                {
                                    trollylist[0].Delete();
                                    if (trollylist[0].AttachedBlip != null)
                                    {
                                        trollylist[0].AttachedBlip.Delete();
                                    }
                                }

                                if (trollylist[1] != null)
                                {
                                    trollylist[1].Delete();
                                    if (trollylist[1].AttachedBlip != null)
                                    {
                                        trollylist[1].AttachedBlip.Delete();
                                    }
                                }

                                if (trollylist[2] != null)
                                {
                                    trollylist[2].Delete();
                                    if (trollylist[2].AttachedBlip != null)
                                    {
                                        trollylist[2].AttachedBlip.Delete();
                                    }
                                }

                                MissionProgress = MissionCase.Deliver;
                            }
                        }

                        else if (Game.Player.Character.Position.DistanceTo(VehConCarBlip.Position) < 2f && Game.Player.Character.IsInVehicle(VehConCar) && SEC_TARGET == false)
                        {
                            GTA.UI.Screen.ShowHelpTextThisFrame("You must steal the Secondary Target before leaving the Duggans Basement.");
                        }

                    }

                    // The bolt cutter prop is created once, while it does not exist and has not
                    // been collected.
                    if (bolt == null && BoltGot == false)
                    {
                        var status = new Model("h4_prop_h4_bolt_cutter_01a");
                        status.Request(10000);

                        if (status.IsValid && status.IsInCdImage)
                        {
                            bolt = World.CreateProp(status, new Vector3(963.7443f, -3011.62f, -47.71700f), new Vector3(0f, 0f, 82.80000f), false, false);
                        }
                    }

                    if (bolt != null && BoltGot == false)
                    {
                        if (Game.Player.Character.Position.DistanceTo(bolt.Position) < 1f)
                        {
                            GTA.UI.Screen.ShowHelpTextThisFrame(@"Collect the Bolt Cutters by pressing ~INPUT_CONTEXT~");

                            // Picking it up switches to unarmed, slides to the bench, plays the
                            // grab clip, then deletes the prop and sets BoltGot, with about 4 s of
                            // waits that hold the tick.
                            if (Game.IsControlJustPressed(GTA.Control.Context))
                            {
                                Game.Player.Character.Weapons.Select(WeaponHash.Unarmed);
                                Game.Player.Character.Task.SlideTo(new Vector3(963.8961f, -3011.035f, -47.5468979f), -177f);
                                Script.Wait(2000);
                                Game.Player.Character.Weapons.Select(WeaponHash.Unarmed);
                                Game.Player.Character.Task.PlayAnimation("anim@scripted@player@freemode@tun_prep_grab_midd_ig3@male@", "tun_prep_grab_midd_ig3", 1000.0f, 4000, AnimationFlags.None);
                                Script.Wait(2000);

                                if (bolt != null)
                                {
                                    bolt.Delete();
                                    BoltGot = true;
                                    bolt = null;
                                }


                                GTA.UI.Notification.Show("~b~<C>" + Game.Player.Name + "~w~</C> grabbed Bolt Cutters");

                            }
                        }
                    }
                   

                    // Foot exit at the door the player came through. Like the garage exit, it
                    // needs SEC_TARGET.
                    if (Game.Player.Character.Position.DistanceTo(LeaveBaseBlip.Position) < 50f)
                    {
                        World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(1006.139f, -2997.671f, -40.6268921f), Vector3.Zero, Vector3.Zero, new Vector3(0.5000f, 0.50f, 0.7f), Color.FromArgb(189, 156, 9));
                    }

                    if (Game.Player.Character.Position.DistanceTo(LeaveBaseBlip.Position) < 2f && SEC_TARGET == true)
                    {
                        GTA.UI.Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to leave ~g~Duggans Basement");

                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            if (LeaveBaseBlip != null)
                            {
                                LeaveBaseBlip.Delete();
                            }

                            if (VehConCarBlip != null)
                            {
                                VehConCarBlip.Delete();
                            }

                            if (trollylist[0] != null)
                            {
                                trollylist[0].Delete();
                                if (trollylist[0].AttachedBlip != null)
                                {
                                    trollylist[0].AttachedBlip.Delete();
                                }
                            }

                            if (trollylist[1] != null)
                            {
                                trollylist[1].Delete();
                                if (trollylist[1].AttachedBlip != null)
                                {
                                    trollylist[1].AttachedBlip.Delete();
                                }
                            }

                            if (trollylist[2] != null)
                            {
                                trollylist[2].Delete();
                                if (trollylist[2].AttachedBlip != null)
                                {
                                    trollylist[2].AttachedBlip.Delete();
                                }
                            }

                            LosSantosHeists.HudandRadar(false, false);
                            DEFAULT_ANIMATED_CAMERA = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);
                            LosSantosHeists.LoadDict("anim@door_trans@hinge_l@");

                            // Same door charge as in Hack, now at the basement door with heading
                            // 90; LoadOutBasement waits for phase 0.7.
                            sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, 1005.1678f, -2998.266f, -39.4961f, 0f, 0f, 90f);
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@door_trans@hinge_l@", "charge_player1", 4.0f, -15.0f, 3341, 16, 1148846080, 0);
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Fox, sceneanim, "anim@door_trans@hinge_l@", "charge_player2", 4.0f, -15.0f, 3341, 16, 1148846080, 0);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "charge_cam_left", "anim@door_trans@hinge_l@", 1f, -1f, 0, 1148846080);
                            World.RenderingCamera = DEFAULT_ANIMATED_CAMERA;
                            Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "dlc_h4_Prep_FC_Sounds", -1, true);
                            Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Barge_Door", "dlc_h4_Prep_FC_Sounds", true);
                            DEFAULT_ANIMATED_CAMERA.Shake(CameraShake.Jolt, 0.5f);
                            // The wanted cap rises to 5 here, so police can respond from now on.
                            Function.Call(Hash.SET_MAX_WANTED_LEVEL, 5);
                            MissionProgress = MissionCase.LoadOutBasement;
                        }
                    }

                    else if (Game.Player.Character.Position.DistanceTo(LeaveBaseBlip.Position) < 2f && SEC_TARGET == false)
                    {
                        GTA.UI.Screen.ShowHelpTextThisFrame("You must steal the Secondary Target before leaving the Duggans Basement.");
                    }
                    break;

                case MissionCase.LoadOutBasement:

                    // Fades out, then places the player and Fox by the keypad inside the club and
                    // gives back the gameplay camera.
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.7f)
                    {
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "HEI4_FIN_VEHICLE_CHASE");
                        GTA.UI.Screen.FadeOut(1000);

                        Script.Wait(1000);

                        Game.Player.Character.Position = new Vector3(-1385.5440f, -627.38861f, 30.8195038f);
                        Game.Player.Character.Rotation = new Vector3(0, 0, 303.0385f);
                        // Fox is placed on the player's exact position.
                        Fox.Position = new Vector3(-1385.5440f, -627.38861f, 30.8195038f);
                        LosSantosHeists.HudandRadar(true, true);
                        World.RenderingCamera = null;
                        Game.Player.Character.Task.ClearAll();
                        Wait(1000);

                        GTA.UI.Screen.FadeIn(1000);

                        MissionProgress = MissionCase.LeaveBahama;
                    }
                    break;

                case MissionCase.LeaveBahama:
                    Mission_Controller();
                    // Exit blip at the club's entrance doors.
                    if (LeaveBahamaBlip == null)
                    {
                        LeaveBahamaBlip = World.CreateBlip(new Vector3(-1393.5010f, -592.6905f, 29.3400459f));
                        LosSantosHeists.AddBlipList(LeaveBahamaBlip);
                    }


                    if (LeaveBahamaBlip != null)
                    {
                        LeaveBahamaBlip.Sprite = BlipSprite.Standard;
                        LeaveBahamaBlip.Color = (BlipColor)66;
                        LeaveBahamaBlip.Name = "Leave Bahama Mamas";
                        GTA.UI.Screen.ShowSubtitle("Leave the ~y~Nightclub.", 2500);

                    }

                    if (Game.Player.Character.Position.DistanceTo(LeaveBahamaBlip.Position) < 50f)
                    {
                        World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(-1393.5010f, -592.6905f, 29.3400459f), Vector3.Zero, Vector3.Zero, new Vector3(0.5000f, 0.50f, 0.7f), Color.FromArgb(189, 156, 9));
                    }

                    if (Game.Player.Character.Position.DistanceTo(LeaveBahamaBlip.Position) < 2f)
                    {
                        GTA.UI.Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to leave ~y~Nightclub");

                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            if (LeaveBahamaBlip != null)
                            {
                                LeaveBahamaBlip.Delete();
                                LeaveBahamaBlip = null;
                            }

                            GTA.UI.Screen.FadeOut(1000);
                            Script.Wait(1000);
                            // Rolls GetawayRNG for the spawn point Deliver uses, then moves the
                            // player and Fox outside the entrance.
                            GetawayRNG = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 3);
                            Game.Player.Character.Position = new Vector3(-1390.4150f, -584.7747f, 30.2376881f);
                            Game.Player.Character.Rotation = new Vector3(0, 0, 29.0406799f);
                            Fox.Position = new Vector3(-1390.4150f, -584.7747f, 30.2376881f);
                            LosSantosHeists.HudandRadar(true, true);
                            World.RenderingCamera = null;
                            Game.Player.Character.Task.ClearAll();
                            Wait(1000);
                            GTA.UI.Screen.FadeIn(1000);

                            MissionProgress = MissionCase.Deliver;

                        }
                    }
                    break;

                case MissionCase.Deliver:
                    Mission_Controller();

                    // Getaway being null marks the first tick of Deliver: the haze stops, three
                    // police cars spawn by the club exit, the cops are set up and the getaway
                    // spawns.
                    if (Getaway == null)
                    {
                        if (Function.Call<bool>(Hash.DOES_PARTICLE_FX_LOOPED_EXIST, haze1))
                        {
                            Function.Call(Hash.STOP_PARTICLE_FX_LOOPED, haze1);
                        }

                        Function.Call((Hash)0x0EC92A1BF0857187, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        Function.Call((Hash)0x0EC92A1BF0857187, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);

                        copcreate(new Vector3(-1390.1240f, -563.6567f, 29.6215134f), 189.611710f);
                        copcreate(new Vector3(-1397.1220f, -566.0869f, 29.63290f), 231.364288f);
                        copcreate(new Vector3(-1402.2260f, -571.9991f, 29.7263031f), 244.882690f);

                        // Each cop gets accuracy 3, a short seeing range, no hearing and no
                        // peripheral vision, an SMG with 2000 rounds, 250 health and 100 armour,
                        // and is set to fight the player. ToList iterates over a copy of the list.
                        foreach (Ped cops in coplist.ToList())
                        {
                            if (cops != null)
                            {
                                cops.BlockPermanentEvents = true;
                                cops.Accuracy = 3;
                                cops.SeeingRange = 5.5f;
                                cops.HearingRange = 0;
                                cops.VisualFieldPeripheralRange = 0;
                                Function.Call((Hash)0x3B6405E8AB34A907, cops, 50.5f);
                                Function.Call((Hash)0x2DB492222FB21E26, cops, -90f);
                                Function.Call((Hash)0x70793BDCA1E854D4, cops, 90f);
                                cops.Weapons.Give(WeaponHash.SMG, 2000, true, true);
                                cops.Weapons.Select(WeaponHash.SMG);
                                cops.Task.FightAgainst(Game.Player.Character);
                                cops.Health = 250;
                                cops.Armor = 100;
                                Function.Call(Hash.SET_PED_AS_COP, cops, true);
                            }
                        }


                        // The car spawns at GetawaySpawns[GetawayRNG] with its own heading.
                        // GetVehicleHash spawns a car itself and reassigns GetawayRNG from the
                        // settings, so the checks after the first matching branch test that new
                        // value.
                        if (GetawayRNG == 0)
                        {
                            Getaway = World.CreateVehicle(GetVehicleHash(), GetawaySpawns[0], 114f);
                        }

                        if (GetawayRNG == 1)
                        {
                            Getaway = World.CreateVehicle(GetVehicleHash(), GetawaySpawns[1], 0f);
                        }

                        if (GetawayRNG == 2)
                        {
                            Getaway = World.CreateVehicle(GetVehicleHash(), GetawaySpawns[2], 212f);
                        }

                        if (GetawayRNG == 3)
                        {
                            Getaway = World.CreateVehicle(GetVehicleHash(), GetawaySpawns[3], -150f);
                        }
                    }

                    // The blip and the driver's text come once, on the first tick the getaway
                    // exists.
                    if (Getaway != null & GetawayBlip == null)
                    {
                        GetawayBlip = Getaway.AddBlip();
                        LosSantosHeists.AddBlipList(GetawayBlip);

                        GTA.UI.Screen.ShowHelpText("Your Driver has left your Getaway Vehicle at ~HUD_COLOUR_BLUE~~BLIP_GANG_VEHIClE~~s~.", 10000, true, false);
                        iFruit.CREATE_TEXT("Driver", "Left ya Getaway Vehicle nearby. Fucking packed with cops out there tho be careful!", "char_default");
                    }

                    if (GetawayBlip != null)
                    {
                        GetawayBlip.Sprite = (BlipSprite)225;
                        GetawayBlip.Color = BlipColor.Blue;
                        GetawayBlip.Name = "Getaway";
                    }

                    // The buyer's car at the drop point, made invincible, locked and held still
                    // every tick.
                    if (BuyerCar == null)
                    {
                        BuyerCar = World.CreateVehicle(LosSantosHeists.RequestModel((VehicleHash)0x27B4E6B0), new Vector3(1733.012f, 3289.562f, 41.05618f) ,232.2424f);
                    }

                    if (BuyerCar != null)
                    {
                        BuyerCar.IsInvincible = true;
                        BuyerCar.LockStatus = VehicleLockStatus.Locked;
                        BuyerCar.BringToHalt(0.0f, -1, false);
                    }

                    if (BuyerCar != null & BuyerBlip == null)
                    {
                        BuyerBlip = World.CreateBlip(new Vector3(1739.817f, 3284.7f, 40.13997f));
                        LosSantosHeists.AddBlipList(BuyerBlip);
                    }

                    if (BuyerBlip != null)
                    {
                        BuyerBlip.Sprite = BlipSprite.Standard;
                        BuyerBlip.Color = (BlipColor)66;
                        BuyerBlip.Name = "Buyer";

                        // The buyer blip and its route are shown only at wanted level 0 and hidden
                        // while the player is wanted.
                        if (Game.Player.WantedLevel == 0 && BuyerBlip.ShowRoute == false)
                        {
                            BuyerBlip.ShowRoute = true;
                        }

                        if (Game.Player.WantedLevel != 0 && BuyerBlip.ShowRoute == true)
                        {
                            BuyerBlip.ShowRoute = false;
                        }

                        if (Game.Player.WantedLevel == 0 && BuyerBlip.Alpha != 255)
                        {
                            BuyerBlip.Alpha = 255;
                        }

                        if (Game.Player.WantedLevel > 0 && BuyerBlip.Alpha != 0)
                        {
                            BuyerBlip.Alpha = 0;
                        }
                    }

                    // The marker shows from 100 m at wanted level 0. The delivery below triggers
                    // within 5 m of the drop point, also at wanted level 0.
                    if (BuyerCar != null && Game.Player.Character.Position.DistanceTo(new Vector3(1739.817f, 3284.7f, 40.13997f)) < 100f & Game.Player.WantedLevel == 0)
                    {
                        World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(1739.817f, 3284.7f, 40.13997f), Vector3.Zero, Vector3.Zero, new Vector3(0.5000f, 0.50f, 0.7f), Color.FromArgb(189, 156, 9));
                    }

                    if (BuyerCar != null && Game.Player.Character.Position.DistanceTo(new Vector3(1739.817f, 3284.7f, 40.13997f)) < 5f & Game.Player.WantedLevel == 0)
                    {
                        if (BuyerBlip != null)
                        {
                            BuyerBlip.Delete();
                            BuyerBlip = null;
                        }

                        if (Game.Player.Character.IsInVehicle())
                        {
                            Game.Player.Character.CurrentVehicle.BringToHalt(1f, -1, false);
                        }


                        // CrewCut is negative, so adding it deducts the crew's share. For example,
                        // a take of 1,200,000 gives TotalCashEarned = 1,200,000 + (-50,000) =
                        // 1,150,000. The results wall also prints the negative cut as it stands.
                        CrewCut = -50000;
                        ActualTake = Bar.take;
                        TotalCashEarned = ActualTake + CrewCut;

                        // The end cutscene plays at the drop point with the player's outfit set
                        // under MP_1; EndCut calls LosSantosHeists.GetPedOutfit near its end.
                        Cutscenes.SetPedOutfitCutscene("MP_1", Game.Player.Character);
                        Cutscenes.LoadCutscene("hs3f_all_drp3");
                        Cutscenes.StartCutsceneCoord(1739.817f, 3284.7f, 40.13997f);

                        if (BuyerPed1 != null)
                        {
                            BuyerPed1.Delete();
                            BuyerPed1 = null;
                        }

                        if (BuyerPed2 != null)
                        {
                            BuyerPed2.Delete();
                            BuyerPed2 = null;
                        }

                        if (BuyerPed3 != null)
                        {
                            BuyerPed3.Delete();
                            BuyerPed3 = null;
                        }

                        if (BuyerPed4 != null)
                        {
                            BuyerPed4.Delete();
                            BuyerPed4 = null;
                        }

                        // Any vehicle the player is in is deleted before the end cutscene, and
                        // both branches move on to EndCut.
                        if (Game.Player.Character.IsInVehicle() == true)
                        {
                            Game.Player.Character.CurrentVehicle.Delete();
                            MissionProgress = MissionCase.EndCut;
                        }

                        else if (Game.Player.Character.IsInVehicle() == false)
                        {
                            MissionProgress = MissionCase.EndCut;
                        }
                    }

                    // Buyer peds are created at the car when missing and seated every tick: a
                    // driver, a front passenger and two in any free seat. Once all four exist,
                    // they are made invincible.
                    if (BuyerCar != null && BuyerPed1 == null)
                    {
                        BuyerPed1 = World.CreatePed((PedHash)0x8D67EE7D, BuyerCar.Position, 0f);
                    }
                    if (BuyerCar != null && BuyerPed1 != null)
                    {
                        BuyerPed1.BlockPermanentEvents = true;
                        BuyerPed1.SetIntoVehicle(BuyerCar, VehicleSeat.Driver);
                    }
                    if (BuyerCar != null && BuyerPed2 == null)
                    {
                        BuyerPed2 = World.CreatePed((PedHash)0xF161D212, BuyerCar.Position, 0f);
                    }
                    if (BuyerCar != null && BuyerPed2 != null)
                    {
                        BuyerPed2.BlockPermanentEvents = true;
                        BuyerPed2.SetIntoVehicle(BuyerCar, VehicleSeat.Passenger);
                    }
                    if (BuyerCar != null && BuyerPed3 == null)
                    {
                        BuyerPed3 = World.CreatePed((PedHash)0xF161D212, BuyerCar.Position, 0f);
                    }
                    if (BuyerCar != null && BuyerPed3 != null)
                    {
                        BuyerPed3.BlockPermanentEvents = true;
                        BuyerPed3.SetIntoVehicle(BuyerCar, VehicleSeat.Any);
                    }
                    if (BuyerCar != null && BuyerPed4 == null)
                    {
                        BuyerPed4 = World.CreatePed((PedHash)0xF161D212, BuyerCar.Position, 0f);
                    }
                    if (BuyerCar != null && BuyerPed4 != null)
                    {
                        BuyerPed4.BlockPermanentEvents = true;
                        BuyerPed4.SetIntoVehicle(BuyerCar, VehicleSeat.Any);
                    }
                    if (BuyerPed1 != null && BuyerPed2 != null && BuyerPed3 != null && BuyerPed4 != null)
                    {
                        BuyerPed1.IsInvincible = true;
                        BuyerPed2.IsInvincible = true;
                        BuyerPed3.IsInvincible = true;
                        BuyerPed4.IsInvincible = true;
                    }

                    // The getaway blip hides while the player sits in the getaway car.
                    if (GetawayBlip != null && Getaway != null)
                    {
                        if (Game.Player.Character.IsInVehicle(Getaway) == false)
                        {
                            if (GetawayBlip.Alpha != 255)
                            {
                                GetawayBlip.Alpha = 255;
                            }
                        }

                        if (Game.Player.Character.IsInVehicle(Getaway) == true)
                        {
                            if (GetawayBlip.Alpha != 0)
                            {
                                GetawayBlip.Alpha = 0;
                            }
                        }

                        // The subtitles and the lose-cops line run only inside this block, so they
                        // depend on the getaway and its blip existing.
                        if (Game.Player.WantedLevel == 0)
                        {
                            GTA.UI.Screen.ShowSubtitle("Deliver the ~g~loot ~w~to the ~y~buyer.", 2500);

                            if (CopsLostVL == 1)
                            {
                                FIN_LOSE_COPS = new SoundPlayer("scripts\\LSHeistsAssets\\Bahama\\FIN_LOSE_COPS.mp3");
                                FIN_LOSE_COPS.Play(0.5f);
                                CopsLostVL = -1;
                            }
                        }

                        if (Game.Player.WantedLevel != 0)
                        {
                            CopsLostVL = 1; // wanted: the line plays once they are lost
                            GTA.UI.Screen.ShowSubtitle("Lose the Cops.", 2500);
                        }
                    }

                    break;

                case MissionCase.EndCut:

                    Game.DisableAllControlsThisFrame();

                    // In the last 1000 ms of the delivery cutscene, the outfit is restored, the
                    // take display is hidden and the passed screen starts at its step 1, with a 30
                    // s window.
                    if (Function.Call<int>(Hash.GET_CUTSCENE_TIME) > Function.Call<int>(Hash.GET_CUTSCENE_TOTAL_DURATION) - 1000)
                    {
                        LosSantosHeists.GetPedOutfit(Game.Player.Character);
                        Bar.CAN_DRAW_TAKE = false;
                        TalmeraScaleforms.missionpassedscreen = 1;
                        EndTimer = Game.GameTime + 30000;
                        MissionProgress = MissionCase.Wall;
                    }

                    break;

                case MissionCase.Wall:

                    Game.DisableAllControlsThisFrame();

                    // The passed screen decides the elite challenge in its stage 2, against the
                    // 8:50 handed to it here; the results wall shows the same result.
                    if (TalmeraScaleforms.missionpassedscreen == 2)
                    {
                        ElitePassed = TalmeraScaleforms.EliteMin < 8 || (TalmeraScaleforms.EliteMin == 8 && TalmeraScaleforms.EliteSec < 50);
                    }

                    // The passed screen is drawn every tick with the heist name, Bar.take and
                    // fixed numbers whose meaning lies in missionpassedscale.
                    TalmeraScaleforms.missionpassedscale("HUD_COLOUR_PURPLEDARK", "THE BAHAMA MAMAS HEIST", Bar.take, 7000, 15, "PASSED", true, 8, 50, 50000, 6500000);

                    // After 30 s, the celebration cutscene is set up while the screen is faded
                    // out.
                    if (Game.GameTime > EndTimer)
                    {
                        TriggerBahamaFinLoud = 0;
                        GTA.UI.Screen.FadeOut(1000);

                        Script.Wait(1000);
                        Game.Player.Character.Position = new Vector3(-1785f, 439.8f, 128.1f);

                        // Four props and two extra peds are created at the player's position and
                        // registered under the cutscene's handles, with the player as MP_1 and Fox
                        // as MP_2.
                        fakeProp1 = World.CreateProp(LosSantosHeists.RequestModel("prop_armour_pickup"), Game.Player.Character.Position, new Vector3(0f, 0f, 0f), false, false);
                        fakeProp2 = World.CreateProp(LosSantosHeists.RequestModel("prop_armour_pickup"), Game.Player.Character.Position, new Vector3(0f, 0f, 0f), false, false);
                        fakeProp3 = World.CreateProp(LosSantosHeists.RequestModel("prop_armour_pickup"), Game.Player.Character.Position, new Vector3(0f, 0f, 0f), false, false);
                        fakeProp4 = World.CreateProp(LosSantosHeists.RequestModel("prop_armour_pickup"), Game.Player.Character.Position, new Vector3(0f, 0f, 0f), false, false);

                        CutsceneExtra1 = World.CreatePed(LosSantosHeists.RequestModel(PedHash.FreemodeMale01), Game.Player.Character.Position, 0f);
                        CutsceneExtra2 = World.CreatePed(LosSantosHeists.RequestModel(PedHash.FreemodeMale01), Game.Player.Character.Position, 0f);

                        TalmeraScaleforms.scaleformshowing = false;

                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "GTA_ONLINE_STOP_SCORE");
                        TalmeraScaleforms.StopAllAnimPostFX();
                        Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "HUD_321_GO");
                        Function.Call(Hash.STOP_AUDIO_SCENES);
                        TalmeraScaleforms.DeleteHeistPassScaleform();
                        TalmeraScaleforms.ShardTimer = 0;
                        Game.Player.CanControlCharacter = true;
                        Function.Call((Hash)0xEFACC8AEF94430D5, 1f);
                        Function.Call((Hash)0xDFC252D8A3E15AB7, true);
                        Cutscenes.LoadCutscene("hs4f_drp_cel");
                        // PlayerModelSet runs before the player is registered, and
                        // PlayerModelSetBack 50 ms after START_CUTSCENE; the pair has to stay in
                        // this order around the registration.
                        PlayerModelSet(Game.Player.Character);
                        Cutscenes.SetPedOutfitCutscene("MP_1", Game.Player.Character);
                        Cutscenes.SetPedOutfitCutscene("MP_2", Fox);
                        Function.Call(Hash.REGISTER_ENTITY_FOR_CUTSCENE, Game.Player.Character, "MP_1", 0, Game.Player.Character.Model, 64);
                        Function.Call(Hash.REGISTER_ENTITY_FOR_CUTSCENE, Fox, "MP_2", 0, Fox.Model, 64);
                        Function.Call(Hash.REGISTER_ENTITY_FOR_CUTSCENE, CutsceneExtra1, "MP_3", 0, CutsceneExtra1.Model, 64);
                        Function.Call(Hash.REGISTER_ENTITY_FOR_CUTSCENE, CutsceneExtra2, "MP_4", 0, CutsceneExtra2.Model, 64);
                        Function.Call(Hash.REGISTER_ENTITY_FOR_CUTSCENE, fakeProp1, "collision_9yqighz", 0, 64);
                        Function.Call(Hash.REGISTER_ENTITY_FOR_CUTSCENE, fakeProp2, "collision_9yqighw", 0, 64);
                        Function.Call(Hash.REGISTER_ENTITY_FOR_CUTSCENE, fakeProp3, "collision_xov89i", 0, 64);
                        Function.Call(Hash.REGISTER_ENTITY_FOR_CUTSCENE, fakeProp4, "collision_9zxwpvr", 0, 64);
                        Function.Call(Hash.START_CUTSCENE, 0);
                        Wait(50);
                        PlayerModelSetBack(Game.Player.Character);
                        Cutscenes.GetPedOutfitCutscene("MP_1", Game.Player.Character);
                        Cutscenes.GetPedOutfitCutscene("MP_2", Fox);
                        MissionProgress = MissionCase.CelebCut;
                    }

                    break;

                case MissionCase.CelebCut:

                    // Until the cutscene time passes 500 ms, each tick waits 500 ms. After that,
                    // the extras are deleted, the music starts, the screen fades in and the payout
                    // is made once as the stage advances.
                    if (Function.Call<int>(Hash.GET_CUTSCENE_TIME) > 500)
                    {
                        Wait(500);

                        fakeProp1.Delete();
                        fakeProp1 = null;

                        fakeProp2.Delete();
                        fakeProp2 = null;

                        fakeProp3.Delete();
                        fakeProp3 = null;

                        fakeProp4.Delete();
                        fakeProp4 = null;

                        CutsceneExtra1.Delete();
                        CutsceneExtra1 = null;

                        CutsceneExtra2.Delete();
                        CutsceneExtra2 = null;


                        Score.TRIGGER_MUSIC_EVENT("HEI4_CELEBRATION_CHEERS_MUSIC");
                        GTA.UI.Screen.FadeIn(1000);
                        // TotalCashEarned, the total that the results wall shows, is the one
                        // payout of the finale.
                        LanviTec.Heists.MPCash.ADD_BANK(TotalCashEarned);

                        MissionProgress = MissionCase.CelebCut2;
                    }

                    else
                    {
                        Wait(500);
                    }

                    break;

                case MissionCase.CelebCut2:

                    // In the last second of the cutscene the results wall runs.
                    // DISPLAY_RESULT_WALL holds the tick until it is done, about 15.4 s.
                    if (Function.Call<int>(Hash.GET_CUTSCENE_TIME) > Function.Call<int>(Hash.GET_CUTSCENE_TOTAL_DURATION) - 1000)
                    {
                        Function.Call((Hash)0xDFC252D8A3E15AB7, false);
                        DISPLAY_RESULT_WALL();
                        MissionProgress = MissionCase.CelebCut3;
                    }

                    break;

                case MissionCase.CelebCut3:

                    // WallInProgress is already false by the next tick, because the wall returns
                    // only when finished. This stage then fades, awards 7000 RP, cleans up and
                    // saves the settings.
                    if (!WallInProgress)
                    {
                        GTA.UI.Screen.FadeOut(1000);
                        Script.Wait(1000);
                        Function.Call((Hash)0xE1C8709406F2C41C);
                        Script.Wait(1000);

                        GTA.UI.Screen.FadeIn(1000);

                        LosSantosHeists.ADD_RP(7000);

                        CleanUp();
                        LosSantosHeists.ON_MISSION = false;

                        // Clears the four prep flags and writes 69 to HEIST CURRENT, then saves
                        // the settings file.
                        LosSantosHeists.scriptSettings.SetValue<bool>("BAHAMA", "PREP1", false);
                        LosSantosHeists.scriptSettings.SetValue<bool>("BAHAMA", "PREP2", false);
                        LosSantosHeists.scriptSettings.SetValue<bool>("BAHAMA", "PREP3", false);
                        LosSantosHeists.scriptSettings.SetValue<bool>("BAHAMA", "PREP4", false);
                        LosSantosHeists.scriptSettings.SetValue<int>("HEIST", "CURRENT", 69);
                        LosSantosHeists.scriptSettings.Save(); 

                        LosSantosHeists.HudandRadar(true, true);

                        // Back to idle. A new run needs TriggerBahamaFinLoud set to 1 again.
                        MissionProgress = MissionCase.NotOnFinLoud;
                    }
                    break;
            }
        }
        /// <summary>
        /// Places the glass case on the floor at con1's X and Y, the diamond stand 1.04 higher
        /// (-48.42 to -47.38) and the diamond 0.21 above the stand (-47.17). disp and diam go to
        /// the plasma cutter in GoFloor.
        /// </summary>
        public static void PinkDiamondSpawn()
        {

            disp = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_glass_disp_01a"), new Vector3(971.0000f, -3000.591f, -48.42f), new Vector3(0f, 0f, 89.85902f), false, false);
            diamstand = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_diamond_disp_01a"), new Vector3(971.0000f, -3000.591f, -47.38f), new Vector3(0f, 0f, 89.85902f), false, false);
            diam = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_diamond_01a"), new Vector3(971.0000f, -3000.591f, -47.17f), new Vector3(0f, 0f, 89.85902f), false, false);
        }

        /// <summary>
        /// Same case, with the bottle 1.04 above the case base, the height the stand uses in the
        /// diamond option.
        /// </summary>
        public static void BottleSpawn()
        {

            disp = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_glass_disp_01a"), new Vector3(971.0000f, -3000.591f, -48.42f), new Vector3(0f, 0f, 89.85902f), false, false);
            h4_prop_h4_t_bottle_02a = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_t_bottle_02a"), new Vector3(971.0000f, -3000.591f, -47.38f), new Vector3(0f, 0f, 89.85902f), false, false);
        }

        /// <summary>
        /// Same case, with the painting prop at that same height.
        /// </summary>
        public static void PantherSpawn()
        {

            disp = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_glass_disp_01a"), new Vector3(971.0000f, -3000.591f, -48.42f), new Vector3(0f, 0f, 89.85902f), false, false);
            h4_prop_h4_art_pant_01a = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_art_pant_01a"), new Vector3(971.0000f, -3000.591f, -47.38f), new Vector3(0f, 0f, 89.85902f), false, false);
        }

        /// <summary>
        /// Ends a run. It resets the take, score, interior and shared flags and counters, then
        /// deletes each spawned entity and blip held in fields and sets the field to null, so later
        /// code sees it as absent. Every deletion is preceded by a null check. It is called after
        /// the results wall and when the script is aborted.
        /// </summary>
        public void CleanUp()
        {
            Bar.take = 0;
            Score.STOP_GTAO_SCORE();
            Interiors.RemoveBahamaBunker();
            FoxRun = 0;
            FoxGetIn = 0;
            FoxTimer = 0;
            Bar.barperc = 0;
            collectweaponsindex = 0;
            AlertDuggans = 0f;
            DUGGANS_ALERTED = false;
            SneakyPed.Alerted = false;
            BoltGot = false;
            SEC_TARGET = false;
            // Setting TriggerBahamaFinLoud to 0 keeps the idle stage from starting a new run right
            // away.
            TriggerBahamaFinLoud = 0;
            Gen9UIRemake.MISSION_TRIGGER = 0;
            
                if (stashbag != null)
                {
                     stashbag.Delete();
                    stashbag = null;
                }
            
                if (dump != null)
                {
                     dump.Delete();
                    dump = null;
                }
            
                if (WeaponsBlip != null)
                {
                    WeaponsBlip.Delete();
                    WeaponsBlip = null;
                }

                if (BZGasBlip != null)
                {
                    BZGasBlip.Delete();
                    BZGasBlip = null;
                }

                if (KeypadBlip != null)
                {
                    KeypadBlip.Delete();
                    KeypadBlip = null;
                }

                if (VehConCarBlip != null)
                {
                    VehConCarBlip.Delete();
                    VehConCarBlip = null;
                }

                if (LeaveBaseBlip != null)
                {
                    LeaveBaseBlip.Delete();
                    LeaveBaseBlip = null;
                }

                if (LeaveBahamaBlip != null)
                {
                    LeaveBahamaBlip.Delete();
                    LeaveBahamaBlip = null;
                }

                if (GetawayBlip != null)
                {
                    GetawayBlip.Delete();
                    GetawayBlip = null;
                }

                if (BuyerBlip != null)
                {
                    BuyerBlip.Delete();
                    BuyerBlip = null;
                }

                if (Stock != null)
                {
                    Stock.Delete();
                    Stock = null;
                }

                if (DisplayVeh != null)
                {
                    DisplayVeh.Delete();
                    DisplayVeh = null;
                }

                if (DisplayVeh2 != null)
                {
                    DisplayVeh2.Delete();
                    DisplayVeh2 = null;
                }

                if (DisplayVeh3 != null)
                {
                    DisplayVeh3.Delete();
                    DisplayVeh3 = null;
                }

                if (ThraxEasterEgg != null)
                {
                    ThraxEasterEgg.Delete();
                    ThraxEasterEgg = null;
                }

                if (Getaway != null)
                {
                    Getaway.Delete();
                    Getaway = null;
                }

                if (BuyerCar != null)
                {
                    BuyerCar.Delete();
                    BuyerCar = null;
                }

                if (Art1 != null)
                {
                    if (Art1.AttachedBlip != null)
                    {
                        Art1.AttachedBlip.Delete();
                    }
                    Art1.Delete();
                    Art1 = null;
                }

                if (coverveh1 != null)
                {
                    coverveh1.Delete();
                    coverveh1 = null;
                }

                if (coverveh2 != null)
                {
                    coverveh2.Delete();
                    coverveh2 = null;
                }

                if (Desk != null)
                {
                    Desk.Delete();
                    Desk = null;
                }

                if (Mon1 != null)
                {
                    Mon1.Delete();
                    Mon1 = null;
                }

                if (Mon2 != null)
                {
                    Mon2.Delete();
                    Mon2 = null;
                }

                if (PC != null)
                {
                    PC.Delete();
                    PC = null;
                }

                if (bagdesk != null)
                {
                    bagdesk.Delete();
                    bagdesk = null;
                }

                if (ifruitpad != null)
                {
                    ifruitpad.Delete();
                    ifruitpad = null;
                }

                if (key != null)
                {
                    key.Delete();
                    key = null;
                }

                if (floor1 != null)
                {
                    floor1.Delete();
                    floor1 = null;
                }

                if (floor2 != null)
                {
                    floor2.Delete();
                    floor2 = null;
                }

                if (floor3 != null)
                {
                    floor3.Delete();
                    floor3 = null;
                }

                if (crate != null)
                {
                    crate.Delete();
                    crate = null;
                }

                if (imp_prop_impexp_mechbench != null)
                {
                    imp_prop_impexp_mechbench.Delete();
                    imp_prop_impexp_mechbench = null;
                }

                if (ex_prop_crate_money_sc != null)
                {
                    ex_prop_crate_money_sc.Delete();
                    ex_prop_crate_money_sc = null;
                }

            if (ba_prop_battle_crate_beer_double != null)
            {
                ba_prop_battle_crate_beer_double.Delete();
                ba_prop_battle_crate_beer_double = null;
            }

            if (cut != null)
            {
                cut.Delete();
                cut = null;
            }

            if (bolt != null)
            {
                bolt.Delete();
                bolt = null;
            }

            if (con1 != null)
            {
                con1.Delete();
                con1 = null;
            }
            if (loc1 != null)
            {
                loc1.Delete();
                loc1 = null;
            }

            if (cut != null)
            {
                cut.Delete();
                cut = null;
            }

            if (fakecon != null)
            {
                fakecon.Delete();
                fakecon = null;
            }

            if (vehcon1 != null)
            {
                vehcon1.Delete();
                vehcon1 = null;
            }
            if (vehloc1 != null)
            {
                vehloc1.Delete();
                vehloc1 = null;
            }

                if(h4_prop_h4_art_pant_01a != null)
                {
                    h4_prop_h4_art_pant_01a.Delete();
                    h4_prop_h4_art_pant_01a = null;
                }

            if (h4_prop_h4_t_bottle_02a != null)
            {
                h4_prop_h4_t_bottle_02a.Delete();
                h4_prop_h4_t_bottle_02a = null;
            }

            if (diam != null)
            {
                diam.Delete();
                diam = null;
            }

            if (diamstand != null)
            {
                diamstand.Delete();
                diamstand = null;
            }

            if (disp != null)
            {
                disp.Delete();
                disp = null;
            }

            if (fakeProp1 != null)
            {
                fakeProp1.Delete();
                fakeProp1 = null;
            }

            if (fakeProp2 != null)
            {
                fakeProp2.Delete();
                fakeProp2 = null;
            }

            if (fakeProp3 != null)
            {
                fakeProp3.Delete();
                fakeProp3 = null;
            }

            if (fakeProp4 != null)
            {
                fakeProp4.Delete();
                fakeProp4 = null;
            }

            // Fox, the patrons, the guards and the buyer peds are deleted from the world, each
            // with its field nulled afterwards.
            if (Fox != null)
            {
                Fox.Delete();
                Fox = null;
            }

            if (FoxBlip != null)
            {
                FoxBlip.Delete();
                FoxBlip = null;
            }

                if (Club1 != null)
                {
                     Club1.Delete();
                    Club1 = null;
                }

                if (Club2 != null)
                {
                     Club2.Delete();
                    Club2 = null;
                }

                if (Club3 != null)
                {
                     Club3.Delete();
                    Club3 = null;
                }

                if (Club4 != null)
                {
                     Club4.Delete();
                    Club4 = null;
                }

                if (Club5 != null)
                {
                     Club5.Delete();
                    Club5 = null;
                }

                if (Club6 != null)
                {
                     Club6.Delete();
                    Club6 = null;
                }

                if (Club7 != null)
                {
                     Club7.Delete();
                    Club7 = null;
                }

                if (Club8 != null)
                {
                     Club8.Delete();
                    Club8 = null;
                }

                if (Club9 != null)
                {
                     Club9.Delete();
                    Club9 = null;
                }

                if (Club10 != null)
                {
                     Club10.Delete();
                    Club10 = null;
                }

                if (Club11 != null)
                {
                     Club11.Delete();
                    Club11 = null;
                }

                if (Club12 != null)
                {
                     Club12.Delete();
                    Club12 = null;
                }

                if (Club13 != null)
                {
                     Club13.Delete();
                    Club13 = null;
                }

                if (Club14 != null)
                {
                     Club14.Delete();
                    Club14 = null;
                }

                if (Club15 != null)
                {
                     Club15.Delete();
                    Club15 = null;
                }

                if (Club16 != null)
                {
                     Club16.Delete();
                    Club16 = null;
                }

                if (Club17 != null)
                {
                     Club17.Delete();
                    Club17 = null;
                }

                if (Club18 != null)
                {
                     Club18.Delete();
                    Club18 = null;
                }

                if (Club19 != null)
                {
                     Club19.Delete();
                    Club19 = null;
                }

                if (Club20 != null)
                {
                     Club20.Delete();
                    Club20 = null;
                }

                if (Club21 != null)
                {
                     Club21.Delete();
                    Club21 = null;
                }

                if (Club22 != null)
                {
                     Club22.Delete();
                    Club22 = null;
                }

                if (Club23 != null)
                {
                     Club23.Delete();
                    Club23 = null;
                }

                if (Club24 != null)
                {
                     Club24.Delete();
                    Club24 = null;
                }

                if (Club25 != null)
                {
                     Club25.Delete();
                    Club25 = null;
                }

                // SneakyPed objects are deleted through their own Delete method, which handles the
                // guard they wrap.
                if (sneakyPed1 != null)
                {
                     sneakyPed1.Delete();
                    sneakyPed1 = null;
                }

                if (sneakyPed2 != null)
                {
                     sneakyPed2.Delete();
                    sneakyPed2 = null;
                }

                if (sneakyPed3 != null)
                {
                     sneakyPed3.Delete();
                    sneakyPed3 = null;
                }

                if (sneakyPed4 != null)
                {
                     sneakyPed4.Delete();
                    sneakyPed4 = null;
                }

                if (sneakyPed5 != null)
                {
                     sneakyPed5.Delete();
                    sneakyPed5 = null;
                }

                if (sneakyPed6 != null)
                {
                     sneakyPed6.Delete();
                    sneakyPed6 = null;
                }

                if (sneakyPed7 != null)
                {
                     sneakyPed7.Delete();
                    sneakyPed7 = null;
                }

                if (sneakyPed8 != null)
                {
                     sneakyPed8.Delete();
                    sneakyPed8 = null;
                }

                if (sneakyPed9 != null)
                {
                     sneakyPed9.Delete();
                    sneakyPed9 = null;
                }

                if (sneakyPed10 != null)
                {
                     sneakyPed10.Delete();
                    sneakyPed10 = null;
                }

                if (BuyerPed1 != null)
                {
                     BuyerPed1.Delete();
                    BuyerPed1 = null;
                }

                if (BuyerPed2 != null)
                {
                     BuyerPed2.Delete();
                    BuyerPed2 = null;
                }

                if (BuyerPed3 != null)
                {
                     BuyerPed3.Delete();
                    BuyerPed3 = null;
                }

                if (BuyerPed4 != null)
                {
                     BuyerPed4.Delete();
                    BuyerPed4 = null;
                }
        }

        /// <summary>
        /// Runs CleanUp when the script is aborted, so unloading the script in the middle of the
        /// mission still removes the spawned entities and blips.
        /// </summary>
        private void OnShutdown(Object sender, EventArgs e)
        {
            CleanUp();
        }
    }
}
