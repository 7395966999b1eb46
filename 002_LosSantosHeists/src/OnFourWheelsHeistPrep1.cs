/*
 * Runs a heist prep mission as a per-tick state machine driven by the static Progress field.
 * StartMission raises a flag, and the idle state then spawns a Stockade at one of the preset
 * spots. Later states lead the player to Los Santos Customs, through a search area, into the
 * Stockade and on to the casino. Arriving there moves the vehicle into the loading bay and spawns
 * crates and guards, and CrateGrab plays a looting scene for each crate. The elevator hands off to
 * RunCCTV, which ends above ground and raises the wanted level for the LoseCops state. All mission
 * state lives in static fields, so Fail_Control and CleanUp, which also runs on abort, can reset
 * it from static code.
 */
using LanviTec.Heists;
using LanviTec.Scaleforms;
using static LanviTec.Scaleforms.TalmeraScaleforms;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using System;
using System.Collections.Generic;
using System.Linq;
namespace LosSantosHeists
{
    /// <summary>
    /// Hooked into the script runtime through Tick and Aborted. Each tick runs one case of the
    /// switch, and the static fields carry state from tick to tick and between the static helpers.
    /// </summary>
    class OnFourWheelsHeistPrep1 : Script
    {
        /// <summary>
        /// Intro shard built when the mission starts. The WaitShard state polls it and moves on
        /// only once it reports complete.
        /// </summary>
        Midsized_Shard PrepStartShard;
        /// <summary>
        /// Rebuilt each time Fail_Control finds the Stockade destroyed. It is shown after CleanUp
        /// has already removed the mission entities.
        /// </summary>
        public static Midsized_Shard FailedShard;
        Midsized_Shard PassedShard;
        public static Respawn.Vector4 LastPOS;
        /// <summary>
        /// Mission stages in the order the tick advances through them. NotOnPrep1 is idle.
        /// PassShard has no case in the switch, so the tick does nothing there until Progress is
        /// changed from outside.
        /// </summary>
        public enum MissionProgress
        {
            NotOnPrep1,
            WaitShard,
            GoToLSC,
            Area,
            StealStock,
            GoCas,
            GetPast,
            Rob,
            Elev,
            LoseCops,
            PassShard
        }
        /// <summary>
        /// Current stage. It is changed by the tick, by Fail_Control and by RunCCTV.
        /// </summary>
        public static MissionProgress Progress;
        /// <summary>
        /// The target vehicle. Its destruction is the only fail condition Fail_Control checks, and
        /// CleanUp deletes and nulls it.
        /// </summary>
        public static Vehicle Stockade;
        public static Blip LSCBlip;
        public static Blip AreaBlip;
        public static Blip StockadeBlip;
        public static Blip DeliverCasinoBlip;
        public static Blip StockDeliverBlip;
        /// <summary>
        /// Handle of the synchronized scene created in CrateGrab. The second branch of CrateGrab
        /// reads its phase on every call.
        /// </summary>
        public static int sceneanim;
        public static int sceneanim2;
        public static Prop Crate1;
        public static Prop Crate2;
        public static Prop Crate3;
        public static Blip Crate1Blip;
        public static Blip Crate2Blip;
        public static Blip Crate3Blip;
        public static Blip ElevBlip;
        /// <summary>
        /// Crowbar weapon object used in the looting scene. It is hidden when created, shown after
        /// 10% of the scene and deleted at its end.
        /// </summary>
        public static Prop bar;
        public static Prop m23_2_prop_m32_woodshavings_01a;
        public static Prop m23_2_prop_m32_woodshavings_01a_2;
        public static Prop m23_2_prop_m32_woodshavings_01a_3;
        /// <summary>
        /// Cash prop played in the looting scene and attached to the player's hand late in it. It
        /// is deleted when the scene finishes.
        /// </summary>
        public static Prop cash;
        /// <summary>
        /// Created at most once per run in GetPast, because creation is guarded by a null check on
        /// this field.
        /// </summary>
        public static Ped OpenDoorPed;
        /// <summary>
        /// Elevator CCTV camera. Null means RunCCTV has not started its sequence yet, and both
        /// RunCCTV and CleanUp null it after deleting it.
        /// </summary>
        static public Camera ElevCam;
        /// <summary>
        /// Only sets the flag. The NotOnPrep1 state reads it on the next tick, so the call has no
        /// effect while Progress is in any other state.
        /// </summary>
        public static void StartMission(bool start)
        {
            MissionStart = start;
        }
        /// <summary>
        /// Hooks the per-frame handler and the abort handler. Nothing else is set up until
        /// StartMission is called.
        /// </summary>
        public OnFourWheelsHeistPrep1()
        {
            Tick += OnFourWheelsHeistPrep1_Tick;
            Aborted += OnFourWheelsHeistPrep1_Aborted;
        }

