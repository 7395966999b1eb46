// Stand-in of the game's script API (ScriptHookVDotNet v3): the base class of every script.
using System;
using System.Windows.Forms;

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event EventHandler Aborted;

        internal string Name => GetType().FullName;
        internal bool IsRunning { get; private set; } = true;

        /// <summary>Moves the game time, frame by frame, at least one frame.</summary>
        public static void Wait(int ms)
        {
            int end = Runtime.GameTime + ms;
            do Runtime.NextFrame(true); while (Runtime.GameTime < end);
        }

        public static void Yield() => Wait(0);

        internal void Abort()
        {
            if (!IsRunning) return;
            IsRunning = false;
            RaiseAborted();
        }

        internal void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);

        internal void RaiseKey(Keys key, bool down)
        {
            var args = new KeyEventArgs(key);
            if (down) KeyDown?.Invoke(this, args); else KeyUp?.Invoke(this, args);
        }

        internal void RaiseAborted() => Aborted?.Invoke(this, EventArgs.Empty);
    }
}
