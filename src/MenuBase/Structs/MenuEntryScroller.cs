using System;

namespace ValvoDor.MenuBase.Structs
{
    /// <summary>
    /// A menu entry holding an integer between MinScroll and MaxScroll. OnScrollExecute may be
    /// null, as it is for the appearance item.
    /// Integer counterpart of MenuEntryFloatScroller with a fixed step of 1. It wraps at both
    /// bounds and ignores sideways input unless MaxScroll is above 0.
    /// </summary>
    public class MenuEntryScroller : MenuEntry
    {
        public void SetScrollerSettings(int min, int max, int value)
        {
            MinScroll = min;
            MaxScroll = max;
            ScrollValue = value;
        }
        public int ScrollValue;
        public Action<MenuEntryScroller> OnScrollExecute;
        public int MinScroll, MaxScroll;

        public MenuEntryScroller(MenuEntryScroller e)
        {
            ScrollValue = e.ScrollValue;
            OnScrollExecute = e.OnScrollExecute;
            MaxScroll = e.MaxScroll;
            MinScroll = e.MinScroll;
        }
        public MenuEntryScroller(int min, int max, int value, Action<MenuEntryScroller> onScrollExecute)
        {
            ScrollValue = value;
            OnScrollExecute = onScrollExecute;
            MaxScroll = max;
            MinScroll = min;
        }
    }
}
