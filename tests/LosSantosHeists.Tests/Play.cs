using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GTA;
using ScriptHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LosSantosHeists.Tests
{
    /// <summary>
    /// Starts the mod's scripts in the host example, as the game would, in the test's game folder,
    /// and keeps the lines that a player would see. The world and the clock go on from one test to
    /// the next, as they do in the game when scripts are reloaded.
    /// </summary>
    public sealed class Play
    {
        public readonly List<string> Seen = new List<string>();
        public readonly Host Host;

        public Play()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Host.LinkBackslashNames(".");
            Runtime.Output = Seen.Add;
            Host = new Host(new[] { Assembly.Load("LanviTec"), Assembly.Load("LosSantosHeists") });
        }

        /// <summary>Runs the given input actions (wait, goto, press, key) to their end.</summary>
        public Play Run(params string[] input)
        {
            Host.Input(input);
            Host.Run();
            return this;
        }

        /// <summary>Runs frame by frame until the condition holds, for at most maxMs of game time.</summary>
        public bool Until(Func<bool> condition, int maxMs = 60000)
        {
            for (int waited = 0; !condition(); waited += Runtime.FrameMs)
            {
                if (waited >= maxMs) return false;
                Run("wait " + Runtime.FrameMs);
            }
            return true;
        }

        /// <summary>The input's goto to a place.</summary>
        public static string Goto(GTA.Math.Vector3 p) => FormattableString.Invariant($"goto {p.X} {p.Y} {p.Z}");

        /// <summary>Takes the weapon in hand, attacks at each target in turn (aim, press Attack) and puts the weapon away.</summary>
        public Play AttackAt(string weapon, params Entity[] targets)
        {
            Run("weapon " + weapon);
            foreach (Entity e in targets) Run(FormattableString.Invariant($"aim {e.Position.X} {e.Position.Y} {e.Position.Z}"), "press Attack", "wait 100");
            return Run("aim off", "weapon Unarmed");
        }

        public bool Saw(string text) => Seen.Any(l => l.Contains(text));

        public string Shown => string.Join("\n", Seen);
    }
}
