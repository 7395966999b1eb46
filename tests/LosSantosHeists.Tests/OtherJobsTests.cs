/*
 * Drives the mod's mission scripts through Play, which runs the script host frame by frame on
 * scripted input and records every line shown to the player. Each test feeds input, then checks
 * the recorded lines and the mission classes' static fields. The world, the clock and those static
 * fields carry over from test to test, so every group of tests has a Start helper that first calls
 * its End helper, and the End helpers reset the statics by hand. Tests that pay out cash or RP run
 * inside KeepingIni, so the settings file is restored afterwards.
 */
using System;
using System.IO;
using System.Linq;
using GTA;
using GTA.Math;
using LanviTec.Heists;
using LosSantosHeists.PrisonBreak;
using OnTheGoLooting;
using Xunit;
using Agency = LosSantosHeists.TheAgencyHeist;
using Prep = LosSantosHeists.OnFourWheelsHeistPrep1;

namespace LosSantosHeists.Tests
{
    /// <summary>The Agency heist and its table grabs, the counterfeit cash event, the On Four Wheels prep, the Prison Break plane.</summary>
    public class OtherJobsTests
    {
        /// <summary>
        /// A relative path, resolved against the current directory, which Play's constructor sets
        /// to the test's base directory.
        /// </summary>
        const string Ini = "scripts/LosSantosHeists.ini";
        // Respawn._SET_PLAYER_SPAWN and _CLEAR_PLAYER_SPAWN, as the trace prints them.
        const string SetRespawn = "native: 0x706B5EDCAA7FA663(", ClearRespawn = "native: 0xA2716D40842EAF79(";

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test in the class
        /// and undoes the trace flag and the vehicle seat a previous test may have left behind.
        /// </summary>
        public OtherJobsTests() => StepOut();

        /// <summary>
        /// Shared by the constructor and the End helpers so that each test starts with tracing off
        /// and with SetIntoVehicle called with no vehicle.
        /// </summary>
        static void StepOut() { Runtime.Trace = false; Game.Player.Character.SetIntoVehicle(null, VehicleSeat.Any); }

        /// <summary>
        /// Strictly under one unit. For example, a point 0.6 off in X and 0.8 off in Y is exactly 1
        /// away and fails.
        /// </summary>
        static bool Near(Vector3 a, float x, float y, float z) => a.DistanceTo(new Vector3(x, y, z)) < 1f;

        /// <summary>Runs the input (actions separated by ';') and checks that the player was shown each line.</summary>
        static void Step(Play play, string input, params string[] shown)
        {
            // All the parts go into one Run call, so they play out in order before any check is
            // made.
            play.Run(input.Split(';'));
            // Seen grows for the whole life of the Play, so a line shown by an earlier step also
            // passes here unless Seen is cleared first, as the Agency and cash tests do before a
            // second run.
            foreach (string line in shown) Assert.True(play.Saw(line), "not shown: " + line);
        }

        /// <summary>Runs the test and puts the settings file back as it was.</summary>
        static void KeepingIni(Action test)
        {
            string before = File.ReadAllText(Ini);
            // The finally clause writes the file back even when an assertion throws, so cash and
            // RP saved by a failing test do not reach the next one.
            try { test(); } finally { File.WriteAllText(Ini, before); }
        }

        static Play StartAgency()
        {
            // Null is passed because no host exists yet; EndAgency skips stopping it and only
            // resets the statics.
            EndAgency(null);
            return Trigger(new Play());
        }

        /// <summary>As the apartment does when the player leaves the selection board with no heist chosen.</summary>
        static Play Trigger(Play play)
        {
            // Tracing is on only for these trigger frames, so the natives called as the heist
            // starts, such as REQUEST_IPL, end up in Seen.
            Runtime.Trace = true;
            Agency.TriggerAgencyHeist = 1;
            play.Run("wait 100");
            Runtime.Trace = false;
            // Rook's call ends once its voice line has played, about half a second of real time.
            Assert.True(play.Until(() => Agency.GoToAgencyBlip != null, 900000), play.Shown);
            play.Run("wait 100");
            return play;
        }

