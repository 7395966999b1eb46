using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GTA;
using GTA.Math;
using LanviTec.Heists;
using NAudio.Wave;
using Xunit;
using P1 = LosSantosHeists.Prep1Bahama;
using P2 = LosSantosHeists.Prep2Bahama;
using P3 = LosSantosHeists.Prep3Bahama;
using P4 = LosSantosHeists.Prep4Bahama;
using VL = Voltlab.Voltlab;

namespace LosSantosHeists.Tests
{
    /// <summary>
    /// The Bahama Mamas preps, started as the heist board starts them (TriggerPrepN, FORCE_PREP3_START),
    /// the Voltlab hack and a voice line. Where a step waits on something the stand-in can't do (a
    /// vehicle driven or flown somewhere, a locked door tried), the test
    /// moves it on and says so.
    /// </summary>
    public class BahamaPrepTests : IDisposable
    {
        const string IniPath = "scripts/LosSantosHeists.ini";
        static readonly Vector3 Apartment = new Vector3(-777.8669f, 297.1473f, 85.7647f);
        readonly Play play = new Play();
        readonly string ini;
        readonly int bank;

        public BahamaPrepTests() { ini = File.ReadAllText(IniPath); EndAll(); bank = MPCash.Bank; }

        public void Dispose() { EndAll(); File.WriteAllText(IniPath, ini); }

        static void EndAll()
        {
            P1.CleanUp(); P1.MissionProgress = P1.MissionCase.NotOnPrep1;
            P2.CleanUp(); P2.MissionProgress = P2.MissionCase.NotOnPrep2;
            P2.PostOP = null; P2.PostOPDriver = null; P2.PostOPBlip = null; // its CleanUp leaves them
            P3.CleanUp(); P3.MissionProgress = P3.MissionCase.NotOnPrep3Loud;
            P4.CleanUp(); P4.MissionProgress = P4.MissionCase.NotOnPrep3Loud;
            LosSantosHeists.pedlist.Clear(); LosSantosHeists.ON_MISSION = false; iFruit.IS_ALLOW = false; VL.Active = false;
            Game.Player.WantedLevel = 0; Game.Player.Character.SetIntoVehicle(null, VehicleSeat.Any);
            // Each finale run leaves a car on prep 1's getaway spot (FinBahama.GetVehicleHash spawns one there).
            foreach (Vehicle left in World.entities.OfType<Vehicle>().Where(v => v.Position.DistanceTo(new Vector3(3062.7964f, -4720.22f, 14.840132f)) < 1f).ToList()) left.Delete();
        }

        /// <summary>Runs until cond; with realTime, sleeps a little each frame, as calls and voice lines end in real time.</summary>
        void Reach(Func<bool> cond, int maxMs = 60000, bool realTime = false) =>
            Assert.True(play.Until(() => cond() || (realTime && Sleep()), maxMs), play.Shown);
        static bool Sleep() { Thread.Sleep(2); return false; }

        void See(params string[] texts) { foreach (string t in texts) Assert.True(play.Saw(t), "not shown: " + t + "\n" + play.Shown); }
        void NoErrors() => Assert.False(play.Saw("error:"), string.Join("\n", play.Seen.Where(l => l.Contains("error:"))));

        /// <summary>The prep has ended (player free, no script aborted), paying cash and saving BAHAMA/prep only on a pass.</summary>
        void Ended(int cash, string prep)
        {
            Assert.Equal(cash, MPCash.Bank - bank);
            Assert.Equal(cash != 0, ScriptSettings.Load(IniPath).GetValue("BAHAMA", prep, false));
            Assert.False(LosSantosHeists.ON_MISSION);
            NoErrors();
        }

        void SentBackToApartment() => Assert.True(Game.Player.Character.Position.DistanceTo(Apartment) < 1f, Game.Player.Character.Position.ToString());

        // ---- Prep 1: the aircraft carrier ----

