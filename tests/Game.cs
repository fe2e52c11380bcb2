using System;
using System.IO;
using System.Linq;
using ScriptHost;
using Xunit;

// Globals and the working folder are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValvoDor.Tests
{
    /// <summary>
    /// The mod as its users run it: the game stand-in's host started in a scratch folder laid out
    /// like the game's (scripts/ValvoDor.dll, scripts/menu_props/), driven by input commands.
    /// </summary>
    public class Game
    {
        /// <summary>The menu bar colour of the default setup: the highlighted row stands on it.</summary>
        public const string Bar = "77,77,77,255";
        public const string White = "240,240,240,255", Grey = "155,155,155,255";

        public static readonly string Repo = FindRepo();
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "valvodor-tests");
        public static string DefaultSetup => File.ReadAllText(Path.Combine(Repo, "src", "Resources", "MenuInputDefaultSetup.txt"));

        public Host Host { get; }
        public World World => Host.World;

        /// <param name="setup">The scripts/menu_setup.txt to start with; none for a first run.</param>
        public Game(string setup = null)
        {
            Directory.SetCurrentDirectory(Path.GetTempPath());
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
            Directory.CreateDirectory(Path.Combine(Folder, "scripts", "menu_props"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ValvoDor.dll"), Path.Combine(Folder, "scripts", "ValvoDor.dll"));
            foreach (string file in Directory.GetFiles(Path.Combine(Repo, "scripts", "menu_props")))
                File.Copy(file, Path.Combine(Folder, "scripts", "menu_props", Path.GetFileName(file)));
            if (setup != null)
                File.WriteAllText(Path.Combine(Folder, "scripts", "menu_setup.txt"), setup);
            Host = new Host(Folder, TextWriter.Null);
            Host.Start();
        }

        public static Game Trainer()
        {
            return new Game(DefaultSetup.Replace("ActiveMenu = Forge", "ActiveMenu = Trainer"));
        }

        public void Run(params string[] commands)
        {
            foreach (string command in commands)
                Host.Run(command);
        }

        public void Press(string key, int times = 1)
        {
            for (int i = 0; i < times; i++)
                Host.Run("press " + key);
        }

        /// <summary>The texts of the last frame, top to bottom.</summary>
        public string[] Rows => Host.Screen.OrderBy(t => t.Y).ThenBy(t => t.X).Select(t => t.Text).ToArray();

        public string Highlighted => Host.Screen.Single(t => t.Background == Bar).Text;

        public string ColourOf(string row) => Host.Screen.First(t => t.Text.StartsWith(row)).Colour;

        /// <summary>Moves down until the highlighted row starts with the given text.</summary>
        public void GoTo(string row)
        {
            for (int i = 0; i < 30 && !Highlighted.StartsWith(row); i++)
                Press("NumPad2");
            Assert.StartsWith(row, Highlighted);
        }

        /// <summary>Goes to the row and selects it; the page it opens is drawn in the next frame.</summary>
        public void Select(string row)
        {
            GoTo(row);
            Run("press NumPad5", "frames 1");
        }

        /// <summary>Selects a row that asks for a text, types it and confirms.</summary>
        public void Enter(string row, string text)
        {
            Select(row);
            if (text.Length > 0)
                Run("type " + text);
            Run("press Return", "frames 4");
        }

        public WorldEntity Player => World.Get(World.PlayerPed);

        public WorldEntity Last(EntityType type) => World.Entities.Values.LastOrDefault(e => e.Type == type);

        public string ModelOf(WorldEntity entity) => World.Models[entity.Model].Name;

        private static string FindRepo()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "scripts", "menu_props")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }
    }
}