        static void EndAgency(Play play)
        {
            play?.Host.Stop();
            Agency.CleanUp();
            Agency.MissionProgress = Agency.MissionCase.NotOnAgencyHeist;
            // A chained assignment that sets all four indexes to -1.
            Agency.RappelSwitch = Agency.ElevatorSwitch = Agency.LSHeistsIntroIndex = Agency.InsertKeycardIndex = -1;
            allgrabs.indexint = -10;
            // Cleared so that freemode events are not held back by a heist that is marked as still
            // running.
            LosSantosHeists.ON_MISSION = false;
        }

        [Fact]
        public void AgencyHeistStartsFromTheBoardAndTakesThePlayerIntoTheOffice()
        {
            var play = StartAgency();
            // The agency is loaded, the title wall shows, Rook calls, then the way to the agency.
            Step(play, "wait 0", "native: REQUEST_IPL(\"sf_fixeroffice_bh1_05\")", "\"The Agency Heist\"", "\"Rook\"", "subtitle: Go to the ~y~Rockford Hills Agency.");
            Assert.True(LosSantosHeists.ON_MISSION);
            Step(play, "goto -1064.2 -426.1 35.6; wait 8000", "help: The Agent will be holding onto the Safe Code.");
            Assert.Equal(Agency.MissionCase.FindCode, Agency.MissionProgress);
            // The goto only reaches the entrance, so this checks that the mission itself has moved
            // the player to within 1 unit of this spot.
            Assert.True(Near(Game.Player.Character.Position, -1030.545f, -433.2953f, 63.84742f), "inside the office");
            Assert.True(Agency.sneakyPed4.handle.Exists(), "the agent with the code");
            EndAgency(play);
        }

        [Fact]
        public void AgencyGuardWhoSeesThePlayerRaisesTheAlarmFiveSecondsLater()
        {
            var play = StartAgency();
            play.Run("goto -1064.2 -426.1 35.6", "wait 8000");
            // Eight seconds after arriving at the entrance the alarm must still be off.
            Assert.False(Agency.SCRIPT_GUARDS_ALERTED, "the way in is out of the guards' sight");
            Runtime.Trace = true;
            play.Run("goto -1021 -421.9 67.67", "wait 4500"); // in front of the agent
            // Still quiet after 4,500 ms in view but raised by 5,500 ms, so the alarm is checked
            // to land within that one-second window around five seconds.
            Assert.False(Agency.SCRIPT_GUARDS_ALERTED);
            Step(play, "wait 1000", "\"Klaxon_02\"", "\"TUNER_GUNFIGHT\"");
            Assert.True(Agency.SCRIPT_GUARDS_ALERTED);
            EndAgency(play);
        }

        /// <summary>Turns each of the safe's dials, from where it stands, to its part of the code, one notch a press.</summary>
        static void Dial(Play play, int[] code)
        {
            // The dials' starting values are read once, before any press changes them.
            int[] at = { Agency.SafeValue1, Agency.SafeValue2, Agency.SafeValue3 };
            for (int i = 0; i < 3; i++)
            {
                while (Agency.SafePOS != i) play.Run("press MoveRightOnly", "wait 50");
                // Distance going up, kept non-negative by the +100. For example, from 90 to 10
                // gives (10-90+100)%100 = 20, so 20 presses up; from 10 to 90 gives 80, and
                // Min(80, 20) gives 20 presses down.
                int up = (code[i] - at[i] + 100) % 100;
                // The shorter way round. At exactly 50 both ways are equal and up is used.
                for (int n = Math.Min(up, 100 - up); n > 0; n--) play.Run(up <= 50 ? "press MoveUpOnly" : "press MoveDownOnly", "wait 50");
            }
        }

