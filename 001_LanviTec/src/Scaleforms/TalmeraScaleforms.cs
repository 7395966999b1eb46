/*
 * Drives full-screen scaleform overlays for mission flow: a mission-start stat wall, heist-style
 * passed, prep-passed and failed celebration screens, a countdown, a news feed, a midsized shard,
 * a popup alert, credits and a security-camera overlay. Most screens are frame-stepped state
 * machines kept in static int switches. A caller sets the switch to the first state and then calls
 * the method every frame; each state either requests handles, pushes movie calls through
 * CallFunction and pushArgs2, or draws and checks a Game.GameTime deadline kept in ShardTimer or
 * sectimer. The Tick handler only advances the elite timer and redraws the news feed. Movie
 * handles live mostly in static fields that the nested classes and the outer methods read and
 * overwrite.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;
using LanviTec.Heists;
using LanviTec.Audio;

namespace LanviTec.Scaleforms
{
    /// <summary>
    /// ScriptHookVDotNet creates an instance of each Script subclass and raises its Tick event
    /// every frame. Nearly all members here are static, so the nested helpers and any caller share
    /// one copy of each handle, switch and timer.
    /// </summary>
    public class TalmeraScaleforms : Script
    {
        /// <summary>
        /// Cleared to false when missionpassedscale runs its closing state; nothing in this class
        /// sets it to true.
        /// </summary>
        public static bool IS_ON_MISSION = false;
        
        /// <summary>
        /// While true, every tick runs EliteTimerController, which counts EliteMin and EliteSec
        /// upward.
        /// </summary>
        public static bool EliteTimer = false;
        
        /// <summary>
        /// Game.GameTime deadline in milliseconds for the next one-second step.
        /// EliteTimerController and Countdown.RunCountdown both write it, so when both run at once
        /// they share this single deadline.
        /// </summary>
        public static int sectimer;
        
        /// <summary>
        /// Elapsed minutes of the elite timer, compared against mintime in missionpassedscale.
        /// EliteTimerController only counts up; nothing in this class sets EliteMin or EliteSec
        /// back to zero.
        /// </summary>
        public static int EliteMin = 00;
        
        /// <summary>
        /// Seconds part of the elite timer, kept in 0 to 59 by the rollover in EliteTimerController
        /// as long as it starts below 60.
        /// </summary>
        public static int EliteSec = 00;
        
        /// <summary>
        /// Elite timer phase: 0 arms a one-second deadline, 1 waits for it and then counts one
        /// second.
        /// </summary>
        public static int EliteSwitch = 0;
        
        //Midsized Shard
        
        public static int drawShardSwitch = -1;
        
        public static int RenderID;
        
        //Heist Board
        
        public static int doHeistBoardswitch = -1;
        
        public static int drawGallerySwitch = -1;
        
        public static int HeistBoardSwitch = -1;
        
        /// <summary>
        /// Handle set by Request_HEIST_MP and zeroed by Delete_HEIST_MP.
        /// </summary>
        public static int HEIST_MP;
        
        /// <summary>
        /// Countdown movie handle, filled by Countdown.RequestCountdown and zeroed by
        /// Countdown.Delete_Countdown.
        /// </summary>
        public static int COUNTDOWN;
        
        public static int CameraGalleryScale;
        
        // MISSION START
        
        public static int MissionStartswitch1 = -1;
        
        // Successful Heist
        
        public static int missionpassedscreen = -1;
        
        /// <summary>
        /// State of setuppassedscale: a caller sets 1 to start, and the method then moves it
        /// through 2 and 3 and back to -1. -1, 0 and any other value match no case and do nothing.
        /// missionpassedscreen and missionfailedscreen drive their methods the same way.
        /// </summary>
        public static int preppassedscreen = -1;
        
        // Failed Heist
        public static int missionfailedscreen = -1;
        
        public static int shardtimer;
        
        /// <summary>
        /// Game.GameTime deadline shared by Wallcreator and the three celebration methods. Each one
        /// sets it when its wall is shown and zeroes it on exit, so two of these screens running
        /// together would overwrite each other's deadline.
        /// </summary>
        public static int ShardTimer = 0;
        
        /// <summary>
        /// Incremented once each time a mission-start wall finishes in the last state of
        /// Wallcreator.
        /// </summary>
        public static int check2 = 0;
        
        //shard midsized
        public static bool ShardActive = false;
        
        public static bool ShardPassed = false;
        
        /// <summary>
        /// True from the first state of a celebration method until its closing state has run.
        /// </summary>
        public static bool scaleformshowing = false;
        
        /// <summary>
        /// Security-camera movie handle, filled by Request_CCTV_Scale, used by CCTV and zeroed by
        /// Delete_CCTV_Scale.
        /// </summary>
        public static int SECURITYCAMSCALE;
        
        /// <summary>
        /// Credits movie handle, filled by Request_Credit_Scale; the credit helpers that take no
        /// handle argument act on it.
        /// </summary>
        public static int Credits;
        
        public static bool DRAW_NEWS = false;
        
        //General Missions passed
        public static int MISSIONPASSED = Function.Call<int>((Hash)0x65E7E78842E74CDB, "MP_CELEBRATION_BG");
        
        /// <summary>
        /// These initializers, like the others around them, run once when the class is first used.
        /// MISSIONPASSED, MISSIONPASSED2 and MISSIONPASSED3 are replaced by
        /// RequestMissionPassScaleform and DeleteMissionPassScaleform before Wallcreator draws
        /// them.
        /// </summary>
        public static int MISSIONPASSED2 = Function.Call<int>((Hash)0x65E7E78842E74CDB, "MP_CELEBRATION_FG");
        
        public static int MISSIONPASSED3 = Function.Call<int>((Hash)0x65E7E78842E74CDB, "MP_CELEBRATION");
        
        //Heist
        public static int MISSIONPASSED4 = Function.Call<int>((Hash)0x65E7E78842E74CDB, "HEIST2_CELEBRATION_BG");
        
        /// <summary>
        /// MISSIONPASSED4 to MISSIONPASSED6 are the handles the celebration methods build on. Their
        /// first state calls DeleteHeistPassScaleform and RequestHeistPassScaleform, which replace
        /// these initial values with handles for the HEIST2_CELEBRATION names.
        /// </summary>
        public static int MISSIONPASSED5 = Function.Call<int>((Hash)0x65E7E78842E74CDB, "HEIS2_CELEBRATION_FG");
        
        public static int MISSIONPASSED6 = Function.Call<int>((Hash)0x65E7E78842E74CDB, "HEISt2_CELEBRATION"); 
        
        // POPUP_WARNING
        
        public static int POPUP_WARNING = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, "POPUP_WARNING");
        
        /// <summary>
        /// XP inputs for the rank bar that all three celebration methods push, in the order rp,
        /// PreviousXP, XPStartLimit, XPEndLimit, PlayerLevel, PlayerLevel + 1. With the defaults
        /// the bar spans 0 to 1000 between level 1 and level 2.
        /// </summary>
        public static int XPStartLimit { get; set; } = 0;
        public static int XPEndLimit { get; set; } = 1000;
        public static int PreviousXP { get; set; } = 0;
        public static int CurrentXP { get; set; } = 0;
        public static int PlayerLevel { get; set; } = 1;

        /// <summary>
        /// Set by missionpassedscale to cash minus cuttake, without the 100000 added for an elite
        /// run; cash 500000 and cuttake 100000 store 400000.
        /// </summary>
        public static int take { get; set; }
        
        public static string MissionStartstring;

        public static int handle;

        /// <summary>
        /// Registers the per-frame handler; everything else in the class is static and works
        /// without an instance.
        /// </summary>
        public TalmeraScaleforms()
        {
            
            Tick += TalmeraScaleforms_Tick;
        }

        /// <summary>
        /// The native gets the address of a local copy, so the caller's variable keeps its value.
        /// The Delete_ methods use the same pattern and then zero their own field.
        /// </summary>
        public static unsafe void SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED(int handle)
        {
            int a = handle;
            Function.Call((Hash)0x1D132D614DD86811, &a);
        }
        /// <summary>
        /// Runs once per frame. Only these two jobs are driven from here; every other screen
        /// advances only when its owner calls it each frame.
        /// </summary>
        private void TalmeraScaleforms_Tick(object sender, EventArgs e)
        {
            if(EliteTimer)
            {
                EliteTimerController();
            }
            
            // NewsFeed.CleanUp zeroes GTAV_ONLINE but leaves KEEP_DRAWING as it is, so this branch
            // keeps running until the flag itself is cleared.
            if(NewsFeed.KEEP_DRAWING)
            {
                TalmeraScaleforms.DrawScaleformMovieFull(NewsFeed.GTAV_ONLINE);
            }
        }
        
        /// <summary>
        /// Advances at most one step per call. Starting at 0:59, the next completed second makes
        /// EliteSec 60, which the same call rolls over to 0 while EliteMin becomes 1. Each counted
        /// second spans slightly more than 1000 ms, because re-arming takes one extra call after
        /// the deadline has passed.
        /// </summary>
        public static void EliteTimerController()
        {
            switch(EliteSwitch)
            {
                case 0: sectimer = Game.GameTime + 1000; EliteSwitch = 1;break;
                // The comparison is strict, so the step fires on the first call after the 1000 ms
                // have gone by.
                case 1: if(Game.GameTime > sectimer)
                {
                    if(EliteSec < 60)
                    {
                        EliteSec += 1;
                    }   
                    if(EliteSec == 60)
                    {
                        EliteSec = 0;
                        EliteMin += 1;
                    }        
                        // Returning to 0 makes the next call arm a new deadline from the current
                        // time rather than from the old one.
                        EliteSwitch = 0;
                } break;
            }
        }
        
        /// <summary>
        /// Popup alert. The constructor writes the static TopMessage and Message, so each new
        /// AlertMessage replaces the text that every existing instance displays.
        /// </summary>
        public class AlertMessage
        {
            public AlertMessage(string topMessage, string message)
            {
                TopMessage = topMessage;
                
                Message = message;
            }
            
            /// <summary>
            /// Starts as a copy of the outer field's value at class initialization;
            /// Request_POPUP_WARNING and Delete_POPUP_WARNING change only this copy.
            /// </summary>
            public static int POPUP_WARNING = TalmeraScaleforms.POPUP_WARNING;
            
            public static string TopMessage { get; set; } = "Alert";
            
            public static string Message { get; set; }
            
            /// <summary>
            /// When the movie has not yet loaded, this waits one frame and does not check again
            /// afterwards.
            /// </summary>
            public void Request_POPUP_WARNING()
            {
                POPUP_WARNING = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, "POPUP_WARNING");
                
                if(!LanviTec.Heists.GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(POPUP_WARNING)) 
                {
                    Script.Wait(0);
                }
            }
            
            /// <summary>
            /// Releases and zeroes only AlertMessage.POPUP_WARNING; TalmeraScaleforms.POPUP_WARNING
            /// keeps its value.
            /// </summary>
            public unsafe void Delete_POPUP_WARNING()
            {
                int a = POPUP_WARNING;
                Function.Call((Hash)0x1D132D614DD86811, &a);
                POPUP_WARNING = 0;
            }
            
            /// <summary>
            /// Pushes the popup call and draws once, so it must be called every frame to stay on
            /// screen. ~g~ and ~w~ are GTA text colour tokens that tint the title and the body.
            /// </summary>
            public void Display()
            {
                TalmeraScaleforms.CallFunction(POPUP_WARNING, "SHOW_POPUP_WARNING", -1, "~g~" + TopMessage, "~w~" + Message + "", "", true, 0, "");

                TalmeraScaleforms.DrawScaleformMovieFull(POPUP_WARNING);
            }
        }
        /// <summary>
        /// Mission-start stat wall. Start sets the shared static switch to 0, and Wallcreator must
        /// then be called every frame with the same arguments until IS_WALL_ACTIVE returns false
        /// again. Because the switch is static, all instances drive one sequence, while WALL_ACTIVE
        /// belongs to each instance.
        /// </summary>
        public class MissionStartWall
        {
            public bool WALL_ACTIVE = false;
            
            /// <summary>
            /// Waits 50 ms, then DeleteMissionPassScaleform releases the three handles and requests
            /// fresh ones. It changes neither the switch nor WALL_ACTIVE.
            /// </summary>
            public void Delete()
            {
                Script.Wait(50);
                TalmeraScaleforms.DeleteMissionPassScaleform();
            }

            public void Start()
            {
                TalmeraScaleforms.MissionStartswitch1 = 0;
            }
            
            public bool IS_WALL_ACTIVE()
            {
                return WALL_ACTIVE;
            }
            
            /// <summary>
            /// Runs one state per call. State 0 turns on MP audio and marks the wall active. State
            /// 1 hides HUD and radar. State 2 builds the same wall on all three movies and sets a
            /// 350 ms deadline. State 3 draws until that deadline passes, plays the notify sound
            /// and sets a 7000 ms deadline. State 4 draws until it passes, restores HUD and radar,
            /// replaces the handles and returns to -1, so the wall stays up for about 7.35 seconds.
            /// </summary>
            public void Wallcreator(string text, string walltype, string colour)
            {
                switch (TalmeraScaleforms.MissionStartswitch1)
                {
                    // Requesting and then deleting leaves fresh handles in the fields, because
                    // DeleteMissionPassScaleform requests them again after releasing.
                    case 0: LanviTec.Audio.ScriptAudio.EnableMPAudio(true); WALL_ACTIVE = true; TalmeraScaleforms.RequestMissionPassScaleform(); TalmeraScaleforms.DeleteMissionPassScaleform(); TalmeraScaleforms.MissionStartswitch1 = 1; break;
                    case 1: 
                            TalmeraScaleforms.RequestMissionPassScaleform();
                            TalmeraScaleforms.HudandRadar(false , false);
                            TalmeraScaleforms.MissionStartswitch1 = 2; break;
                    // Each wall call is sent to the background, foreground and main movie in turn,
                    // so all three layers hold the same "intro" wall. CLEANUP comes first to clear
                    // any wall left under that id.
                    case 2: TalmeraScaleforms.RequestMissionPassScaleform();
                            
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED, "CLEANUP", "intro");
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED2, "CLEANUP", "intro");
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED3, "CLEANUP", "intro");
                            
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED, "CREATE_STAT_WALL", "intro", colour, -1);
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED2, "CREATE_STAT_WALL", "intro", colour, -1);
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED3, "CREATE_STAT_WALL", "intro", colour, -1);
                            
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED, "ADD_INTRO_TO_WALL", new object[] {"intro" , walltype, text, "", "", "", "", "", false, "HUD_COLOUR_GREYLIGHT"});
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED2, "ADD_INTRO_TO_WALL", new object[] {"intro" , walltype, text, "", "", "", "", "", false, "HUD_COLOUR_GREYLIGHT"});
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED3, "ADD_INTRO_TO_WALL", new object[] {"intro" , walltype, text, "", "", "", "", "", false, "HUD_COLOUR_GREYLIGHT"});
                            
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED, "ADD_BACKGROUND_TO_WALL", new object[] {"intro", 75, 1});
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED2, "ADD_BACKGROUND_TO_WALL", new object[] {"intro", 75, 1});
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED3, "ADD_BACKGROUND_TO_WALL", new object[] {"intro", 75, 1});
                            
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED, "SHOW_STAT_WALL", "intro");
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED2, "SHOW_STAT_WALL", "intro");
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.MISSIONPASSED3, "SHOW_STAT_WALL", "intro");
                            TalmeraScaleforms.ShardTimer = Game.GameTime + 350; 
                            TalmeraScaleforms.MissionStartswitch1 = 3; break;
                    case 3: 
                            // MissionCelebrate draws the layered movies and runs on every call in
                            // states 3 and 4, which keeps the wall visible while waiting for each
                            // deadline.
                            TalmeraScaleforms.MissionCelebrate(TalmeraScaleforms.MISSIONPASSED, TalmeraScaleforms.MISSIONPASSED2, TalmeraScaleforms.MISSIONPASSED3); if(Game.GameTime > TalmeraScaleforms.ShardTimer)
                            {
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Mission_Pass_Notify" , "DLC_HEISTS_GENERAL_FRONTEND_SOUNDS", true); 
                                TalmeraScaleforms.ShardTimer = Game.GameTime + 7000; 
                                TalmeraScaleforms.MissionStartswitch1 = 4; 
                            } break;
                    case 4: TalmeraScaleforms.MissionCelebrate(TalmeraScaleforms.MISSIONPASSED, TalmeraScaleforms.MISSIONPASSED2, TalmeraScaleforms.MISSIONPASSED3); if(Game.GameTime > TalmeraScaleforms.ShardTimer)
                            {
                                TalmeraScaleforms.check2 += 1;
                                GTA.Native.Function.Call((GTA.Native.Hash)0xC4301E5121A0ED73, false);
                                GTA.Native.Function.Call((GTA.Native.Hash)0x19E00D7322C6F85B, false);
                                GTA.Native.Function.Call((GTA.Native.Hash)0xC0AA53F866B3134D);
                                // HUD and radar come back only in this state; a sequence that is
                                // stopped before reaching it leaves them hidden.
                                TalmeraScaleforms.HudandRadar(true , true);
                                TalmeraScaleforms.DeleteMissionPassScaleform();
                                TalmeraScaleforms.ShardTimer = 0; 
                                WALL_ACTIVE = false;
                                // -1 is idle: Wallcreator matches no case until Start sets 0
                                // again.
                                TalmeraScaleforms.MissionStartswitch1 = -1;
                            }
                        break;
                }
            }
        }
        
        /// <summary>
        /// Countdown: Start recreates the movie and sets COUNTING_INDEX to 0, and RunCountdown is
        /// then called every frame. With SetStartingNum(3), COUNT_NUM is 4; about one second later
        /// it becomes 3 and "3" is shown, then 2 and 1, and at 0 "GO" is shown. After a further 999
        /// ms the movie is deleted and the index returns to -1.
        /// </summary>
        public class Countdown
        {
            /// <summary>
            /// -1 is idle, 0 arms a roughly one-second deadline, 1 waits and decrements, 2 shows
            /// the number or GO, and 3 holds GO and then deletes the movie.
            /// </summary>
            public int COUNTING_INDEX = -1; 
            /// <summary>
            /// One above the first number shown, because state 1 decrements before state 2
            /// displays; the default of 31 shows 30 first. Only this initializer and SetStartingNum
            /// set it, and Start leaves it unchanged.
            /// </summary>
            public int COUNT_NUM = 31;
            /// <summary>
            /// Blocks the calling script one frame at a time until the movie reports loaded, and
            /// stores the handle in the shared COUNTDOWN field.
            /// </summary>
            public void RequestCountdown()
            {
                TalmeraScaleforms.COUNTDOWN = Function.Call<int>((Hash)0x65E7E78842E74CDB, "COUNTDOWN");
                
                while(!LanviTec.Heists.GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(TalmeraScaleforms.COUNTDOWN))
                {
                    Script.Wait(0);
                }
            }
            
            public unsafe void Delete_Countdown()
            {
                int a = TalmeraScaleforms.COUNTDOWN;
                Function.Call((Hash)0x1D132D614DD86811, &a);
                TalmeraScaleforms.COUNTDOWN = 0;
            }
            
            /// <summary>
            /// Deletes any earlier movie first, so a restart always begins from a newly requested
            /// one; the request blocks until it has loaded.
            /// </summary>
            public void Start()
            {
                Delete_Countdown();
                RequestCountdown();
                COUNTING_INDEX = 0;
            }

            
            public void SetStartingNum(int num)
            {
                COUNT_NUM = num+1;
            }
            
            /// <summary>
            /// Draws on every call, even while idle, and then advances at most one state. It shares
            /// TalmeraScaleforms.sectimer with the elite timer.
            /// </summary>
            public void RunCountdown(bool playsound = true)
            {
                Draw();
                switch(COUNTING_INDEX)
                {
                    case 0: TalmeraScaleforms.sectimer =  Game.GameTime + 999; COUNTING_INDEX = 1; break;
                    case 1: 
                        if(Game.GameTime > TalmeraScaleforms.sectimer)
                        {
                            COUNT_NUM = COUNT_NUM - 1;
                            if(playsound)
                                LanviTec.Audio.ScriptAudio.PlaySoundFrontend("CHECKPOINT_PERFECT", "HUD_MINI_GAME_SOUNDSET");
                            COUNTING_INDEX = 2;
                        } break;
                    // GO is shown only once COUNT_NUM is exactly 0. The three numbers after the
                    // text are red, green and blue values.
                    case 2: if(COUNT_NUM == 0)
                        {
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.COUNTDOWN, "SET_MESSAGE", "GO", 44, 238, 144, true); 
                            TalmeraScaleforms.sectimer = Game.GameTime + 999; 
                            COUNTING_INDEX = 3; 
                        } else 
                        {
                            TalmeraScaleforms.CallFunction(TalmeraScaleforms.COUNTDOWN, "SET_MESSAGE", COUNT_NUM, 44, 238, 144, true);
                            COUNTING_INDEX = 0;
                        }
                    break;
                    // Once the 999 ms GO hold has passed, the movie is deleted and the calling
                    // script pauses 50 ms before the index goes idle.
                    case 3: if(Game.GameTime > TalmeraScaleforms.sectimer)
                        {
                            Delete_Countdown();
                            Script.Wait(50);
                            COUNTING_INDEX = -1;
                        }
                    break;
                }
            }

            public void Draw()
            {
                TalmeraScaleforms.DrawScaleformMovieFull(TalmeraScaleforms.COUNTDOWN);
            }
        }
        
        /// <summary>
        /// News feed. The constructor stores the texts in static properties, so all instances share
        /// one feed. Calls go in this order: RequestScale, which blocks until loaded, then SETUP,
        /// then drawing every frame through Display or KEEP_DRAWING, and finally FADE_OUT_BIGFEED.
        /// </summary>
        public class NewsFeed
        {
            public static bool KEEP_DRAWING;
            
            public static int GTAV_ONLINE;
            
            public static string Headline { get; set; }
            public static string Subtitle { get; set; }
            public static string Description { get; set; }
            public static string Txd1 { get; set; }
            public static string Txd2 { get; set; }
            
            public NewsFeed(string headline, string subtitle, string desp, string txd1, string txd2)
            {
                Headline = headline;
                Subtitle = subtitle;
                Description = desp;
                Txd1 = txd1;
                Txd2 = txd2;
            }

            /// <summary>
            /// Releases only when a handle is stored, so a second call does nothing.
            /// </summary>
            public void CleanUp()
            {
                if(GTAV_ONLINE != 0)
                {
                    DeleteScale();
                }
            }
            
            public unsafe void DeleteScale()
            {
                int a = GTAV_ONLINE;
                Function.Call((Hash)0x1D132D614DD86811, &a);
                GTAV_ONLINE = 0;
            }

            /// <summary>
            /// Blocks one frame at a time until the polled native returns true for the new handle.
            /// </summary>
            public void RequestScale()
            {
                GTAV_ONLINE = Function.Call<int>((Hash)0x65E7E78842E74CDB, "GTAV_ONLINE");
                
                while(!GTA.Native.Function.Call<bool>((GTA.Native.Hash)0x85F01B8D5B90570E, GTAV_ONLINE)) 
                {
                    Script.Wait(0);
                }
            }

            /// <summary>
            /// Pushes the feed setup in order: text info, the image named by Txd1 and Txd2, news
            /// context 0, then fade-in. Only Txd1 is requested as a streamed texture dictionary.
            /// </summary>
            public void SETUP()
            {
                TalmeraScaleforms.CallFunction(GTAV_ONLINE, "SETUP_BIGFEED", false);
                TalmeraScaleforms.CallFunction(GTAV_ONLINE, "HIDE_ONLINE_LOGO");
                TalmeraScaleforms.CallFunction(GTAV_ONLINE, "SET_BIGFEED_INFO", "footerStr", Description, 0, Txd1, Txd2, Subtitle, "urlDeprecated", Headline); 
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, Txd1);
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, Txd1);
                TalmeraScaleforms.CallFunction(GTAV_ONLINE, "SET_BIGFEED_IMAGE", Txd1, Txd2);
                TalmeraScaleforms.CallFunction(GTAV_ONLINE, "SET_NEWS_CONTEXT", 0);
                TalmeraScaleforms.CallFunction(GTAV_ONLINE, "FADE_IN_BIGFEED");
            }
            
            /// <summary>
            /// Blocks about four seconds: 2000 ms after the fade-out call, 2000 ms after the end
            /// call, then CleanUp. It pushes calls but draws nothing itself, so the animation
            /// appears only if something keeps drawing GTAV_ONLINE in the meantime.
            /// </summary>
            public void FADE_OUT_BIGFEED()
            {
                int timer = 0;
                TalmeraScaleforms.CallFunction(GTAV_ONLINE, "FADE_OUT_BIGFEED");
                timer = Game.GameTime + 2000;
                while(Game.GameTime < timer)
                {
                    Script.Wait(0);
                }
                TalmeraScaleforms.CallFunction(GTAV_ONLINE, "END_BIGFEED");
                timer = Game.GameTime + 2000;
                while(Game.GameTime < timer)
                {
                    Script.Wait(0);
                }
                CleanUp();
            }
            
            public void Display()
            {
                TalmeraScaleforms.DrawScaleformMovieFull(GTAV_ONLINE);
            }
        }
        
        /// <summary>
        /// Midsized shard. Its handle is an instance field, unlike most handles here, so separate
        /// instances keep separate movies. Shard_In runs the whole show in one blocking call, and
        /// IS_SHARD_COMPLETE reports false from its start until its end.
        /// </summary>
        public class Midsized_Shard
        {
            public bool SHARD_COMPLETE = false;
            
            public int MIDSIZED_SHARD = 0;
            
            public bool IS_SHARD_COMPLETE()
            {
                return SHARD_COMPLETE;
            }

            /// <summary>
            /// Releases only when a handle is stored, so repeated calls are harmless.
            /// </summary>
            public void CleanUp()
            {
                if(MIDSIZED_SHARD != 0)
                {
                    Delete_Shard();
                }
            }
            
            public unsafe void Delete_Shard()
            {
                int a = MIDSIZED_SHARD;
                Function.Call((Hash)0x1D132D614DD86811, &a);
                MIDSIZED_SHARD = 0;
            }
            
            public void RequestShard()
            {
                MIDSIZED_SHARD = Function.Call<int>((Hash)0x65E7E78842E74CDB, "MIDSIZED_MESSAGE");

                while(!GTA.Native.Function.Call<bool>((GTA.Native.Hash)0x85F01B8D5B90570E, MIDSIZED_SHARD)) 
                {
                    Script.Wait(0);
                }
            }

            /// <summary>
            /// Plays the disappear sound and starts the out animation. The movie must keep being
            /// drawn for it to show, which Shard_In does for 2000 ms.
            /// </summary>
            public void Shard_Out(int color, float speed)
            {
                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Shard_Disappear", "GTAO_FM_Events_Soundset", 0);
                TalmeraScaleforms.CallFunction(MIDSIZED_SHARD, "SHARD_ANIM_OUT", color, speed);   
            }
            
            /// <summary>
            /// Blocks about 10.5 seconds: 500 ms after loading, 8000 ms drawing the shard each
            /// frame, then the out animation and 2000 ms more drawing before the movie is deleted.
            /// With the defaults, the shard comes in with colour 2 and goes out with colour 1 at
            /// speed 0.3.
            /// </summary>
            public void Shard_In(string ShardName, string ShardDescription, int shardcolor = 2, float speed = 0.3f, int shardoutcolor = 1)
            {
                SHARD_COMPLETE = false;
                Delete_Shard();
                RequestShard();
                Script.Wait(500);
                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Shard_Appear", "GTAO_FM_Events_Soundset", 0);
                TalmeraScaleforms.CallFunction(MIDSIZED_SHARD, "SHOW_SHARD_MIDSIZED_MESSAGE", ShardName, ShardDescription, shardcolor, false, true);
                int timerwait = Game.GameTime + 8000;
                while(Game.GameTime < timerwait)
                {
                    TalmeraScaleforms.DrawScaleformMovieFull(MIDSIZED_SHARD);
                    Script.Wait(0);
                }
                Shard_Out(shardoutcolor, speed);
                timerwait = Game.GameTime + 2000;
                while(Game.GameTime < timerwait)
                {
                    TalmeraScaleforms.DrawScaleformMovieFull(MIDSIZED_SHARD);
                    Script.Wait(0);
                }
                Delete_Shard();
                SHARD_COMPLETE = true;
            }
        }

        /// <summary>
        /// These three use the same natives that pushArgs2 uses for int, float and bool, so each
        /// adds one argument when called between the opening native of CallFunction and its closing
        /// native.
        /// </summary>
        public static void ScaleformINT(int value)
        {
            Function.Call((Hash)0xC3D0841A0CC546A6, value);
        }
        
        public static void ScaleformFLOAT(float value)
        {
            Function.Call((Hash)0xD69736AAE04DB51A, value);
        }
        
        public static void ScaleformBOOL(bool value)
        {
            Function.Call((Hash)0xC58424BA936EB458, value);
        }
        
        /// <summary>
        /// Blocks one frame at a time until the same load check used by NewsFeed and Midsized_Shard
        /// returns true.
        /// </summary>
        public static void Request_HEIST_MP()
        {
            HEIST_MP = Function.Call<int>(GTA.Native.Hash.REQUEST_SCALEFORM_MOVIE, "HEIST_MP");

            while(!GTA.Native.Function.Call<bool>((GTA.Native.Hash)0x85F01B8D5B90570E, HEIST_MP)) 
            {
                Script.Wait(0);
            }
        }

        public unsafe static void Delete_HEIST_MP()
        {
            int m_counter = HEIST_MP;
            Function.Call((Hash)0x1D132D614DD86811, &m_counter);
            HEIST_MP = 0;
        }
        
        public static unsafe void Delete_Credit_Scale()
        {
            int m_counter = Credits;
            Function.Call((Hash)0x1D132D614DD86811, &m_counter);
            Credits = 0;
        }
        
        public static unsafe void Delete_CCTV_Scale()
        {
            int m_counter = SECURITYCAMSCALE;
            Function.Call((Hash)0x1D132D614DD86811, &m_counter);
            SECURITYCAMSCALE = 0;
        }
        
        /// <summary>
        /// Blocks one frame at a time until the credits movie reports loaded.
        /// </summary>
        public static void Request_Credit_Scale()
        {
            Credits = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, "OPENING_CREDITS"); 
            while(!LanviTec.Heists.GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(Credits)) 
            { 
                Script.Wait(0);
            }
        }

        /// <summary>
        /// The overloads without a handle act on Credits; the overloads taking an int act on the
        /// movie passed in.
        /// </summary>
        public static void CreditRemoveAll()
        {
            CallFunction(Credits, "REMOVE_ALL");
        }
        
        public static void CreditRemoveAll(int scaleform)
        {
            CallFunction(scaleform, "REMOVE_ALL");
        }

        /// <summary>
        /// Clears the block first. The 0.33 literals are doubles, which pushArgs2 narrows to float.
        /// </summary>
        public static void SetupCreditBlock(float x, float y)
        {
            CreditRemoveAll();
            CallFunction(Credits, "SETUP_CREDIT_BLOCK", true, x, y, "left", 0.33, 0.33);
        }
        public static void SetupCreditBlock(int scaleform, float x, float y)
        {
            CreditRemoveAll(scaleform);
            CallFunction(scaleform, "SETUP_CREDIT_BLOCK", true, x, y, "left", 0.33, 0.33);
        }
        
        public static void AddRoleCreditBlock(string role)
        {
            CallFunction(Credits, "ADD_ROLE_TO_CREDIT_BLOCK", true, role, 100f, "HUD_COLOUR_GREEN", true);
        }
        public static void AddRoleCreditBlock(int scaleform, string role)
        {
            CallFunction(scaleform, "ADD_ROLE_TO_CREDIT_BLOCK", true, role, 100f, "HUD_COLOUR_GREEN", true);
        }
        
        public static void AddNameCreditBlock(string name)
        {
            CallFunction(Credits, "ADD_NAMES_TO_CREDIT_BLOCK", true, name, 175f, "", true);
        }
        public static void AddNameCreditBlock(int scaleform, string name)
        {
            CallFunction(scaleform, "ADD_NAMES_TO_CREDIT_BLOCK", true, name, 175f, "", true);
        }
        
        public static void ShowCreditBlock()
        {
            CallFunction(Credits, "SHOW_CREDIT_BLOCK", true, 1, 2, "X", 1);
        }
        public static void ShowCreditBlock(int scaleform)
        {
            CallFunction(scaleform, "SHOW_CREDIT_BLOCK", true, 1, 2, "X", 1);
        }
        
        /// <summary>
        /// Blocks one frame at a time until the security-camera movie reports loaded.
        /// </summary>
        public static void Request_CCTV_Scale()
        {
            SECURITYCAMSCALE = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, "SECURITY_CAM"); 
            while(!LanviTec.Heists.GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(SECURITYCAMSCALE)) 
            { 
                Script.Wait(0);
            }
        }        
        
        /// <summary>
        /// Pushes time, location and camera label and draws once, so it must be called every frame;
        /// the timecycle modifier is also set on every call. The hour from GET_CLOCK_HOURS is
        /// passed unchanged and only the suffix is chosen: 9 goes with AM and 15 with PM.
        /// </summary>
        public static void CCTV(string location = "INT_ENTR", string cam = "CAM 1")
        {
            if(Function.Call<int>(Hash.GET_CLOCK_HOURS) < 12 && !(Function.Call<int>(Hash.GET_CLOCK_HOURS) < 0))
            {
                CallFunction(SECURITYCAMSCALE, "SET_TIME", Function.Call<int>(Hash.GET_CLOCK_HOURS), Function.Call<int>(Hash.GET_CLOCK_MINUTES), "", "AM");
            } else if(Function.Call<int>(Hash.GET_CLOCK_HOURS) >= 12 && !(Function.Call<int>(Hash.GET_CLOCK_HOURS) > 24))
            {
                CallFunction(SECURITYCAMSCALE, "SET_TIME", Function.Call<int>(Hash.GET_CLOCK_HOURS), Function.Call<int>(Hash.GET_CLOCK_MINUTES), "", "PM");
            }
            CallFunction(SECURITYCAMSCALE, "SET_LOCATION", location);
            CallFunction(SECURITYCAMSCALE, "SET_DETAILS", cam);
            DrawScaleformMovieFull(SECURITYCAMSCALE);
            Function.Call(Hash.SET_TIMECYCLE_MODIFIER, "CAMERA_secuirity", 0, true);
            Function.Call((Hash)0x82E7FFCD5B2326B3, 1f);
        }

        /// <summary>
        /// Both of these methods pass their string to the same native.
        /// </summary>
        public static void func_string_parm2(string textheading)
        {
            Function.Call((Hash)0xBA7148484BD90365, textheading);
        }

        public static void func_string_parm(string text)
        {
            Function.Call((Hash)0xBA7148484BD90365, text);
        }

        /// <summary>
        /// The celebration screens call this with duration 0 and looped true, and StopAllAnimPostFX
        /// ends the effect in their closing state.
        /// </summary>
        public static void PlayAnimPostFX(string animpostfxname, int duration = 0, bool looped = false)
        {
            Function.Call((Hash)0x2206BF9A37B7F724, animpostfxname, duration, looped);
        }

        public static void StopAllAnimPostFX()
        {
            Function.Call((Hash)0xB4EDDC19532BFB85);
        }

        /// <summary>
        /// Prep-passed screen. State 1 locks control, hides HUD and radar, prepares the heist
        /// movies, waits 500 ms and starts audio scenes and music. State 2 builds a wall with a
        /// "SETUP" result, an empty stat table, the cash total and the points, then sets a 15000 ms
        /// deadline. State 3 draws until the deadline passes and then tears everything down.
        /// </summary>
        public static void setuppassedscale(int cash, int rp, int job)
        {
            switch(preppassedscreen)
            {
                case 1: LanviTec.Audio.ScriptAudio.EnableMPAudio(true); HudandRadar(false , false); scaleformshowing = true;  
                        Function.Call((Hash)0xA328A24AAA6B7FDC, 1f); 
                        Function.Call((Hash)0xDFC252D8A3E15AB7, false);
                        Game.Player.CanControlCharacter = false;
                        // DeleteHeistPassScaleform already requests new handles after releasing
                        // the old ones; RequestHeistPassScaleform then overwrites them once more.
                        DeleteHeistPassScaleform();
                        
                        RequestHeistPassScaleform();
                        Script.Wait(500);
                        Function.Call(Hash.START_AUDIO_SCENE, "CREATOR_SCENES_AMBIENCE");
                        Function.Call(Hash.START_AUDIO_SCENE, "MP_LEADERBOARD_SCENE");
                        Function.Call(Hash.START_AUDIO_SCENE, "MP_CELEB_SCREEN_SCENE");
                        Function.Call((Hash)0x77ED170667F50170, "HUD_321_GO");
                        Function.Call((Hash)0x2F844A8B08D76685, "HUD_321_GO", false, -1);
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "HEIST_STATS_SCREEN_START");
                        HudandRadar(false , false);
                        preppassedscreen = 2; break;
                // As in Wallcreator, each call goes to all three layers under the "CELEB_HEIST"
                // wall id. Here the stat table is created and added to the wall without rows.
                case 2: CallFunction(MISSIONPASSED4, "CLEANUP" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED5, "CLEANUP" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED6, "CLEANUP" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED4, "CREATE_STAT_WALL" , "CELEB_HEIST", "HUD_COLOUR_HSHARD");
                        CallFunction(MISSIONPASSED5, "CREATE_STAT_WALL" , "CELEB_HEIST", "HUD_COLOUR_HSHARD");
                        CallFunction(MISSIONPASSED6, "CREATE_STAT_WALL" , "CELEB_HEIST", "HUD_COLOUR_HSHARD");
                        
                        CallFunction(MISSIONPASSED4, "ADD_MISSION_RESULT_TO_WALL" , "CELEB_HEIST" , "SETUP" , "PASSED", "", true , true , true);
                        CallFunction(MISSIONPASSED5, "ADD_MISSION_RESULT_TO_WALL" , "CELEB_HEIST" , "SETUP" , "PASSED", "", true , true , true);
                        CallFunction(MISSIONPASSED6, "ADD_MISSION_RESULT_TO_WALL" , "CELEB_HEIST" , "SETUP" , "PASSED", "", true , true , true);
                        
                        CallFunction(MISSIONPASSED4, "CREATE_STAT_TABLE" , "CELEB_HEIST" , "CELEB_PSCORE");
                        CallFunction(MISSIONPASSED5, "CREATE_STAT_TABLE" , "CELEB_HEIST" , "CELEB_PSCORE");
                        CallFunction(MISSIONPASSED6, "CREATE_STAT_TABLE" , "CELEB_HEIST" , "CELEB_PSCORE");
                        
                        CallFunction(MISSIONPASSED4, "ADD_STAT_TABLE_TO_WALL" , "CELEB_HEIST" , "CELEB_PSCORE");
                        CallFunction(MISSIONPASSED5, "ADD_STAT_TABLE_TO_WALL" , "CELEB_HEIST" , "CELEB_PSCORE");
                        CallFunction(MISSIONPASSED6, "ADD_STAT_TABLE_TO_WALL" , "CELEB_HEIST" , "CELEB_PSCORE");
                        
                        CallFunction(MISSIONPASSED4, "CREATE_INCREMENTAL_CASH_ANIMATION" , "CELEB_HEIST" , "SUMMARY");
                        CallFunction(MISSIONPASSED5, "CREATE_INCREMENTAL_CASH_ANIMATION" , "CELEB_HEIST" , "SUMMARY");
                        CallFunction(MISSIONPASSED6, "CREATE_INCREMENTAL_CASH_ANIMATION" , "CELEB_HEIST" , "SUMMARY");
                        
                        CallFunction(MISSIONPASSED4, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , cash , "TOTAL CASH EARNED", "" , "" , "" , 3 ,3);
                        CallFunction(MISSIONPASSED5, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , cash , "TOTAL CASH EARNED", "" , "" , "" , 3 ,3);
                        CallFunction(MISSIONPASSED6, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , cash , "TOTAL CASH EARNED", "" , "" , "" , 3 ,3);
                        
                        CallFunction(MISSIONPASSED4, "ADD_INCREMENTAL_CASH_ANIMATION_TO_WALL" , "CELEB_HEIST" , "SUMMARY");
                        CallFunction(MISSIONPASSED5, "ADD_INCREMENTAL_CASH_ANIMATION_TO_WALL" , "CELEB_HEIST" , "SUMMARY");
                        CallFunction(MISSIONPASSED6, "ADD_INCREMENTAL_CASH_ANIMATION_TO_WALL" , "CELEB_HEIST" , "SUMMARY");
                        
                        CallFunction(MISSIONPASSED4, "PAUSE" , "CELEB_HEIST", 2);
                        CallFunction(MISSIONPASSED5, "PAUSE" , "CELEB_HEIST", 2);
                        CallFunction(MISSIONPASSED6, "PAUSE" , "CELEB_HEIST", 2);
                        
                        
                        CallFunction(MISSIONPASSED4, "ADD_JOB_POINTS_TO_WALL" , "CELEB_HEIST", job, 0);
                        CallFunction(MISSIONPASSED5, "ADD_JOB_POINTS_TO_WALL" , "CELEB_HEIST", job, 0);
                        CallFunction(MISSIONPASSED6, "ADD_JOB_POINTS_TO_WALL" , "CELEB_HEIST", job, 0);
                        
                        // The rank bar takes its values from the XP properties; PlayerLevel + 1 is
                        // the level shown as the next rank.
                        CallFunction(MISSIONPASSED4, "ADD_REP_POINTS_AND_RANK_BAR_TO_WALL" , "CELEB_HEIST", rp, PreviousXP , XPStartLimit, XPEndLimit, PlayerLevel, PlayerLevel+1, "Rank", "Up");
                        CallFunction(MISSIONPASSED5, "ADD_REP_POINTS_AND_RANK_BAR_TO_WALL" , "CELEB_HEIST", rp, PreviousXP , XPStartLimit, XPEndLimit, PlayerLevel, PlayerLevel+1, "Rank", "Up");
                        CallFunction(MISSIONPASSED6, "ADD_REP_POINTS_AND_RANK_BAR_TO_WALL" , "CELEB_HEIST", rp, PreviousXP , XPStartLimit, XPEndLimit, PlayerLevel, PlayerLevel+1, "Rank", "Up");
                        
                        CallFunction(MISSIONPASSED4, "ADD_BACKGROUND_TO_WALL" , "CELEB_HEIST", 75, 0);
                        CallFunction(MISSIONPASSED5, "ADD_BACKGROUND_TO_WALL" , "CELEB_HEIST", 75, 0);
                        CallFunction(MISSIONPASSED6, "ADD_BACKGROUND_TO_WALL" , "CELEB_HEIST", 75, 0);
                        
                        CallFunction(MISSIONPASSED4, "SHOW_STAT_WALL" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED5, "SHOW_STAT_WALL" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED6, "SHOW_STAT_WALL" , "CELEB_HEIST");
                        ShardTimer = Game.GameTime + 15000; 
                        PlayAnimPostFX("HeistCelebPass" , 0, true);
                        preppassedscreen = 3; break;
                // After the deadline this blocks the calling script for about 7 seconds of waits,
                // 2000 ms after the fade starts and 5000 ms before fading back in, while it
                // restores audio, HUD, player control and movies.
                case 3: HeistCelebrate(MISSIONPASSED4, MISSIONPASSED5, MISSIONPASSED6); if(Game.GameTime > ShardTimer)
                        {
                            // FadeOut starts a 1000 ms fade, and the 2000 ms wait lets it finish
                            // before teardown.
                            GTA.UI.Screen.FadeOut(1000); Script.Wait(2000); scaleformshowing = false;
                            Function.Call(Hash.TRIGGER_MUSIC_EVENT, "GTA_ONLINE_STOP_SCORE"); 
                            StopAllAnimPostFX();
                            HudandRadar(true, true); Function.Call((Hash)0x77ED170667F50170, "HUD_321_GO");
                            Function.Call(Hash.STOP_AUDIO_SCENES);
                            DeleteMissionPassScaleform();
                            DeleteHeistPassScaleform();
                            ShardTimer = 0;
                            Game.Player.CanControlCharacter = true;
                            Function.Call((Hash)0xEFACC8AEF94430D5, 1f);
                            Function.Call((Hash)0xDFC252D8A3E15AB7, true);
                            Script.Wait(5000);
                            GTA.UI.Screen.FadeIn(1000);
                            preppassedscreen = -1;
                        } break;
            }
        }

        /// <summary>
        /// Heist-passed screen, built like setuppassedscale but with the colour, name and result
        /// text supplied by the caller, a stat row for the player, a cash breakdown and an elite
        /// challenge line. The wall stays up for 35000 ms before the same blocking teardown.
        /// </summary>
        public static void missionpassedscale(string colour, string name, int cash, int rp, int job, string pas = "PASSED", bool elite = true, int mintime = 0, int sectime = 0, int cuttake = 0, int POTENTIAL_TAKE = 0)
        {
            switch(missionpassedscreen)
            {
                case 1: LanviTec.Audio.ScriptAudio.EnableMPAudio(true); HudandRadar(false , false); scaleformshowing = true;  
                        Function.Call((Hash)0xA328A24AAA6B7FDC, 1f); 
                        Function.Call((Hash)0xDFC252D8A3E15AB7, false);
                        Game.Player.CanControlCharacter = false;
                        DeleteHeistPassScaleform();
                        
                        RequestHeistPassScaleform();
                        Script.Wait(500);
                        Function.Call(Hash.START_AUDIO_SCENE, "CREATOR_SCENES_AMBIENCE");
                        Function.Call(Hash.START_AUDIO_SCENE, "MP_LEADERBOARD_SCENE");
                        Function.Call(Hash.START_AUDIO_SCENE, "MP_CELEB_SCREEN_SCENE");
                        Function.Call((Hash)0x77ED170667F50170, "HUD_321_GO");
                        Function.Call((Hash)0x2F844A8B08D76685, "HUD_321_GO", false, -1);
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "HEIST_STATS_SCREEN_START");
                        missionpassedscreen = 2; break;
                case 2: 
                        CallFunction(MISSIONPASSED4, "CLEANUP" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED5, "CLEANUP" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED6, "CLEANUP" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED4, "CREATE_STAT_WALL" , "CELEB_HEIST", colour);
                        CallFunction(MISSIONPASSED5, "CREATE_STAT_WALL" , "CELEB_HEIST", colour);
                        CallFunction(MISSIONPASSED6, "CREATE_STAT_WALL" , "CELEB_HEIST", colour);
                        
                        CallFunction(MISSIONPASSED4, "ADD_MISSION_RESULT_TO_WALL" , "CELEB_HEIST" , name , pas, "", true , true , true);
                        CallFunction(MISSIONPASSED5, "ADD_MISSION_RESULT_TO_WALL" , "CELEB_HEIST" , name , pas, "", true , true , true);
                        CallFunction(MISSIONPASSED6, "ADD_MISSION_RESULT_TO_WALL" , "CELEB_HEIST" , name , pas, "", true , true , true);
                        
                        CallFunction(MISSIONPASSED4, "CREATE_STAT_TABLE" , "CELEB_HEIST" , "CELEB_PSCORE");
                        CallFunction(MISSIONPASSED5, "CREATE_STAT_TABLE" , "CELEB_HEIST" , "CELEB_PSCORE");
                        CallFunction(MISSIONPASSED6, "CREATE_STAT_TABLE" , "CELEB_HEIST" , "CELEB_PSCORE");
                        
                        CallFunction(MISSIONPASSED4, "ADD_STAT_TO_TABLE" , "CELEB_HEIST" , "CELEB_PSCORE", Game.Player.Name , "PLATINUM" , Game.Player.Name , true , true , true , "HUD_COLOUR_PLATINUM");
                        CallFunction(MISSIONPASSED5, "ADD_STAT_TO_TABLE" , "CELEB_HEIST" , "CELEB_PSCORE", Game.Player.Name , "PLATINUM" , Game.Player.Name , true , true , true , "HUD_COLOUR_PLATINUM");
                        CallFunction(MISSIONPASSED6, "ADD_STAT_TO_TABLE" , "CELEB_HEIST" , "CELEB_PSCORE", Game.Player.Name , "PLATINUM" , Game.Player.Name , true , true , true , "HUD_COLOUR_PLATINUM");
                        
                        CallFunction(MISSIONPASSED4, "ADD_STAT_TABLE_TO_WALL" , "CELEB_HEIST" , "CELEB_PSCORE");
                        CallFunction(MISSIONPASSED5, "ADD_STAT_TABLE_TO_WALL" , "CELEB_HEIST" , "CELEB_PSCORE");
                        CallFunction(MISSIONPASSED6, "ADD_STAT_TABLE_TO_WALL" , "CELEB_HEIST" , "CELEB_PSCORE");
                        
                        CallFunction(MISSIONPASSED4, "CREATE_INCREMENTAL_CASH_ANIMATION" , "CELEB_HEIST" , "SUMMARY");
                        CallFunction(MISSIONPASSED5, "CREATE_INCREMENTAL_CASH_ANIMATION" , "CELEB_HEIST" , "SUMMARY");
                        CallFunction(MISSIONPASSED6, "CREATE_INCREMENTAL_CASH_ANIMATION" , "CELEB_HEIST" , "SUMMARY");
                        
                        // Cash steps show the potential take, then cash minus cuttake twice, as
                        // actual take and as 100% cut. With cash 500000, cuttake 100000 and
                        // POTENTIAL_TAKE 600000 they show 600000, 400000 and 400000.
                        CallFunction(MISSIONPASSED4, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , POTENTIAL_TAKE , "POTENTIAL TAKE", "" , "" , "" , 3 ,3);
                        CallFunction(MISSIONPASSED5, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , POTENTIAL_TAKE , "POTENTIAL TAKE", "" , "" , "" , 3 ,3);
                        CallFunction(MISSIONPASSED6, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , POTENTIAL_TAKE , "POTENTIAL TAKE", "" , "" , "" , 3 ,3);
                        
                        CallFunction(MISSIONPASSED4, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , cash-cuttake , "ACTUAL TAKE", "" , "" , "" , 3 ,3);
                        CallFunction(MISSIONPASSED5, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , cash-cuttake , "ACTUAL TAKE", "" , "" , "" , 3 ,3);
                        CallFunction(MISSIONPASSED6, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , cash-cuttake , "ACTUAL TAKE", "" , "" , "" , 3 ,3);
                        
                        CallFunction(MISSIONPASSED4, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , cash-cuttake , "100% CUT", "" , "" , "" , 3 ,3);
                        CallFunction(MISSIONPASSED5, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , cash-cuttake , "100% CUT", "" , "" , "" , 3 ,3);
                        CallFunction(MISSIONPASSED6, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , cash-cuttake , "100% CUT", "" , "" , "" , 3 ,3);
                        
                        // A run under mintime:sectime earns the bonus, as the label says.
                        if(EliteMin < mintime || (EliteMin == mintime && EliteSec < sectime))
                        {
                            // With mintime 5 and sectime 30, a timer at 5:12 passes, since 5
                            // equals 5 and 12 is below 30, while 5:30 or 6:00 do not. A pass adds
                            // 100000 to both the elite step and the total, so 400000 becomes
                            // 500000. The labels read "5:30" and "5:12", with seconds padded to
                            // two digits.
                            CallFunction(MISSIONPASSED4, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , cash-cuttake+100000 , cash-cuttake+100000 , "ELITE CHALLENGE", "Complete in under " + mintime.ToString() + ":" + sectime.ToString("00"), EliteMin.ToString() + ":" + EliteSec.ToString("00"), 1 ,3);
                            CallFunction(MISSIONPASSED5, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , cash-cuttake+100000 , cash-cuttake+100000 , "ELITE CHALLENGE", "Complete in under " + mintime.ToString() + ":" + sectime.ToString("00"), EliteMin.ToString() + ":" + EliteSec.ToString("00"), 1 ,3);
                            CallFunction(MISSIONPASSED6, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , cash-cuttake+100000 , cash-cuttake+100000 , "ELITE CHALLENGE", "Complete in under " + mintime.ToString() + ":" + sectime.ToString("00"), EliteMin.ToString() + ":" + EliteSec.ToString("00"), 1 ,3);
                            
                            CallFunction(MISSIONPASSED4, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , cash-cuttake+100000 , cash-cuttake+100000 ,  "TOTAL CASH EARNED", "" , "" , "" , 3 ,3);
                            CallFunction(MISSIONPASSED5, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , cash-cuttake+100000 , cash-cuttake+100000 ,  "TOTAL CASH EARNED", "" , "" , "" , 3 ,3);
                            CallFunction(MISSIONPASSED6, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , cash-cuttake+100000 , cash-cuttake+100000 ,  "TOTAL CASH EARNED", "" , "" , "" , 3 ,3);
                        } else
                        {
                            // When the time is not met, the elite step shows 0 and the total stays
                            // at cash minus cuttake.
                            CallFunction(MISSIONPASSED4, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , 0 , "ELITE CHALLENGE", "Complete in under " + mintime.ToString() + ":" + sectime.ToString("00"), EliteMin.ToString() + ":" + EliteSec.ToString("00"), 2 ,1);
                            CallFunction(MISSIONPASSED5, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , 0 , "ELITE CHALLENGE", "Complete in under " + mintime.ToString() + ":" + sectime.ToString("00"), EliteMin.ToString() + ":" + EliteSec.ToString("00"), 2 ,1);
                            CallFunction(MISSIONPASSED6, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , 0 , "ELITE CHALLENGE", "Complete in under " + mintime.ToString() + ":" + sectime.ToString("00"), EliteMin.ToString() + ":" + EliteSec.ToString("00"), 2 ,1);
                            
                            CallFunction(MISSIONPASSED4, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , cash-cuttake , cash-cuttake ,  "TOTAL CASH EARNED", "" , "" , "" , 3 ,3);
                            CallFunction(MISSIONPASSED5, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , cash-cuttake , cash-cuttake ,  "TOTAL CASH EARNED", "" , "" , "" , 3 ,3);
                            CallFunction(MISSIONPASSED6, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , cash-cuttake , cash-cuttake ,  "TOTAL CASH EARNED", "" , "" , "" , 3 ,3);

                        }
                        
                        CallFunction(MISSIONPASSED4, "ADD_INCREMENTAL_CASH_ANIMATION_TO_WALL" , "CELEB_HEIST" , "SUMMARY");
                        CallFunction(MISSIONPASSED5, "ADD_INCREMENTAL_CASH_ANIMATION_TO_WALL" , "CELEB_HEIST" , "SUMMARY");
                        CallFunction(MISSIONPASSED6, "ADD_INCREMENTAL_CASH_ANIMATION_TO_WALL" , "CELEB_HEIST" , "SUMMARY");
                        
                        CallFunction(MISSIONPASSED4, "PAUSE" , "CELEB_HEIST", 2);
                        CallFunction(MISSIONPASSED5, "PAUSE" , "CELEB_HEIST", 2);
                        CallFunction(MISSIONPASSED6, "PAUSE" , "CELEB_HEIST", 2);
                        
                        CallFunction(MISSIONPASSED4, "ADD_JOB_POINTS_TO_WALL" , "CELEB_HEIST", job, 0);
                        CallFunction(MISSIONPASSED5, "ADD_JOB_POINTS_TO_WALL" , "CELEB_HEIST", job, 0);
                        CallFunction(MISSIONPASSED6, "ADD_JOB_POINTS_TO_WALL" , "CELEB_HEIST", job, 0);

                        CallFunction(MISSIONPASSED4, "ADD_REP_POINTS_AND_RANK_BAR_TO_WALL" , "CELEB_HEIST", rp, PreviousXP , XPStartLimit, XPEndLimit, PlayerLevel, PlayerLevel+1, "Rank", "Up");
                        CallFunction(MISSIONPASSED5, "ADD_REP_POINTS_AND_RANK_BAR_TO_WALL" , "CELEB_HEIST", rp, PreviousXP , XPStartLimit, XPEndLimit, PlayerLevel, PlayerLevel+1, "Rank", "Up");
                        CallFunction(MISSIONPASSED6, "ADD_REP_POINTS_AND_RANK_BAR_TO_WALL" , "CELEB_HEIST", rp, PreviousXP , XPStartLimit, XPEndLimit, PlayerLevel, PlayerLevel+1, "Rank", "Up");
                        
                        CallFunction(MISSIONPASSED4, "ADD_BACKGROUND_TO_WALL" , "CELEB_HEIST", 75, 0);
                        CallFunction(MISSIONPASSED5, "ADD_BACKGROUND_TO_WALL" , "CELEB_HEIST", 75, 0);
                        CallFunction(MISSIONPASSED6, "ADD_BACKGROUND_TO_WALL" , "CELEB_HEIST", 75, 0);
                        
                        CallFunction(MISSIONPASSED4, "SHOW_STAT_WALL" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED5, "SHOW_STAT_WALL" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED6, "SHOW_STAT_WALL" , "CELEB_HEIST");
                        ShardTimer = Game.GameTime + 35000; 
                        PlayAnimPostFX("HeistCelebPass" , 0, true);
                        // take keeps the figure without the elite bonus.
                        take = cash-cuttake;
                        missionpassedscreen = 3; break;
                case 3: HeistCelebrate(MISSIONPASSED4, MISSIONPASSED5, MISSIONPASSED6); if(Game.GameTime > ShardTimer)
                        {
                            GTA.UI.Screen.FadeOut(1000); Script.Wait(2000); scaleformshowing = false;
                            Function.Call(Hash.TRIGGER_MUSIC_EVENT, "GTA_ONLINE_STOP_SCORE");
                            StopAllAnimPostFX();
                            HudandRadar(true, true); Function.Call((Hash)0x77ED170667F50170, "HUD_321_GO"); 
                            Function.Call(Hash.STOP_AUDIO_SCENES);
                            DeleteMissionPassScaleform();
                            DeleteHeistPassScaleform();
                            ShardTimer = 0;
                            Game.Player.CanControlCharacter = true;
                            Function.Call((Hash)0xEFACC8AEF94430D5, 1f);
                            Function.Call((Hash)0xDFC252D8A3E15AB7, true);
                            Script.Wait(5000);
                            GTA.UI.Screen.FadeIn(1000);
                            // Of the screens here, only this one clears IS_ON_MISSION.
                            IS_ON_MISSION = false;
                            missionpassedscreen = -1;
                        } break;
            }
        }
        
        /// <summary>
        /// Failed screen: a red wall with "FAILED" and failreason, a single total cash step, a
        /// 20000 ms deadline and the fail post-effect. Unlike the passed screens, it hides HUD and
        /// radar only at the end of state 1, and its closing state waits out the 1000 ms fade and
        /// then clears the rendering camera and destroys all scripted cameras.
        /// </summary>
        public static void missionfailedscale(string name, int cash, int rp, int job, string failreason)
        {
            switch(missionfailedscreen)
            {
                case 1: LanviTec.Audio.ScriptAudio.EnableMPAudio(true); scaleformshowing = true;  
                        Function.Call((Hash)0xA328A24AAA6B7FDC, 1f); 
                        Function.Call((Hash)0xDFC252D8A3E15AB7, false);
                        Game.Player.CanControlCharacter = false;
                        DeleteHeistPassScaleform();
                        
                        RequestHeistPassScaleform();
                        Script.Wait(500);
                        Function.Call(Hash.START_AUDIO_SCENE, "CREATOR_SCENES_AMBIENCE");
                        Function.Call(Hash.START_AUDIO_SCENE, "MP_LEADERBOARD_SCENE");
                        Function.Call(Hash.START_AUDIO_SCENE, "MP_CELEB_SCREEN_SCENE");
                        Function.Call((Hash)0x77ED170667F50170, "HUD_321_GO");
                        Function.Call((Hash)0x2F844A8B08D76685, "HUD_321_GO", false, -1);
                        Function.Call(Hash.TRIGGER_MUSIC_EVENT, "HEIST_STATS_SCREEN_START");
                        HudandRadar(false , false);
                        missionfailedscreen = 2; break;
                case 2: 
                        CallFunction(MISSIONPASSED4, "CLEANUP" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED5, "CLEANUP" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED6, "CLEANUP" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED4, "CREATE_STAT_WALL" , "CELEB_HEIST", "HUD_COLOUR_RED");
                        CallFunction(MISSIONPASSED5, "CREATE_STAT_WALL" , "CELEB_HEIST", "HUD_COLOUR_RED");
                        CallFunction(MISSIONPASSED6, "CREATE_STAT_WALL" , "CELEB_HEIST", "HUD_COLOUR_RED");
                        
                        CallFunction(MISSIONPASSED4, "ADD_MISSION_RESULT_TO_WALL" , "CELEB_HEIST" , name , "FAILED" , failreason , true , true , true);
                        CallFunction(MISSIONPASSED5, "ADD_MISSION_RESULT_TO_WALL" , "CELEB_HEIST" , name , "FAILED", failreason , true , true , true);
                        CallFunction(MISSIONPASSED6, "ADD_MISSION_RESULT_TO_WALL" , "CELEB_HEIST" , name , "FAILED",failreason , true , true , true);
                        
                        CallFunction(MISSIONPASSED4, "CREATE_STAT_TABLE" , "CELEB_HEIST" , "CELEB_PSCORE");
                        CallFunction(MISSIONPASSED5, "CREATE_STAT_TABLE" , "CELEB_HEIST" , "CELEB_PSCORE");
                        CallFunction(MISSIONPASSED6, "CREATE_STAT_TABLE" , "CELEB_HEIST" , "CELEB_PSCORE");
                        
                        CallFunction(MISSIONPASSED4, "ADD_STAT_TABLE_TO_WALL" , "CELEB_HEIST" , "CELEB_PSCORE");
                        CallFunction(MISSIONPASSED5, "ADD_STAT_TABLE_TO_WALL" , "CELEB_HEIST" , "CELEB_PSCORE");
                        CallFunction(MISSIONPASSED6, "ADD_STAT_TABLE_TO_WALL" , "CELEB_HEIST" , "CELEB_PSCORE");
                        
                        CallFunction(MISSIONPASSED4, "CREATE_INCREMENTAL_CASH_ANIMATION" , "CELEB_HEIST" , "SUMMARY");
                        CallFunction(MISSIONPASSED5, "CREATE_INCREMENTAL_CASH_ANIMATION" , "CELEB_HEIST" , "SUMMARY");
                        CallFunction(MISSIONPASSED6, "CREATE_INCREMENTAL_CASH_ANIMATION" , "CELEB_HEIST" , "SUMMARY");
                        
                        CallFunction(MISSIONPASSED4, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , cash , "TOTAL CASH EARNED", "" , "" , "" , 3 ,3);
                        CallFunction(MISSIONPASSED5, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , cash , "TOTAL CASH EARNED", "" , "" , "" , 3 ,3);
                        CallFunction(MISSIONPASSED6, "ADD_INCREMENTAL_CASH_WON_STEP" , "CELEB_HEIST" , "SUMMARY" , 0 , cash , "TOTAL CASH EARNED", "" , "" , "" , 3 ,3);
                        
                        CallFunction(MISSIONPASSED4, "ADD_INCREMENTAL_CASH_ANIMATION_TO_WALL" , "CELEB_HEIST" , "SUMMARY");
                        CallFunction(MISSIONPASSED5, "ADD_INCREMENTAL_CASH_ANIMATION_TO_WALL" , "CELEB_HEIST" , "SUMMARY");
                        CallFunction(MISSIONPASSED6, "ADD_INCREMENTAL_CASH_ANIMATION_TO_WALL" , "CELEB_HEIST" , "SUMMARY");
                        
                        CallFunction(MISSIONPASSED4, "PAUSE" , "CELEB_HEIST", 2);
                        CallFunction(MISSIONPASSED5, "PAUSE" , "CELEB_HEIST", 2);
                        CallFunction(MISSIONPASSED6, "PAUSE" , "CELEB_HEIST", 2);
                        
                        CallFunction(MISSIONPASSED4, "ADD_JOB_POINTS_TO_WALL" , "CELEB_HEIST", job, 0);
                        CallFunction(MISSIONPASSED5, "ADD_JOB_POINTS_TO_WALL" , "CELEB_HEIST", job, 0);
                        CallFunction(MISSIONPASSED6, "ADD_JOB_POINTS_TO_WALL" , "CELEB_HEIST", job, 0);

                        CallFunction(MISSIONPASSED4, "ADD_REP_POINTS_AND_RANK_BAR_TO_WALL" , "CELEB_HEIST", rp, PreviousXP , XPStartLimit, XPEndLimit, PlayerLevel, PlayerLevel+1, "Rank", "Up");
                        CallFunction(MISSIONPASSED5, "ADD_REP_POINTS_AND_RANK_BAR_TO_WALL" , "CELEB_HEIST", rp, PreviousXP , XPStartLimit, XPEndLimit, PlayerLevel, PlayerLevel+1, "Rank", "Up");
                        CallFunction(MISSIONPASSED6, "ADD_REP_POINTS_AND_RANK_BAR_TO_WALL" , "CELEB_HEIST", rp, PreviousXP , XPStartLimit, XPEndLimit, PlayerLevel, PlayerLevel+1, "Rank", "Up");
                        
                        CallFunction(MISSIONPASSED4, "ADD_BACKGROUND_TO_WALL" , "CELEB_HEIST", 75, 0);
                        CallFunction(MISSIONPASSED5, "ADD_BACKGROUND_TO_WALL" , "CELEB_HEIST", 75, 0);
                        CallFunction(MISSIONPASSED6, "ADD_BACKGROUND_TO_WALL" , "CELEB_HEIST", 75, 0);
                        
                        CallFunction(MISSIONPASSED4, "SHOW_STAT_WALL" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED5, "SHOW_STAT_WALL" , "CELEB_HEIST");
                        CallFunction(MISSIONPASSED6, "SHOW_STAT_WALL" , "CELEB_HEIST");
                        ShardTimer = Game.GameTime + 20000; 
                        PlayAnimPostFX("HeistCelebFail" , 0, true);
                        missionfailedscreen = 3; break;
                case 3: HeistCelebrate(MISSIONPASSED4, MISSIONPASSED5, MISSIONPASSED6); if(Game.GameTime > ShardTimer)
                        {
                            // Dropping the scripted cameras returns the view to the gameplay
                            // camera before HUD and control are restored.
                            GTA.UI.Screen.FadeOut(1000); Script.Wait(1000); GTA.World.RenderingCamera = null; GTA.World.DestroyAllCameras(); scaleformshowing = false;
                            
                            Function.Call(Hash.TRIGGER_MUSIC_EVENT, "GTA_ONLINE_STOP_SCORE");
                            StopAllAnimPostFX();
                            HudandRadar(true, true); Function.Call((Hash)0x77ED170667F50170, "HUD_321_GO"); 
                            Function.Call(Hash.STOP_AUDIO_SCENES);
                            DeleteMissionPassScaleform();
                            DeleteHeistPassScaleform();
                            ShardTimer = 0;
                            Game.Player.CanControlCharacter = true;
                            Function.Call((Hash)0xEFACC8AEF94430D5, 1f);
                            Function.Call((Hash)0xDFC252D8A3E15AB7, true);
                            Script.Wait(5000);
                            GTA.UI.Screen.FadeIn(1000);
                            missionfailedscreen = -1;
                        } break;
            }
        }
        
        /// <summary>
        /// Yields a frame and then stores three fresh handles. Releasing earlier ones is left to
        /// DeleteMissionPassScaleform.
        /// </summary>
        public static void RequestMissionPassScaleform()
        {
            Script.Yield();
            MISSIONPASSED = Function.Call<int>((GTA.Native.Hash)0x65E7E78842E74CDB, "MP_CELEBRATION_BG");
            MISSIONPASSED2 = Function.Call<int>((GTA.Native.Hash)0x65E7E78842E74CDB, "MP_CELEBRATION_FG");
            MISSIONPASSED3 = Function.Call<int>((GTA.Native.Hash)0x65E7E78842E74CDB, "MP_CELEBRATION");
        }
        
        public static void RequestHeistPassScaleform()
        {
            Script.Yield();
            MISSIONPASSED4 = Function.Call<int>((GTA.Native.Hash)0x65E7E78842E74CDB, "HEIST2_CELEBRATION_BG");
            MISSIONPASSED5 = Function.Call<int>((GTA.Native.Hash)0x65E7E78842E74CDB, "HEIST2_CELEBRATION_FG");
            MISSIONPASSED6 = Function.Call<int>((GTA.Native.Hash)0x65E7E78842E74CDB, "HEIST2_CELEBRATION");
        }

        /// <summary>
        /// Releases each handle through a pointer to a local copy and zeroes the field, yields a
        /// frame, then requests all three again, so the fields end up holding new handles rather
        /// than 0.
        /// </summary>
        public static unsafe void DeleteMissionPassScaleform()
        {
            int i = MISSIONPASSED;
            Function.Call((Hash)0x1D132D614DD86811, &i);
            MISSIONPASSED = 0;
            
            int i2 = MISSIONPASSED2;
            Function.Call((Hash)0x1D132D614DD86811, &i2);
            MISSIONPASSED2 = 0;
            
            int i3 = MISSIONPASSED3;
            Function.Call((Hash)0x1D132D614DD86811, &i3);
            MISSIONPASSED3 = 0;
            Script.Yield();
            MISSIONPASSED = Function.Call<int>((Hash)0x65E7E78842E74CDB, "MP_CELEBRATION_BG");
            MISSIONPASSED2 = Function.Call<int>((Hash)0x65E7E78842E74CDB, "MP_CELEBRATION_FG");
            MISSIONPASSED3 = Function.Call<int>((Hash)0x65E7E78842E74CDB, "MP_CELEBRATION");
        }
        
        /// <summary>
        /// Same release, yield and re-request cycle for the three heist celebration handles.
        /// </summary>
        public static unsafe void DeleteHeistPassScaleform()
        {
            int i = MISSIONPASSED4;
            Function.Call((Hash)0x1D132D614DD86811, &i);
            MISSIONPASSED4 = 0;
            
            int i2 = MISSIONPASSED5;
            Function.Call((Hash)0x1D132D614DD86811, &i2);
            MISSIONPASSED5 = 0;
            
            int i3 = MISSIONPASSED6;
            Function.Call((Hash)0x1D132D614DD86811, &i3);
            MISSIONPASSED6 = 0;
            Script.Yield();
            MISSIONPASSED4 = Function.Call<int>((Hash)0x65E7E78842E74CDB, "HEIST2_CELEBRATION_BG");
            MISSIONPASSED5 = Function.Call<int>((Hash)0x65E7E78842E74CDB, "HEIST2_CELEBRATION_FG");
            MISSIONPASSED6 = Function.Call<int>((Hash)0x65E7E78842E74CDB, "HEIST2_CELEBRATION");
        }

        public static void HudandRadar(bool Hud, bool Radar)
        {
            Function.Call(Hash.DISPLAY_HUD, Hud);
            Function.Call(Hash.DISPLAY_RADAR, Radar);
        }

        /// <summary>
        /// Both celebrate methods issue the same two natives. The first takes the background and
        /// foreground handles with four 255 values, and the second draws the main movie exactly as
        /// DrawScaleformMovieFull does. Each must be called every frame.
        /// </summary>
        public static void MissionCelebrate(int background, int foreground, int main)
        {
            Function.Call((Hash)0xCF537FDE4FBD4CE5, background, foreground, 255, 255, 255, 255);
            Function.Call((Hash)0x0DF606929C105BE1, main, 255, 255, 255, 255, 0);
        }

        public static void HeistCelebrate(int background, int foreground, int main)
        {
            Function.Call((Hash)0xCF537FDE4FBD4CE5, background, foreground, 255, 255, 255, 255);
            Function.Call((Hash)0x0DF606929C105BE1, main, 255, 255, 255, 255, 0);
        }

        /// <summary>
        /// Draws once per call, passing the four 255 values and a final 0 as they are.
        /// </summary>
        public static void DrawScaleformMovieFull(int handle)
        {
            Function.Call((Hash)0x0DF606929C105BE1, handle, 255, 255, 255, 255, 0);
        }
        
        /// <summary>
        /// The ScriptHookVDotNet Scaleform overload draws through Render2D instead of a raw handle.
        /// </summary>
        public static void DrawScaleformMovieFull(Scaleform handle)
        {
            handle.Render2D();
        }

        /// <summary>
        /// Passes every argument straight through, in the same order.
        /// </summary>
        public static void DrawScaleformMovie3D(int scaleform, float posX, float posY, float posZ, float rotX, float rotY, float rotZ, float p7, float p8, float p9, float scaleX, float scaleY, float scaleZ, int rotationOrder)
        {
            Function.Call((Hash)0x87D51D72255D4E78, scaleform, posX, posY, posZ, rotX, rotY, rotZ, p7, p8, p9, scaleX, scaleY, scaleZ, rotationOrder);
        }

        /// <summary>
        /// Arguments are pushed between the native that takes the handle and method name and the
        /// parameterless native that closes the call. No value is read back.
        /// </summary>
        public static void CallFunction(int Handle, string name, params object[] args)
        {
            Function.Call((Hash)0xF6E48914C7A8694E, Handle, name);
            pushArgs2(args);
            Function.Call((Hash)0xC6796A8FFA375E53);
        }

        /// <summary>
        /// Same shape with a different opening native; the closing native is the same as in
        /// CallFunction.
        /// </summary>
        public static void CallFunctionHud(int Handle, string name, params object[] args)
        {
            Function.Call((Hash)0x98C494FD5BDFBFD5, Handle, name);
            pushArgs2(args);
            Function.Call((Hash)0xC6796A8FFA375E53);
        }

        /// <summary>
        /// Instead of the closing native, one native returns an int for the pending result. The
        /// loop yields a frame at a time until a second native reports that result ready, then a
        /// third reads it as bool, so the calling script blocks until then.
        /// </summary>
        public static bool CallFunctionBool(int Handle, string name, params object[] args)
        {
            Function.Call((Hash)0xF6E48914C7A8694E, Handle, name);
            pushArgs2(args);
            int mHandle = Function.Call<int>((Hash)0xC50AA39A577AF886);

            while (!Function.Call<bool>((Hash)0x768FF8961BA904D6, mHandle))
                Script.Yield();

            return Function.Call<bool>((Hash)0xD80A80346A45D761, mHandle);
        }
        
        /// <summary>
        /// Same waiting pattern as CallFunctionBool, reading the ready result as an int.
        /// </summary>
        public static int CallFunctionInt(int Handle, string name, params object[] args)
        {
            Function.Call((Hash)0xF6E48914C7A8694E, Handle, name);
            pushArgs2(args);
            int mHandle = Function.Call<int>((Hash)0xC50AA39A577AF886);

            while (!Function.Call<bool>((Hash)0x768FF8961BA904D6, mHandle))
                Script.Yield();

            return Function.Call<int>((Hash)0x2DE7EFA66B906036, mHandle);
        }

        /// <summary>
        /// Same waiting pattern as CallFunctionBool, reading the ready result as a string.
        /// </summary>
        public static string CallFunctionString(int Handle, string name, params object[] args)
        {
            Function.Call((Hash)0xF6E48914C7A8694E, Handle, name);
            pushArgs2(args);
            int mHandle = Function.Call<int>((Hash)0xC50AA39A577AF886);

            while (!Function.Call<bool>((Hash)0x768FF8961BA904D6, mHandle))
                Script.Yield();

            return Function.Call<string>((Hash)0xE1E258829A885245, mHandle);
        }
        
        /// <summary>
        /// Dispatches on the exact runtime type. A boxed short, long, byte or enum matches no
        /// branch and is skipped, so the movie receives one argument fewer. A double such as 0.33
        /// is narrowed to float, a char is sent as a one-character string, and a null element
        /// throws NullReferenceException at GetType.
        /// </summary>
        protected static void pushArgs2(object[] args)
        {
            foreach (object obj in args)
            {
                if (obj.GetType() == typeof(int))
                    Function.Call<int>((Hash)0xC3D0841A0CC546A6, (int)obj);
                else if (obj.GetType() == typeof(float))
                    Function.Call((Hash)0xD69736AAE04DB51A, (float)obj);
                else if (obj.GetType() == typeof(double))
                    Function.Call((Hash)0xD69736AAE04DB51A, (float)(double)obj);
                else if (obj.GetType() == typeof(bool))
                    Function.Call((Hash)0xC58424BA936EB458, (bool)obj);
                else if (obj.GetType() == typeof(string))
                {
                    // Text goes through a three-native sequence with the "STRING" format: open,
                    // add the text, close; char values take the same path.
                    Function.Call((Hash)0x80338406F3475E55, "STRING");
                    Function.Call((Hash)0x6C188BE134E074AA, (string)obj);
                    Function.Call((Hash)0x362E2D3FE93A9959);
                }
                else if (obj.GetType() == typeof(char))
                {
                    Function.Call((Hash)0x80338406F3475E55, "STRING");
                    Function.Call((Hash)0x6C188BE134E074AA, ((char)obj).ToString());
                    Function.Call((Hash)0x362E2D3FE93A9959);
                }
            }
        }
    }
}
