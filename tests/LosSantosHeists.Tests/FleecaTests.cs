/*
 * Plays the Fleeca job from start to finish through the Play host: the apartment's planning board,
 * the scope-out and Kuruma setups, and the finale with the bank CCTV, the vault drill and the
 * Cargobob escape. Setup helpers build on each other, from AtFleecaBoard to ScopeOutToGetIn,
 * KurumaToSteal or FinaleToFactory, then FinaleToCctv and FinaleToEscape, so each test starts at
 * the stage it checks. Assertions read the host's output lines, the static mission state, money
 * and RP, and the settings file reloaded from disk. NewPlay clears screen and trigger state at the
 * start, and Dispose stops the host, resets the static progress and restores the settings file.
 */
using System;
using System.IO;
using System.Linq;
using GTA;
using GTA.Math;
using LanviTec.Heists;
using LanviTec.Scaleforms;
using Xunit;

namespace LosSantosHeists.Tests
{
    /// <summary>
    /// The Fleeca job, started from the planning board in the Eclipse Towers apartment: the scope-out
    /// and Kuruma setups, and the finale with the vault drill.
    /// </summary>
    public class FleecaTests : IDisposable
    {
        static readonly string Ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scripts", "LosSantosHeists.ini");
        /// <summary>
        /// Each test gets its own instance, so this is the file as it was before that test; Dispose
        /// writes it back.
        /// </summary>
        readonly string savedIni = File.ReadAllText(Ini);
        /// <summary>
        /// Null until NewPlay runs, which is why Dispose uses the null-conditional stop.
        /// </summary>
        Play play;

        /// <summary>Ends whatever job the test left running and puts the settings file back.</summary>
        public void Dispose()
        {
            // Tracing is set by TrafficHeldOff and the drill test; it is switched off in case a
            // test failed with it on.
            Runtime.Trace = false;
            play?.Host.Stop(); // as the game ends the scripts: their Aborted cleans up
            // Stopping the host lets each script clean up, and the progress is then set to the
            // idle cases so the next test can start the setups again.
            FleecaScopeOut.MissionProgress = FleecaScopeOut.MissionCase.NotOnFleecaScopeOut;
            FleecaKuruma.MissionProgress = FleecaKuruma.MissionCase.NotOnFleecaKuruma;
            FleecaFin.MissionProgress = FleecaFin.MissionCase.NotOnFleecaFin;
            FleecaDrill.Index = -1;
            EclipseTowers.index = -1;
            // The phone is left disallowed and the player off mission.
            LosSantosHeists.ON_MISSION = iFruit.IS_ALLOW = false;
            File.WriteAllText(Ini, savedIni);
        }

        void NewPlay()
        {
            play = new Play();
            Game.Player.Character.SetIntoVehicle(null, VehicleSeat.Any); // out of an earlier run's car
            // The three triggers are static, so one test's start would otherwise carry into the
            // next.
            FleecaScopeOut.TriggerScopeOut = FleecaKuruma.TriggerFleecaKuruma = FleecaFin.TriggerFleecaFin = 0;
            // -1 marks no passed or failed screen, so one from an earlier test cannot be counted
            // as shown.
            TalmeraScaleforms.missionfailedscreen = TalmeraScaleforms.missionpassedscreen = TalmeraScaleforms.preppassedscreen = -1;
            TalmeraScaleforms.scaleformshowing = false;
        }

        /// <summary>Walks into the owned apartment (the map's doors stand there) and takes the planning board.</summary>
        void AtFleecaBoard(bool prepsDone = false)
        {
            NewPlay();
            LosSantosHeists.scriptSettings.SetValue("HEIST", "CURRENT", 0); // the Fleeca job is the chosen heist
            LosSantosHeists.scriptSettings.SetValue("CHEATS", "SOPHCHEAT", false);
            LosSantosHeists.PLAYER_OWNS_ECLIPSE = true;
            // The setups done decide what the board offers: false gives the two setups, true gives
            // the finale.
            LosSantosHeists.FleecaScopeOut = LosSantosHeists.FleecaKuruma = prepsDone;
            // The Bahama flags are cleared so the board shows the Fleeca plan and the board is not
            // already taken.
            EclipseTowers.IS_PLAN_BAHAMA = EclipseTowers.IS_ON_BAHAMA_FIN = EclipseTowers.CONTROLLING_HEI = false;
            OGHeistBoard.Controls = 0;
            EclipseTowers.index = 0; // as entering LS Heists freemode sets it
            // After walking in at the door there is a fixed 8-second wait for the entry, then the
            // player goes to the board and presses Context.
            play.Run("goto -777.2805 312.860 84.71805", "wait 8000", "goto -761.5 332.5 195.7", "wait 100", "press Context", "wait 100");
        }