        void StartPrep1() { P1.TriggerPrep1 = 1; Reach(() => P1.MissionProgress == P1.MissionCase.GoToDingy && !iFruit.ON_CALL, realTime: true); play.Run("wait 100"); }

        [Fact]
        public void Prep1StartsFromTheBoardAndSendsThePlayerToTheDinghy()
        {
            StartPrep1();
            See("\"PREP 1 - GETAWAY VEHICLE\"", "\"INCOMING CALL\"", "subtitle: Go to the ~y~Dinghy.", "blip created: #" + P1.DingyBlip.Handle);
            Assert.True(LosSantosHeists.ON_MISSION && P1.Getaway.Exists() && P1.Getaway.LockStatus == VehicleLockStatus.Locked);
        }

        [Fact]
        public void Prep1OverTheCarrierToTheLaptopAndDeliveredPaysOutAndSavesPrep1AndTheGetaway()
        {
            StartPrep1();
            int drawn = P1.GetawayRNG; // the getaway car that the prep drew
            play.Run(Play.Goto(P1.Dingy.Position), "wait 100", "press Enter", "wait 100", "goto 3095.625 -4809.264 0.24", "wait 1000", "press Enter", "wait 100", "goto 3087.465 -4703.626 9.747", "wait 300",
                "goto 3086.832 -4698.77 26.28", "wait 300", "goto 3084.0205 -4686.083 26.9446", "wait 300", "press Context", "wait 300");
            See("subtitle: Go to the ~y~Aircraft Carrier.", "subtitle: Go to the ~y~top floor.", "subtitle: Take the ~y~stairs ~w~to the main deck.",
                "subtitle: Hack the ~g~laptop ~w~to disable the air defenses.", "help: Press ~INPUT_CONTEXT~ to hack the Laptop");
            // The hacking screen opens after the lead-in; the player finds the IP, then brute-forces the word (what they pick there: select).
            play.Run("wait 7000", "select 82", "press FrontendAccept", "wait 100", "select 84", "press FrontendAccept", "wait 100", "press FrontendAccept", "wait 100",
                "select 83", "press FrontendAccept", "wait 100", "select 86", "press FrontendAccept", "wait 100", "press FrontendAccept", "wait 100", "select 0");
            Reach(() => P1.MissionProgress == P1.MissionCase.Deliver, 90000); // the Cargobob collects the car and drops it off
            See("disabled the air defenses", "subtitle: Protect the ~b~Cargobob", "has collected the ~g~<C>" + P1.GetawayString);
            NoErrors();
            play.Run(Play.Goto(P1.Getaway.Position), "wait 100", "press Enter", "wait 100");
            Assert.True(Game.Player.Character.IsInVehicle(P1.Getaway));
            play.Run("goto -791.7532 334.4463 84.7203");
            Reach(() => P1.MissionProgress == P1.MissionCase.NotOnPrep1, realTime: true); // the delivery line plays out
            See("subtitle: Deliver the ~b~" + P1.GetawayString + " ~w~to your ~y~apartment.");
            Assert.False(play.Saw("PREP FAILED"));
            Ended(10500, "Prep1");
            Assert.Equal(drawn, ScriptSettings.Load(IniPath).GetValue("BAHAMA", "GETAWAY", -1));
        }

        [Fact]
        public void Prep1FailsWhenTheGetawayIsDestroyedAndResetsWithoutReward()
        {
            StartPrep1();
            int dinghyBlip = P1.DingyBlip.Handle;
            play.AttackAt("StickyBomb", P1.Getaway);
            Reach(() => P1.MissionProgress == P1.MissionCase.NotOnPrep1, 30000);
            See("\"The " + P1.GetawayString + " was destroyed\"", "blip deleted: #" + dinghyBlip + " ");
            SentBackToApartment();
            Assert.True(P1.DingyBlip == null && P1.TriggerPrep1 == 0);
            Ended(0, "Prep1");
        }

        // ---- Prep 2: the plasma cutter, North Yankton and the signal box ----