        [Fact]
        public void AgencyHeistPlaysThroughToThePassedScreenPaysTheTakeIntoTheBankSavesItAndCanBePlayedAgain() => KeepingIni(() =>
        {
            LosSantosHeists.Freemode = true; // the board is in freemode, which saves the profile
            EndAgency(null);
            var play = new Play();
            play.Run("seed 4"); // both stacks on the table are cash
            Trigger(play);
            // Baselines taken before any pay, so the end checks can compare by difference.
            int bank = MPCash.Bank, rp = LosSantosHeists.CurrentXP;
            play.Run("goto -1064.2 -426.1 35.6", "wait 8000");
            // The agent, shot with the player's own pistol and searched, has the code.
            Ped agent = Agency.sneakyPed4.handle;
            play.AttackAt("Pistol", agent);
            Assert.True(agent.IsDead);
            // One unit east of the body, where the search prompt should appear.
            Step(play, Play.Goto(agent.Position + new Vector3(1f, 0f, 0f)) + "; wait 100", "help: Press ~INPUT_CONTEXT~ to search the guard");
            play.Run("press Context");
            Assert.True(play.Until(() => play.Saw("subtitle: Locate the Safe."), 10000), play.Shown);
            // At the safe, Rook texts the code; the player dials it in.
            Step(play, Play.Goto(Agency.Safe.Position + new Vector3(0f, -0.9f, 0f)) + "; wait 100; press Context", "the safe code is ");
            var code = System.Text.RegularExpressions.Regex.Match(play.Shown, @"safe code is (\d+) (\d+) (\d+)", System.Text.RegularExpressions.RegexOptions.RightToLeft).Groups; // the latest text
            Assert.True(play.Until(() => play.Saw("help: Press ~INPUT_ATTACK~ to enter current code."), 10000), play.Shown);
            // Group 0 is the whole match, so the three dial values are groups 1 to 3.
            Dial(play, new[] { int.Parse(code[1].Value), int.Parse(code[2].Value), int.Parse(code[3].Value) });
            play.Run("press Attack");
            Assert.True(play.Until(() => play.Saw("subtitle: Search for more ~g~loot"), 20000), play.Shown);
            int safe = Bar.take;
            // The safe alone must pay between 600,000 and 899,999.
            Assert.InRange(safe, 600000, 899999);
            // The two cash stacks on the table, one after the other, each paid in steps of 13,500.
            foreach (Vector3 at in new[] { new Vector3(-1021.03f, -420.791f, 67.478f), new Vector3(-1023.26f, -421.9165f, 67.478f) })
            {
                int before = Bar.take;
                // Single throws unless exactly one stack model lies within 0.5 of the spot.
                Prop stack = World.GetNearbyProps(at, 0.5f, new Model("h4_prop_h4_cash_stack_01a")).Single();
                play.Run(Play.Goto(at + new Vector3(0f, 0.391f, 0f)), "wait 100", "press Context");
                Assert.True(play.Until(() => !stack.Exists(), 20000), play.Shown);
                // The gain must be a positive multiple of 13,500. For example, 27,000 passes and
                // 20,000 fails.
                Assert.True(Bar.take > before && (Bar.take - before) % 13500 == 0, "take " + Bar.take);
            }
            // Out by the top elevator, down the rope, into Rook's car.
            Step(play, "goto -1029.353 -436.7795 71.48096; wait 100; press Context; wait 5000", "subtitle: Rappel down The Agency building.");
            Step(play, "goto -1010.156 -437.2853 41; wait 3000", "subtitle: Get inside Rook's ~d~Buffalo STX.");
            // Read before getting in the car, because the take is reset to 0 once the heist is
            // passed.
            int take = Bar.take;
            play.Run("goto -1045 -389 37.5", "wait 100", "press Context", "wait 100");
            // Entering the car moves the heist to IntroPlays at once, and the wait below gives
            // that ending up to two minutes.
            Assert.Equal(Agency.MissionCase.IntroPlays, Agency.MissionProgress);
            Assert.True(play.Until(() => Agency.MissionProgress == Agency.MissionCase.NotOnAgencyHeist, 120000), play.Shown);
            Step(play, "wait 100", "\"The Agency Heist\"", "\"PASSED\"");
            // The bank must grow by exactly the take, and RP by 5,000.
            Assert.Equal((bank + take, rp + 5000), (MPCash.Bank, LosSantosHeists.CurrentXP));
            // The same totals must also be written to the settings file, which KeepingIni restores
            // afterwards.
            foreach (string saved in new[] { "CASH=" + (bank + take), "RP=" + (rp + 5000), "CURRENT=69" }) Assert.Contains(saved, File.ReadAllText(Ini));
            Assert.Equal((0, 0), (Bar.take, Agency.TriggerAgencyHeist));
            Assert.False(LosSantosHeists.ON_MISSION);
            // Chosen again, it starts again.
            play.Seen.Clear();
            Trigger(play);
            Step(play, "wait 0", "\"The Agency Heist\"", "subtitle: Go to the ~y~Rockford Hills Agency.");
            LosSantosHeists.Freemode = false;
            EndAgency(play);
        });