        /// <summary>
        /// On failure the last 30 output lines are shown; with fewer than 30, Skip gets a negative
        /// count and every line is shown.
        /// </summary>
        void Until(Func<bool> condition, int maxMs = 60000) => Assert.True(play.Until(condition, maxMs), string.Join("\n", play.Seen.Skip(play.Seen.Count - 30)));

        /// <summary>
        /// Loaded again on each use, so each read sees the file as it is on disk at that moment.
        /// </summary>
        static ScriptSettings SavedSettings => ScriptSettings.Load(Ini);

        void GetIn(Vehicle vehicle)
        {
            // The player goes to the vehicle's position and presses Enter once; 300 ms is allowed
            // for getting in.
            play.Run(Play.Goto(vehicle.Position), "wait 100", "press Enter", "wait 300");
            Assert.True(Game.Player.Character.IsInVehicle(vehicle));
        }

        void ScopeOutToGetIn()
        {
            AtFleecaBoard();
            // The first row is the scope-out, so accepting at once starts it.
            play.Run("press FrontendAccept");
            Until(() => play.Saw("subtitle: Get in ~d~Lester's car."));
        }

        [Fact]
        public void ScopeOutStartsFromPlanningBoardAndSendsPlayerToLestersCar()
        {
            ScopeOutToGetIn();
            Assert.True(play.Saw("\"The Fleeca Job - Scope Out\""));
            // The objective is tied to the car through its blip's name.
            Assert.Equal("Lester's car", FleecaScopeOut.LesterCar.AttachedBlip.Name);
            Assert.Equal("mph_tut_int", Cutscenes.CurrentCutsene); // the briefing at the board
            // Starting the setup puts the player on mission.
            Assert.True(LosSantosHeists.ON_MISSION);
        }

        [Fact]
        public void ScopeOutShowsBankFootageAndOnDeliverySavesProgressAndReturnsToBoardForTheKuruma()
        {
            ScopeOutToGetIn();
            GetIn(FleecaScopeOut.LesterCar);
            play.Run("goto -2974.804 482.0016 14.27723"); // the bank: Lester shows its CCTV footage
            // The footage is shown at the bank, then the setup moves on to the factory stage.
            Until(() => FleecaScopeOut.MissionProgress == FleecaScopeOut.MissionCase.GoToFac);
            Assert.True(play.Saw("\"CAM: 07\""));
            play.Run("goto 710.1364 -979.1141 23.12853", "wait 300", "press Enter", "wait 100"); // the factory: Paige and the Granger
            GetIn(FleecaScopeOut.Granger);
            Assert.True(play.Saw("subtitle: Deliver the ~d~Granger ~w~to the ~y~garage."));
            // The Granger is driven to the garage, which ends the setup.
            play.Run("goto -796.1212 311.7817 84.72735");
            Until(() => FleecaScopeOut.MissionProgress == FleecaScopeOut.MissionCase.NotOnFleecaScopeOut);
            Assert.True(play.Saw("\"PASSED\""));
            // Both the saved file and the in-memory flag record the scope-out as done.
            Assert.True(SavedSettings.GetValue("FLEECA", "SCOPEOUT", false) && LosSantosHeists.FleecaScopeOut);
            Assert.False(SavedSettings.GetValue("FLEECA", "KURUMA", true)); // the rest of the file is kept
            Assert.False(LosSantosHeists.ON_MISSION);
            // A passed setup puts the player back inside with the board already in control.
            Assert.True(EclipseTowers.index == 2 && EclipseTowers.CONTROLLING_HEI, "back at the planning board");
            Assert.Equal("mph_tut_mid", Cutscenes.CurrentCutsene);
            play.Run("press FrontendDown", "wait 100", "press FrontendAccept"); // the Kuruma, in the same sitting
            Until(() => play.Saw("subtitle: Steal the ~d~Kuruma."));
            play.Run("wait 100");
            GetIn(FleecaKuruma.Kuruma); // one Enter: the player stands where the Granger was deleted
            // Getting into the Kuruma arms the lot's guards.
            GuardsArmed();
        }