        void StartPrep2() { P2.TriggerPrep2 = 1; Reach(() => P2.MissionProgress == P2.MissionCase.GoToPOS, 30000); play.Run("wait 100"); }

        void RideBanditoToTheVan()
        {
            play.Run("goto -679.5 -2203.4 6.1", "wait 100", "press Context", "wait 100"); // takes the RC Bandito from the phone
            Reach(() => P2.MissionProgress == P2.MissionCase.AttackTruck, 20000);
            play.Run("wait 100");
        }

        [Fact]
        public void Prep2StartsFromTheBoardAndSendsThePlayerToTheVantagePoint()
        {
            StartPrep2();
            See("\"PREP 2 - PLASMA CUTTER\"", "subtitle: Go to the ~y~vantage point.", "blip created: #" + P2.GoToPOSBlip.Handle + " Standard at X:-679.554 Y:-2203.413");
            Assert.True(LosSantosHeists.ON_MISSION && SoundPlayer.waveout.PlaybackState == PlaybackState.Playing); // the briefing line
        }

        /// <summary>Rides the RC Bandito to the van, the van to LSIA and on to North Yankton, into the depot.</summary>
        void RideIntoTheDepot()
        {
            RideBanditoToTheVan();
            play.Run(Play.Goto(P2.PostOP.Position), "wait 100", "press Attack", "wait 100", "press Attack", "wait 7000");
            Vector3 rear = P2.PostOP.GetOffsetPosition(new Vector3(0f, -5f, -0.7f));
            play.Run(Play.Goto(rear), "wait 200");
            Assert.True(Game.Player.Character.IsInVehicle(P2.PostOP));
            Reach(() => P2.MissionProgress == P2.MissionCase.LoadNorthYankton, 90000); // the van drives to LSIA
            Assert.True(Game.Player.Character.Position.DistanceTo(new Vector3(5329.24f, -5183.677f, 82.7852f)) < 1f && Anims.JumpOutCrateActive);
            Reach(() => P2.MissionProgress == P2.MissionCase.GoInsideBank, 15000); // the player climbs out of the crate
            play.Run("wait 100", "goto 5308.5645 -5221.63 83.5302", "wait 100");
            Reach(() => P2.MissionProgress == P2.MissionCase.DoVoltlabHack, 5000);
        }

        /// <summary>Into the depot, takes out its guards (the first ones, with the weapon) and starts the signal box's hack.</summary>
        void RideToTheSignalBoxAndStartItsHack(string weapon = "Pistol", int guards = 5)
        {
            RideIntoTheDepot();
            // The guards at the box see the player: those taken out fall within the 5 s before they call it in.
            play.AttackAt(weapon, new[] { P2.SGuard1, P2.SGuard2, P2.SGuard3, P2.SGuard4, P2.SGuard5 }.Take(guards).Select(g => g.handle).ToArray());
            Anims.SignalBoxIndex = 0;
            play.Run("wait 100", "goto 5318.483 -5210.0 82.5186", "wait 100", "press Context", "wait 4500");
        }

        [Fact]
        public void Prep2RouteReachesNorthYanktonAndTheSignalBox()
        {
            StartPrep2();
            RideToTheSignalBoxAndStartItsHack();
            See("subtitle: Intercept the ~b~Post OP van.", "help: Press ~INPUT_ATTACK~ to trigger ~g~EMP", "help: Press ~INPUT_ATTACK~ to leave RC Bandito mode",
                "subtitle: Sneak inside the ~y~Post OP van.", "subtitle: Wait for the Post OP van to arrive at ~y~LSIA.", "subtitle: Head inside ~y~Bobcat Security Depot.",
                "subtitle: Hack into the bank's ~g~power system.", "help: Press ~INPUT_CONTEXT~ to hack the ~g~Signal Box");
            Assert.True(Anims.SignalBoxIndex == 4 && Voltlab.Voltlab.Active); // the box's hack runs
            NoErrors();
        }