        /// <summary>
        /// When the script is aborted, this removes spawned entities and blips and lifts the
        /// wanted-level cap, so they do not stay behind in the world.
        /// </summary>
        private void OnFourWheelsHeistPrep1_Aborted(object sender, EventArgs e)
        {
            CleanUp();
        }
        /// <summary>
        /// Set by StartMission and cleared by CleanUp. Clearing it stops the idle state from
        /// restarting the mission right after a fail.
        /// </summary>
        public static bool MissionStart = false;
        /// <summary>
        /// Candidate spawn points for the Stockade, paired by index with StockadeH: entry i is
        /// placed at StockadePOS[i] with heading StockadeH[i].
        /// </summary>
        public static List<Vector3> StockadePOS = new List<Vector3> { new Vector3(-386.03f, -127.3f, 38.29113f), new Vector3(-368.5015f, -97.00001f, 45.26982f), new Vector3(-332.9565f, -85.02727f, 46.60782f), new Vector3(-352.4f, -104f, 45.27094f) };
        /// <summary>
        /// Headings in degrees for the matching StockadePOS entries. Both lists hold four items and
        /// must stay the same length.
        /// </summary>
        public static List<float> StockadeH = new List<float> { 299.4674f, 340.25f, 69.99999f, 160f };
        /// <summary>
        /// Returns true after failing the mission when the Stockade is destroyed, and false
        /// otherwise. Callers break out of the current tick on true, so no state code touches the
        /// deleted vehicle.
        /// </summary>
        public static bool Fail_Control()
        {
            if (Stockade != null)
            {
                if (Stockade.IsConsideredDestroyed)
                {
                    FailedShard = new Midsized_Shard();
                    FailedShard.Shard_In("PREP FAILED", "The Stockade was destroyed stopping you from getting access to The Diamond Casino Loading Bay.", 2, 0.3f, 1);
                    CleanUp();
                    // Set after CleanUp. Because CleanUp has cleared MissionStart, the idle state
                    // waits for a fresh StartMission call.
                    Progress = MissionProgress.NotOnPrep1;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Shared by all three crates: 0 means waiting for an interaction, and 1 means a looting
        /// scene is playing. Because of this, only one crate can be looted at a time.
        /// </summary>
        public static int crateindex = 0;
        /// <summary>
        /// Crates already opened. It is checked before the prompt, so a crate cannot be looted
        /// twice.
        /// </summary>
        public static List<Prop> lootedCrates = new List<Prop>();
        /// <summary>
        /// Incremented once per finished scene. The Rob state moves on when it reaches 3.
        /// </summary>
        public static int cratesLooted = 0;

        /// <summary>
        /// Called every tick in the Rob state, once for each crate. In state 0 it waits for the
        /// player to stand within 2 m of an unlooted crate and press Context, then lines the player
        /// up and starts a synchronized scene at that crate. In state 1 it drives the props by the
        /// scene phase and finishes when the scene ends.
        /// </summary>
        public static void CrateGrab(Prop crate)
        {
            switch (crateindex)
            {
                case 0:
                    // The prompt needs the player under 2 m away and the crate absent from
                    // lootedCrates. For example, a crate already opened never shows the prompt
                    // again.
                    if (Game.Player.Character.Position.DistanceTo(crate.Position) < 2 && !lootedCrates.Contains(crate))
                    {
                        Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to break open the ~g~crate");
                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            // The crate's blip is removed as soon as the crate is chosen, so the
                            // map no longer marks it.
                            if (crate.AttachedBlip != null) { crate.AttachedBlip.Delete(); }
                            if (Game.Player.Character.Position.DistanceTo(crate.Position) < 2)
                            {
                                lootedCrates.Add(crate);
                                Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_CM2022/CM2022_GENERIC_01");
                                Function.Call(Hash.RELEASE_NAMED_SCRIPT_AUDIO_BANK, "DLC_CM2022/CM2022_FREEMODE_01");
                                Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_CM2022/CM2022_GENERIC_01", false);
                                Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_CM2022/CM2022_FREEMODE_01", false);
                                Script.Wait(50);
                                LosSantosHeists.LoadDict("anim@scripted@player@mission@trn_ig1_loot@male@");

                                // Takes the animation's start offset for a scene rooted at the
                                // crate's position and rotation. That offset is where the player
                                // must stand for the loot clip to line up with the crate.
                                Vector3 offsetPosition = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@player@mission@trn_ig1_loot@male@", "loot",
                                    crate.Position.X, crate.Position.Y, crate.Position.Z, (crate.Rotation.X), (crate.Rotation.Y), (crate.Rotation.Z), 0f, 2);
                                Vector3 offsetRotation = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@player@mission@trn_ig1_loot@male@", "loot",
                                    crate.Position.X, crate.Position.Y, crate.Position.Z, (crate.Rotation.X), (crate.Rotation.Y), (crate.Rotation.Z), 0f, 2);
                                // The player slides to that spot facing the crate's heading. The
                                // 2000 ms wait after it blocks this script so the slide can finish
                                // before the scene starts.
                                Game.Player.Character.Task.SlideTo(offsetPosition, crate.Heading);
                                Script.Wait(2000);
                                // A crowbar weapon object is spawned at the player's position and
                                // kept hidden until the scene has run 10%.
                                bar = unchecked(Function.Call<Prop>(Hash.CREATE_WEAPON_OBJECT, (int)WeaponHash.Crowbar, 1, Game.Player.Character.Position.X, Game.Player.Character.Position.Y, Game.Player.Character.Position.Z,
                                   true, 1.0f, 0, 0, 0));
                                bar.IsVisible = false;
                                cash = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_cashwrapped_01a"), crate.Position, new Vector3(0, 0, 0), false, false);
                                // The scene is rooted at the crate, so the player, crowbar and
                                // cash clips all play relative to it. The crate itself plays
                                // loot_crate as a plain entity animation.
                                sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE,
                                    crate.Position.X, crate.Position.Y, crate.Position.Z, crate.Rotation.X, crate.Rotation.Y, crate.Rotation.Z);
                                Function.Call(Hash.TASK_SYNCHRONIZED_SCENE,
                                    (Entity)Game.Player.Character, sceneanim, "anim@scripted@player@mission@trn_ig1_loot@male@", "loot", 1.0f, -1.0f, 3341, 16, 1148846080, 0);
                                Function.Call(Hash.PLAY_ENTITY_ANIM,
                                    crate, "loot_crate", "anim@scripted@player@mission@trn_ig1_loot@male@", 1000.0f, false, true, 0, 0, 136704);
                                Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM,
                                    bar, sceneanim, "loot_crowbar", "anim@scripted@player@mission@trn_ig1_loot@male@", 1.0f, -1.0f, 0, 1148846080);
                                Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM,
                                    cash, sceneanim, "loot_can", "anim@scripted@player@mission@trn_ig1_loot@male@", 1.0f, -1.0f, 0, 1148846080);
                                // Switches to scene tracking. Every later call, for any crate,
                                // goes to case 1 until this scene ends.
                                crateindex = 1;
                            }
                            else { Script.Wait(0); }
                        }
                    }
                    break;
                case 1:
                    // The phase runs from 0 to 1 over the scene. Above 0.1 the crowbar is made
                    // visible.
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.1)
                    {
                        if (!bar.IsVisible)
                        {
                            bar.IsVisible = true;
                        }
                    }
                    // Above 0.67 the cash prop is attached to the right-hand finger bone with zero
                    // offset and rotation, so it follows the hand.
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.67f)
                    {
                        if (!cash.IsAttachedTo(Game.Player.Character))
                        {
                            cash.AttachTo(Game.Player.Character.Bones[GTA.Bone.SKEL_R_Finger20], new Vector3(), new Vector3());
                        }
                    }
                    // Above 0.999 the scene counts as finished. The props are deleted and nulled,
                    // the count rises, tasks are cleared and the state returns to 0. With three
                    // calls per tick, only the first call after the end reaches this branch, so
                    // each scene is counted once.
                    if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.999f)
                    {
                        if (bar != null) { bar.Delete(); bar = null; }
                        if (cash.IsAttachedTo(Game.Player.Character))
                        {
                            cash.Detach();
                        }
                        if (cash != null) { cash.Delete(); cash = null; }
                        cratesLooted++;
                        Game.Player.Character.Task.ClearAll();
                        crateindex = 0;
                    }
                    break;
            }
        }
        /// <summary>
        /// Sound id of the klaxon. A value of -1 means no sound has been started, and GetPast
        /// creates one only while it is -1. CleanUp stops the sound by this id.
        /// </summary>
        public static int Alarm = -1;
        /// <summary>
        /// Resets what the mission may have changed. It clears MissionStart, the camera and the
        /// time-cycle modifier, puts the wanted cap back to 5, and stops the alarm sound and
        /// ambient zone. It then clears the custom spawn and deletes the tracked peds, the
        /// Stockade, the listed blips and the crates. Each field is nulled, so the tick's null
        /// checks create fresh objects on the next run.
        /// </summary>
        public static void CleanUp()
        {
            MissionStart = false;
            if (ElevCam != null)
            {
                ElevCam.Delete();
                ElevCam = null;
            }
            LosSantosHeists.CLEAR_TIMECYCLE_MODIFIER();
            Function.Call(Hash.SET_MAX_WANTED_LEVEL, 5);
            Function.Call<int>(Hash.RELEASE_SCRIPT_AUDIO_BANK, "SCRIPT/ALARM_KLAXON_05", false, -1);
            Function.Call<int>(Hash.RELEASE_SCRIPT_AUDIO_BANK, "SCRIPT/ALARM_KLAXON_05", false, -1);
            Function.Call(Hash.STOP_SOUND, Alarm);
            Function.Call(Hash.SET_AMBIENT_ZONE_STATE_PERSISTENT, "AZ_H3_Casino_Alarm_Zone_02_Interior", false, false);
            Respawn._CLEAR_PLAYER_SPAWN();
            // ToList copies pedlist before the loop, so deleting peds does not change the
            // collection being iterated.
            foreach (Ped gooner in LosSantosHeists.pedlist.ToList())
            {
                if (gooner != null)
                {
                    gooner.Delete();
                    if (gooner.AttachedBlip != null) {
                        gooner.AttachedBlip.Delete();                 
                    }
                    
                }
            }
            if (Stockade != null) { Stockade.Delete(); Stockade = null; }
            if (LSCBlip != null) { LSCBlip.Delete(); LSCBlip = null; }
            if (AreaBlip != null) { AreaBlip.Delete(); AreaBlip = null; }
            if (StockDeliverBlip != null) { StockDeliverBlip.Delete(); StockDeliverBlip = null; }
            if (DeliverCasinoBlip != null) { DeliverCasinoBlip.Delete(); DeliverCasinoBlip = null; }
            if (Crate1Blip != null) { Crate1Blip.Delete(); Crate1Blip = null; }
            if (Crate2Blip != null) { Crate2Blip.Delete(); Crate2Blip = null; }
            if (Crate3Blip != null) { Crate3Blip.Delete(); Crate3Blip = null; }
            if (ElevBlip != null) { ElevBlip.Delete(); ElevBlip = null; }
            if (Crate1 != null) { Crate1.Delete(); Crate1 = null; }
            if (Crate2 != null) { Crate2.Delete(); Crate2 = null; }
            if (Crate3 != null) { Crate3.Delete(); Crate3 = null; }

        }
        /// <summary>
        /// Called every tick from the Elev state while the player is within 1.5 m of the elevator
        /// marker. The first call, with ElevCam null, creates the camera, hides the HUD, locks
        /// control, puts the player in an idle pose and starts the timer. Later calls render the
        /// CCTV view until the timer passes.
        /// </summary>
        public static void RunCCTV()
        {
            if (ElevCam == null)
            {
                ElevCam = World.CreateCamera(new Vector3(823.851f, -2273.796f, -47.8f), new Vector3(-17, 0, 35), 60);
                LosSantosHeists.HudandRadar(false, false);
                // Control is locked and the player is left unarmed in a looping idle animation
                // while the camera looks at them.
                Game.Player.CanControlCharacter = false;
                // This spot is about 1.07 m from the ElevBlip position, inside the 1.5 m trigger.
                // Because of that, the Elev state keeps calling RunCCTV on later ticks.
                Game.Player.Character.Position = new Vector3(822.4276f, -2272.454f, -48.99513f);
                Game.Player.Character.Heading = 269.0024f;
                LosSantosHeists.LoadDict("mp_corona_idles@male_a@base");
                Game.Player.Character.Weapons.Select(WeaponHash.Unarmed);
                Game.Player.Character.Task.PlayAnimation("mp_corona_idles@male_a@base", "base", 1000.0f, -1, AnimationFlags.Loop);
                // The CCTV view lasts until Game.GameTime passes LosSantosHeists.Timer, which this
                // call sets up.
                LosSantosHeists.CREATE_TIMER(4000);
            }
            else
            {
                World.RenderingCamera = ElevCam;
                LanviTec.Scaleforms.TalmeraScaleforms.CCTV("LOADING BAY ELEV", "CAM 1");
                // Once the timer has expired the player is faded out, given back control above
                // ground, the cap of 5 put back, and set to wanted level 3, which starts the
                // LoseCops state.
                if (Game.GameTime > LosSantosHeists.Timer)
                {
                    if (ElevBlip != null) { ElevBlip.Delete(); ElevBlip = null; }
                    Screen.FadeOut(1000);
                    Script.Wait(1000);
                    World.RenderingCamera = null;
                    if (ElevCam != null)
                    {
                        ElevCam.Delete();
                        ElevCam = null;
                    }
                    LosSantosHeists.CLEAR_TIMECYCLE_MODIFIER();
                    
                    LosSantosHeists.HudandRadar(true, true);
                    Game.Player.Character.Task.ClearAll();
                    Game.Player.CanControlCharacter = true;
                    // Only blips of dead peds are removed here. The Elev state already deletes the
                    // peds themselves on each tick that calls RunCCTV.
                    foreach (Ped ped in LosSantosHeists.pedlist.ToList())
                    {
                        if (!ped.IsAlive && ped.AttachedBlip != null) { ped.AttachedBlip.Delete(); }
                    }
                    // The player is teleported above ground while the screen is black, before the
                    // one-second wait and the fade-in.
                    Game.Player.Character.Position = new Vector3(961.0f, 60.8f, 112.5f);
                    Script.Wait(1000);
                    Screen.FadeIn(1000);
                    Function.Call(Hash.SET_MAX_WANTED_LEVEL, 5);
                    Game.Player.WantedLevel = 3;
                    Progress = MissionProgress.LoseCops;
                }
            }
        }
        /// <summary>
        /// Advances at most one state per tick. Most states use their blip field as a flag: they
        /// create the blip on one tick, then style it and test the exit condition on the following
        /// ticks.
        /// </summary>
        void OnFourWheelsHeistPrep1_Tick(object sender, EventArgs e)
        {
            switch (Progress)
            {
                case MissionProgress.NotOnPrep1:
                    if (MissionStart)
                    {
                        Respawn.SetRespawnStat(false);
                        // Wanted level is capped at 0 while the mission runs so police do not
                        // interfere until the escape, where RunCCTV raises it back.
                        Function.Call(Hash.SET_MAX_WANTED_LEVEL, 0);
                        PrepStartShard = new Midsized_Shard();
                        PrepStartShard.Shard_In("PREP 1 - Bad Deeds", "Help Jennie by stealing goods from The Diamond Casino and Resort to fund the Heist.", 6, 0.3f, 1);
                        OnTheGoLooting.trollygrabs.AddDuffel();
                        // The random index picks a matching pair from StockadePOS and StockadeH
                        // for the Stockade's spawn point and heading.
                        int rand = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 3);
                        Stockade = World.CreateVehicle(LosSantosHeists.RequestModel(VehicleHash.Stockade), StockadePOS[rand], StockadeH[rand]);
                        Progress = MissionProgress.WaitShard;
                    }
                    break;
                case MissionProgress.WaitShard:
                    // Music starts only after the intro shard reports complete.
                    if (PrepStartShard.IS_SHARD_COMPLETE())
                    {
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "LOWRIDER_START_MUSIC");
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "MP_MC_SUSPENSE_HPREP");
                        Progress = MissionProgress.GoToLSC;
                    }
                    break;
                case MissionProgress.GoToLSC:
                    // Each driving state checks Fail_Control first. Rob and the later states do
                    // not, so the Stockade's condition no longer ends the mission once the player
                    // is inside the bay.
                    if (Fail_Control()) break;
                    if (LSCBlip == null)
                    {
                        LSCBlip = World.CreateBlip(new Vector3(-371.5898f, -123.211f, 38f));
                        LosSantosHeists.AddBlipList(LSCBlip);
                    }
                    else
                    {
                        LSCBlip.Sprite = BlipSprite.Standard;
                        LSCBlip.Color = BlipColor.Yellow;
                        LSCBlip.Name = "Los Santos Customs";
                        Screen.ShowSubtitle("Go to ~y~Los Santos Customs.", 2500);
                        // The GPS route is shown only while the player is in a vehicle and is
                        // turned off on foot.
                        if (Game.Player.Character.IsInVehicle())
                        {
                            if (LSCBlip.ShowRoute == false)
                            {
                                LSCBlip.ShowRoute = true;
                            }
                        }
                        else if (Game.Player.Character.IsInVehicle() == false)
                        {
                            if (LSCBlip.ShowRoute == true)
                            {
                                LSCBlip.ShowRoute = false;
                            }
                        }
                        // Within 100 m of Los Santos Customs, the marker is dropped and a radius
                        // blip centred on the same point takes over.
                        if (Game.Player.Character.Position.DistanceTo(LSCBlip.Position) < 100)
                        {
                            LSCBlip.Delete(); LSCBlip = null;
                            Progress = MissionProgress.Area;
                        }
                    }
                    break;
                case MissionProgress.Area:
                    if (Fail_Control()) break;
                    if (AreaBlip == null)
                    {
                        // A 100 m radius blip at the same point as the Customs marker. It does not
                        // show the Stockade's exact spot.
                        AreaBlip = Function.Call<Blip>(Hash.ADD_BLIP_FOR_RADIUS, -371.5898f, -123.211f, 38f, 100f);
                        LosSantosHeists.AddBlipList(AreaBlip);
                    }
                    else
                    {
                        AreaBlip.Alpha = 100;
                        AreaBlip.Color = BlipColor.Yellow;
                        AreaBlip.Name = "Search Area";
                        Screen.ShowSubtitle("Search the ~y~area ~w~for the ~b~Stockade.", 2500);
                        // The state ends when the player is within 10 m of the Stockade itself,
                        // not of the area centre.
                        if (Game.Player.Character.Position.DistanceTo(Stockade.Position) < 10)
                        {
                            AreaBlip.Delete(); AreaBlip = null;
                            Progress = MissionProgress.StealStock;
                        }
                    }
                    break;
                case MissionProgress.StealStock:
                    if (Fail_Control()) break;
                    // Blip attached to the Stockade. It stays for the rest of the mission, and
                    // later states only change its alpha.
                    if (StockadeBlip == null)
                    {
                        StockadeBlip = Stockade.AddBlip();
                        LosSantosHeists.AddBlipList(StockadeBlip);
                    }
                    else
                    {
                        StockadeBlip.Sprite = BlipSprite.ArmoredTruck;
                        StockadeBlip.Color = BlipColor.Blue;
                        Screen.ShowSubtitle("Steal the ~b~Stockade.", 2500);
                        // Only entering this exact vehicle, not any vehicle, moves on to the
                        // delivery.
                        if (Game.Player.Character.IsInVehicle(Stockade))
                        {
                            Progress = MissionProgress.GoCas;
                        }
                    }
                    break;
                case MissionProgress.GoCas:
                    if (Fail_Control()) break;
                    if (DeliverCasinoBlip == null)
                    {
                        // The bar starts full when the casino blip is first created.
                        Bar.barperc = 1;
                        DeliverCasinoBlip = World.CreateBlip(new Vector3(992.7562f, -61.74032f, 74.56721f));
                        LosSantosHeists.AddBlipList(DeliverCasinoBlip);
                    }
                    else
                    {
                        DeliverCasinoBlip.Sprite = BlipSprite.Casino;
                        DeliverCasinoBlip.Color = BlipColor.Yellow;
                        Screen.ShowHelpText("" + Stockade.Acceleration, -1, true, false); 
                        Screen.ShowSubtitle("Deliver the ~b~Stockade ~w~to the ~y~Casino.", 2500);

                        // Draws a timer bar near the bottom right: a dark background, a faint
                        // full-width fill, and a bright fill whose position and width come from
                        // Bar.barperc.
                        Bar.drawSprite2("timerbars", "all_black_bg", 0.93f, 0.935f, 0.12f, 0.025f, 255, 255, 255, 150);
                        Bar.drawSprite2("timerbars", "damagebarfill_128", 0.95f, 0.935f, 0.06f, 0.023f, 255, 255, 255, 30);
                        Bar.drawSprite2("timerbars", "damagebarfill_128", Bar.progressxcoord(Bar.barperc), 0.935f, Bar.progresswidth(Bar.barperc), 0.023f, 255, 255, 255, 255);
                        Bar.drawText("BOMB", 0.87f, 0.927f, 0.25f, 255, 255, 255);
                        // Each tick the bar rises by 0.001 while Stockade.Acceleration reads
                        // exactly 1 and falls by 0.001 otherwise. From full, it takes about 1000
                        // ticks of falling to empty.
                        if (Stockade.Acceleration == 1) { Bar.barperc += 0.001f; } else { Bar.barperc -= 0.001f; }
                        // Clamping to the range 0 to 1 forces an exact 0 once the decrements
                        // overshoot, which the equality test on the next line needs.
                        if (Bar.barperc > 1) { Bar.barperc = 1; } if (Bar.barperc < 0) { Bar.barperc = 0; }
                        // At 0 the Stockade is blown up once. Fail_Control then finds it destroyed
                        // on the next tick and fails the mission.
                        if (Bar.barperc == 0) { if (!Stockade.IsConsideredDestroyed) { Stockade.Explode(); } }

                        // Arrival within 10 m sets up the loading bay behind a fade. The interior
                        // IPLs are requested, three crates with wood shavings are spawned, the
                        // Stockade is moved underground and seven guards are spawned. The alarm
                        // audio bank is then loaded and a respawn point inside the bay is set.
                        if (Stockade.Position.DistanceTo(DeliverCasinoBlip.Position) < 10)
                        {
                            StockadeBlip.Alpha = 0;
                            Stockade.BringToHalt(1.0f, -1, false);
                            // An 800 ms fade-out followed by a 1000 ms wait keeps the teleport and
                            // the spawns out of view.
                            Screen.FadeOut(800);
                            Script.Wait(1000);
                            Interiors.RequestIPL("ch_int_placement_ch_interior_9_dlc_casino_shaft_milo_");
                            Interiors.RequestIPL("ch_int_placement_ch_interior_8_dlc_tunnel_milo_");
                            Interiors.RequestIPL("ch_int_placement_ch_interior_7_dlc_casino_utility_milo_");
                            Interiors.RequestIPL("ch_int_placement_ch_interior_6_dlc_casino_vault_milo_");
                            Interiors.RequestIPL("ch_int_placement_ch_interior_5_dlc_casino_loading_milo_");
                            Interiors.RequestIPL("ch_int_placement_ch_interior_4_dlc_casino_hotel_milo_");
                            Interiors.RequestIPL("ch_int_placement_ch_interior_3_dlc_casino_back_milo_");
                            Interiors.RequestIPL("ch_int_placement_ch_interior_2_dlc_plan_milo_");
                            Interiors.RequestIPL("ch_int_placement_ch_interior_1_dlc_arcade_milo_");
                            Interiors.RequestIPL("ch_int_placement_ch_interior_0_dlc_casino_heist_milo_");
                            // Each crate shares X, Y and heading with its shavings prop, which
                            // sits 0.5 higher, and all of them are frozen in place. Only the
                            // crates are used for looting and cleaned up by CleanUp.
                            Crate1 = World.CreateProp(LosSantosHeists.RequestModel("xm3_prop_xm3_crate_01a"), new Vector3(817.504f, -2284.28f, -49.99976f), new Vector3(0f, 0f, 90f), false, false);
                            Crate1.IsPositionFrozen = true;
                            m23_2_prop_m32_woodshavings_01a = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_woodshavings_01a"), new Vector3(817.504f, -2284.28f, -49.49976f), new Vector3(0f, 0f, 90f), false, false);
                            m23_2_prop_m32_woodshavings_01a.IsPositionFrozen = true;

                            Crate2 = World.CreateProp(LosSantosHeists.RequestModel("xm3_prop_xm3_crate_01a"), new Vector3(817.3618f, -2260.456f, -49.99994f), new Vector3(0f, 0f, 9.655924f), false, false);
                            Crate2.IsPositionFrozen = true;
                            m23_2_prop_m32_woodshavings_01a_2 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_woodshavings_01a"), new Vector3(817.3618f, -2260.456f, -49.49994f), new Vector3(0f, 0f, 9.655924f), false, false);
                            m23_2_prop_m32_woodshavings_01a_2.IsPositionFrozen = true;

                            Crate3 = World.CreateProp(LosSantosHeists.RequestModel("xm3_prop_xm3_crate_01a"), new Vector3(848.0743f, -2260.211f, -49.99389f), new Vector3(0f, 0f, 283.296f), false, false);
                            Crate3.IsPositionFrozen = true;
                            m23_2_prop_m32_woodshavings_01a_3 = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_woodshavings_01a"), new Vector3(848.0743f, -2260.211f, -49.49389f), new Vector3(0f, 0f, 283.296f), false, false);
                            m23_2_prop_m32_woodshavings_01a_3.IsPositionFrozen = true;

                            // The Stockade is placed on the underground level so GetPast can have
                            // the player drive it to the loading bay marker.
                            Stockade.Position = new Vector3(951.3205f, -2330.55f, -49.39515f);
                            Stockade.Heading = 50.00002f;

                            LosSantosHeists.pedcreate(new Vector3(855.4127f, -2280.779f, -48.99627f), 345.9362f, PedHash.SecurityGuard01SMM);
                            LosSantosHeists.pedcreate(new Vector3(853.6548f, -2281.246f, -48.99599f), 20.84186f, PedHash.SecurityGuard01SMM);
                            LosSantosHeists.pedcreate(new Vector3(853.6548f, -2281.246f, -48.99599f), 20.84186f, PedHash.SecurityGuard01SMM);
                            LosSantosHeists.pedcreate(new Vector3(830.843f, -2265.778f, -48.99884f), 258.887f, PedHash.SecurityGuard01SMM);
                            LosSantosHeists.pedcreate(new Vector3(830.7302f, -2266.424f, -48.99471f), 258.9863f, PedHash.SecurityGuard01SMM);
                            LosSantosHeists.pedcreate(new Vector3(821.7795f, -2267.16f, -48.9957f), 269.7866f, PedHash.SecurityGuard01SMM);
                            LosSantosHeists.pedcreate(new Vector3(822.1104f, -2278.718f, -48.99545f), 275.2626f, PedHash.SecurityGuard01SMM);
                            Function.Call<int>(Hash.RELEASE_SCRIPT_AUDIO_BANK, "SCRIPT/ALARM_KLAXON_05", false, -1);
                            Function.Call<int>(Hash.RELEASE_SCRIPT_AUDIO_BANK, "SCRIPT/ALARM_KLAXON_05", false, -1);
                            Function.Call<int>(Hash.REQUEST_SCRIPT_AUDIO_BANK, "SCRIPT/ALARM_KLAXON_05", false, -1);
                            Function.Call<int>(Hash.REQUEST_SCRIPT_AUDIO_BANK, "SCRIPT/ALARM_KLAXON_05", false, -1);
                            Script.Wait(500);
                            Screen.FadeIn(800);
                            Stockade.StopBringingToHalt();
                            // The custom spawn is cleared first, and after a short wait a new one
                            // inside the bay is set.
                            Respawn._CLEAR_PLAYER_SPAWN();
                            Script.Wait(50);
                            Respawn._SET_PLAYER_SPAWN(new Respawn.Vector4(873.3304f, -2273.992f, -49f, 86.89696f));
                            Progress = MissionProgress.GetPast;
                        }
                    }
                    // This runs on every GoCas tick, whether or not the Stockade has arrived.
                    // Inside the Stockade its blip is hidden and the route to the casino is on; on
                    // foot the blip shows again so the vehicle can be found.
                    if (Game.Player.Character.IsInVehicle(Stockade))
                    {
                        StockadeBlip.Alpha = 0;
                        if (DeliverCasinoBlip.ShowRoute == false)
                        {
                            DeliverCasinoBlip.ShowRoute = true;
                        }
                    }
                    else
                    {
                        StockadeBlip.Alpha = 255;
                        if (DeliverCasinoBlip.ShowRoute == true)
                        {
                            DeliverCasinoBlip.ShowRoute = false;
                        }
                    }
                    break;
                case MissionProgress.GetPast:
                    if (Fail_Control()) break;
                    // The casino blip lasts until this first GetPast tick because the tail of the
                    // GoCas case still uses it on the arrival tick.
                    if (StockDeliverBlip == null)
                    {
                        DeliverCasinoBlip.Delete(); DeliverCasinoBlip = null;
                        StockDeliverBlip = World.CreateBlip(new Vector3(857.499f, -2272.716f, -49.97997f));
                        LosSantosHeists.AddBlipList(StockDeliverBlip);
                    }
                    else
                    {
                        StockDeliverBlip.Sprite = BlipSprite.Standard;
                        StockDeliverBlip.Color = BlipColor.Yellow;
                        Screen.ShowSubtitle("Pull up to the ~y~loading bay.", 2500);
                        // Once the Stockade is within 20 m of the marker, an invisible, frozen,
                        // invincible ped without collision is placed near the bay.
                        if (OpenDoorPed == null && Stockade.Position.DistanceTo(StockDeliverBlip.Position) < 20)
                        {
                            OpenDoorPed = World.CreatePed(LosSantosHeists.RequestModel(PedHash.FreemodeMale01), new Vector3(862.3f, -2272.7f, -48.9f), 268f);
                            OpenDoorPed.IsPositionFrozen = true;
                            OpenDoorPed.IsCollisionEnabled = false;
                            OpenDoorPed.BlockPermanentEvents = true;
                            OpenDoorPed.IsInvincible = true;
                            OpenDoorPed.IsVisible = false;
                        }
                        // The Stockade must be within 1.5 m of the marker. Then the vehicle is
                        // halted, the action music, alarm zone and klaxon start, and every tracked
                        // ped is turned hostile.
                        if (Stockade.Position.DistanceTo(StockDeliverBlip.Position) < 1.5)
                        {
                            Stockade.BringToHalt(2.0f, -1, false);
                            Script.Wait(1000);
                            StockDeliverBlip.Delete(); StockDeliverBlip = null;
                            Function.Call(Hash.TRIGGER_MUSIC_EVENT, "MP_MC_ACTION_HPREP");
                            Function.Call(Hash.SET_AMBIENT_ZONE_STATE_PERSISTENT, "AZ_H3_Casino_Alarm_Zone_02_Interior", true, true);
                            Function.Call<int>(Hash.RELEASE_SCRIPT_AUDIO_BANK, "SCRIPT/ALARM_KLAXON_05", false, -1);
                            Function.Call<int>(Hash.REQUEST_SCRIPT_AUDIO_BANK, "SCRIPT/ALARM_KLAXON_05", false, -1); 

                            // The klaxon starts only while Alarm is -1, so a single sound id is
                            // reused.
                            if (Alarm == -1)
                            {
                                Alarm = Function.Call<int>(Hash.GET_SOUND_ID);
                                Function.Call<int>(Hash.PLAY_SOUND_FROM_COORD, Alarm, "Klaxon_05", 828.65f, -2229.3f, -45f, "ALARMS_SOUNDSET", false, 300f, false);

                            }
                            foreach (Ped ped in LosSantosHeists.pedlist.ToList())
                            {
                                if (ped != null)
                                {
                                    // Guards go into the GOON group, and that group and the
                                    // player's group dislike each other both ways.
                                    ped.RelationshipGroup = "GOON";
                                    ped.RelationshipGroup.SetRelationshipBetweenGroups(Game.Player.Character.RelationshipGroup, Relationship.Dislike, false);
                                    Game.Player.Character.RelationshipGroup.SetRelationshipBetweenGroups(ped.RelationshipGroup, Relationship.Dislike, false);
                                    ped.BlockPermanentEvents = true;
                                    // Guards get low accuracy, 5.5 m sight, no hearing and no
                                    // peripheral view, within a field from -90 to 90 degrees. Each
                                    // also gets a carbine, 250 health, 100 armour, a red
                                    // short-range blip and a task to fight the player.
                                    ped.Accuracy = 3;
                                    ped.SeeingRange = 5.5f;
                                    ped.HearingRange = 0f;
                                    ped.VisualFieldPeripheralRange = 0f;
                                    Function.Call(Hash.SET_PED_VISUAL_FIELD_CENTER_ANGLE, ped, 50.5f);
                                    Function.Call(Hash.SET_PED_VISUAL_FIELD_MIN_ANGLE, ped, -90f);
                                    Function.Call(Hash.SET_PED_VISUAL_FIELD_MAX_ANGLE, ped, 90f);
                                    ped.AddBlip();
                                    ped.AttachedBlip.Sprite = BlipSprite.Capture;
                                    ped.AttachedBlip.Scale = 0.7f;
                                    ped.AttachedBlip.Color = BlipColor.Red;
                                    ped.AttachedBlip.IsShortRange = true;
                                    ped.Weapons.Give(WeaponHash.SpecialCarbine, 2000, true, true);
                                    ped.Weapons.Select(WeaponHash.SpecialCarbine);
                                    ped.Task.FightAgainst(Game.Player.Character);
                                    ped.Health = 250;
                                    ped.Armor = 100;

                                }
                            }
                            Script.Wait(50);
                            Progress = MissionProgress.Rob;
                        }
                    }
                    if (Game.Player.Character.IsInVehicle(Stockade))
                    {
                        StockadeBlip.Alpha = 0;
                    }
                    else
                    {
                        StockadeBlip.Alpha = 255;
                    }
                    break;
                case MissionProgress.Rob:
                    // Blips of dead guards are removed each tick, while living guards keep theirs.
                    foreach (Ped ped in LosSantosHeists.pedlist.ToList())
                    {
                        if (!ped.IsAlive && ped.AttachedBlip != null) { ped.AttachedBlip.Delete(); }
                    }
                    Screen.ShowSubtitle("Steal cash from the ~g~crates.", 2500);
                    // Each crate gets its blip on the first Rob tick. From the next tick on, the
                    // blip is styled and CrateGrab runs for that crate.
                    if (Crate1Blip == null && Crate1 != null)
                    {
                        Crate1Blip = Crate1.AddBlip();
                        LosSantosHeists.AddBlipList(Crate1Blip);
                    }
                    else
                    {
                        Crate1Blip.Sprite = BlipSprite.Standard;
                        Crate1Blip.Color = BlipColor.Green;
                        CrateGrab(Crate1);
                    }
                    if (Crate2Blip == null && Crate2 != null)
                    {
                        Crate2Blip = Crate2.AddBlip();
                        LosSantosHeists.AddBlipList(Crate2Blip);
                    }
                    else
                    {
                        Crate2Blip.Sprite = BlipSprite.Standard;
                        Crate2Blip.Color = BlipColor.Green;
                        CrateGrab(Crate2);
                    }
                    if (Crate3Blip == null && Crate3 != null)
                    {
                        Crate3Blip = Crate3.AddBlip();
                        LosSantosHeists.AddBlipList(Crate3Blip);
                    }
                    else
                    {
                        Crate3Blip.Sprite = BlipSprite.Standard;
                        Crate3Blip.Color = BlipColor.Green;
                        CrateGrab(Crate3);
                    }
                    // Three or more looted crates finish this stage. The count only grows inside
                    // CrateGrab.
                    if (cratesLooted == 3 || cratesLooted > 3)
                    {
                        Notification.Show($"<C>~b~{Game.Player.Name}</C> ~w~looted all the ~g~crates", false);
                        Progress = MissionProgress.Elev;
                    }
                    break;
                case MissionProgress.Elev:
                    foreach (Ped ped in LosSantosHeists.pedlist.ToList())
                    {
                        if (!ped.IsAlive && ped.AttachedBlip != null) { ped.AttachedBlip.Delete(); }
                    }
                    if (ElevBlip == null)
                    {
                        ElevBlip = World.CreateBlip(new Vector3(822.6874f, -2272.772f, -49.97987f));
                        LosSantosHeists.AddBlipList(ElevBlip);
                    }
                    else
                    {
                        ElevBlip.Sprite = BlipSprite.Standard;
                        ElevBlip.Color = BlipColor.Yellow;
                        Screen.ShowSubtitle("Enter the ~y~Elevator.", 2500);
                        // Stepping within 1.5 m starts RunCCTV, and tracked peds are deleted on
                        // each tick that does so. RunCCTV itself moves Progress on when its timer
                        // ends.
                        if (Game.Player.Character.Position.DistanceTo(ElevBlip.Position) < 1.5)
                        {
                            RunCCTV();
                            foreach (Ped ped in LosSantosHeists.pedlist.ToList())
                            {
                                if (ped != null)
                                {
                                    ped.Delete();
                                    if (ped.AttachedBlip != null) { ped.AttachedBlip.Delete(); }
                                }
                            }
                        }
                    }
                    break;
                // Completes only when the wanted level reaches 0. Nothing fails the mission in
                // this state.
                case MissionProgress.LoseCops:
                    Screen.ShowSubtitle("Lose the Cops.", 2500);
                    if (Game.Player.WantedLevel == 0)
                    {
                        PassedShard = new Midsized_Shard();
                        PassedShard.Shard_In("Prep Complete", "You secured the funds for the Heist.", 6, 0.3f, 1);
                        // CleanUp clears MissionStart and the mission entities. Progress then
                        // moves to PassShard, which has no case in the switch.
                        CleanUp();
                        Progress = MissionProgress.PassShard;
                    }
                    break;

            }
        }

    }
}
