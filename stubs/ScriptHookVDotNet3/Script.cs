// Stand-in of the game's script API (ScriptHookVDotNet v3): the base class of every script.
using System;
using System.IO;
using System.Windows.Forms;

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event EventHandler Aborted;

        public int Interval { get; set; }
        public string Name => GetType().FullName;
        public string Filename { get; internal set; }
        public bool IsRunning { get; internal set; } = true;

        ScriptSettings settings;
        public ScriptSettings Settings => settings ?? (settings = ScriptSettings.Load(Path.ChangeExtension(Filename ?? GetType().Assembly.Location, ".ini")));

        internal int nextTick;

        /// <summary>Moves the game time, frame by frame, at least one frame.</summary>
        public static void Wait(int ms)
        {
            int end = Runtime.GameTime + ms;
            do Runtime.NextFrame(true); while (Runtime.GameTime < end);
        }

        public static void Yield() => Wait(0);

        public void Abort()
        {
            if (!IsRunning) return;
            IsRunning = false;
            RaiseAborted();
        }

        internal void RaiseTick()
        {
            if (Runtime.GameTime < nextTick) return;
            nextTick = Runtime.GameTime + Interval;
            Tick?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseKey(Keys key, bool down)
        {
            var args = new KeyEventArgs(key);
            if (down) KeyDown?.Invoke(this, args); else KeyUp?.Invoke(this, args);
        }

        internal void RaiseAborted() => Aborted?.Invoke(this, EventArgs.Empty);
    }
}
