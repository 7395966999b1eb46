/*
 * Draws a full-screen heist selection menu and offers helpers for an apartment boombox and TV.
 * While a static open flag is set, the Gen9UIRemake tick draws text and sprites for three heist
 * entries, moves a highlight with left/right input, and starts a timed load on accept. When the
 * load timer expires, it teleports the player to a fixed point and closes the menu. Apartments has
 * no tick of its own; its static methods share static state (render target handle, boombox prop,
 * channel and station indices). When the script aborts, it releases the TV render target and
 * deletes the boombox.
 */
using System;
using System.Drawing;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using System.Windows.Forms;
using Control = GTA.Control;
using static LosSantosHeists.Bar;
using static LosSantosHeists.LosSantosHeists;

namespace LosSantosHeists
{
    /// <summary>
    /// Runs the menu as a script tick. Its state lives in public statics that other scripts can
    /// read, and its drawing resources are created lazily on the first open frame and kept
    /// afterwards.
    /// </summary>
    class Gen9UIRemake : Script
    {  
        /// <summary>
        /// Open flag for the menu. It is set by the configured key and cleared by cancel or by a
        /// finished load; every drawing and input branch in the tick depends on it.
        /// </summary>
        public static bool Hei_Menu = false;
        /// <summary>
        /// LOAD_TIMER is a Game.GameTime value in milliseconds, set to now + 5000 on accept.
        /// MISSION_TRIGGER is 0 when idle and 1, 2 or 3 for whichever entry was accepted; it is
        /// reset to 0 only when the menu is reopened.
        /// </summary>
        public static int LOAD_TIMER = 0,KEY_TIMER = 0,MISSION_TRIGGER=0;
        /// <summary>
        /// Selected entry index, 0 to 2. Each value maps to a tile x position (0 → 50, 1 → 270, 2 →
        /// 490), which SELECT is moved to.
        /// </summary>
        public static int Controls = 0;
        public static int KeyboardSwitch = 0;
        /// <summary>
        /// Footer description text. It is reassigned in the cover-drawing branch after HEI_DESP has
        /// already been built from it that frame, so the footer shows the previous frame's value
        /// for one frame after a change.
        /// </summary>
        public static string CurrentHeiString = "Start or continue where you left off with The Fleeca Job.";

        /// <summary>
        /// Built together on the first open frame and then reused. Only TITLE is null-checked, so
        /// all of them are assumed to exist once TITLE does.
        /// </summary>
        TextElement TITLE, HEI_TITLE, HEI_INFO,HEI2_TITLE,HEI2_INFO,HEI3_TITLE,HEI3_INFO, HEI_DESP;
        Sprite FADE_COVER;
        Sprite COVER;
        Sprite PLACE_COVER;
        Sprite AGENCY_COVER;
        /// <summary>
        /// Three 200x100 tiles laid out at x = 50, 270 and 490, plus a SELECT overlay of the same
        /// size that is moved onto the chosen tile.
        /// </summary>
        Sprite TILE1, TILE2, TILE3,SELECT;

        /// <summary>
        /// Menu key, read from the HEIST/MENUKEY setting each tick, with F10 as the fallback.
        /// </summary>
        public Keys Ini_Key;

        public Gen9UIRemake()
        {
            // The whole menu runs from this tick handler; nothing else drives it.
            Tick += Gen9UIRemake_Tick;
        }