        /// <summary>Taking the Kuruma arms this run's 15 guards on the lot, and nobody else.</summary>
        static void GuardsArmed() =>
            Assert.True(LosSantosHeists.pedlist.Count == 15 && LosSantosHeists.pedlist.All(p => p.Exists() && p.AttachedBlip?.Color == BlipColor.Red));

        [Fact]
        public void ScopeOutFailsWhenLestersCarIsDestroyed()
        {
            ScopeOutToGetIn();
            // Destroying Lester's car ends the setup with a fail.
            play.AttackAt("StickyBomb", FleecaScopeOut.LesterCar);
            Until(() => FleecaScopeOut.MissionProgress == FleecaScopeOut.MissionCase.NotOnFleecaScopeOut);
            Assert.True(play.Saw("\"Lester's car was destroyed\""), play.Shown);
            // After the fail the player is put back within 1 m of this point.
            Assert.True(Game.Player.Character.Position.DistanceTo(new Vector3(-777.8669f, 297.1473f, 85.7647f)) < 1f);
            Assert.False(LosSantosHeists.ON_MISSION);
        }

        void KurumaToSteal()
        {
            AtFleecaBoard();
            // One press down picks the second row, the Kuruma setup.
            play.Run("press FrontendDown", "wait 100", "press FrontendAccept");
            Until(() => play.Saw("subtitle: Steal the ~d~Kuruma."));
            // A short wait before the helpers that follow look up the Kuruma.
            play.Run("wait 100");
        }

        [Fact]
        public void KurumaStartsFromPlanningBoardWithTheStealObjective()
        {
            KurumaToSteal();
            Assert.True(play.Saw("\"The Fleeca Job - Kuruma\""));
            Assert.Equal("Kuruma", FleecaKuruma.Kuruma.AttachedBlip.Name);
            Assert.True(LosSantosHeists.ON_MISSION);
        }

        [Fact]
        public void KurumaTakenPaysRpAndDeliveredToFactorySavesProgress()
        {
            KurumaToSteal();
            int rp = LosSantosHeists.CurrentXP;
            GetIn(FleecaKuruma.Kuruma);
            // Getting into the Kuruma pays 500 RP at once, and the new total is written to the
            // file.
            Assert.Equal(rp + 500, LosSantosHeists.CurrentXP);
            Assert.Equal(rp + 500, SavedSettings.GetValue("PROFILE", "RP", 0));
            Assert.True(play.Saw("help: Damaging the vehicle will reduce the cash earned"));
            play.Run("goto 692.9997 -1005.743 21.87957");
            // Delivering it at the factory ends the setup.
            Until(() => FleecaKuruma.MissionProgress == FleecaKuruma.MissionCase.NotOnFleecaKuruma);
            Assert.True(play.Saw("\"PASSED\""));
            Assert.True(SavedSettings.GetValue("FLEECA", "KURUMA", false) && LosSantosHeists.FleecaKuruma);
            // The pass plays the Kuruma's outro cutscene.
            Assert.Equal("mph_tut_car_ext", Cutscenes.CurrentCutsene);
            Assert.False(LosSantosHeists.ON_MISSION);
        }

