/*
 * Drives the LosSantosHeists scripts through a Play host and checks what they show and save:
 * entering freemode at Lester's spot, the rank bar and RP climb, the heist menu, buying the
 * Eclipse Towers apartment, the apartment boombox and the cinematic bars. Each test begins with
 * Fresh, which resets the statics the scripts share across tests in one process, parks the player
 * at the origin and clears the Seen log. Tests that need settings wrap themselves in WithIni.
 * WithIni rewrites KEY=VALUE lines in the settings file before the test creates its host, and
 * restores the original text afterwards. Assertions read the host's log of help, text, loading and
 * scaleform lines, the statics, and the settings file itself.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Cline;
using GTA;
using GTA.Math;
using LanviTec.Heists;
using Xunit;
using LSH = global::LosSantosHeists.LosSantosHeists;
using Apartments = global::LosSantosHeists.Apartments;
using EclipseTowers = global::LosSantosHeists.EclipseTowers;
using Gen9UIRemake = global::LosSantosHeists.Gen9UIRemake;

namespace LosSantosHeists.Tests
{
    /// <summary>Freemode entry, rank bar and profile, heist menu, apartment, boombox, cinematic bars.</summary>
    public class FreemodeTests
    {
        /// <summary>
        /// Both WithIni and Ini read this file, so any test that changes it has to leave the
        /// original text behind.
        /// </summary>
        static readonly string IniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scripts", "LosSantosHeists.ini");
        /// <summary>
        /// These are fixed positions the tests move the player to: Lester's trigger, the Eclipse
        /// Towers door, the street point where the heist menu's accept leaves the player, and the
        /// apartment boombox.
        /// </summary>
        static readonly Vector3 Lester = new Vector3(428.073f, -975.268f, 30.5f);
        static readonly Vector3 EclipseDoor = new Vector3(-777.2805f, 312.860f, 84.71805f);
        static readonly Vector3 AptStreet = new Vector3(-775.617f, 306.4301f, 85.70641f);
        static readonly Vector3 BoomBox = new Vector3(-765.853f, 336.203f, 196.045f);

        /// <summary>Runs the test with KEY=VALUE lines set in the settings file (read when the scripts start), then puts the file back.</summary>
        static void WithIni(Action test, params string[] set)
        {
            // The untouched text is kept so the finally block can write it back even when the test
            // throws.
            string original = File.ReadAllText(IniPath), text = original;
            // Each pair replaces the whole line that starts with its key, matched line by line
            // through (?m). The text before the first '=' goes into the pattern as is, so "RANK=7"
            // turns a line "RANK=1" into "RANK=7". A key with no line in the file changes nothing.
            foreach (string kv in set)
                text = Regex.Replace(text, "(?m)^" + kv.Split('=')[0] + "=[^\r\n]*", kv);
            try
            {
                // The file is written before test() runs, so the scripts of the Play that Fresh
                // creates inside the test read the new values.
                File.WriteAllText(IniPath, text);
                test();
            }
            finally { File.WriteAllText(IniPath, original); }
        }

        /// <summary>A fresh host, away from every trigger, with the jobs' statics at rest.</summary>
        static Play Fresh()
        {
            var play = new Play();
            // Statics outlive each Play, so the jobs' indexes and menu flags go back to their
            // resting values. For EclipseTowers.index, Cine.Index and BarSwitch that resting value
            // is -1.
            EclipseTowers.index = -1;
            Gen9UIRemake.Hei_Menu = false;
            Gen9UIRemake.Controls = 0;
            Cine.Index = -1;
            LSH.BarSwitch = -1;
            iFruit.IS_PHONE_OPEN = iFruit.APP_OPEN = false; // as an earlier test may have left the phone
            // The player is parked away from every trigger, and 100 ms runs before Seen is
            // cleared, so nothing shown during the reset counts toward the test's Saw checks.
            play.Run("goto 0 0 0", "wait 100");
            play.Seen.Clear();
            return play;
        }

        /// <summary>
        /// The file is read again on each use, so assertions see what the scripts saved last.
        /// </summary>
        static string Ini => File.ReadAllText(IniPath);

        /// <summary>
        /// A position passes within 0.01 units, and a failure message gives the actual position.
        /// </summary>
        static void Near(Vector3 expected) => Assert.True(Game.Player.Character.Position.DistanceTo(expected) < 0.01f, Game.Player.Character.Position.ToString());

        // 1. Freemode entry at Lester's blip

        [Fact]
        public void EnteringAtLestersBlipLoadsTheProfileIntoFreemode()
        {
            WithIni(() =>
            {
                var play = Fresh();
                // MissionProgress is private, so it is set by reflection. Enum.ToObject turns 0
                // into the field's own enum type.
                var progress = typeof(LSH).GetField("MissionProgress", BindingFlags.NonPublic | BindingFlags.Static);
                progress.SetValue(null, Enum.ToObject(progress.FieldType, 0)); // Freemode, as at script load
                // These flags are cleared first so the asserts after the load prove that the load
                // set them.
                MPCash.Active = LSH.PLAYER_OWNS_ECLIPSE = LSH.Freemode = false;
                play.Run(Play.Goto(Lester), "wait 100");
                Assert.True(play.Saw("help: Press ~INPUT_CONTEXT~ to enter LS Heists ~g~Freemode"), play.Shown);

                play.Run("press Context", "wait 100");
                Assert.True(play.Saw("loading: Loading Freemode"), play.Shown);
                // The load spans game time, so the test polls for up to 30000 ms for its closing
                // help text.
                Assert.True(play.Until(() => play.Saw("help: Thanks for playing Los Santos Heists!"), 30000), play.Shown);
                // These values come from the settings this test writes: RANK=7, RP=1234 and
                // CASH=5678.
                Assert.Equal((7, 1234, 5678), (LSH.PlayerLevel, LSH.CurrentXP, MPCash.Bank));
                Assert.True(MPCash.Active && LSH.PLAYER_OWNS_ECLIPSE && LSH.Freemode);
                Assert.Equal(0, EclipseTowers.index);
                Assert.Equal(0, LSH.BarSwitch);
                int mark = play.Seen.Count;
                // Tracing is on only around the phone steps, and mark skips the earlier lines, so
                // the native lines searched are only those from opening the phone.
                Runtime.Trace = true;
                play.Run("wait 200", "press PhoneUp", "wait 200"); // Texts lists the welcome text; the title bar and the text show the world's time
                Runtime.Trace = false;
                string natives = string.Join("\n", play.Seen.Skip(mark).Where(l => l.Contains("native: ")));
                TimeSpan now = World.CurrentTimeOfDay; // 12:00 at the start; an earlier test's job may have moved it
                // The regex spans consecutive native lines: the method name, then its INT pushes
                // in order, so the hour and minute must be the next two arguments.
                Assert.Matches($"\"SET_TITLEBAR_TIME\"\\)\n.*INT\\({now.Hours}\\)\n.*INT\\({now.Minutes}\\)", natives);
                // After the method name the expected order is INT(6), any integer, the hour, the
                // minute, one line of anything, then the welcome title.
                Assert.Matches($"\"SET_DATA_SLOT\"\\)\n.*INT\\(6\\)\n.*INT\\(\\d+\\)\n.*INT\\({now.Hours}\\)\n.*INT\\({now.Minutes}\\)\n.*\n.*\"Welcome to Los Santos Heists\"", natives);
                // The host's scripts are stopped before WithIni writes the original settings back.
                play.Host.Stop();
            }, "RANK=7", "RP=1234", "CASH=5678", "ECLIPSE_OWN=true");
        }

        // 2. Rank bar and profile

        [Fact]
        public void RankBarShowsOnMultiplayerInfo()
        {
            var play = Fresh();
            // A known start of rank 1 with 0 RP is set, so the MultiplayerInfo press alone must
            // bring up SET_RANK_SCORES.
            LSH.BarSwitch = 0;
            LSH.SET_RANK(1);
            LSH.SET_RP(0);
            play.Run("press MultiplayerInfo", "wait 100");
            Assert.True(play.Saw("\"SET_RANK_SCORES\""), play.Shown);
        }

        [Fact]
        public void EarnedRpShowsTheBarIsSavedAndClimbsEveryRankPassed()
        {
            WithIni(() =>
            {
                var play = Fresh();
                LSH.BarSwitch = 0;
                LSH.SET_RANK(1);
                LSH.SET_RP(0);
                play.Run("wait 100");
                // With no RP earned, the bar stays hidden; the next step contrasts with this.
                Assert.False(play.Saw("\"SET_RANK_SCORES\""), play.Shown);

                LSH.ADD_RP(100);
                play.Run("wait 100");
                Assert.True(play.Saw("\"SET_RANK_SCORES\""), play.Shown);
                Assert.Equal(1, LSH.PlayerLevel);
                // Earning RP rewrites the settings file. The pattern allows a CR before the line
                // end, for CRLF files.
                Assert.Matches("(?m)^RP=100\r?$", Ini);

                LSH.ADD_RP(3700); // 3800 RP: past ranks 1, 2 and 3 (1000, 2250, 3750)
                play.Run("wait 200");
                // One ADD_RP call can climb several ranks: 3800 is past 3750, so the level ends at
                // 4, not 2.
                Assert.Equal(4, LSH.PlayerLevel);
                Assert.Matches("(?m)^RP=3800\r?$", Ini);
            });
        }

        [Fact]
        public void ARewardAndARankUpInFreemodeAreSavedToTheProfile()
        {
            WithIni(() =>
            {
                // Freemode is cleared before Fresh because Fresh does not reset it; this way only
                // the profile load can set it.
                LSH.Freemode = false; // as at script load, before the profile is loaded
                var play = Fresh();
                var progress = typeof(LSH).GetField("MissionProgress", BindingFlags.NonPublic | BindingFlags.Static);
                progress.SetValue(null, Enum.ToObject(progress.FieldType, 0)); // Freemode, as at script load
                play.Run(Play.Goto(Lester), "wait 100", "press Context", "wait 100");
                Assert.True(play.Until(() => LSH.Freemode, 30000), play.Shown);
                play.Run("wait 100");
                Assert.Matches("(?m)^CASH=5000\r?$", Ini);

                MPCash.ADD_BANK(4000); // a prep's reward
                LSH.ADD_RP(1000);      // past rank 1
                play.Run("wait 200");
                // Bank and rank changes in freemode are each written to the profile: 5000 + 4000
                // gives CASH=9000, and 1000 RP reaches rank 1's 1000 threshold, giving RANK=2.
                Assert.Equal(2, LSH.PlayerLevel);
                Assert.Matches("(?m)^RANK=2\r?$", Ini);
                Assert.Matches("(?m)^CASH=9000\r?$", Ini);
                play.Host.Stop();
                // Fresh leaves Freemode alone, so it is cleared here for the tests that follow.
                LSH.Freemode = false;
            }, "RANK=1", "RP=0", "CASH=5000");
        }

        // 3. Heist menu

        [Fact]
        public void F10OpensTheHeistMenuAndAcceptMovesThePlayerToTheApartment()
        {
            var play = Fresh();
            Gen9UIRemake.MISSION_TRIGGER = 0;
            play.Run("key F10", "wait 100");
            Assert.True(play.Saw("text: HEISTS") && play.Saw("text: THE FLEECA JOB"), play.Shown);

            // FrontendRight steps from THE FLEECA JOB to THE BAHAMA MAMAS HEIST. Accept then shows
            // its loading screen and, once Hei_Menu falls within 6 s, the player stands at
            // AptStreet.
            play.Run("press FrontendRight", "wait 100");
            Assert.True(play.Saw("text: THE BAHAMA MAMAS HEIST"), play.Shown);
            play.Run("press FrontendAccept", "wait 100");
            Assert.True(play.Saw("loading: Loading The Bahama Mamas Heist"), play.Shown);
            Assert.True(play.Until(() => !Gen9UIRemake.Hei_Menu, 6000), play.Shown);
            Near(AptStreet);

            // Opened again, the menu waits for a new choice.
            play.Run("goto 0 0 0", "key F10", "wait 500");
            Assert.True(Gen9UIRemake.Hei_Menu);
            Assert.True(Game.Player.Character.Position.DistanceTo(Vector3.Zero) < 0.01f);
            play.Run("press FrontendCancel", "wait 100");
            Assert.False(Gen9UIRemake.Hei_Menu);
        }

        [Fact]
        public void MenuKeyComesFromTheSettings()
        {
            WithIni(() =>
            {
                var play = Fresh();
                play.Run("key F10", "wait 200");
                // With MENUKEY=F9 the F10 key no longer opens the menu; only the configured key
                // does.
                Assert.False(Gen9UIRemake.Hei_Menu);
                play.Run("key F9", "wait 200");
                Assert.True(Gen9UIRemake.Hei_Menu);
                Assert.True(play.Saw("text: THE FLEECA JOB"), play.Shown);
                play.Run("press FrontendCancel", "wait 100");
            }, "MENUKEY=F9");
        }

        // 4. Eclipse Towers apartment

        static Play AtEclipseDoor(int money, bool owned)
        {
            // The player is placed at the Eclipse door with the given cash and ownership, no
            // walk-in camera, and apartment state 0, which is where the door prompt is shown.
            var play = Fresh();
            LSH.PLAYER_OWNS_ECLIPSE = owned;
            EclipseTowers.WALK_IN_CAM = null;
            EclipseTowers.index = 0;
            play.Run($"money {money}", Play.Goto(EclipseDoor), "wait 100");
            return play;
        }

        [Fact]
        public void BuyingTheApartmentSavesOwnershipAndWalksIn()
        {
            WithIni(() =>
            {
                var play = AtEclipseDoor(600000, false);
                Assert.True(play.Saw("help: You currently do not own the apartment. Press ~INPUT_CONTEXT~ to purchase"), play.Shown);

                // 3500 ms covers the saving screen. Cash falls from 600000 to 100000, a cost of
                // 500000, which is more than the 400000 the next test holds.
                play.Run("press Context", "wait 3500");
                Assert.True(play.Saw("loading: Saving progress"), play.Shown);
                Assert.Equal(100000, Game.Player.Money);
                Assert.True(LSH.PLAYER_OWNS_ECLIPSE);
                Assert.Contains("ECLIPSE_OWN=True", Ini, StringComparison.OrdinalIgnoreCase);
                // The walk-in (state 1) leads on to state 2 within 5 s, and a SET_HEIST_NAME call
                // is expected by then.
                Assert.True(play.Until(() => EclipseTowers.index == 2, 5000), play.Shown);
                Assert.True(play.Saw("\"SET_HEIST_NAME\""), play.Shown);
                // The apartment state and the rendering camera are put back so later tests do not
                // start inside the walk-in.
                EclipseTowers.index = -1;
                World.RenderingCamera = null;
            });
        }

        [Fact]
        public void ApartmentIsNotSoldWithoutTheFunds()
        {
            var play = AtEclipseDoor(400000, false);
            play.Run("press Context", "wait 200");
            // With 400000 below the price, the prompt turns into the funds message, and cash,
            // ownership and state stay as they were.
            Assert.True(play.Saw("help: You currently do not have enough funds"), play.Shown);
            Assert.Equal(400000, Game.Player.Money);
            Assert.False(LSH.PLAYER_OWNS_ECLIPSE);
            Assert.Equal(0, EclipseTowers.index);
            EclipseTowers.index = -1;
        }

        // 5. Boombox radio in the apartment

        static Play AtBoomBox()
        {
            var play = Fresh();
            // What the walk-in (state 1) leaves: the board and the boombox, on rock radio.
            EclipseTowers.HeiPlanningBoard = World.CreateProp(new Model("hei_prop_dlc_heist_board"), new Vector3(-760.9510f, 332.3420f, 195.7000f), false, false);
            Apartments.boomOn = true;
            Apartments.RadioControls = 0;
            Apartments.Spawn_BoomBox(BoomBox.X, BoomBox.Y, BoomBox.Z, 0.9980046f);
            EclipseTowers.index = 2;
            // The player stands one unit along X from the boombox, close enough for its radio
            // prompt.
            play.Run(Play.Goto(BoomBox + new Vector3(1f, 0f, 0f)), "wait 100");
            return play;
        }

        [Fact]
        public void BoomboxInTheApartmentChangesStation()
        {
            var play = AtBoomBox();
            Assert.True(play.Saw("help: Current Radio Station: ~b~Los Santos Rock Radio"), play.Shown);
            // FrontendRight moves one station on, from Los Santos Rock Radio to Non-Stop-Pop FM.
            play.Run("press FrontendRight", "wait 100");
            Assert.True(play.Saw("help: Current Radio Station: ~b~Non-Stop-Pop FM"), play.Shown);
            // The state is cleared here as well because not every test starts with Fresh.
            EclipseTowers.index = -1;
        }

        [Fact]
        public void BoomboxTurnsOffAndOn()
        {
            var play = AtBoomBox();
            // FrontendDelete turns the radio off, and the prompt then offers Context to turn it
            // back on, which sets boomOn again.
            play.Run("press FrontendDelete", "wait 100");
            Assert.False(Apartments.boomOn);
            Assert.True(play.Saw("help: Press ~INPUT_CONTEXT~ to turn the boombox on."), play.Shown);
            play.Run("press Context", "wait 100");
            Assert.True(Apartments.boomOn);
            EclipseTowers.index = -1;
        }

        // 6. Cinematic bars

        [Fact]
        public void CinematicBarsSlideInAndOutWhenEnabled()
        {
            WithIni(() =>
            {
                var play = Fresh();
                // With CINE=true, CineIn brings Index to 1 (bars held) and CineOut brings it back
                // to -1. Each change is polled for up to 2 s.
                Cine.CineIn();
                Assert.True(play.Until(() => Cine.Index == 1, 2000), "bars never held");
                Cine.CineOut();
                Assert.True(play.Until(() => Cine.Index == -1, 2000), "bars never left");
            }, "CINE=true");
        }

        [Fact]
        public void CinematicBarsStayOffByDefault()
        {
            var play = Fresh();
            // Without the setting, CineIn leaves Index at 0 for the full 2 s. It is set back to -1
            // by hand, the resting value.
            Cine.CineIn();
            play.Run("wait 2000");
            Assert.Equal(0, Cine.Index);
            Cine.Index = -1;
        }
    }
}
