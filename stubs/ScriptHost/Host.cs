// Host example: a stand-in of the game's script host (ScriptHookVDotNet v3). It creates each
// script class of the loaded assemblies, raises Tick once a frame and KeyDown/KeyUp on keys, and
// aborts a script whose handler throws, as the game's host does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GTA;

namespace ScriptHost
{
    public class Host
    {
        readonly List<Script> scripts = new List<Script>();

        public IReadOnlyList<Script> Scripts => scripts;

        /// <summary>Creates every non-abstract class deriving from GTA.Script that has a parameterless constructor.</summary>
        public Host(IEnumerable<Assembly> assemblies)
        {
            Runtime.KeyEvent = (key, down) => Each(s => s.QueueKey(key, down));
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type type in types.Where(t => typeof(Script).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
                {
                    try
                    {
                        scripts.Add((Script)Activator.CreateInstance(type));
                    }
                    catch (TargetInvocationException e)
                    {
                        Runtime.Output($"[{Game.GameTime,8}] error: {type.FullName} could not start: {e.InnerException}");
                    }
                }
            }
        }

        /// <summary>
        /// The mod names its files with backslashes (scripts\LosSantosHeists.ini), which Mono on
        /// Linux takes as part of one file name: each file under scripts/ gets a link by that name.
        /// </summary>
        public static void LinkBackslashNames(string gameFolder)
        {
            if (Path.DirectorySeparatorChar == '\\') return;
            string root = Path.GetFullPath(gameFolder).TrimEnd('/');
            foreach (string file in Directory.GetFiles(Path.Combine(root, "scripts"), "*", SearchOption.AllDirectories))
            {
                string name = file.Substring(root.Length + 1), link = root + "/" + name.Replace('/', '\\');
                unlink(link);
                symlink(name, link); // relative, so that a copy of the game folder stands alone
            }
        }

        [DllImport("libc", SetLastError = true)]
        static extern int symlink(string target, string linkpath);

        [DllImport("libc", SetLastError = true)]
        static extern int unlink(string path);

        /// <summary>Loads every assembly in the game folder's scripts/ folder.</summary>
        public static Host FromGameFolder(string gameFolder)
        {
            LinkBackslashNames(gameFolder);
            string dir = Path.Combine(gameFolder, "scripts");
            var assemblies = Directory.GetFiles(dir, "*.dll").OrderBy(f => f, StringComparer.OrdinalIgnoreCase).Select(Assembly.LoadFrom);
            return new Host(assemblies.ToList());
        }

        public T Get<T>() where T : Script => scripts.OfType<T>().FirstOrDefault();

        /// <summary>Queues input actions (see the README), from the current game time on.</summary>
        public void Input(params string[] lines) => Runtime.Load(lines);

        /// <summary>Runs frame after frame until the input has ended and no handler still waits, for at most Runtime.Grace past the end.</summary>
        public void Run()
        {
            try
            {
                while (!Runtime.InputEnded || (scripts.Any(s => s.IsRunning && s.IsWaiting) && Runtime.GameTime < Runtime.InputEnd + Runtime.Grace))
                {
                    Runtime.NextFrame();
                    Each(s => s.RunFrame());
                }
            }
            catch (RunEndedException) { }
        }

        /// <summary>Ends the run: every running script's Aborted is raised.</summary>
        public void Stop()
        {
            foreach (Script script in scripts.Where(s => s.IsRunning).ToList())
            {
                try
                {
                    script.Abort();
                }
                catch (Exception e)
                {
                    Runtime.Output($"[{Game.GameTime,8}] error: {script.Name} on abort: {e.Message}");
                }
            }
        }

        void Each(Action<Script> action)
        {
            foreach (Script script in scripts.Where(s => s.IsRunning).ToList())
            {
                try
                {
                    action(script);
                }
                catch (RunEndedException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    Runtime.Output($"[{Game.GameTime,8}] error: {script.Name} aborted: {e}");
                    script.Abort();
                }
            }
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            string[] rest = args.Where(a => a != "--trace").ToArray();
            if (rest.Length < 1)
            {
                Console.Error.WriteLine("usage: ScriptHost.exe GAME_FOLDER [INPUT_FILE] [--trace]");
                return 2;
            }
            Runtime.Trace = args.Contains("--trace");
            string[] input = rest.Length > 1 ? File.ReadAllLines(rest[1]) : Console.In.ReadToEnd().Split('\n');
            Directory.SetCurrentDirectory(rest[0]);
            Host host = Host.FromGameFolder(".");
            Console.WriteLine($"[{Game.GameTime,8}] host: {host.Scripts.Count} scripts: {string.Join(", ", host.Scripts.Select(s => s.GetType().Name))}");
            host.Input(input);
            host.Run();
            host.Stop();
            Console.WriteLine($"[{Game.GameTime,8}] host: input ended");
            return 0;
        }
    }
}
