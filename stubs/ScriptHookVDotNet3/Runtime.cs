// Stand-in of the game's script API (ScriptHookVDotNet v3): the game's side that the host
// example drives. The clock, the input that falls due (and, after it, the world's step and the
// player's attack: World.Step, Combat), and the lines a player would see.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("ScriptHost")]
[assembly: InternalsVisibleTo("LosSantosHeists.Tests")]

namespace GTA
{
    /// <summary>Thrown inside a script that still waits a minute of game time after the input has ended: the run is over.</summary>
    internal class RunEndedException : Exception
    {
        public RunEndedException() : base("the input has ended") { }
    }

    internal static class Runtime
    {
        public const int FrameMs = 33;
        public static int GameTime;
        public static bool Trace;
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Raised for a key that goes down (true) or up (false) when it falls due.</summary>
        public static Action<Keys, bool> KeyEvent;
        /// <summary>The int that a scaleform movie's method returns: what the player picks on that screen (the input's `select N`); 0 unless set.</summary>
        public static int MovieReturnInt;
        /// <summary>The game's chance: a seeded pseudo-random sequence (seed 1, or the input's `seed N`).</summary>
        public static Random Chance = new Random(1);

        static readonly List<(int due, string verb, string arg)> pending = new List<(int, string, string)>();
        static int inputEnd = int.MaxValue;
        /// <summary>Each control held, with the last game time that it stays pressed.</summary>
        static readonly Dictionary<Control, int> pressed = new Dictionary<Control, int>();
        static readonly HashSet<Control> justPressed = new HashSet<Control>();
        static readonly HashSet<Control> released = new HashSet<Control>();
        static readonly HashSet<Keys> keys = new HashSet<Keys>();
        static readonly List<Keys> keysToRelease = new List<Keys>();
        static HashSet<string> lastFrame = new HashSet<string>(), thisFrame = new HashSet<string>();

        /// <summary>Reads the input actions, one a line, into a timeline of game time.</summary>
        public static void Load(IEnumerable<string> lines)
        {
            int at = GameTime;
            foreach (string raw in lines)
            {
                string line = (raw.IndexOf('#') >= 0 ? raw.Substring(0, raw.IndexOf('#')) : raw).Trim();
                if (line.Length == 0) continue;
                string[] parts = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                string verb = parts[0].ToLowerInvariant(), arg = parts.Length > 1 ? parts[1].Trim() : "";
                if (verb == "wait") at += int.Parse(arg);
                else if (verb == "goto" || verb == "press" || verb == "key" || verb == "hold" || verb == "select" || verb == "money" || verb == "seed" || verb == "weapon" || verb == "aim") pending.Add((at, verb, arg));
                else throw new FormatException("unknown input action: " + line);
            }
            inputEnd = at;
        }

        public static bool InputEnded => GameTime >= inputEnd && pending.Count == 0;
        public static int InputEnd => inputEnd;

        /// <summary>How long a script may go on waiting inside its handler once the input has ended.</summary>
        public const int Grace = 60000;

        /// <summary>Moves the clock one frame and delivers the input that falls due.</summary>
        public static void NextFrame(bool inWait = false)
        {
            if (inWait && InputEnded && GameTime >= inputEnd + Grace) throw new RunEndedException();
            GameTime += FrameMs;
            lastFrame = thisFrame;
            thisFrame = new HashSet<string>();
            released.Clear();
            foreach (var held in pressed.Where(p => p.Value < GameTime).ToList()) { released.Add(held.Key); pressed.Remove(held.Key); }
            justPressed.Clear();
            foreach (Keys k in keysToRelease) { keys.Remove(k); KeyEvent?.Invoke(k, false); }
            keysToRelease.Clear();
            while (pending.Count > 0 && pending[0].due < GameTime)
            {
                var (_, verb, arg) = pending[0];
                pending.RemoveAt(0);
                if (verb == "goto")
                {
                    string[] xyz = arg.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    ((Entity)Game.Player.Character.CurrentVehicle ?? Game.Player.Character).Position = new Math.Vector3(ParseFloat(xyz[0]), ParseFloat(xyz[1]), ParseFloat(xyz[2]));
                }
                else if (verb == "press" || verb == "hold")
                {
                    string[] held = arg.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    Control c = (Control)Enum.Parse(typeof(Control), held[0], true);
                    pressed[c] = verb == "press" ? GameTime : GameTime + int.Parse(held[1]) - 1;
                    justPressed.Add(c);
                }
                else if (verb == "select") MovieReturnInt = int.Parse(arg);
                else if (verb == "money") Game.Player.Money = int.Parse(arg);
                else if (verb == "seed") Chance = new Random(int.Parse(arg));
                else if (verb == "weapon") Game.Player.Character.Weapons.Own((WeaponHash)Enum.Parse(typeof(WeaponHash), arg, true));
                else if (verb == "aim") Combat.Aim = arg.ToLowerInvariant() == "off" ? (Math.Vector3?)null : ParseVector(arg);
                else
                {
                    Keys k = (Keys)Enum.Parse(typeof(Keys), arg, true);
                    keys.Add(k);
                    keysToRelease.Add(k);
                    KeyEvent?.Invoke(k, true);
                }
            }
            World.Step();
            Combat.Step();
        }

        static float ParseFloat(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

        static Math.Vector3 ParseVector(string s)
        {
            float[] xyz = s.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(ParseFloat).ToArray();
            return new Math.Vector3(xyz[0], xyz[1], xyz[2]);
        }

        public static bool IsPressed(Control c) => pressed.ContainsKey(c);
        public static bool IsJustPressed(Control c) => justPressed.Contains(c);
        public static bool IsJustReleased(Control c) => released.Contains(c);
        public static bool IsKeyDown(Keys k) => keys.Contains(k);

        /// <summary>Prints what a player would see, once while it stays on screen frame after frame.</summary>
        public static void Show(string kind, string text)
        {
            string line = kind + ": " + text;
            bool seen = lastFrame.Contains(line) || thisFrame.Contains(line);
            thisFrame.Add(line);
            if (!seen) Output($"[{GameTime,8}] {line}");
        }

        public static void TraceLine(string text)
        {
            if (Trace) Output($"[{GameTime,8}] native: {text}");
        }

        /// <summary>Clears the world, the clock and the input, for a new run.</summary>
        public static void Reset()
        {
            GameTime = 0;
            Chance = new Random(1);
            pending.Clear();
            inputEnd = int.MaxValue;
            MovieReturnInt = 0;
            pressed.Clear(); justPressed.Clear(); released.Clear(); keys.Clear(); keysToRelease.Clear();
            lastFrame.Clear(); thisFrame.Clear();
            World.Reset();
            UI.Screen.Reset();
            Combat.Reset();
        }
    }
}