        [Fact]
        public void Prep2FailsOnALostBanditoOrAlertedGuardsAndCanBePlayedAgain()
        {
            StartPrep2();
            RideBanditoToTheVan();
            P2.bandito.handle.Explode();
            Reach(() => P2.MissionProgress == P2.MissionCase.NotOnPrep2, 30000);
            play.Run("wait 100");
            See("\"RC Bandito Destroyed\"");
            SentBackToApartment();
            Ended(0, "Prep2");

            StartPrep2();
            RideIntoTheDepot(); // the guard facing the entry sees the player
            Reach(() => P2.MissionProgress == P2.MissionCase.NotOnPrep2, 30000);
            See("\"You alerted the guards\"");
            Ended(0, "Prep2");
            StartPrep2();
            NoErrors();
        }

        [Fact]
        public void Prep2EscapeFromNorthYanktonPaysOutAndSavesPrep2()
        {
            StartPrep2();
            RideToTheSignalBoxAndStartItsHack();
            WireToTheTarget();
            Reach(() => P2.MissionProgress == P2.MissionCase.FindBag, 20000); // the power goes off 10 s after the hack
            Vector3 bag = P2.PlasmaBag.Position;
            play.Run(Play.Goto(bag), "wait 100", "press Context", "wait 100");
            Reach(() => P2.MissionProgress == P2.MissionCase.LeaveBank, 5000);
            play.Run("goto 5318.198 -5184.65 82.5385", "wait 100");
            Reach(() => P2.MissionProgress == P2.MissionCase.Escape && P2.LSPDCut == 1, 10000);
            Reach(() => !P2.LSPDCutActive, 5000); // the police cut's shutter scene plays out
            play.Run("goto 4000 -4000 80", "wait 100");
            See("subtitle: Escape North Yankton.");
            Reach(() => P2.MissionProgress == P2.MissionCase.NotOnPrep2);
            Ended(11000, "Prep2");
        }

        [Fact]
        public void Prep2FailedWhileThePowerIsOffTurnsTheLightsBackOn()
        {
            StartPrep2();
            // Four guards are blown up, no shot fired: the fifth, looking away from the box, stays unaware.
            RideToTheSignalBoxAndStartItsHack("StickyBomb", 4);
            WireToTheTarget();
            Reach(() => P2.MissionProgress == P2.MissionCase.FindBag, 20000);
            Assert.True(World.Blackout);
            play.Run(Play.Goto(P2.SGuard5.handle.GetOffsetPosition(new Vector3(0f, 5f, 0f))), "wait 100"); // in front of the fifth
            Reach(() => P2.MissionProgress == P2.MissionCase.NotOnPrep2, 30000);
            See("\"You alerted the guards\"");
            Assert.False(World.Blackout);
            Ended(0, "Prep2");
        }

        // ---- Prep 3: the Bugstars van ----

        void StartPrep3() { P3.FORCE_PREP3_START(); Reach(() => P3.MissionProgress == P3.MissionCase.GoToApart && !iFruit.ON_CALL, realTime: true); play.Run("wait 100"); }

        [Fact]
        public void Prep3StartsFromTheBoardAndAsksForTheBugstarsVan()
        {
            StartPrep3();
            See("\"Prep 3 - Bugstars\"", "\"Yangy Young\"", "subtitle: Steal the ~b~Bugstars Van.", "blip created: #" + P3.VanBlip.Handle);
            Assert.Equal(VehicleLockStatus.Locked, P3.van.LockStatus);
        }

