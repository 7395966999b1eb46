/*
 * Runs a hacking minigame on the Hacking_PC scaleform movie as a numbered state machine that
 * advances once per script tick. Loadehacker resets the shared fields, loads the movie, six
 * texture dictionaries and the animation dictionaries, waiting until each is ready, and then sets
 * Hacking_Index to 0. From then on HackStuff, which OnTick reaches only while indexint is 0,
 * forwards cursor and select input to the movie and reads a feedback number back. The case for the
 * current Hacking_Index then reacts to that number. All the states share static fields for lives,
 * timers, sound ids and popup flags, and VariableTimer drives the 60-second countdowns of states
 * 200 and 600. UnloadLoadehacker releases the sounds and the movie, and it runs both when the
 * script is aborted and after the final win screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GTA;
using GTA.Math;
using GTA.Native;
using GTA.UI;

namespace LanviTec.Heists
{
    /// <summary>
    /// Almost all state is static, so the static Loadehacker and UnloadLoadehacker can reach the
    /// same fields that the instance's tick handler uses.
    /// </summary>
    public class HackingPC : Script
    {
        public HackingPC()
        {
            // OnTick is the only path into HackStuff, so the whole minigame advances at most one
            // step per tick.
            Tick += OnTick;
            // Hooking the abort event means an aborted script still frees the movie and the sound
            // ids through UnloadLoadehacker.
            Aborted += Class1_Aborted;

        }

        /// <summary>
        /// Selects what OnTick runs: only 0 leads to HackStuff, and the starting value -1 runs
        /// nothing.
        /// </summary>
        public static int indexint = -1;
        /// <summary>
        /// A second gate for OnTick; it starts true and nothing in this class changes it.
        /// </summary>
        private bool indexbool = true;
        /// <summary>
        /// Set true in state 0 and false when the win screen of state 800 is dismissed; this class
        /// only writes it.
        /// </summary>
        public static bool hacking = false;
        /// <summary>
        /// Picked at random in state 50 from the word list, and sent to the movie again when the
        /// brute-force app opens from state 500.
        /// </summary>
        public static string hackPassword;
        /// <summary>
        /// Handle of the loaded movie; 0 means no session, and the guard in HackStuff does nothing
        /// while it is 0.
        /// </summary>
        public static int hackingScaleform = 0;
        public static int selectReturn = 0;
        /// <summary>
        /// Copy of Loadehacker's argument; true sends setup to the IP stage at state 100, and false
        /// sends it straight to the brute-force stage at state 500.
        /// </summary>
        public static bool PlayBoth;
        /// <summary>
        /// State codes: -1 idle, 0 and 10 intro delay, 50 setup, 100 and 200 IP stage, 300 and 400
        /// its lose and win screens, 500 and 600 brute-force stage, 700 and 800 its lose and win
        /// screens.
        /// </summary>
        public static int Hacking_Index = -1;
        /// <summary>
        /// Reset to 3 at load and whenever a stage restarts; it is a float because it goes straight
        /// into SET_LIVES, and it only moves in whole steps.
        /// </summary>
        public static float Hacking_Lives = 3;
        /// <summary>
        /// Last value read back from the movie after a select; -1 means none, and each branch that
        /// handles a value sets it back to -1 so the value acts only once.
        /// </summary>
        public static int FeedBackNumber = -1;
        /// <summary>
        /// Turned on when the intro delay in state 10 ends and turned off by Loadehacker; the end
        /// of HackStuff draws the movie while it is on.
        /// </summary>
        public static bool DrawHackScaleform = false;
        /// <summary>
        /// Game time at which an open error popup closes, 500 ms after it opened; like the other
        /// time fields, it starts at the game time when the class is first used, so it counts as
        /// past once the clock moves on.
        /// </summary>
        public static int ErrorTimer = Game.GameTime;
        /// <summary>
        /// Created fresh with 60000 ms when state 100 or 500 moves on; states 200 and 600 update
        /// and read it, and they are reached only after one of those creations.
        /// </summary>
        public static VariableTimer MyHackingTimer;
        /// <summary>
        /// True while an error popup from state 100 or 500 is open, which keeps a second popup from
        /// opening until ErrorTimer passes.
        /// </summary>
        public static bool TRYDL = false;
        /// <summary>
        /// True for 500 ms after a wrong answer in state 200, so at most one life is lost per
        /// window; an 85 that arrives inside the window waits in FeedBackNumber.
        /// </summary>
        public static bool IpTry = false;
        /// <summary>
        /// Game time after which state 200 clears IpTry.
        /// </summary>
        public static int IpTryTimer = Game.GameTime;
        /// <summary>
        /// Set 1000 ms ahead whenever a timed stage is lost.
        /// </summary>
        public static int IpTryFailedTimer = Game.GameTime;
        /// <summary>
        /// Sound id of the countdown sound, taken when a timed stage starts; -1 after it has been
        /// released.
        /// </summary>
        public static int IPSound = 0;
        /// <summary>
        /// Sound id used for cursor-move sounds; it starts at 0 and becomes -1 when
        /// UnloadLoadehacker releases it.
        /// </summary>
        public static int MoveSound = 0;
        /// <summary>
        /// Earliest game time for the next throttled cursor move at the top of HackStuff; each move
        /// pushes it 200 ms ahead.
        /// </summary>
        public static int MoveTimer = Game.GameTime;
        /// <summary>
        /// Earliest game time for the next cursor-move sound in states 200 and 600, also spaced 200
        /// ms apart.
        /// </summary>
        public static int MoveSoundTimer = Game.GameTime;
        /// <summary>
        /// End of the 3000 ms intro delay that state 0 sets.
        /// </summary>
        public static int Anim_Timer = Game.GameTime;
        /// <summary>
        /// Wrapper object for the movie, created on the first HackStuff call and used only for
        /// SET_CURSOR; it stays in the static field across sessions.
        /// </summary>
        private static Scaleform loadSF;

        /// <summary>
        /// Both conditions here must hold before HackStuff runs, and HackStuff then checks
        /// hackingScaleform itself.
        /// </summary>
        void OnTick(object sender, EventArgs e)
        {
            if (indexbool)
            {
                // Only the value 0 has a case, so any other indexint leaves the tick empty.
                switch (indexint)
                {
                    case 0:
                        HackStuff();
                        break;

                }
            }
        }




        //Notification

        public static void DisplayHelpTextThisFrame(string text)
        {
            // Shows help text with three calls that must stay in this order: this one opens an
            // entry with the "STRING" format, the next adds the given text, and the last one
            // finishes it with 0, 0, 1 and -1.
            Function.Call((Hash)0x8509B634FBE7DA11, "STRING");
            Function.Call((Hash)0x6C188BE134E074AA, text);
            Function.Call((Hash)0x238FFE5C7B0498A6, 0, 0, 1, -1);
        }

        /// <summary>
        /// Runs one step per tick in a fixed order: it blocks two controls, passes cursor and
        /// select input to the movie, turns a finished select into FeedBackNumber, runs the case
        /// for Hacking_Index and then draws the movie. The cases depend on this order, because they
        /// read the FeedBackNumber that was set earlier in the same tick.
        /// </summary>
        private void HackStuff()
        {
            // hackingScaleform is 0 before Loadehacker loads the movie and again after
            // UnloadLoadehacker, so this guard is what ends the minigame.
            if (hackingScaleform != 0)
            {
                // Disable inputs to the player
                Function.Call((Hash)0xFE99B66D079CF6BC, 2, 27, true);
                // Both blocking calls repeat on every tick while the movie is loaded, and they
                // stop once hackingScaleform is back to 0.
                Function.Call((Hash)0xFE99B66D079CF6BC, 2, 19, true);

                // Created once and then reused by every later session, because the field is static
                // and is never cleared.
                if (loadSF == null) loadSF = new Scaleform("Hacking_PC");




                // In states 100 and 500 the movie follows the mouse, and the case code further
                // down sends unthrottled arrow moves; every other state uses the throttled moves
                // in the else branch.
                if (Hacking_Index == 100 || Hacking_Index == 500)
                {

                    // Only mouse-and-keyboard input places the cursor from controls 239 and 240;
                    // with a gamepad the arrow moves are the only way to steer.
                    if (Game.LastInputMethod == InputMethod.MouseAndKeyboard)
                    {
                        // Both coordinates come from the same call, the first with control 239 and
                        // the second with 240, and they become SET_CURSOR's two arguments.
                        loadSF.CallFunction("SET_CURSOR", (Function.Call<float>((Hash)0xEC3C9B8D5327B563, 0, 239)), (Function.Call<float>((Hash)0xEC3C9B8D5327B563, 0, 240)));
                    }

                }
                else if (MoveTimer < Game.GameTime)
                {

                    // Keyboard Input

                    // Move up
                    if (Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 32) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 172))
                    {
                        // Setting MoveTimer first holds further moves back for 200 ms, so a held
                        // key moves the cursor about five times a second: a move at game time
                        // 10000 allows the next one at 10201 or later.
                        MoveTimer = Game.GameTime + 200;
                        // The call naming SET_INPUT_EVENT, the call with 8 and the argument-free
                        // call after it form one method call; MOVE_CURSOR follows as a second
                        // call. Up, down, left and right send 8, 9, 10 and 11 with a 10.5 offset
                        // on one axis, negative for up and left.
                        Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_INPUT_EVENT");
                        Function.Call((Hash)0xC3D0841A0CC546A6, 8);
                        Function.Call((Hash)0xC6796A8FFA375E53);
                        Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "MOVE_CURSOR");
                        Function.Call((Hash)0xD69736AAE04DB51A, 0f);
                        Function.Call((Hash)0xD69736AAE04DB51A, -10.5f);
                        Function.Call((Hash)0xC6796A8FFA375E53);
                    }
                    // Move Down
                    if (Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 33) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 173))
                    {
                        MoveTimer = Game.GameTime + 200;
                        Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_INPUT_EVENT");
                        Function.Call((Hash)0xC3D0841A0CC546A6, 9);
                        Function.Call((Hash)0xC6796A8FFA375E53);
                        Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "MOVE_CURSOR");
                        Function.Call((Hash)0xD69736AAE04DB51A, 0f);
                        Function.Call((Hash)0xD69736AAE04DB51A, 10.5f);
                        Function.Call((Hash)0xC6796A8FFA375E53);
                    }
                    // Move Left
                    if (Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 34) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 174))
                    {
                        MoveTimer = Game.GameTime + 200;
                        Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_INPUT_EVENT");
                        Function.Call((Hash)0xC3D0841A0CC546A6, 10);
                        Function.Call((Hash)0xC6796A8FFA375E53);
                        Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "MOVE_CURSOR");
                        Function.Call((Hash)0xD69736AAE04DB51A, -10.5f);
                        Function.Call((Hash)0xD69736AAE04DB51A, 0f);
                        Function.Call((Hash)0xC6796A8FFA375E53);
                    }

                    //Move Right
                    if (Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 35) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 175))
                    {
                        // If two directions are held together, each one sends its events in the
                        // same tick, and all of them set MoveTimer to the same value.
                        MoveTimer = Game.GameTime + 200;
                        Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_INPUT_EVENT");
                        Function.Call((Hash)0xC3D0841A0CC546A6, 11);
                        Function.Call((Hash)0xC6796A8FFA375E53);
                        Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "MOVE_CURSOR");
                        Function.Call((Hash)0xD69736AAE04DB51A, 10.5f);
                        Function.Call((Hash)0xD69736AAE04DB51A, 0f);
                        Function.Call((Hash)0xC6796A8FFA375E53);
                    }


                }
                if ((Function.Call<bool>((Hash)0x580417101DDB492F, 2, 201) || Function.Call<bool>((Hash)0x580417101DDB492F, 2, 237)) || Function.Call<bool>((Hash)0x580417101DDB492F, 2, 201))
                {
                    Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_INPUT_EVENT_SELECT");
                    selectReturn = Function.Call<Int32>((Hash)0xC50AA39A577AF886, hackingScaleform);
                }
                else if ((Function.Call<bool>((Hash)0x580417101DDB492F, 2, 201) || Function.Call<bool>((Hash)0x580417101DDB492F, 2, 237)) || Function.Call<bool>((Hash)0x580417101DDB492F, 2, 201))
                {
                    Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_INPUT_EVENT_SELECT");
                    selectReturn = Function.Call<Int32>((Hash)0xC50AA39A577AF886, hackingScaleform);
                }

                // selectReturn keeps its value after it has been read, so this check runs on every
                // tick with the handle from the last select.
                if (Function.Call<bool>((Hash)0x768FF8961BA904D6, selectReturn))
                {
                    // The states below act only on 4, 80 to 87 and 92; any other value stays in
                    // FeedBackNumber with no branch to clear it.
                    FeedBackNumber = Function.Call<int>((Hash)0x2DE7EFA66B906036, selectReturn);


                }

                // At most one case runs per tick, so a new Hacking_Index written here takes effect
                // on the next tick.
                switch (Hacking_Index)
                {

                    case 0:

                        hacking = true;


                        // A 3000 ms intro delay: entering at game time 20000 moves on once the
                        // clock passes 23000.
                        Anim_Timer = Game.GameTime +  3000;
                        Hacking_Index = 10;

                        break;

                    case 10:


                        // Once the delay is over, setup runs on the next tick and the movie starts
                        // being drawn.
                        if (Anim_Timer < Game.GameTime)
                        {
                        
                            Hacking_Index = 50;
                            DrawHackScaleform = true;
                        
                        }

                        break;


                    case 50:


                        // The list is rebuilt each time setup runs. All 41 entries have eight
                        // characters, the same count as the eight columns given speeds below, and
                        // SET_ROULETTE_WORD receives the chosen one unchanged.
                        IList<string> words = new List<string>();
                        words.Add("MRRYWTHR");
                        words.Add("INSURGNT");
                        words.Add("STOCKADE");
                        words.Add("VENTURAS");
                        words.Add("ALAMOSEA");
                        words.Add("MCHILIAD");
                        words.Add("BRGRSHOT");
                        words.Add("MEGLODON");
                        words.Add("ZENTORNO");
                        words.Add("BUZZARDS");
                        words.Add("REDDEADR");
                        words.Add("VANGELCO");
                        words.Add("BUGSTARS");
                        words.Add("VANIUNIC");
                        words.Add("ROCKSTAR");
                        words.Add("ROCKFORD");
                        words.Add("CLIFFORD");
                        words.Add("VINEWOOD");
                        words.Add("VICECITY");
                        words.Add("FLEECABK");
                        words.Add("CARGOBOB");
                        words.Add("NIKOBELI");
                        words.Add("VESPUCCI");
                        words.Add("SUBURBAN");
                        words.Add("PONSONBY");
                        words.Add("PROLAPSS");
                        words.Add("LOSANTOS");
                        words.Add("LOWRIDER");
                        words.Add("MICHAELT");
                        words.Add("THXSLICK");
                        words.Add("GOPOSTAL");
                        words.Add("THNKROOT");
                        words.Add("THXEDDLM");
                        words.Add("GTAONLNE");
                        words.Add("TOSECURE");
                        words.Add("SHARKCRD");
                        words.Add("PASSWORD");
                        words.Add("SECUSERV");
                        words.Add("SECURITY");
                        words.Add("TRUFFADE");
                        words.Add("GRUPPE_6");





                        if (Function.Call<bool>((Hash)0x30CF4BDA4FCB1905))
                        {
                            Function.Call((Hash)0xEF662D8D57E290B1, hackingScaleform, "ADD_PROGRAM", 7f, 4f, -1f, -1f, -1f, "MyComputer", 0, 0, 0, 0);




                        }
                        else
                        {
                            Function.Call((Hash)0xEF662D8D57E290B1, hackingScaleform, "ADD_PROGRAM", 8f, 4f, -1f, -1f, -1f, "MyComputer", 0, 0, 0, 0);



                        }




                        // Start the screen by setting a background image




                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_BACKGROUND", 4f, -1082130432, -1082130432, -1082130432, -1082130432);

                        Function.Call((Hash)0xC6796A8FFA375E53);

                        // Randomly pick one of the words so the player doesnt always get the same one


                        Random r = new Random();
                        // Next(words.Count) is Next(41), which gives an index from 0 to 40, so any
                        // word can be picked.
                        hackPassword = words[r.Next(words.Count)];

                        Function.Call((Hash)0x51BC1ED3CC44E8F7, hackingScaleform, "SET_ROULETTE_WORD", hackPassword, 0, 0, 0, 0);


                        Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_LABELS");
                        Function.Call((Hash)0x80338406F3475E55, "H_ICON_1");
                        Function.Call((Hash)0x362E2D3FE93A9959);
                        Function.Call((Hash)0x80338406F3475E55, "H_ICON_2");
                        Function.Call((Hash)0x362E2D3FE93A9959);
                        Function.Call((Hash)0x80338406F3475E55, "H_ICON_3");
                        Function.Call((Hash)0x362E2D3FE93A9959);
                        Function.Call((Hash)0x80338406F3475E55, "H_ICON_4");
                        Function.Call((Hash)0x362E2D3FE93A9959);
                        Function.Call((Hash)0x80338406F3475E55, "H_ICON_5");
                        Function.Call((Hash)0x362E2D3FE93A9959);
                        Function.Call((Hash)0x80338406F3475E55, "H_ICON_6");
                        Function.Call((Hash)0x362E2D3FE93A9959);
                        Function.Call((Hash)0xC6796A8FFA375E53);


                        // Shows the 3 lives that Loadehacker set.
                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_LIVES", Hacking_Lives, -1082130432, -1082130432, -1082130432, -1082130432);
                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_SPEED", 10f, -1082130432, -1082130432, -1082130432, -1082130432);

                        // How fast each coloumn should scroll on the countdown

                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_COLUMN_SPEED", 0f, Function.Call<float>((Hash)0x313CE5879CEB6FCD, 30f, 50f), -1082130432, -1082130432, -1082130432);
                        // Each of the columns 0 to 7 gets its own value from a separate call with
                        // 30 and 50, as the other SET_COLUMN_SPEED lines do.
                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_COLUMN_SPEED", 1f, Function.Call<float>((Hash)0x313CE5879CEB6FCD, 30f, 50f), -1082130432, -1082130432, -1082130432);
                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_COLUMN_SPEED", 2f, Function.Call<float>((Hash)0x313CE5879CEB6FCD, 30f, 50f), -1082130432, -1082130432, -1082130432);
                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_COLUMN_SPEED", 3f, Function.Call<float>((Hash)0x313CE5879CEB6FCD, 30f, 50f), -1082130432, -1082130432, -1082130432);
                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_COLUMN_SPEED", 4f, Function.Call<float>((Hash)0x313CE5879CEB6FCD, 30f, 50f), -1082130432, -1082130432, -1082130432);
                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_COLUMN_SPEED", 5f, Function.Call<float>((Hash)0x313CE5879CEB6FCD, 30f, 50f), -1082130432, -1082130432, -1082130432);
                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_COLUMN_SPEED", 6f, Function.Call<float>((Hash)0x313CE5879CEB6FCD, 30f, 50f), -1082130432, -1082130432, -1082130432);
                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_COLUMN_SPEED", 7f, Function.Call<float>((Hash)0x313CE5879CEB6FCD, 30f, 50f), -1082130432, -1082130432, -1082130432);


                        // Open the start menu

                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "OPEN_APP", 2f, -1082130432, -1082130432, -1082130432, -1082130432);

                        // start the countdown

                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_COUNTDOWN", 0f, 59f, 0f, -1082130432, -1082130432);


                        // Exactly one of these two checks is true, so setup leaves state 50 after
                        // a single tick and never runs twice in a session.
                        if (PlayBoth)
                        {
                            Hacking_Index = 100;
                        }

                        if (!PlayBoth)
                        {
                            Hacking_Index = 500;
                        }


                        break;

                    case 100:


                        // Keyboard Input

                        // Move up
                        if (Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 32) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 172))
                        {
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_INPUT_EVENT");
                            Function.Call((Hash)0xC3D0841A0CC546A6, 8);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "MOVE_CURSOR");
                            Function.Call((Hash)0xD69736AAE04DB51A, 0f);
                            Function.Call((Hash)0xD69736AAE04DB51A, -10.5f);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                        }
                        // Move Down
                        if (Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 33) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 173))
                        {
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_INPUT_EVENT");
                            Function.Call((Hash)0xC3D0841A0CC546A6, 9);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "MOVE_CURSOR");
                            Function.Call((Hash)0xD69736AAE04DB51A, 0f);
                            Function.Call((Hash)0xD69736AAE04DB51A, 10.5f);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                        }
                        // Move Left
                        if (Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 34) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 174))
                        {
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_INPUT_EVENT");
                            Function.Call((Hash)0xC3D0841A0CC546A6, 10);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "MOVE_CURSOR");
                            Function.Call((Hash)0xD69736AAE04DB51A, -10.5f);
                            Function.Call((Hash)0xD69736AAE04DB51A, 0f);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                        }
                        //Move Right
                        if (Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 35) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 175))
                        {
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_INPUT_EVENT");
                            Function.Call((Hash)0xC3D0841A0CC546A6, 11);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "MOVE_CURSOR");
                            Function.Call((Hash)0xD69736AAE04DB51A, 10.5f);
                            Function.Call((Hash)0xD69736AAE04DB51A, 0f);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                        }


                        // // // // //

                        if (FeedBackNumber == 82)
                        {
                            //This closes the minimal app
                            Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "OPEN_APP", 0f, -1082130432, -1082130432, -1082130432, -1082130432);


                            //This starts the countdown timer and removes the minimal app's timer
                            Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_COUNTDOWN", 0f, 60f, 0f, -1082130432, -1082130432);

                            //Custom Timer
                            MyHackingTimer = new VariableTimer(60000);
                            // The timer counts 60000 ms down using frame time, and state 200 reads
                            // it on each tick.
                            MyHackingTimer.Start();

                            //This plays the countdown sound
                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_CLICK_GOOD", 0, true);

                            IPSound = Function.Call<int>((Hash)0x430386FE9BF80B45);


                            Function.Call((Hash)0x67C540AA08E4A6F5, IPSound, "HACKING_COUNTDOWN_IP_FIND", 0, true);

                            //This clears the feedback
                            FeedBackNumber = -1;

                            // From state 200 on, the countdown and the wrong-answer handling take
                            // over; FeedBackNumber was already cleared, so the same 82 is not
                            // handled twice.
                            Hacking_Index = 200;

                        }
                        // 83 and 80 open an error popup instead of moving on, and TRYDL keeps a
                        // second popup from opening while the first is still up.
                        if (FeedBackNumber == 83 && !TRYDL)
                        {
                            // The popup stays up for 500 ms: if it opens at 30000, it closes on
                            // the first tick after 30500.
                            ErrorTimer = Game.GameTime + 500;
                            Function.Call((Hash)0xEF662D8D57E290B1, hackingScaleform, "OPEN_ERROR_POPUP", 1f, -1f, -1f, -1f, -1f, "TRYHACK", 0, 0, 0, 0);
                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_CLICK_BAD", 0, true);
                            TRYDL = true;
                            FeedBackNumber = -1;
                        }
                        if (FeedBackNumber == 80 && !TRYDL)
                        {
                            ErrorTimer = Game.GameTime + 500;
                            Function.Call((Hash)0xEF662D8D57E290B1, hackingScaleform, "OPEN_ERROR_POPUP", 1f, -1f, -1f, -1f, -1f, "ACCESSD", 0, 0, 0, 0);
                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_CLICK_BAD", 0, true);
                            TRYDL = true;
                            FeedBackNumber = -1;
                        }

                        // Closing sends the same popup method with 0 in place of 1 and clears
                        // TRYDL. An 83 or 80 that arrived while the popup was open was left in
                        // FeedBackNumber, so it opens the popup again on the next tick.
                        if (ErrorTimer < Game.GameTime && TRYDL)
                        {
                            Function.Call((Hash)0xEF662D8D57E290B1, hackingScaleform, "OPEN_ERROR_POPUP", 0f, -1f, -1f, -1f, -1f, "ACCESSD", 0, 0, 0, 0);
                            TRYDL = false;
                        }

                        // // // // // From Other inputs
                        if (FeedBackNumber == 4)
                        {
                            // 4 and 81 only play a click and are then cleared.
                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_CLICK_GOOD", 0, true);
                            // Clear feedback
                            FeedBackNumber = -1;
                        }
                        // // // // // Failed to Find IP
                        if (FeedBackNumber == 81)
                        {
                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_CLICK_GOOD", 0, true);
                            // Clear feedback
                            FeedBackNumber = -1;
                        }



                        break;

                    // IP stage with the countdown running: it handles wrong answers, success, the
                    // cursor sounds and the time-out.
                    case 200:
                  

                        // // // // // Attempts to get IP
                        if (FeedBackNumber == 85 && !IpTry)
                        {

                            // Starts the 500 ms window in which IpTry blocks further 85 values.
                            IpTryTimer = Game.GameTime + 500;

                            // Lives drop by one and never go below 0: 3 becomes 2 and the movie
                            // shows 2, while a third wrong answer turns 1 into 0 and ends the
                            // stage.
                            if (Hacking_Lives > 0f)
                            {
                                Hacking_Lives -= 1f;
                            }

                            if (Hacking_Lives > 0f)
                            {
                                Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_LIVES", Hacking_Lives, -1082130432, -1082130432, -1082130432, -1082130432);
                                Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_CLICK_BAD", 0, true);
                            }

                            // Lives can only be 3, 2, 1 or 0 here, so the exact comparison matches
                            // the loss of the last life.
                            if (Hacking_Lives == 0f)
                            {
                                Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_LIVES", Hacking_Lives, -1082130432, -1082130432, -1082130432, -1082130432);
                                Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_FAILURE", 0, true);
                                Function.Call((Hash)0xEF662D8D57E290B1, hackingScaleform, "SET_IP_OUTCOME", 1f, -1f, -1f, -1f, -1f, "LOSTIP", 0, 0, 0, 0);

                                IpTryFailedTimer = Game.GameTime + 1000;


                                // State 300 waits for any key and then restarts the IP stage.
                                Hacking_Index = 300;

                                if (!Function.Call<bool>((Hash)0xFCBDCE714A7C88E5, IPSound))
                                {
                                    Function.Call((Hash)0xA3B0C41BA5CC0BB5, IPSound);
                                    IPSound = -1;
                                }

                            }
                            // Set in every case, including the final loss. It stays true until a
                            // tick of state 200 finds IpTryTimer passed, and after a loss that
                            // happens the next time state 200 runs.
                            IpTry = true;
                            FeedBackNumber = -1;
                        }


                        // // // // // From Otther inputs
                        if (FeedBackNumber == 84)
                        {
                            // Leg bypass or IP successfull feedbacks 
                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_CLICK_GOOD", 0, true);
                            // WINIP ends the IP stage; unlike the other branches, this one leaves
                            // 84 in FeedBackNumber, and state 400 does not read FeedBackNumber.
                            Function.Call((Hash)0xEF662D8D57E290B1, hackingScaleform, "SET_IP_OUTCOME", 1f, -1f, -1f, -1f, -1f, "WINIP", 0, 0, 0, 0);
                            if (!Function.Call<bool>((Hash)0xFCBDCE714A7C88E5, IPSound))
                            {
                                Function.Call((Hash)0xA3B0C41BA5CC0BB5, IPSound);
                                IPSound = -1;
                            }

                            // State 400 waits for any key and then opens the brute-force stage at
                            // state 500.
                            Hacking_Index = 400;
                        }
                        // After 500 ms the next 85 counts again.
                        if (IpTryTimer < Game.GameTime && IpTry)
                        {
                            IpTry = false;
                        }


                        if (MoveSoundTimer <  Game.GameTime)
                        {
                            // Sounds for held directions are spaced 200 ms apart, and each one
                            // plays only when the check on MoveSound returns true.
                            MoveSoundTimer = Game.GameTime + 200;
                            if ((Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 32) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 172)) && Function.Call<bool>((Hash)0xFCBDCE714A7C88E5, MoveSound))
                            {
                                Function.Call((Hash)0x67C540AA08E4A6F5, MoveSound, "HACKING_MOVE_CURSOR", 0, true);

                            }
                            if ((Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 33) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 173)) && Function.Call<bool>((Hash)0xFCBDCE714A7C88E5, MoveSound))
                            {
                                Function.Call((Hash)0x67C540AA08E4A6F5, MoveSound, "HACKING_MOVE_CURSOR", 0, true);

                            }
                            if ((Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 34) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 174)) && Function.Call<bool>((Hash)0xFCBDCE714A7C88E5, MoveSound))
                            {
                                Function.Call((Hash)0x67C540AA08E4A6F5, MoveSound, "HACKING_MOVE_CURSOR", 0, true);

                            }
                            if ((Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 35) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 175)) && Function.Call<bool>((Hash)0xFCBDCE714A7C88E5, MoveSound))
                            {
                                Function.Call((Hash)0x67C540AA08E4A6F5, MoveSound, "HACKING_MOVE_CURSOR", 0, true);

                            }

                        }

                       // Timescale 1 subtracts the last frame's length in ms. Because the update
                       // runs before the read, the first reading is already below 60000 as long as
                       // the frame time is above 0.
                       MyHackingTimer.Update(1f);

                        // Store the value in the MyHackingTimer.Counter into a TimeSpan object to break it into its parts
                        TimeSpan t = TimeSpan.FromMilliseconds(MyHackingTimer.Counter);

                        // Only the seconds and milliseconds parts go to the movie: just after the
                        // start, 60000 - 16 = 59984 ms gives 59 and 984, while a full 60000 would
                        // give 0 and 0 because the minute part is not sent.
                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_COUNTDOWN", 0f, (float)t.Seconds, (float)t.Milliseconds, -1082130432, -1082130432);



                        // True only once Counter has reached 0 or gone below it: 5 ms left gives 0
                        // and 5 and the stage goes on, while -12 gives 0 and -12 and ends it.
                        if (t.Seconds < 1 && t.Milliseconds <1)
                        {
                            // A time-out takes the same path as losing the last life (failure
                            // sound, LOSTIP outcome, state 300), but the lives are shown as they
                            // are rather than set to 0.
                            Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_LIVES", Hacking_Lives, -1082130432, -1082130432, -1082130432, -1082130432);
                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_FAILURE", 0, true);
                            Function.Call((Hash)0xEF662D8D57E290B1, hackingScaleform, "SET_IP_OUTCOME", 1f, -1f, -1f, -1f, -1f, "LOSTIP", 0, 0, 0, 0);
                            IpTryFailedTimer = Game.GameTime + 1000;


                            Hacking_Index = 300;

                            if (!Function.Call<bool>((Hash)0xFCBDCE714A7C88E5, IPSound))
                            {
                                Function.Call((Hash)0xA3B0C41BA5CC0BB5, IPSound);
                                IPSound = -1;
                            }
                        }


                        break;



                    // Lose screen of the IP stage: any control pressed restarts the IP stage at
                    // state 100 with 3 lives.
                    case 300:

                        // Enum.GetValues walks every Control value on each tick, so pressing any
                        // one control is enough; several pressed in the same tick repeat the same
                        // restart.
                        foreach (var item in Enum.GetValues(typeof(Control)))
                        {
                            if (Game.IsControlJustPressed((Control)item))
                            {

                                Function.Call((Hash)0xFBD96D87AC96D533, hackingScaleform, "CLOSE_APP");
                                Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "OPEN_APP", 2f, -1082130432, -1082130432, -1082130432, -1082130432);
                                // Going back to state 100 rather than 50 keeps the same password
                                // and column speeds, and a new countdown starts only when 82
                                // arrives again.
                                Hacking_Index = 100;
                                Hacking_Lives = 3f;
                                Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_LIVES", Hacking_Lives, -1082130432, -1082130432, -1082130432, -1082130432);

                            }

                        }


                        break;

                    // Win screen of the IP stage: any key moves on to the brute-force stage at
                    // state 500 with the lives reset.
                    case 400:

                        foreach (var item in Enum.GetValues(typeof(Control)))
                        {
                            if (Game.IsControlJustPressed((Control)item))
                            {

                                Function.Call((Hash)0xFBD96D87AC96D533, hackingScaleform, "CLOSE_APP");
                                Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "OPEN_APP", 2f, -1082130432, -1082130432, -1082130432, -1082130432);
                                Hacking_Index = 500;
                                Hacking_Lives = 3f;
                                Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_LIVES", Hacking_Lives, -1082130432, -1082130432, -1082130432, -1082130432);

                            }

                        }


                        break;

                    // Brute-force stage before its countdown. Here 82 and 83 swap the roles they
                    // had in state 100: 83 moves on, and 82 opens the error popup with TRYBRUTE.
                    case 500:

                        //BRUTE FORCE CODE

                        // // // // // Keyboard Inputs
                        // Move Up
                        if (Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 32) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 172))
                        {
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_INPUT_EVENT");
                            Function.Call((Hash)0xC3D0841A0CC546A6, 8);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "MOVE_CURSOR");
                            Function.Call((Hash)0xD69736AAE04DB51A, 0f);
                            Function.Call((Hash)0xD69736AAE04DB51A, -10.5f);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                        }
                        // Move Down
                        if (Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 33) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 173))
                        {
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_INPUT_EVENT");
                            Function.Call((Hash)0xC3D0841A0CC546A6, 9);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "MOVE_CURSOR");
                            Function.Call((Hash)0xD69736AAE04DB51A, 0f);
                            Function.Call((Hash)0xD69736AAE04DB51A, 10.5f);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                        }
                        // Move Left
                        if (Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 34) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 174))
                        {
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_INPUT_EVENT");
                            Function.Call((Hash)0xC3D0841A0CC546A6, 10);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "MOVE_CURSOR");
                            Function.Call((Hash)0xD69736AAE04DB51A, -10.5f);
                            Function.Call((Hash)0xD69736AAE04DB51A, 0f);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                        }
                        //Move Right
                        if (Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 35) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 175))
                        {
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_INPUT_EVENT");
                            Function.Call((Hash)0xC3D0841A0CC546A6, 11);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "MOVE_CURSOR");
                            Function.Call((Hash)0xD69736AAE04DB51A, 10.5f);
                            Function.Call((Hash)0xD69736AAE04DB51A, 0f);
                            Function.Call((Hash)0xC6796A8FFA375E53);
                        }


                        if (FeedBackNumber == 83)
                        {

                            // A second wrapper for the same movie name sends the stored password
                            // through CallFunction, apart from the hackingScaleform handle used
                            // everywhere else.
                            Scaleform loadSF2 = new Scaleform("Hacking_PC");
                            loadSF2.CallFunction("SET_ROULETTE_WORD", hackPassword);

                            // OPEN_APP gets 1 here, while state 100 used 0 and the setup and
                            // restart paths use 2.
                            Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "OPEN_APP", 1f, -1082130432, -1082130432, -1082130432, -1082130432);

                            //This starts the countdown timer and removes the minimal app's timer
                            Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_COUNTDOWN", 0f, 60f, 0f, -1082130432, -1082130432);
                            //Custom Timer
                            MyHackingTimer = new VariableTimer(60000);
                            // A fresh 60000 ms countdown, because the timer from the IP stage may
                            // already have stopped or run down.
                            MyHackingTimer.Start();

                            //This plays the countdown sound

                            IPSound = Function.Call<int>((Hash)0x430386FE9BF80B45);

                            Function.Call((Hash)0x67C540AA08E4A6F5, IPSound, "HACKING_COUNTDOWN_IP_FIND", 0, true);

                            //This clears the feedback

                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_CLICK_GOOD", 0, true);
                            FeedBackNumber = -1;

                            Hacking_Index = 600;
                            // The lives go back to 3 for this stage, whatever the IP stage left.
                            Hacking_Lives = 3;
                        }

                        if (FeedBackNumber == 82 && !TRYDL)
                        {
                            ErrorTimer = Game.GameTime + 500;
                            Function.Call((Hash)0xEF662D8D57E290B1, hackingScaleform, "OPEN_ERROR_POPUP", 1f, -1f, -1f, -1f, -1f, "TRYBRUTE", 0, 0, 0, 0);
                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_CLICK_BAD", 0, true);
                            TRYDL = true;
                            FeedBackNumber = -1;
                        }
                        if (FeedBackNumber == 80 && !TRYDL)
                        {
                            ErrorTimer = Game.GameTime + 500;
                            Function.Call((Hash)0xEF662D8D57E290B1, hackingScaleform, "OPEN_ERROR_POPUP", 1f, -1f, -1f, -1f, -1f, "ACCESSD", 0, 0, 0, 0);
                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_CLICK_BAD", 0, true);
                            TRYDL = true;
                            FeedBackNumber = -1;
                        }

                        if (ErrorTimer < Game.GameTime && TRYDL)
                        {
                            Function.Call((Hash)0xEF662D8D57E290B1, hackingScaleform, "OPEN_ERROR_POPUP", 0f, -1f, -1f, -1f, -1f, "ACCESSD", 0, 0, 0, 0);
                            TRYDL = false;
                        }

                        // // // // // From Other inputs
                        if (FeedBackNumber == 4)
                        {
                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_CLICK_GOOD", 0, true);
                            // Clear feedback
                            FeedBackNumber = -1;
                        }
                        // // // // // Tried to Access Network
                        if (FeedBackNumber == 81)
                        {
                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_CLICK_GOOD", 0, true);
                            // Clear feedback
                            FeedBackNumber = -1;
                        }


        


                        break;



                    // Brute-force stage with the countdown running: it handles wrong answers, the
                    // correct password, the cursor sounds and the time-out.
                    case 600:


                        //BRUTE FORCE CODE

                        // // // // // Wrong Answer
                        if (FeedBackNumber == 87  && !IpTry)
                        {



                            // The life rule matches state 200; while lives remain, RESET_ROULETTE
                            // starts the attempt over. IpTry is only read here and never set, so
                            // each 87 is handled as soon as it arrives.
                            if (Hacking_Lives > 0f)
                            {
                                Hacking_Lives -= 1f;
                            }

                            if (Hacking_Lives > 0f)
                            {

                                Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_LIVES", Hacking_Lives, -1082130432, -1082130432, -1082130432, -1082130432);

                                Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_CLICK_BAD", 0, true);


                                // CLEAR ROlett
                                Function.Call((Hash)0xFBD96D87AC96D533, hackingScaleform, "RESET_ROULETTE");

                            }

                            // At 0 lives the stage is lost with LOSEBRUTE, and state 700 waits for
                            // a key.
                            if (Hacking_Lives == 0f)
                            {

                                Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_LIVES", Hacking_Lives, -1082130432, -1082130432, -1082130432, -1082130432);

                                Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_FAILURE", 0, true);
                                Function.Call((Hash)0xEF662D8D57E290B1, hackingScaleform, "SET_ROULETTE_OUTCOME", 1f, -1f, -1f, -1f, -1f, "LOSEBRUTE", 0, 0, 0, 0);
                                IpTryFailedTimer = Game.GameTime + 1000;

                                Hacking_Index = 700;


                                if (!Function.Call<bool>((Hash)0xFCBDCE714A7C88E5, IPSound))
                                {
                                    Function.Call((Hash)0xA3B0C41BA5CC0BB5, IPSound);
                                    IPSound = -1;
                                }

                            }
                            FeedBackNumber = -1;
                        }



                        //  Played correct password
                        if (FeedBackNumber == 86)
                        {
                            // WINBRUTE plus the success sound from its named sound set end the
                            // last stage, and state 800 then waits for a key.
                            Function.Call((Hash)0xEF662D8D57E290B1, hackingScaleform, "SET_ROULETTE_OUTCOME", 1f, -1f, -1f, -1f, -1f, "WINBRUTE", 0, 0, 0, 0);
                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "Hack_Success", "DLC_GR_Steal_Railguns_Sounds", true);

                            Hacking_Index = 800;


                            // Clear feedback
                            FeedBackNumber = -1;
                        }

                        // // // // //

                        // // // // // From Other inputs
                        if (FeedBackNumber == 92)
                        {
                            // 92 only plays a click and is then cleared.
                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_CLICK_GOOD", 0, true);
                            // Clear feedback
                            FeedBackNumber = -1;
                        }
                        // // // // //

                        // Move Left / Right
                        if (MoveSoundTimer < Game.GameTime)
                        {
                            // In this stage only left and right get cursor sounds, again spaced
                            // 200 ms apart.
                            MoveSoundTimer = Game.GameTime + 200;
                            
                            if ((Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 34) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 174)) && Function.Call<bool>((Hash)0xFCBDCE714A7C88E5, MoveSound))
                            {
                                Function.Call((Hash)0x67C540AA08E4A6F5, MoveSound, "HACKING_MOVE_CURSOR", 0, true);

                            }

                            if ((Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 35) || Function.Call<bool>((Hash)0xF3A21BCD95725A4A, 2, 175)) && Function.Call<bool>((Hash)0xFCBDCE714A7C88E5, MoveSound))
                            {
                                Function.Call((Hash)0x67C540AA08E4A6F5, MoveSound, "HACKING_MOVE_CURSOR", 0, true);
                            }


                        }

                        // The countdown is read the same way as in state 200, including the 0 and
                        // 0 end check.
                        MyHackingTimer.Update(1f);

                        // Store the value in the MyHackingTimer.Counter into a TimeSpan object to break it into its parts
                        TimeSpan t2 = TimeSpan.FromMilliseconds(MyHackingTimer.Counter);

                        Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_COUNTDOWN", 0f, (float)t2.Seconds, (float)t2.Milliseconds, -1082130432, -1082130432);



                        // A time-out ends this stage the same way as losing the last life, with
                        // LOSEBRUTE and state 700.
                        if (t2.Seconds < 1 && t2.Milliseconds < 1)
                        {
                            Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_LIVES", Hacking_Lives, -1082130432, -1082130432, -1082130432, -1082130432);
                            Function.Call((Hash)0x67C540AA08E4A6F5, -1, "HACKING_FAILURE", 0, true);
                            Function.Call((Hash)0xEF662D8D57E290B1, hackingScaleform, "SET_ROULETTE_OUTCOME", 1f, -1f, -1f, -1f, -1f, "LOSEBRUTE", 0, 0, 0, 0);
                            IpTryFailedTimer = Game.GameTime + 1000;


                            Hacking_Index = 700;

                            if (!Function.Call<bool>((Hash)0xFCBDCE714A7C88E5, IPSound))
                            {
                                Function.Call((Hash)0xA3B0C41BA5CC0BB5, IPSound);
                                IPSound = -1;
                            }
                        }


                        break;


                    // Lose screen of the brute-force stage: any key restarts it at state 500 with
                    // 3 lives and the same password, which the next 83 sends to the movie again.
                    case 700:

                        foreach (var item in Enum.GetValues(typeof(Control)))
                        {
                            if (Game.IsControlJustPressed((Control)item))
                            {

                                Function.Call((Hash)0xFBD96D87AC96D533, hackingScaleform, "CLOSE_APP");
                                Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "OPEN_APP", 2f, -1082130432, -1082130432, -1082130432, -1082130432);
                                Hacking_Index = 500;
                                Hacking_Lives = 3f;
                                Function.Call((Hash)0xD0837058AE2E4BEE, hackingScaleform, "SET_LIVES", Hacking_Lives, -1082130432, -1082130432, -1082130432, -1082130432);

                            }

                        }


                        break;

                    // Final win screen: any key plays the unlock sound at the player character,
                    // clears hacking and unloads everything.
                    case 800:

                        foreach (var item in Enum.GetValues(typeof(Control)))
                        {
                            if (Game.IsControlJustPressed((Control)item))
                            {
                                  Function.Call((Hash)0xE65F427EB70AB1ED,-1, "unlocked_bleep", Game.Player.Character , "HACKING_DOOR_UNLOCK_SOUNDS", 0, 0);

                                hacking = false;




                                // Resets Hacking_Index to -1 and hackingScaleform to 0. The guard
                                // above then skips this method on later ticks.
                                UnloadLoadehacker();
                            }

                        }


                        break;
                }

                // Drawing comes after the state code, so the method calls made on this tick are
                // sent before the draw.
                if (DrawHackScaleform)
                {
                    // The movie is drawn with four 255 values and 0 on every tick while
                    // DrawHackScaleform is on.
                    Function.Call((Hash)0x0DF606929C105BE1, hackingScaleform, 255, 255, 255, 255, 0);
                }

            }

        }

        /// <summary>
        /// Releases the countdown and cursor sounds, frees the movie, resets the state so that
        /// HackStuff stops, and sets CanControlCharacter to true. It is unsafe because the release
        /// call takes the handle's address.
        /// </summary>
        public static unsafe void UnloadLoadehacker()
        {

            // Each sound id is handed to the release call only when the check on it returns false,
            // and then set to -1; states 200 and 600 use the same pattern.
            if (!Function.Call<bool>((Hash)0xFCBDCE714A7C88E5, IPSound))
            {
                Function.Call((Hash)0xA3B0C41BA5CC0BB5, IPSound);
                IPSound = -1;
            }

            if (!Function.Call<bool>((Hash)0xFCBDCE714A7C88E5, MoveSound))
            {
                Function.Call((Hash)0xA3B0C41BA5CC0BB5, MoveSound);
                MoveSound = -1;
            }


            // The call takes a pointer, and a static field's address cannot be taken without
            // fixed, so the handle is copied to a local first.
            int tempHackingScaleform = hackingScaleform;
            Function.Call((Hash)0x1D132D614DD86811, (void*)&tempHackingScaleform);
            // Zeroing the handle makes the guard in HackStuff skip from the next tick on, and -1
            // matches no case until Loadehacker sets 0 again.
            hackingScaleform = 0;
            Hacking_Index = -1;
            Game.Player.CanControlCharacter = true;

        }

        /// <summary>
        /// Prepares a session: it resets the flags and lives the states depend on, loads the movie,
        /// six texture dictionaries and the animation dictionaries, and only then sets
        /// Hacking_Index to 0. Each load polls with Script.Wait(1), so the calling script pauses
        /// until every asset is ready, and a load that never finishes keeps it waiting.
        /// </summary>
        public static void Loadehacker(bool playBoth)
        {

        
            PlayBoth = playBoth;
            // FeedBackNumber, selectReturn, MoveTimer and MoveSoundTimer are not reset here, so
            // they keep their values from any earlier session.
            IpTryFailedTimer = Game.GameTime;
            TRYDL = false;
            Hacking_Lives = 3f;
            IpTry = false;

            // Stays off through the 3000 ms intro and is turned on when state 10 ends.
            DrawHackScaleform = false;

            Function.Call((Hash)0x61BB1D9B3A98E542, 1);
            Function.Call((Hash)0x71A78003C8E71424, "HACK", 3);
            hackingScaleform = Function.Call<int>((Hash)0xBD06C611BB9048C2, "Hacking_PC");
            while (!Function.Call<bool>((Hash)0x85F01B8D5B90570E, hackingScaleform))
            {
                Script.Wait(1);
            }

            // SET_CURSOR_VISIBILITY gets false as its only argument before the call is closed.
            Function.Call((Hash)0xF6E48914C7A8694E, hackingScaleform, "SET_CURSOR_VISIBILITY");
            Function.Call((Hash)0xC58424BA936EB458, false);
            Function.Call((Hash)0xC6796A8FFA375E53);
            // The six desktop dictionaries are requested and awaited one at a time, in the order 0
            // to 5.
            Function.Call((Hash)0xDFA2EF8E04127DD5, "HACKING_PC_desktop_0", 0);
            while (!Function.Call<bool>((Hash)0x0145F696AAAAD2E4, "HACKING_PC_desktop_0"))
            {
                Script.Wait(1);
            }
            Function.Call((Hash)0xDFA2EF8E04127DD5, "HACKING_PC_desktop_1", 0);
            while (!Function.Call<bool>((Hash)0x0145F696AAAAD2E4, "HACKING_PC_desktop_1"))
            {
                Script.Wait(1);
            }
            Function.Call((Hash)0xDFA2EF8E04127DD5, "HACKING_PC_desktop_2", 0);
            while (!Function.Call<bool>((Hash)0x0145F696AAAAD2E4, "HACKING_PC_desktop_2"))
            {
                Script.Wait(1);
            }
            Function.Call((Hash)0xDFA2EF8E04127DD5, "HACKING_PC_desktop_3", 0);
            while (!Function.Call<bool>((Hash)0x0145F696AAAAD2E4, "HACKING_PC_desktop_3"))
            {
                Script.Wait(1);
            }
            Function.Call((Hash)0xDFA2EF8E04127DD5, "HACKING_PC_desktop_4", 0);
            while (!Function.Call<bool>((Hash)0x0145F696AAAAD2E4, "HACKING_PC_desktop_4"))
            {
                Script.Wait(1);
            }
            Function.Call((Hash)0xDFA2EF8E04127DD5, "HACKING_PC_desktop_5", 0);
            while (!Function.Call<bool>((Hash)0x0145F696AAAAD2E4, "HACKING_PC_desktop_5"))
            {
                Script.Wait(1);
            }
            Function.Call((Hash)0xD3BD40951412FEF6, "anim@heists@keypad@");
            while (!Function.Call<bool>((Hash)0xD031A9162D01088C, "anim@heists@keypad@"))
            {
                Script.Wait(1);
            }
            Function.Call((Hash)0xD3BD40951412FEF6, "missheist_jewel@hacking");
            while (!Function.Call<bool>((Hash)0xD031A9162D01088C, "missheist_jewel@hacking"))
            {
                Script.Wait(1);
            }
            Function.Call((Hash)0xD3BD40951412FEF6, "anim@heists@ornate_bank@hack");
            while (!Function.Call<bool>((Hash)0xD031A9162D01088C, "anim@heists@ornate_bank@hack"))
            {
                Script.Wait(1);
            }
            Function.Call((Hash)0xD3BD40951412FEF6, "anim@heists@keypad@");
            while (!Function.Call<bool>((Hash)0xD031A9162D01088C, "anim@heists@keypad@"))
            {
                Script.Wait(1);
            }
            Function.Call((Hash)0xD3BD40951412FEF6, "missheist_jewel@hacking");
            while (!Function.Call<bool>((Hash)0xD031A9162D01088C, "missheist_jewel@hacking"))
            {
                Script.Wait(1);
            }
     

            // Setting 0 starts the state machine on the next tick that HackStuff runs, which also
            // needs indexint to be 0 in OnTick.
            Hacking_Index = 0;

        }



        /// <summary>
        /// Runs when the script is aborted and frees the same resources as the win path in state
        /// 800.
        /// </summary>
        private void Class1_Aborted(object sender, EventArgs e)
        {
            UnloadLoadehacker();
        }


        /// <summary>
        /// Millisecond countdown driven by frame time. Update subtracts the last frame's length
        /// times a factor, and once the count reaches 0 it raises OnTimerExpired and then either
        /// adds the full interval back or stops. The timer starts stopped, so Update does nothing
        /// until Start is called.
        /// </summary>
        public class VariableTimer
        {
            public delegate void TimerExpired (object sender);
	        /// <summary>
	        /// Raised from Update with the timer as sender, before the AutoReset or Stop step.
	        /// </summary>
	        public event TimerExpired OnTimerExpired;

	        /// <summary>
	        /// Interval passed to the constructor; AutoReset and Reset refill the count from it.
	        /// </summary>
	        int TimerMax;
	        /// <summary>
	        /// Held as a decimal so fractional milliseconds from frame times add up; Counter drops
	        /// the fraction, so 59983.33 reads as 59983.
	        /// </summary>
	        decimal TimerCounter;
	        /// <summary>
	        /// False until Start is called, and Update returns at once while it is false.
	        /// </summary>
	        bool IsRunning;

	        /// <summary>
	        /// When true, expiry adds TimerMax and carries the overshoot: a count of -10 with a
	        /// 60000 interval continues from 59990.
	        /// </summary>
	        public bool AutoReset = false;

	        /// <summary>
	        /// The cast truncates toward zero, so -12.7 reads as -12; Update does not clamp at 0,
	        /// so negative values can show after expiry.
	        /// </summary>
	        public int Counter
	        {   get { return (int)TimerCounter;  }
	        }

	        /// <summary>
	        /// The count starts full at the interval, so 60000 gives one minute.
	        /// </summary>
	        public VariableTimer(int interval)
	        {   TimerCounter = interval;
		        TimerMax = interval;
	        }

	        /// <summary>
	        /// No upper bound, so the count can go past the interval.
	        /// </summary>
	        public void AddTime(decimal amount)
	        {   TimerCounter += amount; }

	        /// <summary>
	        /// Clamps at 0 but neither stops the timer nor raises the event; the next Update while
	        /// running does both.
	        /// </summary>
	        public void RemoveTime(decimal amount)
	        {   TimerCounter -= amount; if (TimerCounter < 0) TimerCounter = 0; }

	        /// <summary>
	        /// Expiry is checked only here, so the event fires on the first Update after the count
	        /// reaches 0 or below.
	        /// </summary>
	        public void Update(float timescale)
	        {   if (IsRunning == false)
			        return;

                // LastFrameTime is in seconds, so 0.016 becomes 16 ms.
                float t = Game.LastFrameTime * 1000f;

                // The timescale scales the step: 2 counts down twice as fast, and 0 holds the
                // count.
                TimerCounter -= (decimal)(t * timescale);
		        // With AutoReset off, the count stays at its negative overshoot, and Stop keeps
		        // later Updates from changing it.
		        if (TimerCounter <= 0)
		        {   if (OnTimerExpired != null)
				        OnTimerExpired(this);

			        if (AutoReset)
				        TimerCounter += TimerMax;
			        else
				        Stop();
		        }
	            

	        }

	        public void Stop()
	        {   IsRunning = false;
	        }

	        /// <summary>
	        /// Does not refill the count; call Reset first to start again from the full interval.
	        /// </summary>
	        public void Start()
	        {   IsRunning = true;
	        }

	        /// <summary>
	        /// Restores the full interval without changing IsRunning, so a stopped timer stays
	        /// stopped.
	        /// </summary>
	        public void Reset()
	        {   TimerCounter = TimerMax;
	        }



        }
    }
}
