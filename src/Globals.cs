/*
 * Holds the state the menu program shares: the input helpers, the request creator, the parsed
 * setup file and the navigation key bindings. InitGlobals must run before any of these are read,
 * and MainScript calls it before it picks ActiveMenu. It builds the helpers and makes sure
 * scripts/menu_setup.txt exists, seeding a new file from an embedded default resource. It then
 * parses that file into MainSetup and has LoadSettings copy the key bindings out of its "Keys"
 * section.
 */
using GTA;
using System;
using System.IO;
using System.Windows.Input;
using static ValvoDor.Structs;

namespace ValvoDor
{
    public static class Globals
    {
        public static PrintStringInformation PrintStringInfo { get; set; }
        public static OnScreenKeyBoard OnScreenKeyBoard { get; set; }
        public static PKeyBoard KeyBoard;

        public static HashTableData[] GXTTables { get; set; }

        public static SetupFile MainSetup { get; set; }

        public static void InitGlobals()
        {
            Creator = new RequestCreator();
            PrintStringInfo = new PrintStringInformation();
            
            KeyBoard = new PKeyBoard();
            OnScreenKeyBoard = new OnScreenKeyBoard();
            
            Stream mainSetupStream = null;
            if (File.Exists("scripts/menu_setup.txt"))
                mainSetupStream = File.Open("scripts/menu_setup.txt", FileMode.Open);
            else
            {
                // A missing setup file is created and filled from the embedded default, then
                // rewound to position 0. Without the Seek, SetupFile would start reading at the
                // end of what was just written.
                mainSetupStream = File.Create("scripts/menu_setup.txt");
                using var initStream = Utils.GetResourceAsStream("MenuInputDefaultSetup.txt");
                initStream.Position = 0;
                initStream.CopyTo(mainSetupStream);
                mainSetupStream.Seek(0, SeekOrigin.Begin);
                mainSetupStream.Flush();
            }

            // MainSetup must be set before LoadSettings runs, because every key binding is read
            // from it.
            MainSetup = new SetupFile(mainSetupStream);
            mainSetupStream.Close();

            LoadSettings();
        }

        /// <summary>
        /// VehicleOptions passes the trainer's feature update, draw and control-disable actions
        /// through here as executes.
        /// </summary>
        public static string GetInput(string defaultText, string title, int maxLen, params Action[] executes)
        {
            return OnScreenKeyBoard.GetInput(defaultText, title, maxLen, executes);
        }

        public static MenuBase.MenuBase ActiveMenu { get; set; }

        public static RequestCreator Creator { get; set; }

        /// <summary>
        /// This can be called again to reapply the seven bindings from MainSetup.
        /// </summary>
        public static void LoadSettings()
        {
            OpenCloseMenuKey = MainSetup.GetEntryByName("Keys", "OpenCloseMenu").KeyValue;
            ScrollUpKey = MainSetup.GetEntryByName("Keys", "ScrollUp").KeyValue;
            ScrollDownKey = MainSetup.GetEntryByName("Keys", "ScrollDown").KeyValue;
            ScrollLeftKey = MainSetup.GetEntryByName("Keys", "ScrollLeft").KeyValue;
            ScrollRightKey = MainSetup.GetEntryByName("Keys", "ScrollRight").KeyValue;
            SelectKey = MainSetup.GetEntryByName("Keys", "Select").KeyValue;
            BackKey = MainSetup.GetEntryByName("Keys", "Back").KeyValue;
        }

        public static Key OpenCloseMenuKey { get; set; }
        public static Key ScrollUpKey { get; set; }
        public static Key ScrollDownKey { get; set; }
        public static Key ScrollLeftKey { get; set; }
        public static Key ScrollRightKey { get; set; }
        public static Key SelectKey { get; set; }
        public static Key BackKey { get; set; }
    }
}
