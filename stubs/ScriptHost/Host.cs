// Stand-in for the game's script host program. Run in a folder laid out like the game's
// (scripts/*.dll, scripts/menu_props/), it creates the Script classes it finds in scripts/*.dll and
// runs frames, driven by typed input commands; see the README for the commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using GTA;

namespace ScriptHost
{
    public class Host
    {
        /// <summary>The shortest frame, so held keys repeat as they would in a running game.</summary>
        private const int FrameMilliseconds = 10;

        public static Host Current { get; private set; }

        public World World { get; } = new World();
        /// <summary>What the last frame drew.</summary>
        public List<ScreenText> Screen { get; private set; } = new List<ScreenText>();
        public List<string> Notifications { get; } = new List<string>();

        private readonly string folder;
        private readonly TextWriter output;
        private readonly List<ScriptThread> scripts = new List<ScriptThread>();

        public Host(string folder, TextWriter output)
        {
            this.folder = folder;
            this.output = output;
        }

        /// <summary>
        /// Loads the scripts and runs frames until each has been created (they may wait for frames
        /// while they start).
        /// </summary>
        public void Start()
        {
            Current = this;
            Directory.SetCurrentDirectory(folder);
            foreach (string file in Directory.GetFiles("scripts", "*.dll"))
            {
                foreach (Type type in Assembly.LoadFrom(Path.GetFullPath(file)).GetTypes())
                {
                    if (type.IsSubclassOf(typeof(Script)) && !type.IsAbstract)
                        scripts.Add(new ScriptThread(type));
                }
            }
            while (scripts.Exists(script => !script.Started))
                RunFrame();
        }

        public void Notify(string message)
        {
            Notifications.Add(message);
            output.WriteLine("notify: " + message);
        }

        /// <summary>Runs one input command; its frames run before it returns.</summary>
        public void Run(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "press":
                    RunFrame(Parse<Key>(rest));
                    RunFrame();
                    break;
                case "type":
                    foreach (char c in rest)
                        Type(c);
                    break;
                case "pad":
                    World.PadsDown = new HashSet<Control>(rest.Split(' ').Select(Parse<Control>));
                    RunFrame();
                    World.PadsDown = new HashSet<Control>();
                    break;
                case "hold":
                    string[] hold = rest.Split(' ');
                    for (int i = Count(hold.Last()); i > 0; i--)
                        RunFrame(Parse<Key>(hold[0]));
                    RunFrame();
                    break;
                case "frames":
                    for (int i = Count(rest); i > 0; i--)
                        RunFrame();
                    break;
                case "screen":
                    foreach (ScreenText text in Screen.OrderBy(t => t.Y).ThenBy(t => t.X))
                        output.WriteLine(text);
                    break;
                case "world":
                    World.Print(output);
                    break;
                case "aim":
                    World.Aiming = rest != "off";
                    World.AimTarget = World.Aiming && rest != string.Empty ? Count(rest) : 0;
                    break;
                default:
                    throw new ArgumentException("unknown command: " + words[0]);
            }
        }

        /// <summary>
        /// One character of the text entry: a key press; '_' is minus pressed while Shift is held.
        /// </summary>
        private void Type(char c)
        {
            if (c == '_')
            {
                RunFrame(Key.LeftShift, Key.OemMinus);
                RunFrame(Key.LeftShift);
                RunFrame();
                return;
            }
            char upper = char.ToUpperInvariant(c);
            if (upper >= 'A' && upper <= 'Z')
                RunFrame(Key.A + (upper - 'A'));
            else if (c >= '0' && c <= '9')
                RunFrame(Key.D0 + (c - '0'));
            else if (c == ' ')
                RunFrame(Key.Space);
            else
                throw new ArgumentException("no key types " + c);
            RunFrame();
        }

        private void RunFrame(params Key[] keysDown)
        {
            int start = Environment.TickCount;
            World.Frame++;
            Keyboard.Down = new HashSet<Key>(keysDown);
            World.Drawing = new List<ScreenText>();
            World.Rects = new List<ScreenRect>();
            foreach (ScriptThread script in scripts)
                script.Resume();
            foreach (ScreenText text in World.Drawing)
                text.Background = World.Rects.LastOrDefault(rect => rect.Holds(text.X, text.Y))?.Colour ?? "none";
            Screen = World.Drawing;
            int rest = FrameMilliseconds - (Environment.TickCount - start);
            if (rest > 0)
                Thread.Sleep(rest);
        }

        private static T Parse<T>(string name) where T : struct
        {
            if (!Enum.TryParse(name, out T value))
                throw new ArgumentException($"no {typeof(T).Name} named '{name}'");
            return value;
        }

        private static int Count(string number)
        {
            if (!int.TryParse(number, out int value))
                throw new ArgumentException($"'{number}' is not a number");
            return value;
        }

        public static int Main()
        {
            // The mod's own console output is not part of the game's screen.
            TextWriter output = Console.Out;
            Console.SetOut(TextWriter.Null);
            var host = new Host(Environment.CurrentDirectory, output);
            host.Start();
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                try
                {
                    host.Run(line);
                }
                catch (ArgumentException e)
                {
                    output.WriteLine("error: " + e.Message);
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Runs one script on its own thread, one frame at a time: Resume lets it run until its Tick
    /// ends or it waits, as the real host's script fibres do.
    /// </summary>
    internal class ScriptThread
    {
        [ThreadStatic]
        private static ScriptThread current;

        private readonly SemaphoreSlim go = new SemaphoreSlim(0), yielded = new SemaphoreSlim(0);
        private readonly Type type;
        private Script instance;
        private Exception error;

        public ScriptThread(Type type)
        {
            this.type = type;
            new Thread(Body) { IsBackground = true }.Start();
        }

        public bool Started => instance != null || error != null;

        private void Body()
        {
            current = this;
            go.Wait();
            try
            {
                instance = (Script)Activator.CreateInstance(type);
                while (true)
                {
                    yielded.Release();
                    go.Wait();
                    instance.RaiseTick();
                }
            }
            catch (Exception e)
            {
                error = e is TargetInvocationException ? e.InnerException : e;
                yielded.Release();
            }
        }

        /// <summary>Runs the script's share of a frame. A script that throws is stopped.</summary>
        public void Resume()
        {
            if (error != null)
                return;
            go.Release();
            yielded.Wait();
            if (error != null)
                throw new InvalidOperationException($"script {type.Name} stopped: {error}", error);
        }

        public static void Yield()
        {
            if (current == null)
                throw new InvalidOperationException("Script.Wait outside a script");
            current.yielded.Release();
            current.go.Wait();
        }
    }
}
