/*
 * Runs one heist mission from a Script whose Tick handler advances several step machines in a
 * fixed order each frame: the elevator cut, the rappel, the closing cutscene with credits, and
 * then the main MissionProgress stage. Stages hand work to helper machines by setting their index
 * fields (InsertKeycardIndex, safecrackint, SearchBodyIndex, ElevatorSwitch, RappelSwitch,
 * LSHeistsIntroIndex). A helper whose index matches no case, -1 in most of them, stays idle.
 * Stages advance by reading flags such as KEYCARD_GOT and SAFE_CRACKED. Most state is static, so
 * every helper shares the same props, cameras and counters, and CleanUp deletes and resets them
 * when the script is aborted or the cutscene ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using LanviTec.Heists;
using LanviTec.Scaleforms;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using GTAControl = GTA.Control;

namespace LosSantosHeists
{
    /// <summary>
    /// Subclasses Script so the host calls its Tick handler each frame. Every Script.Wait inside
    /// these methods blocks that handler, so nothing else in this class advances while a wait or
    /// load loop runs.
    /// </summary>
    class TheAgencyHeist : Script
    {
		#region Variables

		/// <summary>
		/// Set when the safe sequence begins (safecrackint 10) so that Safecrack draws the keypad
		/// movie at the top of every call. The elevator exit and CleanUp clear it.
		/// </summary>
		public static bool KEEP_DRAW_SAFE = false;
		/// <summary>
		/// Scaleform handle for the safe keypad, or 0 after Delete_DIGITAL_SAFE_DISPLAY. Both
		/// request methods overwrite it without releasing the old movie, which is why Safecrack
		/// step 0 deletes before it requests.
		/// </summary>
		public static int DIGITAL_SAFE_DISPLAY;
		public static TextElement MissionStage;
		/// <summary>
		/// Only the value 1 starts the mission from NotOnAgencyHeist. CleanUp sets it to 0, so the
		/// tick after a finished or aborted run does not start another one.
		/// </summary>
		public static int TriggerAgencyHeist = -1;
		public static float AlertGuards = 0f;
		/// <summary>
		/// One-way latch that lets Guard_Controller start the klaxon and gunfight music once per
		/// run, even though SneakyPed.Alerted stays true on every later tick. CleanUp clears both.
		/// </summary>
		public static bool SCRIPT_GUARDS_ALERTED = false;
		/// <summary>
		/// Set by the final step of SearchBodyAnim. The FindCode stage reacts by rolling the three
		/// safe digits and moving to LocateSafe.
		/// </summary>
		public static bool KEYCARD_GOT = false;
		/// <summary>
		/// Set by Safecrack step 15 after the payout; the Crack stage polls it to move to
		/// LootOrLeave.
		/// </summary>
		public static bool SAFE_CRACKED = false;
		/// <summary>
		/// Starts at 0 so the search prompt is live as soon as FindCode calls SearchBodyAnim. It
		/// becomes -1 after a completed search, and CleanUp puts it back to 0.
		/// </summary>
		public static int SearchBodyIndex = 0;
		public static int PickGuardRNG;
		/// <summary>
		/// Step of the closing cutscene: 0 to 6 run shots and the passed screen, 8 tears down, and
		/// -1 is idle. The IntroPlays stage waits for the return to -1.
		/// </summary>
		public static int LSHeistsIntroIndex = -1;
		/// <summary>
		/// Handle of the synchronized scene created most recently, shared by the keycard, safe,
		/// body-search and elevator code. Each phase check reads whatever scene was last stored
		/// here, so a new scene started by one helper changes what the others measure.
		/// </summary>
		public static int sceneanim;
		/// <summary>
		/// Second scene, used only in Safecrack step 21 so the safe door can play on its own scene
		/// while player, cash and camera share sceneanim.
		/// </summary>
		public static int sceneanim2;
		/// <summary>
		/// Step of the safe sequence: 0 prompt, 10 enter, 9 wait, 11 input loop, 12 wrong-code
		/// animation, 14, 20, 21 and 15 the success path, 16 walk-away. The value -1 after success
		/// makes Safecrack do nothing but draw.
		/// </summary>
		public static int safecrackint = 0;
		public static List<Ped> DeadGuards = new List<Ped>();
		public static List<Ped> PickedGuards = new List<Ped>();
		/// <summary>
		/// Step of the rappel: 0 sets up the rope and camera, 1 is the descent, 2 ends it and moves
		/// MissionProgress to GetTGGCar, and -1 is idle. LootOrLeave sets it to 0.
		/// </summary>
		public static int RappelSwitch = -1;
		/// <summary>
		/// Card prop spawned at the searched body and played by the search scene. The InsertKeycard
		/// parameter with the same name shadows this field and is a different prop.
		/// </summary>
		public static Prop Keycard;
		/// <summary>
		/// Card prop held during the keypad swipe. Step 0 of InsertKeycard creates it, step 1
		/// attaches it to the player, and the pass branch deletes it.
		/// </summary>
		public static Prop KeycardAnim;

		public static string KeycardSwipeAnim = "anim@heists@humane_labs@finale@keycards_heels";
		public static string ANIM_DOOR_TRANS_ELEVATOR = "anim@door_trans@elevator@";
		/// <summary>
		/// Step of the keycard swipe at the keypad. WalkUp sets it to 0, and Guard_Controller runs
		/// it every tick from FindCode onward. The value -1 ends it after a pass.
		/// </summary>
		public static int InsertKeycardIndex = -1;
		/// <summary>
		/// Step of the elevator exit cut: 0 creates the camera, 1 starts the scene, 2 waits, 3
		/// restores the view, and -1 is idle. LootOrLeave sets 0 when the player presses at the
		/// marker.
		/// </summary>
		public static int ElevatorSwitch = -1;
		public static int AgencyPreRappelCutIndex = -1;
		public static int RectAlpha = 0;
		public static Sprite LSHeistsLogo;

		public static Prop Safe;
		public static Prop Crate1;
		public static Prop Crate2;
		public static Prop Crate3;
		public static Prop cash1;
		public static Prop gold1;
		public static Prop Keypad;
		/// <summary>
		/// Rolled in AgencyStart and read by Spawn_Safe to choose one of its fixed placements.
		/// </summary>
		public static int SafeRNG;
		/// <summary>
		/// Glass doors found by model near two fixed points in WalkUp and frozen there. Step 4 of
		/// InsertKeycard unfreezes the first one.
		/// </summary>
		public static Prop sf_prop_sf_door_glass_01a;
		public static Prop sf_prop_sf_door_glass_01a_door02;
		/// <summary>
		/// Keeps every prop made by Spawn_RNG_Extra_Loot so CleanUp can delete them at the end of a
		/// run.
		/// </summary>
		private static List<Prop> ExtraLootProps = new List<Prop>();

		/// <summary>
		/// Cash prop animated by the door-open and success scenes of the safe. Step 15 deletes it
		/// once the payout starts.
		/// </summary>
		public static Prop cashbon;

		// Blips
		public static Blip GoToAgencyBlip;
		/// <summary>
		/// Each blip is created the first tick its stage needs it. It is deleted and set to null
		/// when that stage ends, or in CleanUp, so the null test can rebuild it on the next run.
		/// </summary>
		public static Blip SafeBlip;
		public static Blip ExitBlip;
		public static Blip TGGCarBlip;
		// Cams
		public static Camera WalkCam1;
		/// <summary>
		/// Cameras are built on first need and kept in fields so later ticks can test them for
		/// null. CleanUp destroys every camera and nulls these references so the next run creates
		/// fresh ones.
		/// </summary>
		public static Camera WalkCam2;
		public static Camera RappelCam;
		public static Camera IntroCam1;
		public static Camera IntroCam2;
		public static Camera IntroDriveOffCam1;
		public static Camera IntroDriveOffCam2;
		public static Camera IntroCam3;
		public static Camera IntroCam4;
		public static Camera IntroHoodCam;
		public static Camera IntroCam5;
		public static Camera IntroCam6;
		public static Camera IntroEndingCam;
		public static Ped TGGPed;
		public static Vehicle TGGCar;
		/// <summary>
		/// Animated camera shared by the safe and elevator scenes. Synchronized camera clips are
		/// played on it, and World.RenderingCamera is pointed at it while they run.
		/// </summary>
		public static Camera DEFAULT_ANIMATED_CAMERA;


		/// <summary>
		/// SAFE START
		/// </summary>
		public static int SafePOS = 0;
        /// <summary>
        /// Digits currently dialled on the keypad, one per slot. Safecrack step 11 wraps them into
        /// 0..99 and sends them to the movie.
        /// </summary>
        public static int SafeValue1 = 00;
        public static int SafeValue2 = 00;
        public static int SafeValue3 = 00;
        /// <summary>
        /// Safe code rolled once in FindCode when KEYCARD_GOT turns true. It is sent to the player
        /// by text in LocateSafe and again as a reminder during cracking.
        /// </summary>
        public static int RNGSafe1 = 00;
        public static int RNGSafe2 = 00;
        public static int RNGSafe3 = 00;
        /// <summary>
        /// Code the dialled digits must equal. SetSafeTarget copies it from RNGSafe1..3 when the
        /// player starts cracking.
        /// </summary>
        public static int SafeTargetValue1 = 00;
        public static int SafeTargetValue2 = 00;
        public static int SafeTargetValue3 = 00;
        /// <summary>
        /// Handle returned by ADD_ROPE in rappel step 0. Rappel step 2 deletes the rope through a
        /// pointer to a copy of it.
        /// </summary>
        public static int Rope;
        /// <summary>
        /// Sound id of the klaxon, kept so Stop_Alarm can end that exact sound.
        /// </summary>
        public static int AlarmSoundID;
		/// <summary>
		/// SAFE END
		/// </summary>
        public static int CodeTextAgainTimer = 0;
        /// <summary>
        /// GameTime in milliseconds at which the walk-up camera pan ends and WalkUp may continue.
        /// </summary>
        public static int WalkTimer = 0;
        /// <summary>
        /// GameTime deadline for the timed keycard press, set to 2500 ms after the swipe loop
        /// starts.
        /// </summary>
        public static int iLocal_780;
        /// <summary>
        /// Holds "pass" or "fail" from step 3 of InsertKeycard, and picks the outcome animation and
        /// voice line in steps 4 and 5.
        /// </summary>
        public static string func_string_anim;
        public static int Fail_RNG;
		/// <summary>
		/// NAudio-backed player for the keycard voice line. Each attempt replaces it with a new
		/// instance.
		/// </summary>
		public static SoundPlayer KeycardLine;
		public static SoundPlayer Rappel;
		/// <summary>
		/// Set once a mask choice is made in _EQUIP_MASK. Guard_Controller keeps showing the mask
		/// prompt after an alert until this is true.
		/// </summary>
		public static bool MASK_ON = false;
		/// <summary>
		/// At 0, the enter-car prompt shows near the car. It becomes -1 once the player is tasked
		/// to enter, so the prompt stops, and CleanUp resets it.
		/// </summary>
		public static int PlayerEnterCar = 0;

		/// <summary>
		/// Stored in search step 0 because step 1 runs on a later tick and builds its scene from
		/// the start point computed here.
		/// </summary>
		public static Vector3 search_body_INITIAL_OFFSET_POSITION;
        public static Vector3 search_body_INITIAL_OFFSET_ROTATION;
		public static SoundPlayer SAFE_DONE;

		/// <summary>
		/// Main stages in play order. WaitRappel does nothing itself; rappel step 2 moves the
		/// mission on to GetTGGCar, and IntroPlays returns to NotOnAgencyHeist after CleanUp.
		/// </summary>
		public enum MissionCase { NotOnAgencyHeist, AgencyStart, GoToOffice, WalkUp, FindCode, LocateSafe, Crack, LootOrLeave, WaitRappel, GetTGGCar, IntroPlays }
		public static MissionCase MissionProgress;

		/// <summary>
		/// Created fresh each time the mission starts. AgencyStart draws it every tick until it
		/// reports it is no longer active.
		/// </summary>
		LanviTec.Scaleforms.TalmeraScaleforms.MissionStartWall HeistStartWall;
		/// <summary>
		/// GameTime deadline for the current cutscene shot. Each intro step waits for it to pass
		/// before setting up the next shot and a new deadline.
		/// </summary>
		public int CutsceneTimer = 0;


		/// <summary>
		/// While true, the Tick handler draws the full-screen credits movie first on every frame.
		/// Intro step 1 sets it.
		/// </summary>
		public bool DRAW_CREDITS = false;

		#endregion

		public TheAgencyHeist()
		{
			Tick += TheAgencyHeist_Tick;
			Aborted += TheAgencyHeist_Aborted;
		}

		/// <summary>
		/// Runs CleanUp when the host aborts the script, so the spawned props, peds, blips and
		/// cameras are deleted and the flags reset.
		/// </summary>
		private void TheAgencyHeist_Aborted(object sender, EventArgs e)
		{
			CleanUp();
		}

		public int checktaskrunned = 0;

		public static SneakyPed sneakyPed1;
		public static SneakyPed sneakyPed2;
		public static SneakyPed sneakyPed3;
		public static SneakyPed sneakyPed4;
		public static SneakyPed sneakyPed5;
		public static SneakyPed sneakyPed6;
		/// <summary>
		/// Render id of the "safe_01a" render target, fetched in Request_DIGITAL_SAFE_DISPLAY and
		/// used when step 11 of Safecrack draws the keypad onto it.
		/// </summary>
		public static int RenderID;

		/// <summary>
		/// Dresses the driver ped from the GetTGGCar stage by setting fixed drawables on component
		/// slots 0 to 11 and clearing prop slots 0 and 2 with -1. It runs once, right after that
		/// ped is created.
		/// </summary>
		public static void Set_Ped_TGG(Ped ped)
		{
			Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 0, 0, 0, 1);
			Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 1, 96, 0, 1);
			Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 2, 0, 0, 1);
			Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 3, 0, 0, 1);
			Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 4, 0, 0, 1);
			Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 5, 0, 0, 1);
			Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 6, 14, 0, 1);
			Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 7, 0, 0, 1);
			Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 8, 75, 0, 1);
			Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 9, 0, 0, 1);
			Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 10, 0, 0, 1);
			Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped, 11, 381, 0, 1);

			Function.Call(Hash.SET_PED_PROP_INDEX, ped, 0, -1, -1, 1);
			Function.Call(Hash.SET_PED_PROP_INDEX, ped, 2, -1, -1, 1);
			Function.Call(Hash.SET_PED_PROP_INDEX, ped, 2, -1, -1, 1);
		}

		/// <summary>
		/// Makes one random roll per call and spawns one loot stack at pos, turned about the
		/// vertical axis by heading, with collision off. Rolls 0 to 6 choose the cash model and 7
		/// to 10 the gold model; a roll of 3, for example, gives a cash stack. Each branch blocks
		/// in 50 ms waits until its model loads, then records the prop in ExtraLootProps.
		/// AgencyStart calls it twice, once for each shelf spot.
		/// </summary>
		public static void Spawn_RNG_Extra_Loot(Vector3 pos, float heading)
		{
			int RNGCash = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 10);

			if (RNGCash == 0)
			{
				Model model1 = new Model("h4_prop_h4_cash_stack_01a");
				model1.Request(10000);
				if (model1.IsValid && model1.IsInCdImage)
				{
					while (!model1.IsLoaded)
						Script.Wait(50);
					// Pitch and roll are zero, so heading is the only rotation the stack gets.
					Prop CashProp = World.CreateProp(model1, pos, new Vector3(0f, 0f, heading), false, false);
					CashProp.IsCollisionEnabled = false;
					if (CashProp != null)
					{
						ExtraLootProps.Add(CashProp);
					}
				}
			}
			if (RNGCash == 1)
			{
				Model model1 = new Model("h4_prop_h4_cash_stack_01a");
				model1.Request(10000);
				if (model1.IsValid && model1.IsInCdImage)
				{
					while (!model1.IsLoaded)
						Script.Wait(50);
					Prop CashProp = World.CreateProp(model1, pos, new Vector3(0f, 0f, heading), false, false);
					CashProp.IsCollisionEnabled = false;
					if (CashProp != null)
					{
						ExtraLootProps.Add(CashProp);
					}
				}
			}
			if (RNGCash == 2)
			{
				Model model1 = new Model("h4_prop_h4_cash_stack_01a");
				model1.Request(10000);
				if (model1.IsValid && model1.IsInCdImage)
				{
					while (!model1.IsLoaded)
						Script.Wait(50);
					Prop CashProp = World.CreateProp(model1, pos, new Vector3(0f, 0f, heading), false, false);
					CashProp.IsCollisionEnabled = false;
					if (CashProp != null)
					{
						ExtraLootProps.Add(CashProp);
					}
				}
			}
			if (RNGCash == 3)
			{
				Model model1 = new Model("h4_prop_h4_cash_stack_01a");
				model1.Request(10000);
				if (model1.IsValid && model1.IsInCdImage)
				{
					while (!model1.IsLoaded)
						Script.Wait(50);
					Prop CashProp = World.CreateProp(model1, pos, new Vector3(0f, 0f, heading), false, false);
					CashProp.IsCollisionEnabled = false;
					if (CashProp != null)
					{
						ExtraLootProps.Add(CashProp);
					}
				}
			}
			if (RNGCash == 4)
			{
				Model model1 = new Model("h4_prop_h4_cash_stack_01a");
				model1.Request(10000);
				if (model1.IsValid && model1.IsInCdImage)
				{
					while (!model1.IsLoaded)
						Script.Wait(50);
					Prop CashProp = World.CreateProp(model1, pos, new Vector3(0f, 0f, heading), false, false);
					CashProp.IsCollisionEnabled = false;
					if (CashProp != null)
					{
						ExtraLootProps.Add(CashProp);
					}
				}
			}
			if (RNGCash == 5)
			{
				Model model1 = new Model("h4_prop_h4_cash_stack_01a");
				model1.Request(10000);
				if (model1.IsValid && model1.IsInCdImage)
				{
					while (!model1.IsLoaded)
						Script.Wait(50);
					Prop CashProp = World.CreateProp(model1, pos, new Vector3(0f, 0f, heading), false, false);
					CashProp.IsCollisionEnabled = false;
					if (CashProp != null)
					{
						ExtraLootProps.Add(CashProp);
					}
				}
			}
			if (RNGCash == 6)
			{
				Model model1 = new Model("h4_prop_h4_cash_stack_01a");
				model1.Request(10000);
				if (model1.IsValid && model1.IsInCdImage)
				{
					while (!model1.IsLoaded)
						Script.Wait(50);
					Prop CashProp = World.CreateProp(model1, pos, new Vector3(0f, 0f, heading), false, false);
					CashProp.IsCollisionEnabled = false;
					if (CashProp != null)
					{
						ExtraLootProps.Add(CashProp);
					}
				}
			}
			// From roll 7 upward the gold stack model is used; the load, spawn and record steps
			// match the cash branches.
			if (RNGCash == 7)
			{
				Model model1 = new Model("h4_prop_h4_gold_stack_01a");
				model1.Request(10000);
				if (model1.IsValid && model1.IsInCdImage)
				{
					while (!model1.IsLoaded)
						Script.Wait(50);
					Prop CashProp = World.CreateProp(model1, pos, new Vector3(0f, 0f, heading), false, false);
					CashProp.IsCollisionEnabled = false;
					if (CashProp != null)
					{
						ExtraLootProps.Add(CashProp);
					}
				}
			}
			if (RNGCash == 8)
			{
				Model model1 = new Model("h4_prop_h4_gold_stack_01a");
				model1.Request(10000);
				if (model1.IsValid && model1.IsInCdImage)
				{
					while (!model1.IsLoaded)
						Script.Wait(50);
					Prop CashProp = World.CreateProp(model1, pos, new Vector3(0f, 0f, heading), false, false);
					CashProp.IsCollisionEnabled = false;
					if (CashProp != null)
					{
						ExtraLootProps.Add(CashProp);
					}
				}
			}
			if (RNGCash == 9)
			{
				Model model1 = new Model("h4_prop_h4_gold_stack_01a");
				model1.Request(10000);
				if (model1.IsValid && model1.IsInCdImage)
				{
					while (!model1.IsLoaded)
						Script.Wait(50);
					Prop CashProp = World.CreateProp(model1, pos, new Vector3(0f, 0f, heading), false, false);
					CashProp.IsCollisionEnabled = false;
					if (CashProp != null)
					{
						ExtraLootProps.Add(CashProp);
					}
				}
			}
			if (RNGCash == 10)
			{
				Model model1 = new Model("h4_prop_h4_gold_stack_01a");
				model1.Request(10000);
				if (model1.IsValid && model1.IsInCdImage)
				{
					while (!model1.IsLoaded)
						Script.Wait(50);
					Prop CashProp = World.CreateProp(model1, pos, new Vector3(0f, 0f, heading), false, false);
					CashProp.IsCollisionEnabled = false;
					if (CashProp != null)
					{
						ExtraLootProps.Add(CashProp);
					}
				}
			}
		}

		/// <summary>
		/// Places the safe at one of six fixed spots with a fixed heading, chosen by SafeRNG from 1
		/// to 6. For example, SafeRNG 3 puts it at (-1015.026, -412.85, 71.461) facing 297.63
		/// degrees. For any other value Safe keeps its previous reference. AgencyStart freezes the
		/// result, and Guard_Controller refreezes it each tick.
		/// </summary>
		public static void Spawn_Safe()
		{
			if (SafeRNG == 1)
			{
				Safe = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_safe_01a"), new Vector3(-1029.5f, -433.5005f, 66.66403f), new Vector3(0, 0, 117.257f), false, false);
			}
			if (SafeRNG == 2)
			{
				Safe = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_safe_01a"), new Vector3(-1026.701f, -419.9755f, 66.66145f), new Vector3(0, 0, 27.53702f), false, false);
			}
			if (SafeRNG == 3)
			{
				Safe = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_safe_01a"), new Vector3(-1015.026f, -412.85f, 71.46098f), new Vector3(0, 0, 297.6316f), false, false);
			}
			if (SafeRNG == 4)
			{
				Safe = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_safe_01a"), new Vector3(-1007.27f, -424.9f, 71.46098f), new Vector3(0, 0, 297f), false, false);
			}
			if (SafeRNG == 5)
			{
				Safe = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_safe_01a"), new Vector3(-1010.5f, -420f, 71.46098f), new Vector3(0, 0, 297f), false, false);
			}
			if (SafeRNG == 6)
			{
				Safe = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_safe_01a"), new Vector3(-1030.425f, -419.31f, 71.46098f), new Vector3(0, 0, 27.59798f), false, false);
			}
		}
		/// <summary>
		/// Registers the "safe_01a" render target, links it to the model given by the fixed hash,
		/// and stores its id in RenderID. It then requests the keypad movie and spins on Wait(0)
		/// until it loads, so the Tick handler stalls until the movie is ready.
		/// </summary>
		public static void Request_DIGITAL_SAFE_DISPLAY()
        {
			// The target must be registered before LINK_NAMED_RENDERTARGET and
			// GET_NAMED_RENDERTARGET_RENDER_ID can find it by name.
			Function.Call(Hash.REGISTER_NAMED_RENDERTARGET, "safe_01a", 0); // GRAPHICS::REGISTER_NAMED_RENDERTARGET
            Function.Call(Hash.LINK_NAMED_RENDERTARGET, 1098122770); // GRAPHICS::LINK_NAMED_RENDERTARGET
			RenderID =Function.Call<int>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, "safe_01a"); // GRAPHICS::GET_NAMED_RENDERTARGET_RENDER_ID
			DIGITAL_SAFE_DISPLAY = Function.Call<int>((Hash)0x65E7E78842E74CDB, "DIGITAL_SAFE_DISPLAY");
			while(!Function.Call<bool>(Hash.HAS_SCALEFORM_MOVIE_LOADED, DIGITAL_SAFE_DISPLAY))
			{
				Script.Wait(0);
			}
		}
		/// <summary>
		/// Stops the klaxon by its stored id. CleanUp calls this on every run, whether or not the
		/// alarm ever started.
		/// </summary>
		public static void Stop_Alarm()
        {
			Function.Call(Hash.STOP_SOUND, AlarmSoundID);
		}
		/// <summary>
		/// Releases the render target if it is registered, then marks the keypad movie as no longer
		/// needed. That native takes a pointer to the handle, so the field is copied into a local
		/// and the local's address is passed, which needs the unsafe context.
		/// </summary>
		public static unsafe void Delete_DIGITAL_SAFE_DISPLAY()
        {
			if (Function.Call<bool>(Hash.IS_NAMED_RENDERTARGET_REGISTERED, "safe_01a"))
			{
				Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "safe_01a"); // RELEASE_NAMED_RENDERTARGET
			}
			int scaleform = DIGITAL_SAFE_DISPLAY;
            Function.Call(Hash.SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED, (void*)&scaleform); // SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED
			// Zeroed so later loaded checks and the next request start from an empty handle.
			DIGITAL_SAFE_DISPLAY = 0;
        }
		/// <summary>
		/// Copies the code the player must dial into the three target fields. Safecrack step 0
		/// calls it with RNGSafe1..3 just before the enter animation.
		/// </summary>
		public static void SetSafeTarget(int value1, int value2, int value3)
        {
			SafeTargetValue1 = value1;
			SafeTargetValue2 = value2;
			SafeTargetValue3 = value3;
        }
		/// <summary>
		/// Advances the keycard swipe by one step per call, anchored to the prop passed in, which
		/// Guard_Controller supplies as Keypad. Step 0 prompts and positions the player, 1 starts
		/// the enter scene, 2 loops it and opens a 2500 ms window, 3 reads the timed press, 4 plays
		/// pass or fail, and 5 ends on a pass or returns to step 1 on a fail.
		/// </summary>
		public static void InsertKeycard(Prop Keycard)
        {
			switch (InsertKeycardIndex)
			{
				case 0:
					// The prompt appears only while the player stands within 1 m of the keypad.
					if (Game.Player.Character.Position.DistanceTo(new Vector3(Keycard.Position.X, Keycard.Position.Y, Keycard.Position.Z)) < 1f)
					{
						Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to get in position to insert the keycard.");
						if (Game.IsControlJustPressed(GTAControl.Context))
						{
							// The audio bank is requested here so the Keycard_Success and
							// Keycard_Fail sounds in step 4 can play from it.
							Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEISTS_BIOLAB_FINALE_SOUNDS", false, -1);
							Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEISTS_BIOLAB_FINALE_SOUNDS", false, -1);
							Function.Call((Hash)0x7A2D8AD0A9EB9C3F, "DLC_HEISTS_BIOLAB_FINALE_SOUNDS", false, -1);
							Function.Call((Hash)0x7A2D8AD0A9EB9C3F, "DLC_HEISTS_BIOLAB_FINALE_SOUNDS", false, -1);

							LosSantosHeists.LoadDict(KeycardSwipeAnim);

							// Asks for the pose where the enter clip begins relative to the
							// keypad, so the slide leaves the player on that spot. The Wait(2000)
							// below holds the tick while the slide runs.
							Vector3 PlayerEnterPosition = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, KeycardSwipeAnim, "ped_a_enter", Keycard.Position.X, Keycard.Position.Y, Keycard.Position.Z, Keycard.Rotation.X, Keycard.Rotation.Y, Keycard.Rotation.Z, 0f, 2);
							Vector3 PlayerEnterRotation = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, KeycardSwipeAnim, "ped_a_enter", Keycard.Position.X, Keycard.Position.Y, Keycard.Position.Z, Keycard.Rotation.X, Keycard.Rotation.Y, Keycard.Rotation.Z, 0f, 2);
							Function.Call(Hash.TASK_PED_SLIDE_TO_COORD, Game.Player.Character, PlayerEnterPosition.X, PlayerEnterPosition.Y, PlayerEnterPosition.Z, PlayerEnterRotation.Z, 1.0f);
							Script.Wait(2000);

							// The card prop is spawned at the player with collision off; step 1
							// attaches it and drives it with the scene.
							Model model1 = new Model("hei_prop_hei_id_bio");
							model1.Request(10000);
							if (model1.IsValid && model1.IsInCdImage)
							{
								while (!model1.IsLoaded)
									Script.Wait(50);
								KeycardAnim = World.CreateProp(model1, Game.Player.Character.Position, false, false);
								KeycardAnim.IsCollisionEnabled = false;
							}
							InsertKeycardIndex = 1;
						}
					}
					break;

				case 1:
					// The card is attached with zero offset, and PLAY_SYNCHRONIZED_ENTITY_ANIM
					// then moves it with the player's hand clip.
					Function.Call(Hash.ATTACH_ENTITY_TO_ENTITY, KeycardAnim, Game.Player.Character, Function.Call<int>(Hash.GET_PED_BONE_INDEX, Game.Player.Character, 60309), 0f, 0f, 0f, 0f, 0f, 0f, false, false, false, false, 2, true); // ATTACH_ENTITY_TO_ENTITY
					// Every step builds a new scene at the keypad's position and rotation, so all
					// the clips share one origin.
					sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Keycard.Position.X, Keycard.Position.Y, Keycard.Position.Z, Keycard.Rotation.X, Keycard.Rotation.Y, Keycard.Rotation.Z, 2); // CREATE_SYNCHRONIZED_SCENE
					Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, KeycardSwipeAnim, "ped_a_enter", 4f, -15f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
					Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
					Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, KeycardAnim, sceneanim, "ped_a_enter_keycard", KeycardSwipeAnim, 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
					Function.Call((Hash)0x40FDEDB72F8293B2, KeycardAnim); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
					InsertKeycardIndex = 2;

					break;

				case 2:
					// The phase runs from 0 to 1, so a value above 0.999 means the enter clip has
					// finished.
					if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.999f)
					{
						sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Keycard.Position.X, Keycard.Position.Y, Keycard.Position.Z, Keycard.Rotation.X, Keycard.Rotation.Y, Keycard.Rotation.Z, 2); // CREATE_SYNCHRONIZED_SCENE
						Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, KeycardSwipeAnim, "ped_a_enter_loop", 4f, -15f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
						Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
						Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, KeycardAnim, sceneanim, "ped_a_enter_loop_keycard", KeycardSwipeAnim, 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
						Function.Call((Hash)0x40FDEDB72F8293B2, KeycardAnim); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
						// Looping keeps the player in the ready pose for as long as the timed
						// press takes.
						Function.Call(Hash.SET_SYNCHRONIZED_SCENE_LOOPED, sceneanim, true); // SET_SYNCHRONIZED_SCENE_LOOPED
						// The press window opens now and closes 2500 ms later.
						iLocal_780 = Game.GameTime + 2500;
						InsertKeycardIndex = 3;
					}
					break;

				case 3:
						Screen.ShowHelpTextThisFrame("You must insert your keycard ASAP. Press ~INPUT_CONTEXT~ to insert.");
						// The press time decides the outcome. If the loop starts at GameTime 40000
						// the deadline is 42500, so a press at 41800 passes and a press at 43000
						// fails. Both outcomes play the same insert clip and move to step 4.
						if(Game.IsControlJustPressed(GTAControl.Context) && Game.GameTime < iLocal_780)
						{
							sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Keycard.Position.X, Keycard.Position.Y, Keycard.Position.Z, Keycard.Rotation.X, Keycard.Rotation.Y, Keycard.Rotation.Z, 2); // CREATE_SYNCHRONIZED_SCENE
							Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, KeycardSwipeAnim, "ped_a_loop", 4f, -15f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
							Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
							Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, KeycardAnim, sceneanim, "ped_a_loop_keycard", KeycardSwipeAnim, 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
							Function.Call((Hash)0x40FDEDB72F8293B2, KeycardAnim); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
							Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEISTS_BIOLAB_FINALE_SOUNDS", false, -1);
							Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEISTS_BIOLAB_FINALE_SOUNDS", false, -1);

							func_string_anim = "pass";
							InsertKeycardIndex = 4;
						}
						else if (Game.IsControlJustPressed(GTAControl.Context) && Game.GameTime > iLocal_780)
						{
							sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Keycard.Position.X, Keycard.Position.Y, Keycard.Position.Z, Keycard.Rotation.X, Keycard.Rotation.Y, Keycard.Rotation.Z, 2); // CREATE_SYNCHRONIZED_SCENE
							Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, KeycardSwipeAnim, "ped_a_loop", 4f, -15f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
							Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
							Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, KeycardAnim, sceneanim, "ped_a_loop_keycard", KeycardSwipeAnim, 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
							Function.Call((Hash)0x40FDEDB72F8293B2, KeycardAnim); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
							Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEISTS_BIOLAB_FINALE_SOUNDS", false, -1);
							Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEISTS_BIOLAB_FINALE_SOUNDS", false, -1);
							func_string_anim = "fail";
							InsertKeycardIndex = 4;
						}

					break;
				case 4:
					if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.999f)
					{
						// The first glass door is unfrozen here, before the outcome is checked.
						sf_prop_sf_door_glass_01a.IsPositionFrozen = false;
						if (func_string_anim == "pass")
						{
							Function.Call(Hash.PLAY_SOUND_FROM_ENTITY, -1, "Keycard_Success", Keycard, "DLC_HEISTS_BIOLAB_FINALE_SOUNDS", true, 10);//PLAY_SOUND_FROM_ENTITY
							sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Keycard.Position.X, Keycard.Position.Y, Keycard.Position.Z, Keycard.Rotation.X, Keycard.Rotation.Y, Keycard.Rotation.Z, 2); // CREATE_SYNCHRONIZED_SCENE
							Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, KeycardSwipeAnim, "ped_a_pass", 4f, -15f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
							Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
							Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, KeycardAnim, sceneanim, "ped_a_pass_keycard", KeycardSwipeAnim, 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
							Function.Call((Hash)0x40FDEDB72F8293B2, KeycardAnim); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
							
							KeycardLine = new SoundPlayer(@"scripts\LSHeistsAssets\Agency\PASS.mp3");
							KeycardLine.Play(0.5f);
							InsertKeycardIndex = 5;
						}
						else
						{
							Function.Call(Hash.PLAY_SOUND_FROM_ENTITY, -1, "Keycard_Fail", Keycard, "DLC_HEISTS_BIOLAB_FINALE_SOUNDS", true, 10);//PLAY_SOUND_FROM_ENTITY
							sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, Keycard.Position.X, Keycard.Position.Y, Keycard.Position.Z, Keycard.Rotation.X, Keycard.Rotation.Y, Keycard.Rotation.Z, 2); // CREATE_SYNCHRONIZED_SCENE
							Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, KeycardSwipeAnim, "ped_a_fail_a", 4f, -15f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
							Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
							Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, KeycardAnim, sceneanim, "ped_a_fail_a_keycard", KeycardSwipeAnim, 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
							Function.Call((Hash)0x40FDEDB72F8293B2, KeycardAnim); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
							// The roll goes into the FAIL_ file name to choose which failure voice
							// line plays.
							int failLine = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 3);
							KeycardLine = new SoundPlayer(@"scripts\LSHeistsAssets\Agency\FAIL_" + failLine + ".mp3");
							KeycardLine.Play(0.5f);
							InsertKeycardIndex = 5;
						}
					}
					break;
				case 5:
					// On a pass, once the clip ends the card prop is detached and deleted, the
					// player's tasks are cleared, and the index goes to -1 so the swipe stops.
					if(Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.999f && func_string_anim == "pass")
                    {
						if (KeycardAnim.IsAttachedTo(Game.Player.Character))
						{
							KeycardAnim.Detach();
						}
						if (!KeycardAnim.IsAttachedTo(Game.Player.Character))
						{
							KeycardAnim?.Delete();
						}
                        Game.Player.Character.Task.ClearAll();
						Notification.Show("You unlocked the security door");
						InsertKeycardIndex = -1;
					}
					else if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.999f && func_string_anim == "fail")
					{
						InsertKeycardIndex = 1;
					}
					break;
			}
		}
		/// <summary>
		/// Loads the keypad movie without setting up the render target, blocking on Wait(0) until
		/// it reports loaded. It overwrites DIGITAL_SAFE_DISPLAY like the other request method.
		/// </summary>
		public static void Request_Safe_Scale()
        {
			DIGITAL_SAFE_DISPLAY = Function.Call<int>((Hash)0x65E7E78842E74CDB, "DIGITAL_SAFE_DISPLAY");
			while (!GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(DIGITAL_SAFE_DISPLAY))
			{
				Script.Wait(0);
			}
		}
		/// <summary>
		/// Runs the safe minigame one step per call from the Crack stage, anchored on the safe
		/// prop. The keypad movie is drawn first whenever KEEP_DRAW_SAFE is set. Step 11 reads
		/// input every tick: up and down change the digit under the cursor, left and right move the
		/// cursor, Attack checks the code, and FrontendDelete walks away. The other steps wait on
		/// scene phases. A success ends with the payout and SAFE_CRACKED set, and leaving returns
		/// the sequence to the prompt.
		/// </summary>
		public static void Safecrack(Prop safe)
		{
			if (KEEP_DRAW_SAFE)
			{
				// Draws the keypad movie at a small on-screen rectangle using the render id held
				// by TalmeraScaleforms.handle.
				Function.Call((Hash)0xE6A9F00D4240B519, DIGITAL_SAFE_DISPLAY, 1); // SET_SCALEFORM_MOVIE_TO_USE_SUPER_LARGE_RT
				Function.Call(Hash.SET_TEXT_RENDER_ID, TalmeraScaleforms.handle); // SET_TEXT_RENDER_ID
				Function.Call((Hash)0x61BB1D9B3A95D802, 4); // SET_SCRIPT_GFX_DRAW_ORDER
				Function.Call(Hash.SET_SCRIPT_GFX_DRAW_BEHIND_PAUSEMENU, 1); // SET_SCRIPT_GFX_DRAW_BEHIND_PAUSEMENU
				Function.Call(Hash.DRAW_SCALEFORM_MOVIE, DIGITAL_SAFE_DISPLAY, 0.06f, 0.06f, 0.1f, 0.14f, 0, 0, 255, 255); // DRAW_SCALEFORM_MOVIE
			}
			switch(safecrackint)
			{
				case 0:
					// The prompt appears within 1.5 m of the safe, which is a larger radius than
					// the keypad uses.
					if (Game.Player.Character.Position.DistanceTo(new Vector3(safe.Position.X, safe.Position.Y, safe.Position.Z)) < 1.5f)
					{
						Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to crack safe");
						if (Game.IsControlJustPressed(GTAControl.Context))
						{
							if(DEFAULT_ANIMATED_CAMERA == null)
                            {
								DEFAULT_ANIMATED_CAMERA = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);
							}
							// The old movie and target are released before new ones are requested,
							// so a repeat attempt after walking away starts from fresh handles.
							Delete_DIGITAL_SAFE_DISPLAY();
							Request_DIGITAL_SAFE_DISPLAY();
							Script.Wait(500);
							// The target is fixed only now, from the code rolled in FindCode.
							SetSafeTarget(RNGSafe1, RNGSafe2, RNGSafe3);
							LosSantosHeists.LoadDict("anim@scripted@player@freemode@ig5_safe_crack@male@");
							Vector3 PlayerEnterPosition = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@scripted@player@freemode@ig5_safe_crack@male@", "enter_player", safe.Position.X, safe.Position.Y, safe.Position.Z, safe.Rotation.X, safe.Rotation.Y, safe.Rotation.Z, 0f, 2);
							Vector3 PlayerEnterRotation = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@scripted@player@freemode@ig5_safe_crack@male@", "enter_player", safe.Position.X, safe.Position.Y, safe.Position.Z, safe.Rotation.X, safe.Rotation.Y, safe.Rotation.Z, 0f, 2);
							Function.Call(Hash.TASK_PED_SLIDE_TO_COORD, Game.Player.Character, PlayerEnterPosition.X, PlayerEnterPosition.Y, PlayerEnterPosition.Z, PlayerEnterRotation.Z, 1.0f);
							Script.Wait(2000);
							
							safecrackint = 10;
						}
					}
					break;
				case 10:
					// The phone is disabled and put away for the whole minigame. Steps 15 and 16
					// allow it again.
					iFruit.IS_ALLOW = false;
					iFruit.DESTROY_MOBILE_PHONE();
					KEEP_DRAW_SAFE = true;
					OnTheGoLooting.trollygrabs.AddDuffel();
					sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, safe.Position.X, safe.Position.Y, safe.Position.Z, safe.Rotation.X, safe.Rotation.Y, safe.Rotation.Z, 2); // CREATE_SYNCHRONIZED_SCENE
					Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@player@freemode@ig5_safe_crack@male@", "enter_player", 4f, -15f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
					Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
					Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, safe, sceneanim, "enter_safe", "anim@scripted@player@freemode@ig5_safe_crack@male@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
					Function.Call((Hash)0x40FDEDB72F8293B2, safe); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
					Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "enter_cam", "anim@scripted@player@freemode@ig5_safe_crack@male@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_CAM_ANIM
					// The game view switches to the animated camera driven by the enter_cam clip,
					// and stays there until step 15 or 16 sets it back to null.
					World.RenderingCamera = DEFAULT_ANIMATED_CAMERA;
					Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", -1);
					Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
					Function.Call((Hash)0x77ED170667F50170, "DLC_HEI4/DLCHEI4_GENERIC_01", false); // RELEASE_NAMED_SCRIPT_AUDIO_BANK
					Function.Call((Hash)0x77ED170667F50170, "DLC_HEI4/DLCHEI4_GENERIC_01", -1); // RELEASE_NAMED_SCRIPT_AUDIO_BANK
					safecrackint = 9;
					break;
				case 9:
					// Input begins only once the enter clip has finished and the keypad movie has
					// loaded. The reminder timer starts then, 30 s ahead.
					if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.999f && GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(DIGITAL_SAFE_DISPLAY))
					{
						CodeTextAgainTimer = Game.GameTime + 30000;
						safecrackint = 11;
					}
					break;
				case 11:
					// When the unnamed native returns true for the safe's model, the movie is
					// drawn onto RenderID. The text render id is then set back to the value
					// returned by a second unnamed native.
					if(Function.Call<bool>((Hash)0x113750538FA31298, Function.Call<Hash>(Hash.GET_ENTITY_MODEL, Safe)))
                    {
						
						Function.Call((Hash)0xE6A9F00D4240B519, DIGITAL_SAFE_DISPLAY, 1); // SET_SCALEFORM_MOVIE_TO_USE_SUPER_LARGE_RT
						Function.Call(Hash.SET_TEXT_RENDER_ID, RenderID); // SET_TEXT_RENDER_ID
						Function.Call((Hash)0x61BB1D9B3A95D802, 4); // SET_SCRIPT_GFX_DRAW_ORDER
						Function.Call(Hash.SET_SCRIPT_GFX_DRAW_BEHIND_PAUSEMENU, 1); // SET_SCRIPT_GFX_DRAW_BEHIND_PAUSEMENU
						Function.Call(Hash.DRAW_SCALEFORM_MOVIE, DIGITAL_SAFE_DISPLAY, 0.06f, 0.06f, 0.1f, 0.14f, 0, 0, 255, 255); // DRAW_SCALEFORM_MOVIE
						Function.Call(Hash.SET_TEXT_RENDER_ID, Function.Call<int>((Hash)0x52F0982D7FD156B6)); // SET_TEXT_RENDER_ID
					}
					// The three digits and the cursor slot go to the movie every tick, so it
					// always shows the current input.
					TalmeraScaleforms.CallFunction(DIGITAL_SAFE_DISPLAY, "SET_VALUE", 0, SafeValue1);
					TalmeraScaleforms.CallFunction(DIGITAL_SAFE_DISPLAY, "SET_VALUE", 1, SafeValue2);
					TalmeraScaleforms.CallFunction(DIGITAL_SAFE_DISPLAY, "SET_VALUE", 2, SafeValue3);
					TalmeraScaleforms.CallFunction(DIGITAL_SAFE_DISPLAY, "SET_CURSOR_POSITION", SafePOS);
					Screen.ShowHelpTextThisFrame("Press ~INPUT_ATTACK~ to enter current code. ~n~Use ~INPUT_MOVE_UP_ONLY~ or ~INPUT_MOVE_DOWN_ONLY~ to turn the lock. ~n~Press ~INPUT_FRONTEND_DELETE~ to leave.");
					// Texts the code again when the player lingers. Entering the loop at GameTime
					// 100000 sends the first text after 130000 and the next after 190000, since
					// each text pushes the timer 60 s on.
					if (Game.GameTime > CodeTextAgainTimer)
                    {
						iFruit.CREATE_TEXT("Rook", "You fucking forgot already? Jesus well your code is " + RNGSafe1 +" "+ RNGSafe2 +" "+ RNGSafe3 + "", "char_rook");
						CodeTextAgainTimer = Game.GameTime + 60000;
					}

					// The wrap runs at the top of each tick, before new input. An increment from
					// 99 leaves 100 for one tick, and the next tick turns it into 0; a decrement
					// from 0 becomes 99 the same way.
					if (SafeValue1 < 0)
					{
						SafeValue1 = 99;
					}
					if (SafeValue1 > 99)
					{
						SafeValue1 = 0;
					}
					if (SafeValue2 < 0)
					{
						SafeValue2 = 99;
					}
					if (SafeValue2 > 99)
					{
						SafeValue2 = 0;
					}
					if (SafeValue3 < 0)
					{
						SafeValue3 = 99;
					}
					if (SafeValue3 > 99)
					{
						SafeValue3 = 0;
					}
					// SafePOS picks which of the three digits the press changes, and a click sound
					// plays for every press.
					if (Game.IsControlJustPressed(GTAControl.MoveUpOnly))
					{
						if (SafePOS == 0)
						{
							SafeValue1 = SafeValue1 + 1;
						}
						if (SafePOS == 1)
						{
							SafeValue2 = SafeValue2 + 1;
						}
						if (SafePOS == 2)
						{
							SafeValue3 = SafeValue3 + 1;
						}
						Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Input_Code_Up", "Safe_Minigame_Sounds", true);//PLAY_SOUND_FRONTEND
					}
					// The turning clip restarts only once the previous clip has finished. Rapid
					// presses still change the digit but do not restart the animation.
					if (Game.IsControlJustPressed(GTAControl.MoveUpOnly) && Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.999f)
					{
						sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, safe.Position.X, safe.Position.Y, safe.Position.Z, safe.Rotation.X, safe.Rotation.Y, safe.Rotation.Z, 2); // CREATE_SYNCHRONIZED_SCENE
						Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@player@freemode@ig5_safe_crack@male@", "input_safe_code_right_player", 4f, -15f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
						Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
						Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, safe, sceneanim, "input_safe_code_right_safe", "anim@scripted@player@freemode@ig5_safe_crack@male@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
					}

					if (Game.IsControlJustPressed(GTAControl.MoveDownOnly))
					{
						if (SafePOS == 0)
						{
							SafeValue1 -= 1;
						}
						if (SafePOS == 1)
						{
							SafeValue2 -= 1;
						}
						if (SafePOS == 2)
						{
							SafeValue3 -= 1;
						}
						Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Input_Code_Down", "Safe_Minigame_Sounds", true);//PLAY_SOUND_FRONTEND
					}
					if (Game.IsControlJustPressed(GTAControl.MoveDownOnly) && Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.999f)
					{
						sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, safe.Position.X, safe.Position.Y, safe.Position.Z, safe.Rotation.X, safe.Rotation.Y, safe.Rotation.Z, 2); // CREATE_SYNCHRONIZED_SCENE
						Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@player@freemode@ig5_safe_crack@male@", "input_safe_code_left_player", 4f, -15f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
						Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
						Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, safe, sceneanim, "input_safe_code_left_safe", "anim@scripted@player@freemode@ig5_safe_crack@male@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
					}
					// The cursor wraps across the three slots: from slot 2, Right gives 3, which
					// becomes 0; from slot 0, Left gives -1, which becomes 2.
					if (Game.IsControlJustPressed(GTAControl.MoveRightOnly))
					{
						SafePOS = SafePOS + 1;
						if (SafePOS > 2)
						{
							SafePOS = 0;
						}
						if (SafePOS < 0)
						{
							SafePOS = 2;
						}
					}
					if (Game.IsControlJustPressed(GTAControl.MoveLeftOnly))
					{
						SafePOS = SafePOS - 1;
						if (SafePOS > 2)
						{
							SafePOS = 0;
						}
						if (SafePOS < 0)
						{
							SafePOS = 2;
						}
					}
					// Leaving is accepted only once the current clip has finished, so the exit
					// scene does not cut into a turn animation.
					if (Game.IsControlJustPressed(GTAControl.FrontendDelete) && Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.999f)
					{
						sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, safe.Position.X, safe.Position.Y, safe.Position.Z, safe.Rotation.X, safe.Rotation.Y, safe.Rotation.Z, 2); // CREATE_SYNCHRONIZED_SCENE
						Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@player@freemode@ig5_safe_crack@male@", "exit_player", 4f, -15f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
						Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
						Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, safe, sceneanim, "exit_safe", "anim@scripted@player@freemode@ig5_safe_crack@male@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
						Function.Call((Hash)0x40FDEDB72F8293B2, safe); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
						Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "exit_cam", "anim@scripted@player@freemode@ig5_safe_crack@male@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_CAM_ANIM

						safecrackint = 16;
					}

					
					// Attack succeeds only when all three digits equal their targets. The movie is
					// set to its success state and the sequence goes to step 14.
					if (Game.IsControlJustPressed(GTAControl.Attack) && SafeValue1 == SafeTargetValue1 && SafeValue2 == SafeTargetValue2 && SafeValue3 == SafeTargetValue3)
					{
						TalmeraScaleforms.CallFunction(DIGITAL_SAFE_DISPLAY, "SET_STATE", 1);
						Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Input_Code_Enter_Correct", "Safe_Minigame_Sounds", true);//PLAY_SOUND_FRONTEND
						safecrackint = 14;
					}
					else if (Game.IsControlJustPressed(GTAControl.Attack))
					{
						Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Input_Code_Enter_Wrong", "Safe_Minigame_Sounds", true);//PLAY_SOUND_FRONTEND
						sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, safe.Position.X, safe.Position.Y, safe.Position.Z, safe.Rotation.X, safe.Rotation.Y, safe.Rotation.Z, 2); // CREATE_SYNCHRONIZED_SCENE
						Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@player@freemode@ig5_safe_crack@male@", "fail_player", 4f, -15f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
						Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
						Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, safe, sceneanim, "fail_safe", "anim@scripted@player@freemode@ig5_safe_crack@male@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
						Function.Call((Hash)0x40FDEDB72F8293B2, safe); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
						Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "fail_cam", "anim@scripted@player@freemode@ig5_safe_crack@male@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_CAM_ANIM

						safecrackint = 12;
					}
					break;
				case 12:
					if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.999f)
					{
						safecrackint = 11;
					}
					break;

				case 14:
					// Spawns the cash prop at the player for the door-open scene. If the model is
					// not valid the sequence stays at 14 and retries on the next tick.
					Model model1 = new Model("m23_2_prop_m32_cashwrapped_01a");
					model1.Request(10000);
					if (model1.IsValid && model1.IsInCdImage)
					{
						while (!model1.IsLoaded)
							Script.Wait(50);
						cashbon = World.CreateProp(model1, Game.Player.Character.Position, false, false);
						cashbon.IsCollisionEnabled = false;

						safecrackint = 20;
				}
					break;
				case 20:
					// Waits for the current scene to pass 0.99, then opens the door with player,
					// safe, cash and camera all on one new scene.
					if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.99f)
					{
						sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, safe.Position.X, safe.Position.Y, safe.Position.Z, safe.Rotation.X, safe.Rotation.Y, safe.Rotation.Z, 2); // CREATE_SYNCHRONIZED_SCENE
						Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@player@freemode@ig5_safe_crack@male@", "door_open_player", 4f, -15f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
						Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
						Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, safe, sceneanim, "door_open_safe", "anim@scripted@player@freemode@ig5_safe_crack@male@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
						Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, cashbon, sceneanim, "door_open_cash_bond", "anim@scripted@player@freemode@ig5_safe_crack@male@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
						Function.Call((Hash)0x40FDEDB72F8293B2, safe); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
						Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "door_open_cam", "anim@scripted@player@freemode@ig5_safe_crack@male@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_CAM_ANIM
						Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", -1);
						Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "DLC_HEI4/DLCHEI4_GENERIC_01", false);
						Function.Call((Hash)0x77ED170667F50170, "DLC_HEI4/DLCHEI4_GENERIC_01", false); // RELEASE_NAMED_SCRIPT_AUDIO_BANK
						Function.Call((Hash)0x77ED170667F50170, "DLC_HEI4/DLCHEI4_GENERIC_01", -1); // RELEASE_NAMED_SCRIPT_AUDIO_BANK
						safecrackint = 21;
					}
					break;
				case 21:
					if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.999f)
					{
						sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, safe.Position.X, safe.Position.Y, safe.Position.Z, safe.Rotation.X, safe.Rotation.Y, safe.Rotation.Z, 2); // CREATE_SYNCHRONIZED_SCENE
						// The safe plays on its own scene while the player, cash and camera share
						// sceneanim. Step 15 checks only sceneanim's phase.
						sceneanim2 = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, safe.Position.X, safe.Position.Y, safe.Position.Z, safe.Rotation.X, safe.Rotation.Y, safe.Rotation.Z, 2); // CREATE_SYNCHRONIZED_SCENE
						Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@scripted@player@freemode@ig5_safe_crack@male@", "success_with_stack_bonds_player", 4f, -15f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
						Function.Call((Hash)0x40FDEDB72F8293B2, Game.Player.Character); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
						Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, safe, sceneanim2, "success_with_stack_bonds_safe", "anim@scripted@player@freemode@ig5_safe_crack@male@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
						Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, cashbon, sceneanim, "success_with_stack_bonds_cash_bond", "anim@scripted@player@freemode@ig5_safe_crack@male@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
						Function.Call((Hash)0x40FDEDB72F8293B2, safe); // FORCE_ENTITY_AI_AND_ANIMATION_UPDATE
						Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "success_with_stack_bonds_cam", "anim@scripted@player@freemode@ig5_safe_crack@male@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_CAM_ANIM
						Function.Call((Hash)0x77ED170667F50170, "DLC_HEI4/DLCHEI4_GENERIC_01", false); // RELEASE_NAMED_SCRIPT_AUDIO_BANK
						Function.Call((Hash)0x77ED170667F50170, "DLC_HEI4/DLCHEI4_GENERIC_01", -1); // RELEASE_NAMED_SCRIPT_AUDIO_BANK
						safecrackint = 15;
					}
					break;

				case 15:
					// Once the success clip is nearly done, the cash prop is deleted and a random
					// amount between 600000 and 900000 is added to Bar.take. For example, a roll
					// of 750000 on a take of 120000 makes 870000.
					if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.99f)
					{
						if (cashbon != null)
						{
							cashbon.Delete();
							cashbon = null;
						}

						int take = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 600000, 900000);
						Bar.take = Bar.take + take;

						Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "REMOTE_PLYR_CASH_COUNTER_INCREASE", "DLC_HEISTS_GENERAL_FRONTEND_SOUNDS");//PLAY_SOUND_FRONTEND
						Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "REMOTE_PLYR_CASH_COUNTER_COMPLETE", "DLC_HEISTS_GENERAL_FRONTEND_SOUNDS");//PLAY_SOUND_FRONTEND
						// Restores the gameplay camera, clears tasks and allows the phone again.
						// SAFE_CRACKED tells the Crack stage to move on, and -1 stops the
						// sequence.
						World.RenderingCamera = null;
						Game.Player.Character.Task.ClearAll();
						iFruit.IS_ALLOW = true;
						SAFE_CRACKED = true;
						SAFE_DONE = new SoundPlayer(@"scripts\LSHeistsAssets\Agency\SAFE_DONE.mp3");
						SAFE_DONE.Play(0.5f);
						safecrackint = -1;
					}
					break;
				case 16:
					// After the walk-away clip, the keypad movie is released, the view and phone
					// are restored, and the sequence goes back to step 0 so the prompt shows
					// again.
					if (Function.Call<float>(Hash.GET_SYNCHRONIZED_SCENE_PHASE, sceneanim) > 0.99f)
					{
						Delete_DIGITAL_SAFE_DISPLAY();
						World.RenderingCamera = null;
						Game.Player.Character.Task.ClearAll();
						iFruit.IS_ALLOW = true;
						safecrackint = 0;
					}
					break;
				case 13:
					break;
				case 17:
					break;
				case 18:
					break;
				case 19:
					break;
			}
		}
        /// <summary>
        /// Searches the given dead ped in three steps: 0 prompts and moves the player to the clip's
        /// start, 1 starts the search scene with the card prop, and 2 waits for it to end. Step 2
        /// then sets KEYCARD_GOT and stops at -1. FindCode calls it every tick with the handle of
        /// sneakyPed4.
        /// </summary>
        public static void SearchBodyAnim(Ped ped)
        {
			switch (SearchBodyIndex)
            {
				case 0:
					// Only a dead ped within 2 m can be searched.
					if (Game.Player.Character.Position.DistanceTo(ped.Position) < 2f && !ped.IsAlive)
					{
						Screen.ShowHelpText("Press ~INPUT_CONTEXT~ to search the guard", -1, true, false);
						if (Game.IsControlJustPressed(GTAControl.Context))
						{
							// The body is frozen so it stays in place while the search clip plays
							// beside it, and step 2 unfreezes it.
							ped.IsPositionFrozen = true;
			
							LosSantosHeists.LoadDict("anim@gangops@facility@servers@bodysearch@");

							// The start pose is computed from the body's position and heading
							// only, with pitch and roll passed as zero.
							search_body_INITIAL_OFFSET_POSITION = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_POSITION, "anim@gangops@facility@servers@bodysearch@", "player_search", ped.Position.X, ped.Position.Y, ped.Position.Z, 0f, 0f, ped.Rotation.Z, 0f, 2);
							search_body_INITIAL_OFFSET_ROTATION = Function.Call<Vector3>(Hash.GET_ANIM_INITIAL_OFFSET_ROTATION, "anim@gangops@facility@servers@bodysearch@", "player_search", ped.Position.X, ped.Position.Y, ped.Position.Z, 0f, 0f, ped.Rotation.Z, 0f, 2);
							Script.Wait(50);
							Game.Player.Character.Task.SlideTo(search_body_INITIAL_OFFSET_POSITION, search_body_INITIAL_OFFSET_ROTATION.ToHeading());
							// The Wait(3000) holds the tick while the player slides into place;
							// the card prop is then made at the body.
							Script.Wait(3000);
							Keycard = World.CreateProp(LosSantosHeists.RequestModel("h4_prop_h4_securitycard_01a"), ped.Position, ped.Rotation, false, false);
							if (Keycard != null)
							{
								Keycard.IsCollisionEnabled = false;
							}
							SearchBodyIndex = 1;
						}
					}
					break;

				case 1:
					// The scene origin is offset 0.8 and 0.2 from the computed start point on X
					// and Y, set at ground height under the body, with no rotation.
					sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, search_body_INITIAL_OFFSET_POSITION.X + 0.8f, search_body_INITIAL_OFFSET_POSITION.Y + 0.2f, World.GetGroundHeight(ped.Position), 0f, 0f, 0f, 2); // CREATE_SYNCHRONIZED_SCENE
					Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, "anim@gangops@facility@servers@bodysearch@", "player_search", 4f, -15f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
					Function.Call(Hash.PLAY_SYNCHRONIZED_ENTITY_ANIM, Keycard, sceneanim, "device_search", "anim@gangops@facility@servers@bodysearch@", 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_ENTITY_ANIM
					SearchBodyIndex = 2;

					break;
				case 2:
					// When the clip ends, the body is unfrozen and the card prop deleted.
					// KEYCARD_GOT is set and the index goes to -1 so the search does not repeat.
					if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.999f)
					{
						ped.IsPositionFrozen = false;
						if (Keycard != null)
						{
							Keycard.Delete();
							Keycard = null;
						}
						Game.Player.Character.Task.ClearAll();
						KEYCARD_GOT = true;
						SearchBodyIndex = -1;
					}
					break;
			}
		}
		/// <summary>
		/// Per-tick work shared by the FindCode, LocateSafe, Crack and LootOrLeave stages. It
		/// advances the keycard swipe and updates all six guards. On the first alert it starts the
		/// alarm once, and after an alert it shows the mask prompt until a mask is chosen. It also
		/// keeps the safe frozen.
		/// </summary>
		public static void Guard_Controller()
		{
			InsertKeycard(Keypad);

			sneakyPed1.CheckPed();
			sneakyPed2.CheckPed();
			sneakyPed3.CheckPed();
			sneakyPed4.CheckPed();
			sneakyPed5.CheckPed();
			sneakyPed6.CheckPed();

			// SneakyPed.Alerted may stay true for many ticks, and the SCRIPT_GUARDS_ALERTED latch
			// starts the klaxon and music only on the first of them. The klaxon plays from a fixed
			// point in the building.
			if (SneakyPed.Alerted && !SCRIPT_GUARDS_ALERTED)
            {
				AlarmSoundID = Function.Call<int>(Hash.GET_SOUND_ID);
				Function.Call<int>(Hash.PLAY_SOUND_FROM_COORD, AlarmSoundID, "Klaxon_02", -1020.286f, -427.3018f, 62.86113f, "ALARMS_SOUNDSET", true, 100f, 0);
				Function.Call(Hash.TRIGGER_MUSIC_EVENT, "TUNER_GUNFIGHT");
				SCRIPT_GUARDS_ALERTED = true;
            }
			// The prompt is repeated every tick after an alert until _EQUIP_MASK sets MASK_ON.
			if (SCRIPT_GUARDS_ALERTED && !MASK_ON)
            {
				_EQUIP_MASK();
            }

			// The safe is refrozen each tick in case its freeze was lost.
			if (Safe != null)
            {
				if (!Safe.IsPositionFrozen)
                {
					Safe.IsPositionFrozen = true;
                }
            }
        }
		/// <summary>
		/// Shows the mask prompt, and on a press picks a mask by the player model. The two freemode
		/// models get component slot 1 drawable 58 with a texture from a roll between 0 and 9. The
		/// three story characters get prop slot 0 with an index from a roll between 9 and 13. Any
		/// press sets MASK_ON, even for a model that matched none of these.
		/// </summary>
		public static void _EQUIP_MASK()
        {
			Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to equip mask");
			if (Game.IsControlJustPressed(GTAControl.Context))
			{
				if (Game.Player.Character.Model == PedHash.FreemodeMale01)
				{
					int Mask = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 9);
					Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 1, 58, Mask, 1);
				}
				if (Game.Player.Character.Model == PedHash.FreemodeFemale01)
				{
					int Mask = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 0, 9);
					Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character, 1, 58, Mask, 1);
				}

				if (Game.Player.Character.Model == PedHash.Franklin || Game.Player.Character.Model == PedHash.Michael || Game.Player.Character.Model == PedHash.Trevor)
				{
					int Mask = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 9, 13);
					Function.Call(Hash.SET_PED_PROP_INDEX, Game.Player.Character, 0, Mask, 0, 1);
				}
				MASK_ON = true;
			}
		}
        /// <summary>
        /// Forwards its arguments, in the order given, to the unnamed native. Its one caller is
        /// intro step 3, which passes the car's "bonnet" bone index.
        /// </summary>
        public void ATTACH_CAM_TO_VEHICLE_BONE(Camera cam, Vehicle vehicle, int boneIndex, bool relativeRotation, float rotX, float rotY, float rotZ, float offsetX, float offsetY, float offsetZ, bool fixedDirection)
		{
			Function.Call((Hash)0x8DB3F12A02CAEF72, cam, vehicle, boneIndex, relativeRotation, rotX, rotY, rotZ, offsetX, offsetY, offsetZ, fixedDirection);
		}
        /// <summary>
        /// Runs once per frame. It draws the credits if enabled, then advances the elevator, rappel
        /// and intro machines, and handles the mission stage last. Because the stage comes last, it
        /// sees any index a helper changed earlier in the same tick.
        /// </summary>
        private unsafe void TheAgencyHeist_Tick(object sender, EventArgs e)
        {
			if (DRAW_CREDITS)
			{
				TalmeraScaleforms.DrawScaleformMovieFull(TalmeraScaleforms.Credits);
			}
			switch (ElevatorSwitch)
            {
				// The first tick creates the animated camera and the next one moves to step 1, so
				// the camera exists before the scene is played on it.
				case 0:
					LosSantosHeists.HudandRadar(false, false);
					LosSantosHeists.LoadDict(ANIM_DOOR_TRANS_ELEVATOR);
					if (DEFAULT_ANIMATED_CAMERA == null)
					{
						DEFAULT_ANIMATED_CAMERA = Function.Call<Camera>(Hash.CREATE_CAM, "DEFAULT_ANIMATED_CAMERA", 0);
					}
					else
					{
						ElevatorSwitch = 1;
					}
					break;

				case 1:
					// The scene sits at a fixed spot by the top elevator and plays the player's
					// walk and the matching camera clip.
					sceneanim = Function.Call<int>(Hash.CREATE_SYNCHRONIZED_SCENE, -1028.994f, -436.6524f, 72.46614f, 0f, 0f, 116.1392f); // CREATE_SYNCHRONIZED_SCENE
					Function.Call(Hash.TASK_SYNCHRONIZED_SCENE, Game.Player.Character, sceneanim, ANIM_DOOR_TRANS_ELEVATOR, "walk_left_player1", 1f, -1f, 3341, 16, 1148846080, 0); // TASK_SYNCHRONIZED_SCENE
					Function.Call(Hash.PLAY_SYNCHRONIZED_CAM_ANIM, DEFAULT_ANIMATED_CAMERA, sceneanim, "walk_left_cam", ANIM_DOOR_TRANS_ELEVATOR, 1f, -1f, 0, 1148846080); // PLAY_SYNCHRONIZED_CAM_ANIM
					World.RenderingCamera = DEFAULT_ANIMATED_CAMERA;
					ElevatorSwitch = 2;
					break;

				case 2:
					// When this clip ends, the index becomes 3 in this same tick. The LootOrLeave
					// stage, which runs later in the tick, sees the 3 and starts the rappel, and
					// step 3 restores the view on the next tick.
					if (Anims.GET_SYNCHRONIZED_SCENE_PHASE(sceneanim) > 0.999f)
					{
						ElevatorSwitch = 3;
					}
					break;

				case 3:
					// Gives the view back to the gameplay camera, shows the HUD and radar again,
					// and deletes the animated camera before going idle.
					World.RenderingCamera = null;
					LosSantosHeists.HudandRadar(true, true);
					if (DEFAULT_ANIMATED_CAMERA != null)
					{
						DEFAULT_ANIMATED_CAMERA.Delete();
					}
					ElevatorSwitch = -1;
					break;
			}
			switch (RappelSwitch)
			{
				// Step 0 repeats each tick until the rope textures report loaded. Only then does
				// it build the camera and rope, so the rope is never added before its textures.
				case 0:
					LosSantosHeists.HudandRadar(false, false);
					Game.Player.Character.CanSwitchWeapons = false;
					Game.Player.Character.Weapons.Select(WeaponHash.Unarmed);
					Function.Call(Hash.ROPE_LOAD_TEXTURES); // ROPE_LOAD_TEXTURES


					if (Function.Call<bool>(Hash.ROPE_ARE_TEXTURES_LOADED) == true)
					{
						if (RappelCam == null)
						{
							// The camera is created once at the player, given a hand shake, and
							// attached above and behind the player for the descent.
							RappelCam = World.CreateCamera(Game.Player.Character.Position, new Vector3(-60, 0, 26), 40);
						}
						if (RappelCam != null)
						{
							RappelCam.Shake(CameraShake.Hand, 1f);
							RappelCam.AttachTo(Game.Player.Character, new Vector3(0.277f, -2.0f, 3.0f));
							World.RenderingCamera = RappelCam;
						}
						// Adds the rope at a fixed roof anchor, moves the player below it, and
						// binds the player to the rope with the rappel clipset through the unnamed
						// native. The rope's last vertex is pinned to a fixed point.
						Rope = Function.Call<int>(Hash.ADD_ROPE, -1010.07f, -437.8352f, 74.493f, 0.0f, 0.0f, 26f, 50.0f, 7, 100.0f, 100f, 0.5f, false, false, true, 10f, false, 0);
						Function.Call(Hash.SET_ENTITY_COORDS, Game.Player.Character, -1010.07f, -437.696f, 70f, true, false, false, true);
						Function.Call((Hash)0xEAF66ACDDC794793, Game.Player.Character, -1010.07f, -437.8352f, 74.493f, -1010.07f, -437.8352f, 74.493f, 40.74f, Rope, "clipset@anim_heist@hs3f@ig1_rappel@male", 1);
						Function.Call(Hash.PIN_ROPE_VERTEX, Rope, (Function.Call<int>(Hash.GET_ROPE_VERTEX_COUNT, Rope) - 1), -87.9637f, -845.5228f, 206.5783f);
						Function.Call((Hash)0xDC57A637A20006ED, Rope, 0);
						Function.Call((Hash)0x1461C72C889E343E, Rope);
						Rappel = new SoundPlayer(@"scripts\LSHeistsAssets\Agency\RAPPEL.mp3");
						Rappel.Play(0.5f);
						RappelSwitch = 1;
					}

					break;

				case 1:
					// Heading is forced to 26 degrees each tick, the same angle given to the rope.
					Function.Call(Hash.SET_ENTITY_HEADING, Game.Player.Character, 26f); // SET_ENTITY_HEADING
					Screen.ShowSubtitle("Rappel down The Agency building.", 2500);
					Screen.ShowHelpTextThisFrame("Hold ~INPUT_MOVE_DOWN_ONLY~ to rappel down. ~n~Press ~INPUT_SPRINT~ to perform a short jump. ~n~Press ~INPUT_JUMP~ to perform a long jump.");

					// The descent ends when the player gets within 5 m of a fixed point at height
					// 40.5.
					if (Game.Player.Character.Position.DistanceTo(new Vector3(-1010.156f, -437.2853f, 40.5f)) < 5f)
					{
						RappelSwitch = 2;
					}
					break;
				// Fades out, restores control and the view, and deletes the rope. Mission control
				// then moves on to GetTGGCar, and the waits hold the tick during both fades.
				case 2:
					Screen.FadeOut(1000);
					Script.Wait(1000);
					Game.Player.Character.Task.ClearAll();
					World.RenderingCamera = null;
					LosSantosHeists.HudandRadar(true, true);
					Game.Player.Character.CanSwitchWeapons = true;
					// The rope natives take a pointer, so the handle is copied to a local and its
					// address passed.
					int num1 = Rope;
					if (Function.Call<bool>(Hash.DOES_ROPE_EXIST, (void*)&num1))
					{
						Function.Call(Hash.DELETE_ROPE, (void*)&num1);
					}
					Script.Wait(1000);
					Screen.FadeIn(1000);
					MissionProgress = MissionCase.GetTGGCar;
					RappelSwitch = -1;
					break;
			}
			switch (LSHeistsIntroIndex)
			{
				// Each shot waits until both cameras exist, then freezes control and starts the
				// car moving again. It pans from the first camera to the second, changes the
				// weather over 5 s, and sets a 5 s timer.
				case 0:
					if(IntroCam1 == null)
					{
						IntroCam1 = World.CreateCamera(new Vector3(-1045.33f, -387.44f, 37.90201f), new Vector3(0, 0, 144.524f), 40);
					}
					if(IntroCam2 == null)
					{
						IntroCam2 = World.CreateCamera(new Vector3(-1046.051f, -388.35f, 37.82202f), new Vector3(0, 0, 144.524f), 40);
					}
					if(IntroCam1 != null && IntroCam2 != null)
					{
						Game.Player.CanControlCharacter = false;
						Game.Player.Character.CanSwitchWeapons = false;
						TGGCar.StopBringingToHalt();
						IntroCam1.Shake(CameraShake.Hand, 1f);
						IntroCam2.Shake(CameraShake.Hand, 1f);
						World.RenderingCamera = IntroCam1;
						// Each shot uses the same pattern: render from the first camera,
						// interpolate toward the second over the given milliseconds, then render
						// the second. The next timer is set to the same duration.
						IntroCam1.InterpTo(IntroCam2, 5000, 1000, 1000);
						World.RenderingCamera = IntroCam2;
						World.TransitionToWeather(GTA.Weather.ExtraSunny, 5000f);
						CutsceneTimer = Game.GameTime + 5000;
						LSHeistsIntroIndex = 1;
					}
					break;
				case 1:
					// The clock moves 40 minutes on every tick this step runs. The step moves on
					// only when the 5 s timer has passed and the time of day is later than
					// 19:40:10.
					World.CurrentTimeOfDay = World.CurrentTimeOfDay + new TimeSpan(0, 40, 0);
					if (Game.GameTime > CutsceneTimer && World.CurrentTimeOfDay > new TimeSpan(19, 40, 10))
					{
						if (IntroDriveOffCam1 == null)
						{
							IntroDriveOffCam1 = World.CreateCamera(new Vector3(-1053.39f, -390.53f, 37), new Vector3(0, 0, 269.5165f), 40);
						}
						if (IntroDriveOffCam2 == null)
						{
							IntroDriveOffCam2 = World.CreateCamera(new Vector3(-1053.39f, -390.53f, 38.5f), new Vector3(0, 0, 299.5165f), 40);
						}
						if (IntroDriveOffCam1 != null && IntroDriveOffCam2 != null)
						{
							TGGCar.IsRadioEnabled = false;
							Score.TRIGGER_MUSIC_EVENT("FM_INTRO_START");
							IntroDriveOffCam1.Shake(CameraShake.Hand, 1f);
							IntroDriveOffCam2.Shake(CameraShake.Hand, 1f);
							World.RenderingCamera = IntroDriveOffCam1;
							IntroDriveOffCam1.InterpTo(IntroDriveOffCam2, 7000, 1000, 1000);
							World.RenderingCamera = IntroDriveOffCam2;

							// The driver is tasked to drive to a fixed destination at speed 40
							// with the given driving-style value.
							TGGPed.Task.DriveTo(TGGCar, new Vector3(-791.757f, 333.1292f, 85.02877f), -1f, 40f, (DrivingStyle)1074528293);

							// The credits movie is released and requested again before
							// DRAW_CREDITS is turned on, so the Tick handler draws a freshly
							// loaded movie. Each credit block is set up, filled and then shown.
							LanviTec.Scaleforms.TalmeraScaleforms.Delete_Credit_Scale();

							LanviTec.Scaleforms.TalmeraScaleforms.Request_Credit_Scale();

							DRAW_CREDITS = true;

							LanviTec.Scaleforms.TalmeraScaleforms.SetupCreditBlock(50.0f, 200.0f);

							LanviTec.Scaleforms.TalmeraScaleforms.AddRoleCreditBlock("Written by");

							LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Morgan Hale");

							LanviTec.Scaleforms.TalmeraScaleforms.AddRoleCreditBlock("Voice actors");

							LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Rook");

							LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Wren");

							LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Morgan Hale");

							LanviTec.Scaleforms.TalmeraScaleforms.ShowCreditBlock();

							CutsceneTimer = Game.GameTime + 7000;
							LSHeistsIntroIndex = 2;
						}
					}
					break;
				// IntroCam4 is created on one tick, and the else branch that plays the shot runs
				// only on a later tick, once both cameras exist.
				case 2:
					if(Game.GameTime > CutsceneTimer)
					{
						if (IntroCam3 == null)
						{
							IntroCam3 = World.CreateCamera(new Vector3(-1014.54f, -214.51f, 41.32004f), new Vector3(0, 0, 145.0015f), 40);
						}
						if (IntroCam4 == null)
						{
							IntroCam4 = World.CreateCamera(new Vector3(-1014.001f, -214.51f, 41.32004f), new Vector3(0, 0, 152.9999f), 40);
						}
						else if (IntroCam3 != null && IntroCam4 != null)
						{
							IntroCam3.Shake(CameraShake.Hand, 1f);
							IntroCam4.Shake(CameraShake.Hand, 1f);
							World.RenderingCamera = IntroCam3;
							IntroCam3.InterpTo(IntroCam4, 5000, 1000, 1000);
							World.RenderingCamera = IntroCam4;

							LanviTec.Scaleforms.TalmeraScaleforms.SetupCreditBlock(50.0f, 200.0f);

							LanviTec.Scaleforms.TalmeraScaleforms.AddRoleCreditBlock("Creator & Lead Developer");

							LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Avery Stone (AveryS)");

							LanviTec.Scaleforms.TalmeraScaleforms.AddRoleCreditBlock("Additonal Scripters");

							LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Pike");

							LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Drift_Nova");
						
							LanviTec.Scaleforms.TalmeraScaleforms.ShowCreditBlock();

							CutsceneTimer = Game.GameTime + 6000;
							LSHeistsIntroIndex = 3;
						}
					}
					break;
				// After 6 s the next credit block is shown. The hood camera is created at the car
				// on one tick and attached to the bonnet bone on the next, and that shot lasts 10
				// s.
				case 3:
					if (Game.GameTime > CutsceneTimer)
					{
						LanviTec.Scaleforms.TalmeraScaleforms.SetupCreditBlock(50f, 100.0f);

						LanviTec.Scaleforms.TalmeraScaleforms.AddRoleCreditBlock("QA Team - fucking hell I should fire these people");

						LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Wren");

						LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Kestrel");

						LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Bramble");

						LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Sol");

						LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Juniper");

						LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Harlow");

						LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Ember");

						LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Orin");

						LanviTec.Scaleforms.TalmeraScaleforms.ShowCreditBlock();
						if (IntroHoodCam == null)
						{
							IntroHoodCam = World.CreateCamera(TGGCar.Position, new Vector3(0, 0, 0 ), 40);
						}
						else
						{
							ATTACH_CAM_TO_VEHICLE_BONE(IntroHoodCam, TGGCar, Function.Call<int>(Hash.GET_ENTITY_BONE_INDEX_BY_NAME, TGGCar, "bonnet"), true, 0f, 0f, 160f, 0.6f, 0.4f, 0.1f, true);
							IntroHoodCam.Shake(CameraShake.Hand, 1f);
							World.RenderingCamera = IntroHoodCam;
							CutsceneTimer = Game.GameTime + 10000;
							LSHeistsIntroIndex = 4;
						}
					}
					break;
				// The last credit block is shown, the car is moved to a fixed spot facing 360
				// degrees, and an 8 s pan plays. The pan starts only once both cameras exist.
				case 4:
					if (Game.GameTime > CutsceneTimer)
					{
						LanviTec.Scaleforms.TalmeraScaleforms.SetupCreditBlock(50.0f, 100.0f);

						LanviTec.Scaleforms.TalmeraScaleforms.AddRoleCreditBlock("Special thanks to");

						LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Marlin");

						LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Thornback");

						LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Calder");

						LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("Rockstar INTEL");

						LanviTec.Scaleforms.TalmeraScaleforms.AddNameCreditBlock("GTAHouse");

						LanviTec.Scaleforms.TalmeraScaleforms.ShowCreditBlock();
						if (IntroCam5 == null)
                        {
							IntroCam5 = World.CreateCamera(new Vector3(-586.1875f, 4.759963f, 54.51003f), new Vector3(0, 0, 90f), 40);
                        }
						if (IntroCam6 == null)
						{
							IntroCam6 = World.CreateCamera(new Vector3(-589.1875f, 5.759963f, 54.51003f), new Vector3(0, 0, 100f), 40);
						}
						else if(IntroCam5 != null && IntroCam6 != null)
                        {
							IntroCam5.Shake(CameraShake.Hand, 1f);
							IntroCam6.Shake(CameraShake.Hand, 1f);
							World.RenderingCamera = IntroCam5;
							IntroCam5.InterpTo(IntroCam6, 8000, 1000, 1000);
							World.RenderingCamera = IntroCam6;
							TGGCar.Position = new Vector3(-794.1f, 307.5337f, 85.03197f);
							TGGCar.Rotation = new Vector3(0, 0, 360f);
							CutsceneTimer = Game.GameTime + 8000;
							LSHeistsIntroIndex = 5;
						}
					}
					break;
				// Clears the credits, stops the driver, and shows a fixed ending camera. The
				// ending camera is created on one tick and used on the next, when the passed
				// screen is flagged to start.
				case 5:
					if (Game.GameTime > CutsceneTimer)
					{
						LanviTec.Scaleforms.TalmeraScaleforms.CreditRemoveAll();

						TGGPed.Task.ClearAllImmediately();
						if (IntroEndingCam == null)
						{
							IntroEndingCam = World.CreateCamera(new Vector3(-796.8847f, 320.2092f, 85.30f), new Vector3(0, 0, 204f), 40);
						}
						else
						{
							IntroEndingCam.Shake(CameraShake.Hand, 1f);
							World.RenderingCamera = IntroEndingCam;
							Cline.Cine.CineOut();
							TalmeraScaleforms.missionpassedscreen = 1;
							LSHeistsIntroIndex = 6;
						}
					}
					break;
				case 6:
					// Draws the passed screen every tick with the current take. When it stops
					// showing, the take goes to the bank and 5000 RP is added, so a take of 870000
					// deposits 870000.
					TalmeraScaleforms.missionpassedscale("HUD_COLOUR_HSHARD", "The Agency Heist", Bar.take, 5000, 10, "PASSED", false, 0, 0, 0, 900000);
					if (!TalmeraScaleforms.scaleformshowing)
					{
						LanviTec.Heists.MPCash.ADD_BANK(Bar.take);
						LosSantosHeists.ADD_RP(5000);
						LSHeistsIntroIndex = 8;
					}
					break;
				case 8:
					// Tears down the cutscene: cameras, car and driver are removed, the score
					// stops, the screen fades in and control returns. Going to -1 releases the
					// IntroPlays stage.
					World.RenderingCamera = null;
					World.DestroyAllCameras();
					if (TGGCar != null)
					{
						TGGCar.Delete();
					}
					if (TGGPed != null)
					{
						TGGPed.Delete();
					}
					Score.STOP_GTAO_SCORE();
					LoadingPrompt.Hide();
					Script.Wait(500);
					Screen.FadeIn(1000);
					Game.Player.CanControlCharacter = true;
					Game.Player.Character.CanSwitchWeapons = true;
					LSHeistsIntroIndex = -1;
					break;
			}
			switch(MissionProgress)
            {
				case MissionCase.NotOnAgencyHeist:
					// Starting sets the global mission flag, requests the interior and begins the
					// heist start wall.
					if(TriggerAgencyHeist == 1)
                    {
						LosSantosHeists.ON_MISSION = true;

						Interiors.RequestAgencyHeist();

						HeistStartWall = new TalmeraScaleforms.MissionStartWall();
						HeistStartWall.Start();
						MissionProgress = MissionCase.AgencyStart;
					}
					break;
				case MissionCase.AgencyStart:

					// The wall is drawn each tick, and setup waits until it is no longer active.
					HeistStartWall.Wallcreator("The Agency Heist", "CELEB_HEIST", "HUD_COLOUR_HSHARD");
					if (!HeistStartWall.IS_WALL_ACTIVE())
					{
						// The unnamed native is called with 0 here and with 5 in CleanUp.
						Function.Call((Hash)0xAA5F02DB48D704B9, 0);
						Game.Player.WantedLevel = 0;
						// Rolls which fixed spot the safe uses before Spawn_Safe places it.
						SafeRNG = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 1, 6);
						Function.Call(Hash.TRIGGER_MUSIC_EVENT, "TUNER_SUSPENSE_START");
						Function.Call(Hash.TRIGGER_MUSIC_EVENT, "TUNER_SUSPENSE");
						Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "ALARM_KLAXON_02", false, -1);
						Function.Call((Hash)0x7A2D8AD0A9EB9C3F, "ALARM_KLAXON_02", false, -1);
						Spawn_Safe();
						Crate1 = World.CreateProp(LosSantosHeists.RequestModel("ba_prop_battle_crates_rifles_01a"), new Vector3(-1021.401f, -430.42f, 62.86203f), new Vector3(0f, 0f, 24.38546f), false, false);
						Crate2 = World.CreateProp(LosSantosHeists.RequestModel("ba_prop_battle_crates_rifles_01a"), new Vector3(-1017.781f, -433.644f, 62.86217f), new Vector3(0f, 0f, 307.3858f), false, false);
						Crate3 = World.CreateProp(LosSantosHeists.RequestModel("ch_prop_ch_crate_full_01a"), new Vector3(-1017.656f, -430.6f, 62.86005f), new Vector3(0f, 0f, 342.465f), false, false);

						// The keypad model load blocks in 50 ms waits. The keypad is the prop that
						// anchors the keycard swipe.
						Model model1 = new Model("m23_1_prop_m31_keypad_01a");
						model1.Request(10000);
						if (model1.IsValid && model1.IsInCdImage)
						{
							while (!model1.IsLoaded)
								Script.Wait(50);
							Keypad = World.CreateProp(model1, new Vector3(-1025.195f, -426.265f, 67.92046f), false, false);
							Keypad.Heading = 26.99998f;
						}
						// Crates, keypad and safe are frozen so they stay where they were placed.
						Crate1.IsPositionFrozen = true;
						Crate2.IsPositionFrozen = true;
						Crate3.IsPositionFrozen = true;
						Keypad.IsPositionFrozen = true;
						Safe.IsPositionFrozen = true;

						Spawn_RNG_Extra_Loot(new Vector3(-1021.03f, -420.791f, 67.478f), 25.4125f);
						Spawn_RNG_Extra_Loot(new Vector3(-1023.26f, -421.9165f, 67.478f), 25.4125f);

						// Resets the looting index and turns on the take display for this run.
						OnTheGoLooting.allgrabs.indexint = 0;
						Bar.CAN_DRAW_TAKE = true;

						// The intro call plays first; GoToOffice waits for iFruit.ON_CALL to turn
						// false before it shows the blip.
						iFruit.SETUP_PHONECALL("Rook", "char_rook", "INCOMING CALL", "CONNECTED", false, 2000, 1000, @"scripts\LSHeistsAssets\Agency\INTRO.mp3");
						MissionProgress = MissionCase.GoToOffice;
					}
					break;
				case MissionCase.GoToOffice:
					
					if (!iFruit.ON_CALL)
						if (GoToAgencyBlip == null)
						{
							GoToAgencyBlip = World.CreateBlip(new Vector3(-1064.206f, -426.0900f, 35.648010f));
							GoToAgencyBlip.Sprite = (BlipSprite)826;
							GoToAgencyBlip.Color = (BlipColor)66;
							GoToAgencyBlip.IsFlashing = true;
							GoToAgencyBlip.FlashTimeLeft = 5000;
							LosSantosHeists.AddBlipList(GoToAgencyBlip);
						}
						else if (GoToAgencyBlip != null)
						{
							Screen.ShowSubtitle("Go to the ~y~Rockford Hills Agency.", 2500);
							// Within 10 m of the blip it is removed, the player is hidden, and a 6
							// s camera pan starts. WalkTimer is matched to that pan.
							if (Game.Player.Character.Position.DistanceTo(GoToAgencyBlip.Position) < 10f)
							{
								Audio.PlaySoundFrontend("CHECKPOINT_PERFECT", "HUD_MINI_GAME_SOUNDSET");
								if (GoToAgencyBlip != null)
								{
									GoToAgencyBlip.Delete();
									GoToAgencyBlip = null;
								}
								LosSantosHeists.HudandRadar(false, false);
								if (WalkCam1 == null)
								{
									WalkCam1 = World.CreateCamera(new Vector3(-1063.938f, -421.1485f, 38.84999f), new Vector3(0, 0, 246.2f), 50);
								}
								if (WalkCam2 == null)
								{
									WalkCam2 = World.CreateCamera(new Vector3(-1063.938f, -421.1485f, 38.84999f), new Vector3(40f, 0, 246.2f), 50);
								}
								Game.Player.CanControlCharacter = false;
								Game.Player.Character.IsVisible = false;
								if (WalkCam1 != null && WalkCam2 != null)
								{
									WalkCam1.Shake(CameraShake.Hand, 1f);
									WalkCam2.Shake(CameraShake.Hand, 1f);
									World.RenderingCamera = WalkCam1;
									WalkCam1.InterpTo(WalkCam2, 6000, 1000, 1000);
									World.RenderingCamera = WalkCam2;
									WalkTimer = Game.GameTime + 6000;
									MissionProgress = MissionCase.WalkUp;
								}
							}
						}
					break;
				case MissionCase.WalkUp:
					if (Game.GameTime > WalkTimer)
					{
						// Arms the keycard swipe at step 0. Guard_Controller runs it every tick
						// from the next stage onward.
						InsertKeycardIndex = 0;
						Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "ALARM_KLAXON_02", false, -1);
						Function.Call(Hash.REQUEST_SCRIPT_AUDIO_BANK, "ALARM_KLAXON_02", false, -1);
						// Six guards are spawned at fixed posts with the same sight and weapon
						// settings. sneakyPed4 uses a different model and is the body that
						// FindCode lets the player search.
						sneakyPed1 = new SneakyPed((PedHash)1299424319, new Vector3(-1018.493f, -431.5177f, 63.85619f), 183.614f, 3f, 3f, 3f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
						sneakyPed2 = new SneakyPed((PedHash)1299424319, new Vector3(-1018.397f, -432.5073f, 63.85642f), 1.965442f, 3f, 3f, 3f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
						sneakyPed3 = new SneakyPed((PedHash)1299424319, new Vector3(-1007.521f, -425.9089f, 67.67421f), 207.5774f, 3f, 3f, 3f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
						sneakyPed4 = new SneakyPed((PedHash)1183124263, new Vector3(-1025.421f, -420.5768f, 67.67493f), 251.9563f, 3f, 3f, 3f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
						sneakyPed5 = new SneakyPed((PedHash)1299424319, new Vector3(-1027.427f, -435.5293f, 67.676f), 296.908f, 3f, 3f, 3f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
						sneakyPed6 = new SneakyPed((PedHash)1299424319, new Vector3(-1022.174f, -438.1256f, 67.67507f), 296.6477f, 3f, 3f, 3f, 0.7f, (BlipSprite)270, BlipColor.Red, true, WeaponHash.Pistol);
						// The player is moved to the entrance inside the faded-out screen, and
						// control, visibility, HUD and camera are restored before the fade in.
						Screen.FadeOut(1000);
						Script.Wait(1000);
						Game.Player.Character.Task.ClearAll();
						Game.Player.Character.Position = new Vector3(-1030.545f, -433.2953f, 63.84742f);
						Game.Player.Character.Rotation = new Vector3(0, 0, 296f);
						Game.Player.CanControlCharacter = true;
						Game.Player.Character.IsVisible = true;
						LosSantosHeists.HudandRadar(true, true);
						World.RenderingCamera = null;
						Script.Wait(1000);
						Screen.FadeIn(1000);

						// Props of the glass door model within 3 m of each fixed point are frozen.
						// The field keeps the last match found.
						Prop[] closestSf_prop_sf_door_glass_01a = World.GetNearbyProps(new Vector3(-1024.697f, -425.7885f, 67.82554f), 3f, new Model("sf_prop_sf_door_glass_01a"));
						if (closestSf_prop_sf_door_glass_01a.Length != 0)
						{
							for (int i = 0; i < closestSf_prop_sf_door_glass_01a.Length; i++)
							{
								if (closestSf_prop_sf_door_glass_01a[i].Model == new Model("sf_prop_sf_door_glass_01a"))
								{
									sf_prop_sf_door_glass_01a = closestSf_prop_sf_door_glass_01a[i];
									sf_prop_sf_door_glass_01a.IsPositionFrozen = true;
								}
							}
						}
						Prop[] closestSf_prop_sf_door_glass_01a_door02 = World.GetNearbyProps(new Vector3(-1016.723f, -421.7253f, 67.82554f), 3f, new Model("sf_prop_sf_door_glass_01a"));
						if (closestSf_prop_sf_door_glass_01a_door02.Length != 0)
						{
							for (int i = 0; i < closestSf_prop_sf_door_glass_01a_door02.Length; i++)
							{
								if (closestSf_prop_sf_door_glass_01a_door02[i].Model == new Model("sf_prop_sf_door_glass_01a"))
								{
									sf_prop_sf_door_glass_01a_door02 = closestSf_prop_sf_door_glass_01a_door02[i];
									sf_prop_sf_door_glass_01a_door02.IsPositionFrozen = true;
								}
							}
						}
						Screen.ShowHelpText("The Agent will be holding onto the Safe Code. Take them out and steal it.", 15000, true, false);
						MissionProgress = MissionCase.FindCode;
					}
					break;
				case MissionCase.FindCode:
					Screen.ShowSubtitle("Find the Safe Code.", 2500);
					Guard_Controller();

					// Only sneakyPed4 can be searched for the code.
					SearchBodyAnim(sneakyPed4.handle);

					if (Game.Player.Character.Position.DistanceTo(Safe.Position) < 5f)
					{
						Screen.ShowHelpTextThisFrame("You need to find the Safe Code before cracking the Agency's Safe.");
					}
					// The digits are rolled on the tick KEYCARD_GOT is first seen. The stage
					// changes right away, so they are rolled once per run.
					if(KEYCARD_GOT)
                    {
						RNGSafe1 = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 00, 99);
						RNGSafe2 = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 00, 99);
						RNGSafe3 = Function.Call<int>(Hash.GET_RANDOM_INT_IN_RANGE, 00, 99);
						MissionProgress = MissionCase.LocateSafe;
					}
					break;
				case MissionCase.LocateSafe:
					// A player found outside the interior with this fixed id is moved back to the
					// entrance.
					if(!(Function.Call<int>(Hash.GET_INTERIOR_FROM_ENTITY,Game.Player.Character) == 287489))
                    {
						Game.Player.Character.Position = new Vector3(-1030.545f, -433.2953f, 63.84742f);
					}
					Screen.ShowSubtitle("Locate the Safe.", 2500);
					Guard_Controller();
					if (Game.Player.Character.Position.DistanceTo(Safe.Position) < 5f)
					{
						// Within 5 m of the safe, the code is texted with a greeting chosen by the
						// player model. A model matching none of these branches gets no text, but
						// the stage still moves on.
						if (Game.Player.Character.Model == PedHash.LesterCrest || Game.Player.Character.Model == new Model(1849883942) || Game.Player.Character.Model == new Model(2013139108))
						{
							iFruit.CREATE_TEXT("Rook", "Why the fuck are you Lester? Anyway the safe code is " + RNGSafe1 + " " + RNGSafe2 + " " + RNGSafe3 + "", "char_rook");
						}
						else if (Game.Player.Character.Model == PedHash.FreemodeMale01)
						{
							iFruit.CREATE_TEXT("Rook", "Alright dude the safe code is " + RNGSafe1 +" "+ RNGSafe2 +" "+ RNGSafe3, "char_rook");
						}
						else if (Game.Player.Character.Model == PedHash.FreemodeFemale01)
                        {
							iFruit.CREATE_TEXT("Rook", "Alright girl the safe code is " + RNGSafe1 + " " + RNGSafe2 + " " + RNGSafe3, "char_rook");
						}
						else if (Game.Player.Character.Model == PedHash.Michael)
						{
							iFruit.CREATE_TEXT("Rook", "Alright Mick the safe code is " + RNGSafe1 + " " + RNGSafe2 + " " + RNGSafe3, "char_rook");
						}
						else if (Game.Player.Character.Model == PedHash.Franklin)
						{
							iFruit.CREATE_TEXT("Rook", "Alright Frank the safe code is " + RNGSafe1 + " " + RNGSafe2 + " " + RNGSafe3, "char_rook");
						}
						else if (Game.Player.Character.Model == PedHash.Trevor)
						{
							iFruit.CREATE_TEXT("Rook", "Alright T the safe code is " + RNGSafe1 + " " + RNGSafe2 + " " + RNGSafe3, "char_rook");
						}

						// The safe sequence is reset to its prompt before the Crack stage starts
						// calling Safecrack.
						safecrackint = 0;
						MissionProgress = MissionCase.Crack;
					}
					break;

				case MissionCase.Crack:
					if (!(Function.Call<int>(Hash.GET_INTERIOR_FROM_ENTITY, Game.Player.Character) == 287489))
					{
						Game.Player.Character.Position = new Vector3(-1030.545f, -433.2953f, 63.84742f);
					}
					Screen.ShowSubtitle("Steal the cash from the ~g~Safe.", 2500);
					Guard_Controller();
					Safecrack(Safe);
					// The safe blip is added the first tick and restyled on every tick after.
					if (SafeBlip == null && Safe != null)
					{
						SafeBlip = Safe.AddBlip();
					}
					if (SafeBlip != null)
					{
						SafeBlip.Sprite = (BlipSprite)814;
						SafeBlip.Color = BlipColor.Green;
						SafeBlip.Name = "Safe";
					}
					if (SAFE_CRACKED)
				    {
						if (SafeBlip != null)
						{
							SafeBlip.Delete();
							SafeBlip = null;
						}
						MissionProgress = MissionCase.LootOrLeave;
                    }
					break;

				case MissionCase.LootOrLeave:
					if (!(Function.Call<int>(Hash.GET_INTERIOR_FROM_ENTITY, Game.Player.Character) == 287489))
					{
						Game.Player.Character.Position = new Vector3(-1030.545f, -433.2953f, 63.84742f);
					}
					Screen.ShowSubtitle("Search for more ~g~loot ~w~or leave via the ~y~Top Elevator.", 2500);
					Guard_Controller();

					if (ExitBlip == null)
					{
						ExitBlip = World.CreateBlip(new Vector3(-1029.353f, -436.7795f, 71.48096f));
					}
					if (ExitBlip != null)
					{
						ExitBlip.Sprite = (BlipSprite)63;
						ExitBlip.Color = (BlipColor)66;
						ExitBlip.Name = "Elevator";
					}
					// The marker appears within 50 m of the exit. The prompt appears within 1.5 m,
					// and only while the elevator cut is not at step 3.
					if (Game.Player.Character.Position.DistanceTo(ExitBlip.Position) < 50f)
					{
						World.DrawMarker(MarkerType.VerticalCylinder, new Vector3(-1029.353f, -436.7795f, 71.48096f), Vector3.Zero, Vector3.Zero, new Vector3(0.5f, 0.5f, 1f), Color.FromArgb(189, 156, 9));
					}
					if (Game.Player.Character.Position.DistanceTo(ExitBlip.Position) < 1.5 && ElevatorSwitch != 3)
                    {
						Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to leave ~y~The Agency");
						if (Game.IsControlJustPressed(GTAControl.Context))
                        {
							Audio.PlaySoundFrontend("CHECKPOINT_PERFECT", "HUD_MINI_GAME_SOUNDSET");
							ElevatorSwitch = 0;
                        }
                    }
					// Reached in the tick the elevator clip ends. It fades out, removes the exit
					// blip, the safe and the keypad movie, clears the guard blips, and hands over
					// to the rappel.
					if (ElevatorSwitch == 3)
					{
						Bar.CAN_DRAW_DETECT = false;
						if (ExitBlip != null)
						{
							ExitBlip.Delete();
							ExitBlip = null;
						}
						Screen.FadeOut(1000);
						Script.Wait(1000);
						RappelSwitch = 0;
						KEEP_DRAW_SAFE = false;
						Delete_DIGITAL_SAFE_DISPLAY();
						if (Safe != null)
						{
							Safe.Delete();
							Safe = null;
						}
						FM_Mission_Controller.DELETE_PED_BLIPS_FROM_LIST(SneakyPed.sneakyPeds);
						Script.Wait(1000);
						Screen.FadeIn(1000);

						MissionProgress = MissionCase.WaitRappel;
					}
					break;

				// Idle while the rappel runs; rappel step 2 sets GetTGGCar.
				case MissionCase.WaitRappel:
					break;

				case MissionCase.GetTGGCar:
					// The car and its driver are created once each. The car is locked, invincible
					// and held still, and the driver is put back in the driver seat whenever he is
					// out of it.
					if (TGGCar == null)
					{
						TGGCar = World.CreateVehicle(LosSantosHeists.RequestModel(unchecked((VehicleHash)(-619930876))), new Vector3(-1047.384f, -390.3598f, 37.5058f), 295.6674f);
					}
					if (TGGPed == null && TGGCar != null)
					{
						TGGCar.LockStatus = VehicleLockStatus.Locked;
						TGGCar.Mods.PrimaryColor = VehicleColor.MetallicRed;
						TGGCar.Mods.SecondaryColor = VehicleColor.MetallicBlack;
						TGGCar.Mods.LicensePlate = "ROOK";
						TGGCar.IsInvincible = true;
						TGGCar.BringToHalt(0f, -1, false);
						TGGPed = World.CreatePed(LosSantosHeists.RequestModel(PedHash.FreemodeMale01), TGGCar.Position, 295.6674f);
						Set_Ped_TGG(TGGPed);
						TGGPed.BlockPermanentEvents = true;
					}
					if (TGGPed != null && TGGCar != null)
					{
						if (!TGGPed.IsInVehicle(TGGCar))
						{
							TGGPed.SetIntoVehicle(TGGCar, VehicleSeat.Driver);
						}
					}
					if(TGGCarBlip == null && TGGCar != null)
                    {
						TGGCarBlip = TGGCar.AddBlip();
                    }
					if(TGGCarBlip != null)
                    {
						TGGCarBlip.Sprite = (BlipSprite)825;
						TGGCarBlip.Color = (BlipColor)54;
						TGGCarBlip.Name = "Rook's Buffalo STX";
						Screen.ShowSubtitle("Get inside Rook's ~d~Buffalo STX.", 2500);
					}
					// The prompt works only while PlayerEnterCar is 0; after one press the player
					// is tasked into the passenger seat.
					if (Game.Player.Character.Position.DistanceTo(TGGCar.Position) < 10f && PlayerEnterCar == 0)
					{
						Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to enter Rook's car.");
						if (Game.IsControlJustPressed(GTAControl.Context))
                        {
							TGGCar.LockStatus = VehicleLockStatus.Unlocked;
							Game.Player.Character.Task.EnterVehicle(TGGCar, VehicleSeat.Passenger, -1, 1f);
							Game.Player.Character.AlwaysKeepTask = true;
							PlayerEnterCar = -1;
                        }
                    }
					// Once the player is inside, the score and take display stop, the cinema bars
					// come in, and the closing cutscene starts at step 0.
					if(Game.Player.Character.IsInVehicle(TGGCar))
                    {
						Function.Call(Hash.TRIGGER_MUSIC_EVENT, "GTA_ONLINE_STOP_SCORE");
						if(TGGCarBlip != null)
                        {
							TGGCarBlip.Delete();
						}
						Bar.CAN_DRAW_TAKE = false;
						Cline.Cine.CineIn();
						LSHeistsIntroIndex = 0;
						MissionProgress = MissionCase.IntroPlays;
                    }
					break;
					
				case MissionCase.IntroPlays:
					// During the cutscene all controls are off, and both player and driver are put
					// back in their seats whenever either is out.
					Game.DisableAllControlsThisFrame();
					if(!Game.Player.Character.IsInVehicle(TGGCar))
                    {
						Game.Player.Character.SetIntoVehicle(TGGCar, VehicleSeat.Passenger);
                    }
					if (!TGGPed.IsInVehicle(TGGCar))
					{
						TGGPed.SetIntoVehicle(TGGCar, VehicleSeat.Driver);
					}
					// When the cutscene returns its index to -1, the run is cleaned up, the
					// mission flag cleared, a fixed value saved under HEIST/CURRENT, and the stage
					// reset to wait for the next trigger.
					if (LSHeistsIntroIndex == -1)
					{
						CleanUp();
						LosSantosHeists.ON_MISSION = false;
						LosSantosHeists.scriptSettings.SetValue("HEIST", "CURRENT", 69);
						LosSantosHeists.scriptSettings.Save();
						MissionProgress = MissionCase.NotOnAgencyHeist;
                    }
					break;
            }

		}
		/// <summary>
		/// Resets the take, flags and step indexes used by the safe and body search, stops the
		/// alarm, and releases the keypad and credits movies if they are loaded. It deletes every
		/// blip, prop, guard, the driver and the car, and destroys all cameras. MissionProgress and
		/// the other step indexes are left as they are, and the IntroPlays stage sets
		/// MissionProgress itself after calling this.
		/// </summary>
		public static void CleanUp()
        {
			Bar.take = 0;
			KEYCARD_GOT = false;
			SAFE_CRACKED = false;
			Stop_Alarm();
			SCRIPT_GUARDS_ALERTED = false;
			SneakyPed.Alerted = false;
			SearchBodyIndex = 0;
			safecrackint = 0;
			FM_Mission_Controller.DELETE_PED_BLIPS_FROM_LIST(SneakyPed.sneakyPeds);
			AlertGuards = 0f;
			// The keypad movie is released only if its handle still reports loaded.
			if(GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(DIGITAL_SAFE_DISPLAY))
            {
				Delete_DIGITAL_SAFE_DISPLAY();
            }
			if (GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(TalmeraScaleforms.Credits))
			{
				TalmeraScaleforms.Delete_Credit_Scale();
			}
			KEEP_DRAW_SAFE = false;
			RectAlpha = 0;
			TriggerAgencyHeist = 0;
			Gen9UIRemake.MISSION_TRIGGER = 0;
			// Pairs with the call using 0 in AgencyStart.
			Function.Call((Hash)0xAA5F02DB48D704B9, 5);

			if (GoToAgencyBlip != null)
			{
				GoToAgencyBlip.Delete();
				GoToAgencyBlip = null;
			}
			if (SafeBlip != null)
			{
				SafeBlip.Delete();
				SafeBlip = null;
			}
			if (ExitBlip != null)
			{
				ExitBlip.Delete();
				ExitBlip = null;
			}
			if (TGGCarBlip != null)
			{
				TGGCarBlip.Delete();
				TGGCarBlip = null;
			}
			// Deletes each extra loot prop, iterating over a copy of the list.
			foreach (Prop prop in ExtraLootProps.ToList())
			{
				if (ExtraLootProps.Count > 0)
				{
					prop.Delete();
				}
			}
			if (Keycard != null)
			{
				Keycard.Delete();
				Keycard = null;
			}
			if (KeycardAnim != null)
			{
				KeycardAnim.Delete();
				KeycardAnim = null;
			}
			if (Safe != null)
			{
				Safe.Delete();
				Safe = null;
			}
			if (Crate1 != null)
			{
				Crate1.Delete();
				Crate1 = null;
			}
			if (Crate2 != null)
			{
				Crate2.Delete();
				Crate2 = null;
			}
			if (Crate3 != null)
			{
				Crate3.Delete();
				Crate3 = null;
			}
			if (cash1 != null)
			{
				cash1.Delete();
				cash1 = null;
			}
			if (gold1 != null)
			{
				gold1.Delete();
				gold1 = null;
			}
			if (Keypad != null)
			{
				Keypad.Delete();
				Keypad = null;
			}
			if (cashbon != null)
			{
				cashbon.Delete();
				cashbon = null;
			}
			if (sneakyPed1 != null)
			{
				sneakyPed1.Delete();
				sneakyPed1 = null;
			}
			if (sneakyPed2 != null)
			{
				sneakyPed2.Delete();
				sneakyPed2 = null;
			}
			if (sneakyPed3 != null)
			{
				sneakyPed3.Delete();
				sneakyPed3 = null;
			}
			if (sneakyPed4 != null)
			{
				sneakyPed4.Delete();
				sneakyPed4 = null;
			}
			if (sneakyPed5 != null)
			{
				sneakyPed5.Delete();
				sneakyPed5 = null;
			}
			if (sneakyPed6 != null)
			{
				sneakyPed6.Delete();
				sneakyPed6 = null;
			}
			if (TGGPed != null)
			{
				TGGPed.Delete();
				TGGPed = null;
			}
			if (TGGCar != null)
			{
				TGGCar.Delete();
				TGGCar = null;
			}
			PlayerEnterCar = 0;
			// Every camera is destroyed, and then each field is nulled so the lazy null checks
			// build new cameras on the next run.
			World.DestroyAllCameras();
			WalkCam1 = null;
			WalkCam2 = null;
			RappelCam = null;
			IntroCam1 = null;
			IntroCam2 = null;
			IntroDriveOffCam1 = null;
			IntroDriveOffCam2 = null;
			IntroCam3 = null;
			IntroCam4 = null;
			IntroHoodCam = null;
			IntroCam5 = null;
			IntroCam6 = null;
			IntroEndingCam = null;
			DEFAULT_ANIMATED_CAMERA = null;
		}
    }
}