        [Fact]
        public void KurumaDestroyedFailsTheSetupAndTheRetryStaysOnMissionToItsPass()
        {
            KurumaToSteal();
            GetIn(FleecaKuruma.Kuruma);
            Vector3 kuruma = FleecaKuruma.Kuruma.Position;
            // The player gets out and stands 18 m back on Y before the car is blown up.
            play.Run("press Enter", "wait 300", Play.Goto(kuruma - new Vector3(0f, 18f, 0f)));
            play.AttackAt("StickyBomb", FleecaKuruma.Kuruma);
            // The mark is where the fail starts, so the blip check below covers only the fail and
            // the retry.
            int mark = play.Seen.Count;
            // Each poll ANDs in ON_MISSION, so a single moment off mission turns this false for
            // good.
            bool onMission = true;
            // The fail must bring the setup back to its steal stage, which is a retry and not an
            // end.
            Until(() => { onMission &= LosSantosHeists.ON_MISSION; return play.Saw("\"The Kuruma was destroyed\"") && FleecaKuruma.MissionProgress == FleecaKuruma.MissionCase.StealKuruma; });
            Assert.False(play.Saw("error:"), play.Shown);
            // The retry puts the player within 1 m of this point.
            Assert.True(Game.Player.Character.Position.DistanceTo(new Vector3(-1055.931f, -764.3635f, 19.24731f)) < 1f);
            Assert.True(FleecaKuruma.Kuruma.Exists() && FleecaKuruma.Kuruma.IsAlive, "a new Kuruma waits on the lot");
            play.Run("wait 100");
            GetIn(FleecaKuruma.Kuruma);
            GuardsArmed();
            play.Run("goto 692.9997 -1005.743 21.87957");
            // Stops early when ON_MISSION first drops, instead of waiting out the full minute.
            Until(() => FleecaKuruma.MissionProgress == FleecaKuruma.MissionCase.NotOnFleecaKuruma || !(onMission &= LosSantosHeists.ON_MISSION));
            Assert.True(onMission && LosSantosHeists.FleecaKuruma, "on mission until the retry passed");
            // FindIndex searches from the mark; if no PASSED line follows, it gives -1 and
            // GetRange throws, which fails the test.
            int passed = play.Seen.FindIndex(mark, l => l.Contains("\"PASSED\""));
            // Between the fail and the pass, no blip is created at the apartment door.
            Assert.DoesNotContain(play.Seen.GetRange(mark, passed - mark), l => l.Contains("blip created: ") && l.Contains("X:-777.281 Y:312.86")); // the apartment waits
        }

        bool TrafficHeldOff()
        {
            // Clearing Seen means only this frame's trace is checked, and later Saw calls in the
            // same test see nothing from before.
            play.Seen.Clear();
            // Tracing for 100 ms logs the native calls, among them the traffic density set each
            // frame.
            Runtime.Trace = true;
            play.Run("wait 100");
            Runtime.Trace = false;
            return play.Saw("SET_VEHICLE_DENSITY_MULTIPLIER_THIS_FRAME(0)");
        }

        void FinaleToFactory()
        {
            AtFleecaBoard(prepsDone: true);
            // With both setups done, the first row is the finale.
            play.Run("press FrontendAccept");
            Until(() => play.Saw("subtitle: Go to ~y~Lester's Factory."));
        }

        void FinaleToCctv(bool outWhileTheAppRuns = false)
        {
            FinaleToFactory();
            // The player goes to the factory and waits 300 ms before getting into the finale
            // Kuruma.
            play.Run("goto 715.6254 -984.0611 23.15436", "wait 300");
            GetIn(FleecaFin.Kuruma);
            // At the bank, FrontendAccept runs Lester's app that unlocks the vault.
            play.Run("goto -2974.804 482.0016 14.27723", "wait 300", "press FrontendAccept");
            if (outWhileTheAppRuns) play.Run("wait 500", "press Enter", "wait 8000", "press Enter"); // back in once the app is done
            // The mask stage is reached only when the app has finished, so up to 30 seconds are
            // allowed.
            Until(() => FleecaFin.MissionProgress == FleecaFin.MissionCase.Mask, 30000);
            // The player gets out, Context puts on the mask, and the player walks into the bank,
            // where the CCTV stage starts.
            play.Run("press Enter", "wait 100", "press Context", "wait 1000", "goto -2965.91 482.935 14.713");
            Until(() => FleecaFin.MissionProgress == FleecaFin.MissionCase.CCTV, 5000);
            play.Run("wait 100");
        }

        /// <summary>The bank's four CCTV cameras, on the map.</summary>
        static Prop[] BankCameras => World.GetNearbyProps(new Vector3(-2961f, 481f, 16f), 8f, new Model("hei_prop_bank_cctv_01"), new Model("hei_prop_bank_cctv_02"));