        [Fact]
        public void Prep3KeysVanAndGarageFightPayOutAndSavePrep3()
        {
            StartPrep3();
            LanviTec.Scaleforms.TalmeraScaleforms.drawShardSwitch = 0; // as a passed Prep 4 leaves it
            play.Run(Play.Goto(P3.van.Position), "wait 100", "press Enter", "wait 100"); // the van is locked
            Assert.Equal(P3.MissionCase.EnterApart, P3.MissionProgress);
            Vector3 key = P3.key.Position; // one of the spots that the prep draws
            play.Run("wait 100", "goto -107.5373 -9.018099 70.67085", "wait 100", Play.Goto(key), "wait 100", "press Context", "wait 3500");
            Assert.Equal(VehicleLockStatus.Unlocked, P3.van.LockStatus);
            play.Run(Play.Goto(P3.van.Position), "wait 100", "press Enter", "wait 100");
            Assert.Equal(3, Game.Player.WantedLevel);
            play.Run("goto -270.812 281.3745 89.23996", "wait 10500"); // the garage, over 300 m from where the cops were called: they give up
            Reach(() => P3.MissionProgress == P3.MissionCase.TakeOut, 20000);
            Assert.Equal(6, LosSantosHeists.pedlist.Count(p => p.IsAlive));
            play.AttackAt("Pistol", LosSantosHeists.pedlist.ToArray());
            play.Run("wait 100", "goto 519.874 -2639.3 -49.98002", "wait 100");
            Reach(() => P3.MissionProgress == P3.MissionCase.NotOnPrep3Loud, 40000);
            See("subtitle: Enter the ~y~Janitor's apartment.", "subtitle: Find the keys to break into the van.", "subtitle: Collect the ~g~keys.", "subtitle: Lose the Cops.",
                "subtitle: Deliver the ~b~Bugstars Van ~w~to ~y~Yangy's Garage.", "subtitle: Take out the ~r~Merryweather Goons.", "subtitle: Exit the ~y~Garage.",
                "\"You delivered the Bugstars Equipment\"");
            Ended(4000, "Prep3");
        }

        [Fact]
        public void Prep3FailsWhenTheVanIsDestroyedAndCanFailAgainOnTheNextAttempt()
        {
            StartPrep3();
            play.Run(Play.Goto(P3.van.Position), "wait 100", "press Enter", "wait 100", Play.Goto(P3.van.Position + new Vector3(0f, 18f, 0f))); // the van is locked
            Assert.Equal(P3.MissionCase.EnterApart, P3.MissionProgress);
            play.AttackAt("StickyBomb", P3.van);
            Reach(() => P3.MissionProgress == P3.MissionCase.NotOnPrep3Loud, 30000);
            See("\"The Bugstars Equipment was destroyed\"");
            SentBackToApartment();
            Assert.Null(P3.DoorBlip);
            Ended(0, "Prep3");

            play.Seen.Clear();
            StartPrep3();
            play.AttackAt("StickyBomb", P3.van);
            Reach(() => P3.MissionProgress == P3.MissionCase.NotOnPrep3Loud, 30000);
            See("\"The Bugstars Equipment was destroyed\"");
        }

        // ---- Prep 4: the cartel's weapons, and its intro line on the audio device ----

        void StartPrep4() { P4.TriggerPrep4 = 1; Reach(() => P4.MissionProgress == P4.MissionCase.GoToHideout, 30000); }

        [Fact]
        public void Prep4StartsFromTheBoardAndSendsThePlayerToTheHideout()
        {
            StartPrep4();
            play.Run("wait 100");
            See("\"Prep 4 - Weapons\"", "subtitle: Go to the ~y~bandit hideout.", "blip created: #" + P4.GoToHideBlip.Handle + " Standard at X:129.307 Y:-2197.671");
        }

        static bool IntroPlaying() => SoundPlayer.waveout.PlaybackState == PlaybackState.Playing;

        [Fact]
        public void Prep4IntroLinePlaysToItsEndBeforeYangyTexts()
        {
            int texts = iFruit.messages.Count;
            StartPrep4();
            Assert.Equal(PlaybackState.Playing, SoundPlayer.waveout.PlaybackState);
            var clock = Stopwatch.StartNew();
            bool textedWhilePlaying = false;
            Reach(() => (textedWhilePlaying |= IntroPlaying() && play.Saw("It's near Banning")) || !IntroPlaying() || clock.ElapsedMilliseconds > 10000, 600000, realTime: true);
            Assert.False(textedWhilePlaying);
            Assert.Equal(PlaybackState.Stopped, SoundPlayer.waveout.PlaybackState);
            play.Run("wait 100");
            See("\"It's near Banning beside the Maze Bank Arena.");
            Assert.StartsWith("It's near Banning", iFruit.messages.Skip(texts).Single()); // once
        }