        void Gen9UIRemake_Tick(object sender, EventArgs e)
        {
            // Read every tick, so a changed settings value is picked up without restarting the
            // script.
            Ini_Key = scriptSettings.GetValue<Keys>("HEIST","MENUKEY",Keys.F10);
            // IsKeyPressed reports a held key, and the !Hei_Menu guard makes holding it open the
            // menu only once. Clearing MISSION_TRIGGER stops a load left over from an earlier
            // session from firing.
            if(Game.IsKeyPressed(Ini_Key) && !Hei_Menu)
            {
                Hei_Menu = true;
                MISSION_TRIGGER = 0;
            }
            // Cancel only has effect while the menu is open. It stops the score through Score and
            // closes the menu but leaves all elements allocated, so reopening draws straight away.
            if (Game.IsControlJustPressed(Control.FrontendCancel) && Hei_Menu)
            {
                Score.STOP_GTAO_SCORE();
                Hei_Menu = false;
            }
            if (Hei_Menu)
            {
                // The first open frame only creates the text elements, starts the music event and
                // does not draw. Drawing begins on the next tick, once TITLE is non-null.
                if(TITLE == null)
                {
                    Function.Call((Hash)0x19E00D7322C6F85B, true);
                    Function.Call(Hash.TRIGGER_MUSIC_EVENT, "FS_FORMATION_START");
                    TITLE = new TextElement("HEISTS",new PointF(50, 25), 1.0f, Color.White, GTA.UI.Font.ChaletComprimeCologne);
                    HEI_TITLE = new TextElement("THE FLEECA JOB", new PointF(50,150), 0.9f, Color.White, GTA.UI.Font.ChaletComprimeCologne);
                    HEI_INFO = new TextElement("Take on The Fleeca Job, a complete ground up remake for LS Heists.", new PointF(50,200), 0.4f, Color.White, GTA.UI.Font.ChaletLondon);
                    HEI2_TITLE = new TextElement("THE BAHAMA MAMAS HEIST", new PointF(50, 150), 0.9f, Color.White, GTA.UI.Font.ChaletComprimeCologne);
                    HEI2_INFO = new TextElement("Board an Aircraft Carrier, break into a bank in North Yankton and ~n~steal goods from the biggest Nightclub Los Santos has to offer.~n~ With a corrupt operation run below by the one and only Duggans.", new PointF(50, 200), 0.4f, Color.White, GTA.UI.Font.ChaletLondon);
                    HEI3_TITLE = new TextElement("THE AGENCY HEIST", new PointF(50, 150), 0.9f, Color.White, GTA.UI.Font.ChaletComprimeCologne);
                    HEI3_INFO = new TextElement("Take on corrupt agents inside the Rockford Hills Agency by stealing~n~ anything you can find - and anything else you desire to take.~n~Dax will be waiting for you outside.", new PointF(50, 200), 0.4f, Color.White, GTA.UI.Font.ChaletLondon);
                }
                else
                {
                    TITLE.Draw();
                    // Exactly one title/info pair is drawn, chosen by Controls; values outside 0–2
                    // draw none.
                    if(Controls == 0)
                    {
                        HEI_TITLE.Draw();
                        HEI_INFO.Draw();
                    }else if(Controls == 1)
                    {
                        HEI2_TITLE.Draw();
                        HEI2_INFO.Draw();
                    } else if(Controls == 2)
                    {
                        HEI3_TITLE.Draw();
                        HEI3_INFO.Draw();
                    }
                    // Rebuilt every frame from CurrentHeiString, so changes to that string show
                    // without extra bookkeeping.
                    HEI_DESP = new TextElement(CurrentHeiString, new PointF(50, 680), 0.4f, Color.White, GTA.UI.Font.ChaletLondon);
                    if (HEI_DESP != null)
                    {
                        HEI_DESP.Draw();
                    }
                }
                // Sprites are created on the first open frame in the same way as the text. The
                // cover sprites share size 1280x450 at y = 90, and all of them come from the
                // lsheists_gen9remake texture dictionary.
                if(COVER == null)
                {
                    FADE_COVER = new Sprite("lsheists_gen9remake", "fade_black",new SizeF(1280, 450), new PointF(-1, 90));
                    COVER = new Sprite("lsheists_gen9remake", "Fleeca", new SizeF(1280, 450), new PointF(0, 90));
                    PLACE_COVER = new Sprite("lsheists_gen9remake", "PLACEHOLDER", new SizeF(1280, 450), new PointF(-1, 90));
                    AGENCY_COVER = new Sprite("lsheists_gen9remake", "Agency", new SizeF(1280, 450), new PointF(-1, 90));
                    TILE1 = new Sprite("lsheists_gen9remake", "Fleeca_Scope",new SizeF(200,100),new PointF(50, 550));
                    TILE2 = new Sprite("lsheists_gen9remake", "blank_tile", new SizeF(200, 100), new PointF(270, 550));
                    TILE3 = new Sprite("lsheists_gen9remake", "blank_tile", new SizeF(200, 100), new PointF(490, 550));
                    SELECT = new Sprite("lsheists_gen9remake", "select", new SizeF(200, 100), new PointF(50, 550));

                }
                else
                {
                    // Draws an opaque black rectangle each frame before the cover and tiles of the
                    // selected entry.
                    Function.Call(GTA.Native.Hash.DRAW_RECT,0.0f,0.0f,1280.0f,720.0f,0,0,0,255);
                    // Each branch sets the footer string, draws one cover, then the fade overlay,
                    // the three tiles and the highlight. Only the cover and the string differ
                    // between entries.
                    if (Controls == 0)
                    {
                        CurrentHeiString = "Start or continue where you left off with The Fleeca Job.";
                        COVER.Draw();
                        FADE_COVER.Draw();
                        TILE1.Draw();
                        TILE2.Draw();
                        TILE3.Draw();
                        SELECT.Draw();
                    }
                    else if (Controls == 1)
                    {
                        CurrentHeiString = "Join Mako, Vesper and Dax by hitting The Bahama Mamas Nightclub.";
                        PLACE_COVER.Draw();
                        FADE_COVER.Draw();
                        TILE1.Draw();
                        TILE2.Draw();
                        TILE3.Draw();
                        SELECT.Draw();
                    } else if(Controls == 2)
                    {
                        CurrentHeiString = "Complete the Introduction";
                        AGENCY_COVER.Draw();
                        FADE_COVER.Draw();
                        TILE1.Draw();
                        TILE2.Draw();
                        TILE3.Draw();
                        SELECT.Draw();
                    }
                }
                // Input is handled only for the current entry. Because of the else-if chain, a
                // selection changed here is not processed again by another branch in the same
                // frame.
                if (Controls == 0)
                {
                    // Right moves 0 → 1 and the highlight to x = 270.
                    if (Game.IsControlJustPressed(Control.FrontendRight) || Game.IsControlJustPressed(Control.MoveRightOnly))
                    {
                        Audio.PlaySoundFrontend("NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET");
                        SELECT.Position = new PointF(270, 550);
                        Controls = 1;
                    }
                    // Left wraps from the first entry to the last: 0 → 2, highlight at x = 490.
                    if (Game.IsControlJustPressed(Control.FrontendLeft) || Game.IsControlJustPressed(Control.MoveLeftOnly))
                    {
                        Audio.PlaySoundFrontend("NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET");
                        SELECT.Position = new PointF(490, 550);
                        Controls = 2;
                    }if (Game.IsControlJustPressed(Control.FrontendAccept))
                    {
                        Audio.PlaySoundFrontend("CONTINUE", "HUD_FRONTEND_DEFAULT_SOUNDSET");
                        LoadingPrompt.Show("Loading The Fleeca Job", LoadingSpinnerType.SocialClubSaving);
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "GTA_ONLINE_STOP_SCORE");
                        LOAD_TIMER = Game.GameTime + 5000;
                        MISSION_TRIGGER = 1;
                    }
                    // The check sits inside this branch, so it fires only while the selection is
                    // still on this entry. Once it fires, it hides the prompt, moves the player to
                    // the fixed coordinates and closes the menu.
                    if (MISSION_TRIGGER == 1 && Game.GameTime > LOAD_TIMER)
                    {
                        if (LoadingPrompt.IsActive)
                            LoadingPrompt.Hide();
                        Game.Player.Character.Position = new Vector3(-775.617f, 306.4301f, 85.70641f);
                        Hei_Menu = false;
                    }
                } else if(Controls == 1)
                {
                    // From the middle entry, right goes to 2 and left returns to 0, moving the
                    // highlight to x = 490 or x = 50.
                    if (Game.IsControlJustPressed(Control.FrontendRight) || Game.IsControlJustPressed(Control.MoveRightOnly))
                    {
                        Audio.PlaySoundFrontend("NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET");
                        SELECT.Position = new PointF(490, 550);
                        Controls = 2;
                    }
                    if (Game.IsControlJustPressed(Control.FrontendLeft) || Game.IsControlJustPressed(Control.MoveLeftOnly))
                    {
                        Audio.PlaySoundFrontend("NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET");
                        SELECT.Position = new PointF(50, 550);
                        Controls = 0;
                    }if (Game.IsControlJustPressed(Control.FrontendAccept))
                    {
                        Audio.PlaySoundFrontend("CONTINUE", "HUD_FRONTEND_DEFAULT_SOUNDSET");
                        LoadingPrompt.Show("Loading The Bahama Mamas Heist", LoadingSpinnerType.SocialClubSaving);
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "GTA_ONLINE_STOP_SCORE");
                        LOAD_TIMER = Game.GameTime + 5000;
                        MISSION_TRIGGER = 2;
                    }
                    // Every entry teleports to the same coordinates; only the prompt text and the
                    // trigger value differ.
                    if (MISSION_TRIGGER == 2 && Game.GameTime > LOAD_TIMER)
                    {
                        if (LoadingPrompt.IsActive)
                            LoadingPrompt.Hide();
                        Game.Player.Character.Position = new Vector3(-775.617f, 306.4301f, 85.70641f);
                        Hei_Menu = false;
                    }
                } else if (Controls == 2)
                {
                    // Right wraps from the last entry to the first (2 → 0, x = 50); left goes back
                    // to 1 (x = 270).
                    if (Game.IsControlJustPressed(Control.FrontendRight) || Game.IsControlJustPressed(Control.MoveRightOnly))
                    {
                        Audio.PlaySoundFrontend("NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET");
                        SELECT.Position = new PointF(50, 550);
                        Controls = 0;
                    }
                    if (Game.IsControlJustPressed(Control.FrontendLeft) || Game.IsControlJustPressed(Control.MoveLeftOnly))
                    {
                        Audio.PlaySoundFrontend("NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET");
                        SELECT.Position = new PointF(270, 550);
                        Controls = 1;
                    }
                    // Accepting the third entry sets MISSION_TRIGGER to 3, which is matched only
                    // by the check that follows.
                    if (Game.IsControlJustPressed(Control.FrontendAccept))
                    {
                        Audio.PlaySoundFrontend("CONTINUE", "HUD_FRONTEND_DEFAULT_SOUNDSET");
                        LoadingPrompt.Show("Loading The Agency Heist", LoadingSpinnerType.SocialClubSaving);
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "GTA_ONLINE_STOP_SCORE");
                        LOAD_TIMER = Game.GameTime + 5000;
                        MISSION_TRIGGER = 3;
                    }
                    if (MISSION_TRIGGER == 3 && Game.GameTime > LOAD_TIMER)
                    {
                        if (LoadingPrompt.IsActive)
                            LoadingPrompt.Hide();
                        Game.Player.Character.Position = new Vector3(-775.617f, 306.4301f, 85.70641f);
                        Hei_Menu = false;
                    }
                }
                // Suppresses the alternate pause control on every open frame.
                Game.DisableControlThisFrame(Control.FrontendPauseAlternate);
                // These shared flags come from the statically imported classes. They are cleared
                // on each open frame and are not set back here, so they stay false after the menu
                // closes.
                if (CAN_DRAW_DETECT)
                {
                    CAN_DRAW_DETECT = false;
                }
                if (CAN_DRAW_HEAT)
                {
                    CAN_DRAW_HEAT = false;
                }
                if (CAN_DRAW_TAKE)
                {
                    CAN_DRAW_TAKE = false;
                }
                // The button bar is hidden while the loading prompt is up. Otherwise the
                // instructional_buttons scaleform is rebuilt from scratch every frame: clear,
                // create the container, fill four slots with control glyphs and labels, then draw
                // and render.
                if (!LoadingPrompt.IsActive)
                {
                    Scaleform scaleform = new Scaleform("instructional_buttons");
                    scaleform.CallFunction("CLEAR_ALL");
                    scaleform.CallFunction("TOGGLE_MOUSE_BUTTONS", 0);
                    scaleform.CallFunction("CREATE_CONTAINER");
                    // The first slot has an empty label, so only its glyph shows. The glyphs come
                    // from GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING for the given control ids.
                    scaleform.CallFunction("SET_DATA_SLOT", 1, Function.Call<string>(Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 190, 0), "");
                    scaleform.CallFunction("SET_DATA_SLOT", 2, Function.Call<string>(Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 189, 0), "Move");
                    scaleform.CallFunction("SET_DATA_SLOT", 3, Function.Call<string>(Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 201, 0), "Continue");
                    scaleform.CallFunction("SET_DATA_SLOT", 4, Function.Call<string>(Hash.GET_CONTROL_INSTRUCTIONAL_BUTTONS_STRING, 0, 202, 0), "Back");
                    scaleform.CallFunction("DRAW_INSTRUCTIONAL_BUTTONS", -1);
                    scaleform.Render2D();
                }
            }
        }
    }

    /// <summary>
    /// Apartment interaction helpers, all static. Callers share one render target handle, one
    /// boombox prop, and one index each for the radio station and TV channel.
    /// </summary>
    class Apartments : Script
    {
        /// <summary>
        /// On abort, releases the tvscreen render target and deletes the boombox if one exists.
        /// Nulling boom lets a later Spawn_BoomBox call start clean.
        /// </summary>
        void Apartments_Aborted(object sender, EventArgs e)
        {
            ReleaseTV();
            if (boom != null)
            {
                boom.Delete();
                boom = null;
            }
        }
        /// <summary>
        /// TvChanControls is the channel index (0–9). WaitTVChan is 1 after a channel change until
        /// UseTV applies the new playlist on its next call.
        /// </summary>
        public static int StartApt = 0 , TvChanControls = 0,WaitTVChan = 0;
        /// <summary>
        /// Render id of the tvscreen target, filled by CreateNamedRenderTargetForModel and read by
        /// DrawTV. It stays 0 until setup has run.
        /// </summary>
        public static int handle;
        /// <summary>
        /// Shared on/off state for the boombox emitter. It starts true, so a fresh spawn plays
        /// immediately.
        /// </summary>
        public static bool boomOn = true;
        /// <summary>
        /// Station index stepped by left/right in AptUseRadio and wrapped to the range 0–21.
        /// </summary>
        public static int RadioControls;
        public static string Radio;
        public static Prop boom;

        
        public Apartments()
        {
            Aborted += Apartments_Aborted;
        }
        /// <summary>
        /// Registers the named target and links the model only if each is not already done, so
        /// repeated calls are harmless. It then stores the render id in handle for DrawTV, which is
        /// why this must run before drawing.
        /// </summary>
        public static void CreateNamedRenderTargetForModel(String name, Int32 model)
        {
            if (!Function.Call<Boolean>(Hash.IS_NAMED_RENDERTARGET_REGISTERED, name))
            {
                Function.Call(Hash.REGISTER_NAMED_RENDERTARGET, name, 0);
            }
            if (!Function.Call<Boolean>(Hash.IS_NAMED_RENDERTARGET_LINKED, model))
            {
                Function.Call(Hash.LINK_NAMED_RENDERTARGET, model);
            }
            if (Function.Call<Boolean>(Hash.IS_NAMED_RENDERTARGET_REGISTERED, name))
            {
                handle = Function.Call<Int32>(Hash.GET_NAMED_RENDERTARGET_RENDER_ID, name);
            }
        }

        /// <summary>
        /// Creates the boombox prop at the given position with only a Z rotation, enables the yacht
        /// bar static emitter according to boomOn, then runs two hash-addressed natives on that
        /// emitter, the second with the prop and the third with a rock station name. The prop
        /// reference is kept in boom.
        /// </summary>
        public static void Spawn_BoomBox(float posX, float posY, float posZ,float rotZ)
        {
            boom = World.CreateProp("prop_boombox_01", new Vector3(posX, posY, posZ), new Vector3(0,0,rotZ), true, true);
            Function.Call(Hash.SET_STATIC_EMITTER_ENABLED, "SE_DLC_APT_Yacht_Bar", boomOn);
            Function.Call((Hash)0x651D3228960D08AF, "SE_DLC_APT_Yacht_Bar", boom);
            Function.Call<int>((Hash)0xACF57305B12AF907, "SE_DLC_APT_Yacht_Bar", "radio_01_class_rock");
        }
        /// <summary>
        /// Changes the station on the same emitter through the same hash-addressed call
        /// Spawn_BoomBox ends with.
        /// </summary>
        public static void SetBoomRadio(string radio)
        {
            Function.Call<int>((Hash)0xACF57305B12AF907, "SE_DLC_APT_Yacht_Bar", radio);
        }
        /// <summary>
        /// Stores the state before enabling or disabling the emitter, so AptUseRadio's checks match
        /// what is playing.
        /// </summary>
        public static void ToggleBoom(bool on)
        {
            boomOn = on;
            Function.Call(Hash.SET_STATIC_EMITTER_ENABLED, "SE_DLC_APT_Yacht_Bar", on);
        }

        /// <summary>
        /// Does nothing unless the player is within 1.5 units of the boombox, and assumes boom is
        /// set. It is meant to run every frame, since the help text is shown only for the current
        /// frame.
        /// </summary>
        public static void AptUseRadio()
        {
            if (Game.Player.Character.Position.DistanceTo(boom.Position) < 1.5)
            {
                // When off, Context turns the boombox on. Because the on-branch below is checked
                // afterwards, its prompt appears in the same frame.
                if (!boomOn)
                {
                    GTA.UI.Screen.ShowHelpTextThisFrame("Press ~INPUT_CONTEXT~ to turn the boombox on.");
                    if (Game.IsControlJustPressed(Control.Context))
                    {
                        ToggleBoom(true);
                    }
                }
                if (boomOn)
                {
                    GTA.UI.Screen.ShowHelpTextThisFrame("Current Radio Station: ~b~" + Radio + ". ~w~Use ~INPUT_FRONTEND_LEFT~ and ~INPUT_FRONTEND_RIGHT~ to change stations or press ~INPUT_FRONTEND_DELETE~ to turn it off.");
                    if (Game.IsControlJustPressed(Control.FrontendDelete))
                    {
                        ToggleBoom(false);
                    }
                }
                // Uses the non-short-circuit & operator, but both operands are simple bools, so it
                // behaves like && here.
                if (Game.IsControlJustPressed(Control.FrontendRight) & boomOn)
                {
                    RadioControls++;
                }
                if (Game.IsControlJustPressed(Control.FrontendLeft) & boomOn)
                {
                    RadioControls--;
                }


                // The station name and emitter station are reapplied every frame while the boombox
                // is on, not only when the index changes.
                if (RadioControls == 0 & boomOn)
                {
                    Radio = "Los Santos Rock Radio";
                    SetBoomRadio("RADIO_01_CLASS_ROCK"); //LOS SANTOS ROCK RADIO
                }
                if (RadioControls == 1 & boomOn)
                {
                    Radio = "Non-Stop-Pop FM";
                    SetBoomRadio("RADIO_02_POP"); //NON STOP POP FM
                }
                if (RadioControls == 3 & boomOn)
                {
                    Radio = "Radio Los Santos";
                    SetBoomRadio("RADIO_03_HIPHOP_NEW");
                }
                if (RadioControls == 4 & boomOn)
                {
                    Radio = "Channel X";
                    SetBoomRadio("RADIO_04_PUNK");
                }
                if (RadioControls == 5 & boomOn)
                {
                    Radio = "West Coast Talk Radio";
                    SetBoomRadio("RADIO_05_TALK_01");
                }
                if (RadioControls == 6 & boomOn)
                {
                    Radio = "Rebel Radio";
                    SetBoomRadio("RADIO_06_COUNTRY");
                }
                if (RadioControls == 7 & boomOn)
                {
                    Radio = "Soulwax FM";
                    SetBoomRadio("RADIO_07_DANCE_01");
                }
                if (RadioControls == 8 & boomOn)
                {
                    Radio = "East Los FM";
                    SetBoomRadio("RADIO_08_MEXICAN");
                }
                if (RadioControls == 9 & boomOn)
                {
                    Radio = "West Coast Classics";
                    SetBoomRadio("RADIO_09_HIPHOP_OLD");
                }
                if (RadioControls == 10 & boomOn)
                {
                    Radio = "Blaine County Radio";
                    SetBoomRadio("RADIO_11_TALK_02");
                }
                if (RadioControls == 11 & boomOn)
                {
                    Radio = "Blue Ark";
                    SetBoomRadio("RADIO_12_REGGAE");
                }
                if (RadioControls == 12 & boomOn)
                {
                    Radio = "Worldwide FM";
                    SetBoomRadio("RADIO_13_JAZZ");
                }
                if (RadioControls == 13 & boomOn)
                {
                    Radio = "FlyLo FM";
                    SetBoomRadio("RADIO_14_DANCE_02");
                }
                if (RadioControls == 14 & boomOn)
                {
                    Radio = "The Lowdown 91.1";
                    SetBoomRadio("RADIO_15_MOTOWN");
                }
                if (RadioControls == 15 & boomOn)
                {
                    Radio = "Radio Mirror Park";
                    SetBoomRadio("RADIO_16_SILVERLAKE");
                }
                if (RadioControls == 16 & boomOn)
                {
                    Radio = "Space 103.2";
                    SetBoomRadio("RADIO_17_FUNK");
                }
                if (RadioControls == 17 & boomOn)
                {
                    Radio = "Vinewood Boulevard Radio";
                    SetBoomRadio("RADIO_18_90s_ROCK");
                }
                if (RadioControls == 18 & boomOn)
                {
                    Radio = "The Lab";
                    SetBoomRadio("RADIO_20_THELAB");
                }
                if (RadioControls == 19 & boomOn)
                {
                    Radio = "Blonded Los Santos 97.8 FM";
                    SetBoomRadio("RADIO_21_DLC_XM17"); //BLONDED LOS SANTOS 97.8 FM
                }
                if (RadioControls == 20 & boomOn)
                {
                    Radio = "Los Santos Underground Radio";
                    SetBoomRadio("RADIO_22_DLC_BATTLE_MIX1_RADIO"); //RADIO LOS SANTOS UNDERGROUND RADIO V2
                }
                if (RadioControls == 21 & boomOn)
                {
                    Radio = "iFruit Radio";
                    SetBoomRadio("RADIO_23_DLC_XM19_RADIO"); //IFRUIT RADIO
                }
                // Wrapping happens after the station checks. For example, pressing right at 21
                // gives 22, which matches no station, is reset to 0 here, and station 0 is applied
                // on the next frame.
                if (RadioControls > 21)
                {
                    RadioControls = 0;
                }
                if (RadioControls < 0)
                {
                    RadioControls = 21;
                }
            }

        }

        /// <summary>
        /// A two-phase step: a press changes the index and sets WaitTVChan, and the next call
        /// applies the playlist for that index and clears it. This way the playlist is set once per
        /// press rather than every frame.
        /// </summary>
        public static void UseTV()
        {
            // Maps index 0–9 to a playlist on channel 1 through SetPlaylist. Each match clears
            // WaitTVChan so input is accepted again.
            if(WaitTVChan == 1)
            {
                if (TvChanControls == 0)
                {
                    SetPlaylist("PL_STD_CNT");
                    WaitTVChan = 0;
                }
                if (TvChanControls == 1)
                {
                    SetPlaylist("PL_STD_WZL");
                    WaitTVChan = 0;
                }
                if (TvChanControls == 2)
                {
                    SetPlaylist("PL_LO_CNT");
                    WaitTVChan = 0;
                }
                if (TvChanControls == 3)
                {
                    SetPlaylist("PL_LO_WZL");
                    WaitTVChan = 0;
                }
                if (TvChanControls == 4)
                {
                    SetPlaylist("PL_SP_WORKOUT");
                    WaitTVChan = 0;
                }
                if (TvChanControls == 5)
                {
                    SetPlaylist("PL_LO_RS");
                    WaitTVChan = 0;
                }
                if (TvChanControls == 6)
                {
                    SetPlaylist("PL_LO_RS_CUTSCENE");
                    WaitTVChan = 0;
                }
                if (TvChanControls == 7)
                {
                    SetPlaylist("PL_SP_PLSH1_INTRO");
                    WaitTVChan = 0;
                }
                if (TvChanControls == 8)
                {
                    SetPlaylist("PL_LES1_FAME_OR_SHAME");
                    WaitTVChan = 0;
                }
                if (TvChanControls == 9)
                {
                    SetPlaylist("PL_STD_WZL_FOS_EP2");
                    WaitTVChan = 0;
                }
            }
            // The help text and input appear only when no change is pending, so at most one step
            // is taken per apply cycle.
            if(WaitTVChan == 0)
            {
                GTA.UI.Screen.ShowHelpTextThisFrame("Use ~INPUT_FRONTEND_LEFT~ and ~INPUT_FRONTEND_RIGHT~ to change TV channels.");
                if (Game.IsControlJustPressed(Control.FrontendRight))
                {
                    TvChanControls++;
                    WaitTVChan = 1;
                }
                if (Game.IsControlJustPressed(Control.FrontendLeft))
                {
                    TvChanControls--;
                    WaitTVChan = 1;
                }
                // The wrap runs in the same call as the press, so the wrapped value is what gets
                // applied. For example, right at 9 gives 10, which becomes 0, and PL_STD_CNT is
                // set on the next call.
                if (TvChanControls > 9)
                {
                    TvChanControls = 0;
                }
                if (TvChanControls < 0)
                {
                    TvChanControls = 9;
                }
            }
        }

        /// <summary>
        /// Creates and links the tvscreen target and fills handle first, then sets the active
        /// channel. The playlist is always set on channel 1, whichever channel is passed, and the
        /// volume is applied last.
        /// </summary>
        public static void SetupTV(int channel, String play, float vol)
        {
            CreateNamedRenderTargetForModel("tvscreen", -1546399138);
            Function.Call(Hash.SET_TV_CHANNEL, channel);
            Function.Call(Hash.SET_TV_CHANNEL_PLAYLIST, 1, play, true);
            Function.Call(Hash.SET_TV_VOLUME, vol);
        }
        /// <summary>
        /// Undoes the registration made by CreateNamedRenderTargetForModel; the abort handler calls
        /// it.
        /// </summary>
        public static void ReleaseTV()
        {
            Function.Call(Hash.RELEASE_NAMED_RENDERTARGET, "tvscreen");
        }
        public static void SetPlaylist(String play)
        {
            Function.Call(Hash.SET_TV_CHANNEL_PLAYLIST, 1, play, true);
        }
        public static void ClearPlaylist(int channel)
        {
            Function.Call(Hash.CLEAR_TV_CHANNEL_PLAYLIST, channel);
        }
        public static void SetVolume(float vol)
        {
            Function.Call(Hash.SET_TV_VOLUME, vol);
        }
        /// <summary>
        /// Passes the flag straight to SET_TV_AUDIO_FRONTEND.
        /// </summary>
        public static void TVFrontend(bool set)
        {
            Function.Call(Hash.SET_TV_AUDIO_FRONTEND, set);
        }

        /// <summary>
        /// Must be called every frame to keep the picture visible. It redirects drawing to the
        /// stored render id, runs two hash-addressed natives (the second one bracketing the draw
        /// with 1 and then 0), and draws the current TV channel centred at 0.5,0.5 at full 1.0x1.0
        /// size in opaque white.
        /// </summary>
        public static void DrawTV()
        {
            Function.Call(Hash.SET_TEXT_RENDER_ID,handle);
            Function.Call((Hash)0x61BB1D9B3A95D802,4);
            Function.Call((Hash)0xC6372ECD45D73BCD,1);
            Function.Call(Hash.DRAW_TV_CHANNEL, 0.5, 0.5, 1.0, 1.0, 0.0, 255, 255, 255, 255);
            Function.Call((Hash)0xC6372ECD45D73BCD, 0);
        }

    }
}