        /// <summary>Drills the deposit box open: the host's input taps a control for one frame, so each push drills one frame.</summary>
        void FinaleToEscape()
        {
            FinaleToCctv();
            // Shooting every camera moves the finale on to the stage where the player goes to the
            // box.
            play.AttackAt("Pistol", BankCameras);
            Until(() => FleecaFin.MissionProgress == FleecaFin.MissionCase.Goto, 1000);
            FleecaDrill.Pin = 0; // nothing sets it back after an earlier drill
            // Context at the deposit box starts the drill, whose help text marks stage 2.
            play.Run("goto -2952.47 484.8182 15.907", "wait 300", "press Context");
            Until(() => play.Saw("help: Use ~INPUT_ATTACK~ to control the drill power."), 10000);
            // Drilling stops as soon as the drill leaves stage 2; 2100 pushes of 66 ms each allow
            // about 139 seconds.
            for (int push = 0; push < 2100 && FleecaDrill.Index == 2; push++)
                play.Run("press Attack", "press MoveUpOnly", "wait 66");
            // Once the box is open, the finale moves on to the Up stage.
            Until(() => FleecaFin.MissionProgress == FleecaFin.MissionCase.Up, 3000);
            play.Run("wait 100");
        }

        [Fact]
        public void FinaleStartsFromHeistBoardWithTrafficHeldOffAndTheFactoryObjective()
        {
            FinaleToFactory();
            Assert.True(play.Saw("Standard at X:715.625 Y:-984.061"), play.Shown); // the factory's blip
            // The finale Kuruma carries a fixed plate.
            Assert.Equal("SOPHDRIL", FleecaFin.Kuruma.Mods.LicensePlate);
            Assert.True(LosSantosHeists.ON_MISSION);
            // While the finale runs, traffic density is set to 0 each frame.
            Assert.True(TrafficHeldOff());
        }

        [Fact]
        public void FinaleRetriedAfterAFailOpensTheVaultWithLestersAppAgainThenTheMaskedCrewTakesOnTheCctv()
        {
            FinaleToCctv();
            play.AttackAt("StickyBomb", FleecaFin.Kuruma); // the first attempt fails in the bank
            Until(() => FleecaFin.MissionProgress == FleecaFin.MissionCase.NotOnFleecaFin);
            // The second run gets out of the Kuruma while the app runs and back in after it.
            FinaleToCctv(outWhileTheAppRuns: true);
            Assert.True(play.Saw("\"ACTIVATE?\"") && play.Saw("\"UNLOCKING\""), play.Shown);
            // Equipping the mask sets the static MASK_ON flag.
            Assert.True(play.Saw("subtitle: Equip a mask.") && TheAgencyHeist.MASK_ON);
            Assert.True(play.Saw("subtitle: Take out the ~r~CCTV."));
            // A camera shot out in an earlier test stays so (the map is not streamed in again): it gets no blip.
            Assert.Equal(4, BankCameras.Count(c => c.AttachedBlip?.Name == "CCTV" || c.HasBeenDamagedBy(Game.Player.Character)));
        }

        [Fact]
        public void DrillOpensTheDepositBoxAndTheEscapeStartsWithTheTakeAndFourStars()
        {
            // The take is static and may hold earlier runs' money, so only the gain is checked.
            int take = Bar.take;
            FinaleToEscape();
            // Stage 6 is where the drill ends up once the box is open.
            Assert.Equal(6, FleecaDrill.Index);
            Assert.Equal(-1, FleecaDrill.Pin); // all four pins broke on the way
            // The drill object is cleared when drilling ends.
            Assert.Null(FleecaDrill.drill);
            // Opening the box adds 550,000 to the take.
            Assert.Equal(take + 550000, Bar.take);
            // The escape starts with four wanted stars.
            Assert.Equal(4, Game.Player.WantedLevel);
            Assert.True(play.Saw("Standard at X:-2680.03 Y:2464.771 Z:27"), play.Shown); // the pick-up point
        }

        [Fact]
        public void DrillOverheatingJamsItThenItCoolsAndDrillsOn()
        {
            // The drill runs on its own here: there is no board and no mission.
            NewPlay();
            FleecaDrill.START_DRILL(); // as the finale's drill stage does on Context
            // Stage 2 is where the drill can be pushed, and heat can build.
            Until(() => FleecaDrill.Index == 2, 10000);
            FleecaDrill.drilltemp = 0.55f; // the heat of a long push, which one-frame taps can't build up
            // Tracing logs the animation that plays during the jam.
            Runtime.Trace = true;
            play.Run("wait 1200"); // half the jam clip
            Assert.True(play.Saw("\"drill_straight_fail\""), play.Shown);
            // After the jam the drill is back at stage 2 and its heat is reset to 0.
            Assert.Equal(2, FleecaDrill.Index);
            Assert.Equal(0f, FleecaDrill.drilltemp);
        }