        // The counterfeit cash event is a freemode event, picked as soon as no mission runs.
        static FreemodeCashEvent StartFreemode(Play play)
        {
            // Both flags are set before the event is fetched, so nothing holds it back.
            LosSantosHeists.Freemode = true;
            LosSantosHeists.ON_MISSION = false;
            // Returns the event instance the host runs, so the tests can read its fields and
            // blips.
            return play.Host.Get<FreemodeCashEvent>();
        }

        [Fact]
        public void CashEventMarksTheBusinessNearbyAndBreaksInAtItsDoor()
        {
            var play = new Play();
            play.Run("goto 3000 0 0", "wait 100"); // over 2 km from each business
            var cash = StartFreemode(play);
            play.Run("wait 100"); // the event picks one
            // The door of the business the event picked, found through its RNG index into
            // locations.
            Vector3 door = cash.locations[cash.RNG];
            LosSantosHeists.ON_MISSION = true;
            // Sixty units from the door with a mission flagged as running: no prompt may show.
            play.Run(Play.Goto(door + new Vector3(60f, 0f, 0f)), "wait 500");
            Assert.False(play.Saw("Counterfeit Cash Business"), "not while another mission runs");
            LosSantosHeists.ON_MISSION = false;
            // Once the flag is cleared, the prompt shows within 100 ms.
            Step(play, "wait 100", "help: A Counterfeit Cash Business is nearby");
            Assert.Equal("Counterfeit Cash Business", cash.RaidBlip.Name);
            Runtime.Trace = true;
            Step(play, Play.Goto(door) + "; wait 3000", "subtitle: Loot the ~g~Washing Machines ~w~for Cash.",
                SetRespawn + "1135.66, -3197.566, -39.68112, 89.1164)"); // death brings the player back inside
            // After the break-in the player must stand inside, within 1 unit of this point.
            Assert.True(Near(Game.Player.Character.Position, 1136.395f, -3197.646f, -39.67091f), "inside the warehouse");
            LosSantosHeists.Freemode = false;
        }

        static void GrabDryer(Play play, string at)
        {
            play.Run("goto " + at, "wait 100", "press Context", "wait 4500"); // the walk up and the scene
            // Six Attack presses, 300 ms apart, during the grab scene.
            for (int i = 0; i < 6; i++) play.Run("press Attack", "wait 300");
            play.Run("wait 2500"); // the exit scene plays out
        }

