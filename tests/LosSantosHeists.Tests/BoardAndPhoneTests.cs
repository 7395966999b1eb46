/*
 * Drives the Eclipse Towers apartment, its planning board, the iFruit phone and the SecuroServ
 * hack through the Play host, which runs command strings such as "goto", "press", "select" and
 * "wait" and records its output lines in Seen. All these tests share static mission, board and
 * phone state, so the constructor zeroes it, and Dispose writes back the settings file as it was
 * read when the test instance was built. WalkIn sets the chosen heist and enters the apartment,
 * UseBoard takes the board and returns a mark into Seen, and SawAfter then checks only output
 * after that mark. Saved reloads the file from disk, so it checks what was written rather than the
 * in-memory settings.
 */
using System;
using System.IO;
using System.Linq;
using GTA;
using GTA.Math;
using Xunit;

namespace LosSantosHeists.Tests
{
    /// <summary>
    /// The Eclipse Towers planning board (choosing a heist, starting its preps and finale), the
    /// iFruit phone and its apps, cancelling the heist from Lester's contact, and the SecuroServ hack.
    /// </summary>
    public class BoardAndPhoneTests : IDisposable
    {
        /// <summary>
        /// The settings file is read and written by the scripts under test, so the tests look at
        /// the same path beside the test binaries.
        /// </summary>
        static readonly string IniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scripts", "LosSantosHeists.ini");
        static readonly Vector3 Door = new Vector3(-777.2805f, 312.860f, 84.71805f);
        static readonly Vector3 Signal = new Vector3(-1385.948f, -628.54f, 31.4f);
        /// <summary>
        /// xUnit builds a new instance for each test, so this holds the file as it was just before
        /// that test, and Dispose restores it.
        /// </summary>
        readonly string savedIni = File.ReadAllText(IniPath);

        public BoardAndPhoneTests()
        {
            // Mission progress and triggers are static and survive from one test to the next, so
            // each one starts at zero here.
            FleecaScopeOut.MissionProgress = 0; FleecaScopeOut.TriggerScopeOut = 0; FleecaKuruma.MissionProgress = 0; FleecaKuruma.TriggerFleecaKuruma = 0;
            Prep1Bahama.MissionProgress = 0; Prep1Bahama.TriggerPrep1 = 0; Prep2Bahama.MissionProgress = 0; Prep2Bahama.TriggerPrep2 = 0;
            Prep3Bahama.MissionProgress = 0; Prep3Bahama.TriggerPrep3 = 0; Prep4Bahama.MissionProgress = 0; Prep4Bahama.TriggerPrep4 = 0;
            FleecaFin.MissionProgress = 0; FleecaFin.TriggerFleecaFin = 0; FinBahama.MissionProgress = 0; FinBahama.TriggerBahamaFinLoud = 0;
            TheAgencyHeist.MissionProgress = 0; TheAgencyHeist.TriggerAgencyHeist = 0;
            // Index -1 is the value WalkIn turns into the freemode state 0; the board is nulled so
            // a new entry creates it again.
            EclipseTowers.index = -1; EclipseTowers.CONTROLLING_HEI = false; EclipseTowers.HeiPlanningBoard = null;
            EclipseTowers.IS_PLAN_FLEECA = EclipseTowers.IS_ON_FLEECA_FIN = EclipseTowers.IS_PLAN_BAHAMA = EclipseTowers.IS_ON_BAHAMA_FIN = false;
            OGHeistBoard.Controls = 0;
            // The phone starts closed and allowed, with no contacts, texts or picture dictionaries
            // left from a previous test.
            iFruit.index = 0; iFruit.camindex = -1; iFruit.CALL = 0; iFruit.IS_ALLOW = true;
            iFruit.IS_PHONE_OPEN = iFruit.APP_OPEN = iFruit.MESSAGES_OPEN = iFruit.CONTACTS_OPEN = iFruit.VIEWING_MSG = false;
            iFruit.ON_CALL = iFruit.DRAW_SECUROSERV = iFruit.DRAW_CAM = false;
            iFruit.contacts.Clear(); iFruit.messages.Clear(); iFruit.times.Clear(); iFruit.txd.Clear(); iFruit.num_Msgs = 0;
            // The movie return value is what Pick's "select" makes the phone report as
            // highlighted, so it is cleared both here and in Dispose.
            Runtime.MovieReturnInt = 0;
        }