        [Fact]
        public void Prep4WeaponsStashedPayOutAndSavePrep4()
        {
            StartPrep4();
            play.Run("wait 100", "goto 129.3069 -2197.671 5.053207", "wait 100", "goto 134.3954 -2204.097 7.514325", "wait 1200");
            Assert.Equal(5, LosSantosHeists.pedlist.Count(p => p.IsAlive));
            play.AttackAt("Pistol", LosSantosHeists.pedlist.ToArray());
            Vector3 bag = P4.bag.Position; // one of the spots that the prep draws
            play.Run("wait 100", Play.Goto(bag), "wait 100", "press Context", "wait 100");
            Assert.Equal(3, Game.Player.WantedLevel);
            play.Run("wait 100", "goto -1372.57 -641.093 27.67537", "wait 10500"); // far from where the cops were called: they give up
            Assert.Equal(0, Game.Player.WantedLevel);
            play.Run("press Context", "wait 1200");
            Reach(() => P4.MissionProgress == P4.MissionCase.LeaveArea, 5000);
            play.Run("wait 100", "goto -1000 -641 27", "wait 100");
            Reach(() => P4.MissionProgress == P4.MissionCase.NotOnPrep3Loud, 30000);
            See("subtitle: Enter the ~y~hideout.", "subtitle: Take out the ~r~bandits.", "subtitle: Search for the weapons.", "subtitle: Steal the ~g~weapons.", "subtitle: Lose the Cops.",
                "subtitle: Stash the ~g~weapons ~w~at the ~y~Bahama Mamas Nightclub.", "subtitle: Leave the area.", "\"You stashed weapons for the Bahama Mamas Heist - Finale\"");
            Ended(4000, "Prep4");
        }

        // ---- The Voltlab signal-box hack, started as Anims.CayoPericoBox starts it ----

        static readonly Dictionary<int, string> Wiring = new Dictionary<int, string> // one press a frame, from node 1
        {
            [1] = "Down Down Accept Up Accept Up Accept", // 2x10 + 3x2 + 5x1 = 31
            [2] = "Accept Down Down Accept Up Accept", // 6x1 + 8x10 + 5x2 = 96
            [3] = "Down Accept Down Accept Up Up Accept", // 2x2 + 1x10 + 5x1 = 19
        };

        /// <summary>Presses the wiring that meets the target the Voltlab drew, one press a frame.</summary>
        void WireToTheTarget() => play.Run(Wiring[VL.RNG].Split(' ').SelectMany(c => new[] { "press Frontend" + c, "wait 33" }).ToArray());

        [Fact]
        public void VoltlabConnectsWhenTheWiresMatchTheTarget()
        {
            VL.Active = true; VL.VoltlabSwitch = 0;
            play.Run("wait 33");
            Assert.Equal(1, VL.VoltlabSwitch);
            See("\"TARGET " + new[] { 0, 31, 96, 19 }[VL.RNG].ToString("000") + "\"");
            WireToTheTarget();
            Assert.Equal(5, VL.VoltlabSwitch);
            See("\"CONNECTED\"");
        }

        [Fact]
        public void VoltlabFailsWhenTheThirtySecondsRunOut()
        {
            VL.Active = true; VL.VoltlabSwitch = 0;
            play.Run("wait 29000");
            Assert.Equal(1, VL.VoltlabSwitch);
            play.Run("wait 1500");
            Assert.Equal(4, VL.VoltlabSwitch);
            See("\"FAILED\"");
        }
    }
}