        [Fact]
        public void CashEventPaysItsRewardOnceTheDryersAreLootedAndBurntTheTapeWipedAndTheAreaLeft() => KeepingIni(() =>
        {
            var play = new Play();
            var cash = StartFreemode(play);
            int bank = MPCash.Bank, rp = LosSantosHeists.CurrentXP;
            play.Run("goto 3000 0 0", "wait 100"); // the event picks a business
            Vector3 door = cash.locations[cash.RNG];
            // Approaches to 60 units before going to the door, in the same order that raised the
            // prompt in the test above.
            play.Run(Play.Goto(door + new Vector3(60f, 0f, 0f)), "wait 200", Play.Goto(door), "wait 3000");
            GrabDryer(play, "1123.015 -3193.861 -41.37185");
            GrabDryer(play, "1124.885 -3192.2 -41.39572");
            GrabDryer(play, "1123 -3198.5 -41.38998");
            // Each of the three grab flags must be exactly 1.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { cash.GrabWash1Done, cash.GrabWash2Done, cash.GrabWash3Done });
            Step(play, "wait 0", "subtitle: Destroy the ~r~Washing Machines ~w~with Molotovs.");
            // Every dryer prop within 5 units is passed as a target, and each gets a Molotov.
            play.AttackAt("Molotov", World.GetNearbyProps(new Vector3(1123.5f, -3195.5f, -41.4f), 5f, new Model("m23_2_prop_m32_dryer_op_01a")));
            // The way out stays shut until the tape is wiped.
            Step(play, "wait 100; goto 1118.725 -3193.278 -41.37135; wait 500", "subtitle: Find and wipe the CCTV.");
            // The spot where the CCTV wipe prompt is used.
            play.Run("goto 1120.125 -3196.4 -41.39404", "wait 100", "press Context", "wait 4500");
            Assert.True(cash.WipeCCTV);
            Runtime.Trace = true;
            // With tracing on, leaving must call the respawn-clearing native and move on to the
            // leave objective.
            Step(play, "goto 1118.725 -3193.278 -41.37135; wait 3500", ClearRespawn, "subtitle: Leave the Area.");
            Runtime.Trace = false;
            // The exit puts the player back at the business door.
            Assert.True(Near(Game.Player.Character.Position, door.X, door.Y, door.Z), "back at the door");
            // Nothing is paid while the player is still at the door.
            Assert.Equal(bank, MPCash.Bank);
            // Three hundred units north of the door counts as having left the area.
            Step(play, Play.Goto(door + new Vector3(0f, 300f, 0f)) + "; wait 1000", "\"You stole $");
            Assert.InRange(MPCash.Bank - bank, 500000, 999999);
            // The amount shown must equal the exact bank gain.
            Assert.True(play.Saw("\"You stole $" + (MPCash.Bank - bank) + "\""), play.Shown);
            Assert.Contains("RP=" + (rp + 5000), File.ReadAllText(Ini));
            // Ten minutes on, the next robbery starts at its dryers again.
            play.Run("wait 620000"); // the passed shard, then the cooldown
            play.Seen.Clear();
            // Read again, because the next robbery may be at another business.
            door = cash.locations[cash.RNG];
            Step(play, Play.Goto(door + new Vector3(60f, 0f, 0f)) + "; wait 200; " + Play.Goto(door) + "; wait 3000", "subtitle: Loot the ~g~Washing Machines ~w~for Cash.");
            play.Run("wait 1000");
            // The new robbery must not jump ahead to burning, and no error line may appear.
            Assert.False(play.Saw("subtitle: Destroy the") || play.Saw("error:"), play.Shown);
            LosSantosHeists.Freemode = false;
        });

        static Play StartPrep()
        {
            EndPrep();
            var play = new Play();
            Prep.StartMission(true);
            // Waits up to 30 seconds of game time for the prep to reach GoToLSC.
            Assert.True(play.Until(() => Prep.Progress == Prep.MissionProgress.GoToLSC, 30000));
            play.Run("wait 100");
            return play;
        }