        public void Dispose() { Runtime.MovieReturnInt = 0; File.WriteAllText(IniPath, savedIni); }

        /// <summary>
        /// Skip(mark) ignores lines seen before the mark, so text from an earlier step of the same
        /// test cannot satisfy the check.
        /// </summary>
        static bool SawAfter(Play play, int mark, string text) => play.Seen.Skip(mark).Any(l => l.Contains(text));
        /// <summary>
        /// A new load on every call reads the file from disk, so only values that were really saved
        /// pass.
        /// </summary>
        static T Saved<T>(string section, string key, T otherwise) => ScriptSettings.Load(IniPath).GetValue(section, key, otherwise);
        /// <summary>Ends the missions started: the host's abort runs each script's own clean-up.</summary>
        static void End(Play play) => play.Host.Stop();

        /// <summary>Enters the owned apartment from its door (state 0 is what entering freemode sets).</summary>
        static Play WalkIn(Play play, int heist)
        {
            // The heist is set only in the in-memory settings; the board reads it when the player
            // enters.
            LosSantosHeists.scriptSettings.SetValue("HEIST", "Current", heist);
            LosSantosHeists.PLAYER_OWNS_ECLIPSE = true;
            // An index already at 0 or above is kept, so a second WalkIn in the same test does not
            // reset it.
            if (EclipseTowers.index == -1) EclipseTowers.index = 0;
            play.Run(Play.Goto(Door));
            // Index 2 is reached once the player is inside; the 20-second limit covers the entry,
            // and play.Shown is the failure message.
            Assert.True(play.Until(() => EclipseTowers.index == 2, 20000), play.Shown);
            return play;
        }

        /// <summary>Walks up to the planning board and takes control of it; returns the line count before.</summary>
        static int UseBoard(Play play)
        {
            var board = EclipseTowers.HeiPlanningBoard.Position;
            int mark = play.Seen.Count;
            // The player stands one metre short of the board on Y, where the Context prompt
            // appears, and presses it.
            play.Run(Play.Goto(new Vector3(board.X, board.Y - 1f, board.Z)), "wait 100", "press Context", "wait 200");
            Assert.True(play.Saw("Press ~INPUT_CONTEXT~ to use the Planning Board") && EclipseTowers.CONTROLLING_HEI, play.Shown);
            return mark;
        }

        static void BahamaPrepsDone(bool first, bool others)
        {
            // Only PREP1 takes the first flag; PREP2 to PREP4 all take the second, so (true,
            // false) leaves just the first prep done.
            foreach (var prep in new[] { "PREP1", "PREP2", "PREP3", "PREP4" })
                LosSantosHeists.scriptSettings.SetValue("BAHAMA", prep, prep == "PREP1" ? first : others);
        }

        /// <summary>The phone movie's highlighted item is the one the player moved to; then the control is pressed.</summary>
        static void Pick(Play play, int item, string control = "PhoneSelect")
        {
            // The 600 ms wait lets the phone finish reacting before the next command or assertion.
            play.Run("select " + item, "wait 100", "press " + control, "wait 600");
        }

        /// <summary>Opens the phone, then Contacts, and accepts on Lester (row 3).</summary>
        static void AcceptOnLester(Play play)
        {
            // PhoneUp opens the phone on its home screen, where item 2 is Contacts.
            play.Run("press PhoneUp", "wait 200");
            Pick(play, 2);
            // Lester is accepted with FrontendAccept, not PhoneSelect, which is what opens the
            // cancel popup when a heist is set.
            Pick(play, 3, "FrontendAccept");
        }

        // --- planning board ---

