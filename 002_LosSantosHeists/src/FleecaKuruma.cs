/*
 * Runs a heist setup mission as a per-tick state machine. A trigger value starts it and an intro
 * wall is shown. A parking area is then filled with frozen barriers, the target car, parked
 * vehicles and wandering peds that turn hostile, and the player must steal the car and drive it to
 * a delivery point while pursuit cars attack. MissionProgress picks the step each tick runs, and
 * static fields hold the entities, blips and counters shared by the steps, the voice-line helpers
 * and CleanUp. Delivery plays a cutscene and a passed screen that saves completion to the
 * settings; losing the car shows a failure screen and restarts the setup.
 */
using System;
using System.Linq;
using GTA.Math;
using System.Collections.Generic;
using static LosSantosHeists.LosSantosHeists;
using GTA;
using GTA.Native;
using GTA.UI;
using LanviTec.Scaleforms;
using LanviTec.Heists;

namespace LosSantosHeists {
    /// <summary>
    /// A Script subclass whose constructor hooks the tick and abort events. All mission flow
    /// happens in FleecaKuruma_Tick, one step per frame.
    /// </summary>
    class FleecaKuruma : Script {
        //objects
        public static Ped CutsceneExtra;
        /// <summary>
        /// Hidden ped that serves as the speaker for every scripted conversation here. GET_VO_PED
        /// creates it only while it is null, and CleanUp deletes and nulls it.
        /// </summary>
        public static Ped voped;
        /// <summary>
        /// Frozen concrete pieces placed at fixed coordinates when the setup starts. Each is
        /// created only while null, and CleanUp nulls them, so a retry rebuilds them.
        /// </summary>
        public static Prop prop_conc_blocks01a, block_ramp01, block_ramp02, prop_barier_conc_01a;
        /// <summary>
        /// Kuruma is the car to steal. FAIL_CONTROLLER reads it on every Deliver tick, so it must
        /// be non-null by then.
        /// </summary>
        public static Vehicle Kuruma, Emperor;
        /// <summary>
        /// Parked vehicles in the lot. They are created without a null guard on each setup start
        /// and deleted and nulled by CleanUp.
        /// </summary>
        Vehicle Chino2, Minivan2, Benson;
        Vehicle Baller1, Baller2, Baller3, Baller4;
        /// <summary>
        /// A null value drives creation: KurumaBlip is made on the first StealKuruma tick and
        /// DeliverBlip on the first Deliver tick. Later ticks only restyle them.
        /// </summary>
        public static Blip KurumaBlip, DeliverBlip;
        /// <summary>
        /// Crews and cars from Spawn_Attack_Veh_Peds. CleanUp deletes them from here, and
        /// Delete_Attack_VehBlips scans Vehs for blips to remove.
        /// </summary>
        public static List<Ped> Peds = new List<Ped>();
        public static List<Vehicle> Vehs = new List<Vehicle>();
        /// <summary>
        /// Becomes true once the player presses the context control during the mask prompt. The
        /// steal step stops calling _EQUIP_MASK after that.
        /// </summary>
        public static bool MASK_ON = false;
        //vars
        public enum MissionCase {
            NotOnFleecaKuruma,
            FleecaKurumaStart,
            StealKuruma,
            Deliver,
            WaitCut,
            Passed,
            PrepFailed,
            Respawn
        }
        /// <summary>
        /// The tick leaves NotOnFleecaKuruma only when this equals 1. CleanUp sets it back to 0.
        /// </summary>
        public static int TriggerFleecaKuruma = 0;
        /// <summary>
        /// Voice progress: 0 until the near-lot line plays, then 1 until the closing lines play,
        /// then -1. The closing lines therefore need the near-lot line to have played first.
        /// </summary>
        int voicecheck = 0;
        /// <summary>
        /// Stays 0 until the lot peds are turned hostile, then becomes 1. This keeps that
        /// conversion to a single run and enables the mask prompt.
        /// </summary>
        public static int ACTION = 0;
        public static MissionCase MissionProgress = MissionCase.NotOnFleecaKuruma;
        /// <summary>
        /// Created when the mission is triggered and drawn each FleecaKurumaStart tick. It is set
        /// to null once it reports inactive.
        /// </summary>
        TalmeraScaleforms.MissionStartWall PrepStartWall;
        public FleecaKuruma() {
            Tick += FleecaKuruma_Tick;
            Aborted += FleecaKuruma_Aborted;
        }