        static void EndPrep() { Prep.CleanUp(); Prep.Progress = Prep.MissionProgress.NotOnPrep1; StepOut(); }

        /// <summary>From Los Santos Customs into the stockade, on the way to the casino.</summary>
        static void StealStockade(Play play)
        {
            Step(play, "goto -371.59 -123.2 38; wait 100", "subtitle: Search the ~y~area ~w~for the ~b~Stockade.");
            Vector3 at = Prep.Stockade.Position; // where the prep drew it
            Step(play, Play.Goto(at + new Vector3(2f, 0f, 0f)) + "; wait 100", "subtitle: Steal the ~b~Stockade.");
            Step(play, "press Enter; wait 100", "subtitle: Deliver the ~b~Stockade ~w~to the ~y~Casino.");
        }

        [Fact]
        public void FourWheelsPrepStartsFromStartMissionAndSendsThePlayerToLosSantosCustoms()
        {
            var play = StartPrep();
            Step(play, "wait 0", "\"PREP 1 - Bad Deeds\"", "subtitle: Go to ~y~Los Santos Customs.");
            Assert.Equal("Los Santos Customs", Prep.LSCBlip.Name);
            // The stockade must be within 1 unit of one of the first three positions in
            // StockadePOS.
            Assert.True(Prep.StockadePOS.Take(3).Any(p => Near(Prep.Stockade.Position, p.X, p.Y, p.Z)), "the stockade waits by the garage");
            EndPrep();
        }

        [Fact]
        public void FourWheelsPrepFailsWhenTheStockadesBombRunsOutAndCanBeStartedAgain()
        {
            var play = StartPrep();
            StealStockade(play);
            var stockade = Prep.Stockade;
            // Twenty seconds after the theft the stockade must still be alive.
            play.Run("wait 20000");
            Assert.False(stockade.IsDead, "the bomb bar has not run out yet");
            // The failure must follow within another 25 seconds, so the bomb runs out between 20
            // and 45 seconds after the theft.
            Step(play, "wait 25000", "\"PREP FAILED\"");
            Assert.False(play.Saw("error:"), play.Shown);
            Assert.Equal(Prep.MissionProgress.NotOnPrep1, Prep.Progress);
            // Failing must remove the stockade and the casino blip.
            Assert.False(stockade.Exists());
            Assert.Null(Prep.DeliverCasinoBlip);
            Prep.StartMission(true);
            play.Run("wait 100");
            // Started again, the prep is at WaitShard after 100 ms.
            Assert.Equal(Prep.MissionProgress.WaitShard, Prep.Progress);
            EndPrep();
        }

        [Fact]
        public void FourWheelsPrepIsCompleteOnceTheCratesAreLootedAndTheCopsLost()
        {
            var play = StartPrep();
            StealStockade(play);
            Runtime.Trace = true;
            // Reaching the bay must also set the respawn point inside, checked through the trace.
            Step(play, "goto 992.7562 -61.74032 74.56721; wait 2000", "subtitle: Pull up to the ~y~loading bay.", SetRespawn + "873.3304, -2273.992, -49, 86.89696)");
            Runtime.Trace = false;
            Step(play, "goto 857.499 -2272.716 -49.97997; wait 1500; press Enter; wait 100", "subtitle: Steal cash from the ~g~crates.");
            foreach (string crate in new[] { "817.504 -2283 -49.99976", "817.3618 -2259.2 -49.99994", "848.0743 -2259 -49.99389" })
                play.Run("goto " + crate, "wait 100", "press Context", "wait 4500");
            Assert.Equal(3, Prep.cratesLooted);
            Step(play, "goto 822.6874 -2272.772 -49.97987; wait 7000", "~w~looted all the ~g~crates", "subtitle: Lose the Cops.");
            // Looting all three crates must bring a three-star wanted level.
            Assert.Equal(3, Game.Player.WantedLevel);
            Step(play, "goto 822.6874 -1872.772 -49.97987; wait 11000", "\"Prep Complete\""); // 400 m from where the cops were called
            Assert.Equal(Prep.MissionProgress.PassShard, Prep.Progress);
            EndPrep();
        }

