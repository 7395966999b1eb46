/*
 * Runs a repeating robbery event with a cooldown between runs, driven once per game tick by
 * FreemodeCashEvent_Tick whenever the LosSantosHeists.Freemode flag is set. MissionProgress moves
 * the run from a random entrance outside, through a door-charge cutscene, into an interior where
 * three cash dryers are looted, burned with Molotovs and a CCTV tape is pulled, then back outside
 * for a cash and RP payout. Three per-machine state indices and CCTVIndex run as their own small
 * state machines on the same tick, next to MissionProgress. The Load stage arms them by setting
 * them to 0, and the mission reads their results through the GrabWash*Done flags and WipeCCTV.
 * Many stages share the same scene handles, timers and TapCount, so only one synchronized scene of
 * each kind is tracked at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanviTec.Heists;
using static LanviTec.Scaleforms.TalmeraScaleforms;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;

namespace LosSantosHeists
{
    /// <summary>
    /// Script subclass whose whole behaviour runs from the Tick handler registered in its
    /// constructor. It keeps every entity, blip, camera and scene handle of one run in fields, and
    /// these carry state from one tick to the next.
    /// </summary>
    internal class FreemodeCashEvent : Script
    {
        /// <summary>
        /// Stages of MissionProgress, advanced in the order Pick, Wait, Nearby, Load, Loot,
        /// Destory, Leave, AnimWait, Area, Passed, then back to Pick. GarageLoadOut is declared but
        /// no case in the tick switch handles it.
        /// </summary>
        private enum MissionCase
        {
            Pick,
            Wait,
            Nearby,
            Load,
            Loot,
            Destory,
            Leave,
            AnimWait,
            GarageLoadOut,
            Area,
            Passed
        }

        public static float _orbitAngle;
        /// <summary>
        /// Horizontal orbit angle in degrees that polar3DToWorld3D feeds to cosine and sine. It is
        /// static, so every instance shares it, and it keeps its value from one looting scene to
        /// the next.
        /// </summary>
        public static float _polarAngleDeg = 0f;
        /// <summary>
        /// Vertical orbit angle in degrees. At its starting value of 90 the cosine is 0, so the
        /// orbit camera begins level with its target point instead of above or below it.
        /// </summary>
        public static float _azimuthAngleDeg = 90f;
        /// <summary>
        /// Distance in metres between the orbit camera and the point it looks at, just ahead of the
        /// player.
        /// </summary>
        public static float _radius = 1.4f;
        /// <summary>
        /// Game time in ms after which, if no attack press came in, the grab scenes are set back to
        /// phase 0. Each press sets it 2000 ms ahead.
        /// </summary>
        public int IdleTimer;
        /// <summary>
        /// Game time in ms after which TapCount starts draining by one per tick.
        /// </summary>
        public int ClickTimer;
        /// <summary>
        /// Handle of the synchronized scene that plays the player, dryer and bag "grab" clips for
        /// machine 1. The matching fields for machines 2 and 3 follow. Each is created once per
        /// grab in the 69 case and then scrubbed through SET_SYNCHRONIZED_SCENE_PHASE.
        /// </summary>
        public int grabcashanim;
        public int grabcashanim2;
        public int grabcashanim3;
        /// <summary>
        /// Handle of the most recently created one-shot scene: the door charge, CCTV tape pull,
        /// machine enter or exit, or the exit kneel. Every stage that waits on sceneanim reads
        /// whichever of these was created last.
        /// </summary>
        public int sceneanim;
        /// <summary>
        /// Separate scene for the money prop during the grab. Machines 1 and 2 both write
        /// sceneanim2, and machine 3 uses sceneanim3. It is scrubbed to the same phase as the grab
        /// scene so the cash follows the player's hands.
        /// </summary>
        public int sceneanim2;
        public int sceneanim3;
        /// <summary>
        /// Looped idle scene started after the enter clip. It keeps the player, dryer, money and
        /// bag posed until the first attack press starts the grab scene.
        /// </summary>
        public int idleanim;
        public int washdonescene;
        /// <summary>
        /// Game time in ms before which Pick will not start a new event. It starts at 0, so the
        /// first event can begin at once. Passed sets it 600000 ms, ten minutes, ahead.
        /// </summary>
        public int CoolTimer;
        /// <summary>
        /// Map blip at the chosen entrance. It is created in Wait, hidden or shown in Nearby
        /// depending on LosSantosHeists.ON_MISSION, and deleted when the player reaches the door.
        /// </summary>
        public Blip RaidBlip;
        /// <summary>
        /// While true, each tick keeps a free-orbit CutsceneCam around the player. It is set when a
        /// machine's enter scene starts and cleared when that machine's grab reaches its end.
        /// </summary>
        public bool Anim_Cam;
        /// <summary>
        /// Guards the one-time creation of the grab scenes during one machine's minigame. The first
        /// attack press sends the machine index to 69, which creates the scenes and sets this flag,
        /// so later presses only move the phase. The exit stage (case 3) clears it for the next
        /// machine.
        /// </summary>
        public bool Create_CashGrab;
        public float Phase;
        /// <summary>
        /// Number of recent attack presses, kept between 0 and 4. It picks the grab scene phase and
        /// drains by one per tick once ClickTimer has passed. All three machines share it.
        /// </summary>
        public int TapCount;
        /// <summary>
        /// Index into locations for the current run, taken from GET_RANDOM_INT_IN_RANGE with a
        /// lower bound of 1. Entry 0 is therefore never used as a target. The same value picks the
        /// door-charge scene origin in Nearby.
        /// </summary>
        public int RNG;
        /// <summary>
        /// CCTV interaction state read by WipeCCTVAnim. -1 means not yet armed, 0 means waiting for
        /// the player at the desk, 1 means the tape-pull scene is playing, and 2 means done, which
        /// matches no case and so does nothing.
        /// </summary>
        public int CCTVIndex;
        /// <summary>
        /// Per-machine looting state. -1 is idle or finished. 0 waits for the player within 2 m. 1
        /// plays the enter clip. 2 runs the tap minigame. 69 creates the grab scenes once and
        /// returns to 2. 3 plays the exit clip and then marks the machine done.
        /// </summary>
        public int WashingMachine1Index;
        public int WashingMachine2Index;
        public int WashingMachine3Index;
        /// <summary>
        /// Set to 1 when the matching machine's exit scene finishes. Loot moves on only when all
        /// three are 1, and Load resets them to 0.
        /// </summary>
        public int GrabWash1Done;
        public int GrabWash2Done;
        public int GrabWash3Done;
        /// <summary>
        /// Set once the tape-pull scene ends. Leave keeps the exit blip hidden and the exit trigger
        /// closed until this is true.
        /// </summary>
        public bool WipeCCTV;
        /// <summary>
        /// Entrance positions outside, one per possible event. Entry 0 is a default vector so that
        /// indices 1 to 4 line up with the RNG values and with the four door-scene branches in
        /// Nearby.
        /// </summary>
        public List<Vector3> locations;
        public List<Vector3> bargePOS;
        private Blip Wash1Blip;
        private Blip Wash2Blip;
        private Blip Wash3Blip;
        private Blip LeaveBlip;
        /// <summary>
        /// Scripted camera whose motion comes from PLAY_SYNCHRONIZED_CAM_ANIM. A new one is created
        /// for the door charge and again for the exit kneel, and each is made the rendering camera
        /// while its scene plays.
        /// </summary>
        private Camera DEFAULT_ANIMATED_CAMERA;
        /// <summary>
        /// Free camera used while Anim_Cam is set. CamRotate moves it on each tick, and it is
        /// deleted and cleared when the grab ends.
        /// </summary>
        private Camera CutsceneCam;
        /// <summary>
        /// Desk prop whose position and rotation serve as the origin of the tape-pull scene. Its
        /// distance is also what opens the CCTV prompt.
        /// </summary>
        private Prop DeskCCTV;
        /// <summary>
        /// Cassette prop placed at the start pose of the tape-pull clip and deleted when that scene
        /// ends.
        /// </summary>
        private Prop Tape;
        /// <summary>
        /// Dryer props that the player loots. Each is replaced by a fakeWash prop at the same
        /// transform once its exit scene finishes.
        /// </summary>
        private Prop Washing_Machine_1;
        private Prop Washing_Machine_2;
        private Prop Washing_Machine_3;
        /// <summary>
        /// Cash props, one per dryer, animated with the dryer scenes and deleted when the grab
        /// reaches its end.
        /// </summary>
        private Prop Money_1;
        private Prop Money_2;
        private Prop Money_3;
        /// <summary>
        /// Temporary bag props, one per dryer, created at the player when the enter scene starts.
        /// Each is animated through enter, idle, grab and exit, then deleted.
        /// </summary>
        private Prop Bag;
        private Prop Bag2;
        private Prop Bag3;
        /// <summary>
        /// Replacement dryer props left behind after looting. They are the targets checked for
        /// Molotov damage in Destory and are deleted in AnimWait.
        /// </summary>
        private Prop fakeWash1;
        private Prop fakeWash2;
        private Prop fakeWash3;
        /// <summary>
        /// Guards created in Load. Their CheckPed is called on every tick of Loot, Destory and
        /// Leave.
        /// </summary>
        private SneakyPed sneakyPed1;
        private SneakyPed sneakyPed2;
        private SneakyPed sneakyPed3;
        private SneakyPed sneakyPed4;
        /// <summary>
        /// Result message created in Area. Passed polls it until it reports completion.
        /// </summary>
        private Midsized_Shard PassedShard;
        /// <summary>
        /// Current mission stage. As an enum field it starts at Pick, the first value.
        /// </summary>
        private MissionCase MissionProgress;

        /// <summary>
        /// Sets every state index to -1 so that no machine or CCTV logic runs until Load arms them,
        /// fills the entrance list, and subscribes the per-frame handler.
        /// </summary>
        public FreemodeCashEvent()
        {
            Anim_Cam = false;
            Create_CashGrab = false;
            Phase = 0f;
            TapCount = 0;
            RNG = 0;
            CCTVIndex = -1;
            WashingMachine1Index = -1;
            WashingMachine2Index = -1;
            WashingMachine3Index = -1;
            GrabWash1Done = 0;
            GrabWash2Done = 0;
            GrabWash3Done = 0;
            WipeCCTV = false;
            // Four entrance points after the default entry at 0. Each has a matching door-scene
            // origin in the Nearby branch for the same RNG value.
            locations = new List<Vector3>
            {
                default(Vector3),
                new Vector3(636.6358f, 2785.139f, 41.03094f),
                new Vector3(-1171.11f, -1380.735f, 3.9883f),
                new Vector3(-341.8922f, 6065.874f, 30.5223f),
                new Vector3(671.0571f, -2667.484f, 5.101066f)
            };
            bargePOS = new List<Vector3> { default(Vector3) };
            // ScriptHookVDotNet raises Tick once per script frame. All stage logic in this class
            // runs from this one handler.
            Tick += FreemodeCashEvent_Tick;
        }

        /// <summary>
        /// Turns the rendering camera around the player from mouse or stick input. It adds up to 7
        /// degrees per tick on each axis. For example, a control normal of 0.5 adds 3.5 degrees.
        /// </summary>
        public static void CamRotate()
        {
            // Reads control inputs 1 and 2 on pad 0 as disabled controls. The value is still read
            // while the game has those controls turned off.
            float num = Function.Call<float>(Hash.GET_DISABLED_CONTROL_NORMAL, 0, 1);
            float num2 = Function.Call<float>(Hash.GET_DISABLED_CONTROL_NORMAL, 0, 2);
            // Only values of 360 and above wrap back to 0. Negative angles are kept as they are,
            // which still places the camera correctly because sine and cosine repeat every 360
            // degrees.
            _polarAngleDeg += num * 7f;
            if (_polarAngleDeg >= 360f)
            {
                _polarAngleDeg = 0f;
            }

            _azimuthAngleDeg += num2 * 7f;
            if (_azimuthAngleDeg >= 360f)
            {
                _azimuthAngleDeg = 0f;
            }

            // Point 0.1 m in front of the player's origin, used both as the orbit centre and as
            // the look-at target.
            Vector3 val = Game.Player.Character.GetOffsetPosition(new Vector3(0f, 0.1f, 0f));
            Vector3 val2 = polar3DToWorld3D(val, _radius, _polarAngleDeg, _azimuthAngleDeg);
            // Writes to whichever camera is rendering at the moment. The tick assigns CutsceneCam
            // as the rendering camera after this call.
            World.RenderingCamera.Position = new Vector3(val2.X, val2.Y, val2.Z);
            World.RenderingCamera.PointAt(val);
        }

        /// <summary>
        /// Converts a radius and two angles in degrees into a world position around entityPosition.
        /// For example, with radius 1.4, polar 0 and azimuth 90, sin(90°)=1, cos(0°)=1 and
        /// cos(90°)=0, so the result is entityPosition plus 1.4 on X with the same Y and Z.
        /// </summary>
        public static Vector3 polar3DToWorld3D(Vector3 entityPosition, float radius, float polarAngleDeg, float azimuthAngleDeg)
        {
            // Degrees to radians, done in double before the trigonometry calls.
            double num = ((double)polarAngleDeg * Math.PI / 180.0);
            double num2 = ((double)azimuthAngleDeg * Math.PI / 180.0);
            // X grows with cos(polar) and Y with the negative of sin(polar), so a rising polar
            // angle moves the camera the other way round from the usual counter-clockwise
            // direction on the XY plane. Z drops as cos(azimuth) grows, so an azimuth under 90
            // puts the camera below the target.
            float num3 = entityPosition.X + radius * (float)(Math.Sin(num2) * Math.Cos(num));
            float num4 = entityPosition.Y - radius * (float)(Math.Sin(num2) * Math.Sin(num));
            float num5 = entityPosition.Z - radius * (float)Math.Cos(num2);
            return new Vector3(num3, num4, num5);
        }

        /// <summary>
        /// Advances the CCTV interaction by one step per call. It is called from the Loot, Destory
        /// and Leave stages, so the tape can be pulled at any point after the interior loads. Its
        /// only output for the mission is WipeCCTV.
        /// </summary>
        public void WipeCCTVAnim()
        {
            switch (CCTVIndex)
            {
                case 0:
                    // The desk is frozen on every tick of this state, so it stays fixed as the
                    // scene origin.
                    DeskCCTV.IsPositionFrozen = true;
                    // Help and input are checked only within 2 m of the desk. A press further away
                    // is ignored.
                    if (Game.Player.Character.Position.DistanceTo(DeskCCTV.Position) < 2f)
                    {
                        Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to wipe the CCTV");
                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            LosSantosHeists.LoadDict("anim@scripted@cbr5@ig1_cctv_tape_pull@male@");
                            // Asks for where the player must stand at the start of the "action"
                            // clip when the scene origin is the desk.
                            Vector3 val = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@cbr5@ig1_cctv_tape_pull@male@", "action", DeskCCTV.Position.X, DeskCCTV.Position.Y, DeskCCTV.Position.Z, DeskCCTV.Rotation.X, DeskCCTV.Rotation.Y, DeskCCTV.Rotation.Z, 0f, 2);
                            Vector3 val2 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@cbr5@ig1_cctv_tape_pull@male@", "action", DeskCCTV.Position.X, DeskCCTV.Position.Y, DeskCCTV.Position.Z, DeskCCTV.Rotation.X, DeskCCTV.Rotation.Y, DeskCCTV.Rotation.Z, 0f, 2);
                            // SlideTo moves the player onto the clip's start pose. The 2000 ms
                            // Script.Wait pauses this script, and with it all other stage logic in
                            // the tick, before the scene starts.
                            Game.Player.Character.Task.SlideTo(val, DeskCCTV.Rotation.Z);
                            Script.Wait(2000);
                            // The scene origin is the desk transform, so the player clip and the
                            // cassette clip line up around the desk.
                            sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, DeskCCTV.Position.X, DeskCCTV.Position.Y, DeskCCTV.Position.Z, DeskCCTV.Rotation.X, DeskCCTV.Rotation.Y, DeskCCTV.Rotation.Z);
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@cbr5@ig1_cctv_tape_pull@male@", "action", 4f, -15f, 3341, 16, 1148846080, 0);
                            // The cassette plays its own clip in the same scene. That is why Tape
                            // was placed at the cassette clip's start offset in Load.
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Tape, sceneanim, "action_cassette", "anim@scripted@cbr5@ig1_cctv_tape_pull@male@", 1f, 1f, 0, 1f);
                            // From here on the only check is for the scene's end, so presses
                            // during the clip are not handled again.
                            CCTVIndex = 1;
                        }
                    }

                    break;
                case 1:
                    // A phase just under 1 is used as the finish line, so the step runs on the
                    // first tick the clip reaches its end.
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.999f)
                    {
                        // The cassette is deleted and its field cleared, so the tape is gone after
                        // the pull.
                        if (Tape != null)
                        {
                            Tape.Delete();
                            Tape = null;
                        }

                        // Setting WipeCCTV opens the exit in Leave. CCTVIndex 2 matches no case,
                        // so further calls do nothing.
                        WipeCCTV = true;
                        Game.Player.Character.Task.ClearAll();
                        CCTVIndex = 2;
                    }

                    break;
            }
        }

        /// <summary>
        /// Per-frame driver. It first handles the orbit camera, then each machine's state in turn
        /// (1, 2, 3), then the mission stage. Any Script.Wait inside one branch holds back every
        /// later branch for that frame.
        /// </summary>
        private void FreemodeCashEvent_Tick(object sender, EventArgs e)
        {
            // When the Freemode flag is off, nothing runs. Every state keeps its value and picks
            // up again once the flag is back on.
            if (!LosSantosHeists.Freemode)
            {
                return;
            }

            // While a machine scene is active, the camera orbits the player. It uses the shared
            // static angles and radius.
            if (Anim_Cam)
            {
                Vector3 val = Game.Player.Character.GetOffsetPosition(new Vector3(0f, 0.1f, 0f));
                Vector3 val2 = Game.Player.Character.GetOffsetPosition(new Vector3(0.7f, 1.9f, 0.2f));
                Vector3 val3 = polar3DToWorld3D(val, _radius, _polarAngleDeg, _azimuthAngleDeg);
                // Camera creation is retried once per frame until a non-null camera comes back.
                // The first position comes from the current orbit angles.
                while (CutsceneCam == (Camera)null)
                {
                    CutsceneCam = World.CreateCamera(new Vector3(val3.X, val3.Y, val3.Z), new Vector3(0f, 0f, 0f), 50f);
                    Script.Wait(0);
                }

                // Orbit first, then make sure CutsceneCam is the one rendering.
                CamRotate();
                World.RenderingCamera = CutsceneCam;
            }

            // Machine 1 looting steps. The machine 2 and 3 switches below follow the same steps on
            // their own props, blips and grab scene handles.
            switch (WashingMachine1Index)
            {
                // Waiting state that is armed by Load. The prompt appears only within 2 m of this
                // machine's prop.
                case 0:
                    {
                        if (Game.Player.Character.Position.DistanceTo(Washing_Machine_1.Position) < 2f)
                        {
                            Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to steal ~g~Cash ~w~from the Washing Machine");
                            if (Game.IsControlJustPressed(GTA.Control.Context))
                            {
                                // The machine's own blip is removed as soon as looting starts, and
                                // Wash1Blip is cleared to match.
                                if (Washing_Machine_1.AttachedBlip != null)
                                {
                                    Washing_Machine_1.AttachedBlip.Delete();
                                    Wash1Blip = null;
                                }

                                LosSantosHeists.LoadDict("anim@scripted@cbr1@ig1_washmach_grab_cash@male@");
                                // Start pose of the "enter" clip when this machine's transform is
                                // the scene origin. The player is slid there before the scene
                                // begins.
                                Vector3 val4 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter", Washing_Machine_1.Position.X, Washing_Machine_1.Position.Y, Washing_Machine_1.Position.Z, Washing_Machine_1.Rotation.X, Washing_Machine_1.Rotation.Y, Washing_Machine_1.Rotation.Z, 0f, 2);
                                Vector3 val5 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter", Washing_Machine_1.Position.X, Washing_Machine_1.Position.Y, Washing_Machine_1.Position.Z, Washing_Machine_1.Rotation.X, Washing_Machine_1.Rotation.Y, Washing_Machine_1.Rotation.Z, 0f, 2);
                                Game.Player.Character.Task.SlideTo(val4, Washing_Machine_1.Rotation.Z);
                                // Gives the slide 2000 ms before the scene takes over the player.
                                // The wait pauses the whole tick.
                                Script.Wait(2000);
                                Anim_Cam = true;
                                // Called here and paired with AddDuffel when the exit scene ends,
                                // around the period when the scene's own bag prop is in use.
                                OnTheGoLooting.trollygrabs.DelDuffel();
                                // Bag prop created at the player. The enter, idle, grab and exit
                                // clips then pose it.
                                Bag = World.CreateProp(LosSantosHeists.RequestModel("ch_p_m_bag_var02_arm_s"), Game.Player.Character.Position, Game.Player.Character.Rotation, false, false);
                                // The enter scene is created at the machine. The player, dryer,
                                // cash and bag each play the matching "enter" clip in it.
                                sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_1.Position.X, Washing_Machine_1.Position.Y, Washing_Machine_1.Position.Z, Washing_Machine_1.Rotation.X, Washing_Machine_1.Rotation.Y, Washing_Machine_1.Rotation.Z);
                                Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter", 4f, -15f, 3341, 16, 1148846080, 0);
                                Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Washing_Machine_1, sceneanim, "enter_dryer", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, 1f, 0, 1f);
                                Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Money_1, sceneanim, "enter_dryermoney", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                                Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, sceneanim, "enter_bag", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                                // From here the code only waits for the enter clip to finish.
                                WashingMachine1Index = 1;
                            }
                        }

                        break;
                    }
                case 1:
                    // When the enter clip finishes, a looped idle scene holds everyone in place
                    // until the first tap.
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.999f)
                    {
                        // Sets the grab scenes back to phase 0 before the minigame begins. At this
                        // point they hold whatever handles were stored before.
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim, 0f);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 0f);
                        idleanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_1.Position.X, Washing_Machine_1.Position.Y, Washing_Machine_1.Position.Z, Washing_Machine_1.Rotation.X, Washing_Machine_1.Rotation.Y, Washing_Machine_1.Rotation.Z);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, idleanim, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "idle", 4f, -15f, 3341, 16, 1148846080, 0);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Washing_Machine_1, idleanim, "idle_dryer", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, 1f, 0, 1f);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Money_1, idleanim, "idle_dryermoney", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1000f, 1000f);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, idleanim, "idle_bag", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                        // Looping keeps the idle pose going for as long as the player waits before
                        // pressing attack.
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, idleanim, true);
                        WashingMachine1Index = 2;
                    }

                    break;
                // Tap minigame. Each attack press adds to TapCount, and the count picks how far
                // the grab clip plays.
                case 2:
                    {
                        Screen.ShowHelpText("Repeatedly tap ~INPUT_ATTACK~ to quickly grab the cash.", -1, false);
                        // Pressing stops the drain, because ClickTimer is pushed 2500 ms ahead on
                        // each press. Example: one press at 10000 ms gives TapCount 1, and if
                        // there is no press after that, TapCount drops to 0 on the first tick
                        // after 12500 ms.
                        if (TapCount > 0 && Game.GameTime > ClickTimer)
                        {
                            TapCount--;
                        }

                        if (Game.IsControlJustPressed(GTA.Control.Attack))
                        {
                            // Capped at 4, which is the count that moves the grab scene to its
                            // end.
                            if (TapCount < 4)
                            {
                                TapCount++;
                            }

                            // Phase table for the count: 1 gives 0.4, 2 gives 0.5, 3 gives 0.8 and
                            // 4 gives 1.0. Each press jumps the clip forward rather than letting
                            // it play on its own.
                            if (TapCount == 1)
                            {
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim, 0.4f);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 0.4f);
                            }

                            if (TapCount == 2)
                            {
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim, 0.5f);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 0.5f);
                            }

                            if (TapCount == 3)
                            {
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim, 0.8f);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 0.8f);
                            }

                            if (TapCount == 4)
                            {
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim, 1f);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 1f);
                            }

                            // Every press restarts both timers. Decay starts 2500 ms later, and
                            // the scene phase reset 2000 ms later.
                            ClickTimer = Game.GameTime + 2500;
                            IdleTimer = Game.GameTime + 2000;
                            // The first press of a grab sends the state to 69, which builds the
                            // grab scenes on the next tick. After that, Create_CashGrab keeps
                            // later presses in this state.
                            if (!Create_CashGrab)
                            {
                                WashingMachine1Index = 69;
                            }
                        }

                        // After 2000 ms with no press, the grab scenes go back to phase 0. The
                        // player must then tap again to build the clip up.
                        if (!Game.IsControlJustPressed(GTA.Control.Attack) && Game.GameTime > IdleTimer)
                        {
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim, 0f);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 0f);
                        }

                        // The grab counts as done once the grab scene reaches its end, normally
                        // when the fourth quick press sets phase 1.
                        if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(grabcashanim) > 0.999f)
                        {
                            // The orbit camera is turned off and the view returns to the gameplay
                            // camera before the exit clip.
                            Anim_Cam = false;
                            World.RenderingCamera = null;
                            if (Money_1 != null)
                            {
                                Money_1.Delete();
                                Money_1 = null;
                            }

                            if (CutsceneCam != (Camera)null)
                            {
                                CutsceneCam.Delete();
                                CutsceneCam = null;
                            }

                            // A new one-shot scene for the "exit" clips of player, dryer and bag.
                            // The cash prop was deleted just above, so it is not part of this
                            // scene.
                            sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_1.Position.X, Washing_Machine_1.Position.Y, Washing_Machine_1.Position.Z, Washing_Machine_1.Rotation.X, Washing_Machine_1.Rotation.Y, Washing_Machine_1.Rotation.Z);
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "exit", 4f, -15f, 3341, 16, 1148846080, 0);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Washing_Machine_1, sceneanim, "exit_dryer", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, 1f, 0, 1f);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, sceneanim, "exit_bag", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                            WashingMachine1Index = 3;
                        }

                        break;
                    }
                case 3:
                    // After the exit clip ends, the dryer is swapped for the opened model, the bag
                    // is removed, and the machine is marked done.
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.999f)
                    {
                        Create_CashGrab = false;
                        // The replacement prop is created at the old prop's transform before that
                        // prop is deleted, because its position and rotation are read from the old
                        // prop.
                        fakeWash1 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_dryer_op_01a"), Washing_Machine_1.Position, Washing_Machine_1.Rotation, false, false);
                        if (Washing_Machine_1 != null)
                        {
                            Washing_Machine_1.Delete();
                            Washing_Machine_1 = null;
                        }

                        if (Bag != null)
                        {
                            Bag.Delete();
                            Bag = null;
                        }

                        // Paired with the DelDuffel call made when this machine's enter scene
                        // started.
                        OnTheGoLooting.trollygrabs.AddDuffel();
                        Game.Player.Character.Task.ClearAll();
                        // Marks this machine as looted for Loot's check. Index -1 stops the switch
                        // from running again for it.
                        GrabWash1Done = 1;
                        WashingMachine1Index = -1;
                    }

                    break;
                // Reached after the first press of a grab. It builds the grab scene for the
                // player, dryer and bag and a separate scene for the cash, starts both at phase
                // 0.5, and hands control back to the minigame.
                case 69:
                    grabcashanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_1.Position.X, Washing_Machine_1.Position.Y, Washing_Machine_1.Position.Z, Washing_Machine_1.Rotation.X, Washing_Machine_1.Rotation.Y, Washing_Machine_1.Rotation.Z);
                    sceneanim2 = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_1.Position.X, Washing_Machine_1.Position.Y, Washing_Machine_1.Position.Z, Washing_Machine_1.Rotation.X, Washing_Machine_1.Rotation.Y, Washing_Machine_1.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, grabcashanim, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "grab", 4f, -15f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Washing_Machine_1, grabcashanim, "grab_dryer", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, 1f, 0, 1f);
                    // The cash plays in the second scene, so it is scrubbed through its own handle
                    // next to the grab scene.
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Money_1, sceneanim2, "grab_dryermoney", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1000f, 1000f);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag, grabcashanim, "grab_bag", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim, 0.5f);
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 0.5f);
                    // Stops further presses from creating these scenes again until the exit stage
                    // clears the flag.
                    Create_CashGrab = true;
                    WashingMachine1Index = 2;
                    break;
            }

            // Machine 2 goes through the same states as machine 1, using Washing_Machine_2,
            // Money_2, Bag2, Wash2Blip and grabcashanim2. It shares sceneanim2 for the cash scene.
            switch (WashingMachine2Index)
            {
                case 0:
                    {
                        if (Game.Player.Character.Position.DistanceTo(Washing_Machine_2.Position) < 2f)
                        {
                            Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to steal ~g~Cash ~w~from the Washing Machine");
                            if (Game.IsControlJustPressed(GTA.Control.Context))
                            {
                                if (Washing_Machine_2.AttachedBlip != null)
                                {
                                    Washing_Machine_2.AttachedBlip.Delete();
                                    Wash2Blip = null;
                                }

                                LosSantosHeists.LoadDict("anim@scripted@cbr1@ig1_washmach_grab_cash@male@");
                                Vector3 val6 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter", Washing_Machine_2.Position.X, Washing_Machine_2.Position.Y, Washing_Machine_2.Position.Z, Washing_Machine_2.Rotation.X, Washing_Machine_2.Rotation.Y, Washing_Machine_2.Rotation.Z, 0f, 2);
                                Vector3 val7 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter", Washing_Machine_2.Position.X, Washing_Machine_2.Position.Y, Washing_Machine_2.Position.Z, Washing_Machine_2.Rotation.X, Washing_Machine_2.Rotation.Y, Washing_Machine_2.Rotation.Z, 0f, 2);
                                Game.Player.Character.Task.SlideTo(val6, Washing_Machine_2.Rotation.Z);
                                Script.Wait(2000);
                                Anim_Cam = true;
                                OnTheGoLooting.trollygrabs.DelDuffel();
                                Bag2 = World.CreateProp(LosSantosHeists.RequestModel("ch_p_m_bag_var02_arm_s"), Game.Player.Character.Position, Game.Player.Character.Rotation, false, false);
                                sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_2.Position.X, Washing_Machine_2.Position.Y, Washing_Machine_2.Position.Z, Washing_Machine_2.Rotation.X, Washing_Machine_2.Rotation.Y, Washing_Machine_2.Rotation.Z);
                                Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter", 4f, -15f, 3341, 16, 1148846080, 0);
                                Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Washing_Machine_2, sceneanim, "enter_dryer", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, 1f, 0, 1f);
                                Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Money_2, sceneanim, "enter_dryermoney", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                                Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag2, sceneanim, "enter_bag", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                                WashingMachine2Index = 1;
                            }
                        }

                        break;
                    }
                case 1:
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.999f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim, 0f);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 0f);
                        idleanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_2.Position.X, Washing_Machine_2.Position.Y, Washing_Machine_2.Position.Z, Washing_Machine_2.Rotation.X, Washing_Machine_2.Rotation.Y, Washing_Machine_2.Rotation.Z);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, idleanim, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "idle", 4f, -15f, 3341, 16, 1148846080, 0);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Washing_Machine_2, idleanim, "idle_dryer", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, 1f, 0, 1f);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Money_2, idleanim, "idle_dryermoney", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1000f, 1000f);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag2, idleanim, "idle_bag", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, idleanim, true);
                        WashingMachine2Index = 2;
                    }

                    break;
                case 2:
                    {
                        // Same tap table as machine 1: counts 1 to 4 give phases 0.4, 0.5, 0.8 and
                        // 1.0 on grabcashanim2 and sceneanim2.
                        Screen.ShowHelpText("Repeatedly tap ~INPUT_ATTACK~ to quickly grab the cash.", -1, false);
                        if (TapCount > 0 && Game.GameTime > ClickTimer)
                        {
                            TapCount--;
                        }

                        if (Game.IsControlJustPressed(GTA.Control.Attack))
                        {
                            if (TapCount < 4)
                            {
                                TapCount++;
                            }

                            if (TapCount == 1)
                            {
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim2, 0.4f);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 0.4f);
                            }

                            if (TapCount == 2)
                            {
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim2, 0.5f);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 0.5f);
                            }

                            if (TapCount == 3)
                            {
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim2, 0.8f);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 0.8f);
                            }

                            if (TapCount == 4)
                            {
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim2, 1f);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 1f);
                            }

                            ClickTimer = Game.GameTime + 2500;
                            IdleTimer = Game.GameTime + 2000;
                            if (!Create_CashGrab)
                            {
                                WashingMachine2Index = 69;
                            }
                        }

                        if (!Game.IsControlJustPressed(GTA.Control.Attack) && Game.GameTime > IdleTimer)
                        {
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim2, 0f);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 0f);
                        }

                        // The grab finishes on grabcashanim2 reaching its end, then the exit scene
                        // is started at machine 2.
                        if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(grabcashanim2) > 0.999f)
                        {
                            Anim_Cam = false;
                            World.RenderingCamera = null;
                            if (Money_2 != null)
                            {
                                Money_2.Delete();
                                Money_2 = null;
                            }

                            if (CutsceneCam != (Camera)null)
                            {
                                CutsceneCam.Delete();
                                CutsceneCam = null;
                            }

                            sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_2.Position.X, Washing_Machine_2.Position.Y, Washing_Machine_2.Position.Z, Washing_Machine_2.Rotation.X, Washing_Machine_2.Rotation.Y, Washing_Machine_2.Rotation.Z);
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "exit", 4f, -15f, 3341, 16, 1148846080, 0);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Washing_Machine_2, sceneanim, "exit_dryer", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, 1f, 0, 1f);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag2, sceneanim, "exit_bag", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                            WashingMachine2Index = 3;
                        }

                        break;
                    }
                case 3:
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.999f)
                    {
                        // Clears Create_CashGrab so the next machine's first press builds fresh
                        // grab scenes.
                        Create_CashGrab = false;
                        fakeWash2 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_dryer_op_01a"), Washing_Machine_2.Position, Washing_Machine_2.Rotation, false, false);
                        if (Washing_Machine_2 != null)
                        {
                            Washing_Machine_2.Delete();
                            Washing_Machine_2 = null;
                        }

                        if (Bag2 != null)
                        {
                            Bag2.Delete();
                            Bag2 = null;
                        }

                        OnTheGoLooting.trollygrabs.AddDuffel();
                        Game.Player.Character.Task.ClearAll();
                        GrabWash2Done = 1;
                        WashingMachine2Index = -1;
                    }

                    break;
                // Builds machine 2's grab scenes. It overwrites sceneanim2, the same field used
                // for machine 1's cash scene.
                case 69:
                    grabcashanim2 = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_2.Position.X, Washing_Machine_2.Position.Y, Washing_Machine_2.Position.Z, Washing_Machine_2.Rotation.X, Washing_Machine_2.Rotation.Y, Washing_Machine_2.Rotation.Z);
                    sceneanim2 = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_2.Position.X, Washing_Machine_2.Position.Y, Washing_Machine_2.Position.Z, Washing_Machine_2.Rotation.X, Washing_Machine_2.Rotation.Y, Washing_Machine_2.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, grabcashanim2, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "grab", 4f, -15f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Washing_Machine_2, grabcashanim2, "grab_dryer", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, 1f, 0, 1f);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Money_2, sceneanim2, "grab_dryermoney", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1000f, 1000f);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag2, grabcashanim2, "grab_bag", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim2, 0.5f);
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 0.5f);
                    Create_CashGrab = true;
                    WashingMachine2Index = 2;
                    break;
            }

            // Machine 3 goes through the same states using Washing_Machine_3, Money_3, Bag3,
            // Wash3Blip, grabcashanim3 and sceneanim3.
            switch (WashingMachine3Index)
            {
                case 0:
                    {
                        if (Game.Player.Character.Position.DistanceTo(Washing_Machine_3.Position) < 2f)
                        {
                            Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to steal ~g~Cash ~w~from the Washing Machine");
                            if (Game.IsControlJustPressed(GTA.Control.Context))
                            {
                                if (Washing_Machine_3.AttachedBlip != null)
                                {
                                    Washing_Machine_3.AttachedBlip.Delete();
                                    Wash3Blip = null;
                                }

                                LosSantosHeists.LoadDict("anim@scripted@cbr1@ig1_washmach_grab_cash@male@");
                                Vector3 val8 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter", Washing_Machine_3.Position.X, Washing_Machine_3.Position.Y, Washing_Machine_3.Position.Z, Washing_Machine_3.Rotation.X, Washing_Machine_3.Rotation.Y, Washing_Machine_3.Rotation.Z, 0f, 2);
                                Vector3 val9 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter", Washing_Machine_3.Position.X, Washing_Machine_3.Position.Y, Washing_Machine_3.Position.Z, Washing_Machine_3.Rotation.X, Washing_Machine_3.Rotation.Y, Washing_Machine_3.Rotation.Z, 0f, 2);
                                Game.Player.Character.Task.SlideTo(val8, Washing_Machine_3.Rotation.Z);
                                Script.Wait(2000);
                                Anim_Cam = true;
                                OnTheGoLooting.trollygrabs.DelDuffel();
                                Bag3 = World.CreateProp(LosSantosHeists.RequestModel("ch_p_m_bag_var02_arm_s"), Game.Player.Character.Position, Game.Player.Character.Rotation, false, false);
                                sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_3.Position.X, Washing_Machine_3.Position.Y, Washing_Machine_3.Position.Z, Washing_Machine_3.Rotation.X, Washing_Machine_3.Rotation.Y, Washing_Machine_3.Rotation.Z);
                                Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter", 4f, -15f, 3341, 16, 1148846080, 0);
                                Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Washing_Machine_3, sceneanim, "enter_dryer", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, 1f, 0, 1f);
                                Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Money_3, sceneanim, "enter_dryermoney", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                                Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag3, sceneanim, "enter_bag", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                                WashingMachine3Index = 1;
                            }
                        }

                        break;
                    }
                case 1:
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.999f)
                    {
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim, 0f);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim2, 0f);
                        idleanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_3.Position.X, Washing_Machine_3.Position.Y, Washing_Machine_3.Position.Z, Washing_Machine_3.Rotation.X, Washing_Machine_3.Rotation.Y, Washing_Machine_3.Rotation.Z);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, idleanim, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "idle", 4f, -15f, 3341, 16, 1148846080, 0);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Washing_Machine_3, idleanim, "idle_dryer", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, 1f, 0, 1f);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Money_3, idleanim, "idle_dryermoney", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1000f, 1000f);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag3, idleanim, "idle_bag", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, idleanim, true);
                        WashingMachine3Index = 2;
                    }

                    break;
                case 2:
                    {
                        // Same tap table as the other machines, applied to grabcashanim3 and
                        // sceneanim3.
                        Screen.ShowHelpText("Repeatedly tap ~INPUT_ATTACK~ to quickly grab the cash.", -1, false);
                        if (TapCount > 0 && Game.GameTime > ClickTimer)
                        {
                            TapCount--;
                        }

                        if (Game.IsControlJustPressed(GTA.Control.Attack))
                        {
                            if (TapCount < 4)
                            {
                                TapCount++;
                            }

                            if (TapCount == 1)
                            {
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim3, 0.4f);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim3, 0.4f);
                            }

                            if (TapCount == 2)
                            {
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim3, 0.5f);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim3, 0.5f);
                            }

                            if (TapCount == 3)
                            {
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim3, 0.8f);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim3, 0.8f);
                            }

                            if (TapCount == 4)
                            {
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim3, 1f);
                                Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim3, 1f);
                            }

                            ClickTimer = Game.GameTime + 2500;
                            IdleTimer = Game.GameTime + 2000;
                            if (!Create_CashGrab)
                            {
                                WashingMachine3Index = 69;
                            }
                        }

                        if (!Game.IsControlJustPressed(GTA.Control.Attack) && Game.GameTime > IdleTimer)
                        {
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim3, 0f);
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim3, 0f);
                        }

                        // The grab finishes on grabcashanim3 reaching its end, then the exit scene
                        // is started at machine 3.
                        if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(grabcashanim3) > 0.999f)
                        {
                            Anim_Cam = false;
                            World.RenderingCamera = null;
                            if (Money_3 != null)
                            {
                                Money_3.Delete();
                                Money_3 = null;
                            }

                            if (CutsceneCam != (Camera)null)
                            {
                                CutsceneCam.Delete();
                                CutsceneCam = null;
                            }

                            sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_3.Position.X, Washing_Machine_3.Position.Y, Washing_Machine_3.Position.Z, Washing_Machine_3.Rotation.X, Washing_Machine_3.Rotation.Y, Washing_Machine_3.Rotation.Z);
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "exit", 4f, -15f, 3341, 16, 1148846080, 0);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Washing_Machine_3, sceneanim, "exit_dryer", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, 1f, 0, 1f);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag3, sceneanim, "exit_bag", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                            WashingMachine3Index = 3;
                        }

                        break;
                    }
                case 3:
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.999f)
                    {
                        // Clears Create_CashGrab, swaps in the opened dryer, removes Bag3, and
                        // marks machine 3 done.
                        Create_CashGrab = false;
                        fakeWash3 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_dryer_op_01a"), Washing_Machine_3.Position, Washing_Machine_3.Rotation, false, false);
                        if (Washing_Machine_3 != null)
                        {
                            Washing_Machine_3.Delete();
                            Washing_Machine_3 = null;
                        }

                        if (Bag3 != null)
                        {
                            Bag3.Delete();
                            Bag3 = null;
                        }

                        OnTheGoLooting.trollygrabs.AddDuffel();
                        Game.Player.Character.Task.ClearAll();
                        GrabWash3Done = 1;
                        WashingMachine3Index = -1;
                    }

                    break;
                // Builds machine 3's grab and cash scenes at phase 0.5 and returns to the minigame
                // state.
                case 69:
                    grabcashanim3 = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_3.Position.X, Washing_Machine_3.Position.Y, Washing_Machine_3.Position.Z, Washing_Machine_3.Rotation.X, Washing_Machine_3.Rotation.Y, Washing_Machine_3.Rotation.Z);
                    sceneanim3 = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Washing_Machine_3.Position.X, Washing_Machine_3.Position.Y, Washing_Machine_3.Position.Z, Washing_Machine_3.Rotation.X, Washing_Machine_3.Rotation.Y, Washing_Machine_3.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, grabcashanim3, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "grab", 4f, -15f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Washing_Machine_3, grabcashanim3, "grab_dryer", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, 1f, 0, 1f);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Money_3, sceneanim3, "grab_dryermoney", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1000f, 1000f);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Bag3, grabcashanim3, "grab_bag", "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", 1f, -1f, 0, 1148846080);
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, grabcashanim3, 0.5f);
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, sceneanim3, 0.5f);
                    Create_CashGrab = true;
                    WashingMachine3Index = 2;
                    break;
            }

            // Main mission stages. They run after the machine switches on the same tick.
            switch (MissionProgress)
            {
                // A new event is chosen only after the cooldown and only while no other mission is
                // active.
                case MissionCase.Pick:
                    if (Game.GameTime > CoolTimer && !LosSantosHeists.ON_MISSION)
                    {
                        // The index starts at 1, so the default entry at locations[0] is skipped.
                        int num = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 4);
                        RNG = num;
                        MissionProgress = MissionCase.Wait;
                    }

                    break;
                case MissionCase.Wait:
                    // The blip and announcement appear only once the player is within 2000 m of
                    // the chosen entrance and no mission is active.
                    if (Game.Player.Character.Position.DistanceTo(locations[RNG]) < 2000f && !LosSantosHeists.ON_MISSION)
                    {
                        // Created only once and added to LosSantosHeists' blip list. The styling
                        // below then runs on it in the same tick.
                        if (RaidBlip == null)
                        {
                            RaidBlip = World.CreateBlip(locations[RNG]);
                            LosSantosHeists.AddBlipList(RaidBlip);
                        }

                        // The styling, help text and minimap flash are done once here, because the
                        // stage moves on to Nearby at the end of this block.
                        if (RaidBlip != null)
                        {
                            RaidBlip.Sprite = (BlipSprite)272;
                            RaidBlip.Color = BlipColor.Green;
                            RaidBlip.Name = "Counterfeit Cash Business";
                            Screen.ShowHelpText("A Counterfeit Cash Business is nearby at ~HUD_COLOUR_GREEN~~BLIP_CASH_PICKUP~~s~. Break into it to earn Cash and RP!", 15000, true);
                            Function.Call(Hash.FLASH_MINIMAP_DISPLAY);
                            RaidBlip.IsFlashing = true;
                            RaidBlip.FlashTimeLeft = 5000;
                            MissionProgress = MissionCase.Nearby;
                        }
                    }

                    break;
                case MissionCase.Nearby:
                    // The entrance blip is hidden while another mission is active and shown again
                    // when none is.
                    if (RaidBlip.Alpha != 0 && LosSantosHeists.ON_MISSION)
                    {
                        RaidBlip.Alpha = 0;
                    }

                    if (RaidBlip.Alpha != 255 && !LosSantosHeists.ON_MISSION)
                    {
                        RaidBlip.Alpha = 255;
                    }

                    // A ground marker is drawn within 100 m, so the 3 m trigger point can be seen.
                    if (Game.Player.Character.Position.DistanceTo(locations[RNG]) < 100f)
                    {
                        World.DrawMarker(MarkerType.VerticalCylinder, locations[RNG], Vector3.Zero, Vector3.Zero, new Vector3(0.5f, 0.5f, 0.7f), Color.FromArgb(189, 156, 9));
                    }

                    // Entering within 3 m, when no mission is active, starts the break-in.
                    if (Game.Player.Character.Position.DistanceTo(locations[RNG]) < 3f && !LosSantosHeists.ON_MISSION)
                    {
                        if (RaidBlip != null)
                        {
                            RaidBlip.Delete();
                            RaidBlip = null;
                        }

                        // Called when the break-in starts.
                        OnTheGoLooting.trollygrabs.AddDuffel();
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "BIKER_DEFEND_POLICE_RAID_START");
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "BIKER_DEFEND_POLICE_RAID_FIGHT");
                        // Clears any wanted level and sets the maximum to 0 for the whole robbery.
                        // Area puts the maximum back to 5.
                        Game.Player.WantedLevel = 0;
                        Function.Call(Hash.SET_MAX_WANTED_LEVEL, 0);
                        LosSantosHeists.HudandRadar(false, false);
                        // A new animated camera for the door-charge clip. HUD and radar are hidden
                        // first, and the camera is made the rendering camera below.
                        DEFAULT_ANIMATED_CAMERA = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);
                        LosSantosHeists.LoadDict("anim@door_trans@hinge_l@");
                        // Each entrance has its own door-scene origin and heading. If RNG matches
                        // none of the branches, sceneanim keeps its previous handle.
                        if (RNG == 1)
                        {
                            sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, 636.5555f, 2786.142f, 42.7f, 0f, 0f, 4.16257f);
                        }

                        if (RNG == 2)
                        {
                            sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, -1170.508f, -1380.995f, 5.4f, 0f, 0f, -141f);
                        }

                        if (RNG == 3)
                        {
                            sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, -342.1024f, 6065.346f, 32f, 0f, 0f, 132f);
                        }

                        if (RNG == 4)
                        {
                            sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, 672.2554f, -2667.14f, 7f, 0f, 0f, 269f);
                        }

                        // The player and camera play the paired "charge" clips in one scene, so
                        // the camera shot follows the player's shoulder charge.
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@door_trans@hinge_l@", "charge_player1", 4f, -15f, 3341, 16, 1148846080, 0);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "charge_cam_left", "anim@door_trans@hinge_l@", 1f, -1f, 0, 1148846080);
                        World.RenderingCamera = DEFAULT_ANIMATED_CAMERA;
                        Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "dlc_h4_Prep_FC_Sounds", -1, true);
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Barge_Door", "dlc_h4_Prep_FC_Sounds", true);
                        // One jolt shake on the animated camera, started at the same time as the
                        // door sound.
                        DEFAULT_ANIMATED_CAMERA.Shake(CameraShake.Jolt, 0.5f);
                        MissionProgress = MissionCase.Load;
                    }

                    break;
                case MissionCase.Load:
                    // At phase 0.6 of the door charge, before the clip ends, the screen fades and
                    // the interior is set up behind the black screen.
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.6f)
                    {
                        // Script.Wait(1000) lets the 1000 ms fade-out finish before the HUD comes
                        // back and the camera returns to gameplay.
                        Screen.FadeOut(1000);
                        Script.Wait(1000);
                        LosSantosHeists.HudandRadar(true, true);
                        World.RenderingCamera = null;
                        // Loads the interior where the dryer and CCTV props are placed below.
                        Function.Call(Hash.REQUEST_IPL, "bkr_biker_interior_placement_interior_5_biker_dlc_int_ware04_milo");
                        LosSantosHeists.LoadDict("anim@scripted@cbr1@ig1_washmach_grab_cash@male@");
                        LosSantosHeists.LoadDict("anim@scripted@cbr5@ig1_cctv_tape_pull@male@");
                        // The desk goes in first, because the cassette's start pose is computed
                        // from the desk's transform.
                        DeskCCTV = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_desktop_01a"), new Vector3(1120.125f, -3197.651f, -41.39404f), new Vector3(0f, 0f, 180.2f), false, false);
                        // Start pose of the "action_cassette" clip when the desk is the scene
                        // origin. The tape is created there so the tape-pull clip starts from
                        // where the cassette sits.
                        Vector3 val10 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@cbr5@ig1_cctv_tape_pull@male@", "action_cassette", DeskCCTV.Position.X, DeskCCTV.Position.Y, DeskCCTV.Position.Z, DeskCCTV.Rotation.X, DeskCCTV.Rotation.Y, DeskCCTV.Rotation.Z, 0f, 2);
                        Vector3 val11 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@cbr5@ig1_cctv_tape_pull@male@", "action_cassette", DeskCCTV.Position.X, DeskCCTV.Position.Y, DeskCCTV.Position.Z, DeskCCTV.Rotation.X, DeskCCTV.Rotation.Y, DeskCCTV.Rotation.Z, 0f, 2);
                        Tape = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_cassette_01a"), val10, val11, false, false);
                        // No collision and a frozen position keep the cassette in that pose until
                        // the scene moves it.
                        Tape.IsCollisionEnabled = false;
                        Tape.IsPositionFrozen = true;
                        // Two dryers face one way and the third faces the other way, set by its
                        // heading of 179.921.
                        Washing_Machine_1 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_prtmachine_dryer_op"), new Vector3(1123.015f, -3193.861f, -41.37185f), new Vector3(0f, 0f, 360f), false, false);
                        Washing_Machine_2 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_prtmachine_dryer_op"), new Vector3(1124.885f, -3193.861f, -41.39572f), new Vector3(0f, 0f, 360f), false, false);
                        Washing_Machine_3 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_prtmachine_dryer_op"), new Vector3(1123f, -3198.5f, -41.38998f), new Vector3(0f, 0f, 179.921f), false, false);
                        // Each cash prop is placed at the start pose of "enter_dryermoney" for its
                        // own dryer and frozen, so it sits inside the drum until the enter scene
                        // moves it.
                        Vector3 val12 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter_dryermoney", Washing_Machine_1.Position.X, Washing_Machine_1.Position.Y, Washing_Machine_1.Position.Z, Washing_Machine_1.Rotation.X, Washing_Machine_1.Rotation.Y, Washing_Machine_1.Rotation.Z, 0f, 2);
                        Vector3 val13 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter_dryermoney", Washing_Machine_1.Position.X, Washing_Machine_1.Position.Y, Washing_Machine_1.Position.Z, Washing_Machine_1.Rotation.X, Washing_Machine_1.Rotation.Y, Washing_Machine_1.Rotation.Z, 0f, 2);
                        Money_1 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_money_dry_01a"), val12, val13, false, false);
                        Money_1.IsPositionFrozen = true;
                        Vector3 val14 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter_dryermoney", Washing_Machine_2.Position.X, Washing_Machine_2.Position.Y, Washing_Machine_2.Position.Z, Washing_Machine_2.Rotation.X, Washing_Machine_2.Rotation.Y, Washing_Machine_2.Rotation.Z, 0f, 2);
                        Vector3 val15 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter_dryermoney", Washing_Machine_2.Position.X, Washing_Machine_2.Position.Y, Washing_Machine_2.Position.Z, Washing_Machine_2.Rotation.X, Washing_Machine_2.Rotation.Y, Washing_Machine_2.Rotation.Z, 0f, 2);
                        Money_2 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_money_dry_01a"), val14, val15, false, false);
                        Money_2.IsPositionFrozen = true;
                        Vector3 val16 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter_dryermoney", Washing_Machine_3.Position.X, Washing_Machine_3.Position.Y, Washing_Machine_3.Position.Z, Washing_Machine_3.Rotation.X, Washing_Machine_3.Rotation.Y, Washing_Machine_3.Rotation.Z, 0f, 2);
                        Vector3 val17 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@cbr1@ig1_washmach_grab_cash@male@", "enter_dryermoney", Washing_Machine_3.Position.X, Washing_Machine_3.Position.Y, Washing_Machine_3.Position.Z, Washing_Machine_3.Rotation.X, Washing_Machine_3.Rotation.Y, Washing_Machine_3.Rotation.Z, 0f, 2);
                        Money_3 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_money_dry_01a"), val16, val17, false, false);
                        Money_3.IsPositionFrozen = true;
                        // The player is teleported into the interior before the fade-in.
                        Game.Player.Character.Position = new Vector3(1136.395f, -3197.646f, -39.67091f);
                        // Setting these indices to 0 arms the CCTV and all three machine prompts.
                        // The done flags and WipeCCTV are reset so each run starts clean.
                        CCTVIndex = 0;
                        WashingMachine1Index = 0;
                        WashingMachine2Index = 0;
                        WashingMachine3Index = 0;
                        GrabWash1Done = 0;
                        GrabWash2Done = 0;
                        GrabWash3Done = 0;
                        WipeCCTV = false;
                        // Each machine blip is created only if its field is empty, then styled.
                        // The looting step deletes it when that machine is started.
                        if (Wash1Blip == null)
                        {
                            Wash1Blip = Washing_Machine_1.AddBlip();
                            LosSantosHeists.AddBlipList(Wash1Blip);
                        }

                        if (Wash1Blip != null)
                        {
                            Wash1Blip.Sprite = BlipSprite.Standard;
                            Wash1Blip.Color = BlipColor.Green;
                            Wash1Blip.Name = "Washing Machine";
                            Wash1Blip.Scale = 0.7f;
                        }

                        if (Wash2Blip == null)
                        {
                            Wash2Blip = Washing_Machine_2.AddBlip();
                            LosSantosHeists.AddBlipList(Wash2Blip);
                        }

                        if (Wash2Blip != null)
                        {
                            Wash2Blip.Sprite = BlipSprite.Standard;
                            Wash2Blip.Color = BlipColor.Green;
                            Wash2Blip.Name = "Washing Machine";
                            Wash2Blip.Scale = 0.7f;
                        }

                        if (Wash3Blip == null)
                        {
                            Wash3Blip = Washing_Machine_3.AddBlip();
                            LosSantosHeists.AddBlipList(Wash3Blip);
                        }

                        if (Wash3Blip != null)
                        {
                            Wash3Blip.Sprite = BlipSprite.Standard;
                            Wash3Blip.Color = BlipColor.Green;
                            Wash3Blip.Name = "Washing Machine";
                            Wash3Blip.Scale = 0.7f;
                        }

                        // Four armed guards at fixed interior positions. The arguments after the
                        // heading are passed to SneakyPed as given.
                        sneakyPed1 = new SneakyPed(PedHash.Korean01GMY, new Vector3(1129.714f, -3197.817f, -39.67107f), 89.57544f, 3f, 3f, 3f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        sneakyPed2 = new SneakyPed(PedHash.Korean01GMY, new Vector3(1129.433f, -3194.404f, -40.3931f), 0.2763474f, 3f, 3f, 3f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        sneakyPed3 = new SneakyPed(PedHash.Korean01GMY, new Vector3(1119.478f, -3194.71f, -40.40525f), 122.7815f, 3f, 3f, 3f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        sneakyPed4 = new SneakyPed(PedHash.Korean01GMY, new Vector3(1117.563f, -3196.031f, -40.40503f), 122.7815f, 3f, 3f, 3f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
                        // The respawn point is cleared, then after a 50 ms wait set inside the
                        // interior with a heading, so a death during the robbery puts the player
                        // back inside.
                        Respawn._CLEAR_PLAYER_SPAWN();
                        Script.Wait(50);
                        Respawn._SET_PLAYER_SPAWN(new Respawn.Vector4(1135.66f, -3197.566f, -39.68112f, 89.1164f));
                        // The fade-in starts after all props, blips and guards exist.
                        Screen.FadeIn(1000);
                        MissionProgress = MissionCase.Loot;
                    }

                    break;
                // Loot stage. The CCTV and guard updates run on every tick while the machine
                // switches above do the looting.
                case MissionCase.Loot:
                    Screen.ShowSubtitle("Loot the ~g~Washing Machines ~w~for Cash.");
                    WipeCCTVAnim();
                    sneakyPed1.CheckPed();
                    sneakyPed2.CheckPed();
                    sneakyPed3.CheckPed();
                    sneakyPed4.CheckPed();
                    // Moves on only when all three machines have finished their exit scenes.
                    if (GrabWash1Done == 1 && GrabWash2Done == 1 && GrabWash3Done == 1)
                    {
                        MissionProgress = MissionCase.Destory;
                    }

                    break;
                // Destroy stage. The three opened dryers must each be damaged by a Molotov.
                case MissionCase.Destory:
                    Screen.ShowSubtitle("Destroy the ~r~Washing Machines ~w~with Molotovs.");
                    WipeCCTVAnim();
                    sneakyPed1.CheckPed();
                    sneakyPed2.CheckPed();
                    sneakyPed3.CheckPed();
                    sneakyPed4.CheckPed();
                    // Gives 5 Molotovs whenever the player has none, so the supply is refilled
                    // each time it runs out.
                    if (!Game.Player.Character.Weapons.HasWeapon(WeaponHash.Molotov))
                    {
                        Game.Player.Character.Weapons.Give(WeaponHash.Molotov, 5, false, true);
                    }

                    // An arrow is drawn above each opened dryer until it has Molotov damage or a
                    // Molotov projectile is detected by the area check. Each dryer is checked on
                    // its own.
                    if (!fakeWash1.HasBeenDamagedBy(WeaponHash.Molotov) && !Function.Call<bool>(Hash.IS_PROJECTILE_TYPE_IN_AREA, fakeWash1.Position.X, fakeWash1.Position.Y, fakeWash1.Position.Z, fakeWash1.Rotation.X, fakeWash1.Rotation.Y, fakeWash1.Rotation.Z, WeaponHash.Molotov, false))
                    {
                        LosSantosHeists.DrawArrow(2, fakeWash1.Position.X, fakeWash1.Position.Y, fakeWash1.Position.Z + 1f, 0f, 0f, 0f, 0f, 180f, 0f, 0.12f, 0.12f, 0.12f, 255, 127, 127, 255, true, true, false);
                    }

                    if (!fakeWash2.HasBeenDamagedBy(WeaponHash.Molotov) && !Function.Call<bool>(Hash.IS_PROJECTILE_TYPE_IN_AREA, fakeWash2.Position.X, fakeWash2.Position.Y, fakeWash2.Position.Z, fakeWash2.Rotation.X, fakeWash2.Rotation.Y, fakeWash2.Rotation.Z, WeaponHash.Molotov, false))
                    {
                        LosSantosHeists.DrawArrow(2, fakeWash2.Position.X, fakeWash2.Position.Y, fakeWash2.Position.Z + 1f, 0f, 0f, 0f, 0f, 180f, 0f, 0.12f, 0.12f, 0.12f, 255, 127, 127, 255, true, true, false);
                    }

                    if (!fakeWash3.HasBeenDamagedBy(WeaponHash.Molotov) && !Function.Call<bool>(Hash.IS_PROJECTILE_TYPE_IN_AREA, fakeWash3.Position.X, fakeWash3.Position.Y, fakeWash3.Position.Z, fakeWash3.Rotation.X, fakeWash3.Rotation.Y, fakeWash3.Rotation.Z, WeaponHash.Molotov, false))
                    {
                        LosSantosHeists.DrawArrow(2, fakeWash3.Position.X, fakeWash3.Position.Y, fakeWash3.Position.Z + 1f, 0f, 0f, 0f, 0f, 180f, 0f, 0.12f, 0.12f, 0.12f, 255, 127, 127, 255, true, true, false);
                    }

                    // Moves on only once all three opened dryers report Molotov damage.
                    if (fakeWash1.HasBeenDamagedBy(WeaponHash.Molotov) && fakeWash2.HasBeenDamagedBy(WeaponHash.Molotov) && fakeWash3.HasBeenDamagedBy(WeaponHash.Molotov))
                    {
                        Function.Call(Hash.REQUEST_MISSION_AUDIO_BANK, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        Function.Call(Hash.REQUEST_MISSION_AUDIO_BANK, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        Function.Call(Hash.RELEASE_MISSION_AUDIO_BANK, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        Function.Call(Hash.RELEASE_MISSION_AUDIO_BANK, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        MissionProgress = MissionCase.Leave;
                    }

                    break;
                // Leave stage. The exit blip is created once and restyled on every tick.
                case MissionCase.Leave:
                    if (LeaveBlip == null)
                    {
                        LeaveBlip = World.CreateBlip(new Vector3(1118.725f, -3193.278f, -41.37135f));
                        LosSantosHeists.AddBlipList(LeaveBlip);
                    }

                    if (LeaveBlip != null)
                    {
                        LeaveBlip.Sprite = BlipSprite.Standard;
                        LeaveBlip.Color = (BlipColor)66;
                    }

                    // The exit blip and subtitle depend on WipeCCTV. With the tape not yet pulled,
                    // the blip is hidden and the player is told to find the CCTV.
                    if (WipeCCTV)
                    {
                        Screen.ShowSubtitle("Leave the ~y~Business.");
                        if (LeaveBlip.Alpha != 255)
                        {
                            LeaveBlip.Alpha = 255;
                        }
                    }
                    else
                    {
                        Screen.ShowSubtitle("Find and wipe the CCTV.");
                        if (LeaveBlip.Alpha != 0)
                        {
                            LeaveBlip.Alpha = 0;
                        }
                    }

                    // The guard and CCTV updates keep running, so the tape can still be pulled
                    // during this stage.
                    WipeCCTVAnim();
                    sneakyPed1.CheckPed();
                    sneakyPed2.CheckPed();
                    sneakyPed3.CheckPed();
                    sneakyPed4.CheckPed();
                    // The exit opens only within 3 m of the door point and only after the CCTV is
                    // wiped.
                    if (Game.Player.Character.Position.DistanceTo(new Vector3(1118.725f, -3193.278f, -41.37135f)) < 3f && WipeCCTV)
                    {
                        if (LeaveBlip != null)
                        {
                            LeaveBlip.Delete();
                            LeaveBlip = null;
                        }

                        Function.Call(Hash.REQUEST_MISSION_AUDIO_BANK, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        Function.Call(Hash.REQUEST_MISSION_AUDIO_BANK, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        LosSantosHeists.HudandRadar(false, false);
                        LosSantosHeists.LoadDict("anim@scripted@ulp_missions@garageopen@male@");
                        // A new animated camera and a scene at the exit door, playing the player
                        // and camera "kneel_down_03" clips.
                        DEFAULT_ANIMATED_CAMERA = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);
                        sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, 1118.695f, -3193.22f, -41.4, 0f, 0f, 0f);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@ulp_missions@garageopen@male@", "kneel_down_03", 4f, -15f, 3341, 16, 1148846080, 0);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "kneel_down_03_cam", "anim@scripted@ulp_missions@garageopen@male@", 1f, -1f, 0, 1148846080);
                        World.RenderingCamera = DEFAULT_ANIMATED_CAMERA;
                        MissionProgress = MissionCase.AnimWait;
                    }

                    break;
                case MissionCase.AnimWait:
                    // Halfway through the kneel clip, the door sound plays, the screen fades, and
                    // the player is taken back outside.
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.5f)
                    {
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Garage_Door_Close", "GTAO_Script_Doors_Faded_Screen_Sounds", true);
                        Screen.FadeOut(1000);
                        Script.Wait(1000);
                        // Clears the interior respawn point set in Load, so a later death no
                        // longer returns the player to the interior.
                        Respawn._CLEAR_PLAYER_SPAWN();
                        LosSantosHeists.HudandRadar(true, true);
                        World.RenderingCamera = null;
                        Game.Player.Character.Task.ClearAll();
                        // The player is returned to the same entrance they came in through, which
                        // Area then uses as the distance origin.
                        Game.Player.Character.Position = locations[RNG];
                        Function.Call(Hash.RELEASE_MISSION_AUDIO_BANK, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        Function.Call(Hash.RELEASE_MISSION_AUDIO_BANK, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        // The opened dryers and the desk are deleted here. The machine props, cash
                        // and bags were deleted during looting, and the tape when the CCTV was
                        // wiped.
                        if (fakeWash1 != null)
                        {
                            fakeWash1.Delete();
                            fakeWash1 = null;
                        }

                        if (fakeWash2 != null)
                        {
                            fakeWash2.Delete();
                            fakeWash2 = null;
                        }

                        if (fakeWash3 != null)
                        {
                            fakeWash3.Delete();
                            fakeWash3 = null;
                        }

                        if (DeskCCTV != null)
                        {
                            DeskCCTV.Delete();
                            DeskCCTV = null;
                        }

                        // A one-second pause behind the black screen before the 1000 ms fade-in.
                        Script.Wait(1000);
                        Screen.FadeIn(1000);
                        MissionProgress = MissionCase.Area;
                    }

                    break;
                case MissionCase.Area:
                    // The run is paid out only after the player moves more than 200 m from the
                    // entrance.
                    Screen.ShowSubtitle("Leave the Area.", 2500);
                    if (Game.Player.Character.Position.DistanceTo(locations[RNG]) > 200f)
                    {
                        // Sets the maximum wanted level back to 5, ending the 0 set at the
                        // break-in, and stops the music.
                        Function.Call(Hash.SET_MAX_WANTED_LEVEL, 5);
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "GTA_ONLINE_STOP_SCORE");
                        // The random amount is paid into the bank and the same figure is shown in
                        // the shard message, so the message matches the payout.
                        int num2 = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 500000, 1000000);
                        MPCash.ADD_BANK(num2);
                        LosSantosHeists.ADD_RP(5000);
                        PassedShard = new Midsized_Shard();
                        // The shard is shown once here. Passed polls it until it finishes.
                        PassedShard.Shard_In("COUNTERFEIT ROBBERY COMPLETE", "You stole $" + num2);
                        MissionProgress = MissionCase.Passed;
                    }

                    break;
                case MissionCase.Passed:
                    // When the shard finishes, the cooldown is set and the stage goes back to
                    // Pick.
                    if (PassedShard.IS_SHARD_COMPLETE())
                    {
                        PassedShard = null;
                        // 600000 ms is a ten-minute gap before Pick can start another event.
                        CoolTimer = Game.GameTime + 600000;
                        MissionProgress = MissionCase.Pick;
                    }

                    break;
            }
        }
    }
}