        /// <summary>
        /// Spawns one pursuit car with four peds at the same point and heading. The driver gets a
        /// vehicle attack mission against the player, and the other three get pistols and a fight
        /// task against the player. The car gets a red blip, and everything is added to Vehs and
        /// Peds so CleanUp can delete them later.
        /// </summary>
        public static void Spawn_Attack_Veh_Peds(Vector3 pos, float heading = 0f) {
            Vehicle Veh;
            Veh = World.CreateVehicle(RequestModel(VehicleHash.Fugitive), pos, heading);
            Veh.AddBlip();
            Veh.AttachedBlip.Sprite = (BlipSprite)270;
            Veh.AttachedBlip.Color = BlipColor.Red;
            Ped pl, p, p1, p2;
            pl = World.CreatePed(RequestModel((PedHash)611648169), pos, heading);
            pl.SetIntoVehicle(Veh, VehicleSeat.Driver);
            p = World.CreatePed(RequestModel((PedHash)611648169), pos, heading);
            p.SetIntoVehicle(Veh, VehicleSeat.Any);
            p1 = World.CreatePed(RequestModel((PedHash)611648169), pos, heading);
            p1.SetIntoVehicle(Veh, VehicleSeat.Any);
            p2 = World.CreatePed(RequestModel((PedHash)611648169), pos, heading);
            p2.SetIntoVehicle(Veh, VehicleSeat.Any);
            // AlwaysKeepTask is set on the driver so the attack mission stays its task.
            pl.Task.StartVehicleMission(Veh, GTA.Game.Player.Character, VehicleMissionType.Attack, 2000, 0, 500, 0, true);
            pl.AlwaysKeepTask = true;
            p.Weapons.Give(WeaponHash.Pistol, 2000, true, true);
            p.Weapons.Select(WeaponHash.Pistol);
            p.Task.FightAgainst(GTA.Game.Player.Character);
            p1.Weapons.Give(WeaponHash.Pistol, 2000, true, true);
            p1.Weapons.Select(WeaponHash.Pistol);
            p1.Task.FightAgainst(GTA.Game.Player.Character);
            p2.Weapons.Give(WeaponHash.Pistol, 2000, true, true);
            p2.Weapons.Select(WeaponHash.Pistol);
            p2.Task.FightAgainst(GTA.Game.Player.Character);
            Vehs.Add(Veh);
            Peds.Add(pl);
            Peds.Add(p);
            Peds.Add(p1);
            Peds.Add(p2);
        }

