/*
 * Drives the HEIST_MP scaleform movie that renders the heist planning board. It requests and
 * releases the movie handle kept in TalmeraScaleforms.HEIST_MP, draws the movie in 3D, and fills
 * it through named movie method calls. The setup methods read prep flags from LosSantosHeists,
 * choose between the prep planning board and the finale board, and set paired EclipseTowers flags
 * to record which board is shown. The two UpdateController methods repaint the slots and highlight
 * the one whose index equals the shared static Controls. The movie must be requested and loaded
 * before any board method is called, and it is released when this script is aborted.
 */
using LanviTec.Heists;
using LanviTec.Scaleforms;
using GTA;
using GTA.Native;
using System;
using NAudio.Wave;
using System.Windows.Forms;

namespace LosSantosHeists
{
    /// <summary>
    /// Derives from Script so that its constructor runs and hooks the Aborted event; all board work
    /// lives in static members, so callers need no instance.
    /// </summary>
    class OGHeistBoard : Script
    {
        /// <summary>
        /// Index of the highlighted planning slot, shared by both UpdateController methods, which
        /// wrap it into 0..3 (Bahama) or 0..1 (Fleeca).
        /// </summary>
        public static int Controls = 0;
        public static bool Active = true;
        public OGHeistBoard()
        {

            // Hooks the abort event so the scaleform handle is released when the script stops.
            this.Aborted += BahamaHeistBoard_Aborted;
        }

        private void BahamaHeistBoard_Aborted(object sender, EventArgs e)
        {
            Dispose_HEIST_MP();
        }

        public static void Request_HEIST_MP()
        {
            // REQUEST_SCALEFORM_MOVIE returns a handle at once, but the movie loads
            // asynchronously, so HAS_SCALEFORM_MOVIE_LOADED should be true before board methods
            // are sent.
            TalmeraScaleforms.HEIST_MP = Function.Call<int>(Hash.REQUEST_SCALEFORM_MOVIE, "HEIST_MP");
        }

        public static unsafe void Dispose_HEIST_MP()
        {
            // Only a loaded movie is released; otherwise the stored handle is left as it is.
            if (GRAPHICS.HAS_SCALEFORM_MOVIE_LOADED(TalmeraScaleforms.HEIST_MP))
            {
                int handle = TalmeraScaleforms.HEIST_MP;
                // The native takes a pointer to the handle, so the handle is copied to a local and
                // that local's address is passed, which needs the unsafe context.
                Function.Call(Hash.SET_SCALEFORM_MOVIE_AS_NO_LONGER_NEEDED, (void*)&handle);

                // The stored handle is reset to 0 after release.
                TalmeraScaleforms.HEIST_MP = 0;
            }
        }
        public static void DrawHeistBoard(float posX, float posY, float posZ)
        {
            // Draws at the given world position with a fixed rotation of 180, 0, -90 degrees and a
            // fixed 4 x 2 x 1 scale; draw natives last one frame, so this must be called every
            // frame while the board is visible.
            Function.Call(Hash.DRAW_SCALEFORM_MOVIE_3D, TalmeraScaleforms.HEIST_MP, posX, posY, posZ, 180f, 0.0f, -90f, 10f, 10f, 10f, 4f, 2f, 1f, 2);
        }

