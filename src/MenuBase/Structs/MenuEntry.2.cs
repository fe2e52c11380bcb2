using System;

namespace ValvoDor.MenuBase.Structs
{
    /// <summary>
    /// One row of a submenu. Spacers, plain text rows and both scroller kinds share this type; the
    /// scrollers are subclasses, reached through AsScroller and AsFloatScroller.
    /// </summary>
    public class MenuEntry
    {
        public MenuEntryScroller AsScroller
        {
            // Null rather than an exception when this entry is another kind.
            get { return this as MenuEntryScroller; }
        }
        public MenuEntryFloatScroller AsFloatScroller
        {
            get { return this as MenuEntryFloatScroller; }
        }


        public Func<MenuEntry, bool> GetShowsInfoTextFunction;
        public int loadingspinnertype = 0;
        public bool DrawLoadingSpinner = false;
        public string SpacerText;
        public int IterationTimeMin, IterationFrameCountMin;
        public bool IsSpacer;
        public RGBA DisabledTextColor;

        public MenuEntry()
        {
            TextColor = new RGBA(255, 255, 255);
            DisabledTextColor = new RGBA(180, 180, 180);
            // Copied from settings once, at construction, so later settings changes reach only
            // entries built afterwards.
            IterationTimeMin = Globals.MainSetup.GetEntryByName("Settings", "ScrollSidewaysTickCountMin").Intvalue;
            IterationFrameCountMin = Globals.MainSetup.GetEntryByName("Settings", "ScrollSidewaysIterationCountMin").Intvalue;
        }

        public Action<MenuEntry> OnSelect;
        public Func<MenuEntry, string> UpdateTextFunction;
        public Func<MenuEntry, string> UpdateInfoTextFunction;
        public RGBA TextColor;
        public string Text = "No Text";
        public string InfoText;
        public bool HasInfoText
        {
            // Either one is enough; when both are set, UpdateInfoTextFunction wins at draw time.
            get { return (InfoText != null || UpdateInfoTextFunction != null); }
        }


        public Action FooBarFunctionActionExample;
        public bool Enabled;
    }
}