        /// <summary>
        /// Runs on every Deliver tick. It removes a pursuit car's blip once the car is considered
        /// destroyed or its driver is no longer alive, so the map shows only active chasers. The
        /// vehicles stay in Vehs for CleanUp.
        /// </summary>
        public static void Delete_Attack_VehBlips() {
            foreach (Vehicle Veh in Vehs) {
                if (Veh != null) {
                    if (Veh.IsConsideredDestroyed && Veh.AttachedBlip != null) {
                        Veh.AttachedBlip.Delete();
                    }
                    if (Veh.GetPedOnSeat(VehicleSeat.Driver) != null) {
                        if (!Veh.GetPedOnSeat(VehicleSeat.Driver).IsAlive) {
                            if (Veh.AttachedBlip != null) {
                                Veh.AttachedBlip.Delete();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Deletes the mission's entities and blips and nulls the single-entity fields, so the
        /// null-guarded creation in FleecaKurumaStart runs again on a retry. It then zeroes ACTION,
        /// voicecheck and the trigger. MissionProgress is left alone; each caller sets it
        /// afterwards.
        /// </summary>
        public void CleanUp() {
            if (CutsceneExtra != null) {
                CutsceneExtra.Delete();
                CutsceneExtra = null;
            }
            // Same native that the start step calls with 0, here called with 5.
            Function.Call((Hash)0xAA5F02DB48D704B9, 5);
            // Iterates over a ToList copy, so the enumeration does not depend on the list itself
            // staying unchanged during deletion.
            foreach (Ped ped in pedlist.ToList()) {
                if (ped != null) {
                    ped.Delete();
                }
                if (ped.AttachedBlip != null) {
                    ped.AttachedBlip.Delete();
                }
            }
            foreach (Ped ped in Peds.ToList()) {
                if (ped != null) {
                    ped.Delete();
                }
            }
            foreach (Vehicle veh in Vehs.ToList()) {
                if (veh != null) {
                    veh.Delete();
                }
                if (veh.AttachedBlip != null) {
                    veh.AttachedBlip.Delete();
                }
            }
            if (voped != null) {
                voped.Delete();
                voped = null;
            }
            if (prop_conc_blocks01a != null) {
                prop_conc_blocks01a.Delete();
                prop_conc_blocks01a = null;
            }
            if (block_ramp01 != null) {
                block_ramp01.Delete();
                block_ramp01 = null;
            }
            if (block_ramp02 != null) {
                block_ramp02.Delete();
                block_ramp02 = null;
            }
            if (prop_barier_conc_01a != null) {
                prop_barier_conc_01a.Delete();
                prop_barier_conc_01a = null;
            }
            if (Kuruma != null) {
                Kuruma.Delete();
                Kuruma = null;
            }
            if (Emperor != null) {
                Emperor.Delete();
                Emperor = null;
            }
            if (Chino2 != null) {
                Chino2.Delete();
                Chino2 = null;
            }
            if (Minivan2 != null) {
                Minivan2.Delete();
                Minivan2 = null;
            }
            if (Benson != null) {
                Benson.Delete();
                Benson = null;
            }
            if (Baller1 != null) {
                Baller1.Delete();
                Baller1 = null;
            }
            if (Baller2 != null) {
                Baller2.Delete();
                Baller2 = null;
            }
            if (Baller3 != null) {
                Baller3.Delete();
                Baller3 = null;
            }
            if (Baller4 != null) {
                Baller4.Delete();
                Baller4 = null;
            }
            if (KurumaBlip != null) {
                KurumaBlip.Delete();
                KurumaBlip = null;
            }
            if (DeliverBlip != null) {
                DeliverBlip.Delete();
                DeliverBlip = null;
            }
            // Zeroing these lets the next run replay the near-lot line, redo the hostile
            // conversion and wait for a fresh trigger.
            ACTION = 0;
            voicecheck = 0;
            TriggerFleecaKuruma = 0;
        }

        /// <summary>
        /// Runs when the script is aborted, so spawned entities and blips are removed rather than
        /// left in the world.
        /// </summary>
        private void FleecaKuruma_Aborted(object sender, EventArgs e) {
            CleanUp();
        }

        /// <summary>
        /// Called every tick of the steal step, so the prompt uses the this-frame help text and has
        /// to be reshown each frame. On a press, freemode models get component 1, drawable 58, with
        /// a texture value from the native call. The three story characters instead get prop slot 0
        /// set to the returned value. MASK_ON becomes true on any press, even for other models,
        /// which ends the prompt.
        /// </summary>
        public static void _EQUIP_MASK() {
            Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to equip mask");
            if (Game.IsControlJustPressed(GTA.Control.Context)) {
                if (Game.Player.Character.Model == PedHash.FreemodeMale01) {
                    int clothes = Function.Call<int>((Hash)0xD53343AA4FB7DD28, 0, 9);
                    Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 1, 58, clothes, 1);
                }
                if (Game.Player.Character.Model == PedHash.FreemodeFemale01) {
                    int clothes = Function.Call<int>((Hash)0xD53343AA4FB7DD28, 0, 9);
                    Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 1, 58, clothes, 1);
                }
                if (Game.Player.Character.Model == PedHash.Franklin || Game.Player.Character.Model == PedHash.Michael || Game.Player.Character.Model == PedHash.Trevor) {
                    int clothes = Function.Call<int>((Hash)0xD53343AA4FB7DD28, 9, 13);
                    Function.Call(Hash.SET_PED_PROP_INDEX, (Entity)Game.Player.Character, 0, clothes, 0, 1);
                }
                MASK_ON = true; 
            }
        }

        /// <summary>
        /// Checked every Deliver tick. A destroyed car raises the failed-screen flag and switches
        /// to PrepFailed, and the PrepFailed case takes over from the next tick.
        /// </summary>
        public static void FAIL_CONTROLLER() {
            if (Kuruma.IsConsideredDestroyed) {
                TalmeraScaleforms.missionfailedscreen = 1;
                MissionProgress = MissionCase.PrepFailed;
            }
        }

        /// <summary>
        /// Keeps one invincible, invisible, non-colliding ped that ignores events. It is attached
        /// at a fixed offset from the player so it stays near them wherever they go. The settings
        /// are reapplied on every call, even when the ped already exists.
        /// </summary>
        public static void GET_VO_PED() {
            if (voped == null) {
                voped = World.CreatePed((PedHash)0x705E61F2, Game.Player.Character.Position + new Vector3(10, 10, 0), 0f);
            }
            if (voped != null) {
                voped.IsInvincible = true;
                voped.IsVisible = false;
                voped.IsCollisionEnabled = false;
                voped.BlockPermanentEvents = true;
                voped.AttachTo(GTA.Game.Player.Character, new Vector3(10, 10, 10));
            }
        }

        /// <summary>
        /// Builds a conversation with the hidden ped as speaker slot 0, adds the line keys in play
        /// order and starts it. LINE2, LINE3 and FIN_LINE follow the same pattern with different
        /// keys.
        /// </summary>
        public static void INTRO_LINE() {
            GET_VO_PED();
            // Stopping any running conversation first means a new call cuts off the current one
            // instead of waiting for it.
            if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING)) {
                Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
            }
            Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
            Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, voped, "lester");
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_aiaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_aiab", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_aiac", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_aiad", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_aiae", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_ajaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_ajab", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_ajac", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_ajad", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_ajae", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
        }

        /// <summary>
        /// Played once, when the player first comes within 100 units of the lot point during the
        /// steal step.
        /// </summary>
        public static void LINE2() {
            GET_VO_PED();
            if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING)) {
                Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
            }
            Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
            Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, voped, "lester");
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_abaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_abab", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_akaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_akab", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_akac", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_akad", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_alaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
        }

        /// <summary>
        /// Played when the player gets into the Kuruma, together with the switch to the Deliver
        /// step.
        /// </summary>
        public static void LINE3() {
            GET_VO_PED();
            if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING)) {
                Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
            }
            Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
            Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, voped, "lester");
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_acaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_acab", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_afaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
        }

        /// <summary>
        /// Played once during delivery, after game time passes LosSantosHeists.Timer, but only if
        /// the near-lot line played first.
        /// </summary>
        public static void FIN_LINE() {
            GET_VO_PED();
            if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING)) {
                Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
            }
            Function.Call(Hash.CREATE_NEW_SCRIPTED_CONVERSATION);
            Function.Call(Hash.ADD_PED_TO_CONVERSATION, 0, voped, "lester");
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_adaa", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_adab", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_adac", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_adad", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_adae", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.ADD_LINE_TO_CONVERSATION, 0, "tucar_adaf", "lester", 1, 1, 1, 1, 1, 0, 0, 1, 1, 1);
            Function.Call(Hash.START_SCRIPT_CONVERSATION, 0, 0);
        }
        /// <summary>
        /// Runs every frame and executes only the case for the current MissionProgress. A case
        /// never returns early after changing the step, so the checks below that change still run
        /// in the same tick.
        /// </summary>
        private void FleecaKuruma_Tick(object sender, EventArgs e) {
            switch (MissionProgress) {
                case MissionCase.NotOnFleecaKuruma:
                    if (TriggerFleecaKuruma == 1) {
                        // Marks the shared on-mission state. Only the Passed step clears it; a
                        // failed setup leaves it set.
                        ON_MISSION = true;
                        PrepStartWall = new TalmeraScaleforms.MissionStartWall();
                        PrepStartWall.Start();
                        MissionProgress = MissionCase.FleecaKurumaStart;
                    }
                break;
                case MissionCase.FleecaKurumaStart:
                    // The wall is redrawn each tick until it stops reporting active. The
                    // null-conditional call covers the tick in which the field has already been
                    // cleared.
                    PrepStartWall?.Wallcreator("The Fleeca Job - Kuruma", "CELEB_HEIST", "HUD_COLOUR_HSHARD");
                    // The whole area is built in the single tick after the wall ends, and the step
                    // then moves on, so this block runs once per start.
                    if (PrepStartWall == null || !PrepStartWall.IS_WALL_ACTIVE()) {
                        PrepStartWall = null;
                        Function.Call((Hash)0xAA5F02DB48D704B9, 0);
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "MP_MC_START_HEIST_PREP_NEW");
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "MP_MC_SUSPENSE_HPREP");
                        // Each prop is created only while its field is null and is frozen in place
                        // on every run.
                        if (prop_conc_blocks01a == null) {
                            prop_conc_blocks01a = World.CreateProp(RequestModel("prop_conc_blocks01a"), new Vector3(-1176.493f, -696.715f, 39.363f), new Vector3(0f, 0f, 288.401f), false, false);
                        }
                        prop_conc_blocks01a.IsPositionFrozen = true;
                        if (prop_barier_conc_01a == null) {
                            prop_barier_conc_01a = World.CreateProp(RequestModel("prop_barier_conc_01a"), new Vector3(-1173.458f, -697.112f, 39.434f), new Vector3(0f, 0f, 348f), false, false);
                        }
                        prop_barier_conc_01a.IsPositionFrozen = true;
                        if (block_ramp01 == null) {
                            block_ramp01 = World.CreateProp(RequestModel("prop_conc_blocks01a"), new Vector3(-1181.006f, -701.722f, 39.36249f), new Vector3(0f, 0f, 215.009f), false, false);
                        }
                        block_ramp01.IsPositionFrozen = true;
                        if (block_ramp02 == null) {
                            block_ramp02 = World.CreateProp(RequestModel("prop_conc_blocks01a"), new Vector3(-1179.06f, -700.097f, 39.36249f), new Vector3(0f, 0f, 252.1145f), false, false);
                        }
                        block_ramp02.IsPositionFrozen = true;
                        if (Kuruma == null) {
                            Kuruma = World.CreateVehicle(RequestModel(VehicleHash.Kuruma2), new Vector3(-1242.74f, -642.239f, 39.358f), 39.39205f);
                        }
                        // These vehicles have no null guard, so each start creates fresh ones.
                        Benson = World.CreateVehicle(RequestModel(VehicleHash.Benson), new Vector3(-1248.705f, -635.316f, 40.33226f), 39.39205f);
                        Chino2 = World.CreateVehicle(RequestModel(VehicleHash.Chino2), new Vector3(-1220.337f, -655.32f, 39.358f), 310f);
                        Baller1 = World.CreateVehicle(RequestModel(VehicleHash.Baller), new Vector3(-1230.848f, -639.724f, 39.358f), 218f);
                        FM_Mission_Controller.RNG_SPRAY_CAR(Baller1);
                        Baller2 = World.CreateVehicle(RequestModel(VehicleHash.Baller), new Vector3(-1225.879f, -635.706f, 39.358f), 220f);
                        FM_Mission_Controller.RNG_SPRAY_CAR(Baller2);
                        Baller3 = World.CreateVehicle(RequestModel(VehicleHash.Baller), new Vector3(-1196.67f, -671.08f, 39.358f), -50f);
                        FM_Mission_Controller.RNG_SPRAY_CAR(Baller3);
                        Baller4 = World.CreateVehicle(RequestModel(VehicleHash.Baller), new Vector3(-1205.316f, -660.554f, 39.358f), -218f);
                        FM_Mission_Controller.RNG_SPRAY_CAR(Baller4);
                        Minivan2 = World.CreateVehicle(RequestModel(VehicleHash.Minivan2), new Vector3(-1221.866f, -674.6622f, 39.647f), 310f);
                        // Clearing first means the task loop below reaches only peds added to
                        // pedlist during this run. CleanUp has already deleted the previous ones.
                        pedlist.Clear();
                        // Fifteen lot peds of the same model, all with heading 0, at fixed points.
                        pedcreate(new Vector3(-1249.365f, -644.539f, 39.358f), 0f, (PedHash)611648169);
                        pedcreate(new Vector3(-1242.259f, -649.156f, 39.358f), 0f, (PedHash)611648169);
                        pedcreate(new Vector3(-1225.983f, -642.765f, 39.358f), 0f, (PedHash)611648169);
                        pedcreate(new Vector3(-1237.073f, -654.450f, 39.358f), 0f, (PedHash)611648169);
                        pedcreate(new Vector3(-1232.128f, -647.484f, 39.358f), 0f, (PedHash)611648169);
                        pedcreate(new Vector3(-1256.941f, -642.263f, 39.358f), 0f, (PedHash)611648169);
                        pedcreate(new Vector3(-1241.052f, -644.174f, 39.358f), 0f, (PedHash)611648169);
                        pedcreate(new Vector3(-1224.851f, -641.664f, 39.358f), 0f, (PedHash)611648169);
                        pedcreate(new Vector3(-1238.222f, -655.375f, 39.358f), 0f, (PedHash)611648169);
                        pedcreate(new Vector3(-1223.912f, -669.623f, 39.358f), 0f, (PedHash)611648169);
                        pedcreate(new Vector3(-1222.486f, -670.080f, 39.358f), 0f, (PedHash)611648169);
                        pedcreate(new Vector3(-1249.660f, -643.213f, 39.358f), 0f, (PedHash)611648169);
                        pedcreate(new Vector3(-1248.216f, -643.660f, 39.358f), 0f, (PedHash)611648169);
                        pedcreate(new Vector3(-1232.148f, -640.987f, 39.358f), 0f, (PedHash)611648169);
                        pedcreate(new Vector3(-1232.148f, -640.987f, 39.358f), 0f, (PedHash)611648169);
                        // Pauses this script for half a second in the middle of the tick before
                        // the new peds get their tasks.
                        Script.Wait(500);
                        foreach (Ped Ped in pedlist.ToList()) {
                            if (Ped != null) {
                                // Each ped wanders within 100 units of where it stands, and
                                // AlwaysKeepTask keeps it on that task until the hostile block
                                // replaces it with a fight task.
                                Ped.Task.WanderAround(Ped.Position, 100f);
                                Ped.AlwaysKeepTask = true;
                            }
                        }
                        MissionProgress = MissionCase.StealKuruma;
                    }
                break;
                case MissionCase.StealKuruma:
                    // Shown for 2500 ms on every tick, so the objective stays on screen throughout
                    // the step.
                    Screen.ShowSubtitle("Steal the ~d~Kuruma.", 2500);
                    // On the first tick this plays the intro lines and creates the car's blip,
                    // registering it with AddBlipList. Later ticks fall into the else branch and
                    // restyle the existing blip.
                    if (Kuruma != null && KurumaBlip == null) {
                        INTRO_LINE();
                        KurumaBlip = Kuruma.AddBlip();
                        AddBlipList(KurumaBlip);
                    } else if (KurumaBlip != null) {
                        KurumaBlip.Sprite = BlipSprite.Standard;
                        KurumaBlip.Color = (BlipColor)54;
                        KurumaBlip.Name = "Kuruma";
                    }
                    foreach (Ped Ped in pedlist.ToList()) {
                        // Removes the blips of lot peds that have died. Live peds only have blips
                        // after the hostile block has run.
                        if (!Ped.IsAlive && Ped.AttachedBlip != null) {
                            Ped.AttachedBlip.Delete();
                        }
                    }
                    // Entering the car grants 500 RP, hides the car blip, plays the in-car lines,
                    // calls CREATE_TIMER with 60000 ms, warns about damage, spawns three pursuit
                    // cars at fixed points and moves to Deliver.
                    if (Game.Player.Character.IsInVehicle(Kuruma)) {
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "MP_MC_VEHICLE_CHASE_HPREP");
                        LosSantosHeists.ADD_RP(500);
                        KurumaBlip.Alpha = 0;
                        LINE3();
                        CREATE_TIMER(60000);
                        Screen.ShowHelpText("Damaging the vehicle will reduce the cash earned for this Heist Setup.", 15000, true, false);
                        Spawn_Attack_Veh_Peds(new Vector3(-1219.235f, -669.083f, 34.539f), 0f);
                        Spawn_Attack_Veh_Peds(new Vector3(-919.760f, -868.597f, 14.571f), 0f);
                        Spawn_Attack_Veh_Peds(new Vector3(-978.373f, -822.188f, 14.671f), 0f);
                        MissionProgress = MissionCase.Deliver;
                    }
                    // Plays the near-lot line the first time the player is within 100 units of the
                    // lot point. Setting voicecheck to 1 stops repeats and allows the closing
                    // lines later.
                    if (Game.Player.Character.Position.DistanceTo(new Vector3(-1218.093f, -637.1066f, 39.37743f)) < 100 && voicecheck == 0) {
                        LINE2();
                        voicecheck = 1;
                    }
                    // && binds tighter than ||, so this reads as (shooting, within 200 units of
                    // the car and ACTION 0) or (in the car and ACTION 0). Shooting 250 units away
                    // does not fire it, while entering the car always does. That includes the tick
                    // that switched to Deliver above.
                    if (GTA.Game.Player.Character.IsShooting && GTA.Game.Player.Character.Position.DistanceTo(Kuruma.Position) < 200f && ACTION == 0 || GTA.Game.Player.Character.IsInVehicle(Kuruma) && ACTION == 0) {
                    Function.Call(Hash.TRIGGER_MUSIC_EVENT, "MP_MC_ACTION_HPREP");
                        foreach (Ped ped in pedlist.ToList()) {
                            if (ped != null && ped.IsAlive) {
                                // Every living lot ped joins the "GOON" group, and hate is set in
                                // both directions between that group and the player's group.
                                ped.RelationshipGroup = "GOON";
                                ped.RelationshipGroup.SetRelationshipBetweenGroups(GTA.Game.Player.Character.RelationshipGroup, Relationship.Hate);
                                GTA.Game.Player.Character.RelationshipGroup.SetRelationshipBetweenGroups(ped.RelationshipGroup, Relationship.Hate);
                                ped.BlockPermanentEvents = true;
                                // Low accuracy, a 5.5 seeing range, zero hearing and the
                                // visual-field calls narrow what these peds notice.
                                ped.Accuracy = 3;
                                ped.SeeingRange = 5.5f;
                                ped.HearingRange = 0;
                                ped.VisualFieldPeripheralRange = 0f;
                                Function.Call((Hash)0x3B6405E8AB34A907, ped, 50.5f);
                                Function.Call((Hash)0x2DB492222FB21E26, ped, -90f);
                                Function.Call(Hash.SET_PED_VISUAL_FIELD_MAX_ANGLE, ped, 90f);
                                // Each hostile ped gets a small, short-range red blip, an advanced
                                // rifle, 250 health and 100 armor, and a fight task against the
                                // player.
                                ped.AddBlip();
                                ped.AttachedBlip.Sprite = (BlipSprite)270;
                                ped.AttachedBlip.Scale = 0.7f;
                                ped.AttachedBlip.Color = BlipColor.Red;
                                ped.AttachedBlip.IsShortRange = true;
                                ped.Weapons.Give(WeaponHash.AdvancedRifle, 2000, true, true);
                                ped.Weapons.Select(WeaponHash.AdvancedRifle);
                                ped.Task.FightAgainst(GTA.Game.Player.Character);
                                ped.Health = 250;
                                ped.Armor = 100;
                            }
                        }
                    // Set after the loop, so the conversion runs once even though this case runs
                    // every tick.
                    ACTION = 1;
                }
                    // The mask prompt appears only after the lot has turned hostile and until a
                    // mask is put on.
                    if (ACTION == 1 && MASK_ON == false) {   
                        _EQUIP_MASK();
                    }
                    break;
                case MissionCase.Deliver:
                // Runs first so a destroyed car is caught each tick; the rest of this case still
                // runs in that tick.
                FAIL_CONTROLLER();
                    if (Function.Call<int>((Hash)0x480357EE890C295A) == -1) {
                        Screen.ShowSubtitle("Deliver the ~d~Kuruma ~w~to ~y~Lester's Factory.", 2500);
                    }
                    // Created on the first Deliver tick and registered with AddBlipList; later
                    // ticks restyle it with colour 66 and a name.
                    if (DeliverBlip == null) {
                        DeliverBlip = World.CreateBlip(new Vector3(692.9997f, -1005.743f, 21.87957f));
                        AddBlipList(DeliverBlip);
                    } else if (DeliverBlip != null) {
                        DeliverBlip.Sprite = BlipSprite.Standard;
                        DeliverBlip.Color = (BlipColor)66;
                        DeliverBlip.Name = "Lester's Factory";
                    }
                    // Prunes blips of destroyed or driverless pursuit cars and of dead lot peds,
                    // every tick.
                    Delete_Attack_VehBlips();
                    foreach (Ped ped in pedlist.ToList()) {
                        if (!ped.IsAlive && ped.AttachedBlip != null) {
                            ped.AttachedBlip.Delete();
                        }
                    }
                    // Plays the closing lines once game time passes LosSantosHeists.Timer. Setting
                    // voicecheck to -1 stops repeats.
                    if (voicecheck == 1 && GTA.Game.GameTime > LosSantosHeists.Timer) {
                        FIN_LINE();
                        voicecheck = -1;
                    }
                    // A marker lasts only the frame it is drawn in, so it is redrawn every tick
                    // while the player is within 300 units.
                    if (Game.Player.Character.Position.DistanceTo(DeliverBlip.Position) < 300) {
                        World.DrawMarker(MarkerType.VerticalCylinder, DeliverBlip.Position, Vector3.Zero, Vector3.Zero, new Vector3(0.5f, 0.5f, 1f), System.Drawing.Color.FromArgb(189, 156, 9));
                    }
                    // Delivery needs both conditions: within 5 units of the point and inside the
                    // Kuruma. Arriving on foot does nothing.
                    if (Game.Player.Character.Position.DistanceTo(DeliverBlip.Position) < 5f && Game.Player.Character.IsInVehicle(Kuruma)) {
                        if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING)) {
                            Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                        }
                    Function.Call(Hash.TRIGGER_MUSIC_EVENT, "GTA_ONLINE_STOP_SCORE");
                        if (KurumaBlip != null) {
                            KurumaBlip.Delete();
                        }
                        if (DeliverBlip != null) {
                            DeliverBlip.Delete();
                        }
                        // Stops the car, hides HUD and radar, and loads the cutscene. It registers
                        // an invisible extra as MP_2 and the car as MPH_Car, then starts the
                        // cutscene and the cinematic bars before waiting in WaitCut.
                        Kuruma.BringToHalt(1f, -1, false);
                        Bar.DRAW_FLEECA_KURUMA = false;
                        LosSantosHeists.HudandRadar(false, false);
                        LanviTec.Heists.Cutscenes.LoadCutscene("mph_tut_car_ext");
                        LanviTec.Heists.Cutscenes.CurrentCutsene = "mph_tut_car_ext";
                        CutsceneExtra = World.CreatePed(RequestModel((PedHash)0x705E61F2), Game.Player.Character.Position, 0f);
                        CutsceneExtra.IsVisible = false;
                        LanviTec.Heists.Cutscenes.REGISTER_ENTITY_FOR_CUTSCENE(CutsceneExtra, "MP_2");
                        LanviTec.Heists.Cutscenes.REGISTER_ENTITY_FOR_CUTSCENE(Kuruma, "MPH_Car");
                        LanviTec.Heists.Cutscenes.StartCutscene(false, 0f, 0f, 0f, 0f);
                        Cline.Cine.CineIn();
                        MissionProgress = MissionCase.WaitCut;
                    }
                    // The car blip is hidden while the player is in the car and shown when they
                    // leave it. The != tests mean alpha is written only when it changes.
                    if (Game.Player.Character.IsInVehicle(Kuruma) && KurumaBlip.Alpha != 0) {
                        KurumaBlip.Alpha = 0;
                    }

                    if (!Game.Player.Character.IsInVehicle(Kuruma) && KurumaBlip.Alpha != 255) {
                        KurumaBlip.Alpha = 255;
                    }


                    // The delivery route and blip show only while the player is in the car, and
                    // are hidden again when they leave it.
                    if (Game.Player.Character.IsInVehicle(Kuruma) && DeliverBlip.ShowRoute == false) {
                        DeliverBlip.Alpha = 255;
                        DeliverBlip.ShowRoute = true;
                    }

                    if (!Game.Player.Character.IsInVehicle(Kuruma) && DeliverBlip.ShowRoute == true) {
                        DeliverBlip.Alpha = 0;
                        DeliverBlip.ShowRoute = false;
                    }
                    break;
                case MissionCase.WaitCut:
                    // Player input stays disabled while the cutscene plays.
                    Game.DisableAllControlsThisFrame();
                    // Ends 1000 ms before the cutscene's total duration. For a 30000 ms cutscene,
                    // this passes once the time exceeds 29000 and the passed screen is flagged.
                    if (Function.Call<int>(Hash.GET_CUTSCENE_TIME) > Function.Call<int>(Hash.GET_CUTSCENE_TOTAL_DURATION) - 1000) {
                        Cline.Cine.CineOut();
                        TalmeraScaleforms.preppassedscreen = 1;
                        MissionProgress = MissionCase.Passed;
                    }
                break;
                case MissionCase.Passed:
                    Game.DisableAllControlsThisFrame();
                    // Drawn each tick; the step finishes on the first tick where the scaleform no
                    // longer reports showing.
                    TalmeraScaleforms.setuppassedscale(50000, 2300, 10);
                    if (!TalmeraScaleforms.scaleformshowing) {
                        ON_MISSION = false;
                        // Persists completion to the settings file and sets the in-memory flag,
                        // then cleans up. The trigger is now 0, so the mission stays idle until
                        // triggered again.
                        scriptSettings.SetValue("FLEECA", "Kuruma", true);
                        scriptSettings.Save();
                        LosSantosHeists.FleecaKuruma = true;
                        CleanUp();
                        MissionProgress = MissionCase.NotOnFleecaKuruma;
                    }
                break;
                case MissionCase.PrepFailed:
                    // Stops any running voice lines before the failure screen.
                    if (Function.Call<bool>(Hash.IS_SCRIPTED_CONVERSATION_ONGOING)) {
                        Function.Call(Hash.STOP_SCRIPTED_CONVERSATION);
                    }
                    // Redrawn every tick with the reason text; the reset below waits until the
                    // scaleform stops showing.
                    TalmeraScaleforms.missionfailedscale("SETUP", 100, 10, 0, "The Kuruma was destroyed");
                    if (!TalmeraScaleforms.scaleformshowing) {
                        // Moves the player to a fixed point, facing heading 79, before CleanUp
                        // removes the mission's entities.
                        Game.Player.Character.Position = new Vector3(-1055.931f, -764.3635f, 19.24731f);
                        Game.Player.Character.Heading = 79.0f;
                        CleanUp();
                        // A failed setup restarts at FleecaKurumaStart, not NotOnFleecaKuruma, so
                        // the intro wall is skipped and the lot is rebuilt on the next tick; the
                        // trigger that CleanUp cleared is set again, so the apartment waits for
                        // the retry, which stays on mission.
                        TriggerFleecaKuruma = 1;
                        MissionProgress = MissionCase.FleecaKurumaStart;
                    }
                break;
            }
        }
    }
}