        [Fact]
        public void HeistListChoiceOfTheAgencyHeistStartsIt()
        {
            // With Current at 69 the board shows the heist list rather than one heist's plan.
            var play = WalkIn(new Play(), 69);
            int mark = UseBoard(play);
            Assert.True(SawAfter(play, mark, "help: Take a Fleeca Bank franchise."));
            // From the first entry, which is the Fleeca job, one press up highlights the Agency
            // Heist.
            play.Run("press FrontendUp", "wait 200");
            Assert.True(play.Saw("help: Vell has a job for you"));
            play.Run("press FrontendAccept");
            // The intro being added to the wall is the sign that the choice was accepted; the
            // other checks follow from that point.
            Assert.True(play.Until(() => SawAfter(play, mark, "ADD_INTRO_TO_WALL"), 10000), play.Shown);
            Assert.Equal(1, TheAgencyHeist.TriggerAgencyHeist);
            Assert.True(SawAfter(play, mark, "\"The Agency Heist\"") && SawAfter(play, mark, "screen: fade out"));
            End(play);
        }

        /// <summary>
        /// Item is the number of presses down before accepting: 0 keeps the scope-out, 1 moves to
        /// the Kuruma setup.
        /// </summary>
        [Theory]
        [InlineData(0, "subtitle: Get in ~d~Lester's car.")]
        [InlineData(1, "subtitle: Steal the ~d~Kuruma.")]
        public void FleecaPlanBoardStartsTheChosenPrep(int item, string objective)
        {
            // With neither Fleeca setup done, the board offers both of them.
            LosSantosHeists.FleecaScopeOut = LosSantosHeists.FleecaKuruma = false;
            var play = WalkIn(new Play(), 0);
            int mark = UseBoard(play);
            // Repeat with a count of 0 sends no presses, so the first row is accepted.
            play.Run(Enumerable.Repeat("press FrontendDown", item).Concat(new[] { "wait 100", "press FrontendAccept" }).ToArray());
            Assert.True(play.Until(() => SawAfter(play, mark, objective), 40000), play.Shown);
            // The scope-out title and a loading line are expected for both rows.
            Assert.True(SawAfter(play, mark, "Fleeca Job - Scope Out") && SawAfter(play, mark, "loading: "));
            // Index 5 is where the apartment stays while a prep started from the board runs.
            Assert.Equal(5, EclipseTowers.index);
            End(play);
        }

        [Fact]
        public void BahamaPrepFromTheBoardKeepsTheApartmentClosedUntilItEnds()
        {
            var play = new Play();
            // Only prep 1 is done, so the board lists preps 2 to 4 as open.
            BahamaPrepsDone(true, false);
            WalkIn(play, 1);
            int mark = UseBoard(play);
            // Two presses down pick the third row, the Bugstars prep that sets TriggerPrep3.
            play.Run("press FrontendDown", "wait 100", "press FrontendDown", "wait 100", "press FrontendAccept");
            Assert.True(play.Until(() => SawAfter(play, mark, "\"Steal the Bugstars Equipment from the janitor\""), 20000), play.Shown);
            // The wait shows that the index stays at 5 while the prep goes on, not just at the
            // start.
            play.Run("wait 3000");
            Assert.Equal(1, Prep3Bahama.TriggerPrep3);
            Assert.Equal(5, EclipseTowers.index);
            // Calling the prep's own clean-up ends it, and within 100 ms the apartment is back at
            // index 0.
            Prep3Bahama.CleanUp();
            play.Run("wait 100");
            Assert.Equal(0, EclipseTowers.index);
            End(play);
        }

        [Theory]
        [InlineData(0, "subtitle: Go to ~y~Lester's Factory.")]
        [InlineData(1, "subtitle: Go to the ~y~Bahama Mamas Nightclub.")]
        public void WithEveryPrepDoneTheBoardStartsTheFinale(int heist, string objective)
        {
            var play = new Play();
            // Both Fleeca setups and all four Bahama preps are done, so whichever heist is chosen
            // offers its finale.
            LosSantosHeists.FleecaScopeOut = LosSantosHeists.FleecaKuruma = true;
            BahamaPrepsDone(true, true);
            WalkIn(play, heist);
            // The heist board appears as soon as the player walks in, before the board is used.
            Assert.True(play.Saw("\"SHOW_HEISTBOARD\""), play.Shown);
            int mark = UseBoard(play);
            Assert.True(SawAfter(play, mark, "\"Start Heist\""));
            play.Run("press FrontendAccept");
            Assert.True(play.Until(() => SawAfter(play, mark, objective), 40000), play.Shown);
            // Heist 0 is the Fleeca job and 1 is the Bahama Mamas, so each case checks its own
            // finale trigger.
            Assert.Equal(1, heist == 0 ? FleecaFin.TriggerFleecaFin : FinBahama.TriggerBahamaFinLoud);
            End(play);
        }

