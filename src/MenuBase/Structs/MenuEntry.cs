/*
 * Holds one menu row's text, colors, enabled flag and callbacks, and fills defaults from the
 * Settings and MenuColors sections of Globals.MainSetup when built. Scroller subclasses add value
 * ranges, and AsScroller and AsFloatScroller cast an entry back to them.
 */
using System;
using GTA.Math;

namespace ValvoDor.MenuBase.Structs
{
    public class MenuEntry
    {
        public int loadingspinnertype = 0;
        public bool DrawLoadingSpinner = false;
        public Action FooBarFunctionActionExample;
        public bool IsSpacer { get; set; }
        public int IterationTimeMin { get; set; }
        public int IterationFrameCountMin { get; set; }
        public string StringTag { get; set; }
        public int IntTag { get; set; }
        public Func<MenuEntry, bool> GetShowsInfoTextFunction { get; set; }
        public bool HasInfoText
        {
            get
            {
                // A null InfoText also counts as having info text, because null differs from
                // string.Empty.
                return InfoText != string.Empty || UpdateInfoTextFunction != null;
            }
        }
        public RGBA TextColor { get; set; }
        public RGBA DisabledTextColor { get; set; }
        public string InfoText { get; set; }
        public string SpacerText { get; set; }
        public string Text { get; set; }
        public bool Enabled { get; set; }
        public Action<MenuEntry> OnSelect { get; set; }
        public Func<MenuEntry, string> UpdateTextFunction { get; set; }
        public Func<MenuEntry, string> UpdateInfoTextFunction { get; set; }

        public MenuEntryScroller AsScroller
        {
            get
            {
                // A direct cast throws InvalidCastException unless the instance was created as a
                // MenuEntryScroller.
                return (MenuEntryScroller)this;
            }
        }

        public MenuEntryFloatScroller AsFloatScroller
        {
            get
            {
                return (MenuEntryFloatScroller)this;
            }
        }

        public MenuEntry()
        {
            IsSpacer = false;
            // Every constructor, including the subclasses' implicit base call, reads
            // Globals.MainSetup here, so it must be loaded before any entry is created.
            IterationTimeMin = Globals.MainSetup.GetEntryByName("Settings", "ScrollSidewaysTickCountMin").Intvalue;
            IterationFrameCountMin = Globals.MainSetup.GetEntryByName("Settings", "ScrollSidewaysIterationCountMin").Intvalue;
            IntTag = -1;
            InfoText = string.Empty;
            Text = "NO_TEXT";
            SpacerText = "NO_SPACER_TEXT";
            // New entries start disabled, so callers must set Enabled themselves.
            Enabled = false;
            UpdateTextFunction = null;
            DisabledTextColor = Utils.GetHudColor(
                Globals.MainSetup
                    .GetEntryByName("MenuColors", "MenuItemTextColorDisabled")
                    .Intvalue);
            TextColor = Utils.GetHudColor(
                Globals.MainSetup
                    .GetEntryByName("MenuColors", "MenuItemTextColor")
                    .Intvalue);
        }
    }
}
