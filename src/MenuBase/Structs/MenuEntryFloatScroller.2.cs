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
        public float ScrollValue;
        public Action<MenuEntryFloatScroller> OnScrollExecute;
        public float MinScroll, MaxScroll, ScrollInc;


        public MenuEntryFloatScroller(MenuEntryFloatScroller e)
        {
            ScrollValue = e.ScrollValue;
            OnScrollExecute = e.OnScrollExecute;
            MaxScroll = e.MaxScroll;
            MinScroll = e.MinScroll;
        }
        /// <summary>
        /// Argument order is min, max, inc, value, unlike SetFloatScrollerSettings, which takes the
        /// value before the increment.
        /// </summary>
        public MenuEntryFloatScroller(float min, float max, float inc, float value, Action<MenuEntryFloatScroller> onScrollExecute)
        {
            ScrollValue = value;
            OnScrollExecute = onScrollExecute;
            MaxScroll = max;
            MinScroll = min;
            ScrollInc = inc;
        }
    }
}