        [Fact]
        public void ApartmentIsBoughtAtTheDoorOnlyWithEnoughMoneyAndIsSaved()
        {
            var play = new Play();
            // Ownership is cleared both in memory and in the settings, so the door offers the
            // purchase.
            LosSantosHeists.PLAYER_OWNS_ECLIPSE = false;
            LosSantosHeists.scriptSettings.SetValue("HEIST", "ECLIPSE_OWN", false);
            EclipseTowers.index = 0;
            // At 100,000 the purchase is refused and the apartment stays at index 0.
            play.Run("money 100000", Play.Goto(Door), "wait 100", "press Context", "wait 200");
            Assert.True(play.Saw("do not have enough funds to purchase this apartment"));
            Assert.Equal(0, EclipseTowers.index);

            // At 600,000 the price of 500,000 is paid, leaving 100,000, and the save shows a
            // loading line.
            play.Run("money 600000", "wait 100", "press Context", "wait 3500");
            Assert.True(play.Saw("purchase the apartment for ~g~GTA$500,000") && play.Saw("loading: Saving progress"));
            Assert.Equal(100000, Game.Player.Money);
            // The reloaded file shows that ownership was written to disk, not only set in memory.
            Assert.True(Saved("HEIST", "ECLIPSE_OWN", false));
            Assert.True(play.Until(() => EclipseTowers.index == 2, 20000), play.Shown);
        }

        [Fact]
        public void AfterCancellingTheFleecaJobTheHeistListSavesTheNextChoice()
        {
            LosSantosHeists.FleecaScopeOut = LosSantosHeists.FleecaKuruma = false;
            var play = WalkIn(new Play(), 0);
            UseBoard(play);
            // The phone is blocked while the board is in control.
            Assert.False(iFruit.IS_ALLOW);
            // FrontendDelete leaves the board and allows the phone again.
            play.Run("press FrontendDelete", "wait 100");
            Assert.True(iFruit.IS_ALLOW && !EclipseTowers.CONTROLLING_HEI);
            // Context at this spot inside takes the player out of the apartment, which puts the
            // index back to 0.
            play.Run("goto -774.2420 342.0135 195.7070", "wait 100", "press Context", "wait 2000");
            Assert.Equal(0, EclipseTowers.index);

            iFruit.CREATE_TEXT("Rook", "See you at the apartment", "char_rook");
            // With the Fleeca job current, accepting on Lester opens the cancel popup, and the
            // next accept confirms it.
            AcceptOnLester(play);
            play.Run("press FrontendAccept", "wait 200");
            // After a cancel, Current is saved as 69, the value that makes the board show the
            // heist list.
            Assert.Equal(69, Saved("HEIST", "CURRENT", -1));

            WalkIn(play, 69);
            int mark = UseBoard(play);
            // From the list, one press down chooses the Bahama Mamas, which saves Current as 1 and
            // shows its first prep.
            play.Run("press FrontendDown", "wait 100", "press FrontendAccept", "wait 3000");
            Assert.Equal(1, Saved("HEIST", "CURRENT", -1));
            Assert.True(SawAfter(play, mark, "\"Prep 1 - Getaway Vehicle\"") && EclipseTowers.IS_PLAN_BAHAMA);
        }

        // --- phone ---

        [Fact]
        public void PhoneOpensOnPhoneUpWithItsAppsOnceAllowed()
        {
            var play = new Play();
            // With IS_ALLOW false, PhoneUp leaves the phone closed.
            iFruit.IS_ALLOW = false;
            play.Run("press PhoneUp", "wait 200");
            Assert.False(iFruit.IS_PHONE_OPEN);
            iFruit.IS_ALLOW = true;
            play.Run("press PhoneUp", "wait 200");
            Assert.True(iFruit.IS_PHONE_OPEN);
            // Each app name must appear in the output; the name is the failure message.
            foreach (var app in new[] { "\"Email\"", "\"Texts\"", "\"Contacts\"", "\"Snapmatic\"", "\"Lester\"" })
                Assert.True(play.Saw(app), app);
        }

