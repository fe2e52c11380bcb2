using System;

namespace ValvoDor.MenuBase.Structs
{
    /// <summary>
    /// The value steps by ScrollInc and wraps between MinScroll and MaxScroll. Sideways input is
    /// handled only while MaxScroll is above 0.
    /// </summary>
    public class MenuEntryFloatScroller : MenuEntry
    {
        public void SetFloatScrollerSettings(float min, float max, float value, float ScrollInc)
        {
            MinScroll = min;
            MaxScroll = max;
            ScrollValue = value;
            this.ScrollInc = ScrollInc;
        }
        public float ScrollInc { get; set; }
        public float MinScroll { get; set; }
        public float MaxScroll { get; set; }
        public float ScrollValue { get; set; }
        public Action<MenuEntryFloatScroller> OnScrollExecute { get; set; }

        public MenuEntryFloatScroller(MenuEntryFloatScroller e)
        {
            ScrollValue = e.ScrollValue;
            OnScrollExecute = e.OnScrollExecute;
            MaxScroll = e.MaxScroll;
            MinScroll = e.MinScroll;
            ScrollInc = e.ScrollInc;
        }

        /// <summary>
        /// Argument order is min, max, inc, value, unlike SetFloatScrollerSettings, which takes the
        /// value before the increment.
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
