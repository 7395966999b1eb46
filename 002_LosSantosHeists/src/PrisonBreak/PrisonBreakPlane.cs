/*
 * Runs one heist prep mission as a script whose tick handler advances the static step counter
 * MissionCase. It spawns a plane, crates, containers and guards at an airfield, shows a title
 * wall, and sends the player there. When the player arrives it arms the guards, then waits until
 * every guard is dead. The player then takes the plane to a hangar, where a closing cutscene
 * plays. Each tick runs only the branch for the current step, and most steps create a blip on one
 * tick and use it on later ticks. Spawned entities live in static fields so the static CleanUp can
 * delete them after the cutscene or when the script is aborted.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using GTA.Math;
using LanviTec.Heists;
using NAudio.Wave;
using System.Drawing;
using static LosSantosHeists.LosSantosHeists;
using LanviTec.Scaleforms;
using static LanviTec.Scaleforms.TalmeraScaleforms;

namespace LosSantosHeists.PrisonBreak
{
        /// <summary>
        /// Runs as a script, so its tick handler is called repeatedly while loaded. It does nothing
        /// while MissionCase is -1, so loading it alone never starts the mission.
        /// </summary>
        internal class PrisonBreakPlane : Script
    {
        /// <summary>
        /// Mission step driven by the tick handler. -1 is idle and nothing runs until another part
        /// of the program sets it to 0. The steps go 0 spawn, 1 title wall, 2 travel, 3 guards, 4
        /// delivery, 5 closing cutscene, after which the mission cleans up and goes back to -1.
        /// </summary>
        public static int MissionCase = -1;
        /// <summary>
        /// Sub-state of step 3. 0 means the guards are still passive and the player is told to
        /// steal the plane. 1 means the player has fired and the guards are fighting. -1 is set
        /// once every guard is dead, which makes the inner switch of step 3 match no case.
        /// </summary>
        public static int vagosAttack = 0;
        /// <summary>
        /// Created in step 2 at the airfield and deleted once the player comes within 100 units, or
        /// by CleanUp.
        /// </summary>
        public static Blip AirfieldBlip = null;
        /// <summary>
        /// Attached to the Velum in step 3 and kept through step 4, where its alpha is switched off
        /// while the player sits in the plane.
        /// </summary>
        public static Blip VelumBlip = null;
        /// <summary>
        /// Created in step 4 at the hangar and deleted when the player arrives there with the
        /// plane.
        /// </summary>
        public static Blip DeliverBlip = null;
        public static Ped VlPed = null;

        /// <summary>
        /// Built and started at the end of step 0 and read in step 1. Step 1 therefore needs step 0
        /// to have run on this same script instance first.
        /// </summary>
        public TalmeraScaleforms.MissionStartWall MissionStartScale;

        /// <summary>
        /// Crate props placed around the airfield in step 0; each is deleted and reset to null by
        /// CleanUp.
        /// </summary>
        public static Prop LargeWoodenBox_01 = null;
        public static Prop LargeWoodenBox_02 = null;
        public static Prop LargeWoodenBox_03 = null;
        public static Prop LargeWoodenBox_04 = null;
        public static Prop LargeWoodenBox_05 = null;
        public static Prop LargeWoodenBox_06 = null;
        public static Prop LargeWoodenBox_07 = null;
        public static Prop LargeWoodenBox_08 = null;
        public static Prop LargeWoodenBox_09 = null;
        public static Prop LargeWoodenBox_10 = null;
        public static Prop LargeWoodenBox_11 = null;
        public static Prop LargeWoodenBox_12 = null;
        public static Prop LargeWoodenBox_13 = null;
        public static Prop LargeWoodenBox_14 = null;
        public static Prop LargeWoodenBox_15 = null;
        public static Prop LargeWoodenBox_16 = null;
        public static Prop LargeWoodenBox_17 = null;
        public static Prop LargeWoodenBox_18 = null;
        public static Prop LargeWoodenBox_19 = null;

        public static Prop SmallWoodenBox_1 = null;
        public static Prop SmallWoodenBox_2 = null;
        public static Prop SmallWoodenBox_3 = null;
        public static Prop SmallWoodenBox_4 = null;
        public static Prop SmallWoodenBox_5 = null;

        /// <summary>
        /// The plane the player must steal; step 4 checks whether the player is inside it, and the
        /// closing cutscene registers it as the entity named "PLANE".
        /// </summary>
        public static Vehicle Velum = null;
        /// <summary>
        /// Containers and a wood pile also spawned in step 0 and removed by CleanUp the same way as
        /// the crates.
        /// </summary>
        public static Prop prop_rub_cont_01b_1 = null;
        public static Prop prop_rub_cont_01b_2 = null;
        public static Prop prop_rub_cont_01b_3 = null;
        public static Prop prop_rub_cont_01b_4 = null;
        public static Prop prop_rub_cont_01b_5 = null;
        public static Prop prop_container_ld2_1 = null;
        public static Prop prop_container_ld2_2 = null;
        public static Prop prop_container_ld2_3 = null;
        public static Prop prop_woodpile_01a = null;

        /// <summary>
        /// Subscribing both handlers here ties the mission loop to the script's lifetime: ticks
        /// drive the steps, and an abort removes whatever has been spawned so far.
        /// </summary>
        public PrisonBreakPlane()
        {
            Tick += PrisonBreakPlane_Tick;
            Aborted += PrisonBreakPlane_Aborted;
        }

        /// <summary>
        /// Any step can be interrupted by an abort, so CleanUp checks every field for null rather
        /// than assuming step 0 completed.
        /// </summary>
        void PrisonBreakPlane_Aborted(object sender, EventArgs e)
        {
            CleanUp();
        }

        /// <summary>
        /// Static so other parts of the program can call it, and it is also called from the abort
        /// handler and at the end of step 5. Each field is checked, deleted and set back to null,
        /// so a second call finds nothing to delete. A later run of step 0 then fills every field
        /// fresh.
        /// </summary>
        public static void CleanUp()
        {
            if (AirfieldBlip != null)
            {
                AirfieldBlip.Delete();
                AirfieldBlip = null;
            }
            if (VlPed != null)
            {
                VlPed.Delete();
                VlPed = null;
            }
            // With an empty list the loop is skipped entirely.
            if (pedlist.Count > 0)
            {

            // Iterates a copy made by ToList, so the loop walks a fixed snapshot rather than
            // pedlist itself.
            foreach (Ped ped in pedlist.ToList())
            {
                if (ped != null)
                {
                    ped.Delete();
                    // A guard only has a blip if it was alive when step 2 armed it and step 3 did
                    // not already remove it after its death, hence the null check.
                    if (ped.AttachedBlip != null)
                    {
                        ped.AttachedBlip.Delete();
                    }
                }
            }
            }
            // The remaining blocks repeat the same null check, delete and reset for every prop
            // field in turn, crates first, then containers and the wood pile.
            if (LargeWoodenBox_01 != null)
            {
                LargeWoodenBox_01.Delete();
                LargeWoodenBox_01 = null;
            }
            if (LargeWoodenBox_02 != null)
            {
                LargeWoodenBox_02.Delete();
                LargeWoodenBox_02 = null;
            }
            if (LargeWoodenBox_03 != null)
            {
                LargeWoodenBox_03.Delete();
                LargeWoodenBox_03 = null;
            }
            if (LargeWoodenBox_04 != null)
            {
                LargeWoodenBox_04.Delete();
                LargeWoodenBox_04 = null;
            }
            if (LargeWoodenBox_05 != null)
            {
                LargeWoodenBox_05.Delete();
                LargeWoodenBox_05 = null;
            }
            if (LargeWoodenBox_06 != null)
            {
                LargeWoodenBox_06.Delete();
                LargeWoodenBox_06 = null;
            }
            if (LargeWoodenBox_07 != null)
            {
                LargeWoodenBox_07.Delete();
                LargeWoodenBox_07 = null;
            }
            if (LargeWoodenBox_08 != null)
            {
                LargeWoodenBox_08.Delete();
                LargeWoodenBox_08 = null;
            }
            if (LargeWoodenBox_09 != null)
            {
                LargeWoodenBox_09.Delete();
                LargeWoodenBox_09 = null;
            }
            if (LargeWoodenBox_10 != null)
            {
                LargeWoodenBox_10.Delete();
                LargeWoodenBox_10 = null;
            }
            if (LargeWoodenBox_11 != null)
            {
                LargeWoodenBox_11.Delete();
                LargeWoodenBox_11 = null;
            }
            if (LargeWoodenBox_12 != null)
            {
                LargeWoodenBox_12.Delete();
                LargeWoodenBox_12 = null;
            }
            if (LargeWoodenBox_13 != null)
            {
                LargeWoodenBox_13.Delete();
                LargeWoodenBox_13 = null;
            }
            if (LargeWoodenBox_14 != null)
            {
                LargeWoodenBox_14.Delete();
                LargeWoodenBox_14 = null;
            }
            if (LargeWoodenBox_15 != null)
            {
                LargeWoodenBox_15.Delete();
                LargeWoodenBox_15 = null;
            }
            if (LargeWoodenBox_16 != null)
            {
                LargeWoodenBox_16.Delete();
                LargeWoodenBox_16 = null;
            }
            if (LargeWoodenBox_17 != null)
            {
                LargeWoodenBox_17.Delete();
                LargeWoodenBox_17 = null;
            }
            if (LargeWoodenBox_18 != null)
            {
                LargeWoodenBox_18.Delete();
                LargeWoodenBox_18 = null;
            }
            if (LargeWoodenBox_19 != null)
            {
                LargeWoodenBox_19.Delete();
                LargeWoodenBox_19 = null;
            }
            if (SmallWoodenBox_1 != null)
            {
                SmallWoodenBox_1.Delete();
                SmallWoodenBox_1 = null;
            }
            if (SmallWoodenBox_2 != null)
            {
                SmallWoodenBox_2.Delete();
                SmallWoodenBox_2 = null;
            }
            if (SmallWoodenBox_3 != null)
            {
                SmallWoodenBox_3.Delete();
                SmallWoodenBox_3 = null;
            }
            if (SmallWoodenBox_4 != null)
            {
                SmallWoodenBox_4.Delete();
                SmallWoodenBox_4 = null;
            }
            if (SmallWoodenBox_5 != null)
            {
                SmallWoodenBox_5.Delete();
                SmallWoodenBox_5 = null;
            }
            if (prop_rub_cont_01b_1 != null)
            {
                prop_rub_cont_01b_1.Delete();
                prop_rub_cont_01b_1 = null;
            }
            if (prop_rub_cont_01b_2 != null)
            {
                prop_rub_cont_01b_2.Delete();
                prop_rub_cont_01b_2 = null;
            }
            if (prop_rub_cont_01b_3 != null)
            {
                prop_rub_cont_01b_3.Delete();
                prop_rub_cont_01b_3 = null;
            }
            if (prop_rub_cont_01b_4 != null)
            {
                prop_rub_cont_01b_4.Delete();
                prop_rub_cont_01b_4 = null;
            }
            if (prop_rub_cont_01b_5 != null)
            {
                prop_rub_cont_01b_5.Delete();
                prop_rub_cont_01b_5 = null;
            }
            if (prop_container_ld2_1 != null)
            {
                prop_container_ld2_1.Delete();
                prop_container_ld2_1 = null;
            }
            if (prop_container_ld2_2 != null)
            {
                prop_container_ld2_2.Delete();
                prop_container_ld2_2 = null;
            }
            if (prop_container_ld2_3 != null)
            {
                prop_container_ld2_3.Delete();
                prop_container_ld2_3 = null;
            }
            if (prop_woodpile_01a != null)
            {
                prop_woodpile_01a.Delete();
                prop_woodpile_01a = null;
            }
        }

        void PrisonBreakPlane_Tick(object sender, EventArgs e)
        {
            // Only the branch for the current step runs on a tick; -1 and any other value without
            // a case fall through and the tick does nothing.
            switch (MissionCase)
            {
                // Runs once per mission start because it ends by moving to step 1. It spawns
                // everything in a single tick.
                case 0:
                    Velum = World.CreateVehicle(RequestModel(VehicleHash.Velum), new Vector3(2132.27f, 4785.604f, 39.97f));
                    
                    // CreateProp takes a position, a rotation in degrees and two flags, both false
                    // here. Most rotations set only the third component, a heading; boxes 17 and
                    // 19 also tilt slightly.
                    LargeWoodenBox_01 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2099.71f, 4806.143f, 40.147f), new Vector3(0.0f, 0.0f, 39.198f), false, false);
                    LargeWoodenBox_02 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2124.871f, 4819.532f, 40.311f), new Vector3(0.0f, 0.0f, 297.996f), false, false);
                    LargeWoodenBox_03 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2048.201f, 4781.969f, 40.166f), new Vector3(0.0f, 0.0f, 25.598f), false, false);
                    LargeWoodenBox_04 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2093.0f, 4803.511f, 40.178f), new Vector3(0.0f, 0.0f, 359.597f), false, false);
                    LargeWoodenBox_05 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2118.083f, 4817.218f, 40.324f), new Vector3(0.0f, 0.0f, 359.597f), false, false);
                    LargeWoodenBox_06 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2131.94f, 4823.569f, 40.374f), new Vector3(0.0f, 0.0f, 187.998f), false, false);
                    LargeWoodenBox_07 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2132.671f, 4820.813f, 40.235f), new Vector3(0.0f, 0.0f, 73.999f), false, false);
                    LargeWoodenBox_08 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2057.645f, 4787.461f, 40.186f), new Vector3(0.0f, 0.0f, 284.399f), false, false);
                    LargeWoodenBox_09 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2143.761f, 4797.542f, 40.056f), new Vector3(0.0f, 0.0f, 146.799f), false, false);
                    LargeWoodenBox_10 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2062.818f, 4759.007f, 40.036f), new Vector3(0.0f, 0.0f, 326.0f), false, false);
                    LargeWoodenBox_11 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2114.434f, 4767.891f, 40.203f), new Vector3(0.0f, 0.0f, 11.6f), false, false);
                    LargeWoodenBox_12 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2128.414f, 4822.062f, 40.352f), new Vector3(0.0f, 0.0f, 41.6f), false, false);
                    LargeWoodenBox_13 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2151.89f, 4800.528f, 40.075f), new Vector3(0.0f, 0.0f, 13.6f), false, false);
                    LargeWoodenBox_14 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2100.897f, 4777.176f, 40.024f), new Vector3(0.0f, 0.0f, 50.0f), false, false);
                    LargeWoodenBox_15 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2122.325f, 4817.767f, 40.276f), new Vector3(0.0f, 0.0f, 317.996f), false, false);
                    LargeWoodenBox_16 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2153.541f, 4785.804f, 39.922f), new Vector3(0.0f, 0.0f, 121.601f), false, false);
                    LargeWoodenBox_17 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2152.37f, 4789.769f, 39.931f), new Vector3(358.003f, 5.386f, 191.695f), false, false);
                    LargeWoodenBox_18 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2102.611f, 4807.175f, 40.159f), new Vector3(0.0f, 0.0f, 98.4f), false, false);
                    LargeWoodenBox_19 = World.CreateProp(RequestModel("prop_box_wood04a"), new Vector3(2150.729f, 4769.792f, 40.625f), new Vector3(1.163f, 5.532f, 105.145f), false, false);
                    
                    // Small crates use a different model from the large ones but are placed the
                    // same way.
                    SmallWoodenBox_1 = World.CreateProp(RequestModel("prop_box_wood01a"), new Vector3(2129.6f, 4819.564f, 40.238f), new Vector3(0.0f, 0.0f, 201.999f), false, false);
                    SmallWoodenBox_2 = World.CreateProp(RequestModel("prop_box_wood01a"), new Vector3(2137.758f, 4796.585f, 40.132f), new Vector3(0.0f, 0.0f, 196.799f), false, false);
                    SmallWoodenBox_3 = World.CreateProp(RequestModel("prop_box_wood01a"), new Vector3(2110.043f, 4784.587f, 40.28f), new Vector3(0.0f, 0.0f, 223.599f), false, false);
                    SmallWoodenBox_4 = World.CreateProp(RequestModel("prop_box_wood01a"), new Vector3(2095.785f, 4803.929f, 40.151f), new Vector3(0.0f, 0.0f, 2.4f), false, false);
                    SmallWoodenBox_5 = World.CreateProp(RequestModel("prop_box_wood01a"), new Vector3(2097.63f, 4804.753f, 40.142f), new Vector3(0.0f, 0.0f, 25.6f), false, false);

                    prop_rub_cont_01b_1 = World.CreateProp(RequestModel("prop_rub_cont_01b"), new Vector3(2064.248f, 4754.75f, 40.321f), new Vector3(359.376f, 354.831f, 305.572f), false, false);
                    prop_rub_cont_01b_2 = World.CreateProp(RequestModel("prop_rub_cont_01b"), new Vector3(2120.995f, 4827.243f, 40.355f), new Vector3(0.0f, 0.0f, 302.8f), false, false);
                    prop_rub_cont_01b_3 = World.CreateProp(RequestModel("prop_rub_cont_01b"), new Vector3(1950.91f, 4698.843f, 40.604f), new Vector3(0.0f, 0.0f, 50.0f), false, false);
                    prop_rub_cont_01b_4 = World.CreateProp(RequestModel("prop_rub_cont_01b"), new Vector3(11966.597f, 4694.368f, 40.606f), new Vector3(0.0f, 0.0f, 89.6f), false, false);
                    prop_rub_cont_01b_5 = World.CreateProp(RequestModel("prop_rub_cont_01b"), new Vector3(2055.127f, 4843.289f, 40.854f), new Vector3(0.0f, 0.0f, 157.6f), false, false);
                    
                    prop_container_ld2_1 = World.CreateProp(RequestModel("prop_container_ld2"), new Vector3(2104.398f, 4811.721f, 40.388f), new Vector3(359.344f, 5.558f, 290.828f), false, false);
                    prop_container_ld2_2 = World.CreateProp(RequestModel("prop_container_ld2"), new Vector3(2038.835f, 4780.486f, 40.348f), new Vector3(0.0f, 0.0f, 279.596f), false, false);
                    prop_container_ld2_3 = World.CreateProp(RequestModel("prop_container_ld2"), new Vector3(2027.231f, 4772.899f, 40.189f), new Vector3(0.0f, 0.0f, 281.196f), false, false);
                    
                    prop_woodpile_01a = World.CreateProp(RequestModel("prop_woodpile_01a"), new Vector3(2057.243f, 4756.059f, 39.761f), new Vector3(0.0f, 0.0f, 272.0f), false, false);
                    
                    // The list is emptied before the guards are created, so that step 3 can look
                    // up the guards by index from 0. Its all-dead check reads indices 0 through
                    // 10, which matches the eleven pedcreate calls that follow.
                    pedlist.Clear();
                    // The calls alternate between two model hashes, and each passes 0 as its
                    // second argument. Guards stay unarmed and passive until step 2 configures
                    // them.
                    pedcreate(new Vector3(2100.477f, 4779.967f, 40.271f), 0, (PedHash)1520708641);
                    pedcreate(new Vector3(2098.642f, 4779.974f, 40.183f), 0, (PedHash)3299219389);
                    pedcreate(new Vector3(2146.625f, 4798.85f, 40.054f), 0, (PedHash)1520708641);
                    pedcreate(new Vector3(2096.718f, 4802.809f, 40.13f), 0, (PedHash)3299219389);
                    pedcreate(new Vector3(2145.361f, 4798.682f, 40.075f), 0, (PedHash)1520708641);
                    pedcreate(new Vector3(2060.166f, 4788.735f, 40.183f), 0, (PedHash)3299219389);
                    pedcreate(new Vector3(2172.966f, 4787.866f, 40.17f), 0, (PedHash)1520708641);
                    pedcreate(new Vector3(2171.879f, 4787.776f, 40.187f), 0, (PedHash)3299219389);
                    pedcreate(new Vector3(2096.356f, 4807.572f, 40.35f), 0, (PedHash)1520708641);
                    pedcreate(new Vector3(2052.19f, 4762.125f, 40.207f), 0, (PedHash)3299219389);
                    pedcreate(new Vector3(2098.919f, 4754.003f, 40.188f), 0, (PedHash)1520708641);
                    // Pauses this script for half a second after spawning before the title wall is
                    // built.
                    Script.Wait(500);
                    MissionStartScale = new TalmeraScaleforms.MissionStartWall();
                    // The wall is started here and drawn by the Wallcreator calls in step 1 on
                    // following ticks.
                    MissionStartScale.Start();
                    MissionCase = 1;
                    break;
                case 1:
                    // Called every tick while in step 1, with the mission title and two style
                    // names, until the wall reports it is no longer active.
                    MissionStartScale.Wallcreator("Prison Break - Plane", "CELEB_HEIST", "HUD_COLOUR_HSHARD");
                    // Once the wall has finished, two native calls with string arguments are made
                    // and the mission moves on to the travel step.
                    if(MissionStartScale.WALL_ACTIVE == false)
                    {
                        Function.Call((Hash)0x706D57B0F50DA710, "MP_MC_START_HEIST_PREP_NEW");
                        Function.Call((Hash)0x706D57B0F50DA710, "MP_MC_SUSPENSE_HPREP");
                        MissionCase = 2;
                    }
                    break;
                case 2:
                    // The first tick of step 2 only creates the blip; styling, the subtitle and
                    // the distance check start on the next tick.
                    if (AirfieldBlip == null)
                    {
                        AirfieldBlip = World.CreateBlip(new GTA.Math.Vector3(2124.629f, 4793.488f, 40.16104f));
                    }
                    else
                    {
                        AirfieldBlip.Sprite = BlipSprite.Standard;
                        AirfieldBlip.Color = (BlipColor)66;
                        // Reissued every tick with a 2500 ms duration, so the text stays on screen
                        // while the player travels.
                        GTA.UI.Screen.ShowSubtitle($"Go to ~y~McKenzie Airfield.", 2500);
                        // Distance is measured from the player to the blip. For example, at 150
                        // units the step keeps waiting, while at 99 the guards are armed and the
                        // step advances.
                        if (Game.Player.Character.Position.DistanceTo(AirfieldBlip.Position) < 100)
                        {
                            if (AirfieldBlip != null)
                            {
                                AirfieldBlip.Delete();
                                AirfieldBlip = null;

                                // Only living guards are configured. Each joins the "GOON"
                                // relationship group, and that group and the player's group are
                                // set to dislike each other in both directions.
                                foreach (Ped ped in pedlist.ToList())
                                {
                                    if (ped != null)
                                    {
                                        if (ped.IsAlive)
                                        {
                                            ped.RelationshipGroup = "GOON";
                                            ped.RelationshipGroup.SetRelationshipBetweenGroups(Game.Player.Character.RelationshipGroup, Relationship.Dislike);
                                            Game.Player.Character.RelationshipGroup.SetRelationshipBetweenGroups(ped.RelationshipGroup, Relationship.Dislike);
                                            // Blocking permanent events plus a low accuracy and a
                                            // small seeing range, with hearing and peripheral
                                            // range set to 0, narrows how the guards react to the
                                            // player before shooting starts.
                                            ped.BlockPermanentEvents = true;
                                            ped.Accuracy = 3;
                                            ped.SeeingRange = 5.5f;
                                            ped.HearingRange = 0.0f;
                                            ped.VisualFieldPeripheralRange = 0.0f;
                                            Function.Call((GTA.Native.Hash)0x3B6405E8AB34A907, ped, 50.5f);
                                            Function.Call((GTA.Native.Hash)0x2DB492222FB21E26, ped, -90f);
                                            Function.Call((GTA.Native.Hash)0x70793BDCA1E854D4, ped, 90f);
                                            // Each armed guard gets a small red enemy blip that
                                            // shows only at short range. CleanUp and step 3 later
                                            // delete these blips.
                                            ped.AddBlip();
                                            ped.AttachedBlip.Sprite = BlipSprite.Enemy;
                                            ped.AttachedBlip.Scale = 0.7f;
                                            ped.AttachedBlip.Color = BlipColor.Red;
                                            ped.AttachedBlip.IsShortRange = true;
                                            // Gives 2000 rounds of the advanced rifle and equips
                                            // it, then raises health to 250 and adds 100 armor.
                                            ped.Weapons.Give(WeaponHash.AdvancedRifle, 2000, true, true);
                                            ped.Weapons.Select(WeaponHash.AdvancedRifle);
                                            ped.Health = 250;
                                            ped.Armor = 100;
                                        }
                                    }
                                }
                                // The guards are configured in the same tick that the airfield
                                // blip is removed, so step 3 always starts with armed guards.
                                MissionCase = 3;
                            }
                        }
                    }
                    break;
                case 3:
                    // Both operands are evaluated with the non-short-circuit &. On the first tick
                    // the plane's blip is created, and the rest of the step begins on the next
                    // tick.
                    if (VelumBlip == null & Velum != null)
                    {
                        VelumBlip = Velum.AddBlip();
                    }
                    else
                    {
                        VelumBlip.Sprite = BlipSprite.Standard;
                        VelumBlip.Color = (BlipColor)54;
                        VelumBlip.Name = "Velum";
                        // Step 3 ends only when all eleven guards are dead; taking the plane
                        // earlier does not advance the mission. With a list of fewer than eleven
                        // entries this indexing throws.
                        if (!pedlist[0].IsAlive && !pedlist[1].IsAlive && !pedlist[2].IsAlive && !pedlist[3].IsAlive && !pedlist[4].IsAlive && !pedlist[5].IsAlive && !pedlist[6].IsAlive && !pedlist[7].IsAlive && !pedlist[8].IsAlive && !pedlist[9].IsAlive && !pedlist[10].IsAlive)
                        {
                            // Setting -1 stops the inner switch below from showing a subtitle or
                            // touching blips on this last tick of step 3.
                            vagosAttack = -1;
                            MissionCase = 4;
                        }
                        switch (vagosAttack)
                        {
                            // The guards stay passive until the player fires a shot. At that
                            // moment every living guard is ordered to fight the player, and after
                            // a half-second wait a native call with a string argument is made.
                            case 0:
                                GTA.UI.Screen.ShowSubtitle($"Steal the ~d~Velum.", 2500);
                                if (Game.Player.Character.IsShooting)
                                {
                                    foreach (Ped ped in pedlist.ToList())
                                    {
                                        if (ped != null)
                                        {
                                            if (ped.IsAlive)
                                            {
                                                ped.Task.FightAgainst(Game.Player.Character);
                                            }
                                        }
                                    }
                                    Script.Wait(500);
                                    Function.Call((Hash)0x706D57B0F50DA710, "MP_MC_ACTION_HPREP");
                                    // Moving to 1 makes this trigger fire only once; later shots
                                    // do not reissue the fight orders.
                                    vagosAttack = 1;
                                }
                                break;
                            // Every tick, dead guards lose their blips, so the map shows only the
                            // guards still to be killed.
                            case 1:
                                GTA.UI.Screen.ShowSubtitle($"Clear the airfield of ~r~Vagos.", 2500);
                                foreach (Ped ped in pedlist)
                                {
                                    if (ped != null)
                                    {
                                        if (!ped.IsAlive & ped.AttachedBlip != null)
                                        {
                                            ped.AttachedBlip.Delete();
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case 4:
                    // The delivery blip is created on the first tick of step 4, and the alpha
                    // switching begins on the next.
                    if (DeliverBlip == null)
                    {
                        DeliverBlip = World.CreateBlip(new Vector3(962.3935f, -3002.716f, 12.965f));
                    }
                    else
                    {
                        DeliverBlip.Sprite = BlipSprite.Standard;
                        DeliverBlip.Color = (BlipColor)66;
                        if (VelumBlip != null & DeliverBlip != null)
                        {
                            // Alpha toggles which blip is visible. Outside the plane, only the
                            // plane's blip shows and the player is told to steal it. Inside, only
                            // the hangar blip shows.
                            if (!Game.Player.Character.IsInVehicle(Velum))
                            {
                                VelumBlip.Alpha = 255;
                                DeliverBlip.Alpha = 0;
                                GTA.UI.Screen.ShowSubtitle($"Steal the ~d~Velum.", 2500);
                            }
                            else
                            {
                                VelumBlip.Alpha = 0;
                                DeliverBlip.Alpha = 255;
                                GTA.UI.Screen.ShowSubtitle($"Deliver the ~b~Velum ~w~to the ~y~hangar.", 2500);
                                // Within 500 units a yellow cylinder marker is drawn at the hangar
                                // each tick, but delivery only triggers at under 100 units. For
                                // example, at 300 units the player sees the marker but nothing
                                // happens yet.
                                if (Game.Player.Character.Position.DistanceTo(DeliverBlip.Position) < 500)
                                {
                                    World.DrawMarker(MarkerType.VerticalCylinder, DeliverBlip.Position, Vector3.Zero, Vector3.Zero, new Vector3(0.5f, 0.5f, 0.7f), Color.FromArgb(189, 156, 9));
                                }
                                // Distance is taken from the player, who must be in the plane for
                                // this branch to run at all.
                                if (Game.Player.Character.Position.DistanceTo(DeliverBlip.Position) < 100)
                                {
                                    // The blip is deleted first, and the cutscene below uses the
                                    // same hangar coordinates written out directly rather than
                                    // reading them from the blip.
                                    if (DeliverBlip != null)
                                    {
                                        DeliverBlip.Delete();
                                        DeliverBlip = null;
                                    }
                                    Score.STOP_GTAO_SCORE();
                                    // Stops the plane with a 2 unit stopping distance and a
                                    // duration of -1 before the screen changes.
                                    Velum.BringToHalt(2f, -1, false);
                                    // These two waits block this script for five seconds in total,
                                    // with the HUD and radar hidden after the first second.
                                    Script.Wait(1000);
                                    TalmeraScaleforms.HudandRadar(false, false);
                                    Script.Wait(4000);
                                    // The cutscene is loaded by name, the plane is registered
                                    // under "PLANE" so the scene uses the player's actual vehicle,
                                    // and it is started at the hangar position.
                                    Cutscenes.LoadCutscene("mph_pri_pla_ext");
                                    Cutscenes.REGISTER_ENTITY_FOR_CUTSCENE(Velum, "PLANE");
                                    Cutscenes.StartCutsceneCoord(962.3935f, -3002.716f, 12.965f);
                                    // Step 5 only polls for the cutscene's end, so no further
                                    // mission logic runs while it plays.
                                    MissionCase = 5;
                                }
                            }
                        }
                    }
                    break;
                case 5:
                    // Once the closing cutscene has finished, the HUD and radar come back and the
                    // mission goes idle.
                    if (Function.Call<bool>(Hash.HAS_CUTSCENE_FINISHED))
                    {
                        TalmeraScaleforms.HudandRadar(true, true);
                        // Deletes the props, the guards and their blips before the mission goes
                        // idle.
                        CleanUp();
                        MissionCase = -1;
                    }
                    break;
            }
        }
    }
}