        [Fact]
        public void EmailOpensAndCancelGoesHomeOnlyAfterHalfASecondThenClosesThePhone()
        {
            var play = new Play();
            // Email is the home screen's first item; the cancel pressed 100 ms after opening it is
            // ignored.
            play.Run("press PhoneUp", "wait 200", "press PhoneSelect", "wait 100", "press PhoneCancel", "wait 100");
            Assert.True(iFruit.APP_OPEN && iFruit.IS_PHONE_OPEN);
            // Half a second after opening, cancel returns to the home screen while the phone stays
            // open.
            play.Run("wait 400", "press PhoneCancel", "wait 100");
            Assert.True(!iFruit.APP_OPEN && iFruit.IS_PHONE_OPEN);
            // Cancel on the home screen closes the phone.
            play.Run("press PhoneCancel", "wait 100");
            Assert.False(iFruit.IS_PHONE_OPEN);
        }

        [Fact]
        public void TextArrivesWithANotificationAndOpensFromTexts()
        {
            var play = new Play();
            // Receiving a text posts a feed notification straight away, with no phone open.
            iFruit.CREATE_TEXT("Rook", "Alright dude the safe code is 1 2 3", "char_rook");
            Assert.True(play.Saw("BEGIN_TEXT_COMMAND_THEFEED_POST") && play.Saw("\"Alright dude the safe code is 1 2 3\""));
            play.Run("press PhoneUp", "wait 200");
            // Item 1 is Texts; its row 0 is the newest text, shown in the message view.
            Pick(play, 1);
            int mark = play.Seen.Count;
            Pick(play, 0, "FrontendAccept");
            Assert.True(iFruit.VIEWING_MSG && SawAfter(play, mark, ">Alright dude the safe code is 1 2 3</textarea>"));
            // FrontendCancel leaves the message view.
            play.Run("press FrontendCancel", "wait 600");
            Assert.False(iFruit.VIEWING_MSG);
        }

        [Fact]
        public void SnapmaticOpensTheCameraTakesAPhotoAndExits()
        {
            var play = new Play();
            play.Run("press PhoneUp", "wait 200");
            // Item 6 is Snapmatic; opening it shows the camera and its shutter.
            Pick(play, 6);
            Assert.True(iFruit.DRAW_CAM && play.Saw("\"OPEN_SHUTTER\"") && play.Saw("\"Take Photo\""));
            // 1100 ms after the photo the shutter closes and opens again.
            play.Run("press FrontendAccept", "wait 1100");
            Assert.True(play.Saw("\"CLOSE_THEN_OPEN_SHUTTER\""));
            play.Run("press FrontendRright", "wait 100");
            // Leaving the camera also closes the phone, and the camera index goes back to -1.
            Assert.False(iFruit.DRAW_CAM || iFruit.IS_PHONE_OPEN);
            Assert.Equal(-1, iFruit.camindex);
        }

        // --- cancelling the heist ---

        [Fact]
        public void CancellingTheHeistFromLestersContactResetsItsProgress()
        {
            var play = new Play();
            // Current 1 and PREP1 true give the cancel something to undo.
            LosSantosHeists.scriptSettings.SetValue("HEIST", "Current", 1);
            LosSantosHeists.scriptSettings.SetValue("BAHAMA", "PREP1", true);
            iFruit.CREATE_TEXT("Yangy Young", "Get the plane", "char_yangy");
            AcceptOnLester(play);
            Assert.True(iFruit.CONTACTS_OPEN && play.Saw("will cancel the following Heist: The Bahama Mamas Heist"));
            // Accepting the popup closes Contacts (index 0), saves Current as 69 and clears the
            // prep on disk.
            play.Run("press FrontendAccept", "wait 200");
            Assert.Equal(0, iFruit.index);
            Assert.Equal(69, Saved("HEIST", "CURRENT", -1));
            Assert.False(Saved("BAHAMA", "PREP1", true));
        }

