/*
 * Tests the LanviTec helpers that the heist missions call: the player list card, the hacking
 * screen, the painting cut, the start wall, the midsized shard, the prep and heist passed screens,
 * and the elite timer. Each test builds a Play host and adds a Mission script. The Mission's Step
 * delegate makes the calls a mission would make from its tick, repeated until it returns false.
 * Timing is checked through the Seen log, whose lines start with the game time that At parses.
 * xUnit creates a new instance for each test and calls Dispose after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Math;
using LanviTec.Anims;
using LanviTec.Heists;
using LanviTec.Scaleforms;
using Xunit;

namespace LosSantosHeists.Tests
{
    public class LanviTecTests : IDisposable
    {
        [Fact]
        public void PlayerListCardOpensOnMultiplayerInfoOnceActive()
        {
            // Before PlayerListActive is set, a press leaves Index at 0. Once it is active, a
            // press shows the card's title and moves Index to 1.
            MPPlayerList.PlayerListActive = false;
            MPPlayerList.Index = 0;
            var play = new Play();
            play.Run("wait 100", "press MultiplayerInfo", "wait 100");
            Assert.Equal(0, MPPlayerList.Index);

            MPPlayerList.PlayerListActive = true;
            play.Run("press MultiplayerInfo", "wait 200");
            Assert.True(play.Saw("\"Los Santos Heists\""), play.Shown);
            Assert.Equal(1, MPPlayerList.Index);
        }

        // ---- The jobs, each started as the missions in 002_LosSantosHeists start it ----

        [Fact]
        public void HackingScreenOpensAfterItsLeadInAndTheArrowsMoveItsCursor()
        {
            var play = StartHacking();
            // 3500 ms after the start the screen is still in its lead-in, so OPEN_APP has not been
            // called yet.
            play.Run("wait 3500");
            Assert.False(play.Saw("\"OPEN_APP\""), play.Shown);

            // By 4500 ms the app is open. MoveUpOnly and FrontendAccept then show up as
            // MOVE_CURSOR with a -10.5 float and as SET_INPUT_EVENT_SELECT.
            play.Run("wait 1000", "press MoveUpOnly", "wait 100", "press FrontendAccept", "wait 100");
            Assert.True(play.Saw("\"OPEN_APP\", 2") && play.Saw("\"SET_LIVES\", 3"), play.Shown);
            Assert.True(play.Saw("\"MOVE_CURSOR\"") && play.Saw("ADD_PARAM_FLOAT -10.5"), play.Shown);
            Assert.True(play.Saw("\"SET_INPUT_EVENT_SELECT\""), play.Shown);
        }

        [Fact]
        public void CuttingThePaintingOutAddsItsValueToTheTake()
        {
            // The art lists and counters are static, so they are emptied before spawning; Last()
            // then returns the painting this test spawns.
            StealArt.artProps.Clear(); StealArt.artPropsLooted.Clear(); StealArt.realPOS.Clear(); StealArt.realROT.Clear();
            StealArt.currentartnum = StealArt.ArtworkIndex = 0;
            // Step returns false, so SPAWN_ART runs on one tick only.
            var play = Start(() => { StealArt.SPAWN_ART(new Vector3(-1404.37f, -607.246f, 29.4f), 123.2611f); return false; });
            play.Run("goto 100 100 0", "wait 200");
            Assert.False(play.Saw("to cut the painting"), play.Shown);

            // The take is read before the cut, so only what this cut adds is checked.
            int take = TalmeraScaleforms.take;
            Vector3 at = StealArt.artProps.Last().Position;
            play.Run(Play.Goto(at), "wait 200");
            Assert.True(play.Saw("help: Press ~INPUT_CONTEXT~ to cut the painting"), play.Shown);

            play.Run("press Context", "wait 2500", "press MoveRight", "wait 2500", "press MoveDown", "wait 2500",
                "press MoveLeftOnly", "wait 2500", "press MoveDownOnly", "wait 5000"); // each cut's scene plays out
            Assert.False(play.Saw("error:"), play.Shown);
            Assert.InRange(TalmeraScaleforms.take - take, 300000, 500000);
        }

        [Fact]
        public void StartWallShowsTheHeistNameForSevenSecondsThenLetsTheMissionGoOn()
        {
            var wall = new TalmeraScaleforms.MissionStartWall();
            wall.Start();
            // Step keeps calling Wallcreator each tick while IS_WALL_ACTIVE returns true. At 7000
            // ms the wall is still up, and by 8000 ms it has gone.
            var play = Start(() => { wall.Wallcreator("The Bahama Mamas Heist", "CELEB_HEIST", "HUD_COLOUR_GREENDARK"); return wall.IS_WALL_ACTIVE(); });
            play.Run("wait 7000");
            Assert.True(play.Saw("\"The Bahama Mamas Heist\"") && wall.IS_WALL_ACTIVE(), play.Shown);

            play.Run("wait 1000");
            Assert.False(wall.IS_WALL_ACTIVE());
        }

        [Fact]
        public void MidsizedShardShowsItsMessageThenAnimatesOutAfterEightSeconds()
        {
            var shard = new TalmeraScaleforms.Midsized_Shard();
            // Step returns false, so Shard_In is called once, and the shard runs on by itself.
            var play = Start(() => { shard.Shard_In("PREP 2 - PLASMA CUTTER", "Sneak inside a Post OP van", 2, 0.3f, 1); return false; });
            play.Run("wait 11000");
            Assert.True(play.Saw("\"PREP 2 - PLASMA CUTTER\"") && shard.IS_SHARD_COMPLETE(), play.Shown);
            // At reads each line's game time, so the out animation must start 8000 to 8100 ms
            // after the message is shown.
            Assert.InRange(At(play, "\"SHARD_ANIM_OUT\"") - At(play, "\"SHOW_SHARD_MIDSIZED_MESSAGE\""), 8000, 8100);
        }

        [Fact]
        public void PrepPassedScreenShowsTheCashForFifteenSecondsThenGivesControlBack()
        {
            TalmeraScaleforms.preppassedscreen = 1;
            // Step calls setuppassedscale each tick while scaleformshowing holds. Control stays
            // off while the screen shows and returns after the fade out, 15000 to 15100 ms after
            // SHOW_STAT_WALL.
            var play = Start(() => { TalmeraScaleforms.setuppassedscale(11000, 4000, 3); return TalmeraScaleforms.scaleformshowing; });
            play.Run("wait 10000");
            Assert.True(play.Saw("\"PASSED\"") && play.Saw("ADD_PARAM_INT 11000"), play.Shown);
            Assert.False(Game.Player.CanControlCharacter);

            play.Run("wait 14000");
            Assert.True(Game.Player.CanControlCharacter && !TalmeraScaleforms.scaleformshowing, play.Shown);
            Assert.InRange(At(play, "screen: fade out") - At(play, "\"SHOW_STAT_WALL\""), 15000, 15100);
        }

        [Fact]
        public void EliteTimerRunningThroughAHeistPassedInTimeEarnsTheEliteBonus()
        {
            // The timer runs for 30000 ms of game time before PassHeist shows the finale screen,
            // so the elite time reads 0:28 to 0:30.
            var play = Start(() => { TalmeraScaleforms.EliteTimer = true; return false; });
            play.Run("wait 30000");
            PassHeist(() => Bahama(1000000));
            Assert.True(play.Saw("\"ELITE CHALLENGE\"") && play.Saw("\"Complete in under 8:50\""), play.Shown);
            Assert.Matches(@"^0:(2[89]|30)$", EliteTime());
            Assert.True(play.Saw("ADD_PARAM_INT 1050000"), play.Shown); // take - 50000 cut + 100000 bonus
        }

        // ---- The rules and error paths these rest on ----

        [Fact]
        public void PlayerListCardClosesAfterTenSecondsOrOnASecondPress()
        {
            MPPlayerList.PlayerListActive = true;
            var play = Start(null);
            // The first press opens the card and the second closes it at 2 s. The third opens it
            // again, and it closes itself within 10.5 s, so the fourth press opens a third card:
            // three SET_TITLE calls.
            play.Run("press MultiplayerInfo", "wait 2000", "press MultiplayerInfo", "wait 2000",
                "press MultiplayerInfo", "wait 10500", "press MultiplayerInfo", "wait 200");
            Assert.Equal(3, play.Seen.Count(l => l.Contains("\"SET_TITLE\"")));
        }

        [Fact]
        public void AbortedHackingScriptReleasesTheScreenThatThePrepWaitsOn()
        {
            var play = StartHacking();
            play.Run("wait 5000");
            // The screen's handle is non-zero while open. Stopping the host aborts the hacking
            // script, which sets the handle to 0 and gives control back.
            Assert.NotEqual(0, HackingPC.hackingScaleform);

            play.Host.Stop();
            Assert.Equal(0, HackingPC.hackingScaleform);
            Assert.True(Game.Player.CanControlCharacter);
        }

        [Fact]
        public void EliteBonusGoesToEveryRunUnderTheTimeTheChallengeShows()
        {
            var play = Start(() => { TalmeraScaleforms.EliteTimer = true; return false; });
            // 510000 ms is 8:30 of game time, so the time shown starts with "8:", stays under
            // 8:50, and still earns the bonus.
            play.Run("wait 510000");
            PassHeist(() => Bahama(1000000));
            Assert.StartsWith("8:", EliteTime());
            Assert.True(play.Saw("ADD_PARAM_INT 1050000"), play.Shown); // 8:xx is under 8:50
        }

        // ---- The mission's part ----

        /// <summary>
        /// Makes a mission's calls into LanviTec from its tick, ticked by the host after the other scripts
        /// as the missions' scripts are: Step runs every tick until it returns false.
        /// </summary>
        sealed class Mission : Script
        {
            /// <summary>
            /// PassHeist replaces Step mid-test. Step is set to null once it returns false, so it
            /// is never called again.
            /// </summary>
            public Func<bool> Step;

            public Mission() { Tick += (s, e) => { if (Step != null && !Step()) Step = null; }; }
        }

        /// <summary>
        /// These fields are kept for PassHeist, EliteTime and Dispose, which reach the current
        /// test's host and mission.
        /// </summary>
        Play play;
        Mission mission;

        Play Start(Func<bool> step)
        {
            play = new Play();
            mission = new Mission { Step = step };
            ((List<Script>)play.Host.Scripts).Add(mission);
            return play;
        }

        /// <summary>As Bahama prep 1 starts the PC hack (Prep1Bahama.cs:562-565).</summary>
        Play StartHacking() => Start(() =>
        {
            HackingPC.Loadehacker(true);
            Script.Wait(1000);
            HackingPC.Loadehacker(true);
            HackingPC.indexint = 0;
            return false;
        });

        /// <summary>The heist passed screen, called every tick until it has closed, as the finales do.</summary>
        void PassHeist(Action screen)
        {
            // Setting missionpassedscreen to 1 starts the screen, and Step calls it each tick
            // until it turns -1. The 44000 ms wait covers the whole screen.
            TalmeraScaleforms.missionpassedscreen = 1;
            mission.Step = () => { screen(); return TalmeraScaleforms.missionpassedscreen != -1; };
            play.Run("wait 44000");
        }

        /// <summary>The Bahama finale's passed screen (FinBahama.cs:2671), with the take given.</summary>
        static void Bahama(int take) =>
            TalmeraScaleforms.missionpassedscale("HUD_COLOUR_PURPLEDARK", "THE BAHAMA MAMAS HEIST", take, 7000, 15, "PASSED", true, 8, 50, 50000, 6500000);

        /// <summary>The time shown in the elite challenge row: the string after "Complete in under m:s".</summary>
        string EliteTime() => play.Seen[play.Seen.FindIndex(l => l.Contains("\"Complete in under")) + 1].Split('"')[1];

        /// <summary>The game time of the first line shown that holds the text.</summary>
        static int At(Play play, string text) => int.Parse(play.Seen.First(l => l.Contains(text)).Substring(1, 8));

        /// <summary>
        /// The scripts are aborted and the statics that tests set are put back as a fresh load has them, as when
        /// the game reloads scripts (here one process keeps the statics from test to test).
        /// </summary>
        public void Dispose()
        {
            // play is null if the test never called Start, so the stop is skipped then.
            play?.Host.Stop();
            MPPlayerList.PlayerListActive = false;
            MPPlayerList.Index = 0;
            StealArt.AllowArtCut = false;
            TalmeraScaleforms.EliteTimer = false;
            TalmeraScaleforms.EliteMin = TalmeraScaleforms.EliteSec = TalmeraScaleforms.EliteSwitch = 0;
        }
    }
}