        /// <summary>
        /// Repaints all four Bahama prep slots and passes true as prepselected only for the slot
        /// whose index equals Controls; completion comes from the BahamaPrepNDone flags. For
        /// example, Controls = 2 highlights Prep 3 - Bugstars. The wrap runs after the slot checks,
        /// so a value of 4 or -1 updates no slot on this call and is corrected for the next one.
        /// </summary>
        public static void BahamaUpdateController()
        {
            if (Controls == 0)
            {
                UpdateSlot(0, "mpheist_bahama_aircraft", "Prep 1 - Getaway Vehicle", LosSantosHeists.BahamaPrep1Done, true);
                UpdateSlot(1, "mpheist_bahama_postop", "Prep 2 - Plasma Cutter", LosSantosHeists.BahamaPrep2Done, false);
                UpdateSlot(2, "mpheist_bahama_bugstars", "Prep 3 - Bugstars", LosSantosHeists.BahamaPrep3Done, false);
                UpdateSlot(3, "mpheist_bahama_weapons", "Prep 4 - Weapons", LosSantosHeists.BahamaPrep4Done, false);
            }

            if (Controls == 1)
            {
                UpdateSlot(0, "mpheist_bahama_aircraft", "Prep 1 - Getaway Vehicle", LosSantosHeists.BahamaPrep1Done, false);
                UpdateSlot(1, "mpheist_bahama_postop", "Prep 2 - Plasma Cutter", LosSantosHeists.BahamaPrep2Done, true);
                UpdateSlot(2, "mpheist_bahama_bugstars", "Prep 3 - Bugstars", LosSantosHeists.BahamaPrep3Done, false);
                UpdateSlot(3, "mpheist_bahama_weapons", "Prep 4 - Weapons", LosSantosHeists.BahamaPrep4Done, false);
            }

            if (Controls == 2)
            {
                UpdateSlot(0, "mpheist_bahama_aircraft", "Prep 1 - Getaway Vehicle", LosSantosHeists.BahamaPrep1Done, false);
                UpdateSlot(1, "mpheist_bahama_postop", "Prep 2 - Plasma Cutter", LosSantosHeists.BahamaPrep2Done, false);
                UpdateSlot(2, "mpheist_bahama_bugstars", "Prep 3 - Bugstars", LosSantosHeists.BahamaPrep3Done, true);
                UpdateSlot(3, "mpheist_bahama_weapons", "Prep 4 - Weapons", LosSantosHeists.BahamaPrep4Done, false);
            }

            if (Controls == 3)
            {
                UpdateSlot(0, "mpheist_bahama_aircraft", "Prep 1 - Getaway Vehicle", LosSantosHeists.BahamaPrep1Done, false);
                UpdateSlot(1, "mpheist_bahama_postop", "Prep 2 - Plasma Cutter", LosSantosHeists.BahamaPrep2Done, false);
                UpdateSlot(2, "mpheist_bahama_bugstars", "Prep 3 - Bugstars", LosSantosHeists.BahamaPrep3Done, false);
                UpdateSlot(3, "mpheist_bahama_weapons", "Prep 4 - Weapons", LosSantosHeists.BahamaPrep4Done, true);
            }
            // Wraps forward past the last slot: 4 becomes 0.
            if (OGHeistBoard.Controls > 3)
            {
                OGHeistBoard.Controls = 0;
            }
            // Wraps backward past the first slot: -1 becomes 3.
            if (OGHeistBoard.Controls < 0)
            {
                OGHeistBoard.Controls = 3;
            }
        }

        /// <summary>
        /// The two-slot Fleeca version of the Bahama controller: Scope Out is slot 0 and Kuruma is
        /// slot 1, and the slot equal to Controls is selected.
        /// </summary>
        public static void FleecaPlanUpdateController()
        {

            if (Controls == 0)
            {
                UpdateSlot(0, "mpheist_scopeout", "Fleeca Job - Scope Out", LosSantosHeists.FleecaScopeOut, true);
                UpdateSlot(1, "mpheist_kuruma", "Fleeca Job - Kuruma", LosSantosHeists.FleecaKuruma, false);
            }

            if (Controls == 1)
            {
                UpdateSlot(0, "mpheist_scopeout", "Fleeca Job - Scope Out", LosSantosHeists.FleecaScopeOut, false);
                UpdateSlot(1, "mpheist_kuruma", "Fleeca Job - Kuruma", LosSantosHeists.FleecaKuruma, true);
            }


            // Two-slot wrap: 2 becomes 0 and -1 becomes 1.
            if (OGHeistBoard.Controls > 1)
            {
                OGHeistBoard.Controls = 0;
            }
            if (OGHeistBoard.Controls < 0)
            {
                OGHeistBoard.Controls = 1;
            }
        }

        /// <summary>
        /// This and the following wrappers pass their arguments, in order, to the same-named method
        /// of the HEIST_MP movie.
        /// </summary>
        public static void SET_STRAND_BOARD_TITLE(string title)
        {
            TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SET_STRAND_BOARD_TITLE", title);
        }

        /// <summary>
        /// All eight values are sent by position, so their order must match the movie method; _cost
        /// defaults to an empty string when omitted.
        /// </summary>
        public static void ADD_STRAND_SLOT(int _itemSlot, string _txd, string _title, string _description, string _txn1, bool _completed, bool _available, string _cost = "")
        {
            TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "ADD_STRAND_SLOT", _itemSlot, _txd, _title, _description, _txn1, _completed, _available, _cost);
        }

