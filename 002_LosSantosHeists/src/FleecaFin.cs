/*
 * Runs a multi-stage heist mission as a state machine advanced once per script tick. Each tick the
 * handler steps three independent counters in a fixed order: OpenDoor for the vault-door camera
 * sequence, LesterPhoneIndex for the phone app sequence, then MissionProgress for the objectives
 * from trigger to pass or fail. Stages hand work to one another only through shared static fields:
 * the Open stage starts the phone sequence, starts the door once the phone reaches its last steps,
 * and moves on when the door counter reaches 3. Because the mission switch runs last, it sees in
 * the same tick any change the door or phone step made. The voice helpers all follow one
 * native-call pattern through a hidden speaker ped, FAIL_CONTROLLER is polled by stages to divert
 * to HeistFailed, and CleanUp, run on pass, fail or script abort, deletes spawned entities and
 * resets the static flags.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using System.Linq;
using System.Drawing;
using LanviTec.Heists;
using LanviTec.Scaleforms;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using System.Threading.Tasks;
using TrafficController;
using GTA.NaturalMotion;
namespace LosSantosHeists 
{
    /// <summary>
    /// A script instance whose Tick handler drives the whole mission. Mission progress, counters
    /// and the shared vehicles live in static fields that the static helpers can reach. Blips, the
    /// door camera, the found door and camera props and the pilot are instance fields, and CleanUp
    /// deletes and clears the spawned ones.
    /// </summary>
    class FleecaFin : Script
    {
        /// <summary>
        /// Objective stages in the order a normal run passes through them. HeistFailed can be
        /// entered from any stage that calls FAIL_CONTROLLER. Pass2 and both HeistFailed branches
        /// return to NotOnFleecaFin once their result screen is gone.
        /// </summary>
        public enum MissionCase
        {
            NotOnFleecaFin,
            FleecaFinStart,
            GoToFactory,
            GetKuruma,
            GoToBank,
            Open,
            Mask,
            Enter,
            CCTV,
            Goto,
            Drill,
            IsDrill,
            Up,
            Near,
            Cut,
            Cut2,
            Cut3,
            Pass,
            Pass2,
            Celeb_Cut1,
            Celeb_Cut2,
            HeistFailed,
        }
        /// <summary>
        /// Left unassigned, so it starts at NotOnFleecaFin, the enum's zero value. The mission
        /// switch in the Tick handler reads it every frame, and FAIL_CONTROLLER sets it to
        /// HeistFailed from outside that switch.
        /// </summary>
        public static MissionCase MissionProgress;
        /// <summary>
        /// Set by FAIL_CONTROLLER before it switches to HeistFailed. 0 means the Kuruma check fired
        /// and 1 means the helicopter distance check fired. HeistFailed picks its message and
        /// payout from this value and handles only these two values.
        /// </summary>
        public static int FailReason;
        /// <summary>
        /// Step counter for the vault-door sequence. -1 is idle, and 0 to 3 are the door steps in
        /// the Tick handler. The Open stage sets it to 0, step 3 puts it back to -1, and the Open
        /// stage moves to Mask on the tick it reads 3.
        /// </summary>
        public static int OpenDoor = -1;
        /// <summary>
        /// The idle stage starts the mission when this reads 1. CleanUp sets it to 0. Changing
        /// MissionProgress away from NotOnFleecaFin is what stops a second start while it stays 1.
        /// </summary>
        public static int TriggerFleecaFin = -1;
        /// <summary>
        /// Step counter for the phone app sequence. -1 is idle and 0 to 3 are the phone steps. The
        /// Open stage sets it to 0 when the player presses accept, and it returns to -1 when step
        /// 3's deadline passes.
        /// </summary>
        public static int LesterPhoneIndex = -1;
        /// <summary>
        /// One-shot guard so a voice line plays once per stage instead of every tick. GoToFactory
        /// and Up set it to 1 after playing. GetKuruma, IsDrill and CleanUp set it back to 0 so the
        /// next guarded line can fire.
        /// </summary>
        public static int voicecheck = 0;
        /// <summary>
        /// Lets the VLSI app be opened only once per mission. CleanUp sets it back to 0.
        /// </summary>
        public static int ifruitlescheck = 0;
        /// <summary>
        /// Shared deadline in Game.GameTime milliseconds, used by both the door and the phone
        /// sequences. Door step 0 rewrites it while the phone is still at step 3, so from then on
        /// phone step 3 waits on the door's deadlines. Its closing check passes on the same tick
        /// that door step 2 finishes, because both compare against the same value.
        /// </summary>
        public static int Timer = 0;
        /// <summary>
        /// Set when the Open stage starts the door. It blocks the whole prompt-and-start block from
        /// running again while the door animates. CleanUp clears it.
        /// </summary>
        public static bool BANK_DOOR_OPENING = false;
        /// <summary>
        /// Loaded from the CHEATS/SOPHCHEAT setting when the mission starts, and false when the key
        /// is absent.
        /// </summary>
        public static bool IS_SOPH_CHEAT = false;
        public static Vector3 Var5;
        public static GTA.Prop iVar17;
        public static int bLocal_3270;
        public static int uLocal_15080;
        /// <summary>
        /// Hidden ped that exists only during the closing cutscene, where it is registered under
        /// the MP_2 handle. CleanUp deletes it.
        /// </summary>
        public static GTA.Ped MP_2;
        
        /// <summary>
        /// While true, every tick redraws the CCTV overlay with the fixed labels passed in the Tick
        /// handler. Door step 2 sets it to false.
        /// </summary>
        public static bool CCTVOn = false;
        /// <summary>
        /// The mission vehicle, spawned when the start wall closes. FAIL_CONTROLLER dereferences it
        /// without a null check, so it must exist before any stage that calls that method.
        /// </summary>
        public static GTA.Vehicle Kuruma;
        /// <summary>
        /// The helicopter spawned in the Near stage. FAIL_CONTROLLER reads it only while
        /// MissionProgress is Near, and the Near stage calls that method only after this field is
        /// set.
        /// </summary>
        public static GTA.Vehicle bParam0;
        Blip FactoryBlip;
        Blip KurumaBlip;
        Blip FleecaBlip;
        Blip EnterBlip;
        Blip cam1blip;
        Blip cam2blip;
        Blip cam3blip;
        Blip cam4blip;
        Blip DrillBlip;
        Blip UpBlip;
        Blip CargobobBlip;
        /// <summary>
        /// Scripted camera for the door sequence. Door step 0 makes it the rendering camera, and
        /// step 2 hands rendering back by setting RenderingCamera to null.
        /// </summary>
        Camera DoorCam;
        Prop enterDoor1;
        Prop enterDoor2;
        /// <summary>
        /// The vault door prop found near the vault by door step 0. Steps 1 to 3 animate, unfreeze
        /// and rotate it.
        /// </summary>
        Prop door;
        Prop cam1;
        Prop cam2;
        Prop cam3;
        Prop cam4;
        /// <summary>
        /// Invisible, collision-free, invincible ped attached to the player. Every voice helper
        /// passes it as the dialogue speaker, so it stays near the player wherever the player goes.
        /// </summary>
        public static GTA.Ped voped;
        /// <summary>
        /// Helicopter pilot spawned in the Near stage and seated in bParam0. CleanUp deletes it.
        /// </summary>
        Ped pilot;
        /// <summary>
        /// Start screen object. The idle stage creates it, FleecaFinStart feeds it every tick, and
        /// it is dropped once it reports inactive.
        /// </summary>
        TalmeraScaleforms.MissionStartWall HeistStartWall;
        /// <summary>
        /// Hooks the per-frame handler and the abort handler, so the state machine runs for as long
        /// as the script is loaded.
        /// </summary>
        public FleecaFin()
        {
            Tick += FleecaFin_Tick;
            Aborted += FleecaFin_Aborted;
        }

        /// <summary>
        /// Runs CleanUp when the script is aborted, so spawned peds, vehicles, props and blips do
        /// not outlive it.
        /// </summary>
        private void FleecaFin_Aborted(object sender, EventArgs e)
        {
            this.CleanUp();
        }

        /// <summary>
        /// Both checks run on every call, with no early return. If the Kuruma is destroyed while
        /// the Near check also fires, FailReason ends as 1. Each firing check also sets
        /// missionfailedscreen so the failed screen is shown.
        /// </summary>
        public static void FAIL_CONTROLLER()
        {
            if (Kuruma.IsConsideredDestroyed)
            {
                FailReason = 0;
                TalmeraScaleforms.missionfailedscreen = 1;
                MissionProgress = MissionCase.HeistFailed;
            }
            // Only during Near, and only after the helicopter is unfrozen, meaning the Kuruma once
            // came within 100 m. The Kuruma then fails at more than 200 m from it. Example: 150 m
            // passes, 250 m sets FailReason 1. While the helicopter is still frozen, no distance
            // fails.
            if (MissionProgress == MissionCase.Near)
            {
                if (Kuruma.Position.DistanceTo(bParam0.Position) > 200f & bParam0.IsPositionFrozen == false)
                {
                    FailReason = 1;
                    TalmeraScaleforms.missionfailedscreen = 1;
                    MissionProgress = MissionCase.HeistFailed;
                }
            }
        }
        public static GTA.Vehicle bVar66;
        /// <summary>
        /// Creates the speaker ped only when the field is null, 10 m off on X and Y from the
        /// player. The following block runs on every call, so each voice helper reapplies
        /// invisibility, no collision, invincibility, blocked events and the attachment at offset
        /// (10, 10, 10).
        /// </summary>
        public static void GET_VO_PED()
        {
            if (voped == null)
            {
                voped = World.CreatePed((GTA.PedHash)1885233650, Game.Player.Character.Position + new Vector3(10f, 10f, 0f), 0.0f);
            }
            if (voped != null)
            {
                voped.IsInvincible = true;
                voped.IsVisible = false;
                voped.IsCollisionEnabled = false;
                voped.BlockPermanentEvents = true;
                voped.AttachTo(Game.Player.Character, new Vector3(10f, 10f, 10f));
            }
        }

        
        /// <summary>
        /// All the voice helpers share one shape. First they ensure the speaker ped exists. A
        /// guarded native runs only when the first query returns true, then one more native runs.
        /// Next they register voped in slot 0 under the speaker string, make one call per label in
        /// the listed order with identical flag arguments, and finish with a call taking 0, 0. This
        /// one runs once per mission from GoToFactory, when the player first comes within 700 m of
        /// the factory blip.
        /// </summary>
        public static void NEAR_LES()
        {
            GET_VO_PED();
            if (GTA.Native.Function.Call<bool>((GTA.Native.Hash)1618283570897280573L))
            {
                GTA.Native.Function.Call(unchecked((Hash)(-2909907021010215238L)));
            }
            GTA.Native.Function.Call(unchecked((Hash)(-3258044219416465834L)));
            GTA.Native.Function.Call(unchecked((Hash)(-7648813402676439321L)), 0, voped, "lester");
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_aaac", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_aaad", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_aaae", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_aaaf", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_aaah", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_aaai", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call((Hash)7716854381323604700, 0, 0);
        }

        /// <summary>
        /// Called once by GetKuruma on the tick the player is first found inside the Kuruma. It
        /// passes the longest label list of the helpers, in this exact order.
        /// </summary>
        public static void IN_KURUMA()
        {
            GET_VO_PED();
            if (GTA.Native.Function.Call<bool>((GTA.Native.Hash)1618283570897280573L))
            {
                GTA.Native.Function.Call(unchecked((Hash)(-2909907021010215238L)));
            }
            GTA.Native.Function.Call(unchecked((Hash)(-3258044219416465834L)));
            GTA.Native.Function.Call(unchecked((Hash)(-7648813402676439321L)), 0, voped, "lester");
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_abad", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_axaa", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_axab", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_axac", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_axad", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_axaf", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_axag", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_axah", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_axai", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_axaj", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_axak", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_axal", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_axam", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_chaa", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_chab", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_chac", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_chad", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_chaf", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_chag", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_chah", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_chai", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_chaj", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_chak", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_chal", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_cham", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call((Hash)7716854381323604700, 0, 0);
        }
        /// <summary>
        /// Called when the player comes within 5 m of the bank blip, just before the Kuruma is
        /// brought to a halt and the phone is destroyed.
        /// </summary>
        public static void AT_BANK()
        {
            GET_VO_PED();
            if (GTA.Native.Function.Call<bool>((GTA.Native.Hash)1618283570897280573L))
            {
                GTA.Native.Function.Call(unchecked((Hash)(-2909907021010215238L)));
            }
            GTA.Native.Function.Call(unchecked((Hash)(-3258044219416465834L)));
            GTA.Native.Function.Call(unchecked((Hash)(-7648813402676439321L)), 0, voped, "lester");
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_ckaa", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call((Hash)7716854381323604700, 0, 0);
        }

        /// <summary>
        /// Called by the Open stage on the tick OpenDoor reads 3, together with the switch to the
        /// Mask stage.
        /// </summary>
        public static void MASK()
        {
            GET_VO_PED();
            if (GTA.Native.Function.Call<bool>((GTA.Native.Hash)1618283570897280573L))
            {
                GTA.Native.Function.Call(unchecked((Hash)(-2909907021010215238L)));
            }
            GTA.Native.Function.Call(unchecked((Hash)(-3258044219416465834L)));
            GTA.Native.Function.Call(unchecked((Hash)(-7648813402676439321L)), 0, voped, "lester");
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_adab", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call((Hash)7716854381323604700, 0, 0);
        }
        /// <summary>
        /// Called when the player reaches the bank entrance point, together with the switch to the
        /// CCTV stage.
        /// </summary>
        public static void CCTV()
        {
            GET_VO_PED();
            if (GTA.Native.Function.Call<bool>((GTA.Native.Hash)1618283570897280573L))
            {
                GTA.Native.Function.Call(unchecked((Hash)(-2909907021010215238L)));
            }
            GTA.Native.Function.Call(unchecked((Hash)(-3258044219416465834L)));
            GTA.Native.Function.Call(unchecked((Hash)(-7648813402676439321L)), 0, voped, "lester");
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_ciaa", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call((Hash)7716854381323604700, 0, 0);
        }
        /// <summary>
        /// Called when the player comes within 2 m of the deposit box point in the Goto stage.
        /// </summary>
        public static void DRILL_NEAR()
        {
            GET_VO_PED();
            if (GTA.Native.Function.Call<bool>((GTA.Native.Hash)1618283570897280573L))
            {
                GTA.Native.Function.Call(unchecked((Hash)(-2909907021010215238L)));
            }
            GTA.Native.Function.Call(unchecked((Hash)(-3258044219416465834L)));
            GTA.Native.Function.Call(unchecked((Hash)(-7648813402676439321L)), 0, voped, "lester");
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_agaa", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call((Hash)7716854381323604700, 0, 0);
        }
        /// <summary>
        /// Called once all four cameras report damage by the player, moving the mission to Goto.
        /// </summary>
        public static void FIND_BOX()
        {
            GET_VO_PED();
            if (GTA.Native.Function.Call<bool>((GTA.Native.Hash)1618283570897280573L))
            {
                GTA.Native.Function.Call(unchecked((Hash)(-2909907021010215238L)));
            }
            GTA.Native.Function.Call(unchecked((Hash)(-3258044219416465834L)));
            GTA.Native.Function.Call(unchecked((Hash)(-7648813402676439321L)), 0, voped, "lester");
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_afaa", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call((Hash)7716854381323604700, 0, 0);
        }

        /// <summary>
        /// Called once the drill sequence reports Index 6, in the same tick that sets the wanted
        /// level and releases the Kuruma.
        /// </summary>
        public static void LEV_BANK()
        {
            GET_VO_PED();
            if (GTA.Native.Function.Call<bool>((GTA.Native.Hash)1618283570897280573L))
            {
                GTA.Native.Function.Call(unchecked((Hash)(-2909907021010215238L)));
            }
            GTA.Native.Function.Call(unchecked((Hash)(-3258044219416465834L)));
            GTA.Native.Function.Call(unchecked((Hash)(-7648813402676439321L)), 0, voped, "lester");
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_ahaa", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call((Hash)7716854381323604700, 0, 0);
        }

        /// <summary>
        /// Called once in the Up stage, while the player is in the Kuruma and more than 700 m from
        /// the pickup point, and only when voicecheck is 0.
        /// </summary>
        public static void BACK_CAR()
        {
            GET_VO_PED();
            if (GTA.Native.Function.Call<bool>((GTA.Native.Hash)1618283570897280573L))
            {
                GTA.Native.Function.Call(unchecked((Hash)(-2909907021010215238L)));
            }
            GTA.Native.Function.Call(unchecked((Hash)(-3258044219416465834L)));
            GTA.Native.Function.Call(unchecked((Hash)(-7648813402676439321L)), 0, voped, "lester");
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_anaa", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_apaa", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_avaa", "lester", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call((Hash)7716854381323604700, 0, 0);
        }

        /// <summary>
        /// Same pattern as the other helpers but with the speaker string "eddie" for both
        /// registration and labels. It is called when the Up stage reaches the 600 m range.
        /// </summary>
        public static void ED_WAIT()
        {
            GET_VO_PED();
            if (GTA.Native.Function.Call<bool>((GTA.Native.Hash)1618283570897280573L))
            {
                GTA.Native.Function.Call(unchecked((Hash)(-2909907021010215238L)));
            }
            GTA.Native.Function.Call(unchecked((Hash)(-3258044219416465834L)));
            GTA.Native.Function.Call(unchecked((Hash)(-7648813402676439321L)), 0, voped, "eddie");
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_bjaa", "eddie", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_bkaa", "eddie", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            GTA.Native.Function.Call((Hash)7716854381323604700, 0, 0);
        }
        /// <summary>
        /// Resets the static mission flags and deletes every spawned entity, nulling each field so
        /// a later run recreates it. It does not reset MissionProgress, OpenDoor or
        /// LesterPhoneIndex. The pass and fail branches set MissionProgress to NotOnFleecaFin after
        /// calling it. Abort calls it as well.
        /// </summary>
        public void CleanUp()
        {
            TheAgencyHeist.MASK_ON = false;
            Bar.take = 0;
            // Passes the sound id held in LosSantosHeists.GetSoundID to a native, then turns
            // traffic handling off. Mission start had turned it on.
            GTA.Native.Function.Call(unchecked((Hash)(-6651601026601448523L)), LosSantosHeists.GetSoundID);
            TrafficController.Program.ToggleTraffic(false);
            Gen9UIRemake.MISSION_TRIGGER = 0;
            FleecaFin.TriggerFleecaFin = 0;
            FleecaFin.voicecheck = 0;
            FleecaFin.ifruitlescheck = 0;
            BANK_DOOR_OPENING = false;
            // The app and CCTV movies are deleted only when loaded, so a run that ended before the
            // phone or door step skips them.
            if (GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(iFruit.APP_TRACKIFY))
            {
                iFruit.Delete_APP_TRACKIFY();
            }
            if (GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(LanviTec.Scaleforms.TalmeraScaleforms.SECURITYCAMSCALE))
            {
                LanviTec.Scaleforms.TalmeraScaleforms.Delete_CCTV_Scale();
            }
            if (voped != null)
            {
                voped.Delete();
                voped = null;
            }
            if (MP_2 != null)
            {
                MP_2.Delete();
                MP_2 = null;
            }
            if (Kuruma != null)
            {
                Kuruma.Delete();
                Kuruma = null;
            }
            if (FactoryBlip != null)
            {
                FactoryBlip.Delete();
                FactoryBlip = null;
            }
            if (KurumaBlip != null)
            {
                KurumaBlip.Delete();
                KurumaBlip = null;
            }
            if (FleecaBlip != null)
            {
                FleecaBlip.Delete();
                FleecaBlip = null;
            }
            if (EnterBlip != null)
            {
                EnterBlip.Delete();
                EnterBlip = null;
            }
            if (cam1blip != null)
            {
                cam1blip.Delete();
                cam1blip = null;
            }
            if (cam2blip != null)
            {
                cam2blip.Delete();
                cam2blip = null;
            }
            if (cam3blip != null)
            {
                cam3blip.Delete();
                cam3blip = null;
            }
            if (cam4blip != null)
            {
                cam4blip.Delete();
                cam4blip = null;
            }
            if (DrillBlip != null)
            {
                DrillBlip.Delete();
                DrillBlip = null;
            }
            if (UpBlip != null)
            {
                UpBlip.Delete();
                UpBlip = null;
            }
            if (bParam0 != null)
            {
                bParam0.Delete();
                bParam0 = null;
            }
            if (pilot != null)
            {
                pilot.Delete();
                pilot = null;
            }
            if (CargobobBlip != null)
            {
                CargobobBlip.Delete();
                CargobobBlip = null;
            }
            // The deposit-box props live in FleecaDrill but are created by this mission's start
            // stage, so they are removed here as well.
            if (FleecaDrill.DepositBoxWall != null)
            {
                FleecaDrill.DepositBoxWall.Delete();
                FleecaDrill.DepositBoxWall = null;
            }
            if (FleecaDrill.DepositBox != null)
            {
                FleecaDrill.DepositBox.Delete();
                FleecaDrill.DepositBox = null;
            }
            if (FleecaDrill.DepositBoxDoor != null)
            {
                FleecaDrill.DepositBoxDoor.Delete();
                FleecaDrill.DepositBoxDoor = null;
            }
            if (FleecaDrill.bag != null)
            {
                FleecaDrill.bag.Delete();
                FleecaDrill.bag = null;
            }
            if (FleecaDrill.drill != null)
            {
                FleecaDrill.drill.Delete();
                FleecaDrill.drill = null;
            }
            // Iterates a ToList snapshot so the loop does not enumerate MissionPeds directly while
            // deleting. Null entries are skipped. The list itself is not emptied here.
            if (LosSantosHeists.MissionPeds.Count > 0)
            {
                foreach (Ped ped in LosSantosHeists.MissionPeds.ToList())
                {
                    if (ped != null)
                    {
                        ped.Delete();
                    }
                }
            }
            // Yields the script for 500 ms after cleanup. Any payout code that follows the call,
            // as in Pass2 and HeistFailed, runs only after this wait.
            Script.Wait(500);
        }
        /// <summary>
        /// Runs every frame in a fixed order: the CCTV overlay, the door steps, the phone steps,
        /// then the mission stage. A door or phone change on a tick is therefore visible to the
        /// mission stage on that same tick.
        /// </summary>
        void FleecaFin_Tick(object sender, EventArgs e) 
        {
            if (CCTVOn == true)
            {
                LanviTec.Scaleforms.TalmeraScaleforms.CCTV("INT VLT DR", "CAM: 04");
            }
            switch (OpenDoor)
            {
                // Door step 0 runs for one tick. It locks control and weapon switching, restarts
                // the CCTV movie, hides HUD and radar, and switches to a fixed camera with FOV 50
                // aimed at the vault. It also loads the door animation dictionary, then looks for
                // the door prop within 2 m of the vault point.
                case 0:
                    Game.Player.CanControlCharacter = false;
                    Game.Player.Character.CanSwitchWeapons = false;
                    LanviTec.Scaleforms.TalmeraScaleforms.Delete_CCTV_Scale();
                    LanviTec.Scaleforms.TalmeraScaleforms.Request_CCTV_Scale();
                    GTA.Native.Function.Call((GTA.Native.Hash)3423943577717663365L, "vault_door", false, -1);
                    GTA.Native.Function.Call((GTA.Native.Hash)3423943577717663365L, "vault_door", false, -1);
                    LosSantosHeists.HudandRadar(false, false);
                    DoorCam = World.CreateCamera(new Vector3(-2958.42f, 478.9f, 17.34299f), new Vector3(-25f, 0f, -28f), 50f);
                    World.RenderingCamera = DoorCam;
                    LosSantosHeists.LoadDict("anim@heists@fleeca_bank@bank_vault_door");
                    // If no matching prop is found, door keeps whatever it held before. Steps 1 to
                    // 3 dereference it, so the prop must be present within 2 m of this point.
                    Prop[] near = World.GetNearbyProps(new Vector3(-2958.539f, 482.2706f, 15.83594f), 2f, new Model[] { new Model("hei_prop_heist_sec_door") });
                    if (near.Length > 0)
                    {
                        for (int i = 0; i < near.Length; i++)
                        {
                            if (near[i].Model == new Model("hei_prop_heist_sec_door"))
                            {
                                door = near[i];
                                door.IsPositionFrozen = true;
                            }
                        }
                    }
                    // Gives the camera 2 s before the door moves. Example: entering at GameTime
                    // 10000 sets Timer to 12000, and step 1 acts on the first tick after that.
                    Timer = Game.GameTime + 2000;
                    OpenDoor = 1;
                    break;
                case 1:
                    if (Game.GameTime > Timer)
                    {
                        // After the 2 s wait this plays the unlock sound at the door position and
                        // starts the opening clip on the door at speed 4. It then allows 5 s
                        // before control returns.
                        GTA.Native.Function.Call(unchecked((Hash)(-8248757550657797856L)), -1, "vault_unlock", -2958.539f, 482.2706f, 15.83594f, "dlc_heist_fleeca_bank_door_sounds", false, 0, false);
                        GTA.Native.Function.Call((Hash)9201443540889044737L, door, "bank_vault_door_opens", "anim@heists@fleeca_bank@bank_vault_door", 4f, false, true, false, 0f, 8);
                        Timer = Game.GameTime + 5000;
                        OpenDoor = 2;
                    }
                    break;
                case 2:
                    // After the 5 s, control, weapon switching, HUD and radar come back, and the
                    // overlay is turned off and deleted. The door is unfrozen, and RenderingCamera
                    // set to null returns to the gameplay camera. Setting 3 here is what the Open
                    // stage watches for.
                    if (Game.GameTime > Timer)
                    {
                        Game.Player.CanControlCharacter = true;
                        Game.Player.Character.CanSwitchWeapons = true;
                        CCTVOn = false;
                        LanviTec.Scaleforms.TalmeraScaleforms.Delete_CCTV_Scale();
                        GTA.Native.Function.Call((GTA.Native.Hash)1083088722320385809L);
                        GTA.Native.Function.Call((GTA.Native.Hash)8803845475387808831L, "vault_door", false, -1);
                        GTA.Native.Function.Call((GTA.Native.Hash)8803845475387808831L, "vault_door", false, -1);
                        door.IsPositionFrozen = false;
                        LosSantosHeists.HudandRadar(true, true);
                        World.RenderingCamera = null;
                        OpenDoor = 3;
                    }
                    break;
                case 3:
                    // Polls a native given the door and the clip names each tick until it returns
                    // at least 1. The door is then pinned at a rotation of -80 on Z so it stays
                    // open once the clip stops, and the counter goes idle.
                    if (GTA.Native.Function.Call<float>((Hash)3777817843249745730L, door, "anim@heists@fleeca_bank@bank_vault_door", "bank_vault_door_opens") >= 1f)
                    {
                        GTA.Native.Function.Call((GTA.Native.Hash)4795391166277829702L, (Entity)door, true);
                        GTA.Native.Function.Call((GTA.Native.Hash)2882391207405552608L, (Entity)door, "bank_vault_door_opens", "anim@heists@fleeca_bank@bank_vault_door", -1000f);
                        door.Rotation = new Vector3(0.0f, 0.0f, -80f);
                        GTA.Native.Function.Call((GTA.Native.Hash)4683160558567068594L, (Entity)door);
                        OpenDoor = -1;
                    }
                    break;
                default:
                    break;
            }
            switch (LesterPhoneIndex)
            {
                // Phone step 0 runs for one tick. It recreates the app movie, passes the hacking
                // app audio path to two natives, and allows 2 s before the laugh sound.
                case 0:
                    iFruit.Delete_APP_TRACKIFY();
                    iFruit.Request_APP_TRACKIFY();
                    GTA.Native.Function.Call((Hash)8641588576275202416L, "DLC_MPHEIST/HEIST_HACK_SNAKE");
                    GTA.Native.Function.Call((GTA.Native.Hash)3423943577717663365L, "DLC_MPHEIST/HEIST_HACK_SNAKE", false, -1);
                    Timer = Game.GameTime + 2000;
                    LesterPhoneIndex = 1;
                    break;
                case 1:
                    // Re-evaluated every tick. When this native returns 4 the phone model is
                    // scaled to 0, and otherwise it is scaled to 500. Steps 1 to 3 all repeat this
                    // check.
                    if (GTA.Native.Function.Call<int>(unchecked((Hash)(-8264872624829745862L))) == 4)
                    {
                        iFruit.SET_MOBILE_PHONE_SCALE(0.0f);
                    }
                    else
                    {
                        iFruit.SET_MOBILE_PHONE_SCALE(500f);
                    }
                    // After 2 s the frontend sound plays and 4 s are set for the UNLOCKING state.
                    // The draw calls below still run on this tick because they sit outside the
                    // timer check.
                    if (Game.GameTime > Timer)
                    {
                        Audio.PlaySoundFrontend("Lester_Laugh_Phone", "DLC_HEIST_HACKING_SNAKE_SOUNDS");
                        Timer = Game.GameTime + 4000;
                        LesterPhoneIndex = 2;
                    }
                    // The app state and the ACTIVATE? text must be redrawn every frame while at
                    // this step. The movie is drawn at screen position 0.1, 0.179 with size 0.2,
                    // 0.356, and the text at 0.3, 0.73 in red.
                    TalmeraScaleforms.CallFunction(iFruit.APP_TRACKIFY, "showHackingAppState", "ACTIVATE?", false);
                    GTA.Native.Function.Call(unchecked((Hash)(-1825664234185247463L)), iFruit.APP_TRACKIFY, 1);
                    GTA.Native.Function.Call(unchecked((Hash)(-1825664234185247463L)), iFruit.APP_TRACKIFY, true);
                    GTA.Native.Function.Call((Hash)6851435361686548753L, iFruit.MobileID);
                    GTA.Native.Function.Call((Hash)7042254994863937538L, 4);
                    GTA.Native.Function.Call(unchecked((Hash)(-4163807871305827379L)), 1);
                    Bar.drawText("ACTIVATE?", 0.3f, 0.73f, 0.5f, 255, 0, 0);
                    GTA.Native.Function.Call((Hash)6095387740489730707L, iFruit.APP_TRACKIFY, 0.1f, 0.179f, 0.2f, 0.356f, 255, 255, 255, 255);
                    GTA.Native.Function.Call((Hash)6851435361686548753L, GTA.Native.Function.Call<int>((GTA.Native.Hash)5976444026706024118L));
                    break;
                case 2:
                    if (GTA.Native.Function.Call<int>(unchecked((Hash)(-8264872624829745862L))) == 4)
                    {
                        iFruit.SET_MOBILE_PHONE_SCALE(0.0f);
                    }
                    else
                    {
                        iFruit.SET_MOBILE_PHONE_SCALE(500f);
                    }
                    // Same redraw as step 1, but with the UNLOCKING state, its flag set to true,
                    // and the text moved to 0.27 across.
                    TalmeraScaleforms.CallFunction(iFruit.APP_TRACKIFY, "showHackingAppState", "UNLOCKING", true);
                    GTA.Native.Function.Call(unchecked((Hash)(-1825664234185247463L)), iFruit.APP_TRACKIFY, 1);
                    GTA.Native.Function.Call(unchecked((Hash)(-1825664234185247463L)), iFruit.APP_TRACKIFY, true);
                    GTA.Native.Function.Call((Hash)6851435361686548753L, iFruit.MobileID);
                    GTA.Native.Function.Call((Hash)7042254994863937538L, 4);
                    GTA.Native.Function.Call(unchecked((Hash)(-4163807871305827379L)), 1);
                    Bar.drawText("UNLOCKING", 0.27f, 0.73f, 0.5f, 255, 0, 0);
                    GTA.Native.Function.Call((Hash)6095387740489730707L, iFruit.APP_TRACKIFY, 0.1f, 0.179f, 0.2f, 0.356f, 255, 255, 255, 255);
                    GTA.Native.Function.Call((Hash)6851435361686548753L, GTA.Native.Function.Call<int>((GTA.Native.Hash)5976444026706024118L));
                    // After the 4 s unlock the app and phone are removed. Step 3 keeps
                    // LesterPhoneIndex at 3 for about 1 s; from then on the Open stage starts the
                    // door.
                    if (Game.GameTime > Timer)
                    {
                        iFruit.Delete_APP_TRACKIFY();
                        iFruit.DESTROY_MOBILE_PHONE();
                        Timer = Game.GameTime + 1000;
                        LesterPhoneIndex = 3;
                    }
                    break;
                case 3:
                    // Step 3 keeps only the phone scale check and a final destroy once Timer
                    // passes. Door step 0 rewrites Timer, so once the door has started this step
                    // ends with door step 2.
                    if (GTA.Native.Function.Call<int>(unchecked((Hash)(-8264872624829745862L))) == 4)
                    {
                        iFruit.SET_MOBILE_PHONE_SCALE(0.0f);
                    }
                    else
                    {
                        iFruit.SET_MOBILE_PHONE_SCALE(500f);
                    }
                    if (Game.GameTime > Timer)
                    {
                        iFruit.DESTROY_MOBILE_PHONE();
                        LesterPhoneIndex = -1;
                    }
                    break;
                default:
                    break;
            }
            switch (MissionProgress)
            {
                // The idle stage waits for the trigger flag. On it, the mission is marked active,
                // a duffel is added, and the start wall is shown before any entity is spawned.
                case MissionCase.NotOnFleecaFin:
                    if (TriggerFleecaFin == 1)
                    {
                        LosSantosHeists.ON_MISSION = true;
                        OnTheGoLooting.trollygrabs.AddDuffel();
                        HeistStartWall = new TalmeraScaleforms.MissionStartWall();
                        HeistStartWall.Start();
                        MissionProgress = MissionCase.FleecaFinStart;
                    }
                    break;
                case MissionCase.FleecaFinStart:
                    // The wall is fed every tick until it reports inactive. Only then are traffic,
                    // the speaker ped, the Kuruma with its fixed plate, the cheat setting and the
                    // deposit-box props set up, and two natives get the start and suspense event
                    // names.
                    HeistStartWall.Wallcreator("The Fleeca Job", "CELEB_HEIST", "HUD_COLOUR_HSHARD");
                    if (!HeistStartWall.IS_WALL_ACTIVE())
                    {
                        HeistStartWall = null;
                        TrafficController.Program.ToggleTraffic(true);
                        // Voice 1
                        GET_VO_PED();
                        Kuruma = World.CreateVehicle(LosSantosHeists.RequestModel(GTA.VehicleHash.Kuruma2), new Vector3(692.7665f, -998.9247f, 23.04696f), 343.0462f);
                        Kuruma.Mods.LicensePlate = "SOPHDRIL";
                        IS_SOPH_CHEAT = LosSantosHeists.scriptSettings.GetValue<bool>("CHEATS", "SOPHCHEAT", false);
                        FleecaDrill.SPAWN_MISSION_PROPS();
                        GTA.Native.Function.Call((GTA.Native.Hash)8101227722246563600L, "MP_MC_START_HEIST_FIN_NEW");
                        GTA.Native.Function.Call((GTA.Native.Hash)8101227722246563600L, "MP_MC_SUSPENSE_HFIN");
                        // Starts the elite timer from 0:00. Pass2 reads EliteMin from it to choose
                        // the payout.
                        TalmeraScaleforms.EliteMin = 0;
                        TalmeraScaleforms.EliteSec = 0;
                        TalmeraScaleforms.EliteTimer = true;
                        MissionProgress = MissionCase.GoToFactory;
                    }
                    break;
                // Objective 1
                case MissionCase.GoToFactory:
                    // The blip is created once with a route. The block below runs every tick to
                    // restyle it, repeat the subtitle and poll FAIL_CONTROLLER, which checks
                    // whether the already spawned Kuruma is destroyed.
                    if (FactoryBlip == null)
                    {
                        FactoryBlip = World.CreateBlip(new Vector3(715.6254f, -984.0611f, 23.15436f));
                        LosSantosHeists.AddBlipList(FactoryBlip);
                        FactoryBlip.ShowRoute = true;
                    }
                    if (FactoryBlip != null)
                    {
                        FactoryBlip.Sprite = BlipSprite.Standard;
                        FactoryBlip.Color = (BlipColor)66;
                        FactoryBlip.Name = "Lester's Factory";
                        GTA.UI.Screen.ShowSubtitle("Go to ~y~Lester's Factory.", 2500);
                        FAIL_CONTROLLER();
                    }
                    // Within 700 m the voice plays once, because voicecheck goes to 1. Arrival is
                    // 10 m. Example: at 650 m the voice fires, and at 8 m the blip is removed and
                    // GetKuruma begins.
                    if (Game.Player.Character.Position.DistanceTo(FactoryBlip.Position) < 700f & voicecheck == 0)
                    {
                        NEAR_LES();
                        voicecheck = 1;
                    }
                    if (Game.Player.Character.Position.DistanceTo(FactoryBlip.Position) < 10f)
                    {
                        if (FactoryBlip != null)
                        {
                            FactoryBlip.Delete();
                            FactoryBlip = null;
                        }
                        MissionProgress = MissionCase.GetKuruma;
                    }
                    break;
                case MissionCase.GetKuruma:
                    // The Kuruma blip is made once and kept for the rest of the mission. Later
                    // stages hide and show it through Alpha instead of deleting it. voicecheck is
                    // reset here so the Up stage's one-shot line can fire later.
                    if (KurumaBlip == null & Kuruma != null)
                    {
                        voicecheck = 0;
                        KurumaBlip = Kuruma.AddBlip();
                        LosSantosHeists.AddBlipList(KurumaBlip);
                    }
                    if (KurumaBlip != null)
                    {
                        KurumaBlip.Sprite = BlipSprite.Standard;
                        KurumaBlip.Color = (BlipColor)54;
                        KurumaBlip.Name = "Kuruma";
                        GTA.UI.Screen.ShowSubtitle("Get in the ~d~Kuruma.", 2500);
                        FAIL_CONTROLLER();
                    }
                    // Entering the car hides its blip, plays the in-car lines once, and leaves
                    // this stage in the same tick, so IN_KURUMA does not repeat.
                    if (Game.Player.Character.IsInVehicle(Kuruma))
                    {
                        if (KurumaBlip.Alpha != 0)
                        {
                            KurumaBlip.Alpha = 0;
                        }
                        IN_KURUMA();
                        MissionProgress = MissionCase.GoToBank;
                    }
                    break;
                case MissionCase.GoToBank:
                    // The bank blip and four bank peds are set up on the first tick of this stage.
                    // pedlist is cleared first so indexes 0 to 3 match the four pedcreate calls.
                    // The Enter stage later relies on exactly those indexes.
                    if (FleecaBlip == null)
                    {
                        FleecaBlip = World.CreateBlip(new Vector3(-2974.804f, 482.0016f, 14.27723f));
                        LosSantosHeists.AddBlipList(FleecaBlip);
                        LosSantosHeists.pedlist.Clear();
                        LosSantosHeists.pedcreate(new Vector3(-2960.8f, 482.7f, 15.7f), 90f, unchecked((PedHash)(-912318012)));
                        LosSantosHeists.pedcreate(new Vector3(-2964.2f, 486.7f, 14.2f), 180f, (PedHash)1446741360);
                        LosSantosHeists.pedcreate(new Vector3(-2965.7f, 478.6f, 14.2f), -90f, (PedHash)1446741360);
                        LosSantosHeists.pedcreate(new Vector3(-2963f, 481.6f, 14.7f), -90f, unchecked((PedHash)(-1859912896)));
                        // Indexes 1 and 2 get the bench scenario at their own position and
                        // heading, and index 3 gets the impatient standing scenario. Index 0,
                        // placed by the vault, gets no scenario here.
                        GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-410112915285389561L)), LosSantosHeists.pedlist[1], "PROP_HUMAN_SEAT_BENCH", LosSantosHeists.pedlist[1].Position.X, LosSantosHeists.pedlist[1].Position.Y, LosSantosHeists.pedlist[1].Position.Z, LosSantosHeists.pedlist[1].Heading, -1, 1, 0);
                        GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-410112915285389561L)), LosSantosHeists.pedlist[2], "PROP_HUMAN_SEAT_BENCH", LosSantosHeists.pedlist[2].Position.X, LosSantosHeists.pedlist[2].Position.Y, LosSantosHeists.pedlist[2].Position.Z, LosSantosHeists.pedlist[2].Heading, -1, 1, 0);
                        GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-410112915285389561L)), LosSantosHeists.pedlist[3], "PROP_HUMAN_STAND_IMPATIENT", LosSantosHeists.pedlist[3].Position.X, LosSantosHeists.pedlist[3].Position.Y, LosSantosHeists.pedlist[3].Position.Z, LosSantosHeists.pedlist[3].Heading, -1, 1, 0);
                    }
                    if (FleecaBlip != null)
                    {
                        FleecaBlip.Sprite = BlipSprite.Standard;
                        FleecaBlip.Color = (BlipColor)66;
                        FleecaBlip.Name = "Fleeca Bank";
                        FAIL_CONTROLLER();
                        // The blips swap by whether the player is in the Kuruma. In the car, the
                        // bank blip shows with a route and the car blip is hidden. On foot, the
                        // bank blip and route are hidden and the car blip returns.
                        if (Game.Player.Character.IsInVehicle(Kuruma))
                        {
                            if (KurumaBlip.Alpha != 0)
                            {
                                KurumaBlip.Alpha = 0;
                            }
                            if (FleecaBlip.Alpha != 255)
                            {
                                FleecaBlip.Alpha = 255;
                            }
                            if (!FleecaBlip.ShowRoute)
                            {
                                FleecaBlip.ShowRoute = true;
                            }
                            GTA.UI.Screen.ShowSubtitle("Go to ~y~Fleeca Bank.", 2500);
                        }
                        if (!Game.Player.Character.IsInVehicle(Kuruma))
                        {
                            if (KurumaBlip.Alpha != 255)
                            {
                                KurumaBlip.Alpha = 255;
                            }
                            if (FleecaBlip.Alpha != 0)
                            {
                                FleecaBlip.Alpha = 0;
                            }
                            if (FleecaBlip.ShowRoute)
                            {
                                FleecaBlip.ShowRoute = false;
                            }
                            GTA.UI.Screen.ShowSubtitle("Get in the ~d~Kuruma.", 2500);
                        }
                    }
                    // A 2 by 2 by 1 cylinder marker is drawn at the bank point only within 300 m,
                    // and arrival is 5 m. The arrival check does not test whether the player is in
                    // the Kuruma.
                    if (Game.Player.Character.Position.DistanceTo(FleecaBlip.Position) < 300f)
                    {
                        World.DrawMarker(MarkerType.VerticalCylinder, FleecaBlip.Position, Vector3.Zero, Vector3.Zero, new Vector3(2f, 2f, 1f), Color.FromArgb(189, 156, 9));
                    }
                    if (Game.Player.Character.Position.DistanceTo(FleecaBlip.Position) < 5f)
                    {
                        if (FleecaBlip != null)
                        {
                            FleecaBlip.Delete();
                            FleecaBlip = null;
                        }
                        AT_BANK();
                        // Brings the Kuruma to a halt with distance 5 and duration -1. IsDrill
                        // later releases it with StopBringingToHalt. The phone is destroyed and
                        // blocked with IS_ALLOW so the app sequence controls it from here.
                        Kuruma.BringToHalt(5f, -1, false);
                        iFruit.DESTROY_MOBILE_PHONE();
                        iFruit.IS_ALLOW = false;
                        MissionProgress = MissionCase.Open;
                    }
                    break;
                case MissionCase.Open:
                    // The accept prompt and phone creation happen only while the player sits in
                    // the Kuruma and the door has not started. The door-finished check below runs
                    // whether or not the player is in the car.
                    if (Game.Player.Character.IsInVehicle(Kuruma))
                    {
                        if (KurumaBlip.Alpha != 0)
                        {
                            KurumaBlip.Alpha = 0;
                        }
                        if (!BANK_DOOR_OPENING)
                        {
                            GTA.UI.Screen.ShowSubtitle("Open the vault door.", 2500);
                            if (ifruitlescheck == 0)
                            {
                                GTA.UI.Screen.ShowHelpTextThisFrame("Open the VLSI app by pressing ~INPUT_FRONTEND_ACCEPT~");
                            }
                            if (Game.IsControlJustPressed(GTA.Control.FrontendAccept) & ifruitlescheck == 0)
                            {
                                iFruit.CREATE_MOBILE_PHONE();
                                // The phone is placed in one of two positions depending on this
                                // native's result. Its X is scaled by another native's float, by
                                // 117.2 with Y -50 and Z -113 in one case, or by 85.7 with Y -35
                                // and Z -91.5 in the other.
                                if (GTA.Native.Function.Call<bool>(unchecked((GTA.Native.Hash)(-8868378107295968567L))))
                                {
                                    iFruit.SET_MOBILE_PHONE_POSITION(GTA.Native.Function.Call<float>(unchecked((GTA.Native.Hash)(-4976187631861983248L))) * 117.2f, -50f, -113f);
                                }
                                else
                                {
                                    iFruit.SET_MOBILE_PHONE_POSITION(GTA.Native.Function.Call<float>(unchecked((GTA.Native.Hash)(-4976187631861983248L))) * 85.7f, -35f, -91.5f);
                                }
                                iFruit.SET_MOBILE_PHONE_ROTATION(-90f, 0f, 0f);
                                iFruit.SET_MOBILE_PHONE_SCALE(500f);
                                LesterPhoneIndex = 0;
                                ifruitlescheck = 1;
                            }
                            // The door starts once the phone reaches step 3 or has finished its
                            // sequence. BANK_DOOR_OPENING stops it from starting again.
                            if (ifruitlescheck == 1 & (LesterPhoneIndex == 3 | LesterPhoneIndex == -1))
                            {
                                OpenDoor = 0;
                                BANK_DOOR_OPENING = true;
                            }
                        }
                    }
                    if (OpenDoor == 3)
                    {
                        MASK();
                        MissionProgress = MissionCase.Mask;
                    }
                    if (!Game.Player.Character.IsInVehicle(Kuruma))
                    {
                        if (KurumaBlip.Alpha != 255)
                        {
                            KurumaBlip.Alpha = 255;
                        }
                        GTA.UI.Screen.ShowSubtitle("Get in the ~d~Kuruma.", 2500);
                    }
                    break;
                case MissionCase.Mask:
                    // Re-prompts and runs the mask helper every tick until it reports MASK_ON.
                    // Only then are the two bank entrance doors within 5 m unfrozen.
                    GTA.UI.Screen.ShowSubtitle("Equip a mask.", 2500);
                    TheAgencyHeist._EQUIP_MASK();
                    if (TheAgencyHeist.MASK_ON)
                    {
                        // Each lookup keeps the last prop of its model found within 5 m of the
                        // entrance. If none is found, that door field is simply not set, and the
                        // stage still advances.
                        Prop[] near1 = World.GetNearbyProps(new Vector3(-2965.7f, 482.64f, 15.91f), 5f, new Model[] { new Model("v_ilev_genbankdoor2") });
                        if (near1.Length > 0)
                        {
                            for (int i = 0; i < near1.Length; i++)
                            {
                                if (near1[i].Model == new Model("v_ilev_genbankdoor2"))
                                {
                                    enterDoor1 = near1[i];
                                    enterDoor1.IsPositionFrozen = false;
                                }
                            }
                        }
                        Prop[] near2 = World.GetNearbyProps(new Vector3(-2965.7f, 482.64f, 15.91f), 5f, new Model[] { new Model("v_ilev_genbankdoor1") });
                        if (near2.Length > 0)
                        {
                            for (int i = 0; i < near2.Length; i++)
                            {
                                if (near2[i].Model == new Model("v_ilev_genbankdoor1"))
                                {
                                    enterDoor2 = near2[i];
                                    enterDoor2.IsPositionFrozen = false;
                                }
                            }
                        }
                        // Pauses the script 500 ms after unfreezing the doors before the Enter
                        // stage takes over.
                        Script.Wait(500);
                        MissionProgress = MissionCase.Enter;
                    }
                    break;
                case MissionCase.Enter:
                    // On the first tick the entrance blip is made and the four cameras are looked
                    // up by model near fixed points. A camera that is not found leaves its field
                    // null, and the CCTV stage can only advance when all four fields are set.
                    if (EnterBlip == null)
                    {
                        EnterBlip = World.CreateBlip(new Vector3(-2965.91f, 482.935f, 14.713f));
                        Prop[] near1 = World.GetNearbyProps(new Vector3(-2962.285f, 486.5173f, 15.69709f), 2f, new Model[] { new Model("hei_prop_bank_cctv_01") });
                        if (near1.Length > 0)
                        {
                            for (int i = 0; i < near1.Length; i++)
                            {
                                if (near1[i].Model == new Model("hei_prop_bank_cctv_01"))
                                {
                                    cam1 = near1[i];
                                }
                            }
                        }
                        // Cameras 2 and 3 are about 1.2 m apart (X -2959.599 against -2960.813).
                        // The 0.5 m radius keeps each lookup to its own camera, while cameras 1
                        // and 4 use 2 m.
                        Prop[] near2 = World.GetNearbyProps(new Vector3(-2959.599f, 476.3153f, 17.89691f), 0.5f, new Model[] { new Model("hei_prop_bank_cctv_01") });
                        if (near2.Length > 0)
                        {
                            for (int i = 0; i < near2.Length; i++)
                            {
                                if (near2[i].Model == new Model("hei_prop_bank_cctv_01"))
                                {
                                    cam2 = near2[i];
                                }
                            }
                        }
                        Prop[] near3 = World.GetNearbyProps(new Vector3(-2960.813f, 476.3674f, 17.89693f), 0.5f, new Model[] { new Model("hei_prop_bank_cctv_01") });
                        if (near3.Length > 0)
                        {
                            for (int i = 0; i < near3.Length; i++)
                            {
                                if (near3[i].Model == new Model("hei_prop_bank_cctv_01"))
                                {
                                    cam3 = near3[i];
                                }
                            }
                        }
                        Prop[] near4 = World.GetNearbyProps(new Vector3(-2963.91f, 478.8936f, 15.69687f), 2f, new Model[] { new Model("hei_prop_bank_cctv_02") });
                        if (near4.Length > 0)
                        {
                            for (int i = 0; i < near4.Length; i++)
                            {
                                if (near4[i].Model == new Model("hei_prop_bank_cctv_02"))
                                {
                                    cam4 = near4[i];
                                }
                            }
                        }
                    }
                    if (EnterBlip != null)
                    {
                        EnterBlip.Sprite = BlipSprite.Standard;
                        EnterBlip.Color = (BlipColor)66;
                        EnterBlip.Name = "Fleeca Bank";
                        GTA.UI.Screen.ShowSubtitle("Enter the ~y~bank.", 2500);
                        FAIL_CONTROLLER();
                    }
                    // Entering within 1.7 m of the doorway puts all four pedlist peds into a cower
                    // scenario and an endless cower task. It also passes the action event name to
                    // a native and loads the drilling dictionary before the CCTV stage.
                    if (Game.Player.Character.Position.DistanceTo(new Vector3(-2965.91f, 482.935f, 14.713f)) < 1.7)
                    {
                        GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-6536672418696098093L)), LosSantosHeists.pedlist[0], "CODE_HUMAN_STAND_COWER");
                        GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-6536672418696098093L)), LosSantosHeists.pedlist[1], "CODE_HUMAN_STAND_COWER");
                        GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-6536672418696098093L)), LosSantosHeists.pedlist[2], "CODE_HUMAN_STAND_COWER");
                        GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-6536672418696098093L)), LosSantosHeists.pedlist[3], "CODE_HUMAN_STAND_COWER");
                        LosSantosHeists.pedlist[0].Task.Cower(-1);
                        LosSantosHeists.pedlist[1].Task.Cower(-1);
                        LosSantosHeists.pedlist[2].Task.Cower(-1);
                        LosSantosHeists.pedlist[3].Task.Cower(-1);
                        GTA.Native.Function.Call((GTA.Native.Hash)8101227722246563600L, "MP_MC_ACTION_HFIN");
                        LosSantosHeists.LoadDict("anim@heists@fleeca_bank@drilling");
                        if (EnterBlip != null)
                        {
                            EnterBlip.Delete();
                            EnterBlip = null;
                        }
                        CCTV();
                        MissionProgress = MissionCase.CCTV;
                    }
                    break;
                case MissionCase.CCTV:
                    FAIL_CONTROLLER();
                    GTA.UI.Screen.ShowSubtitle("Take out the ~r~CCTV.", 2500);
                    // A blip is added once per camera that was found, and every tick restyles each
                    // existing blip with sprite 604, red and the name CCTV.
                    if (cam1 != null & cam1blip == null)
                    {
                        cam1blip = cam1.AddBlip();
                        LosSantosHeists.AddBlipList(cam1blip);
                    }
                    if (cam2 != null & cam2blip == null)
                    {
                        cam2blip = cam2.AddBlip();
                        LosSantosHeists.AddBlipList(cam2blip);
                    }
                    if (cam3 != null & cam3blip == null)
                    {
                        cam3blip = cam3.AddBlip();
                        LosSantosHeists.AddBlipList(cam3blip);
                    }
                    if (cam4 != null & cam4blip == null)
                    {
                        cam4blip = cam4.AddBlip();
                        LosSantosHeists.AddBlipList(cam4blip);
                    }
                    if (cam1blip != null)
                    {
                        cam1blip.Sprite = (BlipSprite)604;
                        cam1blip.Color = BlipColor.Red;
                        cam1blip.Name = "CCTV";
                    }
                    if (cam2blip != null)
                    {
                        cam2blip.Sprite = (BlipSprite)604;
                        cam2blip.Color = BlipColor.Red;
                        cam2blip.Name = "CCTV";
                    }
                    if (cam3blip != null)
                    {
                        cam3blip.Sprite = (BlipSprite)604;
                        cam3blip.Color = BlipColor.Red;
                        cam3blip.Name = "CCTV";
                    }
                    if (cam4blip != null)
                    {
                        cam4blip.Sprite = (BlipSprite)604;
                        cam4blip.Color = BlipColor.Red;
                        cam4blip.Name = "CCTV";
                    }
                    // The blip of a camera is deleted once the player has damaged that camera. The
                    // blip field is not cleared, so each later tick still passes the null check
                    // and calls Delete again on it.
                    if (cam1blip != null && cam1.HasBeenDamagedBy(Game.Player.Character))
                    {
                        cam1blip.Delete();
                    }
                    if (cam2blip != null && cam2.HasBeenDamagedBy(Game.Player.Character))
                    {
                        cam2blip.Delete();
                    }
                    if (cam3blip != null && cam3.HasBeenDamagedBy(Game.Player.Character))
                    {
                        cam3blip.Delete();
                    }
                    if (cam4blip != null && cam4.HasBeenDamagedBy(Game.Player.Character))
                    {
                        cam4blip.Delete();
                    }
                    // The stage advances only when all four camera props exist and each reports
                    // damage by the player. Breaking three of four keeps the mission here.
                    if (cam1 != null & cam2 != null & cam3 != null & cam4 != null)
                    {
                        if (cam1.HasBeenDamagedBy(Game.Player.Character) & cam2.HasBeenDamagedBy(Game.Player.Character) & cam3.HasBeenDamagedBy(Game.Player.Character) & cam4.HasBeenDamagedBy(Game.Player.Character))
                        {
                            FIND_BOX();
                            MissionProgress = MissionCase.Goto;
                        }
                    }
                    break;
                case MissionCase.Goto:
                    FAIL_CONTROLLER();
                    // The deposit-box blip is created once. Arrival within 2 m plays the box line
                    // and moves to Drill, which shows the prompt.
                    if (DrillBlip == null)
                    {
                        DrillBlip = World.CreateBlip(new Vector3(-2952.47f, 484.8182f, 15.907f));
                    }
                    if (DrillBlip != null)
                    {
                        DrillBlip.Sprite = BlipSprite.Standard;
                        DrillBlip.Color = BlipColor.Green;
                        DrillBlip.Name = "Drill";
                        GTA.UI.Screen.ShowSubtitle("Go to the ~g~safety deposit box.", 2500);
                    }
                    if (Game.Player.Character.Position.DistanceTo(new Vector3(-2952.47f, 484.8182f, 15.907f)) < 2f)
                    {
                        DRILL_NEAR();
                        MissionProgress = MissionCase.Drill;
                    }
                    break;
                case MissionCase.Drill:
                    GTA.UI.Screen.ShowSubtitle("Go to the ~g~safety deposit box.", 2500);
                    // The Context prompt appears only within 2 m of the blip. Pressing it removes
                    // the blip and starts the drill sequence owned by FleecaDrill.
                    if (Game.Player.Character.Position.DistanceTo(DrillBlip.Position) < 2f)
                    {
                        GTA.UI.Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to start drilling");
                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            if (DrillBlip != null)
                            {
                                DrillBlip.Delete();
                                DrillBlip = null;
                            }
                            FleecaDrill.START_DRILL();
                            MissionProgress = MissionCase.IsDrill;
                        }
                    }
                    break;
                case MissionCase.IsDrill:
                    GTA.UI.Screen.ShowSubtitle("Drill the ~g~safety deposit box.", 2500);
                    // Waits for FleecaDrill to reach Index 6. The take then grows by 550000, the
                    // wanted level is set to 4, and the Kuruma is released from its halt.
                    if (FleecaDrill.Index == 6)
                    {
                        Bar.take += 550000;
                        FleecaFin.voicecheck = 0;
                        LEV_BANK();
                        Game.Player.WantedLevel = 4;
                        Kuruma.StopBringingToHalt();
                        MissionProgress = MissionCase.Up;
                    }
                    break;
                case MissionCase.Up:
                    // The pickup blip is created once. Its visibility and route follow whether the
                    // player is in the Kuruma, in the same way as the bank stage.
                    if (UpBlip == null)
                    {
                        UpBlip = World.CreateBlip(new Vector3(-2680.03f, 2464.771f, 27f));
                    }
                    if (UpBlip != null)
                    {
                        UpBlip.Sprite = BlipSprite.Standard;
                        UpBlip.Color = (BlipColor)66;
                        UpBlip.Name = "Cargobob";
                        FAIL_CONTROLLER();
                    }
                    if (Game.Player.Character.IsInVehicle(Kuruma))
                    {
                        if (KurumaBlip.Alpha != 0)
                        {
                            KurumaBlip.Alpha = 0;
                        }
                        if (UpBlip.Alpha != 255)
                        {
                            UpBlip.Alpha = 255;
                        }
                        if (!UpBlip.ShowRoute)
                        {
                            UpBlip.ShowRoute = true;
                        }
                        // Beyond 700 m the subtitle shows and the drive-off line plays once.
                        // Within 600 m the stage ends. Between 600 and 700 m neither block runs:
                        // at 650 m no subtitle is shown and the stage waits.
                        if (Game.Player.Character.Position.DistanceTo(new Vector3(-2680.03f, 2464.771f, 23f)) > 700f)
                        {
                            if (voicecheck==0)
                            {
                                BACK_CAR();
                                voicecheck = 1;
                            }
                            if (UpBlip.Alpha != 255)
                            {
                                UpBlip.Alpha = 255;
                            }
                            if (!UpBlip.ShowRoute)
                            {
                                UpBlip.ShowRoute = true;
                            }
                            GTA.UI.Screen.ShowSubtitle("Go to the ~y~pick up point.", 2500);
                        }
                        // Deleting UpBlip here is safe for the rest of this tick, because the
                        // on-foot block below runs only when the player is out of the car, which
                        // this branch has just ruled out.
                        if (Game.Player.Character.Position.DistanceTo(new Vector3(-2680.03f, 2464.771f, 23f)) < 600f)
                        {
                            if (UpBlip != null)
                            {
                                UpBlip.Delete();
                                UpBlip = null;
                            }
                            ED_WAIT();
                            MissionProgress = MissionCase.Near;
                        }
                    }
                    if (!Game.Player.Character.IsInVehicle(Kuruma))
                    {
                        if (KurumaBlip.Alpha != 255)
                        {
                            KurumaBlip.Alpha = 255;
                        }
                        if (UpBlip.Alpha != 0)
                        {
                            UpBlip.Alpha = 0;
                        }
                        if (UpBlip.ShowRoute)
                        {
                            UpBlip.ShowRoute = false;
                        }
                        GTA.UI.Screen.ShowSubtitle("Get in the ~d~Kuruma.", 2500);
                    }
                    break;
                case MissionCase.Near:
                    GTA.UI.Screen.ShowSubtitle("Drive under the ~d~Cargobob.", 2500);
                    // The pilot is spawned 35 m up at the pickup point. The helicopter is made
                    // frozen and invincible, with its hook dropped. On the tick it is created the
                    // else-branch is skipped, so seating and the blip start on the next tick.
                    if (pilot == null)
                    {
                        pilot = World.CreatePed((GTA.PedHash)712602007, new Vector3(-2680.03f, 2464.771f, 35f), -5f);
                    }
                    if (bParam0 == null)
                    {
                        bParam0 = World.CreateVehicle(LosSantosHeists.RequestModel(unchecked((GTA.VehicleHash)(-50547061))), new Vector3(-2695.24f, 2381.744f, 25.6f), 350f);
                        bParam0.IsPositionFrozen = true;
                        bParam0.IsInvincible = true;
                        bParam0.DropCargobobHook((GTA.CargobobHook)1);
                        GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-7321070337983368037L)), bParam0, false);
                        GTA.Native.Function.Call((Hash)7392547528560016687L, bParam0, 0f);
                        GTA.Native.Function.Call(unchecked((Hash)(-1332354143888499798L)), bParam0, 1f);
                    }
                    else if (pilot != null & bParam0 != null)
                    {
                        if (bParam0 != null & CargobobBlip == null)
                        {
                            bParam0.IsInvincible = true;
                            CargobobBlip = bParam0.AddBlip();
                            CargobobBlip.Sprite = (BlipSprite)422;
                            CargobobBlip.Color = (BlipColor)54;
                            CargobobBlip.Name = "Eddie";
                        }
                        if (bParam0 != null)
                        {
                            FAIL_CONTROLLER();
                            // The pilot is seated and given the native task toward the fixed
                            // destination only while not already in the helicopter. AlwaysKeepTask
                            // stops the task from being replaced by the pilot's own reactions.
                            if (pilot != null & !pilot.IsInVehicle(bParam0))
                            {
                                pilot.SetIntoVehicle(bParam0, GTA.VehicleSeat.Driver);
                                GTA.Native.Function.Call(unchecked((Hash)(-2679595729665474892L)), pilot, bParam0, 0, 0, -2597.904f, 3002.862f, 30.42033f, 4, 6f, 0f, 6.147468, 1.0, -1.0, 5.0, 4096);
                                pilot.AlwaysKeepTask = true;
                            }
                            // The helicopter unfreezes and gets the same task again when the
                            // Kuruma comes within 100 m. From then on FAIL_CONTROLLER's 200 m
                            // check applies.
                            if (Kuruma.Position.DistanceTo(bParam0.Position) < 100f & bParam0.IsPositionFrozen == true)
                            {
                                GTA.Native.Function.Call(unchecked((Hash)(-2679595729665474892L)), pilot, bParam0, 0, 0, -2597.904f, 3002.862f, 30.42033f, 4, 6f, 0f, 6.147468, 1.0, -1.0, 5.0, 4096);
                                bParam0.IsPositionFrozen = false;
                            }
                            // Subtracting (0, 0, -7) adds 7 to Z, so the test point is 7 m above
                            // the helicopter. With the helicopter at Z 25.6 that point is at Z
                            // 32.6, and the Kuruma must be within 25 m of it for the three attach
                            // natives to run.
                            if (Kuruma.Position.DistanceTo(bParam0.Position-new Vector3(0f,0f,-7f)) < 25f)
                            {
                                GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-7321070337983368037L)), bParam0, true);
                                GTA.Native.Function.Call((GTA.Native.Hash)6277995032391883046L, bParam0, true);
                                GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-6783121480122523618L)), bParam0, Kuruma, -1, 0f, 0f, 0f);
                            }
                            // Once this native returns true for the helicopter and the Kuruma, the
                            // closing line plays through the same pattern as the voice helpers,
                            // but without GET_VO_PED or the guard. HUD and radar are hidden, the
                            // blip is removed, and after a 3 s wait the cutscene is loaded.
                            if (bParam0 != null && GTA.Native.Function.Call<bool>(unchecked((GTA.Native.Hash)(-3170172457692585511L)), bParam0, Kuruma))
                            {
                                GTA.Native.Function.Call(unchecked((Hash)(-2909907021010215238L)));
                                GTA.Native.Function.Call(unchecked((Hash)(-3258044219416465834L)));
                                GTA.Native.Function.Call(unchecked((Hash)(-7648813402676439321L)), 0, voped, "eddie");
                                GTA.Native.Function.Call(unchecked((Hash)(-4183960378631702970L)), 0, "tufin_auaa", "eddie", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
                                GTA.Native.Function.Call((Hash)2679183906295232117L, 0, 0);
                                LosSantosHeists.HudandRadar(false, false);
                                GTA.Native.Function.Call((GTA.Native.Hash)8101227722246563600L, "GTA_ONLINE_STOP_SCORE");
                                if (CargobobBlip != null)
                                {
                                    CargobobBlip.Delete();
                                    CargobobBlip = null;
                                }
                                Script.Wait(3000);
                                Cutscenes.LoadCutscene("mph_tut_ext");
                                Cutscenes.CurrentCutsene = "mph_tut_ext";
                                // The hidden MP_2 ped, the Kuruma and the helicopter are
                                // registered under their cutscene handles before StartCutscene.
                                // The hook is retracted first so the Kuruma is not held by it
                                // during the scene.
                                MP_2 = World.CreatePed(LosSantosHeists.RequestModel((GTA.PedHash)1885233650), Game.Player.Character.Position);
                                MP_2.IsVisible = false;
                                MP_2.BlockPermanentEvents = true;
                                Cutscenes.REGISTER_ENTITY_FOR_CUTSCENE(MP_2, "MP_2");
                                Cutscenes.REGISTER_ENTITY_FOR_CUTSCENE(Kuruma, "MPH_Car");
                                Cutscenes.REGISTER_ENTITY_FOR_CUTSCENE(bParam0, "MPH_Heli");
                                bParam0.RetractCargobobHook();
                                Cutscenes.StartCutscene();
                                MissionProgress = MissionCase.Cut;
                            }
                        }
                    }
                    break;
                // Cut, Cut2, Cut3 and Pass each disable all controls and poll one int native
                // against rising thresholds: above 0, above 6000, above 17000, then within 1000 of
                // a second native's value. Each threshold is checked once per stage, so the stages
                // advance in order.
                case MissionCase.Cut:
                    Game.DisableAllControlsThisFrame();
                    if (GTA.Native.Function.Call<int>(unchecked((GTA.Native.Hash)(-1862873226061817159L))) > 0)
                    {
                        MissionProgress = MissionCase.Cut2;
                    }
                    break;
                case MissionCase.Cut2:
                    Game.DisableAllControlsThisFrame();
                    if (GTA.Native.Function.Call<int>(unchecked((GTA.Native.Hash)(-1862873226061817159L))) > 6000)
                    {
                        // Past 6000 the screen fades out over 800 ms. The entity handle returned
                        // by a native is then moved to 718, -979.1, 23 with heading 355.1782, and
                        // further natives are applied to it before Cut3.
                        GTA.UI.Screen.FadeOut(800);
                        GTA.Native.Function.Call((GTA.Native.Hash)8177647310938554076L, false);
                        GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-6150985209841770344L)), GTA.Native.Function.Call<int>(unchecked((GTA.Native.Hash)(-2879672645410256730L))));
                        // Each branch makes the same two calls with the same position and heading,
                        // so the value of bLocal_3270 does not change the outcome.
                        switch (bLocal_3270)
                        {
                            case 0:
                                GTA.Native.Function.Call((GTA.Native.Hash)469568048723526251L, GTA.Native.Function.Call<int>(unchecked((GTA.Native.Hash)(-2879672645410256730L))), 718f, -979.1f, 23f, true, false, false, true);
                                GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-8204097637153335282L)), GTA.Native.Function.Call<int>(unchecked((GTA.Native.Hash)(-2879672645410256730L))), 355.1782f);
                                break;
                            case 1:
                                GTA.Native.Function.Call((GTA.Native.Hash)469568048723526251L, GTA.Native.Function.Call<int>(unchecked((GTA.Native.Hash)(-2879672645410256730L))), 718f, -979.1f, 23f, true, false, false, true);
                                GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-8204097637153335282L)), GTA.Native.Function.Call<int>(unchecked((GTA.Native.Hash)(-2879672645410256730L))), 355.1782f);
                                break;
                            default:
                                GTA.Native.Function.Call((GTA.Native.Hash)469568048723526251L, GTA.Native.Function.Call<int>(unchecked((GTA.Native.Hash)(-2879672645410256730L))), 718f, -979.1f, 23f, true, false, false, true);
                                GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-8204097637153335282L)), GTA.Native.Function.Call<int>(unchecked((GTA.Native.Hash)(-2879672645410256730L))), 355.1782f);
                                break;
                        }
                        GTA.Native.Function.Call((GTA.Native.Hash)4795391166277829702L, GTA.Native.Function.Call<int>(unchecked((GTA.Native.Hash)(-2879672645410256730L))), true);
                        GTA.Native.Function.Call((GTA.Native.Hash)2452284214444829210L, GTA.Native.Function.Call<int>(unchecked((GTA.Native.Hash)(-2879672645410256730L))), false, false);
                        MissionProgress = MissionCase.Cut3;
                    }
                    break;
                case MissionCase.Cut3:
                    Game.DisableAllControlsThisFrame();
                    // Past 17000 the wanted level is cleared and the screen fades back in over
                    // 1000 ms.
                    if (GTA.Native.Function.Call<int>(unchecked((GTA.Native.Hash)(-1862873226061817159L))) > 17000)
                    {
                        Game.Player.WantedLevel = 0;
                        GTA.UI.Screen.FadeIn(1000);
                        MissionProgress = MissionCase.Pass;
                    }
                    break;
                case MissionCase.Pass:
                    Game.DisableAllControlsThisFrame();
                    Game.Player.Character.IsVisible = true;
                    // The passed screen flag is raised once the first native's value comes within
                    // 1000 of the second's. Example: with 30000 from the second, this fires after
                    // the first passes 29000.
                    if (GTA.Native.Function.Call<int>(unchecked((GTA.Native.Hash)(-1862873226061817159L))) > GTA.Native.Function.Call<int>(unchecked((GTA.Native.Hash)(-1273479337795616556L))) - 1000)
                    {
                        TalmeraScaleforms.missionpassedscreen = 1;
                        MissionProgress = MissionCase.Pass2;
                    }
                    break;
                case MissionCase.Pass2:
                    Game.DisableAllControlsThisFrame();
                    // The passed screen is fed every tick until scaleformshowing turns false. Only
                    // then does CleanUp run and the payout, RP and settings reset happen, once
                    // each.
                    TalmeraScaleforms.missionpassedscale("HUD_COLOUR_HSHARD", "The Fleeca Job", 550000, 15000, 15, "PASSED", true, 8, 0, 0, 550000);
                    if (TalmeraScaleforms.scaleformshowing == false)
                    {
                        // The payout depends on the elite timer started at mission start. Example:
                        // 7 minutes 59 seconds gives EliteMin 7 and 650000, and 8 minutes 0
                        // seconds gives 550000. Both branches give 15000 RP, reset the two FLEECA
                        // settings, write CURRENT 69 and save.
                        if (TalmeraScaleforms.EliteMin < 8)
                        {
                            this.CleanUp();
                            LosSantosHeists.ON_MISSION = false;
                            LanviTec.Heists.MPCash.ADD_BANK(650000);
                            LosSantosHeists.ADD_RP(15000);
                            LosSantosHeists.scriptSettings.SetValue<bool>("FLEECA", "SCOPEOUT", false);
                            LosSantosHeists.scriptSettings.SetValue<bool>("FLEECA", "KURUMA", false);
                            LosSantosHeists.FleecaScopeOut = LosSantosHeists.FleecaKuruma = false;
                            LosSantosHeists.scriptSettings.SetValue<int>("HEIST", "CURRENT", 69);
                            LosSantosHeists.scriptSettings.Save();
                            MissionProgress = MissionCase.NotOnFleecaFin;
                        }
                        else
                        {
                            this.CleanUp();
                            LosSantosHeists.ON_MISSION = false;
                            LanviTec.Heists.MPCash.ADD_BANK(550000);
                            LosSantosHeists.ADD_RP(15000);
                            LosSantosHeists.scriptSettings.SetValue<bool>("FLEECA", "SCOPEOUT", false);
                            LosSantosHeists.scriptSettings.SetValue<bool>("FLEECA", "KURUMA", false);
                            LosSantosHeists.FleecaScopeOut = LosSantosHeists.FleecaKuruma = false;
                            LosSantosHeists.scriptSettings.SetValue<int>("HEIST", "CURRENT", 69);
                            LosSantosHeists.scriptSettings.Save();
                            MissionProgress = MissionCase.NotOnFleecaFin;
                        }
                    }
                    break;
                case MissionCase.HeistFailed:
                    // Each reason shows its own failed screen every tick until it closes. Reason 0
                    // then pays 200 with 100 RP and reason 1 pays 2000 with 1000 RP, and both run
                    // CleanUp and return to idle.
                    if (FailReason == 0)
                    {
                        TalmeraScaleforms.missionfailedscale("The Fleeca Job", 200, 100, 0, "The Kuruma was destroyed");
                        if (TalmeraScaleforms.scaleformshowing == false)
                        {
                            LosSantosHeists.ON_MISSION = false;
                            LanviTec.Heists.MPCash.ADD_BANK(200);
                            LosSantosHeists.ADD_RP(100);
                            this.CleanUp();
                            MissionProgress = MissionCase.NotOnFleecaFin;
                        }
                    }
                    if (FailReason == 1)
                    {
                        TalmeraScaleforms.missionfailedscale("The Fleeca Job", 2000, 1000, 0, "You did not reach the Cargobob in time");
                        if (TalmeraScaleforms.scaleformshowing == false)
                        {
                            LosSantosHeists.ON_MISSION = false;
                            LanviTec.Heists.MPCash.ADD_BANK(2000);
                            LosSantosHeists.ADD_RP(1000);
                            this.CleanUp();
                            MissionProgress = MissionCase.NotOnFleecaFin;
                        }
                    }
                    break;
            }
        }
    }
}