        [Fact]
        public void FinaleFailsWhenTheKurumaIsDestroyedPaysConsolationAndLetsTrafficBack()
        {
            FinaleToFactory();
            // Bank and RP are read before the fail so that only the payment for the fail is
            // compared.
            int bank = MPCash.Bank, rp = LosSantosHeists.CurrentXP;
            play.AttackAt("StickyBomb", FleecaFin.Kuruma);
            Until(() => FleecaFin.MissionProgress == FleecaFin.MissionCase.NotOnFleecaFin);
            Assert.True(play.Saw("\"The Kuruma was destroyed\""), play.Shown);
            // The fail pays 200 to the bank and 100 RP.
            Assert.Equal((bank + 200, rp + 100), (MPCash.Bank, LosSantosHeists.CurrentXP));
            Assert.False(LosSantosHeists.ON_MISSION);
            // After the fail, traffic density is no longer set to 0.
            Assert.False(TrafficHeldOff());
        }

        [Fact]
        public void FinaleFailsWhenTheKurumaLeavesTheCargobobBehind()
        {
            FinaleToEscape();
            int bank = MPCash.Bank, rp = LosSantosHeists.CurrentXP;
            GetIn(FleecaFin.Kuruma);
            play.Run("goto -2695.24 2431.744 25.6"); // 50 m short of the waiting Cargobob
            // Waits until FleecaFin.bParam0 exists and is no longer frozen in place.
            Until(() => FleecaFin.bParam0 != null && !FleecaFin.bParam0.IsPositionFrozen, 5000);
            // Driving north to Y 2700 leaves the Cargobob behind until the time runs out.
            play.Run("goto -2695.24 2700 25.6");
            Until(() => FleecaFin.MissionProgress == FleecaFin.MissionCase.NotOnFleecaFin);
            Assert.True(play.Saw("\"You did not reach the Cargobob in time\""), play.Shown);
            // This fail pays 2000 to the bank and 1000 RP.
            Assert.Equal((bank + 2000, rp + 1000), (MPCash.Bank, LosSantosHeists.CurrentXP));
        }

        [Fact]
        public void FinalePassedUnderEightMinutesPaysTheEliteTakeAndResetsTheFleecaProgress()
        {
            FinaleToEscape();
            int bank = MPCash.Bank, rp = LosSantosHeists.CurrentXP;
            GetIn(FleecaFin.Kuruma);
            play.Run("goto -2695.24 2381.744 25.6", "wait 100"); // under the waiting Cargobob, which hooks the Kuruma
            // The hook starts the closing cutscene stage, which must come within 10 seconds,
            // before the mission ends.
            Until(() => FleecaFin.MissionProgress == FleecaFin.MissionCase.Cut, 10000);
            Until(() => FleecaFin.MissionProgress == FleecaFin.MissionCase.NotOnFleecaFin);
            Assert.True(play.Saw("\"ELITE CHALLENGE\"") && play.Saw("\"Complete in under 8:00\"") && play.Saw("\"PASSED\""), play.Shown);
            // A line ending in a quoted minutes:seconds value without "under" is the time taken,
            // not the challenge's limit.
            Assert.Contains(play.Seen, l => System.Text.RegularExpressions.Regex.IsMatch(l, "\"[0-9]+:[0-9]{2}\"$") && !l.Contains("under")); // the time taken
            // The elite pass pays 650,000 to the bank and 15,000 RP.
            Assert.Equal((bank + 650000, rp + 15000), (MPCash.Bank, LosSantosHeists.CurrentXP));
            ScriptSettings saved = SavedSettings;
            // Both setups are cleared on disk, and Current is saved as 69, the value that gives
            // the heist list.
            Assert.False(saved.GetValue("FLEECA", "SCOPEOUT", true) || saved.GetValue("FLEECA", "KURUMA", true));
            Assert.Equal(69, saved.GetValue("HEIST", "CURRENT", 0));
            Assert.False(LosSantosHeists.FleecaScopeOut || LosSantosHeists.FleecaKuruma, "the board offers the setups again");
        }
    }
}