        [Fact]
        public void CancelPopupNeedsAHeistAndItsExitKeepsTheHeistEvenAfterReadingTexts()
        {
            var play = new Play();
            // A text is read first, to check that the message view does not break the Contacts
            // screen used after it.
            iFruit.CREATE_TEXT("Rook", "Hey", "char_rook");
            play.Run("press PhoneUp", "wait 200");
            Pick(play, 1);
            Pick(play, 0, "FrontendAccept");
            // FrontendCancel closes the text and PhoneCancel goes back home, with the phone still
            // open.
            play.Run("press FrontendCancel", "wait 600", "press PhoneCancel", "wait 100");
            LosSantosHeists.scriptSettings.SetValue("HEIST", "Current", 69);
            Pick(play, 2);
            Pick(play, 3, "FrontendAccept");
            // With Current 69 there is no heist to cancel, so accepting on Lester opens no popup
            // and the index stays 0.
            Assert.Equal(0, iFruit.index);

            // Now the Fleeca job is current, so the same accept opens the popup, naming that
            // heist.
            LosSantosHeists.scriptSettings.SetValue("HEIST", "Current", 0);
            Pick(play, 3, "FrontendAccept");
            Assert.True(play.Saw("will cancel the following Heist: The Fleeca Job"), play.Shown);
            // FrontendCancel leaves the popup without cancelling: Current stays 0 in memory.
            play.Run("press FrontendCancel", "wait 200");
            Assert.Equal(0, iFruit.index);
            Assert.Equal(0, LosSantosHeists.scriptSettings.GetValue("HEIST", "Current", -1));
            // No error line may appear anywhere in this test.
            Assert.False(play.Saw("error:"), play.Shown);
        }

        // --- SecuroServ hack ---

        [Fact]
        public void SecuroServHackFillsInRangeCompletesAndClosesThePhone()
        {
            var play = new Play();
            // The player stands at the signal point, so the hack is in range from the start.
            play.Run(Play.Goto(Signal), "wait 100");
            // Opening the hack opens the phone, which first shows the no-signal screen.
            iFruit.OPEN_SECUROSERV(Signal, 7f);
            Assert.True(iFruit.DRAW_SECUROSERV && iFruit.IS_PHONE_OPEN && play.Saw("\"initNoSignal\""));
            play.Run("wait 1000");
            Assert.True(iFruit.Progress > 0f && play.Saw("\"initHacking\""));
            // Check becomes 1 when the hack completes; the limit allows up to 90 seconds.
            Assert.True(play.Until(() => iFruit.Check == 1, 90000));
            Assert.True(iFruit.Progress > 100f && play.Saw("\"initComplete\""));
            // After completion the app stays up through 4.8 s of waiting and is closed 400 ms
            // later, and the phone closes with it.
            play.Run("wait 4800");
            Assert.True(iFruit.DRAW_SECUROSERV);
            play.Run("wait 400");
            Assert.False(iFruit.DRAW_SECUROSERV || iFruit.IS_PHONE_OPEN);
        }

        [Fact]
        public void SecuroServHackWaitsOutOfRangeKeepsProgressAndCancels()
        {
            var play = new Play();
            // Starting 20 m off on X keeps the player out of range of the 7f given to
            // OPEN_SECUROSERV.
            play.Run(Play.Goto(Signal + new Vector3(20f, 0f, 0f)), "wait 100");
            iFruit.OPEN_SECUROSERV(Signal, 7f);
            play.Run("wait 1000");
            // Out of range, no progress is made.
            Assert.Equal(0f, iFruit.Progress);
            play.Run(Play.Goto(Signal), "wait 1000");
            float progress = iFruit.Progress;
            int mark = play.Seen.Count;
            play.Run(Play.Goto(Signal + new Vector3(20f, 0f, 0f)), "wait 1000");
            // Progress made in range is kept unchanged out of range, and the no-signal screen
            // returns.
            Assert.True(progress > 0f && iFruit.Progress == progress && SawAfter(play, mark, "\"initNoSignal\""));
            // PhoneCancel cancels the hack and closes the phone.
            play.Run("press PhoneCancel", "wait 100");
            Assert.False(iFruit.DRAW_SECUROSERV || iFruit.IS_PHONE_OPEN);
        }
    }
}
