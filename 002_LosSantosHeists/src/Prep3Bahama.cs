/*
 * Runs a single GTA V prep mission as a tick-driven state machine: steal a locked van, fetch its
 * keys from an apartment, lose the police, deliver the van to an underground garage, clear the
 * garage of hostiles and leave. MissionProgress picks the stage each tick, and most stages move to
 * the next one on a proximity or input check. All the entities, blips and flags live in static
 * fields so that CleanUp, the Aborted handler and the fail path can reach them. While
 * FailControlIndex is above zero, the tick runs only Fail_Control.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Media;
using NAudio;
using NAudio.Wave;
using System.Windows.Forms;
using Screen = GTA.UI.Screen;
using System.Runtime;
using GTA.NaturalMotion;
using LanviTec.Scaleforms;
using LanviTec.Heists;
using static LosSantosHeists.LosSantosHeists;

namespace LosSantosHeists
{
    class Prep3Bahama : Script
    {
        /// <summary>
        /// Hooks the tick loop and the abort event. Aborted runs CleanUp, so the spawned vehicles,
        /// props, blips and peds are deleted when the script stops partway through.
        /// </summary>
        public Prep3Bahama()
        {
            Tick += new EventHandler(Prep3BahamaSneaky_Tick);
            Aborted += new EventHandler(Prep3BahamaSneaky_Aborted);
        }
        private void Prep3BahamaSneaky_Aborted(object sender, EventArgs e)
        {
            CleanUp();
        }
        /// <summary>
        /// Start flag, set to 1 from outside this class to begin the mission from the idle stage.
        /// CleanUp puts it back to 0, so a finished or failed run does not restart by itself.
        /// </summary>
        public static int TriggerPrep3 = 0;
        /// <summary>
        /// Holds the random key location rolled at start. The same value picks the prop spawn
        /// point, the slide target and the grab animation in CollectKey, so those branches must
        /// stay in step.
        /// </summary>
        public static int KeyRNG;
        /// <summary>
        /// Set to 1 once the player presses the context control near the keys, which lets the
        /// heading checks in CollectKey start the grab animation on later ticks.
        /// </summary>
        public static int keyanimcheck = 0;
        /// <summary>
        /// Interior handle of the delivery garage. It is looked up once when the stage objects are
        /// spawned and used only to toggle and refresh entity sets.
        /// </summary>
        public static int garage;

        /// <summary>
        /// The mission van. Fail_Control watches whether it is destroyed, and Deliver moves it into
        /// the garage.
        /// </summary>
        public static Vehicle van;
        public static Vehicle yangyveh;
        public static Vehicle vetir;
        public static Vehicle winky;

        /// <summary>
        /// Handles to spawned or found props. The crate props and the key are created in
        /// Prep3SneakyStart, and jandoor is taken from the world near the apartment.
        /// </summary>
        public static Prop key;
        public static Prop jandoor;
        public static Prop cratecover;
        public static Prop crateset;
        public static Prop cratemix1;
        public static Prop cratemix2;

        public static Blip VanBlip;
        public static Blip DoorBlip;
        public static Blip KeyBlip;
        public static Blip DeliverBlip;
        public static Blip ExitBlip;

        /// <summary>
        /// Shards are the full-screen banners. IS_SHARD_COMPLETE is polled to wait until a banner
        /// has finished before moving on.
        /// </summary>
        public static TalmeraScaleforms.Midsized_Shard PrepStartShard = new TalmeraScaleforms.Midsized_Shard();
        public static TalmeraScaleforms.Midsized_Shard PrepPassedShard;
        public static TalmeraScaleforms.Midsized_Shard FailShard = new TalmeraScaleforms.Midsized_Shard();

        /// <summary>
        /// Current stage, read each tick by the switch in Prep3BahamaSneaky_Tick.
        /// </summary>
        public static MissionCase MissionProgress;
        /// <summary>
        /// Stages in the order the tick walks through them. NotOnPrep3Loud is the idle state, and
        /// both a successful finish and the fail path return to it.
        /// </summary>
        public enum MissionCase
        {
            NotOnPrep3Loud,
            Prep3SneakyStart,
            GoToApart,
            EnterApart,
            FindKey,
            CollectKey,
            Steal,
            Deliver,
            TakeOut,
            Exit,
            Passed
        }

        /// <summary>
        /// Stepped state machine run each tick through Mission_Controller. 0 watches for the van
        /// being destroyed, 1 waits for the fail shard and then teleports the player out and cleans
        /// up, 2 resets the mission and goes back to 0 for the next run, and -1 is idle. Steps 1
        /// and 2 run from the top of the tick, not from a stage that CleanUp has emptied.
        /// </summary>
        public static void Fail_Control()
        {
            switch (FailControlIndex)
            {
                case 0:
                    // Destruction is checked only once the van exists, so this step is inert until
                    // Prep3SneakyStart spawns the van.
                    if (van != null)
                    {
                        if (van.IsConsideredDestroyed)
                        {
                            // A fresh shard is created here, and step 1 polls it from the top of
                            // each tick until the banner finishes.
                            FailShard = new TalmeraScaleforms.Midsized_Shard();
                            FailShard.Shard_In("PREP FAILED", "The Bugstars Equipment was destroyed", 2, 0.3F, 1);
                            FailControlIndex = 1;
                        }
                    }
                    break;
                case 1:
                    if (FailShard.IS_SHARD_COMPLETE())
                    {
                        FailShard = null;
                        // Script.Wait blocks this script's tick, so the fade runs before the
                        // teleport and the player never sees the jump.
                        Screen.FadeOut(1000); Script.Wait(1000);
                        // Fixed fail drop-off point. The player is moved there before CleanUp
                        // deletes the mission entities.
                        Game.Player.Character.Position = new GTA.Math.Vector3(-777.8669f, 297.1473f, 85.7647f);
                        Game.Player.Character.Heading = -173;
                        CleanUp();
                        ON_MISSION = false;
                        Script.Wait(500);
                        Screen.FadeIn(1000);
                        FailControlIndex = 2;
                    }
                    break;
                case 2:
                    // Goes back to idle. CleanUp has already reset TriggerPrep3, so the mission
                    // waits for a new trigger instead of starting again.
                    MissionProgress = MissionCase.NotOnPrep3Loud;
                    FailControlIndex = 0;
                    break;
                default:
                    break;
            }
        }
        public static int FailControlIndex = 0;

        /// <summary>
        /// Per-stage housekeeping called from most active stages. It clears blips of dead peds and
        /// runs the van-destroyed check in step 0 of Fail_Control.
        /// </summary>
        public void Mission_Controller()
        {
            FM_Mission_Controller.DELETE_DEAD_PED_BLIPS();
            Fail_Control();
        }

        public static void CleanUp()
        {
            // Undoes the respawn point that Deliver sets inside the garage.
            Respawn._CLEAR_PLAYER_SPAWN();

            SneakyPed.Alerted = false;
            // Restores a maximum wanted level of 5, in case the stealth logic lowered it.
            Function.Call(Hash.SET_MAX_WANTED_LEVEL, 5);

            // Resets both start flags so that neither this script nor the shared trigger UI thinks
            // the mission is still pending.
            TriggerPrep3 = 0;
            Gen9UIRemake.MISSION_TRIGGER = 0;
            Score.STOP_GTAO_SCORE();
            // Each handle is deleted and then nulled. The stage code tests for null before it
            // creates blips, so nulling lets a later run create them again.
            if (van != null) { van.Delete(); van = null; }
            if (yangyveh != null) { yangyveh.Delete(); yangyveh = null; }
            if (vetir != null) { vetir.Delete(); vetir = null; }
            if (winky != null) { winky.Delete(); winky = null; }
            if (crateset != null) { crateset.Delete(); crateset = null; }
            if (cratemix1 != null) { cratemix1.Delete(); cratemix1 = null; }
            if (cratemix2 != null) { cratemix2.Delete(); cratemix2 = null; }
            if (key != null) { key.Delete(); key = null; }
            if (VanBlip != null) { VanBlip.Delete(); VanBlip = null; }
            if (DoorBlip != null) { DoorBlip.Delete(); DoorBlip = null; }
            if (KeyBlip != null) { KeyBlip.Delete(); KeyBlip = null; }
            if (DeliverBlip != null) { DeliverBlip.Delete(); DeliverBlip = null; }
            if (ExitBlip != null) { ExitBlip.Delete(); ExitBlip = null; }
            if (MissionPeds.Count > 0)
            {
                foreach (Ped p in MissionPeds.ToList())
                {
                    if (p != null)
                    {
                        p.Delete();
                    }
                    if (p.AttachedBlip != null)
                    {
                        p.AttachedBlip.Delete();
                    }
                }
                // Blocks for half a second after deleting peds, before the caller goes on with
                // fades or state changes.
                Script.Wait(500);
            }
        }

        /// <summary>
        /// Starts the mission the same way the idle stage does, but without needing TriggerPrep3
        /// and without setting ON_MISSION.
        /// </summary>
        public static void FORCE_PREP3_START()
        {
            KeyRNG = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 3);
            PrepStartShard = new TalmeraScaleforms.Midsized_Shard();
            PrepStartShard.Shard_In("Prep 3 - Bugstars", "Steal the Bugstars Equipment from the janitor", 2, 0.3F, 1);
            MissionProgress = MissionCase.Prep3SneakyStart;
        }

        private void Prep3BahamaSneaky_Tick(object sender, EventArgs e)
        {
            // While the fail sequence is past its detection step, the stage switch is skipped so
            // no stage logic runs alongside the teardown.
            if (FailControlIndex > 0) { Fail_Control(); return; }
            switch (MissionProgress)
            {
                case MissionCase.NotOnPrep3Loud:
                    if (TriggerPrep3 == 1)
                    {
                        // Marks the player as on a mission and rolls the key location before the
                        // intro banner is shown.
                        ON_MISSION = true;
                        KeyRNG = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 3);
                        PrepStartShard = new TalmeraScaleforms.Midsized_Shard();
                        PrepStartShard.Shard_In("Prep 3 - Bugstars", "Steal the Bugstars Equipment from the janitor", 2, 0.3F, 1);
                        MissionProgress = MissionCase.Prep3SneakyStart;
                    }
                    break;
                case MissionCase.Prep3SneakyStart:
                    // Nothing is spawned until the intro banner finishes, so the world setup
                    // happens on the first tick after the shard completes.
                    if (PrepStartShard.IS_SHARD_COMPLETE())
                    {
                        PrepStartShard = null;

                        // Gets the garage interior by a point inside it. Every listed entity set
                        // is switched off first and then only the wanted set is switched on, so
                        // whatever state the interior was left in, the result is the same.
                        garage = Function.Call<int>(Hash.GET_INTERIOR_AT_COORDS, 520f, -2625f, -50f);
                        Function.Call(Hash.DISABLE_INTERIOR_PROP, garage, "entity_set_numbers_01");
                        Function.Call(Hash.DISABLE_INTERIOR_PROP, garage, "entity_set_numbers_02");
                        Function.Call(Hash.DISABLE_INTERIOR_PROP, garage, "entity_set_numbers_03");
                        Function.Call(Hash.DISABLE_INTERIOR_PROP, garage, "entity_set_numbers_04");
                        Function.Call(Hash.DISABLE_INTERIOR_PROP, garage, "entity_set_shell_01");
                        Function.Call(Hash.DISABLE_INTERIOR_PROP, garage, "entity_set_shell_02");
                        Function.Call(Hash.DISABLE_INTERIOR_PROP, garage, "entity_set_shell_03");
                        Function.Call(Hash.DISABLE_INTERIOR_PROP, garage, "entity_set_tint_01");

                        Function.Call(Hash.ENABLE_INTERIOR_PROP, garage, "entity_set_numbers_01");
                        Function.Call(Hash.ENABLE_INTERIOR_PROP, garage, "entity_set_shell_03");
                        Function.Call(Hash.ENABLE_INTERIOR_PROP, garage, "entity_set_tint_01");

                        Function.Call(Hash.SET_INTERIOR_PROP_TINT_INDEX, garage, "entity_set_tint_01", 0);

                        // The entity set changes take effect only after the interior is refreshed.
                        Function.Call(Hash.REFRESH_INTERIOR, garage);

                        // The van starts locked. IsTryingToEnterALockedVehicle in GoToApart relies
                        // on this, and the lock is lifted only when the keys are taken.
                        van = World.CreateVehicle(RequestModel(VehicleHash.Burrito2), new Vector3(-83.55996f, -22.66201f, 66.13572f), 247.644f);
                        van.LockStatus = VehicleLockStatus.Locked;

                        // Only the branch matching KeyRNG spawns the key. If no branch matched,
                        // key would stay null and FindKey would fail on key.Position.
                        if (KeyRNG == 1)
                        {
                            key = World.CreateProp(RequestModel("bkr_prop_jailer_keys_01a"), new GTA.Math.Vector3(-112.758f, -7.552f, 70.3625f), new GTA.Math.Vector3(0, 0, 34.3f), false, false);
                        }

                        if (KeyRNG == 2)
                        {
                            key = World.CreateProp(RequestModel("bkr_prop_jailer_keys_01a"), new GTA.Math.Vector3(-111.0971f, -12.2523f, 69.93f), new GTA.Math.Vector3(0, 0, 170.3f), false, false);
                        }

                        if (KeyRNG == 3)
                        {
                            key = World.CreateProp(RequestModel("bkr_prop_jailer_keys_01a"), new GTA.Math.Vector3(-112.7393f, -11.1153f, 69.953f), new GTA.Math.Vector3(0, 0, 62.1f), false, false);
                        }

                        // These props and the three locked vehicles furnish the garage interior
                        // ahead of time, so it is dressed when the player is teleported in during
                        // Deliver.
                        cratecover = World.CreateProp(RequestModel("ba_prop_battle_crate_closed_bc"), new GTA.Math.Vector3(525.1151f, -2632.148f, -49.99848f), new GTA.Math.Vector3(0, 0, 18.00004f), false, false);

                        yangyveh = World.CreateVehicle(RequestModel(unchecked((VehicleHash)(-915234475))), new GTA.Math.Vector3(516.0753f, -2625.535f, -49.62947f), 267.5925f);
                        yangyveh.LockStatus = VehicleLockStatus.Locked;

                        vetir = World.CreateVehicle(RequestModel(VehicleHash.Vetir), new GTA.Math.Vector3(515.7736f, -2616.405f, -48.69714f), 224.4742f);
                        vetir.LockStatus = VehicleLockStatus.Locked;

                        winky = World.CreateVehicle(RequestModel(VehicleHash.Winky), new GTA.Math.Vector3(520.8848f, -2613.485f, -49.58794f), 157.0518f);
                        winky.LockStatus = VehicleLockStatus.Locked;

                        crateset = World.CreateProp(RequestModel("bkr_prop_crate_set_01a"), new GTA.Math.Vector3(523.486f, -2619.581f, -49.99848f), new GTA.Math.Vector3(0, 0, 49.35998f), false, false);
                        cratemix1 = World.CreateProp(RequestModel("ba_prop_battle_crates_wpn_mix_01a"), new GTA.Math.Vector3(526.084f, -2618.631f, -49.99848f), new GTA.Math.Vector3(0, 0, 352.4502f), false, false);
                        cratemix2 = World.CreateProp(RequestModel("ba_prop_battle_crates_sam_01a"), new GTA.Math.Vector3(524.0535f, -2616.665f, -49.99848f), new GTA.Math.Vector3(0, 0, 15.48953f), false, false);

                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "TUNER_SUSPENSE_START");
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "TUNER_SUSPENSE");

                        // Starts the scripted phone call. GoToApart does nothing until
                        // iFruit.ON_CALL goes false, so the objective is shown only after the call
                        // ends.
                        iFruit.SETUP_PHONECALL("Yangy Young", "char_yangy", "INCOMING CALL", "CONNECTED", true, 4000, 6000,
                            @"scripts\LSHeistsAssets\Bahama\BUGSTARS_PREP_CALL.mp3");
                        MissionProgress = MissionCase.GoToApart;
                    }
                    break;

                case MissionCase.GoToApart:
                    if (!iFruit.ON_CALL)
                    {
                        // The blip is created once, while its style and the subtitle are set again
                        // on every tick of this stage.
                        if (VanBlip == null) { VanBlip = van.AddBlip(); AddBlipList(VanBlip); VanBlip.Color = BlipColor.Blue; VanBlip.ShowRoute = true; }
                        if (VanBlip != null)
                        {
                            VanBlip.Sprite = (BlipSprite)850;
                            VanBlip.Color = BlipColor.Blue;
                            VanBlip.Name = "Bugstars Van";
                            Screen.ShowSubtitle("Steal the ~b~Bugstars Van.", 2500);
                            Mission_Controller();
                        }
                        // Trying the locked door within 5 m moves on to the apartment stage. The
                        // van blip is hidden rather than deleted so Steal can show it again by
                        // restoring alpha.
                        if (Game.Player.Character.IsTryingToEnterALockedVehicle && Game.Player.Character.Position.DistanceTo(van.Position) < 5)
                        {
                            if (VanBlip.Alpha != 0) { VanBlip.Alpha = 0; }
                            MissionProgress = MissionCase.EnterApart;
                        }
                    }
                    break;
                case MissionCase.EnterApart:
                    // The janitor is spawned together with the door blip, so it exists exactly
                    // once. pedlist is cleared first, so it is pedlist[0], and Steal later
                    // removes it by that index.
                    if (DoorBlip == null) { DoorBlip = World.CreateBlip(new GTA.Math.Vector3(-107.5373f, -9.018099f, 70.67085f)); AddBlipList(DoorBlip); pedlist.Clear(); pedcreate(new Vector3(-111.4977f, -11.4837f, 70.51588f), 294.7215f, PedHash.Janitor); }
                    if (DoorBlip != null)
                    {
                        DoorBlip.Sprite = BlipSprite.Standard;
                        DoorBlip.Color = BlipColor.Yellow;
                        Screen.ShowSubtitle("Enter the ~y~Janitor's apartment.", 2500);
                        Mission_Controller();
                        // Finds the apartment's own front door within 5 m of the door marker and
                        // unfreezes it, so the player can open it.
                        Prop[] prop = World.GetNearbyProps(new GTA.Math.Vector3(-107.5373f, -9.018099f, 70.67085f), 5.0f, new Model[] { new Model("v_ilev_janitor_frontdoor") });
                        if (prop.Length > 0 && prop != null)
                        {
                            for (int i = 0; i < prop.Length; i++)
                            {
                                if (prop[i].Model == new Model("v_ilev_janitor_frontdoor"))
                                {
                                    jandoor = prop[i];
                                    MissionProps.Add(jandoor);
                                    jandoor.IsPositionFrozen = false;
                                }
                            }
                        }
                    }
                    // Reaching within 2 m of the door removes the door blip and turns the janitor
                    // hostile.
                    if (Game.Player.Character.Position.DistanceTo(DoorBlip.Position) < 2)
                    {
                        if (DoorBlip != null) { DoorBlip.Delete(); DoorBlip = null; }
                        foreach (Ped p in pedlist.ToList())
                        {
                            if (p != null)
                            {
                                // Sets dislike in both directions between the janitor's group and
                                // the player's group. Together with the narrow view cone, zero
                                // hearing and zero peripheral range, the janitor reacts only to
                                // what is in front of him.
                                p.RelationshipGroup = "GOON";
                                p.RelationshipGroup.SetRelationshipBetweenGroups(Game.Player.Character.RelationshipGroup, Relationship.Dislike, false);
                                Game.Player.Character.RelationshipGroup.SetRelationshipBetweenGroups(p.RelationshipGroup, Relationship.Dislike, false);
                                p.BlockPermanentEvents = true;
                                // An accuracy of 0 and a bottle keep the janitor a melee threat,
                                // with 250 health plus 100 armour.
                                p.Accuracy = 0;
                                p.SeeingRange = 5.5F;
                                p.HearingRange = 0F;
                                p.VisualFieldPeripheralRange = 0F;
                                Function.Call(Hash.SET_PED_VISUAL_FIELD_CENTER_ANGLE, p, 50.5f);
                                Function.Call(Hash.SET_PED_VISUAL_FIELD_MIN_ANGLE, p, -90f);
                                Function.Call(Hash.SET_PED_VISUAL_FIELD_MAX_ANGLE, p, 90f);
                                p.AddBlip();
                                p.AttachedBlip.Sprite = BlipSprite.Enemy;
                                p.AttachedBlip.Scale = 0.7F;
                                p.AttachedBlip.Color = BlipColor.Red;
                                p.AttachedBlip.IsShortRange = true;
                                p.Weapons.Give(WeaponHash.Bottle, 0, true, true);
                                p.Weapons.Select(WeaponHash.Bottle);
                                p.Task.FightAgainst(Game.Player.Character);
                                p.Health = 250;
                                p.Armor = 100;
                            }
                        }
                        MissionProgress = MissionCase.FindKey;
                    }
                    break;

                case MissionCase.FindKey:
                    Screen.ShowSubtitle("Find the keys to break into the van.", 2500);
                    Mission_Controller();
                    // The keys have no blip in this stage. The blip and the prompt appear only
                    // once the player is within 1.5 m.
                    if (Game.Player.Character.Position.DistanceTo(key.Position) < 1.5)
                    {
                        MissionProgress = MissionCase.CollectKey;
                    }
                    break;

                case MissionCase.CollectKey:
                    // The blip and both grab animation dictionaries are set up once, on the first
                    // tick of this stage.
                    if (KeyBlip == null) { KeyBlip = key.AddBlip(); AddBlipList(KeyBlip); LoadDict("anim@scripted@player@freemode@tun_prep_grab_midd_ig3@male@"); LoadDict("anim@scripted@player@freemode@tun_prep_ig1_grab_low@male@"); }
                    if (KeyBlip != null)
                    {
                        KeyBlip.Sprite = (BlipSprite)811;
                        KeyBlip.Color = BlipColor.Green;
                        Screen.ShowSubtitle("Collect the ~g~keys.", 2500);
                        Mission_Controller();
                    }
                    // The prompt radius of 1.3 m is tighter than the 1.5 m that entered this
                    // stage. Between those two distances the blip shows but nothing can be
                    // pressed.
                    if (Game.Player.Character.Position.DistanceTo(key.Position) < 1.3)
                    {
                        Screen.ShowHelpText("Press ~INPUT_CONTEXT~ to collect the ~g~keys");
                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            // Control is taken away and the player is made unarmed before sliding
                            // to the grab spot, so the animation plays from a fixed pose.
                            Game.Player.CanControlCharacter = false;
                            Game.Player.Character.CanSwitchWeapons = false;
                            Game.Player.Character.Weapons.Select(WeaponHash.Unarmed);
                            // Each KeyRNG value slides to its own standing point and heading next
                            // to where its key was spawned.
                            if (KeyRNG == 1) { Game.Player.Character.Task.SlideTo(new GTA.Math.Vector3(-112.095f, -7.8325f, 70.5195f), 70f); }
                            if (KeyRNG == 2) { Game.Player.Character.Task.SlideTo(new GTA.Math.Vector3(-110.9935f, -11.5382f, 70.5195f), 164.1f); }
                            if (KeyRNG == 3) { Game.Player.Character.Task.SlideTo(new GTA.Math.Vector3(-112.172f, -11.244f, 70.5195f), 70.0555f); }
                            keyanimcheck = 1;
                        }
                        if (keyanimcheck == 1)
                        {
                            // The animation starts once the heading has passed one degree short of
                            // the slide target. For KeyRNG 1 the target is 70 and the check is
                            // above 69, and for KeyRNG 2 it is 164.1 against above 163.1.
                            if (KeyRNG == 1 && Game.Player.Character.Rotation.Z > 69)
                            {
                                Game.Player.Character.Task.PlayAnimation("anim@scripted@player@freemode@tun_prep_grab_midd_ig3@male@", "tun_prep_grab_midd_ig3", 1000, 4000, (GTA.AnimationFlags)0);
                                Script.Wait(3000);
                                if (key != null) { key.Delete(); }
                                if (KeyBlip != null) { KeyBlip.Delete(); }
                                Game.Player.CanControlCharacter = true;
                                Game.Player.Character.CanSwitchWeapons = true;
                                // Unlocking the van here is what lets IsInVehicle(van) in Steal
                                // ever become true.
                                van.LockStatus = VehicleLockStatus.Unlocked;
                                MissionProgress = MissionCase.Steal;
                            }
                            if (KeyRNG == 2 && Game.Player.Character.Rotation.Z > 163.100f)
                            {
                                Game.Player.Character.Task.PlayAnimation("anim@scripted@player@freemode@tun_prep_ig1_grab_low@male@", "grab_low", 1000, 4000, (GTA.AnimationFlags)0);
                                Script.Wait(3000);
                                if (key != null) { key.Delete(); }
                                if (KeyBlip != null) { KeyBlip.Delete(); }
                                Game.Player.CanControlCharacter = true;
                                Game.Player.Character.CanSwitchWeapons = true;
                                van.LockStatus = VehicleLockStatus.Unlocked;
                                MissionProgress = MissionCase.Steal;
                            }
                            if (KeyRNG == 3 && Game.Player.Character.Rotation.Z > 69)
                            {
                                Game.Player.Character.Task.PlayAnimation("anim@scripted@player@freemode@tun_prep_grab_midd_ig3@male@", "tun_prep_grab_midd_ig3", 1000, 4000, (GTA.AnimationFlags)0);
                                Script.Wait(3000);
                                if (key != null) { key.Delete(); key = null; }
                                if (KeyBlip != null) { KeyBlip.Delete(); KeyBlip = null; }
                                Game.Player.CanControlCharacter = true;
                                Game.Player.Character.CanSwitchWeapons = true;
                                van.LockStatus = VehicleLockStatus.Unlocked;
                                MissionProgress = MissionCase.Steal;
                            }
                        }

                    }
                    break;

                case MissionCase.Steal:
                    // Shows the van blip again, which was hidden at alpha 0 since GoToApart.
                    if (VanBlip != null)
                    {
                        if (VanBlip.Alpha != 255) { VanBlip.Alpha = 255; }
                        VanBlip.Name = "Bugstars Van";
                        Screen.ShowSubtitle("Steal the ~b~Bugstars Van.", 2500);
                        Mission_Controller();
                    }
                    if (Game.Player.Character.IsInVehicle(van))
                    {
                        if (pedlist[0] != null)
                        {
                            Blip janitorBlip = Function.Call<Blip>(Hash.GET_BLIP_FROM_ENTITY, pedlist[0]);
                            if (janitorBlip.Handle != 0)
                            {
                                janitorBlip.Delete();
                            }
                            pedlist[0].Delete();
                            pedlist.RemoveAt(0);
                        }
                        // Once the player is in the van, the janitor is removed and the music
                        // changes before the delivery stage begins.
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "TUNER_GUNFIGHT");

                        if (VanBlip.Alpha != 0) { VanBlip.Alpha = 0; }
                        MissionProgress = MissionCase.Deliver;
                    }
                    break;

                case MissionCase.Deliver:
                    Mission_Controller();
                    // First tick of Deliver only: sets 3 wanted stars and creates the drop-off
                    // blip. The garage door audio bank is released and then requested again so it
                    // is loaded for the sound played at arrival.
                    if (DeliverBlip == null)
                    {
                        Game.Player.WantedLevel = 3;
                        DeliverBlip = World.CreateBlip(new GTA.Math.Vector3(-270.812f, 281.3745f, 89.23996f));
                        AddBlipList(DeliverBlip); DeliverBlip.ShowRoute = true;
                        Function.Call(Hash.RELEASE_MISSION_AUDIO_BANK, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        Function.Call(Hash.REQUEST_MISSION_AUDIO_BANK, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                    }
                    // Runs while the player has no wanted level: shows the route and guides the
                    // player to the drop-off. The branch further below handles the case with
                    // stars.
                    if (DeliverBlip != null && Game.Player.WantedLevel == 0)
                    {
                        if (DeliverBlip.Alpha != 255) { DeliverBlip.Alpha = 255; }
                        if (!DeliverBlip.ShowRoute) { DeliverBlip.ShowRoute = true; }
                        if (Game.Player.Character.IsInVehicle(van))
                        {
                            DeliverBlip.Sprite = (BlipSprite)856;
                            DeliverBlip.Color = BlipColor.Yellow;
                            DeliverBlip.Name = "Yangy's Garage";
                            Screen.ShowSubtitle("Deliver the ~b~Bugstars Van ~w~to ~y~Yangy's Garage.", 2500);

                            // The ground marker is drawn only within 50 m of the drop-off, and
                            // arrival counts only within 5 m of the van itself.
                            if (DeliverBlip.Position.DistanceTo(van.Position) < 50)
                            {
                                World.DrawMarker(MarkerType.VerticalCylinder, new GTA.Math.Vector3(-270.812f, 281.3745f, 89.23996f), GTA.Math.Vector3.Zero, GTA.Math.Vector3.Zero, new GTA.Math.Vector3(2.0f, 2.0f, 1f), Color.FromArgb(189, 156, 9));
                            }
                            if (DeliverBlip.Position.DistanceTo(van.Position) < 5)
                            {
                                if (DeliverBlip != null) { DeliverBlip.Delete(); }

                                Function.Call(Hash.REQUEST_MISSION_AUDIO_BANK, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                                // Brings the van to a stop over 5 m, then waits and fades out so
                                // that the teleport into the garage happens off screen.
                                Game.Player.Character.CurrentVehicle.BringToHalt(5f, -1);
                                Script.Wait(2000);
                                Screen.FadeOut(1000);
                                Script.Wait(1000);
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Garage_Door_Close", "GTAO_Script_Doors_Faded_Screen_Sounds", true);
                                // Moves the repaired van into the garage interior and the player
                                // next to it. The spawn point is overridden so that dying in the
                                // fight respawns the player inside. CleanUp clears this override.
                                van.Position = new Vector3(515.7945f, -2632.961f, -49.18672f);
                                van.Rotation = new Vector3(0.0f, 0.0f, 282.9f);
                                van.Repair();
                                Game.Player.Character.Position = new Vector3(529.649f, -2637.663f, -48.9999f);
                                Respawn._SET_PLAYER_SPAWN(new Respawn.Vector4(529.649f, -2637.663f, -48.9999f, 0.0f));
                                // Six hostiles are created here. TakeOut checks pedlist[0] through
                                // pedlist[5], so after the janitor's removal these must be the
                                // only six entries, in this order.
                                pedcreate(new Vector3(524.6136f, -2618.863f, -49.0037f), 171.7938f, unchecked((PedHash)(-1275859404)));
                                pedcreate(new Vector3(523.8906f, -2618.26f, -49.00407f), 178.5489f, (PedHash)2047212121);
                                pedcreate(new Vector3(524.6067f, -2613.462f, -49.00338f), 167.2893f, (PedHash)1349953339);
                                pedcreate(new Vector3(518.7999f, -2616.239f, -49.00384f), 183.7454f, unchecked((PedHash)(-1275859404)));
                                pedcreate(new Vector3(517.2978f, -2614.896f, -49.00403f), 193.4463f, (PedHash)2047212121);
                                pedcreate(new Vector3(519.8682f, -2612.137f, -49.00344f), 202.4548f, (PedHash)1349953339);
                                foreach (Ped p in pedlist.ToList())
                                {
                                    if (p != null)
                                    {
                                        p.RelationshipGroup = "GOON";
                                        p.RelationshipGroup.SetRelationshipBetweenGroups(Game.Player.Character.RelationshipGroup, Relationship.Dislike, false);
                                        Game.Player.Character.RelationshipGroup.SetRelationshipBetweenGroups(p.RelationshipGroup, Relationship.Dislike, false);
                                        p.BlockPermanentEvents = true;
                                        // Same sight-only setup as the janitor, but with an
                                        // accuracy of 3, carbines, and MaxHealth raised to 2000
                                        // before Health so the 2000 is not capped.
                                        p.Accuracy = 3;
                                        p.SeeingRange = 5.5F;
                                        p.HearingRange = 0F;
                                        p.VisualFieldPeripheralRange = 0F;
                                        Function.Call(Hash.SET_PED_VISUAL_FIELD_CENTER_ANGLE, p, 50.5f);
                                        Function.Call(Hash.SET_PED_VISUAL_FIELD_MIN_ANGLE, p, -90f);
                                        Function.Call(Hash.SET_PED_VISUAL_FIELD_MAX_ANGLE, p, 90f);
                                        p.AddBlip();
                                        p.AttachedBlip.Sprite = BlipSprite.Enemy;
                                        p.AttachedBlip.Scale = 0.7F;
                                        p.AttachedBlip.Color = BlipColor.Red;
                                        p.AttachedBlip.IsShortRange = true;
                                        p.Weapons.Give(WeaponHash.SpecialCarbine, 0, true, true);
                                        p.Weapons.Select(WeaponHash.SpecialCarbine);
                                        p.Task.FightAgainst(Game.Player.Character);
                                        p.MaxHealth = 2000;
                                        p.Health = 2000;
                                        p.Armor = 100;
                                    }
                                }
                                Script.Wait(2000);
                                Screen.FadeIn(1000);
                                MissionProgress = MissionCase.TakeOut;
                            }
                        }
                        // Inside the wanted-free branch, the player is told to get back into the
                        // van whenever they are out of it.
                        if (!Game.Player.Character.IsInVehicle(van))
                        {
                            VanBlip.Sprite = (BlipSprite)850;
                            VanBlip.Color = BlipColor.Blue;
                            Screen.ShowSubtitle("Enter the ~b~Bugstars Van.", 2500);
                        }
                    }
                    // While wanted, the drop-off blip and route are hidden and the player is told
                    // to lose the police. The van blip is shown only when the player is outside
                    // the van.
                    if (DeliverBlip != null && Game.Player.WantedLevel != 0)
                    {
                        if (DeliverBlip.Alpha != 0) { DeliverBlip.Alpha = 0; }
                        if (DeliverBlip.ShowRoute) { DeliverBlip.ShowRoute = false; }
                        if (Game.Player.Character.IsInVehicle(van))
                        {
                            if (VanBlip.Alpha != 0) { VanBlip.Alpha = 0; }
                            Screen.ShowSubtitle("Lose the Cops.", 2500);
                        }
                        if (!Game.Player.Character.IsInVehicle(van))
                        {
                            if (VanBlip.Alpha != 255) { VanBlip.Alpha = 255; }
                            VanBlip.Sprite = (BlipSprite)850;
                            VanBlip.Color = BlipColor.Blue;
                            Screen.ShowSubtitle("Enter the ~b~Bugstars Van.", 2500);
                        }
                    }
                    break;

                case MissionCase.TakeOut:
                    Screen.ShowSubtitle("Take out the ~r~Merryweather Goons.", 2500);
                    Mission_Controller();
                    // The stage ends only when all six garage hostiles are dead. Then the door
                    // audio bank is released and the exit objective follows.
                    if (!pedlist[0].IsAlive && !pedlist[1].IsAlive && !pedlist[2].IsAlive && !pedlist[3].IsAlive && !pedlist[4].IsAlive && !pedlist[5].IsAlive)
                    {
                        Function.Call(Hash.RELEASE_MISSION_AUDIO_BANK, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        Function.Call(Hash.RELEASE_MISSION_AUDIO_BANK, "GTAO_Script_Doors_Faded_Screen_Sounds", true, -1);
                        MissionProgress = MissionCase.Exit;
                    }
                    break;
                case MissionCase.Exit:
                    // The exit blip is created once. The marker is drawn each tick at the same
                    // point with a 0.5 m radius.
                    if (ExitBlip == null) { ExitBlip = World.CreateBlip(new GTA.Math.Vector3(519.874f, -2639.3f, -49.98002f)); AddBlipList(ExitBlip); }
                    if (ExitBlip != null)
                    {
                        ExitBlip.Sprite = BlipSprite.Standard;
                        ExitBlip.Color = BlipColor.Yellow;
                        Screen.ShowSubtitle("Exit the ~y~Garage.", 2500);
                        Mission_Controller();
                        World.DrawMarker(MarkerType.VerticalCylinder, new GTA.Math.Vector3(519.874f, -2639.3f, -49.98002f), GTA.Math.Vector3.Zero, GTA.Math.Vector3.Zero, new GTA.Math.Vector3(0.5f, 0.5f, 1f), Color.FromArgb(189, 156, 9));
                    }
                    // Within 2 m of the exit, the screen fades and the player is moved to a point
                    // above ground, near the delivery blip.
                    if (Game.Player.Character.Position.DistanceTo(ExitBlip.Position) < 2)
                    {
                        if (ExitBlip != null) { ExitBlip.Delete(); }
                        Screen.FadeOut(1000);
                        Script.Wait(1000);
                        // Fixed outdoor drop-off for the player, followed by waits that block the
                        // tick until the fade-in is done.
                        Game.Player.Character.Position = new GTA.Math.Vector3(-271.0862f, 288.3492f, 104.994f);
                        Script.Wait(1000);
                        Screen.FadeIn(1000);
                        Script.Wait(2000);
                        MissionProgress = MissionCase.Passed;
                    }
                    break;
                // A new shard is created every tick while in this stage. The reward is paid only
                // once that shard is complete, and the stage then resets at once, so the payout and
                // the save happen once per completion.
                case MissionCase.Passed:
                    PrepPassedShard = new TalmeraScaleforms.Midsized_Shard();
                    PrepPassedShard.Shard_In("PREP COMPLETE", "You delivered the Bugstars Equipment", 2, 0.3F, 1);
                    {
                        if (PrepPassedShard.IS_SHARD_COMPLETE())
                        {
                            // Pays 4000 to the bank and 2000 RP, then saves the prep flag under
                            // section BAHAMA, key Prep3, so the completion survives a reload.
                            MPCash.ADD_BANK(4000);
                            ADD_RP(2000);
                            BahamaPrep3Done = true;
                            scriptSettings.SetValue<bool>("BAHAMA", "Prep3", true);
                            scriptSettings.Save();
                            CleanUp();
                            ON_MISSION = false;
                            MissionProgress = MissionCase.NotOnPrep3Loud;
                        }
                    }
                    break;
                default:
                    break;
            }

        }
    }
}
