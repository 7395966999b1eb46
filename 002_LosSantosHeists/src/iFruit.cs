/*
 * Runs an in-game phone built on the CELLPHONE_IFRUIT Scaleform movie: static methods open and
 * close it, fill its home, texts, contacts, email and call views, and start a location-based
 * hacking app. The per-frame Tick handler draws the movie onto the phone and routes controls into
 * it, and it also runs call audio, hacking and camera state. All of this state lives in public
 * static fields that the static methods set and the Tick reads on later frames. Methods that
 * request a movie block the calling script, yielding each frame, until it loads. Texts are kept in
 * parallel lists so each reopen of the phone can rebuild the Texts view.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using System.Windows.Forms;
using System.Collections.Generic;
using LanviTec.Heists;
using LanviTec.Audio;
using LanviTec.Scaleforms;
using NAudio.Wave;
using ScaleformMovie = LanviTec.Scaleforms.TalmeraScaleforms;

namespace LosSantosHeists
{
    /// <summary>
    /// As a Script subclass it receives Tick and Aborted events; almost every member is static, so
    /// the phone flags and movie handles form one shared set.
    /// </summary>
    internal class iFruit : Script
	{
		/// <summary>
		/// Instance field, unlike most others: handle of the warning popup movie, requested and
		/// released only by the Tick's contacts flow, and 0 after Delete_POPUP_WARNING.
		/// </summary>
		public int POPUP_WARNING;
        /// <summary>
        /// Requested when the class's static fields initialise; the camera flow later releases and
        /// re-requests it through DEL_CAM and REQUEST_CAM.
        /// </summary>
        public static int CAMERA_GALLERY = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, "CAMERA_GALLERY");

        /// <summary>
        /// Gate for the Tick's phone handling: while false, index 0 does nothing but draw the movie
        /// during a call, so the phone can neither be opened by key nor drawn or navigated.
        /// DISABLE_PHONE sets it to the inverse of its argument.
        /// </summary>
        public static bool IS_ALLOW = false;
        /// <summary>
        /// Set by SHOW_PHONE and cleared by CLOSE_PHONE; the Tick uses it to choose between opening
        /// the phone on PhoneUp and drawing and navigating the open phone.
        /// </summary>
        public static bool IS_PHONE_OPEN = false;
        /// <summary>
        /// True while an app view (Email, Texts, Contacts or Snapmatic) is shown; PhoneCancel then
        /// returns to the home view instead of closing the phone.
        /// </summary>
        public static bool APP_OPEN = false;
        /// <summary>
        /// MESSAGES_OPEN and CONTACTS_OPEN record which app view is open, so FrontendAccept goes to
        /// the right handler; both are cleared only by the Tick's app-cancel branch.
        /// </summary>
        public static bool MESSAGES_OPEN = false;
        public static bool CONTACTS_OPEN = false;
        /// <summary>
        /// Set by SETUP_PHONECALL and cleared when the call audio stops or is hung up; while set,
        /// index 0 only draws the phone and skips all input handling.
        /// </summary>
        public static bool ON_CALL = false;

        /// <summary>
        /// 1 while an mp3 call plays through waveout, 0 otherwise; the Tick's call branch runs only
        /// at 1.
        /// </summary>
        public static int CALL = 0;

        /// <summary>
        /// Scaleform handles, each 0 after its Delete_ method. SHOW_PHONE reloads CELLPHONE_IFRUIT
        /// each time, so a copy of the old handle kept elsewhere no longer refers to the shown
        /// movie.
        /// </summary>
        public static int CELLPHONE_IFRUIT;
        public static int APP_SECUROSERV_HACKING;
        public static int APP_TRACKIFY;

        /// <summary>
        /// While true the Tick runs the hacking app every frame and the normal phone drawing steps
        /// aside, as both draw to the same phone target.
        /// </summary>
        public static bool DRAW_SECUROSERV = false;
        public static bool DRAW_LESTER = false;
        /// <summary>
        /// Turns on the Tick's camera block, whose current step is camindex.
        /// </summary>
        public static bool DRAW_CAM = false;

        /// <summary>
        /// Current selfie state, sent to a native each time it is toggled or reset on exit.
        /// </summary>
        public static bool CELL_CAM_ACTIVATE_SELFIE_MODE = false;
        /// <summary>
        /// True while a single text is open inside Texts; FrontendCancel goes back to the list only
        /// when it is set.
        /// </summary>
        public static bool VIEWING_MSG = false;

        /// <summary>
        /// Mode of the Tick's last switch: 0 runs the phone, 1 shows the cancel-heist popup
        /// instead; any other value does nothing there.
        /// </summary>
        public static int index = 0;
        /// <summary>
        /// Camera step: -1 idle, 0 reload the gallery movie, 1 one-time setup, 2 running each
        /// frame. Only 0 to 2 have cases, so at -1 the camera block does nothing even with DRAW_CAM
        /// set.
        /// </summary>
        public static int camindex = -1;

        /// <summary>
        /// currentselection holds what a native returns right after GET_CURRENT_SELECTION is
        /// requested; once another native reports it ready, it is turned into getcurrentselection,
        /// the slot number every app choice in the Tick compares against.
        /// </summary>
        public static int currentselection;
        public static int getcurrentselection;
        /// <summary>
        /// Filled by SHOW_PHONE through a native that writes into a local, set to -1 by
        /// CLOSE_PHONE, and passed to a native before each frame's phone drawing.
        /// </summary>
        public static int MobileID;

        /// <summary>
        /// Shared deadline in game milliseconds: the hacking completion delay, the camera shot
        /// spacing and the app open and close guards all write it, so an action in one part holds
        /// back the others until it passes.
        /// </summary>
        public static int Timer;
        /// <summary>
        /// Next game time at which the selection is requested again, keeping the request 100 ms
        /// apart rather than every frame.
        /// </summary>
        public static int AppTimer;
        /// <summary>
        /// Hacking progress, raised by 0.05 each in-range frame and finished once above 100.
        /// </summary>
        public static float Progress;
        /// <summary>
        /// Radius around Signal, in Vector3.DistanceTo units, inside which hacking advances.
        /// </summary>
        public static float Area;
        /// <summary>
        /// Hacking stage: 0 running, 1 finished and waiting for Timer, 2 closed. Progress, sound
        /// start and no-signal handling act only at 0.
        /// </summary>
        public static int Check;
        /// <summary>
        /// 1 once the hack loop sound has started for the current stretch in range, so it is
        /// started only once; reset to 0 whenever the sound is stopped.
        /// </summary>
        public static int Sound;
        /// <summary>
        /// Sound id for the hack loop, taken from LosSantosHeists.GetSoundID when the loop starts
        /// and used by every stop and release.
        /// </summary>
        public static int ID;
        public static int Load;

        /// <summary>
        /// Centre of the hacking zone, set through SET_POS.
        /// </summary>
        public static Vector3 Signal;

        /// <summary>
        /// txd, contacts, messages and times are parallel lists filled only by CREATE_TEXT. Index i of
        /// each describes text i.
        /// </summary>
        public static List<string> txd = new List<string>();
        public static List<string> emails = new List<string>();
        public static List<string> contacts = new List<string>();
        public static List<string> messages = new List<string>();
        public static List<int[]> times = new List<int[]>();

        /// <summary>
        /// call and waveout are created together by SETUP_PHONECALL when an mp3 path is given and
        /// disposed together by the Tick when the call ends.
        /// </summary>
        public static NAudio.Wave.Mp3FileReader call;
        public static NAudio.Wave.WaveOutEvent waveout;

        /// <summary>
        /// Passed to a native after each photo; this class never assigns it, so it keeps its
        /// starting -1.
        /// </summary>
        public static int Global_21845 = -1;
        /// <summary>
        /// Next Texts row, advanced only by CREATE_TEXT in step with the lists, so it equals
        /// messages.Count.
        /// </summary>
        public static int num_Msgs;

        public static TalmeraScaleforms.AlertMessage alertMessage;

        public static IButtons buttons;

        /// <summary>
        /// Name shown in the popup and the key its Accept handler compares against; set only for
        /// stored heist values 0 and 1.
        /// </summary>
        public static string CurrentHeist;

        /// <summary>
        /// Hooks the per-frame handler and the abort cleanup; the phone movie itself is loaded only
        /// when SHOW_PHONE first runs.
        /// </summary>
        public iFruit()
		{
            Tick += IFruit_Tick;
            Aborted += IFruit_Aborted;
        }

        /// <summary>
        /// Requests the Trackify movie and holds the calling script one frame at a time until it
        /// loads; if it never loads the call never returns.
        /// </summary>
        public static void Request_APP_TRACKIFY()
        {
            APP_TRACKIFY = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, "APP_TRACKIFY");
            while (!GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(APP_TRACKIFY))
            {
                Script.Wait(0);
            }
        }

        /// <summary>
        /// The native takes the handle by address, so a local copy is passed; the field is then
        /// zeroed so later loaded checks find no movie.
        /// </summary>
        public static unsafe void Delete_APP_TRACKIFY()
        {
            int handle = APP_TRACKIFY;
            Function.Call(Hash.SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED, (void*)&handle);
            APP_TRACKIFY = 0;
        }

        /// <summary>
        /// On script abort, releases the phone and hacking movies if still loaded and removes the
        /// phone model.
        /// </summary>
        void IFruit_Aborted(object sender, EventArgs e)
        {
            if (GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(CELLPHONE_IFRUIT))
            {
                Delete_iFruit_Scale();
            }
            if (GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(APP_SECUROSERV_HACKING))
            {
                Delete_Securo_Scale();
            }

            DESTROY_MOBILE_PHONE();
        }

        /// <summary>
        /// Inverted flag: true disables the phone by clearing IS_ALLOW, false enables it.
        /// </summary>
        public static void DISABLE_PHONE(bool toggle)
        {
            if (toggle)
            {
                IS_ALLOW = false;
            }
            else
            {
                IS_ALLOW = true;
            }
        }

        /// <summary>
        /// Wraps one native with argument 0; SHOW_PHONE calls it once the movie, render target and
        /// slots are set up.
        /// </summary>
        public static void CREATE_MOBILE_PHONE()
        {
            Function.Call((Hash)0xA4E8E696C532FBC7, 0);
        }

        /// <summary>
        /// Rebuilds the phone from scratch on each call: the movie is released and re-requested,
        /// blocking until loaded, so every slot it needs (home apps, texts, contacts) is written
        /// again before the phone model is created, placed and scaled.
        /// </summary>
        public static unsafe void SHOW_PHONE()
        {
            // Order matters: the new movie handle must exist before any CallFunction below, and
            // the previous phone model is removed before the new one is created.
            Delete_iFruit_Scale();
            Request_iFruit_Scale();
            DESTROY_MOBILE_PHONE();

            Function.Call((Hash)0x9DC711BC69C548DF, "cellphone_controller");
            Function.Call((Hash)0x9DC711BC69C548DF, "cellphone_flashhand");

            // Registers the render target named npcphone against the phone prop model; CLOSE_PHONE
            // releases it by that same name.
            Apartments.CreateNamedRenderTargetForModel("npcphone", Game.GenerateHash("prop_npc_phone"));

            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SLEEP_MODE", false);
            // Two soft keys, 2 and 3, each given a label and then an RGB colour.
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS", 2.0f, 1.0f, 2.0f, -1.0f, -1.0f, "CELL_205", 0, 0, 0, 0);
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS_COLOUR", 2.0f, 0, 255, 50);
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS", 3.0f, 1.0f, 4.0f, -1.0f, -1.0f, "CELL_206", 0, 0, 0, 0);
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS_COLOUR", 3.0f, 255, 50, 0);
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_THEME", 5);
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_BACKGROUND_IMAGE", 0);

            // Slot 1 is the home grid. Its row numbers 0 to 8 are what getcurrentselection is
            // compared with, so 0 is Email, 1 Texts, 2 Contacts and 6 Snapmatic; reordering rows
            // here changes which app the Tick opens.
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT_EMPTY", 1);
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 1, 0, 4, "Email", "Email", "Email", "CELL_217", "CELL_217");
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 1, 1, 2, "Texts", "Texts", "Texts", "CELL_217", "CELL_217");
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 1, 2, 5, "Contacts", "Contacts", "Contacts", "CELL_217", "CELL_217");
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 1, 3, 14, "Play Quick Job", "Play Quick Job", "Play Quick Job", "CELL_217", "CELL_217");
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 1, 4, 12, "Job List", "Job List", "Job List", "CELL_217", "CELL_217");
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 1, 5, 24, "Settings", "Settings", "Settings", "CELL_217", "CELL_217");
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 1, 6, 1, "Snapmatic", "Snapmatic", "Snapmatic", "CELL_217", "CELL_217");
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 1, 7, 6, "Internet", "Internet", "Internet", "CELL_217", "CELL_217");
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 1, 8, 54, "VLSI", "VLSI", "VLSI", "CELL_217", "CELL_217");
            // The movie is loaded afresh above, so the Texts list (data slot 6) is filled again.
            for (int i = 0; i < messages.Count; i++) { ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 6, i, times[i][0], times[i][1], contacts[i], messages[i]); }

            // Shows the home view, its second argument read from a native each time.
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "DISPLAY_VIEW", 1f, Function.Call<int>((Hash)0xBBDA792448DB5A89, 0));

            // Contacts fill slot 2 rows 0 to 3; the Tick treats row 3 as the one that offers the
            // cancel-heist popup.
            CREATE_CONTACT(0, "Yangy Young", "char_yangy", true);
            CREATE_CONTACT(1, "Jennie", "char_default");
            CREATE_CONTACT(2, "Rowan", "char_default");
            CREATE_CONTACT(3, "Lester", "char_lester", true);

            // The native writes into the local through its address; the result is kept in MobileID
            // for the Tick's drawing calls.
            int handle = 0;
            Function.Call((Hash)0xB4A53E05F68B6FA1, (void*)&handle);
            MobileID = handle;

            CREATE_MOBILE_PHONE();

            // The x position is a native's value times a factor, with the factor and offsets
            // picked by a native bool; for example a value of 1.0 gives x 117.2 in the first
            // branch and 85.7 in the second.
            if (Function.Call<bool>((Hash)0x84ED31191CC5D2C9))
            {
                SET_MOBILE_PHONE_POSITION(Function.Call<float>((Hash)0xBAF107B6BB2C97F0) * 117.2f, -50f, -113f);
            }
            else
            {
                SET_MOBILE_PHONE_POSITION(Function.Call<float>((Hash)0xBAF107B6BB2C97F0) * 85.7f, -35f, -91.5f);
            }

            SET_MOBILE_PHONE_ROTATION(-90, 0, 0);
            SET_MOBILE_PHONE_SCALE(500);
            // Set last, so the Tick starts drawing and routing input only after the phone exists.
            IS_PHONE_OPEN = true;
        }

        public static void BACK_HOME()
        {
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "DISPLAY_VIEW", 1f, Function.Call<int>((Hash)0xBBDA792448DB5A89, 0));
        }

        /// <summary>
        /// Tears the phone down: home view, render target release (only if registered), movie
        /// release, model removal, three native calls on the player with false, the put-away sound,
        /// then the flags. Only APP_OPEN and IS_PHONE_OPEN are cleared; the per-app flags are reset
        /// by the Tick's app-cancel branch.
        /// </summary>
        public static void CLOSE_PHONE()
        {
            BACK_HOME();
            if (Function.Call<bool>((Hash)0x78DCDC15C9F116B4, "npcphone"))
            {
                Function.Call((Hash)0xE9F6FFE837354DD4, "npcphone");
            }
            // -1 marks that no phone handle is held.
            MobileID = -1;
            Delete_iFruit_Scale();
            DESTROY_MOBILE_PHONE();
            Function.Call((Hash)0x1913FE4CBF41C463, Game.Player.Character, 242, false);
            Function.Call((Hash)0x1913FE4CBF41C463, Game.Player.Character, 243, false);
            Function.Call((Hash)0x1913FE4CBF41C463, Game.Player.Character, 244, false);
            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "Put_Away", "Phone_SoundSet_Default", true);

            APP_OPEN = false;
            IS_PHONE_OPEN = false;
        }

        /// <summary>
        /// Writes a row into the Contacts list (slot 2) of the current movie only; contacts are not
        /// stored, so SHOW_PHONE adds its fixed four again each time. The texture dictionary is
        /// requested by name but not waited on.
        /// </summary>
        public static void CREATE_CONTACT(int slot, string contact = "Text_Contact", string txd = "char_default", bool icon_enabled = false)
        {
            Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, txd);          
            Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, txd);            
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 2, slot, icon_enabled, contact, txd, txd);
        }

        /// <summary>
        /// Adds a text in two places: straight into the current movie's Texts list at row num_Msgs,
        /// and into the parallel lists so SHOW_PHONE can refill it after a reload. Example: with
        /// two texts stored, one at 14:05 goes to row 2 with times entry {14, 5}, and num_Msgs
        /// becomes 3.
        /// </summary>
        public static void CREATE_TEXT(string contact = "Contact", string message = "Msg", string pictxd = "char_default")
        {
            int time = Function.Call<int>(Hash.GET_CLOCK_HOURS);
            int time2 = Function.Call<int>(Hash.GET_CLOCK_MINUTES);

            Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, pictxd);
            Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, pictxd);
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 6, num_Msgs, time, time2, contact, message);
            contacts.Add(contact);
            messages.Add(message);
            times.Add(new[] { time, time2 });
            txd.Add(pictxd);
            // The notification uses the picture dictionary for the avatar and an empty title.
            TextNotification(pictxd, contact, "", message);
            num_Msgs++;
        }

        /// <summary>
        /// Plays the text tone, then passes "STRING", the message, and finally avatar (twice),
        /// title and author to three natives in that order.
        /// </summary>
        public static void TextNotification(string avatar, string author, string title, string message)
        {
            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "Text_Arrive_Tone", "Phone_SoundSet_Default");
            Function.Call((Hash)0x202709F4C58A0424, "STRING");
            Function.Call((Hash)0x6C188BE134E074AA, message);
            int not2 = Function.Call<int>((Hash)0x1CCD9A37359072CF, avatar, avatar, true, 0, title, author);
        }

        /// <summary>
        /// Writes one row into the Email view (slot 8); the row index is fixed at 0, so every call
        /// targets the same row, and the row is not kept for later reloads of the movie.
        /// </summary>
        public static void CREATE_EMAIL(string contact = "Text_Contact", string message = "Text_Message", string message2 = "message 2", string message3 = "message3", string pictxd = "char_default", string picid = "char_default", int lefticon = 0, bool imageicon = false)
        {
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 8, 0, lefticon, imageicon, contact, message, message2, message3, picid);
        }

        /// <summary>
        /// Only opens: a false argument does nothing, and closing goes through CLOSE_PHONE.
        /// </summary>
        public static void TOGGLE_PHONE(bool toggle)
        {
            if (toggle)
            {
                SHOW_PHONE();
            }
        }

        /// <summary>
        /// Removes the phone model; called before each new phone is created, on close and on abort.
        /// </summary>
        public static void DESTROY_MOBILE_PHONE()
        {

            Function.Call((Hash)0x3BC861DF703E5097);
        }

        public static void SET_MOBILE_PHONE_POSITION(float x, float y, float z)
        {

            Function.Call((Hash)0x693A5C6D6734085B, x, y, z);
        }

        /// <summary>
        /// The fourth native argument is fixed at 0.
        /// </summary>
        public static void SET_MOBILE_PHONE_ROTATION(float x, float y, float z)
        {

            Function.Call((Hash)0xBB779C0CA917E865, x, y, z, 0);
        }

        /// <summary>
        /// SHOW_PHONE uses 500, and the Tick switches between 0 and 500 to hide and show the phone.
        /// </summary>
        public static void SET_MOBILE_PHONE_SCALE(float scale)
        {

            Function.Call((Hash)0xCBDD322A73D6D932, scale);
        }

        /// <summary>
        /// Holds the calling script one frame at a time until the movie loads; every CallFunction
        /// on CELLPHONE_IFRUIT depends on this having finished.
        /// </summary>
        public static void Request_iFruit_Scale()
        {
            CELLPHONE_IFRUIT = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, "CELLPHONE_IFRUIT");
            while (!GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(CELLPHONE_IFRUIT))
            {
                Script.Wait(0);
            }
        }

        public static unsafe void Delete_iFruit_Scale()
        {
            int handle = CELLPHONE_IFRUIT;
            Function.Call(Hash.SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED, (void*)&handle);
            CELLPHONE_IFRUIT = 0;
        }

        /// <summary>
        /// Runs a whole call synchronously: opens the phone on the call view, holds the calling
        /// script for a fixed ring time, switches to the second call state and optionally starts
        /// mp3 playback. isDialing picks the soft keys, the ring sound and whether timetodial or
        /// timetoanswer is waited. Example: with the defaults (not dialing) the script is held 4000
        /// ms of game time after Remote_Ring starts.
        /// </summary>
        public static void SETUP_PHONECALL(string contactname, string txd, string callstate, string callstate2, bool isDialing = false, int timetodial = 4000, int timetoanswer = 6000, string playmp3 = null)
        {
            // SHOW_PHONE reloads the movie again, so the handle the call view uses is the one
            // SHOW_PHONE leaves.
            Delete_iFruit_Scale();
            Request_iFruit_Scale();

            Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, txd);            
            Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, txd);

            // Set before SHOW_PHONE so the Tick draws the phone on the next frames but skips
            // normal input handling.
            ON_CALL = true;
            SHOW_PHONE();

            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "Menu_Navigate", "Phone_SoundSet_Default", true);

            int time;

            if (!isDialing)
            {
                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS", 2.0f, 1.0f, 5.0f, -1.0f, -1.0f, "CELL_205", 0, 0, 0, 0);
                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS_COLOUR", 2.0f, 0, 155, 255);
                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS", 3.0f, 1.0f, -1.0f, -1.0f, -1.0f, "CELL_206", 0, 0, 0, 0);
                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS_COLOUR", 3.0f, 255, 0, 15);
            }
            else
            {
                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS", 2.0f, 1.0f, -1.0f, -1.0f, -1.0f, "CELL_205", 0, 0, 0, 0);
                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS_COLOUR", 2.0f, 0, 155, 255);
                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS", 3.0f, 1.0f, 6.0f, -1.0f, -1.0f, "CELL_206", 0, 0, 0, 0);
                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS_COLOUR", 3.0f, 255, 0, 15);
            }

            // Slot 4 holds a single call row; emptying it first leaves only this contact and
            // callstate in it.
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT_EMPTY", 4);
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 4, 0, 2, contactname, txd, callstate, "CELL_217", "CELL_217");
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "DISPLAY_VIEW", 4.0f, (int)Function.Call<int>((Hash)0xBBDA792448DB5A89, 0));

            if (!isDialing)
            {
                Function.Call((Hash)0xF9E56683CA8E11A5, "Remote_Ring", Game.Player.Character, 1);
                // Game.GameTime is in milliseconds, so this loop holds the calling script until
                // the ring time has passed.
                time = Game.GameTime + timetodial;

                while (Game.GameTime < time)
                {
                    Script.Wait(0);
                }
            }
            else
            {
                Function.Call((Hash)0xF9E56683CA8E11A5, "Dial_and_Remote_Ring", Game.Player.Character, 1);
                time = Game.GameTime + timetoanswer;

                while (Game.GameTime < time)
                {
                    Script.Wait(0);
                }
            }
            // After the wait a native is called on the player, then the soft keys and slot 4 row
            // are rewritten with callstate2 in place of callstate.
            Function.Call((Hash)0x6C5AE23EFA885092, Game.Player.Character);

            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS", 2.0f, 1.0f, -1.0f, -1.0f, -1.0f, "CELL_205", 0, 0, 0, 0);
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS_COLOUR", 2.0f, 0, 155, 255);
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS", 3.0f, 1.0f, 6.0f, -1.0f, -1.0f, "CELL_206", 0, 0, 0, 0);
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SOFT_KEYS_COLOUR", 3.0f, 255, 0, 15);

            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT_EMPTY", 4);
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT", 4, 0, 2, contactname, txd, callstate2, "CELL_217", "CELL_217");
            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "DISPLAY_VIEW", 4.0f, (int)Function.Call<int>((Hash)0xBBDA792448DB5A89, 0));
            // Only an mp3 path sets CALL to 1, which the Tick needs to notice the end of playback
            // or PhoneCancel, close the phone and clear ON_CALL; nothing in this class clears
            // ON_CALL for a call without one.
            if (playmp3 != null)
            {
                waveout = new NAudio.Wave.WaveOutEvent();
                // The reader opens the file at playmp3 by path, so a missing or unreadable file
                // throws here, after the phone is already on screen.
                call = new NAudio.Wave.Mp3FileReader(playmp3);
                waveout.Init(call);
                waveout.Play();
                waveout.Volume = 1.0f;
                CALL = 1;
            }
        }

        public static void Request_Securo_Scale()
        {
            APP_SECUROSERV_HACKING = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, "APP_SECUROSERV_HACKING");
            while (!GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(APP_SECUROSERV_HACKING))
            {
                Script.Wait(0);
            }
        }

        public static unsafe void Delete_Securo_Scale()
        {
            int handle = APP_SECUROSERV_HACKING;
            Function.Call(Hash.SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED, (void*)&handle);
            APP_SECUROSERV_HACKING = 0;
        }

        /// <summary>
        /// Starts a hacking session centred on pos: reloads the hacking movie, resets Progress and
        /// Check, shows no signal and sets DRAW_SECUROSERV so the Tick runs it. Both branches do
        /// the same setup, except that the phone is opened when not already open. area defaults to
        /// 10, so hacking advances within 10 units of pos.
        /// </summary>
        public static void OPEN_SECUROSERV(Vector3 pos, float area = 10)
        {
            Delete_Securo_Scale();
            Request_Securo_Scale();

            if (!IS_PHONE_OPEN)
            {
                SET_POS(pos.X, pos.Y, pos.Z);
                SET_AREA(area);
                Progress = 0f;
                Check = 0;
                HackNoSignal(true);
                SHOW_PHONE();
                Function.Call((Hash)0x013A80FC08F6E4F2, "dlc_xm_deluxos_hacking_scene");

                DRAW_SECUROSERV = true;
            }
            else
            {
                SET_POS(pos.X, pos.Y, pos.Z);
                SET_AREA(area);
                Progress = 0f;
                Check = 0;
                HackNoSignal(true);
                Function.Call((Hash)0x013A80FC08F6E4F2, "dlc_xm_deluxos_hacking_scene");
                DRAW_SECUROSERV = true;
            }
        }

        public static void OPEN_LESTER()
        {
            DRAW_LESTER = true;
            SHOW_PHONE();
        }

        /// <summary>
        /// Sends the value through the movie's initHacking call; the Tick reaches it every in-range
        /// frame through HackNoSignal(false).
        /// </summary>
        public static void SetHackProgress(float hack)
        {
            ScaleformMovie.CallFunction(APP_SECUROSERV_HACKING, "initHacking", hack);
        }

        /// <summary>
        /// true shows the no-signal screen, false shows the stored Progress, so leaving and
        /// re-entering the zone resumes where it stopped.
        /// </summary>
        public static void HackNoSignal(bool toggle)
        {
            if (toggle)
            {
                ScaleformMovie.CallFunction(APP_SECUROSERV_HACKING, "initNoSignal");
            }
            else
            {
                SetHackProgress(Progress);
            }
        }

        /// <summary>
        /// Sets the zone centre used by the Tick's distance checks.
        /// </summary>
        public static void SET_POS(float posX, float posY, float posZ)
        {
            Signal = new Vector3(posX, posY, posZ);
        }

        public static void SET_AREA(float area)
        {
            Area = area;
        }

        /// <summary>
        /// Yields once, then requests the gallery through a hashed native and, unlike the other
        /// Request_ methods, does not wait for loading; the camera moves on to setup the next frame
        /// regardless.
        /// </summary>
        public static void REQUEST_CAM()
        {
            Yield();

            CAMERA_GALLERY = Function.Call<int>((Hash)0x65E7E78842E74CDB, "CAMERA_GALLERY");
        }

        public static unsafe void DEL_CAM()
        {
            int handle = CAMERA_GALLERY;
            Function.Call(Hash.SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED, (void*)&handle);
            CAMERA_GALLERY = 0;
        }

        /// <summary>
        /// Instance method used by the Tick; holds the script until the warning popup movie loads.
        /// </summary>
        public void Request_POPUP_WARNING()
        {
            POPUP_WARNING = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, "POPUP_WARNING");
            while (!GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(POPUP_WARNING))
            {
                Script.Wait(0);
            }
        }

        public unsafe void Delete_POPUP_WARNING()
        {
            int POPUP_WARNING2 = POPUP_WARNING;
            Function.Call(Hash.SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED, (void*)&POPUP_WARNING2);
            POPUP_WARNING = 0;
        }

		/// <summary>
		/// Runs every frame in a fixed order: call audio end, the hacking app, the camera, then the
		/// phone or popup chosen by index. Several parts can act in one frame and they share Timer.
		/// </summary>
		private void IFruit_Tick(object sender, EventArgs e)
		{
            // Only an mp3 call (CALL 1) with the phone open is tracked; the title bar clock is
            // refreshed each frame while it plays.
            if (IS_PHONE_OPEN && waveout != null && CALL == 1)
            {
                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_TITLEBAR_TIME", (int)Function.Call<int>(Hash.GET_CLOCK_HOURS), (int)Function.Call<int>(Hash.GET_CLOCK_MINUTES), (int)Function.Call<int>(Hash.GET_CLOCK_SECONDS));

                // Natural end of playback: close the phone and release both NAudio objects. This
                // branch nulls waveout, which is why the hang-up check below tests for null first.
                if (waveout.PlaybackState == PlaybackState.Stopped)
                {
                    CLOSE_PHONE();
                    ON_CALL = false;
                    if (waveout != null)
                    {
                        waveout.Dispose();
                        waveout = null;
                    }

                    if (call != null)
                    {
                        call.Dispose();
                        call = null;
                    }
                    CALL = 0;
                }

                // PhoneCancel during playback hangs up the same way as a natural end.
                if (waveout != null && waveout.PlaybackState == PlaybackState.Playing && Game.IsControlJustPressed(GTA.Control.PhoneCancel))
                {
                    CLOSE_PHONE();
                    ON_CALL = false;
                    if (waveout != null)
                    {
                        waveout.Dispose();
                        waveout = null;
                    }

                    if (call != null)
                    {
                        call.Dispose();
                        call = null;
                    }
                    ON_CALL = false;
                    CALL = 0;
                }
            }

            // --- SECUROSERV HACKING APP ---

            if (DRAW_SECUROSERV)
            {
                // Inside the zone and still hacking: start the loop sound once per stretch in
                // range, show progress, add 0.05. Example: from 0, passing 100 takes about 2000
                // in-range frames, about 33 seconds at 60 frames per second, so the duration
                // follows frame rate.
                if (Game.Player.Character.Position.DistanceTo(Signal) < Area)
                {
                    if (Check == 0)
                    {
                        if (Sound == 0)
                        {
                            ID = LosSantosHeists.GetSoundID;
                            Function.Call((Hash)0x8D8686B622B88120, -1, "Hack_Start", Game.Player.Character.Position.X, Game.Player.Character.Position.Y, Game.Player.Character.Position.Z, "dlc_xm_deluxos_hacking_Hacking_Sounds", false, 0, 0);
                            Function.Call((Hash)0x67C540AA08E4A6F5, ID, "Hack_Loop", "dlc_xm_deluxos_hacking_Hacking_Sounds", true);
                            Sound = 1;
                        }
                        HackNoSignal(false);
                        Progress += 0.05f;
                    }
                }

                // Strictly farther than Area: stop the loop and show no signal while Progress is
                // kept. A distance exactly equal to Area matches neither branch, so nothing
                // changes that frame.
                if (Game.Player.Character.Position.DistanceTo(Signal) > Area)
                {
                    if (Check == 0)
                    {
                        Audio.StopSound(ID);
                        Audio.ReleaseSound(ID);
                        Sound = 0;
                        HackNoSignal(true);
                    }
                }

                // Strictly above 100 and only at Check 0, so completion fires once: the loop
                // stops, the complete screen and sound play, and a 5000 ms deadline goes into the
                // shared Timer.
                if (Progress > 100f && Check == 0)
                {
                    Audio.StopSound(ID);
                    Audio.ReleaseSound(ID);
                    Sound = 0;
                    ScaleformMovie.CallFunction(APP_SECUROSERV_HACKING, "initComplete");
                    Function.Call((Hash)0x8D8686B622B88120, -1, "Hack_Complete", Game.Player.Character.Position.X, Game.Player.Character.Position.Y, Game.Player.Character.Position.Z, "dlc_xm_deluxos_hacking_Hacking_Sounds", false, 0, 0);
                    Timer = Game.GameTime + 5000;
                    Check = 1;
                }

                // After the deadline the phone closes and Check becomes 2; DRAW_SECUROSERV is
                // cleared, so this block stops from the next frame.
                if (Check == 1 && Game.GameTime > Timer)
                {
                    Audio.StopSound(ID);
                    Audio.ReleaseSound(ID);
                    Sound = 0;
                    CLOSE_PHONE();
                    DRAW_SECUROSERV = false;
                    Check = 2;
                }

                // PhoneCancel ends the hack at any stage; Check and Progress stay as they are
                // until the next OPEN_SECUROSERV resets them.
                if (Game.IsControlJustPressed(GTA.Control.PhoneCancel))
                {
                    Audio.StopSound(ID);
                    Audio.ReleaseSound(ID);
                    Sound = 0;
                    CLOSE_PHONE();
                    DRAW_SECUROSERV = false;
                }

                // Every frame the hacking movie goes to the phone target with the same native
                // sequence index 0 uses for the phone movie, only with APP_SECUROSERV_HACKING as
                // the movie.
                Function.Call((Hash)0xE6A9F00D4240B519, APP_SECUROSERV_HACKING, 1);
                Function.Call((Hash)0xE6A9F00D4240B519, APP_SECUROSERV_HACKING, true);
                Function.Call((Hash)0x5F15302936E07111, MobileID);
                Function.Call((Hash)0x61BB1D9B3A95D802, 4);
                Function.Call((Hash)0xC6372ECD45D73BCD, 1);
                Function.Call((Hash)0x54972ADAF0294A93, APP_SECUROSERV_HACKING, 0.1f, 0.179f, 0.2f, 0.356f, 255, 255, 255, 255);
                Function.Call((Hash)0x5F15302936E07111, Function.Call<int>((Hash)0x52F0982D7FD156B6));

            }

            // --- SNAPMATIC ---

            if (DRAW_CAM)
            {
                // Camera steps advance one per frame: reload, set up, then run; steps 0 and 1 each
                // run once per opening from the phone.
                switch (camindex)
                {
                    // Releases any held gallery movie and requests a new one; the next frame
                    // continues without waiting for it to load.
                    case 0:
                        DEL_CAM();
                        REQUEST_CAM();
                        camindex = 1;
                        break;

                    // One-time setup: hide HUD and radar, open shutter and frame, block weapon
                    // switching and call a native with true, true that the exit paths undo with
                    // false, false.
                    case 1:
                        LosSantosHeists.HudandRadar(false, false);
                        ScaleformMovie.CallFunction(CAMERA_GALLERY, "OPEN_SHUTTER");
                        ScaleformMovie.CallFunction(CAMERA_GALLERY, "SHOW_PHOTO_FRAME", 1);
                        ScaleformMovie.CallFunction(CAMERA_GALLERY, "SHOW_REMAINING_PHOTOS", 1);
                        Game.Player.Character.CanSwitchWeapons = false;
                        Function.Call((Hash)0xFDE8F069C542D126, true, true);
                        camindex = 2;
                        break;

                    // Running step: each control is gated by the shared Timer. A photo sets Timer
                    // 1000 ms ahead, so a second shot is refused for one second, and the first
                    // action after opening waits out the 500 ms set when Snapmatic was chosen.
                    case 2:
                        if (Game.IsControlJustPressed(GTA.Control.FrontendAccept) && Game.GameTime > Timer)
                        {
                            Timer = Game.GameTime + 1000;
                            Audio.PlaySoundFrontend("Camera_Shoot", "Phone_Soundset_Franklin");

                            ScaleformMovie.CallFunction(CAMERA_GALLERY, "CLOSE_THEN_OPEN_SHUTTER");
                            Function.Call((Hash)0xD801CC02177FA3F1);
                            Function.Call((Hash)0xA67C35C56EB1BD9D);
                            Function.Call((Hash)0x3DEC726C25A11BAC, Global_21845);
                        }

                        // Exit restores everything setup changed, releases the gallery and the
                        // phone, and returns camindex to -1 so the camera is idle.
                        if (Game.IsControlJustPressed(GTA.Control.FrontendRright) && Game.GameTime > Timer)
                        {
                            LosSantosHeists.HudandRadar(true, true);
                            CELL_CAM_ACTIVATE_SELFIE_MODE = false;
                            Function.Call((Hash)0x015C49A93E3E086E, CELL_CAM_ACTIVATE_SELFIE_MODE);
                            Function.Call((Hash)0xFDE8F069C542D126, false, false);
                            Game.Player.Character.CanSwitchWeapons = true;
                            DEL_CAM();
                            CLOSE_PHONE();
                            camindex = -1;
                            DRAW_CAM = false;
                        }

                        // Each press flips selfie mode and sends the new value to a native.
                        if (Game.IsControlJustPressed(GTA.Control.FrontendSelect) && Game.GameTime > Timer)
                        {
                            if (CELL_CAM_ACTIVATE_SELFIE_MODE)
                            {
                                CELL_CAM_ACTIVATE_SELFIE_MODE = false;
                            }
                            else
                            {
                                CELL_CAM_ACTIVATE_SELFIE_MODE = true;
                            }

                            Function.Call((Hash)0x015C49A93E3E086E, CELL_CAM_ACTIVATE_SELFIE_MODE);
                        }

                        // Player death runs the same cleanup as Exit, without the Timer check, so
                        // HUD and weapon switching come back even mid-action.
                        if (Game.Player.IsDead)
                        {
                            LosSantosHeists.HudandRadar(true, true);
                            CELL_CAM_ACTIVATE_SELFIE_MODE = false;
                            Function.Call((Hash)0x015C49A93E3E086E, CELL_CAM_ACTIVATE_SELFIE_MODE);
                            Function.Call((Hash)0xFDE8F069C542D126, false, false);
                            Game.Player.Character.CanSwitchWeapons = true;
                            DEL_CAM();
                            CLOSE_PHONE();
                            camindex = -1;
                            DRAW_CAM = false;
                        }

                        // The gallery is drawn full screen and the instructional buttons are
                        // rebuilt every frame: cleared, filled with three slots whose key text
                        // comes from a native per control, then drawn.
                        ScaleformMovie.DrawScaleformMovieFull(CAMERA_GALLERY);

                        Scaleform Buttons = new Scaleform("instructional_buttons");

                        Buttons.CallFunction("CLEAR_ALL");
                        Buttons.CallFunction("TOGGLE_MOUSE_BUTTONS", 0);
                        Buttons.CallFunction("CREATE_CONTAINER");
                        Buttons.CallFunction("SET_DATA_SLOT", 1, Function.Call<string>((Hash)0x0499D7B09FC9B407, 0, (int)GTA.Control.FrontendAccept, 0), "Take Photo"); 
                        Buttons.CallFunction("SET_DATA_SLOT", 2, Function.Call<string>((Hash)0x0499D7B09FC9B407, 0, (int)GTA.Control.FrontendRright, 0), "Exit");
                        Buttons.CallFunction("SET_DATA_SLOT", 3, Function.Call<string>((Hash)0x0499D7B09FC9B407, 0, (int)GTA.Control.FrontendSelect, 0), "Selfie Mode");
                        Buttons.CallFunction("DRAW_INSTRUCTIONAL_BUTTONS", -1);
                        Buttons.Render2D();
                        break;
                }
            }

                // --- IFRUIT APPS ---

                switch (index)
			{
                // Normal phone mode. During a call only drawing happens; otherwise, when IS_ALLOW
                // is set, it refreshes the clock, shows or hides the phone, polls the selection,
                // opens the phone on PhoneUp and, while open and no hack runs, draws it and routes
                // navigation and app input.
                case 0:
                    if (ON_CALL)
                    {
                        // Draw sequence for the call screen, using CELLPHONE_IFRUIT and MobileID
                        // as SHOW_PHONE left them.
                        Function.Call((Hash)0xE6A9F00D4240B519, CELLPHONE_IFRUIT, 1);
                        Function.Call((Hash)0xE6A9F00D4240B519, CELLPHONE_IFRUIT, 1);
                        Function.Call((Hash)0x5F15302936E07111, MobileID);
                        Function.Call((Hash)0x61BB1D9B3A95D802, 4);
                        Function.Call((Hash)0xC6372ECD45D73BCD, 1);
                        Function.Call((Hash)0x54972ADAF0294A93, CELLPHONE_IFRUIT, 0.1f, 0.179f, 0.2f, 0.356f, 255, 255, 255, 255);
                        Function.Call((Hash)0x5F15302936E07111, Function.Call<int>((Hash)0x52F0982D7FD156B6));
                    }

                    if (IS_ALLOW && !ON_CALL)
                    {


                        ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_SLEEP_MODE", false);
                        ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_TITLEBAR_TIME", (int)Function.Call<int>(Hash.GET_CLOCK_HOURS), (int)Function.Call<int>(Hash.GET_CLOCK_MINUTES), (int)Function.Call<int>(Hash.GET_CLOCK_SECONDS));


                        // Scale is rewritten every frame in this state: 0 when the native returns
                        // 4, otherwise 500. Any scale set elsewhere, such as by the popup's exit
                        // paths, lasts only until this runs.
                        if (Function.Call<int>((Hash)0x8D4D46230B2C353A) == 4)
                        {
                            SET_MOBILE_PHONE_SCALE(0);
                        }
                        else
                        {
                            SET_MOBILE_PHONE_SCALE(500);
                        }

                        // The selection is requested at most every 100 ms; a request at 10000 ms
                        // allows the next one after 10100.
                        if (Game.GameTime > AppTimer)
                        {
                            Function.Call((Hash)0xF6E48914C7A8694E, CELLPHONE_IFRUIT, "GET_CURRENT_SELECTION");
                            currentselection = Function.Call<int>((Hash)0xC50AA39A577AF886);
                            AppTimer = Game.GameTime + 100;
                        }

                        // Read only once the result is ready; until then getcurrentselection keeps
                        // its previous value.
                        if (Function.Call<bool>((Hash)0x768FF8961BA904D6, currentselection))
                        {
                            getcurrentselection = Function.Call<int>((Hash)0x2DE7EFA66B906036, currentselection);
                        }


                        // Opens the phone only when closed; Timer moves 1000 ms ahead, which also
                        // holds back the app-cancel branch.
                        if (Game.IsControlJustPressed(GTA.Control.PhoneUp) && !IS_PHONE_OPEN)
                        {
                            Timer = Game.GameTime + 1000;
                            SHOW_PHONE();
                        }

                    // The open phone is drawn only when no hacking session is using the phone
                    // target.
                    if (IS_PHONE_OPEN && !DRAW_SECUROSERV)
                    {
                        Function.Call((Hash)0xE6A9F00D4240B519, CELLPHONE_IFRUIT, 1);
                        Function.Call((Hash)0xE6A9F00D4240B519, CELLPHONE_IFRUIT, 1);
                        Function.Call((Hash)0x5F15302936E07111, MobileID);
                        Function.Call((Hash)0x61BB1D9B3A95D802, 4);
                        Function.Call((Hash)0xC6372ECD45D73BCD, 1);
                        Function.Call((Hash)0x54972ADAF0294A93, CELLPHONE_IFRUIT, 0.1f, 0.179f, 0.2f, 0.356f, 255, 255, 255, 255);
                        Function.Call((Hash)0x5F15302936E07111, Function.Call<int>((Hash)0x52F0982D7FD156B6));
                    }


                    if (IS_PHONE_OPEN && !DRAW_SECUROSERV)
                        {
                            // Each direction is sent to the movie's SET_INPUT_EVENT as a code (up
                            // 1, right 2, down 3, left 4) with the same four trailing arguments,
                            // plus the navigate sound.
                            if (Game.IsControlJustPressed(GTA.Control.PhoneUp) || Game.IsControlJustPressed(GTA.Control.PhoneScrollForward))
                            {
                                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_INPUT_EVENT", 1.0f, -1082130432, -1082130432, -1082130432, -1082130432);
                                Function.Call((Hash)0x67C540AA08E4A6F5, -1, "Menu_Navigate", "Phone_SoundSet_Default", true);
                            }
                            if (Game.IsControlJustPressed(GTA.Control.PhoneDown) || Game.IsControlJustPressed(GTA.Control.PhoneScrollBackward))
                            {
                                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_INPUT_EVENT", 3.0f, -1082130432, -1082130432, -1082130432, -1082130432);
                                Function.Call((Hash)0x67C540AA08E4A6F5, -1, "Menu_Navigate", "Phone_SoundSet_Default", true);
                            }
                            if (Game.IsControlJustPressed(GTA.Control.PhoneLeft) || Game.IsControlJustPressed(GTA.Control.PhoneScrollForward))
                            {
                                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_INPUT_EVENT", 4.0f, -1082130432, -1082130432, -1082130432, -1082130432);
                                Function.Call((Hash)0x67C540AA08E4A6F5, -1, "Menu_Navigate", "Phone_SoundSet_Default", true);
                            }
                            if (Game.IsControlJustPressed(GTA.Control.PhoneRight) || Game.IsControlJustPressed(GTA.Control.PhoneScrollBackward))
                            {
                                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_INPUT_EVENT", 2.0f, -1082130432, -1082130432, -1082130432, -1082130432);
                                Function.Call((Hash)0x67C540AA08E4A6F5, -1, "Menu_Navigate", "Phone_SoundSet_Default", true);
                            }
                            // Home row 0 opens Email: the phone turns sideways by a 90-degree z
                            // rotation, a native is called with true and view 8 is shown; the
                            // app-cancel branch reverses each of these.
                            if (Game.IsControlJustPressed(GTA.Control.PhoneSelect) && getcurrentselection == 0 && !APP_OPEN)
                            {
                                SET_MOBILE_PHONE_ROTATION(-90, 0, 90);
                                Function.Call((Hash)0x44E44169EF70138E, true);
                                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "DISPLAY_VIEW", 8, 0);
                                Function.Call((Hash)0x67C540AA08E4A6F5, -1, "Menu_Accept", "Phone_SoundSet_Default", true);
                                Timer = Game.GameTime + 500;
                                APP_OPEN = true;
                            }

                            // Home row 1 opens the Texts list (view 6); unlike the other apps no
                            // accept sound is played.
                            if (Game.IsControlJustPressed(GTA.Control.PhoneSelect) && getcurrentselection == 1 && !APP_OPEN)
                            {
                                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "DISPLAY_VIEW", 6, 0);
                                Timer = Game.GameTime + 500;
                                MESSAGES_OPEN = true;
                                APP_OPEN = true;
                            }

                            // Inside Texts, getcurrentselection is the list row and indexes the
                            // parallel lists, so it relies on the view holding one row per stored
                            // text in list order, as CREATE_TEXT and SHOW_PHONE fill it. The count
                            // checks only keep an empty list from being read.
                            if (MESSAGES_OPEN)
                            {
                                if (Game.IsControlJustPressed(GTA.Control.FrontendAccept))
                                {
                                    if (contacts.Count > 0 && messages.Count > 0 && txd.Count > 0)
                                    {
                                        if (Game.GameTime > Timer)
                                        {
                                            // Builds row 0 of slot 7 from the selected text's
                                            // contact, message and picture through a native
                                            // sequence, then shows view 7.
                                            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_DATA_SLOT_EMPTY", 7);
                                            Function.Call((Hash)0xF6E48914C7A8694E, CELLPHONE_IFRUIT, "SET_DATA_SLOT");
                                            Function.Call((Hash)0xC3D0841A0CC546A6, 7);
                                            Function.Call((Hash)0xC3D0841A0CC546A6, 0);
                                            Function.Call((Hash)0xE83A3E3557A56640, contacts[getcurrentselection]);
                                            // The message body is wrapped in a textarea tag before
                                            // it reaches the movie.
                                            Function.Call((Hash)0xE83A3E3557A56640, "<textarea rows=\"1000\" cols=\"1000\">" + messages[getcurrentselection] + "</textarea>");
                                            Function.Call((Hash)0xE83A3E3557A56640, txd[getcurrentselection]);
                                            Function.Call((Hash)0xC6796A8FFA375E53);
                                            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "DISPLAY_VIEW", 7, 0, -1082130432, -1082130432, -1082130432);
                                            Timer = Game.GameTime + 500;
                                            VIEWING_MSG = true;
                                        }
                                    }
                                }
                                // FrontendCancel goes from a single text back to the list; without
                                // VIEWING_MSG it is ignored here.
                                if (Game.IsControlJustPressed(GTA.Control.FrontendCancel) && VIEWING_MSG)
                                {
                                    if (contacts.Count > 0 && messages.Count > 0 && txd.Count > 0)
                                    {
                                        if (Game.GameTime > Timer)
                                        {
                                            ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "DISPLAY_VIEW", 6, 0);
                                            Timer = Game.GameTime + 500;
                                            VIEWING_MSG = false;
                                        }
                                    }
                                }
                            }

                            // Home row 2 opens Contacts, but only once at least one text exists,
                            // since the count checked is of the list CREATE_TEXT fills.
                            if (Game.IsControlJustPressed(GTA.Control.PhoneSelect) && getcurrentselection == 2 && !APP_OPEN && !CONTACTS_OPEN && contacts.Count > 0)
                            {
                                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "DISPLAY_VIEW", 2, 0);
                                Function.Call((Hash)0x67C540AA08E4A6F5, -1, "Menu_Accept", "Phone_SoundSet_Default", true);
                                Timer = Game.GameTime + 500;
                                APP_OPEN = true;
                                CONTACTS_OPEN = true;
                            }

                            // Home row 6 starts Snapmatic: view 16 is shown and camindex 0 makes
                            // the camera block start on the next frame, as that block runs earlier
                            // in the Tick.
                            if (Game.IsControlJustPressed(GTA.Control.PhoneSelect) && getcurrentselection == 6 && !APP_OPEN)
                            {
                                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "SET_HEADER", "Snapmatic");
                                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "DISPLAY_VIEW", 16, 0);
                                DRAW_CAM = true;
                                camindex = 0;
                                Function.Call((Hash)0x67C540AA08E4A6F5, -1, "Menu_Accept", "Phone_SoundSet_Default", true);
                                Timer = Game.GameTime + 500;
                                APP_OPEN = true;
                            }

                            // PhoneCancel closes the phone only with no app open; with an app open
                            // the next branch handles it, the two being exclusive on APP_OPEN.
                            if (Game.IsControlJustPressed(GTA.Control.PhoneCancel) && !APP_OPEN) { CLOSE_PHONE(); }

                            // Back to home: undoes the Email rotation and native flag whichever
                            // app was open, shows home and clears all three app flags, leaving
                            // VIEWING_MSG as it was.
                            if (APP_OPEN && Game.GameTime > Timer && Game.IsControlJustPressed(GTA.Control.PhoneCancel))
                            {
                                SET_MOBILE_PHONE_ROTATION(-90f, 0f, 0f);
                                Function.Call((Hash)0x44E44169EF70138E, false);
                                ScaleformMovie.CallFunction(CELLPHONE_IFRUIT, "DISPLAY_VIEW", 1.0f, Function.Call<int>((Hash)0xBBDA792448DB5A89, 0));
                                Function.Call((Hash)0x67C540AA08E4A6F5, -1, "Menu_Navigate", "Phone_SoundSet_Default", true);
                                APP_OPEN = false;
                                CONTACTS_OPEN = false;
                                MESSAGES_OPEN = false;
                            }

                            // Accept on contact row 3 offers to cancel the current heist. The
                            // stored HEIST value picks the name; 0 and 1 are the only handled
                            // values, so any other value, the default included, reloads the popup
                            // movie but shows nothing and stays in index 0.
                            if(CONTACTS_OPEN && getcurrentselection == 3 && Game.IsControlJustPressed(GTA.Control.FrontendAccept))
                            {
                                int bd = LosSantosHeists.scriptSettings.GetValue("HEIST", "CURRENT", 69);
                                Delete_POPUP_WARNING();
                                Request_POPUP_WARNING();
                                if (bd == 0)
                                {
                                    CurrentHeist = "The Fleeca Job";
                                }
                                if (bd == 1)
                                {
                                    CurrentHeist = "The Bahama Mamas Heist";
                                }
                                if (bd == 0 || bd == 1)
                                {
                                    ScaleformMovie.CallFunction(POPUP_WARNING, "SHOW_POPUP_WARNING", -1, "~g~CANCEL CURRENT HEIST", "~w~By clicking accept you will cancel the following Heist: " + CurrentHeist, "", true, 0, "");
                                    // The phone is hidden while the popup shows; index 1 skips
                                    // case 0, so its per-frame scale reset does not undo this.
                                    SET_MOBILE_PHONE_SCALE(0);
                                    index = 1;
                                }
                            }
                        }
                    }                    
                    break;
                // Popup mode: draws the warning full screen with Accept and Exit buttons every
                // frame until one is pressed.
                case 1:
                    ScaleformMovie.DrawScaleformMovieFull(POPUP_WARNING);

                    Scaleform Buttons = new Scaleform("instructional_buttons");

                    Buttons.CallFunction("CLEAR_ALL");
                    Buttons.CallFunction("TOGGLE_MOUSE_BUTTONS", 0);
                    Buttons.CallFunction("CREATE_CONTAINER");
                    Buttons.CallFunction("SET_DATA_SLOT", 0, Function.Call<string>((Hash)0x0499D7B09FC9B407, 0, (int)GTA.Control.FrontendAccept, 0), "Accept");
                    Buttons.CallFunction("SET_DATA_SLOT", 1, Function.Call<string>((Hash)0x0499D7B09FC9B407, 0, (int)GTA.Control.FrontendCancel, 0), "Exit");
                    Buttons.CallFunction("DRAW_INSTRUCTIONAL_BUTTONS", -1);
                    Buttons.Render2D();

                    // Both heist names lead to the same writes: all Fleeca and Bahama progress
                    // flags cleared, the heist key set and the file saved, then the phone shown
                    // again and index back to 0. A CurrentHeist matching neither name leaves the
                    // popup up.
                    if (Game.IsControlJustPressed(GTA.Control.FrontendAccept))
                    {
                        if(CurrentHeist == "The Fleeca Job")
                        {
                            LosSantosHeists.scriptSettings.SetValue<bool>("FLEECA", "ScopeOut", false);
                            LosSantosHeists.scriptSettings.SetValue<bool>("FLEECA", "Kuruma", false);
                            LosSantosHeists.scriptSettings.SetValue<bool>("BAHAMA", "Prep1", false);
                            LosSantosHeists.scriptSettings.SetValue<bool>("BAHAMA", "Prep2", false);
                            LosSantosHeists.scriptSettings.SetValue<bool>("BAHAMA", "Prep3", false);
                            LosSantosHeists.scriptSettings.SetValue<bool>("BAHAMA", "Prep4", false);
                            LosSantosHeists.scriptSettings.SetValue("HEIST", "Current", 69);
                            LosSantosHeists.scriptSettings.Save();
                            ScriptAudio.PlaySoundFrontend("CONTINUE", "HUD_FRONTEND_DEFAULT_SOUNDSET");
                            SET_MOBILE_PHONE_SCALE(500);
                            Delete_POPUP_WARNING();
                            index = 0;
                        }
                        if (CurrentHeist == "The Bahama Mamas Heist")
                        {
                            LosSantosHeists.scriptSettings.SetValue<bool>("FLEECA", "ScopeOut", false);
                            LosSantosHeists.scriptSettings.SetValue<bool>("FLEECA", "Kuruma", false);
                            LosSantosHeists.scriptSettings.SetValue<bool>("BAHAMA", "Prep1", false);
                            LosSantosHeists.scriptSettings.SetValue<bool>("BAHAMA", "Prep2", false);
                            LosSantosHeists.scriptSettings.SetValue<bool>("BAHAMA", "Prep3", false);
                            LosSantosHeists.scriptSettings.SetValue<bool>("BAHAMA", "Prep4", false);
                            LosSantosHeists.scriptSettings.SetValue("HEIST", "Current", 69);
                            LosSantosHeists.scriptSettings.Save();
                            ScriptAudio.PlaySoundFrontend("CONTINUE", "HUD_FRONTEND_DEFAULT_SOUNDSET");
                            SET_MOBILE_PHONE_SCALE(500);
                            Delete_POPUP_WARNING();
                            index = 0;
                        }
                    }
                    // Cancel returns to index 0 with scale 0; case 0 sets the scale again on its
                    // next frame when IS_ALLOW is set and no call is on.
                    if (Game.IsControlJustPressed(GTA.Control.FrontendCancel))
                    {
                        ScriptAudio.PlaySoundFrontend("CANCEL", "HUD_FREEMODE_SOUNDSET");
                        SET_MOBILE_PHONE_SCALE(0);
                        Delete_POPUP_WARNING();
                        index = 0;
                    }
                    break;
            }
		}
    }
}
