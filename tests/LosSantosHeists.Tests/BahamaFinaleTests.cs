/*
 * Runs the mod's scripts frame by frame through a Play, fed input lines such as goto, wait, press,
 * aim and weapon, and checks the Bahama Mamas finale and the pieces it sets up: the keypad hack,
 * the plasma cutter, the container lock and the basement trolleys. The mod keeps its progress in
 * static fields that outlive a test, so each test first sets the fields it relies on to a known
 * value, and the finale tests end in EndFinale. Until runs frames until a condition holds or its
 * time limit passes, and a failed assertion prints what the run showed. Tests that save the mod's
 * ini file write its earlier text back afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using Keypad_Hacking;
using LanviTec.Anims;
using LanviTec.Heists;
using LS_Heists;
using OnTheGoLooting;
using Xunit;
using Stage = LosSantosHeists.FinBahama.MissionCase;

namespace LosSantosHeists.Tests
{
    /// <summary>The Bahama Mamas finale, and the pieces it arms in the club and in the basement.</summary>
    public class BahamaFinaleTests
    {
        /// <summary>Starts the finale as the heist board's exit scene does, and runs it past its start wall.</summary>
        static Play StartFinale()
        {
            // An earlier test may have left the finale at any stage, so the stage is set idle
            // before the trigger below is set.
            FinBahama.MissionProgress = Stage.NotOnFinLoud;
            Bar.CAN_DRAW_TAKE = false; // as an earlier heist may have left it
            var play = new Play();
            Game.Player.Character.SetIntoVehicle(null, VehicleSeat.Any); // out of an earlier run's car
            // One frame at the origin lets the scripts tick once before the duffel and the trigger
            // are set.
            play.Run("goto 0 0 0", "wait 33");
            trollygrabs.AddDuffel();
            // Setting the trigger to 1 starts the finale. Until then runs frames for up to 30 s
            // until the gas stage is reached, and on timeout the assertion shows what was printed.
            FinBahama.TriggerBahamaFinLoud = 1;
            Assert.True(play.Until(() => FinBahama.MissionProgress == Stage.BZGas, 30000), play.Shown);
            // 100 ms more, so the start's texts and blips have been printed before the tests look
            // for them.
            play.Run("wait 100");
            return play;
        }

        /// <summary>Ends the finale as an abort does (its CleanUp), and leaves it idle.</summary>
        static void EndFinale(Play play)
        {
            // Stop raises Aborted on every running script, which ends the finale. The stage is
            // then set idle, so the next StartFinale begins from it.
            play.Host.Stop();
            FinBahama.MissionProgress = Stage.NotOnFinLoud;
        }

        /// <summary>
        /// Calls a per-tick piece between frames, as the finale's tick does, until done: first goes
        /// to the first frame, each to every frame.
        /// </summary>
        static bool Drive(Play play, Action step, Func<bool> done, int maxMs, string first = null, string each = null)
        {
            // The first pass always runs, even if done already holds, so step is called at least
            // once. Passes run at ms 0, 33, 66 and so on; with maxMs 100 they run at 0, 33, 66 and
            // 99, and the pass at 132 returns false.
            for (int ms = 0; ms == 0 || !done(); ms += 33)
            {
                if (ms > maxMs) return false;
                // Null first or each lines are dropped, so with neither given the pass runs only
                // the 33 ms wait.
                play.Run(new[] { ms == 0 ? first : null, each, "wait 33" }.Where(l => l != null).ToArray());
                step();
            }
            return true;
        }

        /// <summary>
        /// The vent blip is matched by its printed position, the same point the player then walks
        /// to and aims the gas at.
        /// </summary>
        [Fact]
        public void FinaleStartsFromTheBoardTriggerWithItsWallTakeObjectiveAndVentBlipAndTheGasInTheVentLeadsToTheDjSignal()
        {
            var play = StartFinale();
            try
            {
                Assert.True(play.Saw("\"The Bahama Mamas Heist\""), play.Shown);
                Assert.Contains(play.Seen, l => l.Contains("blip created") && l.Contains("X:-1381.83 Y:-618 Z:48.76"));
                Assert.True(play.Saw("subtitle: Go to the ~y~Bahama Mamas Nightclub."), play.Shown);
                Assert.True(play.Saw("ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME \"TAKE\""), play.Shown);
                Assert.True(play.Saw("help: Grab your stashed weapons"), play.Shown); // once no other help is on screen
                Assert.Single(World.GetNearbyProps(new Vector3(954.84f, -3009.2f, -48.5453789f), 1f, new Model("m23_2_prop_m32_container_01a"))); // the basement's vehicle container, once

                play.Run("goto -1381.83 -618 48.76", "wait 200");
                Assert.True(play.Saw("subtitle: Throw BZ Gas in the ~g~Air Vent."), play.Shown);
                // weapon BZGas gives the player 250 of the gas if they lack it and puts it in
                // hand. One Attack frame while aiming at the vent throws it; aim and weapon are
                // then put back so that later input fires nothing.
                play.Run("weapon BZGas", "aim -1381.83 -618 48.76", "press Attack", "wait 33", "aim off", "weapon Unarmed");
                Assert.True(play.Until(() => FinBahama.MissionProgress == Stage.StealMusic, 5000), play.Shown);
                Assert.True(FinBahama.Club1.IsDead, "the gas put the club to sleep");
                play.Run("wait 100");
                Assert.True(play.Saw("subtitle: Search for the club's DJ signal."), play.Shown);
                // The host prints an error line whenever a script fails to start or is aborted by
                // a throw, so none may appear.
                Assert.False(play.Saw("error:"), play.Shown);
            }
            finally { EndFinale(play); }
        }

        /// <summary>
        /// The preps and CURRENT are saved into the ini first, so the finale's end can be seen to
        /// reset them. The file's text is restored in finally.
        /// </summary>
        [Fact]
        public void DeliveringTheLootBanksTheTakeAndResetsTheBahamaPreps()
        {
            var play = StartFinale();
            string ini = File.ReadAllText("scripts/LosSantosHeists.ini");
            try
            {
                foreach (string prep in new[] { "PREP1", "PREP2", "PREP3", "PREP4" })
                    LosSantosHeists.scriptSettings.SetValue("BAHAMA", prep, true);
                LosSantosHeists.scriptSettings.SetValue("HEIST", "CURRENT", 1);
                LosSantosHeists.scriptSettings.Save();
                Bar.take = 1000000;
                // The bank is read here, so only what the finale pays counts.
                int bank = MPCash.Bank;

                // The stages from the vent to the basement have tests of their own: the finale is
                // put where both of the basement's exits put it (the player outside the club, the
                // cops' cap back at 5), delivering the loot.
                play.Run("goto -1390.415 -584.7747 30.23769", "wait 33");
                // The cap is set back to 5 by hand, as the basement's exits leave it, so that the
                // cops can set a wanted level once Deliver begins.
                Function.Call(Hash.SET_MAX_WANTED_LEVEL, 5);
                FinBahama.MissionProgress = Stage.Deliver;
                Assert.True(play.Until(() => play.Saw("subtitle: Lose the Cops."), 5000), play.Shown);
                Assert.True(Game.Player.WantedLevel >= 1 && FinBahama.CopsLostVL == 1, "wanted, the lost-cops line still to come");

                // Into the getaway, away from the cops, and wait them out.
                play.Run(Play.Goto(FinBahama.Getaway.Position), "wait 33", "press Enter", "wait 33");
                Assert.True(Game.Player.Character.IsInVehicle(FinBahama.Getaway));
                Assert.True(play.Until(() => FinBahama.Fox.IsInVehicle(FinBahama.Getaway), 40000), "Fox runs over and gets in");
                // mark limits the next check to lines printed after the getaway, so an earlier
                // deliver subtitle cannot pass it.
                int mark = play.Seen.Count;
                // Going far away and waiting 10.5 s keeps the player clear of the cops, and
                // World.Step lets cops give up on a player who keeps away.
                play.Run("goto -1000 -100 38", "wait 10500");
                Assert.True(play.Until(() => play.Seen.Skip(mark).Any(l => l.Contains("subtitle: Deliver the ~g~loot ~w~to the ~y~buyer.")), 2000), play.Shown);
                Assert.True(Game.Player.WantedLevel == 0 && FinBahama.CopsLostVL == -1, "lost, and the FIN_LOSE_COPS line played");

                play.Run("goto 1739.817 3284.7 40.14", "wait 100");
                // With a take of 1,000,000 the crew's cut here is 50,000.
                Assert.Equal(950000, FinBahama.TotalCashEarned); // the take less the crew's cut
                Assert.True(play.Until(() => FinBahama.MissionProgress == Stage.Wall, 10000), play.Shown);
                play.Run("wait 5000"); // the passed screen: nothing drags the player off the drop
                Assert.True(Game.Player.Character.Position.DistanceTo(new Vector3(1739.817f, 3284.7f, 40.14f)) < 5f, "left at the drop");
                Assert.True(play.Until(() => FinBahama.MissionProgress == Stage.CelebCut2, 60000), play.Shown);
                // The pay is already in the bank by the celebration cut. The same sum is checked
                // again at the end.
                Assert.Equal(bank + 950000, MPCash.Bank);
                Assert.True(play.Until(() => FinBahama.MissionProgress == Stage.NotOnFinLoud, 60000), play.Shown);

                Assert.True(play.Saw("\"ACTUAL TAKE\"") && play.Saw("ADD_TEXT_COMPONENT_FORMATTED_INTEGER 1000000"), play.Shown);
                Assert.True(play.Saw("ADD_TEXT_COMPONENT_FORMATTED_INTEGER 950000") && play.Saw("\"Total Cash Earned\""), play.Shown);
                Assert.Equal(bank + 950000, MPCash.Bank); // banked once
                Assert.Equal(0, Bar.take);
                Assert.Equal(0, FinBahama.TriggerBahamaFinLoud);
                var saved = ScriptSettings.Load("scripts/LosSantosHeists.ini");
                // Both lookups default to true, so the check passes only if the file holds the
                // preps as false.
                Assert.False(saved.GetValue("BAHAMA", "PREP1", true) || saved.GetValue("BAHAMA", "PREP4", true));
                // The finale's end sets CURRENT to 69. MENUKEY, which the test never touched,
                // keeps its F10.
                Assert.Equal(69, saved.GetValue("HEIST", "CURRENT", 0));
                Assert.Equal("F10", saved.GetValue("HEIST", "MENUKEY", ""));
                Assert.False(play.Saw("error:"), play.Shown);
            }
            finally
            {
                EndFinale(play);
                // The ini's text from before the test is written back even when an assertion
                // fails, since the test saved the preps and CURRENT into it.
                File.WriteAllText("scripts/LosSantosHeists.ini", ini);
            }
        }

        /// <summary>
        /// With EliteMin at 9 the run counts as under the elite time. A take of 3,550,000 pays
        /// 3,500,000, which is 50,000 less as in the test above, and the bank rises by that sum
        /// once.
        /// </summary>
        [Fact]
        public void FinaleUnderTheEliteTimePaysTheWallTotalOnceAndTheWallShowsTheElitePassed()
        {
            LanviTec.Scaleforms.TalmeraScaleforms.EliteMin = 9; // the time a first finale left
            var play = StartFinale();
            string ini = File.ReadAllText("scripts/LosSantosHeists.ini");
            try
            {
                Bar.take = 3550000;
                int bank = MPCash.Bank;
                FinBahama.MissionProgress = Stage.Deliver; // as in the test above
                play.Run("goto 1739.817 3284.7 40.14", "wait 100");
                // Only the drop and what follows are run. The passed screen and the cuts get up to
                // 120 s.
                Assert.True(play.Until(() => FinBahama.MissionProgress == Stage.NotOnFinLoud, 120000), play.Shown);

                Assert.True(play.Saw("\"ELITE CHALLENGE\"") && play.Saw("ADD_TEXT_COMPONENT_FORMATTED_INTEGER 3500000"), play.Shown);
                Assert.True(play.Saw("\"~g~Passed\"") && !play.Saw("\"~r~Failed\""), play.Shown);
                Assert.Equal(bank + 3500000, MPCash.Bank);
            }
            finally
            {
                EndFinale(play);
                File.WriteAllText("scripts/LosSantosHeists.ini", ini);
            }
        }

        /// <summary>Places the keypad as the finale does, allowed once the DJ's tracks are stolen, and starts the hack.</summary>
        static Play KeypadHackStarted(bool allowed = true)
        {
            var play = new Play();
            // The keypad is spawned as the finale places it. The player then stands at it,
            // slightly below its height, and presses Context.
            KeyPad_Hacking.SPAWN_KEYPAD(new Vector3(-1385.948f, -628.54f, 31.4f), 121.696f);
            KeyPad_Hacking.ExtraLootSwitch = 0;
            KeyPad_Hacking.AllowKeyPadHack = allowed;
            Bar.take = 0;
            play.Run("goto -1385.948 -628.54 31.0", "wait 33", "press Context", "wait 33");
            // HackSwitch 4 is the stage in which PressDigit acts. A hack that is not allowed is
            // left at its start, so the test can check it.
            if (allowed) Assert.True(play.Until(() => KeyPad_Hacking.HackSwitch == 4, 10000), play.Shown);
            return play;
        }

        /// <summary>Presses Attack as the keypad rolls onto a digit: the next one of the code that it drew, or a wrong one.</summary>
        static void PressDigit(Play play, bool right)
        {
            // last is the digit shown now, and next is the digit the code wants at the current
            // slot.
            int last = KeyPad_Hacking.ShownDigit, next = KeyPad_Hacking.Code[KeyPad_Hacking.CodeSlot];
            // The wait ends only when the shown digit changes, so a digit already on show is not
            // pressed. For a right press the new digit must equal next; for a wrong one it must
            // differ. Example: the slot wants 7 and 3 is shown; a right press waits for 7 to roll
            // on, and a wrong one takes the first new digit that is not 7.
            Assert.True(play.Until(() => { int d = KeyPad_Hacking.ShownDigit; bool hit = d != last && (d == next) == right; last = d; return hit; }, 5000), play.Shown);
            play.Run("press Attack", "wait 33");
        }

        /// <summary>
        /// Presses four right digits in a row, then waits 5.2 s so that the hack can reach its last
        /// stage.
        /// </summary>
        static void FourRightDigits(Play play)
        {
            for (int i = 0; i < 4; i++) PressDigit(play, true);
            play.Run("wait 5200");
        }

        /// <summary>
        /// A clean hack ends at HackSwitch 12, allows no second hack, and adds a skim of 50,000 to
        /// 99,999 to a take that KeypadHackStarted set to 0.
        /// </summary>
        [Fact]
        public void KeypadHackEntersTheCodeReachesTwelveAndSkimsTheAccounts()
        {
            var play = KeypadHackStarted();
            Assert.True(play.Saw("help: Press ~INPUT_CONTEXT~ to hack the ~g~Keypad"), play.Shown);

            FourRightDigits(play);
            Assert.Equal(12, KeyPad_Hacking.HackSwitch);
            Assert.False(KeyPad_Hacking.AllowKeyPadHack);
            Assert.InRange(Bar.take, 50000, 99999);
            Assert.True(play.Saw("skimmed the club's accounts"), play.Shown);
        }

        /// <summary>
        /// With the hack not allowed, pressing Context at the keypad and waiting 1.5 s neither
        /// starts the hack nor shows its help.
        /// </summary>
        [Fact]
        public void KeypadWaitsForTheFinaleToAllowTheHack()
        {
            var play = KeypadHackStarted(allowed: false);
            play.Run("wait 1500");
            Assert.Equal(0, KeyPad_Hacking.HackSwitch);
            Assert.False(play.Saw("to hack the ~g~Keypad"));
        }

        /// <summary>
        /// One wrong digit counts a strike, yet the code can still be finished, only without the
        /// skim. Three wrong digits in a new start lock the player out, set the hack back to 0,
        /// clear the USB and show the help again after the lockout subtitle.
        /// </summary>
        [Fact]
        public void KeypadWrongDigitsCostTheSkimAndThreeLockThePlayerOut()
        {
            var play = KeypadHackStarted();
            PressDigit(play, false);
            Assert.Equal(1, KeyPad_Hacking.Strikes);
            FourRightDigits(play);
            Assert.Equal(12, KeyPad_Hacking.HackSwitch);
            Assert.Equal(0, Bar.take);

            play = KeypadHackStarted();
            for (int i = 0; i < 3; i++) PressDigit(play, false);
            // 4.2 s lets the lockout play out before the state is read.
            play.Run("wait 4200");
            Assert.Equal(0, KeyPad_Hacking.HackSwitch);
            Assert.Null(KeyPad_Hacking.USB);
            // locked must be above 0, and the help must appear after that line, not only before
            // it.
            int locked = play.Seen.FindIndex(l => l.Contains("subtitle: The ~g~Keypad ~w~locked you out. Try again."));
            Assert.True(locked > 0, play.Shown);
            Assert.Contains(play.Seen.Skip(locked), l => l.Contains("help: Press ~INPUT_CONTEXT~ to hack the ~g~Keypad"));
            // AllowKeyPadHack is static, so it is put back to false for the tests that follow.
            KeyPad_Hacking.AllowKeyPadHack = false;
        }

        /// <summary>
        /// Drives DoPlasmaCutter through its CutIndex stages in four legs: Context to reach 4,
        /// Attack held every frame to reach 7, waiting to reach 11, then Context again to reach 14.
        /// </summary>
        [Fact]
        public void PlasmaCutterOverheatsButCutsTheDisplayAndTakesThePinkDiamond()
        {
            var play = new Play();
            FinBahama.PinkDiamondSpawn();
            Prop disp = FinBahama.disp, diam = FinBahama.diam;
            PlasmaCutter.CutIndex = 0;
            Bar.take = 0;
            play.Run(Play.Goto(disp.Position), "wait 33");
            Action step = () => PlasmaCutter.DoPlasmaCutter(disp, diam);

            Assert.True(Drive(play, step, () => PlasmaCutter.CutIndex == 4, 5000, first: "press Context"), play.Shown);
            bool overheated = false;
            // overheated is set on any frame of the held-trigger leg that shows CutIndex 5, since
            // that stage passes before the leg ends.
            Assert.True(Drive(play, () => { step(); overheated |= PlasmaCutter.CutIndex == 5; }, () => PlasmaCutter.CutIndex == 7, 12000, each: "press Attack"), play.Shown);
            Assert.True(overheated, "holding the trigger throughout overheats the cutter once; the cut goes on after it cools");
            Assert.True(Drive(play, step, () => PlasmaCutter.CutIndex == 11, 8000), play.Shown);
            Assert.True(Drive(play, step, () => PlasmaCutter.CutIndex == 14, 2000, first: "press Context"), play.Shown);
            // The pink diamond adds 1,300,000 to a take that started at 0.
            Assert.Equal(1300000, Bar.take);
            Assert.False(diam.IsVisible);
            Assert.True(play.Saw("stole the Pink Diamond"), play.Shown);
        }

        /// <summary>
        /// containerdrill1 is called once a frame. Context must move its switch from 0 to 1 within
        /// 100 ms, four passes of Drive. The drill then has up to 12 s to reach 3 and hide the
        /// lock.
        /// </summary>
        [Fact]
        public void ContainerLockIsCutAndTheContainerOpens()
        {
            var play = new Play();
            Prop con = World.CreateProp(new Model("tr_prop_tr_container_01a"), new Vector3(971.0000f, -3000.591f, -48.64703f), false, false);
            // The lock sits 1.309 m from the container along Y, at the same height, and the player
            // goes to the lock.
            Prop lockProp = World.CreateProp(new Model("tr_prop_tr_lock_01a"), new Vector3(971.0000f, -3001.9f, -48.64703f), false, false);
            TunersAnim.containerswitch1 = 0;
            play.Run(Play.Goto(lockProp.Position), "wait 33");
            Action step = () => TunersAnim.containerdrill1(con, lockProp);

            Assert.True(Drive(play, step, () => TunersAnim.containerswitch1 == 1, 100, first: "press Context"), play.Shown);
            Assert.True(Drive(play, step, () => TunersAnim.containerswitch1 == 3, 12000), play.Shown);
            Assert.False(lockProp.IsVisible);
            Assert.True(play.Saw("help: Press ~INPUT_CONTEXT~ to drill the lock off the container"), play.Shown);
        }

        /// <summary>Spawns a basement trolley with the finale's own spawner, and arms the grab as the finale does.</summary>
        static (Play, Prop) TrolleyArmed()
        {
            var play = new Play();
            // The list is cleared so that index 0 is the trolley spawned here.
            FinBahama.trollylist.Clear();
            // The spawner runs on the FinBahama instance that the host created, and draws the
            // trolley's model and loot.
            play.Host.Get<FinBahama>().trollyrandspawner(new Vector3(972.8383f, -3005.692f, -48.54053f), new Vector3(0f, 0f, 302.0612f));
            trollygrabs.mainindex = 0;
            Bar.take = 0;
            // The player stands 0.49 m from the trolley along Y, near enough to grab.
            play.Run("goto 972.8383 -3005.2 -48.54053", "wait 33");
            return (play, FinBahama.trollylist[0]);
        }

        /// <summary>
        /// The handful's worth follows the loot drawn: gold 60,000, cash 45,000, diamonds 80,000.
        /// Ten handfuls of gold make 600,000. A second Context after the grab starts nothing and
        /// adds nothing.
        /// </summary>
        [Fact]
        public void TrolleyGrabBagsTenHandfulsIntoTheTakeOnce()
        {
            var (play, trolly) = TrolleyArmed();
            Assert.Equal(new Model(FinBahama.rndstringtrolly), trolly.Model);
            // the loot that the spawner drew
            var (loot, handful) = new Dictionary<string, (string, int)> { ["Gold"] = ("~y~gold", 60000), ["Cash"] = ("~g~cash", 45000), ["Diamond"] = ("~b~diamonds", 80000) }[FinBahama.trollyblipstring];
            play.Run("press Context", "wait 33");
            // mainindex 1 means the press started the grab, and 0 again means the grab has ended.
            Assert.Equal(1, trollygrabs.mainindex);
            Assert.True(play.Until(() => trollygrabs.mainindex == 0, 15000), play.Shown);
            Assert.Equal(10 * handful, Bar.take);
            Assert.Null(trolly.AttachedBlip);
            Assert.True(play.Saw("help: Press ~INPUT_CONTEXT~ to grab the " + loot), play.Shown);

            play.Run("press Context", "wait 500");
            Assert.Equal(0, trollygrabs.mainindex);
            Assert.Equal(10 * handful, Bar.take);
        }

        /// <summary>
        /// 3.5 s into a grab mainindex is 4. Once the trolley is deleted, the grab must end within
        /// 1.5 s and add nothing after the frame that follows the delete.
        /// </summary>
        [Fact]
        public void TrolleyRemovedByTheFinaleMidGrabEndsTheGrab()
        {
            var (play, trolly) = TrolleyArmed();
            play.Run("press Context", "wait 3500");
            Assert.Equal(4, trollygrabs.mainindex);
            trolly.Delete();
            play.Run("wait 33");
            // The take is read after one frame, so a handful counted in that frame does not fail
            // the check.
            int take = Bar.take;
            play.Run("wait 1500");
            Assert.Equal(0, trollygrabs.mainindex);
            Assert.Equal(take, Bar.take);
        }
    }
}
