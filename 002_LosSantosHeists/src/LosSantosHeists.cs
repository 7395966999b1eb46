/*
 * Runs as a game script that hooks every tick. It drives a three-step entry flow: a marker near a
 * fixed point, then a player switch behind a loading prompt, then freemode with the saved profile
 * loaded. It also draws a rank bar from static XP counters. Static helpers wrap engine natives for
 * models, texture and particle dictionaries, player switches, HUD text and scaleform argument
 * pushing, and several of them block with Wait or Yield until the engine reports a resource ready.
 * The constructor must run first, because it loads scriptSettings, which ADD_RP, EyeINI and the
 * switching step all read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using LanviTec.Heists;
using LanviTec.Scaleforms;
using static System.Windows.Forms.Keys;
using System.Runtime.Remoting.Messaging;
using static LosSantosHeists.LosSantosHeists;
using System.Runtime.CompilerServices;

namespace LosSantosHeists
{
    /// <summary>
    /// A GTA.Script subclass, so the host creates one instance and raises its Tick and Aborted
    /// events. Nearly all state is static and is shared by every caller of the helpers below.
    /// </summary>
    public class LosSantosHeists : GTA.Script
    {
		/// <summary>
		/// Loaded from the HEIST section of the settings file when the switch into freemode
		/// completes.
		/// </summary>
		public static bool PLAYER_OWNS_ECLIPSE = false;
		/// <summary>
		/// D0 to D11 hold the first value read per clothing slot 0 to 11, and D12 to D14 hold the
		/// first value for prop slots 0 to 2. All fifteen are filled only by saveOutfitClipboard.
		/// </summary>
		public static int D0;
        public static int D1;
        public static int D2;
        public static int D3;
        public static int D4;
        public static int D5;
        public static int D6;
        public static int D7;
        public static int D8;
        public static int D9;
        public static int D10;
        public static int D11;
        public static int D12;
        public static int D13;
        public static int D14;
        /// <summary>
        /// T0 to T14 pair with D0 to D14 and hold the second value per slot. saveOutfitClipboard
        /// writes each pair as the last two numbers of one generated call.
        /// </summary>
        public static int T0;
        public static int T1;
        public static int T2;
        public static int T3;
        public static int T4;
        public static int T5;
        public static int T6;
        public static int T7;
        public static int T8;
        public static int T9;
        public static int T10;
        public static int T11;
        public static int T12;
        public static int T13;
        public static int T14;
        public static Color color;
        public static Scaleform MP_MISSION_NAME_FREEMODE;
        private Blip FreemodeBlip;
        public static bool FreemodeStartup = false;
        public static string email;
        public static string pass;
        /// <summary>
        /// Absolute deadline in game milliseconds, written by CREATE_TIMER.
        /// </summary>
        public static int Timer = 0;
        /// <summary>
        /// Assigned in the constructor. Anything that reads or saves profile values before
        /// construction would dereference null.
        /// </summary>
        public static ScriptSettings scriptSettings;
        /// <summary>
        /// Created when the player enters freemode and set back to null once the switch-in
        /// finishes. It is only touched inside those two mission states.
        /// </summary>
        LanviTec.Scaleforms.TalmeraScaleforms.NewsFeed NewsFeed;
        /// <summary>
        /// Static and private, so it starts at Freemode (0). onTick moves it forward one state at a
        /// time: Freemode, then Switching, then LSHeists.
        /// </summary>
        private static MissionCase MissionProgress;

        public static bool ON_MISSION { get; set; } = false;

        /// <summary>
        /// One entry per clothing slot 0 to 11, formatted "slot_first_second". SetPedOutfit fills
        /// it from a ped and GetPedOutfit parses it back onto a ped, so every entry must keep
        /// exactly three underscore-separated integers.
        /// </summary>
        public static List<string> Ped1Comp = new List<string>
        {
            "0_0_0",
            "1_0_0",
            "2_0_0",
            "3_0_0",
            "4_0_0",
            "5_0_0",
            "6_0_0",
            "7_0_0",
            "8_0_0",
            "9_0_0",
            "10_0_0",
            "11_0_0"
        };

        public static bool DRAW_MP_BIG_MESSAGE_FREEMODE = false;
        public static int RankUpTimerScale = 0;
        /// <summary>
        /// Scaleform handle returned by Request_MP_BIG_MESSAGE_FREEMODE. It stays 0 until that
        /// method runs.
        /// </summary>
        public int MP_BIG_MESSAGE_FREEMODE;
        /// <summary>
        /// Deadline for the Switching state, set to GameTime + 8000 when the player presses the
        /// context key.
        /// </summary>
        public static int func_timer = 0;
        public static Vehicle Mule;
        public static int sceneanim;

        /// <summary>
        /// Each LoadTXD call waits a fixed 1000 ms, so these ten dictionaries block the calling
        /// script for at least ten seconds. onTick calls this during the switch-in step.
        /// </summary>
        public static void LoadLSHeistsTxds()
        {
            LoadTXD("mpheist_agency");
            LoadTXD("mpheist_scopeout");
            LoadTXD("mpheist_kuruma");
            LoadTXD("mpheist_bahama_aircraft");
            LoadTXD("mpheist_bahama_postop");
            LoadTXD("mpheist_bahama_bugstars");
            LoadTXD("mpheist_bahama_weapons");
            LoadTXD("lsheists_gen9remake");
            LoadTXD("char_yangy");
            LoadTXD("char_tgg");
        }

        public static void CLEAR_TIMECYCLE_MODIFIER()
        {
            Function.Call((Hash)1083088722320385809L);
        }

        /// <summary>
        /// Sends a request each pass and yields until the check reports the dictionary loaded.
        /// There is no timeout, so a name that never loads keeps the caller spinning. Returns the
        /// same name for inline use.
        /// </summary>
        public static string LoadDict(string dict)
        {
            while (!Function.Call<bool>((Hash)0xD031A9162D01088C, dict))
            {
                Function.Call((Hash)0xD3BD40951412FEF6, dict);
                Script.Yield();
            }
            return dict;
        }

        /// <summary>
        /// Sends the request twice, then waits a full second whether or not the dictionary is
        /// ready. The check afterwards only decides whether to show a red error notification; the
        /// name is returned in both cases.
        /// </summary>
        public static string LoadTXD(string txd)
        {
            Function.Call((Hash)0xDFA2EF8E04127DD1, txd);
            Function.Call((Hash)0xDFA2EF8E04127DD1, txd);
            Script.Wait(1000);

            if (!Function.Call<bool>((Hash)0x0145F696AAAAD2E4, txd)) 
            {
                GTA.UI.Notification.Show("<C>~r~ERROR</C> ~w~Could not load the following texture: " + txd + ". Please try again or reinstall the mod.", false);
            }
            return txd;
        }

        /// <summary>
        /// Stores the absolute deadline but returns the relative duration. Example: GameTime 5000
        /// and time 3000 set Timer to 8000 and return 3000.
        /// </summary>
        public static int CREATE_TIMER(int time)
        {
            Timer = (int)(Game.GameTime + time);
            return time;
        }

        /// <summary>
        /// First loops, requesting and waiting one frame, until the load check passes. It then
        /// requests once more, and if the check still passes it requests a third time and calls a
        /// further native twice with the same name.
        /// </summary>
        public static void requestparticle(string particledict)
        {
            while (!Function.Call<bool>((Hash)0x8702416E512EC454, particledict))
            {
                Function.Call((Hash)0xB80D8756B4668AB6, particledict);
                Script.Wait(0);
            }
            Function.Call((Hash)0xB80D8756B4668AB6, particledict);
            if (Function.Call<bool>((Hash)0x8702416E512EC454, particledict))
            {
                Function.Call((Hash)0xB80D8756B4668AB6, particledict);
                Function.Call((Hash)0x6C38AF3693A69A91, particledict);
                Function.Call((Hash)0x6C38AF3693A69A91, particledict);
            }
        }

        /// <summary>
        /// Sends the request only when the dictionary is not already loaded, and returns without
        /// waiting for it.
        /// </summary>
        public static void RequestTexture(string dict)
        {
            if (!Function.Call<bool>((Hash)0x0145F696AAAAD2E4, dict))
            {
                Function.Call((Hash)0xDFA2EF8E04127DD1, dict);
            }
        }

        /// <summary>
        /// Null blips are not recorded. The blip is returned unchanged so a call can wrap a
        /// creation expression.
        /// </summary>
        public static Blip AddBlipList(Blip blip)
        {
            if (blip != null)
            {
                MissionBlips.Add(blip);
            }
            return blip;
        }

        /// <summary>
        /// All five RequestModel overloads share one pattern. Request with a 250 ms budget; if the
        /// model exists and is valid, wait in 50 ms steps with no upper bound until it loads.
        /// Otherwise release it and return the unloaded model anyway, so callers must check it
        /// before spawning.
        /// </summary>
        public static Model RequestModel(VehicleHash Name)
        {
            Model model = new Model(Name);
            model.Request(250);

            if (model.IsInCdImage && model.IsValid)
            {
                while (!model.IsLoaded)
                    Script.Wait(50);
                return model;
            }
            else
            {
                model.MarkAsNoLongerNeeded();
                return model;
            }
        }

        public static Model RequestModel(PedHash Name)
        {
            Model model = new Model(Name);
            model.Request(250);

            if (model.IsInCdImage && model.IsValid)
            {
                while (!model.IsLoaded)
                    Script.Wait(50);
                return model;
            }
            else
            {
                model.MarkAsNoLongerNeeded();
                return model;
            }
        }

        public static Model RequestModel(int Name)
        {
            Model model = new Model(Name);
            model.Request(250);

            if (model.IsInCdImage && model.IsValid)
            {
                while (!model.IsLoaded)
                    Script.Wait(50);
                return model;
            }
            else
            {
                model.MarkAsNoLongerNeeded();
                return model;
            }
        }

        public static Model RequestModel(string Name)
        {
            Model model = new Model(Name);
            model.Request(250);

            if (model.IsInCdImage && model.IsValid)
            {
                while (!model.IsLoaded)
                    Script.Wait(50);
                return model;
            }
            else
            {
                model.MarkAsNoLongerNeeded();
                return model;
            }
        }

        /// <summary>
        /// Same load-and-wait body as RequestModel(int), kept under a separate name.
        /// </summary>
        public static Model RequestModelPed(int Name)
        {
            Model model = new Model(Name);
            model.Request(250);

            if (model.IsInCdImage && model.IsValid)
            {
                while (!model.IsLoaded)
                    Script.Wait(50);
                return model;
            }
            else
            {
                model.MarkAsNoLongerNeeded();
                return model;
            }
        }

        /// <summary>
        /// Forwards every argument in order, except that a fixed 2 is inserted between facecamera
        /// and rotate. The texture names default to null and drawonents to false.
        /// </summary>
        public static void DrawArrow(int markertype, float x, float y, float z, float x2, float y2, float z2, float rotx, float roty, float rotz, float scalex, float scaley, float scalez, int r, int g, int b, int alpha, bool bobupanddown, bool facecamera, bool rotate, string texturedict = null, string texturename = null, bool drawonents = false)
        {
            Function.Call((Hash)0x28477EC23D892089, markertype, x, y, z, x2, y2, z2, rotx, roty, rotz, scalex, scaley, scalez, r, g, b, alpha, bobupanddown, facecamera, 2, rotate, texturedict, texturename, drawonents);
        }

        /// <summary>
        /// Applies see, hear, max, min and range to the ped through five natives in that order,
        /// then sets the blip cone with the given colour, as SetBlipCone does.
        /// </summary>
        public static void AddPedCone(GTA.Ped ped, Blip blip, float see, float hear, float max, float min, float range, int color)
        {
            Function.Call((Hash)0xF29CF591C4BF6CEE, ped, see);
            Function.Call((Hash)0x33A8F7F7D5F7F33C, ped, hear);
            Function.Call((Hash)0x70793BDCA1E854D4, ped, max);
            Function.Call((Hash)0x2DB492222FB21E26, ped, min);
            Function.Call((Hash)0x9C74B0BC831B753A, ped, range);
            Function.Call((Hash)0x13127EC3665E8EE1, blip, true, color);
        }

        /// <summary>
        /// Requests the model once on its own and again inside the CreatePed call. Only a non-null
        /// ped gets the group setup and is added to pedlist.
        /// </summary>
        public static void pedcreate(Vector3 pos, float rotation, PedHash pedhash)
        {
            RequestModel(pedhash);
            GTA.Ped ped = World.CreatePed(RequestModel(pedhash), new Vector3(pos.X, pos.Y, pos.Z), rotation);
            if (ped != null)
            {
                ped.RelationshipGroup = Game.GenerateHash("TEAM");
                // The player is moved into the same "TEAM" group as the new ped, and both
                // directions are set to Companion. Each call reassigns the player's relationship
                // group.
                Game.Player.Character.RelationshipGroup = Game.GenerateHash("TEAM");
                ped.RelationshipGroup.SetRelationshipBetweenGroups(Game.Player.Character.RelationshipGroup, Relationship.Companion, false);
                Game.Player.Character.RelationshipGroup.SetRelationshipBetweenGroups(ped.RelationshipGroup, Relationship.Companion, false);
                ped.CanBeShotInVehicle = false;
                ped.CanBeDraggedOutOfVehicle = false;
                ped.CanBeTargetted = false;
                pedlist.Add(ped);
            }
        }

        /// <summary>
        /// Registers the tick and abort handlers, makes one argument-less native call, and loads
        /// the settings from scripts\LosSantosHeists.ini relative to the game folder.
        /// </summary>
        public LosSantosHeists()
        {
            Tick += onTick;
            Aborted += OnShutdown;
            Function.Call((Hash)0x0888C3502DBBEEF5);
            scriptSettings = ScriptSettings.Load("scripts\\LosSantosHeists.ini");
        }

        /// <summary>
        /// Called every tick to copy the static XP into the scaleform library's own static.
        /// </summary>
        public void EyeRP()
        {
            LanviTec.Scaleforms.TalmeraScaleforms.CurrentXP = CurrentXP;
        }

        /// <summary>
        /// Called every tick, like EyeRP, to mirror the level.
        /// </summary>
        public void EyeRank()
        {
            LanviTec.Scaleforms.TalmeraScaleforms.PlayerLevel = PlayerLevel;
        }

        /// <summary>
        /// Compares each stored profile value with the live one and, when any differs, writes the
        /// live one and saves the settings object. That can mean up to three saves per call.
        /// </summary>
        public void EyeINI()
        {
            if (scriptSettings.GetValue<int>("PROFILE", "RANK", 0) != PlayerLevel)
            {
                scriptSettings.SetValue<int>("PROFILE", "RANK", PlayerLevel);
                scriptSettings.Save();
            }

            if (scriptSettings.GetValue<int>("PROFILE", "RP", 0) != CurrentXP)
            {
                scriptSettings.SetValue<int>("PROFILE", "RP", CurrentXP);
                scriptSettings.Save();
            }

            if (scriptSettings.GetValue<int>("PROFILE", "CASH", 0) != MPCash.Bank)
            {
                scriptSettings.SetValue<int>("PROFILE", "CASH", MPCash.Bank);
                scriptSettings.Save();
            }
        }

        /// <summary>
        /// Loads the freemode male model and, if the engine accepts it, applies it to Game.Player,
        /// then runs one more native on the player character. The ped argument does not appear in
        /// the body.
        /// </summary>
        public static void SetPedMPMale(Ped ped)
        {
            var model = RequestModel("mp_m_freemode_01");

            if (Function.Call<bool>((Hash)0x98A4EB5D89A0C952, model))
            {
                Function.Call((Hash)0x00A1CADD00108836, Game.Player, model);
                Function.Call((Hash)0x45EEE61580806D63, Game.Player.Character);
            }
        }

        /// <summary>
        /// Same steps as SetPedMPMale with the female freemode model.
        /// </summary>
        public static void SetPedMPFemale(Ped ped)
        {
            var model = RequestModel("mp_f_freemode_01");

            if (Function.Call<bool>((Hash)0x98A4EB5D89A0C952, model))
            {
                Function.Call((Hash)0x00A1CADD00108836, Game.Player, model);
                Function.Call((Hash)0x45EEE61580806D63, Game.Player.Character);
            }
        }

        /// <summary>
        /// Reads two values per clothing slot 0 to 11 from the ped and stores them in Ped1Comp.
        /// Example: slot 3 with values 15 and 2 becomes "3_15_2".
        /// </summary>
        public static void SetPedOutfit(Ped ped)
        {
            Ped1Comp[0] = "0_" + Function.Call<int>((Hash)0x67F3780DD425D4FC, ped, 0) + "_" + Function.Call<int>((Hash)0x04A355E041E004E6, ped, 0);
            Ped1Comp[1] = "1_" + Function.Call<int>((Hash)0x67F3780DD425D4FC, ped, 1) + "_" + Function.Call<int>((Hash)0x04A355E041E004E6, ped, 1);
            Ped1Comp[2] = "2_" + Function.Call<int>((Hash)0x67F3780DD425D4FC, ped, 2) + "_" + Function.Call<int>((Hash)0x04A355E041E004E6, ped, 2);
            Ped1Comp[3] = "3_" + Function.Call<int>((Hash)0x67F3780DD425D4FC, ped, 3) + "_" + Function.Call<int>((Hash)0x04A355E041E004E6, ped, 3);
            Ped1Comp[4] = "4_" + Function.Call<int>((Hash)0x67F3780DD425D4FC, ped, 4) + "_" + Function.Call<int>((Hash)0x04A355E041E004E6, ped, 4);
            Ped1Comp[5] = "5_" + Function.Call<int>((Hash)0x67F3780DD425D4FC, ped, 5) + "_" + Function.Call<int>((Hash)0x04A355E041E004E6, ped, 5);
            Ped1Comp[6] = "6_" + Function.Call<int>((Hash)0x67F3780DD425D4FC, ped, 6) + "_" + Function.Call<int>((Hash)0x04A355E041E004E6, ped, 6);
            Ped1Comp[7] = "7_" + Function.Call<int>((Hash)0x67F3780DD425D4FC, ped, 7) + "_" + Function.Call<int>((Hash)0x04A355E041E004E6, ped, 7);
            Ped1Comp[8] = "8_" + Function.Call<int>((Hash)0x67F3780DD425D4FC, ped, 8) + "_" + Function.Call<int>((Hash)0x04A355E041E004E6, ped, 8);
            Ped1Comp[9] = "9_" + Function.Call<int>((Hash)0x67F3780DD425D4FC, ped, 9) + "_" + Function.Call<int>((Hash)0x04A355E041E004E6, ped, 9);
            Ped1Comp[10] = "10_" + Function.Call<int>((Hash)0x67F3780DD425D4FC, ped, 10) + "_" + Function.Call<int>((Hash)0x04A355E041E004E6, ped, 10);
            Ped1Comp[11] = "11_" + Function.Call<int>((Hash)0x67F3780DD425D4FC, ped, 11) + "_" + Function.Call<int>((Hash)0x04A355E041E004E6, ped, 11);
        }

        /// <summary>
        /// Applies Ped1Comp back onto the ped: each entry is split on '_' and parts 1 and 2 become
        /// the two values for that slot. Example: "3_15_2" applies 15 and 2 to slot 3. A
        /// non-numeric part makes int.Parse throw before the remaining slots are set.
        /// </summary>
        public static void GetPedOutfit(Ped ped)
        {
            string[] array = Ped1Comp[0].Split('_');
            Function.Call((Hash)0x262B14F48D29DE80, ped, 0, int.Parse(array[1]), int.Parse(array[2]), 1);
            array = Ped1Comp[1].Split('_');
            Function.Call((Hash)0x262B14F48D29DE80, ped, 1, int.Parse(array[1]), int.Parse(array[2]), 1);
            array = Ped1Comp[2].Split('_');
            Function.Call((Hash)0x262B14F48D29DE80, ped, 2, int.Parse(array[1]), int.Parse(array[2]), 1);
            array = Ped1Comp[3].Split('_');
            Function.Call((Hash)0x262B14F48D29DE80, ped, 3, int.Parse(array[1]), int.Parse(array[2]), 1);
            array = Ped1Comp[4].Split('_');
            Function.Call((Hash)0x262B14F48D29DE80, ped, 4, int.Parse(array[1]), int.Parse(array[2]), 1);
            array = Ped1Comp[5].Split('_');
            Function.Call((Hash)0x262B14F48D29DE80, ped, 5, int.Parse(array[1]), int.Parse(array[2]), 1);
            array = Ped1Comp[6].Split('_');
            Function.Call((Hash)0x262B14F48D29DE80, ped, 6, int.Parse(array[1]), int.Parse(array[2]), 1);
            array = Ped1Comp[7].Split('_');
            Function.Call((Hash)0x262B14F48D29DE80, ped, 7, int.Parse(array[1]), int.Parse(array[2]), 1);
            array = Ped1Comp[8].Split('_');
            Function.Call((Hash)0x262B14F48D29DE80, ped, 8, int.Parse(array[1]), int.Parse(array[2]), 1);
            array = Ped1Comp[9].Split('_');
            Function.Call((Hash)0x262B14F48D29DE80, ped, 9, int.Parse(array[1]), int.Parse(array[2]), 1);
            array = Ped1Comp[10].Split('_');
            Function.Call((Hash)0x262B14F48D29DE80, ped, 10, int.Parse(array[1]), int.Parse(array[2]), 1);
            array = Ped1Comp[11].Split('_');
            Function.Call((Hash)0x262B14F48D29DE80, ped, 11, int.Parse(array[1]), int.Parse(array[2]), 1);
        }

        public static bool Freemode = false;
        public static bool OnMission = false;
        public static bool LES_INTRO_COMPLETE = false;
        /// <summary>
        /// Evaluated once, during static initialisation of the class, by a native call.
        /// </summary>
        public static int GetSoundID = Function.Call<int>((Hash)0x430386FE9BF80B45);
        public static int BarID = 0;
        public static int BarTimer = 0;
        /// <summary>
        /// -1 leaves the rank-bar block in onTick idle. The switch-in step sets it to 0, which is
        /// the only case handled.
        /// </summary>
        public static int BarSwitch = -1;
        /// <summary>
        /// Checked on every rank-bar draw path in onTick, so setting it false hides the bar even
        /// while XP changes.
        /// </summary>
        public static bool CAN_SEE_RANK_BAR = true;

        /// <summary>
        /// Captures clothing slots 0 to 11 and prop slots 0 to 2 into the D and T fields. It then
        /// copies fifteen newline-separated call lines to the clipboard, each with the slot index,
        /// its D value and its T value. The ped itself is formatted with its ToString.
        /// </summary>
        private void saveOutfitClipboard(GTA.Ped ped)
        {
            D0 = Function.Call<int>((Hash)0x67F3780DD425D4FC, (InputArgument)ped, (InputArgument)0);
            D1 = Function.Call<int>((Hash)0x67F3780DD425D4FC, (InputArgument)ped, (InputArgument)1);
            D2 = Function.Call<int>((Hash)0x67F3780DD425D4FC, (InputArgument)ped, (InputArgument)2);
            D3 = Function.Call<int>((Hash)0x67F3780DD425D4FC, (InputArgument)ped, (InputArgument)3);
            D4 = Function.Call<int>((Hash)0x67F3780DD425D4FC, (InputArgument)ped, (InputArgument)4);
            D5 = Function.Call<int>((Hash)0x67F3780DD425D4FC, (InputArgument)ped, (InputArgument)5);
            D6 = Function.Call<int>((Hash)0x67F3780DD425D4FC, (InputArgument)ped, (InputArgument)6);
            D7 = Function.Call<int>((Hash)0x67F3780DD425D4FC, (InputArgument)ped, (InputArgument)7);
            D8 = Function.Call<int>((Hash)0x67F3780DD425D4FC, (InputArgument)ped, (InputArgument)8);
            D9 = Function.Call<int>((Hash)0x67F3780DD425D4FC, (InputArgument)ped, (InputArgument)9);
            D10 = Function.Call<int>((Hash)0x67F3780DD425D4FC, (InputArgument)ped, (InputArgument)10);
            D11 = Function.Call<int>((Hash)0x67F3780DD425D4FC, (InputArgument)ped, (InputArgument)11);
            D12 = Function.Call<int>((Hash)0x898CC20EA75BACD8, (InputArgument)ped, (InputArgument)0);
            D13 = Function.Call<int>((Hash)0x898CC20EA75BACD8, (InputArgument)ped, (InputArgument)1);
            D14 = Function.Call<int>((Hash)0x898CC20EA75BACD8, (InputArgument)ped, (InputArgument)2);
            T0 = Function.Call<int>((Hash)0x04A355E041E004E6, (InputArgument)ped, (InputArgument)0);
            T1 = Function.Call<int>((Hash)0x04A355E041E004E6, (InputArgument)ped, (InputArgument)1);
            T2 = Function.Call<int>((Hash)0x04A355E041E004E6, (InputArgument)ped, (InputArgument)2);
            T3 = Function.Call<int>((Hash)0x04A355E041E004E6, (InputArgument)ped, (InputArgument)3);
            T4 = Function.Call<int>((Hash)0x04A355E041E004E6, (InputArgument)ped, (InputArgument)4);
            T5 = Function.Call<int>((Hash)0x04A355E041E004E6, (InputArgument)ped, (InputArgument)5);
            T6 = Function.Call<int>((Hash)0x04A355E041E004E6, (InputArgument)ped, (InputArgument)6);
            T7 = Function.Call<int>((Hash)0x04A355E041E004E6, (InputArgument)ped, (InputArgument)7);
            T8 = Function.Call<int>((Hash)0x04A355E041E004E6, (InputArgument)ped, (InputArgument)8);
            T9 = Function.Call<int>((Hash)0x04A355E041E004E6, (InputArgument)ped, (InputArgument)9);
            T10 = Function.Call<int>((Hash)0x04A355E041E004E6, (InputArgument)ped, (InputArgument)10);
            T11 = Function.Call<int>((Hash)0x04A355E041E004E6, (InputArgument)ped, (InputArgument)11);
            T12 = Function.Call<int>((Hash)0xE131A28626F81AB2, (InputArgument)ped, (InputArgument)0);
            T13 = Function.Call<int>((Hash)0xE131A28626F81AB2, (InputArgument)ped, (InputArgument)1);
            T14 = Function.Call<int>((Hash)0xE131A28626F81AB2, (InputArgument)ped, (InputArgument)2);
            CopyToClipboard(string.Format("Function.Call(Hash.SET_PED_COMPONENT_VARIATION,{0},0,{1},{2},1);", ped, D0, T0) + string.Format("\nFunction.Call(Hash.SET_PED_COMPONENT_VARIATION,{0},1,{1},{2},1);", ped, D1, T1) + string.Format("\nFunction.Call(Hash.SET_PED_COMPONENT_VARIATION,{0},2,{1},{2},1);", ped, D2, T2) + string.Format("\nFunction.Call(Hash.SET_PED_COMPONENT_VARIATION,{0},3,{1},{2},1);", ped, D3, T3) + string.Format("\nFunction.Call(Hash.SET_PED_COMPONENT_VARIATION,{0},4,{1},{2},1);", ped, D4, T4) + string.Format("\nFunction.Call(Hash.SET_PED_COMPONENT_VARIATION,{0},5,{1},{2},1);", ped, D5, T5) + string.Format("\nFunction.Call(Hash.SET_PED_COMPONENT_VARIATION,{0},6,{1},{2},1);", ped, D6, T6) + string.Format("\nFunction.Call(Hash.SET_PED_COMPONENT_VARIATION,{0},7,{1},{2},1);", ped, D7, T7) + string.Format("\nFunction.Call(Hash.SET_PED_COMPONENT_VARIATION,{0},8,{1},{2},1);", ped, D8, T8) + string.Format("\nFunction.Call(Hash.SET_PED_COMPONENT_VARIATION,{0},9,{1},{2},1);", ped, D9, T9) + string.Format("\nFunction.Call(Hash.SET_PED_COMPONENT_VARIATION,{0},10,{1},{2},1);", ped, D10, T10) + string.Format("\nFunction.Call(Hash.SET_PED_COMPONENT_VARIATION,{0},11,{1},{2},1);", ped, D11, T11) + string.Format("\nFunction.Call(Hash.SET_PED_PROP_INDEX,{0},0,{1},{2},1);", ped, D12, T12) + string.Format("\nFunction.Call(Hash.SET_PED_PROP_INDEX,{0},1,{1},{2},1);", ped, D13, T13) + string.Format("\nFunction.Call(Hash.SET_PED_PROP_INDEX,{0},2,{1},{2},1);", ped, D14, T14));
        }

        /// <summary>
        /// Clipboard.SetText needs a single-threaded apartment, so the text is set on a new STA
        /// thread. The thread is not joined, and the method can return before the clipboard holds
        /// the text.
        /// </summary>
        public static void CopyToClipboard(string text)
        {
            Thread thread = new Thread(delegate ()
            {
                Clipboard.SetText(text);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Checks the load state once and waits a single frame if it is not ready. It does not
        /// loop, so the handle may still be loading when the method returns.
        /// </summary>
        public void Request_MP_BIG_MESSAGE_FREEMODE()
        {
            MP_BIG_MESSAGE_FREEMODE = Function.Call<int>((Hash)0x11FE353CF9733E6F, "MP_BIG_MESSAGE_FREEMODE");
            if (!LanviTec.Heists.GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(MP_BIG_MESSAGE_FREEMODE))
            {
                Script.Wait(0);
            }
        }

        /// <summary>
        /// Runs once per frame in order: audio flags, then the profile mirror, then debug keys,
        /// then the rank bar, then the mission state machine. The rank-bar and switch steps can
        /// call Wait, which delays the rest of the same tick.
        /// </summary>
        private void onTick(object sender, EventArgs e)
        {
            Audio.SetAudioFlag(AudioFlags.WantedMusicDisabled, true);
            Audio.SetAudioFlag(AudioFlags.DisableFlightMusic, true);
            Audio.SetAudioFlag(AudioFlags.LoadMPData, true);
            EyeRP();
            EyeRank();
            // The profile is saved only once freemode has loaded it; before that the live values
            // are the defaults.
            if (Freemode)
            {
                EyeINI();
            }

            // With DEBUG on, L copies the crosshair entity's model, position and heading to the
            // clipboard as code text, and Z copies the player's outfit. IsKeyPressed is true every
            // frame the key is held, so holding it repeats the copy.
            if (DEBUG)
            {
                if (Game.IsKeyPressed(Keys.L))
                {
                    var result = World.GetCrosshairCoordinates();
                    if (result.HitEntity != null)
                    {
                        GTA.UI.Notification.Show("Entity saved to clipboard", false);
                        CopyToClipboard(string.Format("{0}, new Vector3({1}f, {2}f, {3}f ), {4}f", result.HitEntity.Model, result.HitEntity.Position.X, result.HitEntity.Position.Y, result.HitEntity.Position.Z, result.HitEntity.Heading));
                    }
                }

                if (Game.IsKeyPressed(Keys.Z))
                {
                    GTA.UI.Notification.Show("Outfit saved to clipboard", false);
                    saveOutfitClipboard(Game.Player.Character);
                }
            }

            switch (BarSwitch)
            {
                // Loops here, requesting HUD component 19 and waiting a frame each pass, until it
                // reports loaded. The first frame after the switch-in step can therefore stall.
                case 0:
                    {
                        while (!Function.Call<bool>((Hash)0xDF6E5987D2B4D140, HudComponent))
                        {
                            Function.Call((Hash)0x9304881D6F6537EA, HudComponent);
                            Script.Wait(0);
                        }

                        if (Function.Call<bool>((Hash)0xDF6E5987D2B4D140, HudComponent) && CAN_SEE_RANK_BAR && GTA.UI.Hud.IsRadarVisible && GTA.UI.Hud.IsVisible && !Game.Player.Character.IsDead)
                        {
                            if (Function.Call<bool>((Hash)0xDD100EB17A94FF65, HudComponent) && CAN_SEE_RANK_BAR && GTA.UI.Hud.IsRadarVisible && GTA.UI.Hud.IsVisible && !Game.Player.Character.IsDead)
                            {
                                // Level N spans CalculateXP(N-1) to CalculateXP(N). Example: level
                                // 2 gives 1000 to 2250.
                                XPStartLimit = CalculateXP(PlayerLevel - 1);
                                XPEndLimit = CalculateXP(PlayerLevel);

                                // && binds tighter than ||, so the bar shows when the info control
                                // is pressed, or when XP changed while the HUD and rank bar are
                                // visible. PreviousXP then catches up, so one change triggers one
                                // draw.
                                if (Game.IsControlJustPressed(GTA.Control.MultiplayerInfo) || PreviousXP != CurrentXP && CAN_SEE_RANK_BAR && GTA.UI.Hud.IsRadarVisible && GTA.UI.Hud.IsVisible && !Game.Player.Character.IsDead)
                                {
                                    SetColor(116, 123);
                                    CallHudFunction("OVERRIDE_ANIMATION_SPEED", 2000);
                                    CallHudFunction("OVERRIDE_ONSCREEN_DURATION", 6000);
                                    BeforeDraw();
                                    PreviousXP = CurrentXP;
                                }

                                // Promotes at most one level per tick. Example: level 1 at 1200 RP
                                // meets the 1000 limit, moves to level 2 and gets new limits of
                                // 1000 to 2250. XP that spans several levels climbs one level on
                                // each later tick.
                                if (CurrentXP >= XPEndLimit && CAN_SEE_RANK_BAR && GTA.UI.Hud.IsRadarVisible && GTA.UI.Hud.IsVisible && !Game.Player.Character.IsDead)
                                {
                                    XPStartLimit = CalculateXP(PlayerLevel - 1);
                                    XPEndLimit = CalculateXP(PlayerLevel);

                                    SetColor(116, 123);
                                    CallHudFunction("OVERRIDE_ANIMATION_SPEED", 2000);
                                    CallHudFunction("OVERRIDE_ONSCREEN_DURATION", 6000);
                                    BeforeDraw();

                                    PlayerLevel++;

                                    CallHudFunction("OVERRIDE_ANIMATION_SPEED", 2000);
                                    CallHudFunction("OVERRIDE_ONSCREEN_DURATION", 6000);
                                    SetColor(116, 123);
                                    // Sent with the pre-increment limits but the new level, before
                                    // RESET_MOVIE. The next call resends the bar with the limits
                                    // recalculated for the new level.
                                    CallHudFunction("SET_RANK_SCORES", XPStartLimit, XPEndLimit, PreviousXP, CurrentXP, PlayerLevel, 100);
                                    CallHudFunction("RESET_MOVIE");

                                    XPStartLimit = CalculateXP(PlayerLevel - 1);
                                    XPEndLimit = CalculateXP(PlayerLevel);

                                    CallHudFunction("OVERRIDE_ANIMATION_SPEED", 2000);
                                    CallHudFunction("OVERRIDE_ONSCREEN_DURATION", 6000);
                                    SetColor(116, 123);
                                    CallHudFunction("SET_RANK_SCORES", XPStartLimit, XPEndLimit, PreviousXP, CurrentXP, PlayerLevel, 100);
                                }
                            }
                        }
                    }
                    break;
            }

            switch (MissionProgress)
            {
                case MissionCase.Freemode:
                    // The texture dictionary is requested twice before the scaleform is created.
                    // Creation happens once, because the field stays non-null afterwards.
                    if (MP_MISSION_NAME_FREEMODE == null)
                    {
                        Function.Call((Hash)0xDFA2EF8E04127DD1, "lsheists_gen9remake");
                        Function.Call((Hash)0xDFA2EF8E04127DD1, "lsheists_gen9remake");
                        MP_MISSION_NAME_FREEMODE = new Scaleform("MP_MISSION_NAME_FREEMODE");
                    }

                    // Created once per Freemode visit at the fixed entry point and recorded in
                    // MissionBlips. The sprite, colour and name below are reapplied on every tick.
                    if (FreemodeBlip == null)
                    {
                        FreemodeBlip = World.CreateBlip(new Vector3(428.073f, -975.268f, 30.500f));
                        AddBlipList(FreemodeBlip);
                    }

                    if (FreemodeBlip != null)
                    {
                        FreemodeBlip.Sprite = BlipSprite.Lester;
                        FreemodeBlip.Color = (BlipColor)66;
                        FreemodeBlip.Name = "Los Santos Heists";
                    }

                    // Within 100 units the marker and the floating mission title are drawn each
                    // frame. Both sit at the blip's X and Y with slightly different heights.
                    if (MP_MISSION_NAME_FREEMODE != null && Game.Player.Character.Position.DistanceTo(FreemodeBlip.Position) < 100f)
                    {
                        World.DrawMarker
                        (
                        MarkerType.VerticalCylinder,
                        new Vector3(428.073f, -975.268f, 29.710f),
                        Vector3.Zero,
                        Vector3.Zero,
                        new Vector3(2f, 2f, 1f),
                        Color.FromArgb(144, 238, 144)
                        );

                        MP_MISSION_NAME_FREEMODE.CallFunction("SET_MISSION_INFO", "Los Santos Heists", "~g~Freemode", "", "", "", 0, 1, "", "", "");
                        MP_MISSION_NAME_FREEMODE.Render3D(new Vector3(428.073f, -975.268f, 30.200f), GameplayCamera.Rotation, new Vector3(3f, 2f, 2f));
                    }

                    // Within 1.5 units the help prompt appears. Pressing context removes the blip,
                    // starts the switch-out and the loading prompt, shows the news feed, and sets
                    // an 8-second minimum before the switch-in may begin.
                    if (Game.Player.Character.Position.DistanceTo(FreemodeBlip.Position) < 1.5)
                    {
                        GTA.UI.Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to enter LS Heists ~g~Freemode");

                        if (Game.IsControlJustPressed(GTA.Control.Context))
                        {
                            if (FreemodeBlip != null)
                            {
                                FreemodeBlip.Delete();
                                FreemodeBlip = null;
                            }

                            _SWITCH_OUT_PLAYER(Game.Player.Character, 0, 1);
                            GTA.UI.LoadingPrompt.Show("Loading Freemode", GTA.UI.LoadingSpinnerType.SocialClubSaving);
                            NewsFeed = new LanviTec.Scaleforms.TalmeraScaleforms.NewsFeed("Coming This Summer", "The Prison Break Heist", "Stay tuned to @ExampleModNews on X/Twitter for more info.", "lsheists_gen9remake", "Summer2024");
                            NewsFeed.DeleteScale();
                            NewsFeed.RequestScale();
                            NewsFeed.SETUP();
                            LanviTec.Scaleforms.TalmeraScaleforms.NewsFeed.KEEP_DRAWING = true;
                            func_timer = Game.GameTime + 8000;
                            MissionProgress = MissionCase.Switching;
                        }
                    }
                    break;

                case MissionCase.Switching:
                    // Both conditions must hold: the switch state must be 3 or more and the 8
                    // seconds must have passed. SWITCH_IN_PLAYER is then called on every tick
                    // until the switch stops reporting in progress.
                    if (GET_PLAYER_SWITCH_STATE() >= 3 && Game.GameTime > func_timer)
                    {
                        SWITCH_IN_PLAYER(Game.Player.Character);

                        if (GTA.UI.LoadingPrompt.IsActive)
                        {
                            GTA.UI.LoadingPrompt.Hide();
                        }

                        if (!IS_PLAYER_SWITCH_IN_PROGRESS())
                        {
                            // Runs once, when the switch finishes. It enables freemode systems,
                            // sets BarSwitch so the rank bar starts, and loads rank, RP, cash and
                            // heist progress from the settings file.
                            NewsFeed.FADE_OUT_BIGFEED();
                            Respawn.SetRespawnStat(false);
                            iFruit.IS_ALLOW = true;
                            LoadLSHeistsTxds();
                            EclipseTowers.index = 0;
                            Freemode = true;
                            MPCash.Active = true;
                            BarSwitch = 0;
                            var rank = scriptSettings.GetValue<int>("Profile", "Rank", 0);
                            var rp = scriptSettings.GetValue<int>("Profile", "RP", 0);
                            var cash = scriptSettings.GetValue<int>("Profile", "Cash", 0);
                            // SET_RP sets PreviousXP and CurrentXP together, so loading a saved RP
                            // does not animate the bar from zero.
                            SET_RANK(rank);
                            SET_RP(rp);
                            MPCash.SET_BANK(cash);
                            PLAYER_OWNS_ECLIPSE = scriptSettings.GetValue<bool>("HEIST", "ECLIPSE_OWN", false);
                            FleecaScopeOut = scriptSettings.GetValue<bool>("FLEECA", "ScopeOut", false);
                            FleecaKuruma = scriptSettings.GetValue<bool>("FLEECA", "Kuruma", false);
                            BahamaPrep1Done = scriptSettings.GetValue<bool>("BAHAMA", "Prep1", false);
                            BahamaPrep2Done = scriptSettings.GetValue<bool>("BAHAMA", "Prep2", false);
                            BahamaPrep3Done = scriptSettings.GetValue<bool>("BAHAMA", "Prep3", false);
                            BahamaPrep4Done = scriptSettings.GetValue<bool>("BAHAMA", "Prep4", false);
                            
                            LanviTec.Scaleforms.TalmeraScaleforms.NewsFeed.KEEP_DRAWING = false;
                            NewsFeed.DeleteScale();
                            NewsFeed = null;
                            HudandRadar(true, true);
                            GTA.UI.Screen.ShowHelpText("Thanks for playing Los Santos Heists! View your rank and cash by pressing ~INPUT_MULTIPLAYER_INFO~. ~n~You can press ~INPUT_DROP_AMMO~ to open the Heists Menu or go to your apartment at ~HUD_COLOUR_GREEN~~BLIP_SAFEHOUSE~~s~.", 30000, true, false);
                            iFruit.CREATE_TEXT("Welcome to Los Santos Heists", "If you need any support join our Discord or contact @ExampleModDev on X/Twitter", "char_social_club");
                            MissionProgress = MissionCase.LSHeists;
                        }
                    }
                    break;

                // The end state: nothing here moves MissionProgress again, so the entry flow runs
                // once per script load.
                case MissionCase.LSHeists:
                    break;
            }
        }

        /// <summary>
        /// pedlist is filled by pedcreate and MissionBlips by AddBlipList.
        /// </summary>
        public static List<Ped> pedlist = new List<Ped>();
        public static List<Blip> MissionBlips = new List<Blip>();
        public static List<Prop> MissionProps = new List<Prop>();
        public static List<Vehicle> MissionVehicles = new List<Vehicle>();
        public static List<Ped> MissionPeds = new List<Ped>();
        public static bool KillCam;
        /// <summary>
        /// The six progress flags below are read from the BAHAMA and FLEECA sections on switch-in.
        /// </summary>
        public static bool BahamaPrep1Done = false;
        public static bool BahamaPrep2Done = false;
        public static bool BahamaPrep3Done = false;
        public static bool BahamaPrep4Done = false;
        public static bool FleecaScopeOut = false;
        public static bool FleecaKuruma = false;

        /// <summary>
        /// Handler for the Aborted event. If a BarID is held, the address of a local copy is passed
        /// to a native and the field is cleared. Then, if HUD component 19 is loaded, a native is
        /// called on it.
        /// </summary>
        private unsafe void OnShutdown(object sender, EventArgs e)
        {
            var allowExecution = true;

            if (allowExecution)
            {
                if (BarID != 0)
                {
                    var ptr = BarID;
                    Function.Call((Hash)0x1D132D614DD86811, (void*)&ptr);

                    BarID = 0;
                }

                if (Function.Call<bool>((Hash)0xDF6E5987D2B4D140, 19))
                {
                    Function.Call((Hash)0xF44A5456AC3F4F97, 19);
                }
            }

            // Puts the player and world back into a normal state: respawn on, visible,
            // controllable, no wanted level, no script cameras, the MP audio flags cleared, and
            // the named audio event triggered.
            Respawn.SetRespawnStat(true);
            Game.Player.Character.IsVisible = true;
            Game.Player.CanControlCharacter = true;
            Function.Call((Hash)0xAA5F02DB48D704B9, 5);
            Game.Player.WantedLevel = 0;
            World.DestroyAllCameras();
            World.RenderingCamera = null;
            Function.Call((Hash)0x1268615ACE24D504, false);
            Function.Call((Hash)0x4055E40BD2DBEC1D, false);
            Function.Call((Hash)0x18F621F7A5B1F85D, false);
            Function.Call((Hash)0xD220BDD222AC4A1E);
            Audio.SetAudioFlag(AudioFlags.LoadMPData, false);
            Audio.SetAudioFlag(AudioFlags.WantedMusicDisabled, false);
            Function.Call((Hash)0x706D57B0F50DA710, "GTA_ONLINE_STOP_SCORE");
        }

        #region FUNCTIONS

        #region Functions

        /// <summary>
        /// Pushes each argument, in order, as the next parameter of the scaleform method that is
        /// currently open. Values of type int, float, double (narrowed to float) and bool use their
        /// own natives. String and char are wrapped in a "STRING" text begin, add and end sequence.
        /// Any other type is skipped, and a null element throws on GetType.
        /// </summary>
        protected static void pushArgs(object[] args)
        {
            foreach (object dyn in args)
            {
                if (dyn.GetType() == typeof(int))
                    Function.Call((Hash)0xC3D0841A0CC546A6, (int)dyn);
                else if (dyn.GetType() == typeof(float))
                    Function.Call((Hash)0xD69736AAE04DB51A, (float)dyn);
                else if (dyn.GetType() == typeof(double))
                    Function.Call((Hash)0xD69736AAE04DB51A, (float)((double)dyn));
                else if (dyn.GetType() == typeof(bool))
                    Function.Call((Hash)0xC58424BA936EB458, (bool)dyn);
                else if (dyn.GetType() == typeof(string))
                {
                    Function.Call((Hash)0x80338406F3475E55, "STRING");
                    Function.Call((Hash)0x6C188BE134E074AA, (string)dyn);
                    Function.Call((Hash)0x362E2D3FE93A9959);
                }
                else if (dyn.GetType() == typeof(char))
                {
                    Function.Call((Hash)0x80338406F3475E55, "STRING");
                    Function.Call((Hash)0x6C188BE134E074AA, ((char)dyn).ToString());
                    Function.Call((Hash)0x362E2D3FE93A9959);
                }
            }
        }

        #endregion Functions

        #region XP

        public static int XPStartLimit { get; set; } = 0;
        public static int XPEndLimit { get; set; } = 1000;
        public static int PreviousXP { get; set; } = 0;
        public static int CurrentXP { get; set; } = 0;
        public static int PlayerLevel { get; set; } = 1;

        /// <summary>
        /// Total RP needed to finish a rank: (1000 + (rank - 1) * 125) * rank. Example: rank 1
        /// needs 1000, rank 2 needs 2250 and rank 0 gives 0, which is why level 1 starts from zero.
        /// </summary>
        public static int CalculateXP(int rank)
        {
            return (1000 + (rank - 1) * 125) * rank;
        }

        /// <summary>
        /// Scales the square root of the RP by 0.02. Example: 2500 RP gives 0.02 * 50 = 1.0.
        /// </summary>
        public static float CurrentExpLvl(float exp)
        {
            var num = 0.02f;
            var tempExp = (float)(num * Math.Sqrt(exp));
            return tempExp;
        }

        /// <summary>
        /// Sets the level directly without touching the XP limits. onTick recalculates those on the
        /// next bar draw.
        /// </summary>
        public static void SET_RANK(int rank)
        {
            PlayerLevel = rank;
        }

        /// <summary>
        /// Moves both counters together, so the change-triggered redraw in onTick does not fire for
        /// this value.
        /// </summary>
        public static void SET_RP(int rp)
        {
            PreviousXP = rp;
            CurrentXP = rp;
        }

        /// <summary>
        /// PreviousXP stays behind, so the next tick redraws the bar from the old RP to the new.
        /// The level-up check sees the new CurrentXP. RP is written and saved to the settings file
        /// on every call.
        /// </summary>
        public static void ADD_RP(int rp)
        {
            CurrentXP += rp;
            scriptSettings.SetValue<int>("PROFILE", "RP", CurrentXP);
            scriptSettings.Save();
        }

        /// <summary>
        /// Saved by EyeINI on the next tick in freemode, and nothing stops RP from going below zero.
        /// </summary>
        public static void REMOVE_RP(int rp)
        {
            // Both counters drop by the same amount, so the gap that onTick compares for a redraw
            // stays as it was.
            PreviousXP -= rp;
            CurrentXP -= rp;
        }

        #endregion XP

        #region RANK BAR

        public static string MovieName { get => "MP_RANK_BAR"; }
        /// <summary>
        /// HUD component index 19; OnShutdown also uses 19 as a literal.
        /// </summary>
        public static int HudComponent { get => 19; }

        public static void SetColor(int color1, int color2) => CallHudFunction("SET_COLOUR", color1, color2);
        public static void StayOnScreen() => CallHudFunction("STAY_ON_SCREEN");
        public static void Reset() => CallHudFunction("RESET_MOVIE");

        public static void BeforeDraw()
        {
            // Draws from the current limits and XP, with the next rank shown as PlayerLevel + 1.
            SetRankScores(XPStartLimit, XPEndLimit, PreviousXP, CurrentXP, PlayerLevel, PlayerLevel + 1);
        }

        public static void SetRankScores(int xpStartLimit, int xpEndLimit, int previousXP, int currentXP, int playerLevel, int rankNext)
        {
            // Sends seven values in order: start limit, end limit, previous XP, current XP, level,
            // a fixed 100, and the next rank.
            CallHudFunction("SET_RANK_SCORES", xpStartLimit, xpEndLimit, previousXP, currentXP, playerLevel, 100, rankNext);
        }

        /// <summary>
        /// Waits a frame at a time until the named method can be opened on HUD component 19. It
        /// then pushes the arguments and closes the method. If that never succeeds, the calling
        /// script is held here.
        /// </summary>
        public static void CallHudFunction(string name, params object[] args)
        {
            while (!Function.Call<bool>((Hash)0x98C494FD5BDFBFD5, HudComponent, name))
                Script.Wait(0);

            pushArgs(args);
            Function.Call(Hash.END_SCALEFORM_MOVIE_METHOD);
        }

        #endregion RANK BAR

        #region NATIVE

        #region ROCKSTAR EDITOR

        /// <summary>
        /// False by default. When set, onTick enables the L and Z clipboard keys.
        /// </summary>
        public static bool DEBUG = false;

        #endregion ROCKSTAR EDITOR

        #region MISC

        /// <summary>
        /// Same blip-cone call as the last step of AddPedCone.
        /// </summary>
        public void SetBlipCone(Blip blip, int color)
        {
            Function.Call((Hash)0x13127EC3665E8EE1, blip, true, color);
        }

        /// <summary>
        /// Cancels any running switch, then asks for a switch type from ped1 to the destination at
        /// ground height. Types 0, 1 and 3 are remapped to 2. The switch starts as SHORT regardless
        /// of that value. The method blocks the script for at least 1.5 seconds and then until the
        /// switch is fully over.
        /// </summary>
        public static void SwitchBetweenPeds(Ped ped1, Ped destination)
        {
            ResetSwitch();
            int type = Function.Call<int>((Hash)0xB5D7B26B45720E05, ped1.Position.X, ped1.Position.Y, ped1.Position.Z, destination.Position.X, destination.Position.Y, World.GetGroundHeight(new Vector2(destination.Position.X, destination.Position.Y)));

            if (type == 3 || type == 1 || type == 0)
            {
                type = 2;
            }

            START_PLAYER_SWITCH(ped1, destination, 0, ePlayerSwitchTypes.SWITCH_TYPE_SHORT);
            Script.Wait(1000);
            Function.Call((Hash)0xDFC252D8A3E15AB7, true);
            Function.Call((Hash)0xAD5FDF34B81BFE79);
            Script.Wait(500);
            if (type == 1)
            {
                while (!(GET_PLAYER_SWITCH_STATE() >= 8))
                {
                    Script.Yield();
                }
            }
            // After the waits, the player is passed to a native with the destination ped, and the
            // destination is switched in. Another native then gets the destination's ground-level
            // position, its rotation and the current gameplay field of view.
            Function.Call((Hash)0x048189FAC643DEEE, Game.Player, destination, 0, true);
            SWITCH_IN_PLAYER(destination);
            Function.Call((Hash)0xC208B673CE446B61, destination.Position.X, destination.Position.Y, World.GetGroundHeight(new Vector2(destination.Position.X, destination.Position.Y)), destination.Rotation.X, destination.Rotation.Y, destination.Rotation.Z, GameplayCamera.FieldOfView, 0f, 2);
            Function.Call((Hash)0xDFC252D8A3E15AB7, false);
            while (IS_PLAYER_SWITCH_IN_PROGRESS())
            {
                Script.Wait(0);
            }
        }

        /// <summary>
        /// Calls the same native twice with the fixed arguments 2, 27 and 2, 19.
        /// </summary>
        public static void LockPhoneSwitch()
        {
            Function.Call((Hash)0xFE99B66D079CF6BC, 2, 27, true);
            Function.Call((Hash)0xFE99B66D079CF6BC, 2, 19, true);
        }

        /// <summary>
        /// Only stops a switch that is in progress. STOP_PLAYER_SWITCH repeats the same check, so
        /// calling it directly is also a no-op when idle.
        /// </summary>
        public static void ResetSwitch()
        {
            if (IS_PLAYER_SWITCH_IN_PROGRESS()) STOP_PLAYER_SWITCH();
        }
        public static void START_PLAYER_SWITCH(Ped from, Ped to, int flags, ePlayerSwitchTypes switchType)
        {
            Function.Call((Hash)0xFAA23F2CBA159D67, from, to, flags, (int)switchType);
        }

        public static bool IS_PLAYER_SWITCH_IN_PROGRESS()
        {
            return Function.Call<bool>((Hash)0xD9D2CFFF49FAB35F);
        }

        public static bool IS_SWITCH_READY_FOR_DESCENT()
        {
            return Function.Call<bool>((Hash)0xDFA80CB25D0A19B3);
        }

        public static int GET_PLAYER_SWITCH_STATE()
        {
            return Function.Call<int>((Hash)0x470555300D10B2A5);
        }

        public static void STOP_PLAYER_SWITCH()
        {
            if (IS_PLAYER_SWITCH_IN_PROGRESS()) Function.Call((Hash)0x95C0A5BBDC189AA1);
        }

        /// <summary>
        /// States of the entry flow in onTick. The shown code only moves forward, from Freemode to
        /// Switching to LSHeists.
        /// </summary>
        private enum MissionCase
        {
            Freemode = 0,
            Switching = 1,
            LSHeists = 2
        }

        /// <summary>
        /// The numeric values are passed to the switch natives as plain ints, so they must stay 0
        /// to 3 in this order.
        /// </summary>
        public enum ePlayerSwitchTypes
        {
            SWITCH_TYPE_AUTO = 0,
            SWITCH_TYPE_LONG = 1,
            SWITCH_TYPE_MEDIUM = 2,
            SWITCH_TYPE_SHORT = 3
        }

        /// <summary>
        /// Casts the native's int straight to the enum. A result outside 0 to 3 keeps its raw
        /// number.
        /// </summary>
        public static ePlayerSwitchTypes GET_IDEAL_PLAYER_SWITCH_TYPE(float startx, float starty, float startz, float endx, float endy, float endz)
        {
            return (ePlayerSwitchTypes)Function.Call<int>((Hash)0xB5D7B26B45720E05, startx, starty, startz, endx, endy, endz);
        }

        /// <summary>
        /// Arguments are forwarded as given. onTick passes flags 0 and switch type 1.
        /// </summary>
        public static void _SWITCH_OUT_PLAYER(Ped ped, int flags, int switchType)
        {
            Function.Call((Hash)0xAAB3200ED59016BC, ped, flags, switchType);
        }

        public static void SWITCH_IN_PLAYER(Ped ped)
        {
            Function.Call((Hash)0xD8295AF639FD9CB8, ped);
        }

        public static void PlayAnimPostFX(string animpostfxname, int duration, bool looped)
        {
            Function.Call((Hash)0x2206BF9A37B7F724, animpostfxname, duration, looped);
        }

        public static void StopAllAnimPostFX()
        {
            Function.Call((Hash)0xB4EDDC19532BFB85);
        }

        /// <summary>
        /// Takes separate flags because HUD and radar are set through two different natives.
        /// </summary>
        public static void HudandRadar(bool Hud, bool Radar)
        {
            Function.Call((Hash)0xA6294919E56FF02A, Hud);
            Function.Call((Hash)0xA0EBB943C300E693, Radar);
        }

        /// <summary>
        /// Builds help text in three calls: begin with "STRING", add the text component, and end
        /// with 0, 0, 1 and -1.
        /// </summary>
        public static void DisplayHelpText(string text)
        {
            InputArgument[] args = new InputArgument[]
            {
                "STRING"
            };
            Function.Call((Hash)0x8509B634FBE7DA11, args);
            InputArgument[] args2 = new InputArgument[]
            {
                text
            };
            Function.Call((Hash)0x6C188BE134E074AA, args2);
            InputArgument[] args3 = new InputArgument[]
            {
                0,
                0,
                1,
                -1
            };
            Function.Call((Hash)0x238FFE5C7B0498A6, args3);
        }

        #endregion Misc

        #endregion Natives
    }

        #endregion FUNCTIONS
}