        public static void UPDATE_STRAND_SLOT(int _itemSlot, string _txd, string _title, string _description, string _txn1, bool _completed, bool _available, string _cost = "")
        {
            TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "UPDATE_STRAND_SLOT", _itemSlot, _txd, _title, _description, _txn1, _completed, _available, _cost);
        }

        public static void CLEANUP()
        {
            TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "CLEANUP");
        }

        public static void INITIALISE_STRANDBOARD()
        {
            TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "INITIALISE_STRANDBOARD");
        }

        public static void SHOW_STRANDBOARD()
        {
            TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SHOW_STRANDBOARD");
        }

        /// <summary>
        /// Builds the Fleeca planning board with fixed states, Scope Out done and Kuruma not done,
        /// whatever the saved progress is. It follows the same sequence as FleecaSetup: CLEANUP,
        /// heist name, AddSlot, INITIALISE_PLANNINGBOARD, UpdateSlot, SHOW_PLANNINGBOARD, then
        /// UPDATE_HEIST_NAME.
        /// </summary>
        public static void FleecaScopeOutCut_Setup()
        {
            Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, "mpheist_kuruma");
            Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, "mpheist_kuruma");

            TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "CLEANUP");
            TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SET_HEIST_NAME", "The Fleeca Job", "Info", "Crew", "The Fleeca Job");

            AddSlot(0, "mpheist_scopeout", "Fleeca Job - Scope Out", true);
            AddSlot(1, "mpheist_kuruma", "Fleeca Job Kuruma", false);

            TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "INITIALISE_PLANNINGBOARD");

            UpdateSlot(0, "mpheist_scopeout", "Fleeca Job - Scope Out", true, false);
            UpdateSlot(1, "mpheist_kuruma", "Fleeca Job - Kuruma", false, false);

            TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SHOW_PLANNINGBOARD");
            TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "UPDATE_HEIST_NAME", "The Fleeca Job", "Info", "Crew", "The Fleeca Job");
        }
        public static void func_6766(string sParam0)
        {
            // Passes the string to a native that is called by its raw hash.
            Function.Call((Hash)0xE83A3E3557B4A880, sParam0);
        }

        /// <summary>
        /// Chooses the board from Fleeca progress: if either prep is unfinished it builds the
        /// two-slot planning board, otherwise it builds the finale board with crew, pie chart and
        /// launch button. The else-if condition is the exact complement of the if, so one branch
        /// always runs, and afterwards exactly one of IS_PLAN_FLEECA and IS_ON_FLEECA_FIN is true.
        /// </summary>
        public static void FleecaSetup()
        {
            if (!LosSantosHeists.FleecaScopeOut || !LosSantosHeists.FleecaKuruma)
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, "mpheist_kuruma");
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, "mpheist_kuruma");

                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "CLEANUP");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SET_HEIST_NAME", "The Fleeca Job", "Info", "Crew", "The Fleeca Job");

                // Here the real completion flags are passed, so finished preps are shown as done.
                AddSlot(0, "mpheist_scopeout", "Fleeca Job - Scope Out", LosSantosHeists.FleecaScopeOut);
                AddSlot(1, "mpheist_kuruma", "Fleeca Job Kuruma", LosSantosHeists.FleecaKuruma);

                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "INITIALISE_PLANNINGBOARD");

                UpdateSlot(0, "mpheist_scopeout", "Fleeca Job - Scope Out", LosSantosHeists.FleecaScopeOut, false);
                UpdateSlot(1, "mpheist_kuruma", "Fleeca Job - Kuruma", LosSantosHeists.FleecaKuruma, false);

                // Pauses this script for 1000 ms before the slot descriptions are sent, and again
                // before the board is shown, so this branch takes about two seconds.
                Script.Wait(1000);

                // Sends the slot index and its description text; the four empty strings fill the
                // remaining positional arguments.
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "UPDATE_PLANNING_SLOT_LEFT", 0, "Observe security at the Fleeca Bank on the Western Highway. Then collect Paige and some equipment from the factory, and come back to the apartment to plan the score.", "", "", "", "");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "UPDATE_PLANNING_SLOT_LEFT", 1, "Source the getaway car for the Fleeca Job. It's currently being looked after by a Little Seoul stick up crew in a Del Perro parking lot.", "", "", "", "");
                Script.Wait(1000);

                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SHOW_PLANNINGBOARD");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "UPDATE_HEIST_NAME", "The Fleeca Job", "Info", "Crew", "The Fleeca Job");

                EclipseTowers.IS_ON_FLEECA_FIN = false;
                EclipseTowers.IS_PLAN_FLEECA = true;
            }
            else if (LosSantosHeists.FleecaScopeOut && LosSantosHeists.FleecaKuruma)
            {
                // Finale branch: labels and crew are set first, ADD_LAUNCH_BUTTON comes before
                // INITIALISE_HEISTBOARD, and the button is made visible and enabled after
                // initialisation.
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "CLEANUP");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SET_LABELS", "The Fleeca Job", "Continue", "THE TAKE", "THE PLAN", "Reward", "", "ROLE", "CUT", "STATUS", "", "");

                // The crew list holds only the player at index 0, with name from Game.Player.Name
                // and level from LosSantosHeists.PlayerLevel; the status starts as Not Ready.
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "ADD_CREW_MEMBER", 0, GTA.Game.Player.Name, LosSantosHeists.PlayerLevel, "", "Driver/Driller", 1, "Not Ready", 550000, 550000, 0, "", "", 1);
                // The pie chart gets 550000 and 100f here, and UPDATE_PIECHART sends the same
                // values again after the board is initialised.
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "ADD_PIECHART", 550000, 100f, "0", "0", "0", "REWARD");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SET_HEIST_NAME", "The Fleeca Job", "HEIST", "HEIST", "HEIST");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "ADD_LAUNCH_BUTTON");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "INITIALISE_HEISTBOARD");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "LAUNCH_BUTTON_VISIBLE", true);
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "LAUNCH_BUTTON_ENABLED", true);
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SET_LEADER_COST", "Leader Setup Cost:", 0);
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "UPDATE_PIECHART", 550000, 100f, "0", "0", "0", "REWARD");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SHOW_HEISTBOARD");

                EclipseTowers.IS_PLAN_FLEECA = false;
                EclipseTowers.IS_ON_FLEECA_FIN = true;
            }
        }

        /// <summary>
        /// Reloads the four Bahama prep flags from script settings, each defaulting to false when
        /// the key is missing. The finale board is shown only when all four flags are true, and the
        /// four-slot planning board otherwise. For example, PREP1 to PREP3 true and PREP4 false
        /// gives the planning board with three slots marked done.
        /// </summary>
        public static void BahamaSetup()
        {
            LosSantosHeists.BahamaPrep1Done = LosSantosHeists.scriptSettings.GetValue("BAHAMA", "PREP1", false);
            LosSantosHeists.BahamaPrep2Done = LosSantosHeists.scriptSettings.GetValue("BAHAMA", "PREP2", false);
            LosSantosHeists.BahamaPrep3Done = LosSantosHeists.scriptSettings.GetValue("BAHAMA", "PREP3", false);
            LosSantosHeists.BahamaPrep4Done = LosSantosHeists.scriptSettings.GetValue("BAHAMA", "PREP4", false);

            // CLEANUP runs before the branch, so both boards are built on a cleared movie.
            TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "CLEANUP");
            if (LosSantosHeists.BahamaPrep1Done && LosSantosHeists.BahamaPrep2Done && LosSantosHeists.BahamaPrep3Done && LosSantosHeists.BahamaPrep4Done)
            {
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SET_LABELS", "The Bahama Mamas Heist", "Continue", "THE TAKE", "THE PLAN", "Reward", "", "ROLE", "CUT", "STATUS", "", "");
                // Same crew layout as the Fleeca finale, but with the role Heist Leader and 100
                // where Fleeca sends 550000 a second time; the pie chart below uses 6500000.
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "ADD_CREW_MEMBER", 0, GTA.Game.Player.Name, LosSantosHeists.PlayerLevel, "", "Heist Leader", 1, "Not Ready", 550000, 100, 0, "", "", 1);
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "ADD_PIECHART", 6500000, 100f, "0", "0", "0", "POTENTIAL TAKE");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SET_HEIST_NAME", "The Bahama Mamas Heist", "HEIST", "HEIST", "HEIST");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "ADD_LAUNCH_BUTTON");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "INITIALISE_HEISTBOARD");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "LAUNCH_BUTTON_VISIBLE", true);
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "LAUNCH_BUTTON_ENABLED", true);
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SET_LEADER_COST", "Leader Setup Cost:", 0);
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "UPDATE_PIECHART", 6500000, 100f, "0", "0", "0", "POTENTIAL TAKE");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SHOW_HEISTBOARD");

                // Switches the EclipseTowers flags from planning to finale; the else branch sets
                // the reverse pair.
                EclipseTowers.IS_PLAN_BAHAMA = false;
                EclipseTowers.IS_ON_BAHAMA_FIN = true;
            }
            else
            {
                // The planning board sends no UPDATE_PLANNING_SLOT_LEFT descriptions here, unlike
                // the Fleeca planning board.
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SET_HEIST_NAME", "The Bahama Mamas Heist", "Info", "Crew", "The Bahama Mamas Heist");
                AddSlot(0, "mpheist_bahama_aircraft", "Prep 1 - Getaway Vehicle", LosSantosHeists.BahamaPrep1Done);
                AddSlot(1, "mpheist_bahama_postop", "Prep 2 - Plasma Cutter", LosSantosHeists.BahamaPrep2Done);
                AddSlot(2, "mpheist_bahama_bugstars", "Prep 3 - Bugstars", LosSantosHeists.BahamaPrep3Done);
                AddSlot(3, "mpheist_bahama_weapons", "Prep 4 - Weapons", LosSantosHeists.BahamaPrep4Done);
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "INITIALISE_PLANNINGBOARD");
                UpdateSlot(0, "mpheist_bahama_aircraft", "Prep 1 - Getaway Vehicle", LosSantosHeists.BahamaPrep1Done, false);
                UpdateSlot(1, "mpheist_bahama_postop", "Prep 2 - Plasma Cutter", LosSantosHeists.BahamaPrep2Done, false);
                UpdateSlot(2, "mpheist_bahama_bugstars", "Prep 3 - Bugstars", LosSantosHeists.BahamaPrep3Done, false);
                UpdateSlot(3, "mpheist_bahama_weapons", "Prep 4 - Weapons", LosSantosHeists.BahamaPrep4Done, false);
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "SHOW_PLANNINGBOARD");
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "UPDATE_HEIST_NAME", "The Bahama Mamas Heist", "Info", "Crew", "The Bahama Mamas Heist");

                EclipseTowers.IS_ON_BAHAMA_FIN = false;
                EclipseTowers.IS_PLAN_BAHAMA = true;
            }
        }

        /// <summary>
        /// Builds a strand board that lists three heists in slots 0 to 2, each marked not completed
        /// and available. The slots are added, the board is initialised, and then the slots are
        /// sent again with UPDATE_STRAND_SLOT, where only the Fleeca slot gets a description. The
        /// board is shown last.
        /// </summary>
        public static void _START_SELECT_HEI()
        {
            CLEANUP();
            SET_STRAND_BOARD_TITLE("HEISTS");

            ADD_STRAND_SLOT(0, "", "The Fleeca Job", "", "mpheist_scopeout", false, true, "");
            ADD_STRAND_SLOT(1, "", "The Bahama Mamas Heist", "", "mpheist_bahama_aircraft", false, true, "");
            ADD_STRAND_SLOT(2, "", "The Agency Heist", "", "mpheist_agency", false, true, "");

            INITIALISE_STRANDBOARD();

            UPDATE_STRAND_SLOT(0, "", "The Fleeca Job", "Take down the Fleeca franchise.", "mpheist_scopeout", false, true, "");
            UPDATE_STRAND_SLOT(1, "", "The Bahama Mamas Heist", "", "mpheist_bahama_aircraft", false, true, "");
            UPDATE_STRAND_SLOT(2, "", "The Agency Heist", "", "mpheist_agency", false, true, "");

            SHOW_STRANDBOARD();
        }

        /// <summary>
        /// Requests the texture dictionary, then adds a planning slot that uses txd both as
        /// dictionary and texture name. prepdone is sent as 1 when done and -1 when not, in the
        /// same position; every other value is fixed, and the selected argument is false in both
        /// calls.
        /// </summary>
        public static void AddSlot(int slot, string txd, string prepname, bool prepdone)
        {
            LosSantosHeists.RequestTexture(txd);
            LosSantosHeists.RequestTexture(txd);

            if (prepdone)
            {
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "ADD_PLANNING_SLOT",
                slot, txd, prepname, txd, "", "", "", "", "", 1, true, false, false);
            }
            else
            {
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "ADD_PLANNING_SLOT",
                slot, txd, prepname, txd, "", "", "", "", "", -1, true, false, false);
            }
        }

        /// <summary>
        /// Same argument layout as AddSlot, but it calls UPDATE_PLANNING_SLOT and passes
        /// prepselected through, which the controllers use to mark the slot at Controls. For
        /// example, UpdateSlot(1, ..., false, true) sends -1 with selected set to true.
        /// </summary>
        public static void UpdateSlot(int slot, string txd, string prepname, bool prepdone, bool prepselected = false)
        {
            LosSantosHeists.RequestTexture(txd);
            LosSantosHeists.RequestTexture(txd);

            if (prepdone)
            {
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "UPDATE_PLANNING_SLOT",
                slot, txd, prepname, txd, "", "", "", "", "", 1, true, prepselected, false);

            }
            else
            {
                TalmeraScaleforms.CallFunction(TalmeraScaleforms.HEIST_MP, "UPDATE_PLANNING_SLOT",
                slot, txd, prepname, txd, "", "", "", "", "", -1, true, prepselected, false);
            }
        }
    }
}
