/*
 * Runs one heist preparation mission as a state machine advanced once per script tick. When
 * TriggerPrep4 is 1 it loads animations and shows a start banner. It then spawns a weapons bag at
 * a random spot, crates and a stash dumpster, and guides the player through the hideout, a fight
 * with five spawned peds, grabbing the bag, losing a wanted level, stashing at the dumpster and
 * leaving the area. MissionProgress holds the current stage, and the props, blips and trigger are
 * static so other scripts can read or reset them. CleanUp removes everything spawned and runs on
 * abort and after the pass rewards.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Control = GTA.Control;
using System.Drawing;
using GTA;
using GTA.Native;
using GTA.Math;
using GTA.UI;

namespace LosSantosHeists
{
    /// <summary>
    /// Script subclass whose Tick handler is the only place the mission stages advance; static
    /// members carry the mission state between ticks and to other scripts.
    /// </summary>
    class Prep4Bahama : Script

    {
        /// <summary>
        /// Intro voice line; GoToHideout waits for it to stop playing before sending the text
        /// message.
        /// </summary>
        public SoundPlayer PREP4_INTRO;
        /// <summary>
        /// Voice line played once the stash animation sequence reports completion.
        /// </summary>
        public SoundPlayer PREP4_STASHED;

        /// <summary>
        /// Start flag: the idle stage begins the mission only while it equals 1, and both CleanUp
        /// and the Passed stage set it back to 0.
        /// </summary>
        public static int TriggerPrep4;
        /// <summary>
        /// Random spawn slot for the weapons bag, drawn when the mission starts and read once when
        /// the props are created.
        /// </summary>
        public static int BagRNG;

        /// <summary>
        /// Each blip handle is null while its stage has not created it yet; stages test for null to
        /// create the blip exactly once.
        /// </summary>
        public static Blip GoToHideBlip;
        public static Blip EnterHideBlip;
        public static Blip StealBombBlip;
        public static Blip StashBlip;

        /// <summary>
        /// Last hideout door found near the entrance; each stage that searches for it unfreezes it
        /// so it can swing open.
        /// </summary>
        public static Prop door;

        public static Prop crate1;
        public static Prop crate2;
        public static Prop crate3;
        public static Prop bag;
        public static Prop dump;
        public static Prop stashbag;

        /// <summary>
        /// Banner shown at mission start; it is replaced with a fresh instance on start and set to
        /// null once it reports complete.
        /// </summary>
        private LanviTec.Scaleforms.TalmeraScaleforms.Midsized_Shard PrepStartShard = new LanviTec.Scaleforms.TalmeraScaleforms.Midsized_Shard();
        /// <summary>
        /// Banner shown in the Passed stage; rewards wait until it reports complete.
        /// </summary>
        private LanviTec.Scaleforms.TalmeraScaleforms.Midsized_Shard PrepPassedShard;

        /// <summary>
        /// Set to 1 after the text message is sent, so it goes out once per script instance.
        /// </summary>
        public int YangyTextCheck = 0;

        /// <summary>
        /// Mission stages; Tick moves MissionProgress forward through them and the Passed stage
        /// returns it to the first value.
        /// </summary>
        public enum MissionCase
        {
            NotOnPrep3Loud,
            Prep3LoudStart,
            GoToHideout,
            EnterHide,
            TakeOutBandits,
            Search,
            StealBomb,
            LoseCops,
            Stash,
            WaitAnim,
            LeaveArea,
            Passed
        }

        /// <summary>
        /// Static, so its default is the first enum value, the idle stage, until Tick changes it.
        /// </summary>
        public static MissionCase MissionProgress;
        public Prep4Bahama()
        {
            // Tick drives the state machine each game frame the script runs.
            Tick += Prep3BahamaLoud_Tick;
            // Aborted fires when the script is stopped, so spawned entities are removed instead of
            // being left in the world.
            Aborted += Prep3BahamaLoud_Aborted;
        }

        private void Prep3BahamaLoud_Aborted(object sender, EventArgs e)
        {

            CleanUp();
        }

        public static void AddBag()
        {
            // Gives the freemode male or female model component 5, drawable 82, texture 3, the bag
            // the inline comment marks; any other model is left unchanged.
            if (Game.Player.Character.Model == (Model)PedHash.FreemodeMale01)
            {
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 5, 82, 3, 0); //bag
            }
            if (Game.Player.Character.Model == (Model)PedHash.FreemodeFemale01)
            {
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 5, 82, 3, 0); //bag
            }
        }

        /// <summary>
        /// Returns component 5 to drawable 0, texture 0 for the two freemode models, undoing
        /// AddBag.
        /// </summary>
        public static void DelBag()
        {
            if (Game.Player.Character.Model == (Model)PedHash.FreemodeMale01)
            {
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 5, 0, 0, 0); //bag
            }
            if (Game.Player.Character.Model == (Model)PedHash.FreemodeFemale01)
            {
                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 5, 0, 0, 0); //bag
            }
        }

        /// <summary>
        /// Resets shared flags and deletes every spawned prop, blip and mission ped. Each handle is
        /// nulled after deletion, so a second call skips it and the stage checks for null recreate
        /// blips on the next run.
        /// </summary>
        public static void CleanUp()
        {
            SneakyPed.Alerted = false;
            // Clears the custom respawn point set when the fight starts.
            Respawn._CLEAR_PLAYER_SPAWN();
            Score.STOP_GTAO_SCORE();
            TriggerPrep4 = 0;
            Gen9UIRemake.MISSION_TRIGGER = 0;
            if (bag != null)
            {
                bag.Delete();
                bag = null;
            }
            if (dump != null)
            {
                dump.Delete();
                dump = null;
            }
            if (stashbag != null)
            {
                stashbag.Delete();
                stashbag = null;
            }
            if (crate1 != null)
            {
                crate1.Delete();
                crate1 = null;
            }
            if (crate2 != null)
            {
                crate2.Delete();
                crate2 = null;
            }
            if (crate3 != null)
            {
                crate3.Delete();
                crate3 = null;
            }
            if (GoToHideBlip != null)
            {
                GoToHideBlip.Delete();
                GoToHideBlip = null;
            }
            if (EnterHideBlip != null)
            {
                EnterHideBlip.Delete();
                EnterHideBlip = null;
            }
            if (StealBombBlip != null)
            {
                StealBombBlip.Delete();
                StealBombBlip = null;
            }
            if (StashBlip != null)
            {
                StashBlip.Delete();
                StashBlip = null;
            }
            // ToList takes a copy of the shared list to iterate, and each non-null ped is deleted
            // along with its blip.
            if (LosSantosHeists.MissionPeds.Count > 0)
            {
                foreach (Ped ped in LosSantosHeists.MissionPeds.ToList())
                {
                    if (ped != null)
                    {
                        ped.Delete();
                    }

                    if (ped.AttachedBlip != null)
                    {
                        ped.AttachedBlip.Delete();
                    }
                }
                // Pauses this script half a second after the peds are deleted.
                Wait(500);
            }
        }

        /// <summary>
        /// Runs one case per tick; most cases only change MissionProgress when their condition is
        /// met, so the next case runs from the following tick on.
        /// </summary>
        private void Prep3BahamaLoud_Tick(object sender, EventArgs e)
        {
            switch (MissionProgress)
            {
                case MissionCase.NotOnPrep3Loud:
                    // The mission waits here until TriggerPrep4 is 1, then marks the player as on
                    // a mission and prepares assets.
                    if (TriggerPrep4 == 1)
                    {
                        LosSantosHeists.ON_MISSION = true;
                        // Random integer from the native in the 1 to 4 range, stored for the bag
                        // position branches in the next stage.
                        BagRNG = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 4);
                        // Grab animation dictionary used when the player collects the bag; the
                        // second holds the stash weapons animations.
                        LosSantosHeists.LoadDict("anim@scripted@player@freemode@tun_prep_ig1_grab_low@heeled@");
                        LosSantosHeists.LoadDict("anim@scripted@freemode@ig4_stash_weapons@male@");

                        PrepStartShard = new LanviTec.Scaleforms.TalmeraScaleforms.Midsized_Shard();
                        // Start banner; the next stage does nothing until it reports complete.
                        PrepStartShard.Shard_In("Prep 4 - Weapons", $"Steal Weapons from the cartel", 2, 0.3f, 1);

                        MissionProgress = MissionCase.Prep3LoudStart;


                    }
                    break;

                case MissionCase.Prep3LoudStart:
                    // World setup waits for the banner to finish, then clears the reference so it
                    // is not checked again.
                    if (PrepStartShard.IS_SHARD_COMPLETE())
                    {

                        PrepStartShard = null;
                        #region Bag pos
                        // Bag placement by slot: slot 1 spawns it at (140.44, -2201.94, 3.69)
                        // facing 145.45 degrees, while slots 2 and 3 share the position (143.77,
                        // -2199.69, 4.10) facing 267.66 degrees.
                        if (BagRNG == 1)
                        {
                            bag = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_bag_weapons_01a"), new Vector3(140.4421f, -2201.944f, 3.694598f), new Vector3(0f, 0f, 145.4479f), false, false);
                        }
                        if (BagRNG == 2)
                        {
                            bag = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_bag_weapons_01a"), new Vector3(143.7666f, -2199.69f, 4.099079f), new Vector3(0f, 0f, 267.6594f), false, false);
                        }
                        if (BagRNG == 3)
                        {

                            bag = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_bag_weapons_01a"), new Vector3(143.7666f, -2199.69f, 4.099079f), new Vector3(0f, 0f, 267.6594f), false, false);
                        }
                        if (BagRNG == 4)
                        {
                            bag = World.CreateProp(LosSantosHeists.RequestModel("m23_2_prop_m32_bag_weapons_01a"), new Vector3(150.6209f, -2202.503f, 3.694597f), new Vector3(0f, 0f, 242.2829f), false, false);
                        }
                        #endregion
                        #region loads of stuff
                        // Crates are frozen so collisions and gunfire in the hideout cannot move
                        // them.
                        crate1 = World.CreateProp(LosSantosHeists.RequestModel("ba_prop_battle_crate_closed_bc"), new Vector3(142.0545f, -2204.09f, 3.810047f), new Vector3(0, 0f, 151.9525f), false, false);
                        crate1.IsPositionFrozen = true;

                        crate2 = World.CreateProp(LosSantosHeists.RequestModel("ba_prop_battle_crates_rifles_01a"), new Vector3(148.3183f, -2199.3f, 3.688854f), new Vector3(0f, 0f, 317.7345f), false, false);
                        crate2.IsPositionFrozen = true;

                        crate3 = World.CreateProp(LosSantosHeists.RequestModel("ba_prop_battle_crates_rifles_03a"), new Vector3(149.3662f, -2204.26f, 3.689427f), new Vector3(0f, 0f, 244.7194f), false, false);
                        crate3.IsPositionFrozen = true;

                        // The dumpster is the stash point across the city; the Stash and LeaveArea
                        // stages measure the player's distance to it.
                        dump = World.CreateProp(LosSantosHeists.RequestModel("prop_dumpster_02a"), new Vector3(-1372.57f, -641.093f, 27.67537f), new Vector3(0f, 0, 302.77f), false, false);
                        dump.IsPositionFrozen = true;
                        // Starts the suspense music track, later switched to the gunfight cue and
                        // finally stopped with the online score stop event.
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "CM22_SUSPENSE_START");
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "CM22_SUSPENSE");
                        #endregion

                        // Audio path is relative to the game folder; played at half volume.
                        PREP4_INTRO = new SoundPlayer("scripts\\LSHeistsAssets\\Bahama\\PREP4_INTRO.mp3");
                        PREP4_INTRO.Play(0.5f);
                        MissionProgress = MissionCase.GoToHideout;
                    }
                    break;

                case MissionCase.GoToHideout:
                    // The text message is sent once, after the intro line stops playing.
                    if (!PREP4_INTRO.IS_SOUND_PLAYING() && YangyTextCheck == 0)
                    {
                        iFruit.CREATE_TEXT("Yangy Young", "It's near Banning beside the Maze Bank Arena. You've been playing this game for 10 fucking years you should know LMFAO", "char_yangy");
                        YangyTextCheck = 1;
                    }

                    // Creates the hideout blip with a GPS route once and registers it in the
                    // shared blip list.
                    if (GoToHideBlip == null)
                    {
                        GoToHideBlip = World.CreateBlip(new Vector3(129.3069f, -2197.671f, 5.053207f));
                        LosSantosHeists.AddBlipList(GoToHideBlip);
                        GoToHideBlip.Color = BlipColor.Yellow;
                        GoToHideBlip.ShowRoute = true;
                    }
                    // Sprite, colour and the objective subtitle are re-applied every tick while in
                    // this stage.
                    if (GoToHideBlip != null)
                    {
                        GoToHideBlip.Sprite = BlipSprite.Standard;
                        GoToHideBlip.Color = BlipColor.Yellow;
                        GTA.UI.Screen.ShowSubtitle("Go to the ~y~bandit hideout.", 2500);
                    }
                    // Within 20 m of the hideout blip, the blip is removed and the entrance stage
                    // begins.
                    if (Game.Player.Character.Position.DistanceTo(GoToHideBlip.Position) < 20f)
                    {
                        if (GoToHideBlip != null)
                        {
                            GoToHideBlip.Delete();
                            GoToHideBlip = null;
                        }
                        MissionProgress = MissionCase.EnterHide;
                    }
                    break;

                case MissionCase.EnterHide:

                    // On the first tick of this stage the entrance blip is made and pedlist is
                    // cleared before five pedcreate calls; TakeOutBandits later reads pedlist
                    // indices 0 to 4.
                    if (EnterHideBlip == null)
                    {
                        EnterHideBlip = World.CreateBlip(new Vector3(134.3954f, -2204.097f, 7.514325f));
                        LosSantosHeists.AddBlipList(EnterHideBlip);
                        LosSantosHeists.pedlist.Clear();
                        LosSantosHeists.pedcreate(new Vector3(143.5386f, -2204.445f, 4.683306f), 60.87648f, (PedHash)2127932792);
                        LosSantosHeists.pedcreate(new Vector3(145.1045f, -2199.482f, 4.682998f), 119.6404f, (PedHash)2127932792);
                        LosSantosHeists.pedcreate(new Vector3(149.339f, -2200.915f, 4.692563f), 93.35722f, (PedHash)1821116645);
                        LosSantosHeists.pedcreate(new Vector3(152.6859f, -2203.301f, 4.682852f), 78.05707f, (PedHash)2127932792);
                        LosSantosHeists.pedcreate(new Vector3(150.9018f, -2204.496f, 4.683374f), 78.28612f, (PedHash)2127932792);
                    }
                    if (EnterHideBlip != null)
                    {
                        EnterHideBlip.Sprite = BlipSprite.Standard;
                        EnterHideBlip.Color = BlipColor.Yellow;
                        GTA.UI.Screen.ShowSubtitle("Enter the ~y~hideout.", 2500);
                        // Finds props of the door model within 5 m of the entrance and unfreezes
                        // each match; the same search repeats every tick here and in the next two
                        // stages.
                        Prop[] door_arr = World.GetNearbyProps(new Vector3(134.3954f, -2204.097f, 7.514325f), (float)5, new Model("v_ilev_tort_door"));
                        if (door_arr.Length > 0)
                        {
                            for (int i = 0; i < door_arr.Length; i++)
                            {
                                if (door_arr[i].Model == new Model("v_ilev_tort_door"))
                                {
                                    door = door_arr[i];
                                    door.IsPositionFrozen = false;
                                }
                            }
                        }
                        // Removes blips of peds that have died.
                        FM_Mission_Controller.DELETE_DEAD_PED_BLIPS();
                    }
                    // Reaching within 1.5 m of the entrance blip removes it and turns the spawned
                    // peds hostile.
                    if (Game.Player.Character.Position.DistanceTo(EnterHideBlip.Position) < 1.5)
                    {
                        if (EnterHideBlip != null)
                        {
                            EnterHideBlip.Delete();
                            EnterHideBlip = null;
                        }
                        foreach (Ped ped in LosSantosHeists.pedlist.ToList())
                        {
                            if (ped != null)
                            {
                                #region Ped Settings
                                // Puts each ped in the GOON group and sets Dislike both ways
                                // between that group and the player's group.
                                ped.RelationshipGroup = "GOON";
                                ped.RelationshipGroup.SetRelationshipBetweenGroups(Game.Player.Character.RelationshipGroup, Relationship.Dislike);
                                Game.Player.Character.RelationshipGroup.SetRelationshipBetweenGroups(ped.RelationshipGroup, Relationship.Dislike);
                                // Blocks ambient reactions and limits senses: zero accuracy, 2.5 m
                                // sight, no hearing and no peripheral vision.
                                ped.BlockPermanentEvents = true;
                                ped.Accuracy = 0;
                                ped.SeeingRange = 2.5f;
                                ped.HearingRange = 0;
                                ped.VisualFieldPeripheralRange = 0;
                                // Sets combat range and the cover and peek timing attributes
                                // through natives.
                                Function.Call(Hash.SET_PED_COMBAT_RANGE, ped, 50.5f);
                                Function.Call(Hash.SETUP_FLEE_COMBAT_ATTRIBUTE_TIME_IN_COVER, ped, -90f);
                                Function.Call(Hash.SETUP_IDLE_COMBAT_ATTRIBUTE_TIMEBETWEEN_PEEKS, ped, 90f);
                                // Each ped gets a small red short-range blip that
                                // DELETE_DEAD_PED_BLIPS later clears once it dies.
                                ped.AddBlip();
                                ped.AttachedBlip.Sprite = BlipSprite.MpAmmoPistol;
                                ped.AttachedBlip.Scale = 0.7f;
                                ped.AttachedBlip.Color = BlipColor.Red;
                                ped.AttachedBlip.IsShortRange = true;
                                // Equips a pistol with 2000 rounds and orders the ped to attack
                                // the player.
                                ped.Weapons.Give(WeaponHash.Pistol50, 2000, true, true);
                                ped.Weapons.Select(WeaponHash.Pistol50);
                                ped.Task.FightAgainst(Game.Player.Character);
                                // Raises health to 250 and gives 100 armour.
                                ped.Health = 250;
                                ped.Armor = 100;
                                #endregion
                            }
                        }
                        // Pauses the script one second before the gunfight music starts.
                        Wait(1000);
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "CM22_GUNFIGHT");
                        // Sets the respawn point near the hideout for the rest of the mission;
                        // CleanUp clears it.
                        Respawn._SET_PLAYER_SPAWN(new Respawn.Vector4(141.6987f, -2189.413f, 6.000F, 0.000F));
                        MissionProgress = MissionCase.TakeOutBandits;
                    }
                    break;

                case MissionCase.TakeOutBandits:
                    // The stage ends only when all five peds at indices 0 to 4 are dead.
                    if (!LosSantosHeists.pedlist[0].IsAlive && !LosSantosHeists.pedlist[1].IsAlive && !LosSantosHeists.pedlist[2].IsAlive && !LosSantosHeists.pedlist[3].IsAlive && !LosSantosHeists.pedlist[4].IsAlive)
                    {
                        MissionProgress = MissionCase.Search;
                    }
                    // While fighting, dead ped blips are removed and the objective is shown every
                    // tick.
                    FM_Mission_Controller.DELETE_DEAD_PED_BLIPS();
                    GTA.UI.Screen.ShowSubtitle("Take out the ~r~bandits.", 2500);
                    Prop[] door_arr2 = World.GetNearbyProps(new Vector3(134.3954f, -2204.097f, 7.514325f), (float)5, new Model("v_ilev_tort_door"));
                    if (door_arr2.Length > 0)
                    {
                        for (int i = 0; i < door_arr2.Length; i++)
                        {
                            if (door_arr2[i].Model == new Model("v_ilev_tort_door"))
                            {
                                door = door_arr2[i];
                                door.IsPositionFrozen = false;
                            }
                        }
                    }
                    break;

                case MissionCase.Search:
                    // The bag has no blip yet; the stage ends when the player walks within 1.5 m
                    // of it.
                    GTA.UI.Screen.ShowSubtitle("Search for the weapons.", 2500);
                    Prop[] door_arr3 = World.GetNearbyProps(new Vector3(134.3954f, -2204.097f, 7.514325f), (float)5, new Model("v_ilev_tort_door"));
                    if (door_arr3.Length > 0)
                    {
                        for (int i = 0; i < door_arr3.Length; i++)
                        {
                            if (door_arr3[i].Model == new Model("v_ilev_tort_door"))
                            {
                                door = door_arr3[i];
                                door.IsPositionFrozen = false;
                            }
                        }
                    }
                    if (Game.Player.Character.Position.DistanceTo(bag.Position) < 1.5)
                    {
                        MissionProgress = MissionCase.StealBomb;
                    }
                    break;

                case MissionCase.StealBomb:
                    // Attaches a blip to the bag once and registers it in the shared blip list.
                    if (StealBombBlip == null)
                    {
                        StealBombBlip = bag.AddBlip();
                        LosSantosHeists.AddBlipList(StealBombBlip);
                    }
                    if (StealBombBlip != null)
                    {
                        StealBombBlip.Sprite = (BlipSprite)850;
                        StealBombBlip.Color = BlipColor.Green;
                        GTA.UI.Screen.ShowSubtitle("Steal the ~g~weapons.", 2500);
                        // Draws a green marker 0.5 above the bag every tick while the stage lasts.
                        LosSantosHeists.DrawArrow(2, bag.Position.X, bag.Position.Y, (bag.Position.Z + 0.5f), 0.0f, (0.0f), 0.0f, 0, 180.0f, 0.0f, 0.12f, 0.12f, 0.12f, 0, 204, 0, 255, true, true, false, null, null, false);
                    }
                    // Within 1.3 m the help prompt shows, and a Context press collects the
                    // weapons.
                    if (Game.Player.Character.Position.DistanceTo(bag.Position) < 1.3)
                    {
                        #region Grab Weps
                        GTA.UI.Screen.ShowHelpText("Press ~INPUT_CONTEXT~ to collect the ~g~weapons", -1, true, false);
                        if (Game.IsControlJustPressed(Control.Context))
                        {
                            // The player is made unarmed and turned to the bag's rotation before
                            // the grab animation plays.
                            Game.Player.Character.Weapons.Select(WeaponHash.Unarmed);
                            Game.Player.Character.Rotation = bag.Rotation;
                            Game.Player.Character.Task.PlayAnimation("anim@scripted@player@freemode@tun_prep_ig1_grab_low@heeled@", "grab_low", 1000f, 4000, AnimationFlags.None);
                            // The bag is moved onto the player's outfit and the world prop is
                            // deleted and nulled.
                            AddBag();
                            if (bag != null)
                            {
                                bag.Delete();
                                bag = null;
                            }

                            // A three-star wanted level starts the escape, which the Stash stage
                            // handles.
                            Game.Player.WantedLevel = 3;
                            MissionProgress = MissionCase.Stash;
                        }
                        #endregion
                    }
                    break;

                case MissionCase.Stash:
                    // The stash blip is attached to the dumpster with a GPS route and is created
                    // once.
                    if (StashBlip == null)
                    {
                        StashBlip = dump.AddBlip();
                        StashBlip.ShowRoute = true;
                        LosSantosHeists.AddBlipList(StashBlip);
                    }
                    if (StashBlip != null)
                    {
                        StashBlip.Sprite = BlipSprite.Standard;
                        StashBlip.Color = BlipColor.Green;
                    }
                    // While wanted, the stash blip is made fully transparent and the player is
                    // told to lose the cops.
                    if (Game.Player.WantedLevel != 0)
                    {
                        if (StashBlip.Alpha != 0)
                        {
                            StashBlip.Alpha = 0;
                        }
                        GTA.UI.Screen.ShowSubtitle("Lose the Cops.", 2500);
                    }
                    // With no wanted level the blip is made visible again and the stash objective
                    // shows.
                    if (Game.Player.WantedLevel == 0)
                    {
                        if (!(StashBlip.Alpha == 255))
                        {
                            StashBlip.Alpha = 255;
                        }
                        GTA.UI.Screen.ShowSubtitle("Stash the ~g~weapons ~w~at the ~y~Bahama Mamas Nightclub.", 2500);
                        // Within 1.5 m of the dumpster, pressing Context removes the blip and
                        // starts the stash animation.
                        if (Game.Player.Character.Position.DistanceTo(dump.Position) < 1.5)
                        {
                            GTA.UI.Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to stash the ~g~weapons");
                            if (Game.IsControlJustPressed(Control.Context))
                            {
                                if (StashBlip != null)
                                {
                                    StashBlip.Delete();
                                    StashBlip = null;
                                }
                                // Resets the shared animation step to 0 so the stash sequence
                                // starts from its first step.
                                Anims.StashBagIndex = 0;
                                MissionProgress = MissionCase.WaitAnim;
                            }
                        }
                    }
                    break;

                case MissionCase.WaitAnim:
                    // Called every tick while here; the stage ends once StashBagIndex reaches 3.
                    Anims.StashBagPrep3Loud();
                    if (Anims.StashBagIndex == 3)
                    {
                        PREP4_STASHED = new SoundPlayer("scripts\\LSHeistsAssets\\Bahama\\PREP4_STASHED.mp3");
                        PREP4_STASHED.Play(0.5f);
                        MissionProgress = MissionCase.LeaveArea;
                    }
                    break;
                case MissionCase.LeaveArea:
                    GTA.UI.Screen.ShowSubtitle("Leave the area.", 2500);
                    // Moving more than 200 m from the dumpster sets the shared banner flags and
                    // passes the mission.
                    if (Game.Player.Character.Position.DistanceTo(dump.Position) > 200)
                    {
                        LanviTec.Scaleforms.TalmeraScaleforms.ShardActive = true;
                        LanviTec.Scaleforms.TalmeraScaleforms.drawShardSwitch = 0;
                        MissionProgress = MissionCase.Passed;
                    }
                    break;

                case MissionCase.Passed:
                    // Clears the start flag and stops the mission music.
                    TriggerPrep4 = 0;
                    Function.Call(Hash.TRIGGER_MUSIC_EVENT, "GTA_ONLINE_STOP_SCORE");
                    // Builds and shows the pass banner; the rewards below wait until
                    // IS_SHARD_COMPLETE returns true.
                    PrepPassedShard = new LanviTec.Scaleforms.TalmeraScaleforms.Midsized_Shard();
                    PrepPassedShard.Shard_In("PREP COMPLETE", $"You stashed weapons for the Bahama Mamas Heist - Finale", 2, 0.3f, 1);

                    if (PrepPassedShard.IS_SHARD_COMPLETE())
                    {
                        // Awards 4000 bank cash and 2000 RP, and saves the prep as done under the
                        // BAHAMA section so completion persists in settings.
                        LanviTec.Heists.MPCash.ADD_BANK(4000);
                        LosSantosHeists.ADD_RP(2000);
                        LosSantosHeists.BahamaPrep4Done = true;
                        LosSantosHeists.scriptSettings.SetValue("BAHAMA", "Prep4", true);
                        LosSantosHeists.scriptSettings.Save();
                        // After cleanup the mission flag is cleared and the stage returns to idle,
                        // so setting TriggerPrep4 to 1 again can restart it.
                        CleanUp();
                        LosSantosHeists.ON_MISSION = false;
                        MissionProgress = MissionCase.NotOnPrep3Loud;
                    }
                    break;
            }
        }

    }
}
