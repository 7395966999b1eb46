/*
 * Runs scripted animation sequences: it walks the player into a start pose, plays synchronized
 * scenes that tie the player, props, vehicles and animated cameras together, and gives control
 * back when they finish. Each sequence is a switch on its own public static index field that moves
 * forward one stage per call and polls GET_SYNCHRONIZED_SCENE_PHASE until it passes a threshold;
 * an index of -1 matches no case and leaves the sequence idle. The sequence methods only ever run
 * one stage per call, so they must be called again on later ticks with the same arguments. OnTick
 * runs the crate, safehouse phone, back-door and bank intro sequences itself, and the first three
 * only while their Active flags are set. Because all state sits in public static fields, other
 * code can start a sequence by setting its index to 0 and can read results such as
 * IS_HACK_SUCCESS.
 */
namespace LosSantosHeists
{
    using GTA.Math;
    using GTA;
    using GTA.Native;
    using GTA.UI;
    using System;
    using NAudio.Wave;
    using System.Windows.Forms;
    using Control = GTA.Control;
    using Screen = GTA.UI.Screen;

    /// <summary>
    /// Derives from Script so that the constructor can hook OnTick. Most members are static, so the
    /// sequences can be driven and inspected without a reference to the instance.
    /// </summary>
    internal class Anims : Script
    {
        /// <summary>
        /// Thin wrapper over the native. The phase runs from 0 at the start of a scene to 1 at its
        /// end, which is the scale the 0.999, 0.9 and 0.6 thresholds below compare against.
        /// </summary>
        public static float GET_SYNCHRONIZED_SCENE_PHASE(int sceneid) { return GTA.Native.Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneid); }
        /// <summary>
        /// Reads the playback rate that OnTick sets through SET_SYNCHRONIZED_SCENE_RATE, where 0
        /// freezes a scene in place and 1 plays it at normal speed.
        /// </summary>
        public static float GET_SYNCHRONIZED_SCENE_RATE(int sceneid) { return GTA.Native.Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_RATE, sceneid); }
        /// <summary>
        /// Three overloads for Ped, Prop and Vehicle all pass the entity straight to the same
        /// native, so a caller can read an entity's progress through a named clip without casting.
        /// </summary>
        public static float GET_ENTITY_ANIM_CURRENT_TIME(GTA.Ped entity, string animDict, string animName) { return GTA.Native.Function.Call<float>(GTA.Native.Hash.GET_ENTITY_ANIM_CURRENT_TIME, entity, animDict, animName); }
        public static float GET_ENTITY_ANIM_CURRENT_TIME(GTA.Prop entity, string animDict, string animName) { return GTA.Native.Function.Call<float>(GTA.Native.Hash.GET_ENTITY_ANIM_CURRENT_TIME, entity, animDict, animName); }
        public static float GET_ENTITY_ANIM_CURRENT_TIME(GTA.Vehicle entity, string animDict, string animName) { return GTA.Native.Function.Call<float>(GTA.Native.Hash.GET_ENTITY_ANIM_CURRENT_TIME, entity, animDict, animName); }
        /// <summary>
        /// Scene ids from StashBagPrep3Loud, both created at the same origin: StashBag drives the
        /// player and StashBagProp drives the bag prop.
        /// </summary>
        public static int StashBag; public static int StashBagProp;
        /// <summary>
        /// JumpOutCrateActive gates the crate section of OnTick, and OnTick clears it itself once
        /// that sequence ends.
        /// </summary>
        public static bool JumpOutCrateActive = false; public static bool MuleTruckTest = false;
        /// <summary>
        /// HeistSafehouseActive and WalkBackDoorActive gate their OnTick sections and are cleared
        /// there on completion; AptWalkOut clears OutHeistSafeActive when its exit scene ends.
        /// </summary>
        public static bool HeistSafehouseActive = false; public static bool OutHeistSafeActive = false; public static bool WalkBackDoorActive = false;
        /// <summary>
        /// Sequence index fields follow one convention: -1 is idle, 0 starts the sequence, and each
        /// later value is the stage that the next call will run.
        /// </summary>
        public static int StashBagIndex = -1; public static int JumpOutCrateIndex = -1;
        /// <summary>
        /// CayoHack holds the entry, loop and success-exit scenes in turn, while CayoHackFail holds
        /// only the failure exit scene.
        /// </summary>
        public static int CrateJumpPlayer; public static int CrateJumpProp; public static int HackPC; public static int HackLaptopIndex = -1; public static int CayoHack; public static int CayoHackFail;
        public static int HeistPhone; public static int AptWalk; public static int WalkBack; public static int IntroBankScene;
        /// <summary>
        /// CayoBombAnimIndex starts at 0 instead of -1, so CayoBombAnim is armed from the beginning
        /// and reacts as soon as the player comes within range.
        /// </summary>
        public static int Anim; public static int AnimBomb; public static int CayoBombAnimIndex = 0; public static int DoorBargeIndex = -1; public static int VehConBahamaIndex = -1; public static int AptShowerIndex = -1; public static int AptSitIndex = -1; public static int AptBongIndex = -1; public static int RiotVanDoorIndex = -1; public static int SignalBoxIndex = -1; public static int MuleTruckIndex = -1;
        public static int HeistSafehouseIndex = -1; public static int OutHeistSafeIndex = -1; public static int WalkBackDoorIndex = -1; public static int IntroBankSceneIndex = -1;
        /// <summary>
        /// Door and ApaSit are overwritten with a new scene id whenever their sequence starts
        /// another clip. AnimTimer holds a deadline in Game.GameTime milliseconds.
        /// </summary>
        public static int Door; public static int Veh; public static int Veh2; public static int Veh3; public static int Shower; public static int ApaSit; public static int RiotOpen;  public static int AnimTimer = 0;
        /// <summary>
        /// Props shared between the sequences. Crate is set back to null at the end of the crate
        /// scene without being deleted, so that prop remains in the world.
        /// </summary>
        public static Prop Apt1Door; public static Prop stashbag; public static Prop Crate; public static Prop Phone; public static Prop bomb; public static Prop bag; public static Prop cut; public static Prop fakecon;
        /// <summary>
        /// Instance cameras used only by OnTick's crate sequence.
        /// </summary>
        Camera CrateDriveTruckOff1; Camera CrateDriveTruckOff2; Camera CrateCam;
        /// <summary>
        /// AptCam is created once and then reused by every AptWalkOut run. DoorCam is created anew
        /// at the start of each DoorBarge run.
        /// </summary>
        Camera HeistSafehouseCam; public static Camera AptCam; Camera WalkBackDoorCam; public static Camera DoorCam; public static Camera VehCam; public static Ped FreemodeMale01;
        /// <summary>
        /// IS_HACK_SUCCESS is set to true on the successful path of CayoPericoBox and is never set
        /// back to false in this class. HeistSafehousePOS caches the phone scene's entry point once
        /// it has been computed.
        /// </summary>
        public static bool IS_HACK_SUCCESS = false; Vector3 HeistSafehousePOS;
        /// <summary>
        /// Subscribing here makes OnTick run every script tick for the whole life of the script.
        /// </summary>
        public Anims() { Tick += OnTick; }
        /// <summary>
        /// Plays the stash-weapons scene at a fixed spot: stage 0 walks the player to the start
        /// pose, stage 1 starts the player and bag scenes together, stage 2 waits for the end, and
        /// stage 3 goes back to idle. It is unsafe because the sequence-task natives take the
        /// address of a local handle.
        /// </summary>
        public static unsafe void StashBagPrep3Loud()
        {
            // The stage only changes within a call, so a stage's work takes effect when the method
            // is called again.
            switch (StashBagIndex)
            {
                case 0:
                    LosSantosHeists.LoadDict("anim@scripted@freemode@ig4_stash_weapons@male@");
                    LosSantosHeists.LoadDict("anim@scripted@freemode@ig4_stash_weapons@heeled@");
                    // GET_ANIM_INITIAL_OFFSET_POSITION and _ROTATION give the world position and
                    // rotation of the clip's first frame for a scene placed at these coordinates.
                    // The player is walked there so the scene starts without a jump.
                    var gametransform1 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@freemode@ig4_stash_weapons@male@", "stash_weapons", -1372.57f, -641.093f, 27.67537f, 0.0f, 0.0f, 302.77f, 0, 2);
                    var gametransform2 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@freemode@ig4_stash_weapons@male@", "stash_weapons", -1372.57f, -641.093f, 27.67537f, 0.0f, 0.0f, 302.77f, 0, 2);
                    int handle1 = 0;
                    // A sequence task is built with ped 0 between OPEN and CLOSE, then given to
                    // the player. CLEAR only releases the handle, and the player keeps performing
                    // the sequence.
                    Function.Call(Hash.OPEN_SEQUENCE_TASK, &handle1);
                    // The rotation's Z value is passed as the final heading, so the player arrives
                    // facing the way the clip starts.
                    Function.Call(Hash.TASK_FOLLOW_NAV_MESH_TO_COORD, 0, gametransform1.X, gametransform1.Y, gametransform1.Z, 1.0f, 20000, 0.1f, 512, gametransform2.Z);
                    Function.Call(Hash.CLOSE_SEQUENCE_TASK, handle1);
                    Function.Call(Hash.TASK_PERFORM_SEQUENCE, Game.Player.Character, handle1);
                    Function.Call(Hash.CLEAR_SEQUENCE_TASK, &handle1);
                    // Blocks the calling script for one second. The scene in stage 1 then starts
                    // on the next call whether or not the walk has finished.
                    Wait(1000);
                    StashBagIndex = 1;
                    break;
                case 1:
                    // The bag is created at the player's position, hidden and without collision.
                    // It only becomes visible after its scene animation has been applied below, so
                    // it never shows at its spawn pose.
                    stashbag = World.CreateProp(LosSantosHeists.RequestModel("m23_2_p_m32_m_bag_var22_arm_s_g"), Game.Player.Character.Position, Game.Player.Character.Rotation, false, false); stashbag.IsVisible = false; stashbag.IsCollisionEnabled = false;
                    // Two separate scenes share the same origin so that the bag's scene can later
                    // hold its last frame while the player's task is cleared.
                    StashBag = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, -1373f, -641.55860000000000f, 27.673400000000000f, 0f, -0f, -55f);
                    StashBagProp = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, -1373f, -641.55860000000000f, 27.673400000000000f, 0f, -0f, -55f);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, StashBag, "anim@scripted@freemode@ig4_stash_weapons@male@", "stash_weapons", 1.0f, -1.0f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, stashbag, StashBagProp, "stash_weapons_bag", "anim@scripted@freemode@ig4_stash_weapons@heeled@", 1.0f, -1.0f, 0, 1148846080);
                    stashbag.IsVisible = true;
                    StashBagIndex = 2;
                    break;
                case 2:
                    // The player's scene is the one that decides when the sequence is done; 0.999
                    // counts as finished because the phase might never read exactly 1.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, StashBag) > 0.999f)
                    {
                        // Holding the last frame keeps the bag in its final stashed pose after the
                        // player is released.
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_HOLD_LAST_FRAME, StashBagProp, true);
                        Game.Player.Character.Task.ClearAll();
                        StashBagIndex = 3;
                    }
                    break;
                case 3:
                    // Stage 3 only returns the index to idle, so the sequence needs one extra call
                    // after the animation has ended.
                    StashBagIndex = -1;
                    break;
            }
        }
        /// <summary>
        /// Plays the apartment exit, in which the player, an animated camera and an optional door
        /// prop share one scene at the given transform. HUD and radar are hidden from the start of
        /// the scene until it ends, and then OutHeistSafeActive is cleared.
        /// </summary>
        public static void AptWalkOut(float posX, float posY, float posZ, float rotX, float rotY, float rotZ, Prop door = null)
        {
            switch (OutHeistSafeIndex)
            {
                case 0:
                    // The dictionary is loaded and the camera created only on the first run; later
                    // runs reuse AptCam.
                    if (AptCam == null) { LosSantosHeists.LoadDict("anim@mp_apt_ext@exit_all"); AptCam = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0); }
                    if (AptCam != null)
                    {
                        LosSantosHeists.HudandRadar(false, false);
                        // The scene id goes into AptWalk so that stage 2 can poll the phase of
                        // this same scene.
                        AptWalk = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, posX, posY, posZ, rotX, rotY, rotZ);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, AptWalk, "anim@mp_apt_ext@exit_all", "apt_exit_right_ped_a", 1.0f, -1.0f, 3341, 16, 1148846080, 0);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, AptCam, AptWalk, "apt_exit_fincam", "anim@mp_apt_ext@exit_all", 1.0f, -1.0f, 0, 1148846080);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, door, AptWalk, "apt_exit_r_door", "anim@mp_apt_ext@exit_all", 1.0f, -1.0f, 0, 1148846080);
                        // Switching the rendering camera to the animated camera shows the scene
                        // through its camera track until stage 3 restores the gameplay camera.
                        World.RenderingCamera = AptCam;
                        OutHeistSafeIndex = 1;
                    }
                    break;
                case 1:
                    // This stage only moves the index, which adds one call between starting the
                    // scene and polling its phase.
                    OutHeistSafeIndex = 2;
                    break;
                case 2:
                    // Nothing is torn down here; the cleanup happens in stage 3 on the following
                    // call.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, AptWalk) > 0.999f) { OutHeistSafeIndex = 3; }
                    break;
                case 3:
                    // Gives back the gameplay camera, HUD and player control, then clears the
                    // active flag and sets the index to -1 so a new run can begin.
                    World.RenderingCamera = null; LosSantosHeists.HudandRadar(true, true);
                    Game.Player.Character.Task.ClearAll(); OutHeistSafeActive = false; OutHeistSafeIndex = -1;
                    break;
            }
        }
        /// <summary>
        /// Stage 0 prompts the player within 1.5 m of the bong point and, on the context key, walks
        /// them to the start pose of bong_stage1 and moves to stage 1.
        /// </summary>
        public static unsafe void AptBong(float posX, float posY, float posZ, float rotX, float rotY, float rotZ)
        {
            switch (AptBongIndex)
            {
                case 0:
                    // The prompt only shows while the player is within 1.5 m, and it must be drawn
                    // again on every call because it uses ShowHelpTextThisFrame.
                    if (Game.Player.Character.Position.DistanceTo(new Vector3(posX, posY, posZ)) < 1.5)
                    {
                        Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to hit the bong");
                        if (Game.IsControlJustPressed(Control.Context))
                        {
                            LosSantosHeists.LoadDict("anim@safehouse@bong");
                            // The pitch and roll are passed as zero and only rotZ is used, so the
                            // computed start pose depends only on the heading.
                            var gametransform1 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@safehouse@bong", "bong_stage1", posX, posY, posZ, 0.0f, 0.0f, rotZ, 0, 2);
                            var gametransform2 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@safehouse@bong", "bong_stage1", posX, posY, posZ, 0.0f, 0.0f, rotZ, 0, 2);
                            int handle1 = 0;
                            Function.Call(Hash.OPEN_SEQUENCE_TASK, &handle1);
                            Function.Call(Hash.TASK_FOLLOW_NAV_MESH_TO_COORD, 0, gametransform1.X, gametransform1.Y, gametransform1.Z, 1.0f, 20000, 0.1f, 512, gametransform2.Z);
                            Function.Call(Hash.CLOSE_SEQUENCE_TASK, handle1);
                            Function.Call(Hash.TASK_PERFORM_SEQUENCE, Game.Player.Character, handle1);
                            Function.Call(Hash.CLEAR_SEQUENCE_TASK, &handle1);
                            // The two-second Wait gives the navigation task time to move the
                            // player before the stage changes.
                            Wait(2000);
                            AptBongIndex = 1;
                        }
                    }
                    break;
                case 1:
                    break;
            }
        }
        /// <summary>
        /// Seating sequence: 0 prompts and walks the player to the seat, 1 plays the enter clip, 2
        /// switches to a looping idle, 3 waits for the exit key, and 4 plays the exit and goes back
        /// to 0 so the player can sit again.
        /// </summary>
        public static unsafe void LowAptWatchTV(float posX, float posY, float posZ, float rotX, float rotY, float rotZ)
        {
            switch (AptSitIndex)
            {
                case 0:
                    // Same 1.5 m radius and per-frame prompt as AptBong.
                    if (Game.Player.Character.Position.DistanceTo(new Vector3(posX, posY, posZ)) < 1.5)
                    {
                        Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to sit down");
                        if (Game.IsControlJustPressed(Control.Context))
                        {
                            // Only the enter dictionary is loaded here. Each later stage loads the
                            // dictionary that the stage after it needs (idle_a in stage 1, exit in
                            // stage 2), so each clip is requested one call before it plays.
                            LosSantosHeists.LoadDict("mp_safehouseseated@male@generic@enter");
                            var gametransform1 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "mp_safehouseseated@male@generic@enter", "enter_forward", posX, posY, posZ, 0.0f, 0.0f, rotZ, 0, 2);
                            var gametransform2 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "mp_safehouseseated@male@generic@enter", "enter_forward", posX, posY, posZ, 0.0f, 0.0f, rotZ, 0, 2);
                            int handle1 = 0;
                            Function.Call(Hash.OPEN_SEQUENCE_TASK, &handle1);
                            Function.Call(Hash.TASK_FOLLOW_NAV_MESH_TO_COORD, 0, gametransform1.X, gametransform1.Y, gametransform1.Z, 1.0f, 20000, 0.1f, 512, gametransform2.Z);
                            Function.Call(Hash.CLOSE_SEQUENCE_TASK, handle1);
                            Function.Call(Hash.TASK_PERFORM_SEQUENCE, Game.Player.Character, handle1);
                            Function.Call(Hash.CLEAR_SEQUENCE_TASK, &handle1);
                            Wait(2000);
                            AptSitIndex = 1;
                        }
                    }
                    break;
                case 1:
                    LosSantosHeists.LoadDict("mp_safehouseseated@male@generic@idle_a");
                    // The scene uses the full rotation given by the caller, while the walk target
                    // in stage 0 used only rotZ.
                    ApaSit = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, posX, posY, posZ, rotX, rotY, rotZ);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, ApaSit, "mp_safehouseseated@male@generic@enter", "enter_forward", 4.0f, -15.0f, 3341, 16, 1148846080, 0);
                    AptSitIndex = 2;
                    break;
                case 2:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, ApaSit) > 0.999f)
                    {
                        LosSantosHeists.LoadDict("mp_safehouseseated@male@generic@exit");
                        // The idle scene is created at the ped's current position and rotation, so
                        // it continues from wherever the enter clip left the player.
                        ApaSit = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Game.Player.Character.Position.X, Game.Player.Character.Position.Y, Game.Player.Character.Position.Z, Game.Player.Character.Rotation.X, Game.Player.Character.Rotation.Y, Game.Player.Character.Rotation.Z);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, ApaSit, "mp_safehouseseated@male@generic@idle_a", "idle_a", 4.0f, -15.0f, 3341, 16, 1148846080, 0);
                        // Looping keeps the scene's phase from ending, so stage 3 waits for input
                        // instead of polling the phase.
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, ApaSit, true);
                        AptSitIndex = 3;
                    }
                    break;
                case 3:
                    // LockPhoneSwitch is called on every stage-3 call for as long as the player
                    // stays seated.
                    LosSantosHeists.LockPhoneSwitch();
                    // FrontendDelete is the key that leaves the seat. Turning off the loop before
                    // creating the exit scene stops the idle scene from running on.
                    if (Game.IsControlJustPressed(Control.FrontendDelete))
                    {
                        World.RenderingCamera = null;
                        Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, ApaSit, false);
                        // Like stage 2, the exit scene is placed at the ped's current transform.
                        ApaSit = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Game.Player.Character.Position.X, Game.Player.Character.Position.Y, Game.Player.Character.Position.Z, Game.Player.Character.Rotation.X, Game.Player.Character.Rotation.Y, Game.Player.Character.Rotation.Z);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, ApaSit, "mp_safehouseseated@male@generic@exit", "exit_forward", 4.0f, -15.0f, 3341, 16, 1148846080, 0);
                        AptSitIndex = 4;
                    }
                    break;
                case 4:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, ApaSit) > 0.999f)
                    {
                        // ClearAllImmediately, not ClearAll, ends the tasks at once without
                        // blending.
                        Game.Player.Character.Task.ClearAllImmediately();
                        AptSitIndex = 0;
                    }
                    break;
            }
        }
        /// <summary>
        /// Searches a riot van and always finds nothing: within 10 m the player is prompted, slid
        /// to the clip's start pose, and then played with the van in the door-opening scene. When
        /// that ends a notification shows and the index goes back to 0, so the van can be searched
        /// again.
        /// </summary>
        public void RiotVanSearchN(Vehicle Riot)
        {
            switch (RiotVanDoorIndex)
            {
                case 0:
                    // The load is requested until the dictionary reports as loaded; until then
                    // stage 0 neither prompts nor computes the start pose.
                    if (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, "anim@scripted@freemode@ig8_open_riot_van_negative@heeled@")) { LosSantosHeists.LoadDict("anim@scripted@freemode@ig8_open_riot_van_negative@heeled@"); }
                    if (Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, "anim@scripted@freemode@ig8_open_riot_van_negative@heeled@"))
                    {
                        // Unlike the other start poses, this one uses the van's full rotation, so
                        // the target position follows the van's pitch and roll as well as its
                        // heading.
                        var gametransform1 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@freemode@ig8_open_riot_van_negative@heeled@", "action", Riot.Position.X, Riot.Position.Y, Riot.Position.Z, Riot.Rotation.X, Riot.Rotation.Y, Riot.Rotation.Z, 0f, 2);
                        var gametransform2 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@freemode@ig8_open_riot_van_negative@heeled@", "action", Riot.Position.X, Riot.Position.Y, Riot.Position.Z, Riot.Rotation.X, Riot.Rotation.Y, Riot.Rotation.Z, 0f, 2);
                        if (Game.Player.Character.Position.DistanceTo(Riot.Position) < 10f)
                        {
                            Screen.ShowHelpText("Press ~INPUT_CONTEXT~ to search the ~g~Riot Van");
                            if (Game.IsControlJustPressed(Control.Context))
                            {
                                // The player slides straight to the start point with
                                // gametransform2.Z as the heading, without pathfinding.
                                Function.Call(Hash.TASK_PED_SLIDE_TO_COORD, Game.Player.Character, gametransform1.X, gametransform1.Y, gametransform1.Z, gametransform2.Z, 1f);
                                RiotVanDoorIndex = 1;
                            }
                        }
                    }
                    break;
                case 1:
                    // Blocks the script for four seconds while the slide runs, then the scene
                    // starts on the next call.
                    Wait(4000);
                    RiotVanDoorIndex = 2;
                    break;
                case 2:
                    // The scene is placed at the van's own transform, so the player clip and the
                    // van's action_riot clip line up with the vehicle.
                    RiotOpen = GTA.Native.Function.Call<int>(GTA.Native.Hash.CREATE_SYNCHRONIZED_SCENE, Riot.Position.X, Riot.Position.Y, Riot.Position.Z, Riot.Rotation.X, Riot.Rotation.Y, Riot.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, RiotOpen, "anim@scripted@freemode@ig8_open_riot_van_negative@heeled@", "action", 1.0f, -1.0f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Riot, RiotOpen, "action_riot", "anim@scripted@freemode@ig8_open_riot_van_negative@heeled@", 1.0f, -1.0f, 0, 1148846080);
                    RiotVanDoorIndex = 3;
                    break;
                case 3:
                    // The player's tasks are only cleared after the shared scene reaches its end.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, RiotOpen) > 0.999f)
                    {
                        Game.Player.Character.Task.ClearAll();
                        Notification.Show("Nothing in this ~g~Riot Van", false);
                        RiotVanDoorIndex = 0;
                    }
                    break;
            }
        }
        /// <summary>
        /// Stage 0 prompts within 10 m and slides the player to the shower point; stage 1 waits
        /// until the player is within 2 m, then starts the shower entry scene and shows it through
        /// VehCam.
        /// </summary>
        public static void AptShower(float posX, float posY, float posZ, float rotX, float rotY, float rotZ)
        {
            switch (AptShowerIndex)
            {
                case 0:
                    if (Game.Player.Character.Position.DistanceTo(new Vector3(posX, posY, posZ)) < 10f)
                    {
                        Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to take a shower");
                        // The dictionary is requested in the same call that starts the slide, so
                        // it can load while the player moves.
                        if (Game.IsControlJustPressed(Control.Context)) { LosSantosHeists.LoadDict("mp_safehouseshower@male@"); Game.Player.Character.Task.SlideTo(new Vector3(posX, posY, posZ), rotZ); AptShowerIndex = 1; }
                    }
                    break;
                case 1:
                    if (Game.Player.Character.Position.DistanceTo(new Vector3(posX, posY, posZ)) < 2f)
                    {
                        Shower = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, posX, posY, posZ, rotX, rotY, rotZ);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, Shower, "mp_safehouseshower@male@", "male_shower_enter_into_idle", 4.0f, -15.0f, 3341, 16, 1148846080, 0);
                        // The camera track is played on VehCam, the shared static camera, and
                        // VehCam is then made the rendering camera.
                        Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, VehCam, Shower, "male_shower_enter_into_idle_cam", "mp_safehouseshower@male@", 1.0f, -1.0f, 0, 1148846080);
                        World.RenderingCamera = VehCam;
                        AptShowerIndex = 2;
                    }
                    break;
            }
        }
        /// <summary>
        /// Plays a door transition whose clip names are built from the arguments. For example, ver
        /// "charge", l "r" and cam "r" give dictionary anim@door_trans@hinge_r@ with clips
        /// charge_player1, charge_cam_r and charge_door. Stage 1 waits for phase 0.9, and stage 2
        /// restores the gameplay camera once the screen is not faded out.
        /// </summary>
        public static void DoorBarge(string ver, string l, string cam, float posX, float posY, float posZ, float rotX, float rotY, float rotZ, Prop door = null, bool camon = true)
        {
            switch (DoorBargeIndex)
            {
                case 0:
                    LosSantosHeists.HudandRadar(false, false);
                    // A new animated camera is created on every run and replaces the previous
                    // value of DoorCam.
                    DoorCam = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);
                    // Both hinge dictionaries are loaded whatever the value of l.
                    LosSantosHeists.LoadDict("anim@door_trans@hinge_l@"); LosSantosHeists.LoadDict("anim@door_trans@hinge_r@");
                    Door = GTA.Native.Function.Call<Int32>(GTA.Native.Hash.CREATE_SYNCHRONIZED_SCENE, posX, posY, posZ, rotX, rotY, rotZ);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, Door, $"anim@door_trans@hinge_{l}@", $"{ver}_player1", 4.0f, -15.0f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DoorCam, Door, $"{ver}_cam_{cam}", $"anim@door_trans@hinge_{l}@", 1.0f, -1.0f, 0, 1148846080);
                    // With camon false the camera track still plays on DoorCam, but the gameplay
                    // camera stays in use.
                    if (camon) { World.RenderingCamera = DoorCam; } else { World.RenderingCamera = null; }
                    // The door prop is optional; if it is null the player and the camera still
                    // play.
                    if (door != null) { Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, door, Door, $"{ver}_door", $"anim@door_trans@hinge_{l}@", 1.0f, -1.0f, 0, 1148846080); }
                    // Only the "charge" variant loads the audio bank, plays the barge sound and
                    // gives the camera a jolt shake.
                    if (ver == "charge")
                    {
                        Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "dlc_h4_Prep_FC_Sounds", -1, true);
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Barge_Door", "dlc_h4_Prep_FC_Sounds", true);
                        DoorCam.Shake(CameraShake.Jolt, 0.5f);                        
                    }
                    DoorBargeIndex = 1;
                    break;
                case 1:
                    // The threshold here is 0.9, not 0.999, so the sequence moves on before the
                    // last tenth of the scene.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, Door) > 0.9f){ DoorBargeIndex = 2; }
                    break;
                // While the screen is faded out this stage keeps waiting; once it is visible the
                // rendering camera goes back to gameplay and the index to -1.
                case 2: if (!Screen.IsFadedOut) { World.RenderingCamera = null; DoorBargeIndex = -1; } break;
            }
        }
        /// <summary>
        /// Plants a bomb: within 2 m the player is walked to the start pose, hidden bag and bomb
        /// props are created, and the player, bag and bomb are animated; at the end the bomb holds
        /// its final frame and the bag prop is deleted.
        /// </summary>
        public static unsafe void CayoBombAnim(float posX, float posY, float posZ, float rotX, float rotY, float rotZ)
        {
            switch (CayoBombAnimIndex)
            {
                case 0:
                    if (Game.Player.Character.Position.DistanceTo(new Vector3(posX, posY, posZ)) < 2f)
                    {
                        // If the dictionary is not loaded yet this call only requests it and
                        // leaves the stage unchanged, so the check repeats on the next call.
                        if (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, "anim@scripted@player@mission@tun_bomb_plant@heeled@")) { LosSantosHeists.LoadDict("anim@scripted@player@mission@tun_bomb_plant@heeled@"); break; }
                        var gametransform1 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@player@mission@tun_bomb_plant@heeled@", "enter", posX, posY, posZ, 0.0f, 0.0f, rotZ, 0, 2);
                        var gametransform2 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@player@mission@tun_bomb_plant@heeled@", "enter", posX, posY, posZ, 0.0f, 0.0f, rotZ, 0, 2);
                        int handle1 = 0;
                        Function.Call(Hash.OPEN_SEQUENCE_TASK, &handle1);
                        Function.Call(Hash.TASK_FOLLOW_NAV_MESH_TO_COORD, 0, gametransform1.X, gametransform1.Y, gametransform1.Z, 1.0f, 20000, 0.1f, 512, gametransform2.Z);
                        Function.Call(Hash.CLOSE_SEQUENCE_TASK, handle1);
                        Function.Call(Hash.TASK_PERFORM_SEQUENCE, Game.Player.Character, handle1);
                        Function.Call(Hash.CLEAR_SEQUENCE_TASK, &handle1);
                        Wait(2000);
                        // Both props are created hidden at the plant point with zero rotation and
                        // are shown only after stage 1 has put them into their scenes.
                        bag = World.CreateProp(LosSantosHeists.RequestModel("h4_p_h4_m_bag_var22_arm_s"), new Vector3(posX, posY, posZ), new Vector3(0, 0, 0), false, false); bag.IsVisible = false;
                        bomb = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_ld_bomb_02a"), new Vector3(posX, posY, posZ), new Vector3(0, 0, 0), false, false); bomb.IsVisible = false;
                        if (bag != null) { bag.IsCollisionEnabled = false; }
                        if (bomb != null) { bomb.IsCollisionEnabled = false; }
                        // DelDuffel is called before the scene starts and AddDuffel after the bag
                        // prop is deleted in stage 2, so the two calls bracket the animation.
                        OnTheGoLooting.trollygrabs.DelDuffel();
                        LosSantosHeists.LoadDict("anim@scripted@heist@ig11_bomb_plant@male@"); LosSantosHeists.LoadDict("anim@scripted@player@mission@tun_bomb_plant@heeled@");
                        CayoBombAnimIndex = 1;
                    }
                    break;
                case 1:
                    // The player and the bag share scene Anim, while the bomb has its own scene
                    // AnimBomb at the same transform, so the bomb's scene can hold its last frame
                    // independently.
                    Anim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, posX, posY, posZ, rotX, rotY, rotZ);
                    AnimBomb = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, posX, posY, posZ, rotX, rotY, rotZ);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, Anim, "anim@scripted@player@mission@tun_bomb_plant@heeled@", "enter", 4.0f, -15.0f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, bomb, AnimBomb, "enter_bomb", "anim@scripted@heist@ig11_bomb_plant@male@", 1.0f, -1.0f, 0, 1148846080);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, bag, Anim, "enter_bag", "anim@scripted@heist@ig11_bomb_plant@male@", 1.0f, -1.0f, 0, 1148846080);
                    // The props are made visible in the same call that gives them their scene
                    // clips.
                    bag.IsVisible = true;
                    bomb.IsVisible = true;
                    CayoBombAnimIndex = 2;
                    break;
                case 2:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, Anim) > 0.999f)
                    {
                        // Holding the last frame of AnimBomb leaves the bomb in its planted pose
                        // after the player's tasks are cleared.
                        Function.Call<int>(Hash.SET_SYNCHRONIZED_SCENE_HOLD_LAST_FRAME, AnimBomb, true);
                        // The bag field is set back to null after deletion, so later checks for
                        // null see that the prop is gone.
                        if (bag != null) { bag.Delete(); bag = null; }
                        OnTheGoLooting.trollygrabs.AddDuffel();
                        Game.Player.Character.Task.ClearAll();
                        CayoBombAnimIndex = -1;
                    }
                    break;
            }
        }
        /// <summary>
        /// Signal-box hack with two endings. The entry and loop scenes play on the box, the loop
        /// runs while the Voltlab sequence is active, and VoltlabSwitch then picks the success exit
        /// (5, 6) or the failure exit (7, 8); both end in stage 9, which re-freezes the box and
        /// goes back to 0.
        /// </summary>
        public static unsafe void CayoPericoBox(Prop Box)
        {
            switch (SignalBoxIndex)
            {
                case 0:
                    // The box's position is frozen before anything else so that the scene clips
                    // play on a box that stays in place.
                    if (!Box.IsPositionFrozen) { Box.IsPositionFrozen = true; }
                    if (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, "anim@scripted@heist@ig9_control_tower@male@")) { LosSantosHeists.LoadDict("anim@scripted@heist@ig9_control_tower@male@"); }
                    // The single & evaluates both conditions; the prompt only appears once the
                    // dictionary is loaded and the player is within 2 m of the box.
                    if (Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, "anim@scripted@heist@ig9_control_tower@male@") & Game.Player.Character.Position.DistanceTo(Box.Position) < 2f)
                    {
                        Screen.ShowHelpText("Press ~INPUT_CONTEXT~ to hack the ~g~Signal Box");
                        if (Game.IsControlJustPressed(Control.Context))
                        {
                            var gametransform1 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@heist@ig9_control_tower@male@", "enter", Box.Position.X, Box.Position.Y, Box.Position.Z, 0.0f, 0.0f, Box.Rotation.Z, 0, 2);
                            var gametransform2 = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@heist@ig9_control_tower@male@", "enter", Box.Position.X, Box.Position.Y, Box.Position.Z, 0.0f, 0.0f, Box.Rotation.Z, 0, 2);
                            int handle1 = 0;
                            Function.Call(Hash.OPEN_SEQUENCE_TASK, &handle1);
                            Function.Call(Hash.TASK_FOLLOW_NAV_MESH_TO_COORD, 0, gametransform1.X, gametransform1.Y, gametransform1.Z, 1.0f, 20000, 0.1f, 512, gametransform2.Z);
                            Function.Call(Hash.CLOSE_SEQUENCE_TASK, handle1);
                            Function.Call(Hash.TASK_PERFORM_SEQUENCE, Game.Player.Character, handle1);
                            Function.Call(Hash.CLEAR_SEQUENCE_TASK, &handle1);
                            Wait(2000);
                            SignalBoxIndex = 1;
                        }
                    }
                    break;
                case 1:
                    // Every scene in this sequence is placed at the box's own transform, so the
                    // player clips and the box clips stay aligned.
                    CayoHack = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Box.Position.X, Box.Position.Y, Box.Position.Z, Box.Rotation.X, Box.Rotation.Y, Box.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, CayoHack, "anim@scripted@heist@ig9_control_tower@male@", "enter", 1.0f, -1.0f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Box, CayoHack, "enter_electric_box", "anim@scripted@heist@ig9_control_tower@male@", 1.0f, -1.0f, 0, 1148846080);
                    SignalBoxIndex = 2;
                    break;
                case 2:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, CayoHack) > 0.999f) { SignalBoxIndex = 3; }
                    break;
                case 3:
                    CayoHack = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Box.Position.X, Box.Position.Y, Box.Position.Z, Box.Rotation.X, Box.Rotation.Y, Box.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, CayoHack, "anim@scripted@heist@ig9_control_tower@male@", "loop", 1.0f, -1.0f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Box, CayoHack, "loop_electric_box", "anim@scripted@heist@ig9_control_tower@male@", 1.0f, -1.0f, 0, 1148846080);
                    // The loop clip keeps repeating until stage 4 turns off looping after a
                    // result.
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, CayoHack, true);
                    // Starting Voltlab with VoltlabSwitch at 0; stage 4 then reads only the values
                    // 5 and 4 and keeps waiting on any other value.
                    Voltlab.Voltlab.Active = true; Voltlab.Voltlab.VoltlabSwitch = 0;
                    SignalBoxIndex = 4;
                    break;
                case 4:
                    // A VoltlabSwitch value of 5 marks success and sets IS_HACK_SUCCESS before the
                    // exit scene.
                    if (Voltlab.Voltlab.VoltlabSwitch == 5) { IS_HACK_SUCCESS = true; Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, CayoHack, false); SignalBoxIndex = 5; }
                    // A value of 4 takes the failure path, which plays the same exit clips in a
                    // separate CayoHackFail scene and leaves IS_HACK_SUCCESS unchanged.
                    if (Voltlab.Voltlab.VoltlabSwitch == 4) { Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, CayoHack, false); SignalBoxIndex = 7; }
                    break;
                case 5:
                    CayoHack = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Box.Position.X, Box.Position.Y, Box.Position.Z, Box.Rotation.X, Box.Rotation.Y, Box.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, CayoHack, "anim@scripted@heist@ig9_control_tower@male@", "exit", 1.0f, -1.0f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Box, CayoHack, "exit_electric_box", "anim@scripted@heist@ig9_control_tower@male@", 1.0f, -1.0f, 0, 1148846080);
                    SignalBoxIndex = 6;
                    break;
                case 6:
                    // Both endings reset VoltlabSwitch to -1 and deactivate Voltlab, so the next
                    // hack starts from a clean state.
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, CayoHack) > 0.999f) { Game.Player.Character.Task.ClearAll(); Voltlab.Voltlab.VoltlabSwitch = -1; Voltlab.Voltlab.Active = false; SignalBoxIndex = 9; }
                    break;
                case 7:
                    CayoHackFail = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Box.Position.X, Box.Position.Y, Box.Position.Z, Box.Rotation.X, Box.Rotation.Y, Box.Rotation.Z);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, CayoHackFail, "anim@scripted@heist@ig9_control_tower@male@", "exit", 1.0f, -1.0f, 3341, 16, 1148846080, 0);
                    Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Box, CayoHackFail, "exit_electric_box", "anim@scripted@heist@ig9_control_tower@male@", 1.0f, -1.0f, 0, 1148846080);
                    SignalBoxIndex = 8;
                    break;
                case 8:
                    if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, CayoHackFail) > 0.999f) { Game.Player.Character.Task.ClearAll(); Voltlab.Voltlab.VoltlabSwitch = -1; Voltlab.Voltlab.Active = false; SignalBoxIndex = 9; }
                    break;
                // Stage 9 re-freezes the box and sets the index back to 0, which arms the prompt
                // again.
                case 9: Box.IsPositionFrozen = true; SignalBoxIndex = 0; break;
            }
        }
        /// <summary>
        /// Runs every tick. Each flag-gated section advances its own switch by one stage; the bank
        /// intro switch at the end has no flag and runs whenever its index is 0 or 1.
        /// </summary>
        void OnTick(object sender, EventArgs e)
        {
            if (JumpOutCrateActive)
            {
                switch (JumpOutCrateIndex)
                {
                    case 0:
                        // Until the crate dictionary is loaded, each tick only requests it and
                        // breaks out of the switch.
                        if (Crate == null && !Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, "anim@scripted@cbr6@ig1_climb_out_box@male@")) { Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@cbr6@ig1_climb_out_box@male@"); break; }
                        if (Crate == null)
                        {
                            Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@cbr6@ig1_climb_out_box@male@");
                            Function.Call(Hash.REQUEST_ANIM_DICT, "anim@scripted@cbr6@ig1_climb_out_box@male@");
                            // The crate is created once at fixed coordinates, and every scene
                            // below is placed at its transform.
                            Crate = World.CreateProp(LosSantosHeists.RequestModel("xm3_prop_xm3_crate_01a"), new Vector3(5329.18f, -5182.418f, 81.78455f), false, false);
                            CrateCam = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);
                            // The player and the crate get separate scenes so that the crate's
                            // scene can hold its last frame on its own at the end. The camera
                            // track is bound to the player's scene.
                            CrateJumpPlayer = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Crate.Position.X, Crate.Position.Y, Crate.Position.Z, Crate.Rotation.X, Crate.Rotation.Y, Crate.Rotation.Z);
                            CrateJumpProp = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Crate.Position.X, Crate.Position.Y, Crate.Position.Z, Crate.Rotation.X, Crate.Rotation.Y, Crate.Rotation.Z);
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, CrateJumpPlayer, "anim@scripted@cbr6@ig1_climb_out_box@male@", "action", 1.0f, -1.0f, 3341, 16, 1148846080, 0);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Crate, CrateJumpProp, "action_crate", "anim@scripted@cbr6@ig1_climb_out_box@male@", 1.0f, -1.0f, 0, 1148846080);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, CrateCam, CrateJumpPlayer, "action_cam", "anim@scripted@cbr6@ig1_climb_out_box@male@", 1.0f, -1.0f, 0, 1148846080);
                            // Both scenes start with rate 0, which freezes them on their first
                            // frame during the 10-second camera move; stage 1 sets the rate back
                            // to 1.
                            Function.Call<int>(Hash.SET_SYNCHRONIZED_SCENE_RATE, CrateJumpPlayer, 0f);
                            Function.Call<int>(Hash.SET_SYNCHRONIZED_SCENE_RATE, CrateJumpProp, 0f);
                            Cline.Cine.CineIn();
                        }
                        // This runs in the same tick that created the crate, so the scripted
                        // cameras are set up right away.
                        if (Crate != null)
                        {
                            LosSantosHeists.HudandRadar(false, false);
                            CrateDriveTruckOff1 = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_SCRIPTED_CAMERA", 0);
                            CrateDriveTruckOff2 = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_SCRIPTED_CAMERA", 0);
                            CrateDriveTruckOff1.Position = new Vector3(5333.528f, -5188.556f, 82.5983f);
                            CrateDriveTruckOff1.Rotation = new Vector3(0, 0, 35.1f);
                            CrateDriveTruckOff2.Position = new Vector3(5332.2437f, -5187.655f, 82.5983f);
                            CrateDriveTruckOff2.Rotation = new Vector3(0, 0, 28);
                            CrateDriveTruckOff1.FieldOfView = 50;
                            CrateDriveTruckOff2.FieldOfView = 40;
                            CrateDriveTruckOff1.Shake(CameraShake.Hand, 1);
                            CrateDriveTruckOff2.Shake(CameraShake.Hand, 1);
                            // Interpolates from the first fixed camera to the second over 10000
                            // ms, with 1000 ms ease values.
                            CrateDriveTruckOff1.InterpTo(CrateDriveTruckOff2, 10000, 1000, 1000);
                            World.RenderingCamera = CrateDriveTruckOff1;
                            // The deadline matches the interpolation time. For example, at
                            // GameTime 50000 AnimTimer becomes 60000, and stage 1 switches to the
                            // crate camera once GameTime passes 60000.
                            AnimTimer = Game.GameTime + 10000;
                            JumpOutCrateIndex = 1;
                        }
                        break;
                    case 1:
                        // CrateDriveTruckOff2 is set as the rendering camera on every tick of this
                        // stage until the deadline passes.
                        World.RenderingCamera = CrateDriveTruckOff2;
                        if (Game.GameTime > AnimTimer)
                        {
                            World.RenderingCamera = CrateCam;
                            // Setting the rate of both scenes back to 1 starts them from frame 0
                            // together, so the crate and the player stay in step.
                            Function.Call<int>(Hash.SET_SYNCHRONIZED_SCENE_RATE, CrateJumpPlayer, 1.0f);
                            Function.Call<int>(Hash.SET_SYNCHRONIZED_SCENE_RATE, CrateJumpProp, 1.0f);
                            JumpOutCrateIndex = 2;
                        }
                        break;
                    case 2:
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, CrateJumpPlayer) > 0.999f)
                        {
                            World.RenderingCamera = null;
                            // The crate's scene holds its last frame so the open crate keeps its
                            // final pose after the player is released.
                            Function.Call(Hash.SET_SYNCHRONIZED_SCENE_HOLD_LAST_FRAME, CrateJumpProp, true);
                            Game.Player.Character.Task.ClearAll();
                            Cline.Cine.CineOut();
                            LosSantosHeists.HudandRadar(true, true);
                            // The crate field is only set back to null and the prop is not
                            // deleted, so it stays in the world; CrateCam is deleted.
                            Crate = null;
                            if (CrateCam != null) { CrateCam.Delete(); CrateCam = null; }
                            JumpOutCrateActive = false;
                            JumpOutCrateIndex = -1;
                        }
                        break;
                }
            }
            if (HeistSafehouseActive)
            {
                switch (HeistSafehouseIndex)
                {
                    case 0:
                        // The phone prop is created once, below the floor at Z -10, and the scene
                        // in stage 1 moves it into place.
                        if (Phone == null)
                        {
                            Phone = World.CreateProp((Model)"prop_phone_ing", new Vector3(-679.5538f, -2203.413f, -10f), false, false);
                            LosSantosHeists.LoadDict("anim@heists@heist_safehouse_intro@phone");
                        }
                        if (Phone != null)
                        {
                            // The camera and the entry point are both set up in the first tick
                            // that has no camera. HeistSafehousePOS is the start pose of
                            // phone_intro for a scene at the fixed origin used in stage 1.
                            if (HeistSafehouseCam == null) { HeistSafehouseCam = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0); HeistSafehousePOS = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@heists@heist_safehouse_intro@phone", "phone_intro", -679.55380000000f, -2203.4130000000f, 6.1242000000f, 0f, -0f, -133.47560000000f, 0f, 2); }
                            if (HeistSafehouseCam != null)
                            {
                                if (Game.Player.Character.Position.DistanceTo(HeistSafehousePOS) < 5f)
                                {
                                    Screen.ShowHelpText("Press ~INPUT_CONTEXT~ to use RC Bandito");
                                    // The slide's heading, -133.4756, is the same as the scene's Z
                                    // rotation, so the player arrives facing the way the clip
                                    // starts.
                                    if (Game.IsControlJustPressed(Control.Context)) { Game.Player.Character.Task.SlideTo(HeistSafehousePOS, -133.47560000000000f); HeistSafehouseIndex = 1; }
                                }
                            }
                        }
                        break;
                    case 1:
                        // The scene waits until the player is within 0.5 m of the start pose,
                        // which is tighter than the 5 m prompt radius.
                        if (Game.Player.Character.Position.DistanceTo(HeistSafehousePOS) < 0.5)
                        {
                            LosSantosHeists.HudandRadar(false, false);
                            // The scene origin and rotation are the same values used to compute
                            // HeistSafehousePOS, so the clip starts where the player is standing.
                            HeistPhone = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, -679.55380000000f, -2203.4130000000f, 6.1242000000f, 0f, -0f, -133.47560000000f);
                            Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, HeistPhone, "anim@heists@heist_safehouse_intro@phone", "phone_intro", 1.0f, -1.0f, 3341, 16, 1148846080, 0);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Phone, HeistPhone, "phone_intro_phone", "anim@heists@heist_safehouse_intro@phone", 1.0f, -1.0f, 0, 1148846080);
                            Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, HeistSafehouseCam, HeistPhone, "phone_intro_cam1", "anim@heists@heist_safehouse_intro@phone", 1.0f, -1.0f, 0, 1148846080);
                            World.RenderingCamera = HeistSafehouseCam;
                            HeistSafehouseIndex = 2;
                        }
                        break;
                    case 2:
                        // The sequence moves on at phase 0.6 and does not wait for the scene to
                        // end.
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, HeistPhone) > 0.6f) { HeistSafehouseIndex = 3; }
                        break;
                    case 3:
                        // After a three-second Wait the scene is cut off, and the camera, HUD and
                        // player control are restored.
                        Wait(3000);
                        World.RenderingCamera = null;
                        LosSantosHeists.HudandRadar(true, true);
                        Game.Player.Character.Task.ClearAll();
                        // The phone prop is deleted, but the Phone field keeps its reference.
                        if (Phone != null) { Phone.Delete(); }
                        HeistSafehouseActive = false;
                        HeistSafehouseIndex = -1;
                        break;
                }
            }
            if (WalkBackDoorActive)
            {
                switch (WalkBackDoorIndex)
                {
                    case 0:
                        // The camera is created only once; the dictionary is requested from then
                        // on and the stage moves to 1.
                        if (WalkBackDoorCam == null) { WalkBackDoorCam = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0); }
                        if (WalkBackDoorCam != null) { LosSantosHeists.LoadDict("anim@door_trans@gates@hinge_r@"); WalkBackDoorIndex = 1; }
                        break;
                    case 1:
                        LosSantosHeists.HudandRadar(false, false);
                        // The scene is placed at fixed coordinates with zero rotation, and the
                        // player and camera are animated through the right-hinge gate clips.
                        WalkBack = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, 5311f, -5222f, 83.5069f, 0f, 0f, 0f);
                        Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, WalkBack, "anim@door_trans@gates@hinge_r@", "sneak_player1", 1.0f, -1.0f, 3341, 16, 1148846080, 0);
                        Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, WalkBackDoorCam, WalkBack, "sneak_camr", "anim@door_trans@gates@hinge_r@", 1.0f, -1.0f, 0, 1148846080);
                        World.RenderingCamera = WalkBackDoorCam;
                        WalkBackDoorIndex = 2;
                        break;
                    case 2:
                        // The whole teardown happens at phase 0.999: the gameplay camera and HUD
                        // come back, tasks are cleared, and the flag and index are reset.
                        if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, WalkBack) > 0.999f) { World.RenderingCamera = null; LosSantosHeists.HudandRadar(true, true); Game.Player.Character.Task.ClearAll(); WalkBackDoorActive = false; WalkBackDoorIndex = -1; }
                        break;
                }
            }
            // The bank intro has no Active flag, so it starts whenever other code sets
            // IntroBankSceneIndex to 0.
            switch (IntroBankSceneIndex)
            {
                case 0:
                    LosSantosHeists.LoadDict("anim@scripted@player@freemode@ig6_stash_entry@door_trans@hinge_l@");
                    IntroBankSceneIndex = 1;
                    break;
                case 1:
                    IntroBankScene = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, 1005.2922f, -2988.266f, -47.4969, 0.0004f, 0.0053f, 90.4604f);
                    // Setting the phase to 0.5 before the player is tasked starts the kick clip
                    // halfway through instead of at its beginning.
                    Function.Call(Hash.SET_SYNCHRONIZED_SCENE_PHASE, IntroBankScene, 0.5f);
                    Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, IntroBankScene, "anim@scripted@player@freemode@ig6_stash_entry@door_trans@hinge_l@", "kick_player1", 1.0f, -1.0f, 0, 1148846080);
                    IntroBankSceneIndex = 2;
                    break;
                // Stage 2 does nothing, so the scene is created only once and the index stays at 2
                // until other code changes it.
                case 2:
                    break;
            }
        }
    }
}
