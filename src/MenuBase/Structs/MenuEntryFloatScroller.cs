using System;

namespace ValvoDor.MenuBase.Structs
{
    public class MenuEntryFloatScroller : MenuEntry
    {
        public float ScrollInc { get; set; }
        public float MinScroll { get; set; }
        public float MaxScroll { get; set; }
        public float ScrollValue { get; set; }
        public Action<MenuEntryFloatScroller> OnScrollExecute { get; set; }

        /// <summary>
        /// Arguments are stored as given: defaultVal is not clamped to min..max, and onScroll is
        /// not called here.
        /// </summary>
        public MenuEntryFloatScroller(float min, float max, float inc, float defaultVal, Action<MenuEntryFloatScroller> onScroll)
        {
            ScrollInc = inc;
            MinScroll = min;
            MaxScroll = max;
            ScrollValue = defaultVal;
            OnScrollExecute = onScroll;
        }
    }
}