        static Play StartPlane()
        {
            EndPlane();
            var play = new Play();
            // Setting the case to 0 starts the plane mission; the helper then waits up to 30
            // seconds for case 2.
            PrisonBreakPlane.MissionCase = 0;
            Assert.True(play.Until(() => PrisonBreakPlane.MissionCase == 2, 30000));
            play.Run("wait 100");
            return play;
        }

        static void EndPlane()
        {
            // -1 is the idle case, as the cutscene test expects once the mission ends.
            PrisonBreakPlane.MissionCase = -1;
            PrisonBreakPlane.CleanUp(); // which leaves the plane, its blips and vagosAttack
            PrisonBreakPlane.Velum?.Delete(); PrisonBreakPlane.VelumBlip?.Delete(); PrisonBreakPlane.DeliverBlip?.Delete();
            // Set to null after deletion so that the null checks above skip them next time.
            PrisonBreakPlane.Velum = null; PrisonBreakPlane.VelumBlip = null; PrisonBreakPlane.DeliverBlip = null;
            PrisonBreakPlane.vagosAttack = 0;
            LosSantosHeists.pedlist.Clear(); // nothing empties the shared guard list, which the plane checks by index
            StepOut();
        }

        [Fact]
        public void PrisonBreakPlaneStartsWhenItsMissionCaseIsSetAndSendsThePlayerToTheAirfield()
        {
            var play = StartPlane();
            Step(play, "wait 0", "\"Prison Break - Plane\"", "subtitle: Go to ~y~McKenzie Airfield.");
            Assert.True(PrisonBreakPlane.AirfieldBlip.Exists() && PrisonBreakPlane.Velum.Exists());
            // The mission must spawn exactly 11 guards into the shared list.
            Assert.Equal(11, LosSantosHeists.pedlist.Count);
            EndPlane();
        }

        [Fact]
        public void PrisonBreakPlaneEndsWithItsCutsceneOnceTheGuardsAreDeadAndThePlaneDelivered()
        {
            var play = StartPlane();
            Step(play, "goto 2124 4793 40; wait 200", "subtitle: Steal the ~d~Velum.");
            Assert.All(LosSantosHeists.pedlist, p => Assert.True(p.AttachedBlip.Exists(), "each guard is armed and marked"));
            // ToArray turns the guard list into the params array that AttackAt takes.
            play.AttackAt("Pistol", LosSantosHeists.pedlist.ToArray());
            play.Run("wait 200");
            Assert.False(play.Saw("error:"), play.Shown);
            // With every guard shot, the mission must move on to case 4.
            Assert.Equal(4, PrisonBreakPlane.MissionCase);
            Step(play, Play.Goto(PrisonBreakPlane.Velum.Position) + "; wait 100; press Enter; wait 100", "subtitle: Deliver the ~b~Velum ~w~to the ~y~hangar.");
            Runtime.Trace = true;
            // Tracing is turned on so that the HUD natives called around the cutscene are
            // recorded.
            play.Run("goto 962 -2950 13", "wait 6000");
            Assert.Equal(-1, PrisonBreakPlane.MissionCase); // the cutscene over, idle again
            Assert.Equal("mph_pri_pla_ext", Cutscenes.CurrentCutsene);
            // The last call that turns the HUD on must come after the last call that turns it off,
            // so the HUD is shown again when the cutscene ends.
            Assert.True(play.Seen.FindLastIndex(l => l.Contains("DISPLAY_HUD(True")) > play.Seen.FindLastIndex(l => l.Contains("DISPLAY_HUD(False")), play.Shown);
            EndPlane();
        }
    }
}
