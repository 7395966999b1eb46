/*
 * Runs on-foot looting of heist loot stacks. While the static gate indexint is 0, OnTick searches
 * 1.5 m around the player each tick for cash, weed, coke and gold stack props and passes each
 * match to a per-loot handler. Each handler is a state machine that moves one step per call and
 * keeps its step in its own int field, but the handlers share scene handles, the bag and hand
 * props, the grab speed and the orbit camera. A grab walks the player to the clip's start pose,
 * plays enter, grab and exit synchronized scenes, lets clicks speed up or pause the grab, credits
 * LosSantosHeists.Bar.take through AddCash at set animation phases, then deletes the stack and
 * puts the worn bag back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using static GTA.UI.Notification;
using System.Threading.Tasks;
using NAudio.Wave;
using LosSantosHeists;

namespace OnTheGoLooting
{
    /// <summary>
    /// Deriving from Script lets ScriptHookVDotNet create and run this class, so all work happens
    /// in its tick and abort handlers. The instance fields hold at most one grab per loot kind at a
    /// time. The static fields and methods can be reached by other code in the program.
    /// </summary>
    internal class allgrabs : Script
    {
        /// <summary>
        /// Outer gate in OnTick. It starts true and nothing in this class changes it, so in
        /// practice indexint alone decides whether scanning runs.
        /// </summary>
        Boolean indexbool = true;
        /// <summary>
        /// Public static mode switch read by OnTick. -10 is the starting do-nothing value and only
        /// 0 runs the prop scan. Any other value also leaves OnTick idle, because the switch has no
        /// other cases.
        /// </summary>
        public static int indexint = -10;
        /// <summary>
        /// These four hold the latest stack of each model found by the OnTick scan. Each is
        /// overwritten on every match and passed straight to a handler, so they carry nothing from
        /// one tick to the next.
        /// </summary>
        private Prop cashprop;
        private Prop weedprop;
        private Prop cokeprop;
        private Prop goldprop;
        /// <summary>
        /// The stack that cashgrab has committed to. It is set when the player presses Context,
        /// compared by handle in cashgrab's guard, and cleared to null in cashgrab's cleanup step
        /// so another stack can be grabbed.
        /// </summary>
        private Prop grabProp;
        /// <summary>
        /// Animated bag prop created at the start of a grab and deleted in the cleanup step. While
        /// it exists, DelDuffel has taken the bag component off the ped, so only one bag shows
        /// during the grab.
        /// </summary>
        private Prop grabBag;
        /// <summary>
        /// Hidden hand prop. It is created at grab start and attached to a ped bone when the grab
        /// clip begins. Every cleanup step and the abort handler delete it, so it does not stay in
        /// the world after the script stops.
        /// </summary>
        private Prop handCashProp;
        /// <summary>
        /// grabScene drives the ped and the bag. extra is a second scene at the same origin: it
        /// carries the loot prop's clip in the cash and gold grab steps and the ped's exit clip at
        /// the end. Both get fresh handles whenever a new stage starts, so any handle saved from an
        /// earlier stage is stale.
        /// </summary>
        private int grabScene;
        private int extra;
        /// <summary>
        /// Scene that plays the idle loop during a pause. It is kept apart so grabScene and extra
        /// keep their place.
        /// </summary>
        private int idlescene;
        /// <summary>
        /// Phase of grabScene, recorded on every grab tick and read again when a pause begins. The
        /// resume step restores it onto both new scenes. setanimphaseagain2 stores extra's phase
        /// next to it.
        /// </summary>
        private float setanimphaseagain;
        private float setanimphaseagain2;
        /// <summary>
        /// The two spline-type cameras built in weedgrab's camera step. Both are aimed at the
        /// stack, and the step blends between them.
        /// </summary>
        private Camera animcam4test;
        private Camera animcam3test;
        /// <summary>
        /// Orbit angle in degrees for OnTickRotateChange. It moves 0.5 per tick while an orbit
        /// control is held.
        /// </summary>
        public static float _orbitAngle;
        /// <summary>
        /// Scripted camera created at the start of a cash or gold grab. Once it is rendering,
        /// CamRotate moves it through World.RenderingCamera.
        /// </summary>
        private Camera CutsceneCam;
        /// <summary>
        /// TimerBar and TimerBarInt are raised when a cash, weed or coke grab clip starts, and
        /// TimerBar is lowered when the exit begins. TimerBar2 and TimerBarInt2 do the same for
        /// gold. Both ints are set to 10 when raised.
        /// </summary>
        private bool TimerBar = false;
        private bool TimerBar2 = false;
        private bool LeSecondBool2 = false;
        private bool LeSecondBool = false;
        private int LeSecondInt = 0;
        private int LeSecondInt2 = 0;
        private int TimerBarInt = 0;
        private int TimerBarInt2 = 0;
        /// <summary>
        /// Step counter for AddCash, from 0 to 10. It names the next phase threshold to pass and
        /// wraps to 0 after the last one. The cash and gold paths share it.
        /// </summary>
        private int addtake = 0;
        /// <summary>
        /// Step of each loot handler's state machine. 0 means idle and waiting for a prompt press.
        /// Each handler puts its own field back to 0 after cleanup; cashint passes through 60
        /// first.
        /// </summary>
        private int weedint = 0;
        private int cokeint = 0;
        private int goldint = 0;
        private int cashint = 0;
        /// <summary>
        /// Game time in milliseconds after which letting go of the grab button lowers the speed one
        /// step. Each click moves it 400 ms ahead, and resuming from a pause moves it 800 ms ahead.
        /// </summary>
        private int gametimer = 0;
        /// <summary>
        /// Synchronized scene rate for the grab clip. It is kept between 0.5 and 1.2 in steps of
        /// 0.1. cashgrab sets it to 0.5 when its grab clip starts, every cleanup step sets it back
        /// to 0.5, and the resume steps set it to 0.7 or 0.6.
        /// </summary>
        private float cashspeed = 0.5f;
        /// <summary>
        /// Read once when the script is built. Only the calls to the 0x8EEDA153AD141BA4 native use
        /// this stored ped; everything else reads Game.Player.Character each time.
        /// </summary>
        private Ped player = Game.Player.Character;
        /// <summary>
        /// Chooses what AddCash credits per step: Cash adds 13500 and Gold adds 19000. Weed and
        /// Coke match neither branch, so they move the step counter on without adding to the take.
        /// </summary>
        public enum LootType
        {
            Cash,
            Gold,
            Weed,
            Coke
        }
        /// <summary>
        /// Subscribes the per-tick handler and the abort handler. The game then calls OnTick every
        /// frame, and Aborted fires when the script is stopped or reloaded.
        /// </summary>
        public allgrabs()
        {
            Tick += OnTick;
            Aborted += Allgrabs_Aborted;
        }

        /// <summary>
        /// Only the hand prop is removed here. The null check is needed because the prop exists
        /// only after a grab has started.
        /// </summary>
        private void Allgrabs_Aborted(object sender, EventArgs e)
        {
            if (handCashProp != null) {
                handCashProp.Delete();
            }
        }
        /// <summary>
        /// Credits one chunk of loot each time grabScene's phase passes the next of eleven
        /// thresholds: 0.1, 0.18, 0.2, 0.29, 0.409, 0.522, 0.615, 0.761, 0.797, 0.931 and 0.988. It
        /// moves at most one step per call, so it must be called every tick of the grab. If the
        /// phase jumps past several thresholds at once, the extra steps are credited on the
        /// following ticks. A full cash grab adds 11 × 13500 = 148500 and a full gold grab adds 11
        /// × 19000 = 209000.
        /// </summary>
        public void AddCash(LootType lootver = LootType.Cash) {
            // The cases differ only in their threshold and their next step. The loot type is
            // checked inside each case, so one counter serves both payouts.
            switch (addtake)
            {
                case 0:
                    if (LosSantosHeists.Anims.GET_SYNCHRONIZED_SCENE_PHASE(grabScene) > 0.1f)
                        {
                        if (lootver == LootType.Cash)
                        {
                            LosSantosHeists.Bar.take += 13500;
                        }
                        if (lootver == LootType.Gold)
                        {
                            LosSantosHeists.Bar.take += 19000;
                        }
                        addtake = 1;
                        }
                    break;
                case 1:
                    if (LosSantosHeists.Anims.GET_SYNCHRONIZED_SCENE_PHASE(grabScene) > 0.18f)
                    {
                        if (lootver == LootType.Cash)
                        {
                            LosSantosHeists.Bar.take += 13500;
                        }
                        if (lootver == LootType.Gold)
                        {
                            LosSantosHeists.Bar.take += 19000;
                        }
                        addtake = 2;
                    }
                    break;
                case 2:
                    if (LosSantosHeists.Anims.GET_SYNCHRONIZED_SCENE_PHASE(grabScene) > 0.2f)
                    {
                        if (lootver == LootType.Cash)
                        {
                            LosSantosHeists.Bar.take += 13500;
                        }
                        if (lootver == LootType.Gold)
                        {
                            LosSantosHeists.Bar.take += 19000;
                        }
                        addtake = 3;
                    }
                    break;
                case 3:
                    if (LosSantosHeists.Anims.GET_SYNCHRONIZED_SCENE_PHASE(grabScene) > 0.29f)
                    {
                        if (lootver == LootType.Cash)
                        {
                            LosSantosHeists.Bar.take += 13500;
                        }
                        if (lootver == LootType.Gold)
                        {
                            LosSantosHeists.Bar.take += 19000;
                        }
                        addtake = 4;
                    }
                    break;
                case 4:
                    if (LosSantosHeists.Anims.GET_SYNCHRONIZED_SCENE_PHASE(grabScene) > 0.409f)
                    {
                        if (lootver == LootType.Cash)
                        {
                            LosSantosHeists.Bar.take += 13500;
                        }
                        if (lootver == LootType.Gold)
                        {
                            LosSantosHeists.Bar.take += 19000;
                        }
                        addtake = 5;
                    }
                    break;
                case 5:
                    if (LosSantosHeists.Anims.GET_SYNCHRONIZED_SCENE_PHASE(grabScene) > 0.522f)
                    {
                        if (lootver == LootType.Cash)
                        {
                            LosSantosHeists.Bar.take += 13500;
                        }
                        if (lootver == LootType.Gold)
                        {
                            LosSantosHeists.Bar.take += 19000;
                        }
                        addtake = 6;
                    }
                    break;
                case 6:
                    if (LosSantosHeists.Anims.GET_SYNCHRONIZED_SCENE_PHASE(grabScene) > 0.615f)
                    {
                        if (lootver == LootType.Cash)
                        {
                            LosSantosHeists.Bar.take += 13500;
                        }
                        if (lootver == LootType.Gold)
                        {
                            LosSantosHeists.Bar.take += 19000;
                        }
                        addtake = 7;
                    }
                    break;
                case 7:
                    if (LosSantosHeists.Anims.GET_SYNCHRONIZED_SCENE_PHASE(grabScene) > 0.761f)
                    {
                        if (lootver == LootType.Cash)
                        {
                            LosSantosHeists.Bar.take += 13500;
                        }
                        if (lootver == LootType.Gold)
                        {
                            LosSantosHeists.Bar.take += 19000;
                        }
                        addtake = 8;
                    }
                    break;
                case 8:
                    if (LosSantosHeists.Anims.GET_SYNCHRONIZED_SCENE_PHASE(grabScene) > 0.797f)
                    {
                        if (lootver == LootType.Cash)
                        {
                            LosSantosHeists.Bar.take += 13500;
                        }
                        if (lootver == LootType.Gold)
                        {
                            LosSantosHeists.Bar.take += 19000;
                        }
                        addtake = 9;
                    }
                    break;
                case 9:
                    if (LosSantosHeists.Anims.GET_SYNCHRONIZED_SCENE_PHASE(grabScene) > 0.931f)
                    {
                        if (lootver == LootType.Cash)
                        {
                            LosSantosHeists.Bar.take += 13500;
                        }
                        if (lootver == LootType.Gold)
                        {
                            LosSantosHeists.Bar.take += 19000;
                        }
                        addtake = 10;
                    }
                    break;
                case 10:
                    if (LosSantosHeists.Anims.GET_SYNCHRONIZED_SCENE_PHASE(grabScene) > 0.988f)
                    {
                        if (lootver == LootType.Cash)
                            {
                            LosSantosHeists.Bar.take += 13500;
                            }
                        if (lootver == LootType.Gold)
                        {
                            LosSantosHeists.Bar.take += 19000;
                        }
                        // Wrapping to 0 leaves the counter ready for the next grab, which starts
                        // again at the 0.1 threshold.
                        addtake = 0;
                    }
                    break;

            }
        }
        /// <summary>
        /// Runs every frame. Each model has its own radius query around the player, and the Model
        /// comparison inside each loop repeats the filter the query already applied. All four
        /// queries run in the same tick, so a player standing by several stacks reaches several
        /// handlers; cashgrab's handle guard keeps a running cash grab tied to its own stack.
        /// </summary>
        void OnTick(object sender, EventArgs e)
        {
            
            if (indexbool) {
                switch (indexint){
                    // Initial value: the script stays idle until indexint is set to 0.
                    case -10:
                        
                        break;
                    case 0:
                        // A handler only moves forward while its stack is within 1.5 m of the
                        // player. If the player ends up farther away during a grab, that state
                        // machine stops where it is until the stack is back in range.
                        Prop[] nearbyByModel1 = World.GetNearbyProps(new Vector3(Game.Player.Character.Position.X, Game.Player.Character.Position.Y, Game.Player.Character.Position.Z), 1.5f, new Model("h4_prop_h4_cash_stack_01a"));
                        if (nearbyByModel1.Length > 0)
                        {
                            for (int i = 0; i < nearbyByModel1.Length; i++)
                            {
                                if (nearbyByModel1[i].Model == new Model("h4_prop_h4_cash_stack_01a"))
                                {
                                    cashprop = nearbyByModel1[i];
                                    string type = "~g~cash";
                                    cashgrab(cashprop, type);
                                }
                            }
                        }
                        // Weed stacks go to cashgrab, not weedgrab. They therefore share cashint,
                        // the cash animation dictionary and the cash amount that cashgrab credits
                        // through AddCash.
                        Prop[] nearbyByModel2 = World.GetNearbyProps(new Vector3(Game.Player.Character.Position.X, Game.Player.Character.Position.Y, Game.Player.Character.Position.Z), 1.5f, new Model("h4_prop_h4_weed_stack_01a"));
                        if (nearbyByModel2.Length > 0)
                        {
                            for (int i = 0; i < nearbyByModel2.Length; i++)
                            {
                                if (nearbyByModel2[i].Model == new Model("h4_prop_h4_weed_stack_01a"))
                                {
                                    weedprop = nearbyByModel2[i];
                                    string type2 = "~g~weed";
                                    cashgrab(weedprop, type2);
                                }
                            }
                        }
                        // Coke stacks are routed the same way as weed: through cashgrab and its
                        // single shared step field.
                        Prop[] nearbyByModel3 = World.GetNearbyProps(new Vector3(Game.Player.Character.Position.X, Game.Player.Character.Position.Y, Game.Player.Character.Position.Z), 1.5f, new Model("h4_prop_h4_coke_stack_01a"));
                        if (nearbyByModel3.Length > 0)
                        {
                            for (int i = 0; i < nearbyByModel3.Length; i++)
                            {
                                if (nearbyByModel3[i].Model == new Model("h4_prop_h4_coke_stack_01a"))
                                {
                                    cokeprop = nearbyByModel3[i];
                                    // This label has no colour token, unlike the others, so the
                                    // prompt shows it in the default help text colour.
                                    string type3 = "cocaine";
                                    cashgrab(cokeprop, type3);
                                }
                            }
                        }
                        // Gold has its own handler and step field, goldint. It still uses the same
                        // scene handles, bag, hand prop, speed and camera fields as the cash path.
                        Prop[] nearbyByModel4 = World.GetNearbyProps(new Vector3(Game.Player.Character.Position.X, Game.Player.Character.Position.Y, Game.Player.Character.Position.Z), 1.5f, new Model("h4_prop_h4_gold_stack_01a"));
                        if (nearbyByModel4.Length > 0)
                        {
                            for (int i = 0; i < nearbyByModel4.Length; i++)
                            {
                                if (nearbyByModel4[i].Model == new Model("h4_prop_h4_gold_stack_01a"))
                                {
                                    goldprop = nearbyByModel4[i];
                                    string type4 = "~y~gold";
                                    goldgrab(goldprop, type4);
                                }
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Shows a help box for the current frame only, so callers repeat the call every tick the
        /// prompt should stay up. The text is passed as one literal-string component, and tokens
        /// inside it such as ~INPUT_CONTEXT~ or ~g~ are drawn by the game's text formatter.
        /// </summary>
        public static void DisplayHelpTextThisFrame(string text)
        {
            Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_HELP, "STRING");
            Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);
            Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_HELP, 0, 0, 1, -1);
        }
        /// <summary>
        /// Puts the worn bag back on the ped after a grab by setting a component drawable. The
        /// three story characters use slot 9, drawable 1; the two freemode models use slot 5,
        /// drawable 45. Any other model is left as it is.
        /// </summary>
        void AddDuffel()
        {
            if (Game.Player.Character.Model == PedHash.Franklin)
            {
                var player = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player, 9, 1, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.Michael)
            {
                var player = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player, 9, 1, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.Trevor)
            {
                var player = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player, 9, 1, 0, 2);
            }
            // Freemode models keep the bag in a different component slot from the story
            // characters, so these two branches use slot 5.
            if (Game.Player.Character.Model == PedHash.FreemodeMale01)
            {
                var player = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player, 5, 45, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.FreemodeFemale01)
            {
                var player = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player, 5, 45, 0, 2);
            }
        }
        /// <summary>
        /// Undoes AddDuffel by setting the same slot to drawable 0, so the animated bag prop can
        /// stand in for the worn bag during the grab. The model checks match AddDuffel one for one,
        /// so the two methods have to be changed together.
        /// </summary>
        void DelDuffel()
        {
            if (Game.Player.Character.Model == PedHash.Franklin)
            {
                var player = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player, 9, 0, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.Michael)
            {
                var player = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player, 9, 0, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.Trevor)
            {
                var player = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player, 9, 0, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.FreemodeMale01)
            {
                var player = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player, 5, 0, 0, 2);
            }
            if (Game.Player.Character.Model == PedHash.FreemodeFemale01)
            {
                var player = Game.Player.Character;
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, player, 5, 0, 0, 2);
            }
        }
        /// <summary>
        /// This method runs the cash grab as a state machine and is called on every tick while a
        /// cash stack is within range. The state is kept in cashint: 0 prompt, 10 enter, 30 wait
        /// for enter then start the grab, 31 active grab, 32/33/34 pause and resume, 40 exit, 50
        /// cleanup, 60 camera release. The state is shared by every prop passed in, so once a grab
        /// starts, only the grabbed prop drives it until it is deleted.
        /// </summary>
        public void cashgrab(Prop stack, string type) 
        {
                // Handles are compared because OnTick builds new Prop wrappers on every query. The
                // grabbed stack therefore arrives as a different object each tick even though it
                // is the same game entity.
                if (cashint != 0 && grabProp != null && stack.Handle != grabProp.Handle) return;
                switch (cashint) {
                    case 0:
                        Vector3 player2 = Game.Player.Character.Position;
                        // The prompt appears only within 1 m of the stack, half a metre inside
                        // OnTick's 1.5 m search. The dictionary is requested on every tick the
                        // prompt shows, so it is loaded before the scene needs it.
                        if (player2.DistanceTo(new Vector3(stack.Position.X, stack.Position.Y, stack.Position.Z)) < 1)
                        {
                            Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                            DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to take the " + type);
                            if (Game.IsControlJustPressed(GTA.Control.Context))
                            {
                                grabProp = stack;
                                // Called with true here and with false in the cleanup step, so the
                                // two calls bracket the whole grab.
                                Function.Call((Hash)0x8EEDA153AD141BA4, player, true);
                                // The start pose is the enter clip's initial offset from the
                                // stack's position and rotation, so the ped arrives where the
                                // synchronized scene expects it. ToHeading turns the returned
                                // rotation into the heading that SlideTo takes.
                                Vector3 animscene = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@heist@ig1_table_grab@cash@male@", "enter", stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 0f, 2);
                                Vector3 animrot = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@heist@ig1_table_grab@cash@male@", "enter", stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 0f, 2);
                                Game.Player.Character.Task.SlideTo(animscene, animrot.ToHeading());
                                // Script.Wait blocks this script for 2 seconds while the slide
                                // plays. OnTick does not run during that time, so no other stack
                                // is scanned and no prompt is drawn.
                                Script.Wait(2000);
                                DelDuffel();
                                Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                                // Each model gets a 10 second request and is then polled every 50
                                // ms until it is loaded. A model that is not valid or not in the
                                // game archives is simply not created.
                                Model bagProp = new Model("h4_p_h4_m_bag_var22_arm_s");
                                bagProp.Request(10000);
                                if (bagProp.IsValid && bagProp.IsInCdImage)
                                {
                                    while (!bagProp.IsLoaded) Script.Wait(50);
                                    // The bag is spawned at the player and then placed by its
                                    // synchronized scene clip. Collision is switched off so it
                                    // does not push the ped.
                                    grabBag = World.CreateProp(bagProp, Game.Player.Character.Position, false, false);
                                    grabBag.IsCollisionEnabled = false;
                                    cashint = 10;
                                }
                                Model cashProp = new Model("hei_prop_heist_cash_pile");
                                cashProp.Request(10000);
                                if (cashProp.IsValid && cashProp.IsInCdImage)
                                {
                                    while (!cashProp.IsLoaded) Script.Wait(50);
                                    handCashProp = World.CreateProp(cashProp, Game.Player.Character.Position, false, false);
                                    handCashProp.IsCollisionEnabled = false;
                                    handCashProp.IsVisible = false;
                                    // Either model succeeding moves the state to 10, so a missing
                                    // hand prop does not block the grab. Later states still use
                                    // handCashProp, though.
                                    LeSecondBool = true;
                                    cashint = 10;
                                }
                            }
                        }
                        break;
                    case 10:
                        // The orbit centre is 0.1 m in front of the player. The start position
                        // applies the current static orbit angles and radius to it, so a new grab
                        // begins where the last orbit stopped. The loop retries CreateCamera,
                        // waiting one frame each time, until a camera exists.
                        Vector3 CameraPos = Game.Player.Character.GetOffsetPosition(new Vector3(0f, 0.1f, 0f));
                        Vector3 CameraPos2 = Game.Player.Character.GetOffsetPosition(new Vector3(0.7f, 1.9f, 0.2f));
                        Vector3 CameraPos3 = polar3DToWorld3D(CameraPos, _radius, _polarAngleDeg, _azimuthAngleDeg);
                        while (this.CutsceneCam == null)
                        {
                            this.CutsceneCam = World.CreateCamera(new Vector3(CameraPos3.X, CameraPos3.Y, CameraPos3.Z), new Vector3(0f, 0f, 0f), 50f);
                            Script.Wait(0);
                        }

                        CamRotate();
                        // The camera is made active here. Rendering is switched on in the next
                        // step, inside the wait for the enter clip.
                        this.CutsceneCam.IsActive = true;
                        Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                        // Both scenes are created at the stack's position and rotation. grabScene
                        // carries the ped's enter clip and the bag's enter_bag clip; extra is
                        // created alongside it, so both handles are set before the next step.
                        grabScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                        extra = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                        // The ped is put on the enter clip with blend-in 4.0 and blend-out -15.
                        // The other numeric arguments are the same at every scene start in this
                        // file, so a change to one should be made to all of them.
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, grabScene, "anim@scripted@heist@ig1_table_grab@cash@male@", "enter", 4.0f, -15f, 3341, 16, 1148846080, 0);
                        Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, grabScene, "enter_bag", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", -1);
                        Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                        Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                        Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", -1);
                        cashint = 30;
                        break;
                    case 30:
                        // This loop blocks inside one tick until the enter clip reports finished,
                        // giving up each frame with Script.Wait(0). In view modes 0, 1 and 2 it
                        // keeps orbiting the camera, copies the scripted camera's yaw into the
                        // gameplay camera's relative heading, and switches on script camera
                        // rendering with a 2000 ms ease if it is not on yet. In view mode 4 it
                        // clears the rendering camera instead.
                        while (!Function.Call<bool>(Hash.HAS_ENTITY_ANIM_FINISHED, Game.Player.Character, "anim@scripted@heist@ig1_table_grab@cash@male@", "enter", 3))
                        {
                            if ((Function.Call<int>(Hash.GET_FOLLOW_PED_CAM_VIEW_MODE) == 0 || Function.Call<int>(Hash.GET_FOLLOW_PED_CAM_VIEW_MODE) == 1) || Function.Call<int>(Hash.GET_FOLLOW_PED_CAM_VIEW_MODE) == 2)
                            {
                                CamRotate();
                                GameplayCamera.RelativeHeading = CutsceneCam.Rotation.Z - Game.Player.Character.Heading;
                                if (!Function.Call<bool>(Hash.IS_CAM_RENDERING, CutsceneCam))
                                {
                                    Function.Call(Hash.RENDER_SCRIPT_CAMS, true, true, 2000, false, false, false);
                                }
                            }
                            if (Function.Call<int>(Hash.GET_FOLLOW_PED_CAM_VIEW_MODE) == 4)
                            {
                                World.RenderingCamera = null;
                            }
                            Script.Wait(0);
                        }
                        CamRotate();
                        // The grab clip starts only once the enter scene's phase has passed 0.99.
                        // Until then the state stays at 30 and the check runs again next tick.
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) > 0.99f)
                        {
                            TimerBar = true;
                            TimerBarInt = 10;
                            handCashProp.IsCollisionEnabled = false;
                            handCashProp.IsVisible = false;
                            // The hidden hand prop is attached with zero offsets to the ped bone
                            // with index 60309, so it follows that bone without being drawn.
                            Function.Call(Hash.ATTACH_ENTITY_TO_ENTITY, handCashProp, Game.Player.Character, Function.Call<int>(Hash.GET_PED_BONE_INDEX, Game.Player.Character, 60309), 0f, 0f, 0f, 0f, 0f, 0f, false, false, false, false, 0, true);
                            Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                            grabScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                            extra = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, grabScene, "anim@scripted@heist@ig1_table_grab@cash@male@", "grab", 4.0f, -15f, 3341, 16, 1148846080, 0);
                            Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, grabScene, "grab_bag", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, stack, extra, "grab_cash", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                            Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                            Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS", false);
                            // The grab starts at the 0.5 floor, so the first clicks raise the
                            // speed from there.
                            cashspeed = 0.5f;
                            cashint = 31;
                        }
                        break;
                    // Runs every tick of the grab. It credits loot through AddCash, records both
                    // phases, turns clicks into speed, clamps the speed, and then checks for a
                    // pause point or the end of the clip.
                    case 31:
                        CamRotate();
                        AddCash(LootType.Cash);
                        setanimphaseagain = Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene);
                        setanimphaseagain2 = Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, extra);
                        // Mouse-and-keyboard players click heavy melee and pad players click
                        // Attack. LastInputMethod is read every tick, so switching device in the
                        // middle of a grab switches both the button and the prompt.
                        if (Game.LastInputMethod == InputMethod.MouseAndKeyboard)
                        {
                            DisplayHelpTextThisFrame("Click ~INPUT_MELEE_ATTACK_HEAVY~ To Grab Faster ~n~Stop Clicking ~INPUT_MELEE_ATTACK_HEAVY~ To Grab Slower");
                            if (Game.IsControlJustPressed(GTA.Control.MeleeAttackHeavy))
                            {
                                // A click moves the decay deadline 400 ms ahead, so the speed
                                // drops only after 400 ms without a click. Example: from 0.5,
                                // three clicks within 400 ms give 0.8; if the button is then let
                                // go, the speed falls to 0.7 after 400 ms and to 0.6 after another
                                // 400 ms.
                                gametimer = Game.GameTime + 400;
                                cashspeed += 0.1f;
                                // The ped and bag follow grabScene while the loot prop follows
                                // extra. Both rates must be set together or the prop drifts out of
                                // step with the hands.
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, cashspeed);
                            }
                            // Decay applies only while the button is not held, and at most once
                            // per 400 ms.
                            if (!Game.IsControlPressed(GTA.Control.MeleeAttackHeavy))
                            {
                                if (Game.GameTime > gametimer)
                                {
                                    cashspeed -= 0.1f;
                                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, cashspeed);
                                    gametimer = Game.GameTime + 400;
                                }
                            }
                        }
                        else
                        {
                            DisplayHelpTextThisFrame("Click ~INPUT_ATTACK~ To Grab Faster, Stop Clicking ~INPUT_ATTACK~To Grab Slower");
                            if (Game.IsControlJustPressed(GTA.Control.Attack))
                            {
                                gametimer = Game.GameTime + 400;
                                cashspeed += 0.1f;
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, cashspeed);
                            }
                            if (!Game.IsControlPressed(GTA.Control.Attack))
                            {
                                if (Game.GameTime > gametimer)
                                {
                                    cashspeed -= 0.1f;
                                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, cashspeed);
                                    gametimer = Game.GameTime + 400;
                                }
                            }
                        }
                        // The cap of 1.2 is seven steps of 0.1 above the 0.5 floor. Clicks beyond
                        // that do not raise the stored speed any further.
                        if (cashspeed > 1.2f)
                        {
                            cashspeed = 1.2f;
                        }
                        // At or below the floor, the stored speed goes back to 0.5, so a grab that
                        // is not being clicked settles at the floor, where the pause checks below
                        // can catch it.
                        if (cashspeed <= 0.5f)
                        {
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, cashspeed);
                            cashspeed = 0.5f;
                        }
                        // Pause points: when the speed sits at the 0.5 floor and grabScene's phase
                        // is within 0.0001 of one of these eight values, both scenes are frozen at
                        // rate 0 and the next step plays the idle loop. A tolerance is used
                        // because cashspeed is built from repeated 0.1f additions and
                        // subtractions, which need not land exactly on 0.5f, and because the phase
                        // only matches when a tick happens to sample it inside the window.
                        if (Math.Abs(cashspeed - 0.5f) < 0.0001f && Math.Abs(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) - 0.07581061f) < 0.0001f)
                        {
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, 0.0f);
                            cashint = 32;
                        }
                        if (Math.Abs(cashspeed - 0.5f) < 0.0001f && Math.Abs(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) - 0.1886026f) < 0.0001f)
                        {
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, 0.0f);
                            cashint = 32;
                        }
                        if (Math.Abs(cashspeed - 0.5f) < 0.0001f && Math.Abs(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) - 0.2877125f) < 0.0001f)
                        {
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, 0.0f);
                            cashint = 32;
                        }
                        if (Math.Abs(cashspeed - 0.5f) < 0.0001f && Math.Abs(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) - 0.3761532f) < 0.0001f)
                        {
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, 0.0f);
                            cashint = 32;
                        }
                        if (Math.Abs(cashspeed - 0.5f) < 0.0001f && Math.Abs(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) - 0.4456724f) < 0.0001f)
                        {
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, 0.0f);
                            cashint = 32;
                        }
                        if (Math.Abs(cashspeed - 0.5f) < 0.0001f && Math.Abs(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) - 0.5407974f) < 0.0001f)
                        {
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, 0.0f);
                            cashint = 32;
                        }
                        if (Math.Abs(cashspeed - 0.5f) < 0.0001f && Math.Abs(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) - 0.6629107f) < 0.0001f)
                        {
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, 0.0f);
                            cashint = 32;
                        }
                        if (Math.Abs(cashspeed - 0.5f) < 0.0001f && Math.Abs(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) - 0.7866768f) < 0.0001f)
                        {
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, 0.0f);
                            cashint = 32;
                        }
                        // Above 0.99 the grab counts as complete. AddCash's last threshold, 0.988,
                        // lies below this check. The exit step waits for 0.999, so the last
                        // stretch keeps playing at the current speed.
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) > 0.99f)
                        {
                            cashint = 40;
                        }
                        break;
                    case 32:
                        // Runs once per pause. The phase is read again after the freeze, so the
                        // exact point where the grab stopped is what the resume step restores.
                        CamRotate();
                        setanimphaseagain = Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                        Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                        // The idle loop runs in its own scene so that grabScene and extra keep their
                        // frozen phase for case 34 to restore.
                        idlescene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, idlescene, "anim@scripted@heist@ig1_table_grab@cash@male@", "grab_idle", 4.0f, -15f, 3341, 16, 1148846080, 0);
                        Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, idlescene, "grab_idle_bag", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                        Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS", false);
                        Function.Call((Hash)0xD9A897A4C6C2974F, idlescene);
                        cashint = 33;
                        break;
                    // Waits for a new click. Resuming sets the speed to 0.7 and gives 800 ms
                    // before decay starts. Example: with no more clicks, it falls to 0.6 after 800
                    // ms and to 0.5 after another 400 ms, where the next pause point can stop it
                    // again.
                    case 33:
                        CamRotate();
                        if (Game.LastInputMethod == InputMethod.MouseAndKeyboard)
                        {
                            DisplayHelpTextThisFrame("Click ~INPUT_MELEE_ATTACK_HEAVY~ to start grabbing again.");
                            if (Game.IsControlJustPressed(GTA.Control.MeleeAttackHeavy))
                            {
                                cashspeed = 0.7f;
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, cashspeed);
                                gametimer = Game.GameTime + 800;
                                cashint = 34;
                            }
                        }
                        else {
                            DisplayHelpTextThisFrame("Click ~INPUT_ATTACK~ to start grabbing again.");
                            if (Game.IsControlJustPressed(GTA.Control.Attack))
                            {
                                cashspeed = 0.7f;
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, cashspeed);
                                gametimer = Game.GameTime + 800;
                                cashint = 34;
                            }
                        }
                        break;
                    // Builds new grab scenes instead of unfreezing the old ones, because the pause
                    // step put the ped on idlescene and TASK_SYNCHRONIZED_SCENE has to be called
                    // again to bring the ped back onto the grab clip.
                    case 34:
                        CamRotate();
                        Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                        grabScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                        extra = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, grabScene, "anim@scripted@heist@ig1_table_grab@cash@male@", "grab", 4.0f, -15f, 3341, 16, 1148846080, 0);
                        Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, grabScene, "grab_bag", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, stack, extra, "grab_cash", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                        Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS", false);
                        // A newly created scene starts at phase 0, so the saved phase has to be
                        // applied after the tasks are started to continue where the grab stopped.
                        // Both scenes get the grabScene phase, which keeps the loot prop matched to
                        // the hands.
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabScene, setanimphaseagain);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, extra, setanimphaseagain);
                        cashint = 31;
                        break;
                    // Waits for phase 0.999, then switches off script camera rendering with a 2550
                    // ms ease and starts the exit. The gameplay camera's relative heading and
                    // pitch are set to zero, because the heading is the ped's heading minus
                    // itself, so it returns facing the way the ped faces.
                    case 40:
                        CamRotate();
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) > 0.999f)
                        {
                            GameplayCamera.RelativeHeading = Game.Player.Character.Heading - Game.Player.Character.Heading;
                            GameplayCamera.RelativePitch = 0;
                            Function.Call(Hash.RENDER_SCRIPT_CAMS, false, true, 2550, false, false, 0);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                            // The stack is hidden rather than deleted because its position and
                            // rotation still set the origin of the exit scenes created below. The
                            // cleanup step deletes it.
                            stack.IsVisible = false;
                            TimerBar = false;
                            Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                            grabScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                            extra = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                            // The exit clip for the ped and bag runs on extra, so the next step
                            // follows extra's phase, not grabScene's.
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, extra, "anim@scripted@heist@ig1_table_grab@cash@male@", "exit", 4.0f, -15f, 3341, 16, 1148846080, 0);
                            Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, extra, "exit_bag", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                            cashint = 50;
                        }
                        break;
                    case 50:
                        CamRotate();
                        // Anim Scene Phase 1.0
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, extra) > 0.999f)
                        {
                            // Puts the worn bag back, deletes every prop this grab created and
                            // clears the ped's tasks. AnimsFinishInt counts finished grabs for
                            // other code. Clearing grabProp opens cashgrab's handle guard to the
                            // next stack.
                            AddDuffel();
                            grabBag.Delete();
                            AnimsFinishInt++;
                            //cash stack
                            stack.Delete();
                            grabProp = null;
                            cashspeed = 0.5f;
                            handCashProp.Delete();
                            Game.Player.Character.Task.ClearAll();
                            Function.Call((Hash)0x8EEDA153AD141BA4, player, false);
                            cashint = 60;
                        }
                        break;
                    case 60:
                        // Waits until the script camera has finished the 2550 ms blend-out started
                        // in the exit step before deleting it, then clears the rendering camera.
                        if (!Function.Call<bool>(Hash.IS_CAM_RENDERING, CutsceneCam))
                        {
                            if (CutsceneCam != null)
                            {
                                CutsceneCam.Delete();
                                CutsceneCam = null;
                            }
                            World.RenderingCamera = null;
                            // Going back to 0 is what makes a new prompt possible. cashint is
                            // the only gate on a new grab for this path.
                            cashint = 0;
                        }
                        break;
                }
                
        }
        /// <summary>
        /// Follows cashgrab's step layout up to the grab, with these differences: the walk to the
        /// start pose is a nav-mesh task inside a task sequence; the grab clip starts only when
        /// Attack is held next to a marker; the stack's clip plays on grabScene itself; and there
        /// is no pause step and no AddCash call. Its step is kept in weedint. The method is unsafe
        /// because the sequence natives take a pointer to the sequence handle.
        /// </summary>
        public unsafe void weedgrab(Prop stack, string type2)
        {
            switch (weedint)
            {
                case 0:
                    Vector3 player4 = Game.Player.Character.Position;
                    if (player4.DistanceTo(new Vector3(stack.Position.X, stack.Position.Y, stack.Position.Z)) < 1)
                    {
                        Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                        DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to take the " + type2);
                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            Vector3 animscene = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@heist@ig1_table_grab@cash@male@", "enter", stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 0f, 2);
                            Vector3 animrot = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@heist@ig1_table_grab@cash@male@", "enter", stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 0f, 2);
                            int TempHandle = 0;
                            // OPEN_SEQUENCE_TASK writes a new sequence id into TempHandle. The
                            // task added with ped 0 is recorded into the open sequence,
                            // TASK_PERFORM_SEQUENCE runs it on the player, and CLEAR_SEQUENCE_TASK
                            // releases the id once it has been handed over.
                            Function.Call(Hash.OPEN_SEQUENCE_TASK, &TempHandle);
                            // Walks at speed 1.0 with a 20000 ms timeout and a 0.1 m stopping
                            // range. The start pose's Z rotation, animrot.Z, is passed as the
                            // final argument.
                            Function.Call(Hash.TASK_FOLLOW_NAV_MESH_TO_COORD, 0, animscene.X, animscene.Y, animscene.Z, 1.0f, 20000, 0.1f, 512, animrot.Z);
                            Function.Call(Hash.CLOSE_SEQUENCE_TASK, TempHandle);
                            Function.Call(Hash.TASK_PERFORM_SEQUENCE, Game.Player.Character, TempHandle);
                            Function.Call(Hash.CLEAR_SEQUENCE_TASK, &TempHandle);
                            // Gives the walk 2 seconds before the worn bag is swapped for the prop
                            // and the models are loaded. As in cashgrab, the script does not tick
                            // during this wait.
                            Script.Wait(2000);
                            DelDuffel();
                            Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                            Model bagProp = new Model("h4_p_h4_m_bag_var22_arm_s");
                            bagProp.Request(10000);
                            if (bagProp.IsValid && bagProp.IsInCdImage)
                            {
                                while (!bagProp.IsLoaded) Script.Wait(50);
                                grabBag = World.CreateProp(bagProp, Game.Player.Character.Position, false, false);
                                grabBag.IsCollisionEnabled = false;
                                weedint = 10;
                            }
                            Model cashProp = new Model("hei_prop_heist_cash_pile");
                            cashProp.Request(10000);
                            if (cashProp.IsValid && cashProp.IsInCdImage)
                            {
                                while (!cashProp.IsLoaded) Script.Wait(50);
                                handCashProp = World.CreateProp(cashProp, Game.Player.Character.Position, false, false);
                                handCashProp.IsCollisionEnabled = false;
                                handCashProp.IsVisible = false;
                                weedint = 10;
                            }
                        }
                    }
                    break;
                case 1:
                    // Builds two cameras near the player: one 0.6 m to the side and 0.8 m up, one
                    // 1.3 m straight up. Both are aimed at the stack, with depth of field set to
                    // 100, and the following step blends between them over 2500 ms.
                    Vector3 zoomcampos = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, Game.Player.Character, 0.6f, 0f, 0.8f);
                    Vector3 zoomcamrot = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, Game.Player.Character, 0f, 0f, 1.3f);
                    while (animcam4test == null)
                    {
                        animcam4test = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_SPLINE_CAMERA", 0);
                        Script.Wait(0);
                    }
                    while (animcam3test == null)
                    {
                        animcam3test = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_SPLINE_CAMERA", 0);
                        Script.Wait(0);
                    }
                    animcam3test = World.CreateCamera(zoomcampos, new Vector3(0, 0, 127.843369f), 50f);
                    animcam3test.PointAt(stack, new Vector3());
                    animcam4test = World.CreateCamera(zoomcamrot, new Vector3(0, 0, 127.843369f), 50f);
                    animcam4test.PointAt(stack, new Vector3());
                    Function.Call(Hash.SHAKE_CAM, animcam3test, "DRUNK_SHAKE", 0.5f);
                    Function.Call(Hash.RENDER_SCRIPT_CAMS, true, false, 2000, true, 0, 0);
                    World.RenderingCamera = animcam4test;
                    World.RenderingCamera = animcam3test;
                    animcam4test.FarDepthOfField = 100;
                    animcam3test.FarDepthOfField = 100;
                    animcam4test.NearDepthOfField = 100;
                    animcam3test.NearDepthOfField = 100;
                    animcam4test.DepthOfFieldStrength = 100;
                    animcam3test.DepthOfFieldStrength = 100;
                    cashint = 2;
                    break;
                case 2:
                    Function.Call(Hash.SET_CAM_ACTIVE_WITH_INTERP, animcam3test, animcam4test, 2500, 1, -1);
                    cashint = 10;
                    break;
                // Starts the enter clip for the ped and bag, as in cashgrab's step 10 but with no
                // camera. The next step does not wait for this clip to finish.
                case 10:
                    Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                    grabScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                    extra = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, grabScene, "anim@scripted@heist@ig1_table_grab@cash@male@", "enter", 4.0f, -15f, 3341, 16, 1148846080, 0);
                    Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, grabScene, "enter_bag", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", -1);
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", -1);
                    weedint = 30;
                    break;
                case 30:
                    // Markers last one frame, so the marker is drawn on every tick of this step.
                    // The three-argument FromArgb gives red 0, green 0, blue 225 at full alpha.
                    World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(stack.Position.X, stack.Position.Y, stack.Position.Z), new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), Color.FromArgb(0, 0, 225), false, false, false, null, null, false);
                    player4 = Game.Player.Character.Position;
                    if (player4.DistanceTo(new Vector3(stack.Position.X, stack.Position.Y, stack.Position.Z)) < 1)
                    {
                        DisplayHelpTextThisFrame("Press ~INPUT_ATTACK~ to Take Start Grabbing The ~g~" + type2);
                        // IsControlPressed rather than IsControlJustPressed, so holding Attack
                        // also starts the grab. The prompt only shows within 1 m of the stack.
                        if (Game.IsControlPressed(GTA.Control.Attack))
                        {
                            TimerBar = true;
                            TimerBarInt = 10;
                            handCashProp.IsCollisionEnabled = false;
                            handCashProp.IsVisible = false;
                            Function.Call(Hash.ATTACH_ENTITY_TO_ENTITY, handCashProp, Game.Player.Character, Function.Call<int>(Hash.GET_PED_BONE_INDEX, Game.Player.Character, 60309), 0f, 0f, 0f, 0f, 0f, 0f, false, false, false, false, 0, true);
                            Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                            grabScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                            extra = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, grabScene, "anim@scripted@heist@ig1_table_grab@cash@male@", "grab", 4.0f, -15f, 3341, 16, 1148846080, 0);
                            Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, grabScene, "grab_bag", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, stack, grabScene, "grab_cash", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                            Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                            Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS", false);
                            weedint = 31;
                        }
                    }
                    break;
                case 31:
                    World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(stack.Position.X, stack.Position.Y, stack.Position.Z), new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), Color.FromArgb(0, 0, 225), false, false, false, null, null, false);
                    player4 = Game.Player.Character.Position;
                    // Speed input keeps working within 10 m of the stack, a wider range than the 1
                    // m needed to start.
                    if (player4.DistanceTo(new Vector3(stack.Position.X, stack.Position.Y, stack.Position.Z)) < 10)
                    {
                        DisplayHelpTextThisFrame("Click ~INPUT_ATTACK~ To Grab Faster, Stop Clicking ~INPUT_ATTACK~ To Grab Slower ");
                        if (Game.IsControlJustPressed(GTA.Control.Attack))
                        {
                            gametimer = Game.GameTime + 400;
                            cashspeed += 0.1f;
                            // In this handler the stack plays on grabScene, so a change to
                            // grabScene's rate moves the hands, bag and stack together.
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                        }
                        if (!Game.IsControlPressed(GTA.Control.Attack))
                        {
                            if (Game.GameTime > gametimer)
                            {
                                cashspeed -= 0.1f;
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                                gametimer = Game.GameTime + 400;
                            }
                        }
                        if (cashspeed > 1.2f)
                        {
                            cashspeed = 1.2f;
                        }
                        if (cashspeed <= 0.5f)
                        {
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                            cashspeed = 0.5f;
                        }
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) > 0.99f)
                        {
                            weedint = 40;
                        }
                    }
                    break;
                case 40:
                    // The previous step already needed 0.99 to move here, so this check normally
                    // passes on the next tick and the exit starts straight away.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) > 0.99f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                        stack.IsVisible = false;
                        TimerBar = false;
                        Function.Call(Hash.SET_CAM_ACTIVE_WITH_INTERP, animcam4test, animcam3test, 2500, 1, -1);
                        Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                        grabScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                        extra = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, extra, "anim@scripted@heist@ig1_table_grab@cash@male@", "exit", 4.0f, -15f, 3341, 16, 1148846080, 0);
                        Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, extra, "exit_bag", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                        weedint = 50;
                    }
                    break;
                case 50:
                    // Once the exit clip passes 0.99, the rendering camera goes back to the
                    // gameplay camera, the worn bag is restored, the props are deleted and weedint
                    // goes back to 0 so the prompt can show again.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, extra) > 0.99f)
                    {
                        World.RenderingCamera = null;
                        animcam3test = null;
                        World.RenderingCamera = null;
                        animcam4test = null;
                        if (animcam3test != null)
                        {
                            animcam3test.Delete();
                            animcam3test.Detach();
                            animcam3test = null;
                            Function.Call(Hash.DESTROY_CAM, animcam3test, 0);
                        }
                        if (animcam4test != null)
                        {
                            animcam4test.Delete();
                            animcam4test.Detach();
                            animcam4test = null;
                            Function.Call(Hash.DESTROY_CAM, animcam4test, 0);
                        }
                        AddDuffel();
                        grabBag.Delete();
                        AnimsFinishInt++;
                        //cash stack
                        stack.Delete();
                        cashspeed = 0.5f;
                        handCashProp.Delete();
                        Game.Player.Character.Task.ClearAll();
                        weedint = 0;
                    }
                    break;
            }
        }
        /// <summary>
        /// A copy of weedgrab without the camera steps. The marker is drawn from the prompt step
        /// onward, and the speed step has no distance check of its own, so it runs on every call
        /// once the grab has started. Its step is kept in cokeint, and it is unsafe for the same
        /// task-sequence pointer.
        /// </summary>
        public unsafe void cokegrab(Prop stack, string type3)
        {
            switch (cokeint)
            {
                case 0:
                    // Drawn every tick while this stack is idle and in OnTick's range, because a
                    // marker lasts only one frame.
                    World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(stack.Position.X, stack.Position.Y, stack.Position.Z), new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), Color.FromArgb(0, 0, 225), false, false, false, null, null, false);
                    Vector3 player4 = Game.Player.Character.Position;
                    if (player4.DistanceTo(new Vector3(stack.Position.X, stack.Position.Y, stack.Position.Z)) < 1)
                    {
                        Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                        DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to take the " + type3);
                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            Vector3 animscene = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@heist@ig1_table_grab@cash@male@", "enter", stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 0f, 2);
                            Vector3 animrot = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@heist@ig1_table_grab@cash@male@", "enter", stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 0f, 2);
                            int TempHandle = 0;
                            Function.Call(Hash.OPEN_SEQUENCE_TASK, &TempHandle);
                            Function.Call(Hash.TASK_FOLLOW_NAV_MESH_TO_COORD, 0, animscene.X, animscene.Y, animscene.Z, 1.0f, 20000, 0.1f, 512, animrot.Z);
                            Function.Call(Hash.CLOSE_SEQUENCE_TASK, TempHandle);
                            Function.Call(Hash.TASK_PERFORM_SEQUENCE, Game.Player.Character, TempHandle);
                            Function.Call(Hash.CLEAR_SEQUENCE_TASK, &TempHandle);
                            Script.Wait(2000);
                            DelDuffel();
                            Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                            Model bagProp = new Model("h4_p_h4_m_bag_var22_arm_s");
                            bagProp.Request(10000);
                            if (bagProp.IsValid && bagProp.IsInCdImage)
                            {
                                while (!bagProp.IsLoaded) Script.Wait(50);
                                grabBag = World.CreateProp(bagProp, Game.Player.Character.Position, false, false);
                                grabBag.IsCollisionEnabled = false;
                                cokeint = 10;
                            }
                            Model cashProp = new Model("hei_prop_heist_cash_pile");
                            cashProp.Request(10000);
                            if (cashProp.IsValid && cashProp.IsInCdImage)
                            {
                                while (!cashProp.IsLoaded) Script.Wait(50);
                                handCashProp = World.CreateProp(cashProp, Game.Player.Character.Position, false, false);
                                handCashProp.IsCollisionEnabled = false;
                                handCashProp.IsVisible = false;
                                cokeint = 10;
                            }
                        }
                    }
                    break;
                case 10:
                    Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                    grabScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                    extra = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, grabScene, "anim@scripted@heist@ig1_table_grab@cash@male@", "enter", 4.0f, -15f, 3341, 16, 1148846080, 0);
                    Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, grabScene, "enter_bag", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", -1);
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", -1);
                    cokeint = 30;
                    break;
                case 30:
                    // The grab waits for Attack to be held within 1 m, while the marker keeps
                    // showing where to stand.
                    World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(stack.Position.X, stack.Position.Y, stack.Position.Z), new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f), Color.FromArgb(0, 0, 225), false, false, false, null, null, false);
                    player4 = Game.Player.Character.Position;
                    if (player4.DistanceTo(new Vector3(stack.Position.X, stack.Position.Y, stack.Position.Z)) < 1)
                    {
                        DisplayHelpTextThisFrame("Press ~INPUT_ATTACK~ to Take Start Grabbing The ~g~" + type3);
                        if (Game.IsControlPressed(GTA.Control.Attack))
                        {
                            TimerBar = true;
                            TimerBarInt = 10;
                            handCashProp.IsCollisionEnabled = false;
                            handCashProp.IsVisible = false;
                            Function.Call(Hash.ATTACH_ENTITY_TO_ENTITY, handCashProp, Game.Player.Character, Function.Call<int>(Hash.GET_PED_BONE_INDEX, Game.Player.Character, 60309), 0f, 0f, 0f, 0f, 0f, 0f, false, false, false, false, 0, true);
                            Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                            grabScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                            extra = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, grabScene, "anim@scripted@heist@ig1_table_grab@cash@male@", "grab", 4.0f, -15f, 3341, 16, 1148846080, 0);
                            Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, grabScene, "grab_bag", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, stack, grabScene, "grab_cash", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                            Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                            Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS", false);
                            cokeint = 31;
                        }
                    }
                    break;
                case 31:
                    DisplayHelpTextThisFrame("Click ~INPUT_ATTACK~ To Grab Faster, Stop Clicking ~INPUT_ATTACK~ To Grab Slower ");
                    // Same click-and-decay rule as the other handlers: each click adds 0.1 and
                    // pushes decay 400 ms ahead, and each 400 ms without holding removes 0.1.
                    if (Game.IsControlJustPressed(GTA.Control.Attack))
                    {
                        gametimer = Game.GameTime + 400;
                        cashspeed += 0.1f;
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                    }
                    if (!Game.IsControlPressed(GTA.Control.Attack))
                    {
                        if (Game.GameTime > gametimer)
                        {
                            cashspeed -= 0.1f;
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                            gametimer = Game.GameTime + 400;
                        }
                    }
                    if (cashspeed > 1.2f)
                    {
                        cashspeed = 1.2f;
                    }
                    if (cashspeed <= 0.5f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                        cashspeed = 0.5f;
                    }
                    // Above 0.99 the step moves to 40, whose identical check lets the exit begin
                    // on the next tick.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) > 0.99f)
                    {
                        cokeint = 40;
                    }
                    break;
                case 40:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) > 0.99f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                        stack.IsVisible = false;
                        TimerBar = false;
                        Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@cash@male@");
                        grabScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                        extra = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, stack.Position.X, stack.Position.Y, stack.Position.Z, stack.Rotation.X, stack.Rotation.Y, stack.Rotation.Z, 2);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, extra, "anim@scripted@heist@ig1_table_grab@cash@male@", "exit", 4.0f, -15f, 3341, 16, 1148846080, 0);
                        Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, extra, "exit_bag", "anim@scripted@heist@ig1_table_grab@cash@male@", 1f, -1f, 0, 1148846080);
                        cokeint = 50;
                    }
                    break;
                case 50:
                    // Cleanup matches weedgrab's: camera back to gameplay, worn bag restored,
                    // stack and props deleted, tasks cleared and cokeint back to 0.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, extra) > 0.99f)
                    {
                        World.RenderingCamera = null;
                        animcam3test = null;
                        World.RenderingCamera = null;
                        animcam4test = null;
                        if (animcam3test != null)
                        {
                            animcam3test.Delete();
                            animcam3test.Detach();
                            animcam3test = null;
                            Function.Call(Hash.DESTROY_CAM, animcam3test, 0);
                        }
                        if (animcam4test != null)
                        {
                            animcam4test.Delete();
                            animcam4test.Detach();
                            animcam4test = null;
                            Function.Call(Hash.DESTROY_CAM, animcam4test, 0);
                        }
                        AddDuffel();
                        grabBag.Delete();
                        AnimsFinishInt++;
                        //cash stack
                        stack.Delete();
                        cashspeed = 0.5f;
                        handCashProp.Delete();
                        Game.Player.Character.Task.ClearAll();
                        cokeint = 0;
                    }
                    break;
            }
        }
        /// <summary>
        /// Follows cashgrab's layout, driven by goldint and using the gold animation dictionary and
        /// the grab_gold clip. The steps are: walk through a nav-mesh sequence, orbit camera,
        /// enter, timed grab that credits 19000 per AddCash step, pauses at six phase points, exit
        /// and cleanup. Unlike cashgrab it has no grabProp guard and no separate camera-release
        /// step. It is unsafe because of the task-sequence pointer.
        /// </summary>
        public unsafe void goldgrab(Prop gold, string type4) {
            switch (goldint) {
                case 0:
                    Vector3 player2 = Game.Player.Character.Position;
                    if (player2.DistanceTo(new Vector3(gold.Position.X, gold.Position.Y, gold.Position.Z)) < 1)
                    {
                        Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@gold@male@");
                        DisplayHelpTextThisFrame("Press ~INPUT_CONTEXT~ to take the " + type4);
                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            // Called with true here and with false in the gold cleanup step,
                            // matching the cash path.
                            Function.Call((Hash)0x8EEDA153AD141BA4, player, true);
                            Vector3 animscene = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@heist@ig1_table_grab@gold@male@", "enter", gold.Position.X, gold.Position.Y, gold.Position.Z, gold.Rotation.X, gold.Rotation.Y, gold.Rotation.Z, 0f, 2);
                            Vector3 animrot = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@heist@ig1_table_grab@gold@male@", "enter", gold.Position.X, gold.Position.Y, gold.Position.Z, gold.Rotation.X, gold.Rotation.Y, gold.Rotation.Z, 0f, 2);
                            int TempHandle = 0;
                            Function.Call(Hash.OPEN_SEQUENCE_TASK, &TempHandle);
                            Function.Call(Hash.TASK_FOLLOW_NAV_MESH_TO_COORD, 0, animscene.X, animscene.Y, animscene.Z, 1.0f, 20000, 0.1f, 512, animrot.Z);
                            Function.Call(Hash.CLOSE_SEQUENCE_TASK, TempHandle);
                            Function.Call(Hash.TASK_PERFORM_SEQUENCE, Game.Player.Character, TempHandle);
                            Function.Call(Hash.CLEAR_SEQUENCE_TASK, &TempHandle);
                            Script.Wait(2000);
                            DelDuffel();
                            Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@gold@male@");
                            Model bagProp = new Model("h4_p_h4_m_bag_var22_arm_s");
                            bagProp.Request(10000);
                            if (bagProp.IsValid && bagProp.IsInCdImage)
                            {
                                while (!bagProp.IsLoaded) Script.Wait(50);
                                grabBag = World.CreateProp(bagProp, Game.Player.Character.Position, false, false);
                                grabBag.IsCollisionEnabled = false;
                                goldint = 10;
                            }
                            // The gold path makes the same cash pile hand prop as the cash path
                            // and attaches it to the same bone when the grab starts.
                            Model cashProp = new Model("hei_prop_heist_cash_pile");
                            cashProp.Request(10000);
                            if (cashProp.IsValid && cashProp.IsInCdImage)
                            {
                                while (!cashProp.IsLoaded) Script.Wait(50);
                                handCashProp = World.CreateProp(cashProp, Game.Player.Character.Position, false, false);
                                handCashProp.IsCollisionEnabled = false;
                                handCashProp.IsVisible = false;
                                goldint = 10;
                            }
                        }
                    }
                    break;
                case 10:
                    // Uses the same orbit centre and static angles as the cash path, so the camera
                    // starts where the last orbit left it.
                    Vector3 CameraPos = Game.Player.Character.GetOffsetPosition(new Vector3(0f, 0.1f, 0f));
                    Vector3 CameraPos3 = polar3DToWorld3D(CameraPos, _radius, _polarAngleDeg, _azimuthAngleDeg);
                    while (this.CutsceneCam == null)
                    {
                        this.CutsceneCam = World.CreateCamera(new Vector3(CameraPos3.X, CameraPos3.Y, CameraPos3.Z), new Vector3(0f, 0f, 0f), 50f);
                        Script.Wait(0);
                    }

                    CamRotate();
                    this.CutsceneCam = World.RenderingCamera;
                    Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@gold@male@");
                    grabScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, gold.Position.X, gold.Position.Y, gold.Position.Z, gold.Rotation.X, gold.Rotation.Y, gold.Rotation.Z, 2);
                    extra = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, gold.Position.X, gold.Position.Y, gold.Position.Z, gold.Rotation.X, gold.Rotation.Y, gold.Rotation.Z, 2);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, grabScene, "anim@scripted@heist@ig1_table_grab@gold@male@", "enter", 4.0f, -15f, 3341, 16, 1148846080, 0);
                    Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, grabScene, "enter_bag", "anim@scripted@heist@ig1_table_grab@gold@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", -1);
                    Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", -1);
                    goldint = 30;
                    break;
                case 30:
                    // Same blocking wait as cashgrab's step 30: it yields each frame until the
                    // enter clip finishes, orbiting the camera and switching on script rendering
                    // in view modes 0 to 2, and clearing the rendering camera in view mode 4.
                    while (!Function.Call<bool>(Hash.HAS_ENTITY_ANIM_FINISHED, Game.Player.Character, "anim@scripted@heist@ig1_table_grab@gold@male@", "enter", 3))
                    {
                        if ((Function.Call<int>(Hash.GET_FOLLOW_PED_CAM_VIEW_MODE) == 0 || Function.Call<int>(Hash.GET_FOLLOW_PED_CAM_VIEW_MODE) == 1) || Function.Call<int>(Hash.GET_FOLLOW_PED_CAM_VIEW_MODE) == 2)
                        {
                                CamRotate();
                                GameplayCamera.RelativeHeading = CutsceneCam.Rotation.Z - Game.Player.Character.Heading;
                                if (!Function.Call<bool>(Hash.IS_CAM_RENDERING, CutsceneCam))
                            {
                                Function.Call(Hash.RENDER_SCRIPT_CAMS, true, true, 2000, false, false, false);
                            }
                        }
                        if (Function.Call<int>(Hash.GET_FOLLOW_PED_CAM_VIEW_MODE) == 4)
                        {
                            World.RenderingCamera = null;
                        }
                        Script.Wait(0);
                    }
                    CamRotate();
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) > 0.99f)
                    {
                        // The gold grab raises TimerBar2 instead of TimerBar, so gold and the
                        // other loot kinds keep separate flags.
                        TimerBar2 = true;
                        TimerBarInt2 = 10;
                        handCashProp.IsCollisionEnabled = false;
                        handCashProp.IsVisible = false;
                        Function.Call(Hash.ATTACH_ENTITY_TO_ENTITY, handCashProp, Game.Player.Character, Function.Call<int>(Hash.GET_PED_BONE_INDEX, Game.Player.Character, 60309), 0f, 0f, 0f, 0f, 0f, 0f, false, false, false, false, 0, true);
                        Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@gold@male@");
                        grabScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, gold.Position.X, gold.Position.Y, gold.Position.Z, gold.Rotation.X, gold.Rotation.Y, gold.Rotation.Z, 2);
                        extra = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, gold.Position.X, gold.Position.Y, gold.Position.Z, gold.Rotation.X, gold.Rotation.Y, gold.Rotation.Z, 2);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, grabScene, "anim@scripted@heist@ig1_table_grab@gold@male@", "grab", 4.0f, -15f, 3341, 16, 1148846080, 0);
                        Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, grabScene, "grab_bag", "anim@scripted@heist@ig1_table_grab@gold@male@", 1f, -1f, 0, 1148846080);
                        // The gold stack animation runs on extra and the hands on grabScene, so
                        // every rate change below sets both.
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, gold, extra, "grab_gold", "anim@scripted@heist@ig1_table_grab@gold@male@", 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                        Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS", false);
                        goldint = 31;
                    }
                    break;
                case 31:
                    CamRotate();
                    // Passing LootType.Gold makes each of AddCash's eleven steps add 19000 instead
                    // of 13500.
                    AddCash(LootType.Gold);
                    setanimphaseagain = Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene);
                    setanimphaseagain2 = Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, extra);
                    if (Game.LastInputMethod == InputMethod.MouseAndKeyboard)
                    {
                        DisplayHelpTextThisFrame("Click ~INPUT_MELEE_ATTACK_HEAVY~ To Grab Faster ~n~Stop Clicking ~INPUT_MELEE_ATTACK_HEAVY~ To Grab Slower");
                        if (Game.IsControlJustPressed(GTA.Control.MeleeAttackHeavy))
                        {
                            gametimer = Game.GameTime + 400;
                            cashspeed += 0.1f;
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, cashspeed);
                        }
                        if (!Game.IsControlPressed(GTA.Control.MeleeAttackHeavy))
                        {
                            if (Game.GameTime > gametimer)
                            {
                                cashspeed -= 0.1f;
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, cashspeed);
                                gametimer = Game.GameTime + 400;
                            }
                        }
                    }
                    else
                    {
                        DisplayHelpTextThisFrame("Click ~INPUT_ATTACK~ To Grab Faster, Stop Clicking ~INPUT_ATTACK~ To Grab Slower");
                        if (Game.IsControlJustPressed(GTA.Control.Attack))
                        {
                            gametimer = Game.GameTime + 400;
                            cashspeed += 0.1f;
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, cashspeed);
                        }
                        if (!Game.IsControlPressed(GTA.Control.Attack))
                        {
                            if (Game.GameTime > gametimer)
                            {
                                cashspeed -= 0.1f;
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, cashspeed);
                                gametimer = Game.GameTime + 400;
                            }
                        }
                    }
                    if (cashspeed > 1.2f)
                    {
                        cashspeed = 1.2f;
                    }
                    if (cashspeed <= 0.5f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, cashspeed);
                        cashspeed = 0.5f;
                    }
                    // Six pause points for the gold clip, tested the same way as the eight in
                    // cashgrab: speed at the 0.5 floor and phase within 0.0001 of the point.
                    if (Math.Abs(cashspeed - 0.5f) < 0.0001f && Math.Abs(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) - 0.09193335f) < 0.0001f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, 0.0f);
                        goldint = 32;
                    }
                    if (Math.Abs(cashspeed - 0.5f) < 0.0001f && Math.Abs(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) - 0.2093605f) < 0.0001f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, 0.0f);
                        goldint = 32;
                    }
                    if (Math.Abs(cashspeed - 0.5f) < 0.0001f && Math.Abs(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) - 0.2971528f) < 0.0001f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, 0.0f);
                        goldint = 32;
                    }
                    if (Math.Abs(cashspeed - 0.5f) < 0.0001f && Math.Abs(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) - 0.4160088f) < 0.0001f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, 0.0f);
                        goldint = 32;
                    }
                    if (Math.Abs(cashspeed - 0.5f) < 0.0001f && Math.Abs(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) - 0.6172483f) < 0.0001f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, 0.0f);
                        goldint = 32;
                    }
                    if (Math.Abs(cashspeed - 0.5f) < 0.0001f && Math.Abs(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) - 0.8015978f) < 0.0001f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, 0.0f);
                        goldint = 32;
                    }
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) > 0.99f)
                    {
                        goldint = 40;
                    }
                    break;
                case 32:
                    CamRotate();
                    setanimphaseagain = Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene);
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                    Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@gold@male@");
                    idlescene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, gold.Position.X, gold.Position.Y, gold.Position.Z, gold.Rotation.X, gold.Rotation.Y, gold.Rotation.Z, 2);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, idlescene, "anim@scripted@heist@ig1_table_grab@gold@male@", "grab_idle", 4.0f, -15f, 3341, 16, 1148846080, 0);
                    Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, idlescene, "grab_idle_bag", "anim@scripted@heist@ig1_table_grab@gold@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS", false);
                    Function.Call((Hash)0xD9A897A4C6C2974F, idlescene);
                    goldint = 33;
                    break;
                case 33:
                    CamRotate();
                    if (Game.LastInputMethod == InputMethod.MouseAndKeyboard)
                    {
                        DisplayHelpTextThisFrame("Click ~INPUT_MELEE_ATTACK_HEAVY~ to start grabbing again.");
                        if (Game.IsControlJustPressed(GTA.Control.MeleeAttackHeavy))
                        {
                            // Gold resumes at 0.6, one step above the floor, where cash uses 0.7.
                            // With no more clicks it decays to 0.5 once the 800 ms grace has
                            // passed.
                            cashspeed = 0.6f;
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, cashspeed);
                            gametimer = Game.GameTime + 800;
                            goldint = 34;
                        }
                    }
                    else
                    {
                        DisplayHelpTextThisFrame("Click ~INPUT_ATTACK~ to start grabbing again.");
                        if (Game.IsControlJustPressed(GTA.Control.Attack))
                        {
                            cashspeed = 0.6f;
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, cashspeed);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, extra, cashspeed);
                            gametimer = Game.GameTime + 800;
                            goldint = 34;
                        }
                    }
                    break;
                // As in cashgrab, new scenes are built and the saved phase of grabScene is put
                // onto both, so the hands and the gold stack continue in step.
                case 34:
                    CamRotate();
                    Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@gold@male@");
                    grabScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, gold.Position.X, gold.Position.Y, gold.Position.Z, gold.Rotation.X, gold.Rotation.Y, gold.Rotation.Z, 2);
                    extra = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, gold.Position.X, gold.Position.Y, gold.Position.Z, gold.Rotation.X, gold.Rotation.Y, gold.Rotation.Z, 2);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, grabScene, "anim@scripted@heist@ig1_table_grab@gold@male@", "grab", 4.0f, -15f, 3341, 16, 1148846080, 0);
                    Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, grabScene, "grab_bag", "anim@scripted@heist@ig1_table_grab@gold@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, gold, extra, "grab_gold", "anim@scripted@heist@ig1_table_grab@gold@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
                    Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_HEIST3/HEIST_FINALE_STEAL_PAINTINGS", false);
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabScene, setanimphaseagain);
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, extra, setanimphaseagain);
                    goldint = 31;
                    break;
                case 40:
                    CamRotate();
                    // The gold exit switches off script camera rendering with a 2500 ms ease and
                    // hides the stack, whose pose still sets the origin of the exit scenes.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, grabScene) > 0.999f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_RATE, grabScene, 0.0f);
                        gold.IsVisible = false;
                        TimerBar2 = false;
                        Function.Call(Hash.RENDER_SCRIPT_CAMS, false, true, 2500, false, false, 0);
                        Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@heist@ig1_table_grab@gold@male@");
                        grabScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, gold.Position.X, gold.Position.Y, gold.Position.Z, gold.Rotation.X, gold.Rotation.Y, gold.Rotation.Z, 2);
                        extra = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, gold.Position.X, gold.Position.Y, gold.Position.Z, gold.Rotation.X, gold.Rotation.Y, gold.Rotation.Z, 2);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, extra, "anim@scripted@heist@ig1_table_grab@gold@male@", "exit", 4.0f, -15f, 3341, 16, 1148846080, 0);
                        Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, grabBag, extra, "exit_bag", "anim@scripted@heist@ig1_table_grab@gold@male@", 1f, -1f, 0, 1148846080);
                        goldint = 50;
                    }
                    break;
                case 50:
                    CamRotate();
                    // Anim Scene Phase 1.0
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, extra) > 0.999f)
                    {
                        // The camera is deleted in the same step as the props. There is no
                        // separate wait on IS_CAM_RENDERING like cashgrab's step 60.
                        if (CutsceneCam != null)
                        {
                            CutsceneCam.Delete();
                            CutsceneCam = null;
                        }
                        World.RenderingCamera = null;
                        AddDuffel();
                        grabBag.Delete();
                        AnimsFinishInt++;
                        //cash stack
                        gold.Delete();
                        cashspeed = 0.5f;
                        handCashProp.Delete();
                        Game.Player.Character.Task.ClearAll();
                        Function.Call((Hash)0x8EEDA153AD141BA4, player, false);
                        goldint = 0;
                    }
                    break;
            
            }
        }
        /// <summary>
        /// Orbits the rendering camera around a point 0.1 m in front of the player, using two
        /// control normals that are read even while controls are disabled (group 0, inputs 1 and
        /// 2). Only the upward wrap at 360 is handled, so negative angles go to sin and cos as they
        /// are. It writes World.RenderingCamera directly, so a scripted camera must already be the
        /// rendering camera when it is called.
        /// </summary>
        public static void CamRotate() {
            float rightAxisX1 = Function.Call<float>(Hash.GET_DISABLED_CONTROL_NORMAL, 0, 1);
            float rightAxisY1 = Function.Call<float>(Hash.GET_DISABLED_CONTROL_NORMAL, 0, 2);
            // Full deflection for one tick adds 7 degrees. Example: from the defaults of 0 and 90,
            // one such tick on input 1 moves the camera 7 degrees around the vertical axis from
            // its starting spot along +X.
            _polarAngleDeg += rightAxisX1 * 7f;
            if (_polarAngleDeg >= 360)
            {
                _polarAngleDeg = 0;
            }
            _azimuthAngleDeg += rightAxisY1 * 7f;
            if (_azimuthAngleDeg >= 360)
            {
                _azimuthAngleDeg = 0;
            }
            Vector3 CameraPos = Game.Player.Character.GetOffsetPosition(new Vector3(0f, 0.1f, 0f));
            Vector3 CameraPos3 = polar3DToWorld3D(CameraPos, _radius, _polarAngleDeg, _azimuthAngleDeg);
            World.RenderingCamera.Position = new Vector3(CameraPos3.X, CameraPos3.Y, CameraPos3.Z);
            World.RenderingCamera.PointAt(CameraPos);
        }
        /// <summary>
        /// Orbit state shared by every grab: the angles are in degrees and the radius in metres.
        /// Because they are static, a new grab starts from wherever the previous grab left the
        /// camera.
        /// </summary>
        public static float _polarAngleDeg = 0f;
        public static float _azimuthAngleDeg = 90f;
        public static float _radius = 1.4f;
        /// <summary>
        /// Public count of grabs that reached their cleanup step. Each handler's cleanup adds one.
        /// </summary>
        public static int AnimsFinishInt = 0;
        
        /// <summary>
        /// Turns spherical coordinates into a world point around entityPosition: X =
        /// r·sin(az)·cos(pol), Y = −r·sin(az)·sin(pol), Z = −r·cos(az). Example: with the defaults
        /// r 1.4, pol 0, az 90, sin 90 is 1 and cos 90 is 0, so the point is 1.4 m along +X at the
        /// same height; pol 90 moves it 1.4 m along −Y. At az 120, cos is −0.5, so Z rises by 0.7.
        /// </summary>
        public static Vector3 polar3DToWorld3D(Vector3 entityPosition, float radius, float polarAngleDeg, float azimuthAngleDeg)
        {
            double polarAngleRad = polarAngleDeg * Math.PI / 180;
            double azimuthAngleRad = azimuthAngleDeg * Math.PI / 180;
            float posX = entityPosition.X + (radius * (float)(Math.Sin(azimuthAngleRad) * Math.Cos(polarAngleRad)));
            float posY = entityPosition.Y - (radius * (float)(Math.Sin(azimuthAngleRad) * Math.Sin(polarAngleRad)));
            float posZ = entityPosition.Z - (radius * (float)(Math.Cos(azimuthAngleRad)));
            return new Vector3(posX, posY, posZ);
        }
        /// <summary>
        /// Orbits the rendering camera 2 m around a crate in steps of 0.5 degrees, one way while
        /// look-right or weapon-wheel left/right is held and the other way while look-left is held.
        /// It does nothing when no camera is rendering. Only the rightward branch wraps the angle
        /// at 360.
        /// </summary>
        public static void OnTickRotateChange(Prop Crate)
        {
            if (World.RenderingCamera != null && (Game.IsControlPressed(GTA.Control.LookRightOnly) || Game.IsControlPressed(GTA.Control.WeaponWheelLeftRight)))
            {
                _orbitAngle += 0.5f;

                if (_orbitAngle >= 360.0f)
                {
                    _orbitAngle = 0.0f;
                }

                // Only X and Y come from the circle. Z comes from a point 0.2 m above the crate in
                // the crate's own frame, so the camera stays level with it.
                var offset = RotateAround(Crate.Position, 2f, _orbitAngle);
                var posAboveGround = Crate.GetOffsetPosition(new Vector3(0.0f, 0.0f, 0.2f));
                World.RenderingCamera.Position = new Vector3(offset.X, offset.Y, posAboveGround.Z);
            }



            else if (World.RenderingCamera != null && Game.IsControlPressed(GTA.Control.LookLeftOnly))
            {
                _orbitAngle -= 0.5f;
                var offset = RotateAround(Crate.Position, 2f, _orbitAngle);
                var posAboveGround = Crate.GetOffsetPosition(new Vector3(0.0f, 0.0f, 0.2f));
                World.RenderingCamera.Position = new Vector3(offset.X, offset.Y, posAboveGround.Z);
            }

        }

        /// <summary>
        /// Returns the X/Y point at orbitAngle degrees on a circle of the given radius around
        /// entityPosition; Z is ignored. Example with radius 2: angle 0 gives (X+2, Y) and angle 90
        /// gives (X, Y−2), so rising angles turn clockwise when +Y points up on the map.
        /// </summary>
        public static Vector2 RotateAround(Vector3 entityPosition, float radius, float orbitAngle)
        {
            float i = entityPosition.X + (radius * ((float)Math.Cos(orbitAngle * Math.PI / 180)));
            float n = entityPosition.Y - (radius * ((float)Math.Sin(orbitAngle * Math.PI / 180)));
            return new Vector2(i, n);
        }
    }
}
