using System;

namespace ValvoDor.MenuBase.Structs
{
    /// <summary>
    /// A menu entry holding an integer between MinScroll and MaxScroll. OnScrollExecute may be
    /// null, as it is for the appearance item.
    /// </summary>
    public class MenuEntryScroller : MenuEntry
    {
        public MenuEntryScroller(int min, int max, int defaultVal, Action<MenuEntryScroller> onScroll)
        {
            MinScroll = min;
            MaxScroll = max;
            ScrollValue = defaultVal;
            OnScrollExecute = onScroll;
        }

        public int MinScroll { get; set; }
        public int MaxScroll { get; set; }
        public int ScrollValue { get; set; }
        public Action<MenuEntryScroller> OnScrollExecute { get; set; }
    }
}
