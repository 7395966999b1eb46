// Stand-in of the game's script API (ScriptHookVDotNet v3): the base class of every script.
// As the game's host runs each script on a fiber of its own, each script's handlers run here on a
// thread of its own, one script at a time: Wait and Yield hand the frame back to the host, which
// ticks the others, and resume the script in the first frame at or after its time.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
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
        /// <summary>Inside a handler that waits for its time to resume.</summary>
        internal bool IsWaiting { get; private set; }

        [ThreadStatic] static Script current;
        Thread thread;
        /// <summary>Whose turn it is, the script's thread or the host's: the two hand it over under this lock.</summary>
        readonly object turn = new object();
        bool scriptsTurn;
        readonly Queue<(Keys key, bool down)> keys = new Queue<(Keys, bool)>();
        int waitedAt, resumeAt;
        Exception failure;

        /// <summary>Hands the frame back to the host until ms of game time have passed, at least one frame.</summary>
        public static void Wait(int ms)
        {
            Script script = current;
            if (script == null)
            {
                // Not on a script's thread (a test calling in): the clock moves alone.
                int end = Runtime.GameTime + ms;
                do Runtime.NextFrame(true); while (Runtime.GameTime < end);
                return;
            }
            script.waitedAt = Runtime.GameTime;
            script.resumeAt = Runtime.GameTime + ms;
            script.IsWaiting = true;
            script.HandOver(false);
            script.IsWaiting = false;
        }

        public static void Yield() => Wait(0);

        internal void Abort()
        {
            if (!IsRunning) return;
            IsRunning = false;
            RaiseAborted();
        }

        internal void QueueKey(Keys key, bool down)
        {
            lock (keys) keys.Enqueue((key, down));
        }

        /// <summary>The script's part of a frame, on its thread: the keys that fell due and Tick, or the rest of a handler whose wait is over. Rethrows what the handler threw.</summary>
        internal void RunFrame()
        {
            if (IsWaiting && (Runtime.GameTime < resumeAt || Runtime.GameTime == waitedAt)) return;
            if (thread == null)
            {
                thread = new Thread(Loop) { IsBackground = true, Name = Name };
                thread.Start();
            }
            HandOver(true);
            Exception e = failure;
            failure = null;
            if (e != null) ExceptionDispatchInfo.Capture(e).Throw();
        }

        void Loop()
        {
            current = this;
            while (true)
            {
                lock (turn) while (!scriptsTurn) Monitor.Wait(turn);
                try
                {
                    while (true)
                    {
                        (Keys key, bool down) k;
                        lock (keys) { if (keys.Count == 0) break; k = keys.Dequeue(); }
                        RaiseKey(k.key, k.down);
                    }
                    RaiseTick();
                }
                catch (Exception e)
                {
                    failure = e;
                }
                HandOver(false);
            }
        }

        /// <summary>Gives the turn to the script's thread (true) or the host's, and waits until it comes back.</summary>
        void HandOver(bool toScript)
        {
            lock (turn)
            {
                scriptsTurn = toScript;
                Monitor.PulseAll(turn);
                while (scriptsTurn == toScript) Monitor.Wait(turn);
            }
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
