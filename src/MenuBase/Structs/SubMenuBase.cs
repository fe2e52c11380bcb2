/*
 * Holds one page of a menu: a list of entries with a highlighted cursor that is moved by gamepad
 * or keyboard input, where scroller entries change value sideways and a select callback runs on
 * accept, and the page draws itself with native rectangle and text calls. Update is the per-frame
 * entry point; it runs OnUpdate and Globals.Creator.UpdateRequest, then input, then drawing, and
 * input and drawing only act while the owning MenuBase is enabled. CurrentItemIndex (the
 * highlighted entry) and CurrentItemStartDrawIndex (the first visible row) are changed by the
 * up/down handler and read by UpdateDrawItems, which draws MaxItemsVisible rows starting there.
 * The two sideways handlers share ScrollSidewaysIterationCount and ScrollFrameTickCount to time
 * held-key repeats. Colours and limits are read from Globals.MainSetup when the page is
 * constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using System.Windows.Input;
using ValvoDor.MenuBase;
using GTA.Native;


namespace ValvoDor.MenuBase.Structs
{
    public class SubMenuBase
    {
        /// <summary>
        /// Invoked with this page as sender and null event args at the start of every Update,
        /// before input is read, so a handler can rebuild or relabel entries for the current frame.
        /// </summary>
        public EventHandler OnUpdate;

        /// <summary>
        /// Read from the Settings section in the owner constructor; arrows are drawn only while
        /// Entries holds more items than MaxItemsVisible.
        /// </summary>
        private bool DrawScrollArrows
        {
            get;
            set;
        }
        /// <summary>
        /// Extra pixels added to the width of the header, background and highlight bar. The X of
        /// those rectangles moves by AddWidth / 2 (integer division, so 5 adds 2). The info-text
        /// bar keeps a width of 292.
        /// </summary>
        public int AddWidth
        {
            get;
            set;
        }
        /// <summary>
        /// When non-null, a cancel or back press makes this the owner's CurrentMenu; when null,
        /// back does nothing on this page.
        /// </summary>
        public SubMenuBase OnBackMenu
        {
            get;
            set;
        }

        /// <summary>
        /// Grows by 34 on each frame in which a sideways control or key is held without being just
        /// pressed, and drops to 0 on a frame with none held. A repeat step needs it to reach the
        /// entry's IterationFrameCountMin, so with a threshold of 340 the repeat starts on the
        /// tenth such frame.
        /// </summary>
        private int ScrollSidewaysIterationCount
        {
            get;
            set;
        }
        /// <summary>
        /// Environment.TickCount in milliseconds at the last repeat step; the next repeat needs
        /// more than the entry's IterationTimeMin milliseconds since then.
        /// </summary>
        private int ScrollFrameTickCount
        {
            get;
            set;
        }
        /// <summary>
        /// While true, up/down navigation is skipped and keyboard just-pressed sideways keys are
        /// ignored; the held-key branch clears it on a frame where no sideways input is held.
        /// </summary>
        private bool MenuScrollSidewaysJustPressed
        {
            get;
            set;
        }
        /// <summary>
        /// Text drawn in the header bar by UpdateDrawHeader.
        /// </summary>
        public string MenuTitle
        {
            get;
            set;
        }
        /// <summary>
        /// Entries in display order; CurrentItemIndex and CurrentItemStartDrawIndex are indexes
        /// into this list, so removing items without resetting them can leave them out of range.
        /// </summary>
        public List<MenuEntry> Entries
        {
            get;
            set;
        }
        /// <summary>
        /// Its Enabled flag gates all input and drawing on this page and is flipped by the
        /// open/close input; its CurrentMenu is replaced when back is pressed.
        /// </summary>
        public MenuBase OwnerMenuBase
        {
            get;
            set;
        }
        /// <summary>
        /// Pixel origin of the page; every draw call offsets from it and divides by the screen
        /// resolution to get a 0..1 screen fraction.
        /// </summary>
        public Vector2 Position
        {
            get;
            set;
        }
        /// <summary>
        /// Number of rows drawn at once; it also sets where the up/down handler slides the visible
        /// window.
        /// </summary>
        public int MaxItemsVisible
        {
            get;
            set;
        }

        //colors stuff
        public RGBA BackgroundRGBA
        {
            get;
            set;
        }
        /// <summary>
        /// Fills the highlight bar behind the selected row.
        /// </summary>
        public RGBA MenuBarColor
        {
            get;
            set;
        }
        /// <summary>
        /// Fills the header rectangle behind MenuTitle.
        /// </summary>
        public RGBA MenuTitleBarColor
        {
            get;
            set;
        }
        /// <summary>
        /// Set to fixed near-opaque white in the owner constructor rather than read from settings.
        /// </summary>
        public RGBA MenuTitleTextColor
        {
            get;
            set;
        }
        /// <summary>
        /// Fills the 8-pixel strip drawn at the left edge of the selected row.
        /// </summary>
        public RGBA MenuSideBarColor
        {
            get;
            set;
        }
        /// <summary>
        /// Fills the bar drawn under the visible rows when the selected entry shows info text.
        /// </summary>
        public RGBA MenuInfoTextBarColor
        {
            get;
            set;
        }

        #region Private Vars
        /// <summary>
        /// Index into Entries of the highlighted entry; GetCurrentItem, selection and sideways
        /// scrolling all act on this entry.
        /// </summary>
        private int CurrentItemIndex
        {
            get;
            set;
        }
        /// <summary>
        /// Index of the entry drawn in the first row; UpdateDrawItems draws
        /// Entries[CurrentItemStartDrawIndex + row].
        /// </summary>
        private int CurrentItemStartDrawIndex
        {
            get;
            set;
        }
        #endregion


        /// <summary>
        /// Sets only four colours from settings; Entries, OwnerMenuBase, MaxItemsVisible and the
        /// rest keep their defaults (null or zero), so they must be assigned before Update is
        /// called.
        /// </summary>
        public SubMenuBase()
        {
            MenuTitleBarColor = Utils.GetHudColor(Globals.MainSetup.GetEntryByName("MenuColors", "TitleBarColor").Intvalue);
            BackgroundRGBA = Utils.GetHudColor(Globals.MainSetup.GetEntryByName("MenuColors", "BackGroundColor").Intvalue);
            MenuBarColor = Utils.GetHudColor(Globals.MainSetup.GetEntryByName("MenuColors", "MenuBarColor").Intvalue);
            MenuSideBarColor = Utils.GetHudColor(Globals.MainSetup.GetEntryByName("MenuColors", "MenuSideBarColor").Intvalue);
        }

        /// <summary>
        /// Builds a ready-to-use empty page for the given owner, with the cursor and the visible
        /// window both at the first entry.
        /// </summary>
        public SubMenuBase(MenuBase owner)
        {
            DrawScrollArrows = Globals.MainSetup.GetEntryByName("Settings", "DrawScrollArrows").BoolValue;
            AddWidth = 0;
            MenuScrollSidewaysJustPressed = false;
            ScrollSidewaysIterationCount = 0;
            // Starting the timer now means the first held-key repeat waits IterationTimeMin from
            // construction, not from an arbitrary zero.
            ScrollFrameTickCount = Environment.TickCount;
            Entries = new List<MenuEntry>();
            OwnerMenuBase = owner;
            Position = new Vector2();
            CurrentItemIndex = 0;
            CurrentItemStartDrawIndex = 0;
            // A value of 0 here makes the background and item loop draw no rows.
            MaxItemsVisible = Globals.MainSetup.GetEntryByName("Settings", "MaxItemsVisible").Intvalue;

            MenuTitleTextColor = new RGBA(255, 255, 255, 220);
            MenuTitleBarColor = Utils.GetHudColor(Globals.MainSetup.GetEntryByName("MenuColors", "TitleBarColor").Intvalue);
            BackgroundRGBA = Utils.GetHudColor(Globals.MainSetup.GetEntryByName("MenuColors", "BackGroundColor").Intvalue);
            MenuBarColor = Utils.GetHudColor(Globals.MainSetup.GetEntryByName("MenuColors", "MenuBarColor").Intvalue);
            MenuSideBarColor = Utils.GetHudColor(Globals.MainSetup.GetEntryByName("MenuColors", "MenuSideBarColor").Intvalue);
            MenuInfoTextBarColor = Utils.GetHudColor(Globals.MainSetup.GetEntryByName("MenuColors", "InfoTextRectColor").Intvalue);
        }

        /// <summary>
        /// Appends a plain entry to the end of Entries and returns it so the caller can set more
        /// fields; Enabled is left at whatever MenuEntry defaults to.
        /// </summary>
        public MenuEntry AddTextItem(string text)
        {
            MenuEntry MenuEntryItem = new MenuEntry();
            MenuEntryItem.Text = text;
            Entries.Add(MenuEntryItem);
            return MenuEntryItem;
        }
        //Text Item, Text and Click Event
        public MenuEntry AddTextItem(string text, bool enabled)
        {
            // Builds on the one-argument overload, so the entry is already in Entries before
            // Enabled is set.
            MenuEntry MenuEntryItem = AddTextItem(text);
            MenuEntryItem.Enabled = enabled;
            return MenuEntryItem;
        }
        /// <summary>
        /// OnExecute becomes OnSelect, which UpdateInputSelection calls only when the entry is
        /// enabled and accept is pressed.
        /// </summary>
        public MenuEntry AddTextItem(string text, bool enabled, Action<MenuEntry> OnExecute)
        {
            var entry = AddTextItem(text, enabled);
            entry.OnSelect = OnExecute;
            return entry;
        }
        /// <summary>
        /// Note the parameter order: maxScroll comes before MinScroll here, while the
        /// MenuEntryScroller constructor takes min first. With the default maxScroll of 0 the entry
        /// ignores left and right, because the sideways handler requires MaxScroll above 0; for
        /// example maxScroll 5, MinScroll 1 and defaultValue 3 give a value that steps by 1 and
        /// wraps within 1..5.
        /// </summary>
        public MenuEntryScroller AddTextItemScroller(string text, bool enabled, Action<MenuEntry> OnExecute, Action<MenuEntryScroller> OnScrollExecute = null, int maxScroll = 0, int MinScroll = 0, int defaultValue = 0)
        {
            var entry = new MenuEntryScroller(MinScroll, maxScroll, defaultValue, OnScrollExecute);
            entry.OnSelect = OnExecute;
            entry.Text = text;
            entry.Enabled = enabled;
            Entries.Add(entry);
            return entry;
        }
        /// <summary>
        /// Parameters arrive as max, min, inc but are passed to the constructor as min, max, inc;
        /// inc is the step added or subtracted on each sideways press.
        /// </summary>
        public MenuEntryFloatScroller AddTextItemFloatScroller(string text, bool enabled, Action<MenuEntry> OnExecute, Action<MenuEntryFloatScroller> OnScrollExecute, float max, float min, float inc, float defaultValue = 0)
        {
            var entry = new MenuEntryFloatScroller(min, max, inc, defaultValue, OnScrollExecute);
            entry.Text = text;
            entry.Enabled = enabled;
            entry.OnSelect = OnExecute;
            Entries.Add(entry);
            return entry;
        }
        /// <summary>
        /// Spacer entries are skipped by up/down navigation and drawn with SpacerText instead of
        /// Text; they are marked enabled, so accept on one would still call an OnSelect if one were
        /// set.
        /// </summary>
        public MenuEntry AddSpacerItem(string spacerText = "-----------------------------------------------")
        {
            MenuEntry MenuEntryItem = new MenuEntry();
            MenuEntryItem.SpacerText = spacerText;
            MenuEntryItem.IsSpacer = true;
            MenuEntryItem.Enabled = true;
            Entries.Add(MenuEntryItem);
            return MenuEntryItem;
        }

        /// <summary>
        /// Indexes Entries directly, so on an empty list the List indexer throws
        /// ArgumentOutOfRangeException; callers reached from accept presses are not guarded against
        /// that.
        /// </summary>
        public MenuEntry GetCurrentItem()
        {
            return Entries[CurrentItemIndex];
        }


        /// <summary>
        /// Order matters: OnUpdate and the creator request run first so input and drawing see their
        /// changes in the same frame, and input runs before drawing so a cursor move is shown
        /// immediately.
        /// </summary>
        public void Update()
        {
            if (OnUpdate != null)
                OnUpdate(this, null);
            // Called on every frame, including while the menu is closed.
            Globals.Creator.UpdateRequest();
            UpdateInput();
            UpdateDraw();
        }

        #region "Input Update"
        /// <summary>
        /// The open/close check runs before the Enabled test so the menu can be opened while
        /// closed; all other handlers run only while it is enabled.
        /// </summary>
        public void UpdateInput()
        {


            // Gamepad toggling needs FrontendRb held and FrontendX newly pressed in the same
            // frame; the keyboard alternative is a single press of OpenCloseMenuKey.
            if ((Function.Call<bool>(Hash.IS_CONTROL_PRESSED, 2, (int)GTA.Control.FrontendRb) && Function.Call<bool>(Hash.IS_CONTROL_JUST_PRESSED, 2, (int)GTA.Control.FrontendX)) || Globals.KeyBoard.WasKeyPressed(Globals.OpenCloseMenuKey))
            {
                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "NAV_UP_DOWN", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);
                OwnerMenuBase.Enabled = !OwnerMenuBase.Enabled;
            }

            // DisableControls runs first each frame, then back, selection, up/down and sideways.
            // If back switches the owner's CurrentMenu, this page still handles the remaining
            // steps for this frame.
            if (OwnerMenuBase.Enabled)
            {
                DisableControls();
                UpdateInputOnBack();
                UpdateInputSelection();
                UpdateInputScrollUpDown();
                UpdateInputScrollLeftRight();
            }
        }
        /// <summary>
        /// Down and up are checked one after the other, so pressing both in one frame applies both
        /// moves. Down wraps from the last entry to 0 and resets the window. Otherwise the index
        /// increments and, once it reaches MaxItemsVisible - 2 + CurrentItemStartDrawIndex, the
        /// window slides one row unless the index is among the last two entries. With 12 entries
        /// and 10 visible, index 8 makes the start 1, index 9 makes it 2, and index 10 leaves it at
        /// 2, so rows 2..11 show the end of the list.
        /// </summary>
        private void UpdateInputScrollUpDown()
        {
            //down
            if (Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 2, (int)GTA.Control.FrontendDown) || Globals.KeyBoard.WasKeyPressed(Globals.ScrollDownKey))
            {
                if (!MenuScrollSidewaysJustPressed)
                {
                    if (Entries.Count > 1)
                    {
                        // When every entry is a spacer, the skip loop below is bypassed, since it
                        // could never find a non-spacer to stop on.
                        int spacers = 0;
                        foreach (var e in Entries)
                        {
                            if (e.IsSpacer)
                                spacers++;

                        }
                        // The sound plays once per press, even when the cursor then passes several
                        // spacers.
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "NAV_UP_DOWN", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);


                        if (CurrentItemIndex == (Entries.Count - 1))
                        {
                            CurrentItemIndex = 0;
                            CurrentItemStartDrawIndex = 0;
                        }
                        else
                        {
                            CurrentItemIndex += 1;
                            if (CurrentItemIndex >= (MaxItemsVisible - 2 + CurrentItemStartDrawIndex))
                            {

                                if (CurrentItemIndex < Entries.Count - 2)
                                {
                                    CurrentItemStartDrawIndex += 1;
                                }
                            }
                        }



                        // The loop repeats the same step, wrapping included, until it lands on a
                        // non-spacer. It ends because at least one non-spacer exists and wrapping
                        // visits every index.
                        if (spacers != Entries.Count)
                        {
                            if (Entries[CurrentItemIndex].IsSpacer)
                            {
                                // keep going down
                                while (true)
                                {

                                    if (CurrentItemIndex == (Entries.Count - 1))
                                    {
                                        CurrentItemIndex = 0;
                                        CurrentItemStartDrawIndex = 0;
                                    }
                                    else
                                    {
                                        CurrentItemIndex += 1;
                                        if (CurrentItemIndex >= (MaxItemsVisible - 2 + CurrentItemStartDrawIndex))
                                        {

                                            if (CurrentItemIndex < Entries.Count - 2)
                                            {
                                                CurrentItemStartDrawIndex += 1;
                                            }
                                        }
                                    }



                                    if (!Entries[CurrentItemIndex].IsSpacer)
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            //up 
            if (Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 2, (int)GTA.Control.FrontendUp) || Globals.KeyBoard.WasKeyPressed(Globals.ScrollUpKey))
            {
                if (!MenuScrollSidewaysJustPressed)
                {
                    if (Entries.Count > 1)
                    {

                        int spacers = 0;
                        foreach (var e in Entries)
                        {
                            if (e.IsSpacer)
                                spacers++;

                        }
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "NAV_UP_DOWN", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);

                        // From the top, the cursor wraps to the last entry. If the list is longer
                        // than the window, the start becomes Count - MaxItemsVisible, showing the
                        // final page: 15 entries with 10 visible give a start of 5 and rows 5..14.
                        // Otherwise the start is left unchanged.
                        if (CurrentItemIndex == 0)
                        {
                            CurrentItemIndex = Entries.Count - 1;
                            if ((Entries.Count - 1) >= MaxItemsVisible)
                            {
                                CurrentItemStartDrawIndex = (Entries.Count - 1) - MaxItemsVisible + 1;
                            }
                        }
                        else
                        {
                            CurrentItemIndex -= 1;
                            // Moving up, once the cursor reaches the second visible row the window
                            // moves up one (never below 0); with a start of 5, stepping to index 6
                            // makes it 4, keeping a row above the cursor in view.
                            if (CurrentItemIndex <= CurrentItemStartDrawIndex + 1)
                            {
                                if (CurrentItemStartDrawIndex != 0)
                                    CurrentItemStartDrawIndex -= 1;
                            }
                        }

                        if (spacers != Entries.Count)
                        {
                            if (Entries[CurrentItemIndex].IsSpacer)
                            {
                                while (true)
                                {
                                    if (CurrentItemIndex == 0)
                                    {
                                        CurrentItemIndex = Entries.Count - 1;
                                        if ((Entries.Count - 1) >= MaxItemsVisible)
                                        {
                                            CurrentItemStartDrawIndex = (Entries.Count - 1) - MaxItemsVisible + 1;
                                        }
                                    }
                                    else
                                    {
                                        CurrentItemIndex -= 1;
                                        if (CurrentItemIndex <= CurrentItemStartDrawIndex + 1)
                                        {
                                            if (CurrentItemStartDrawIndex != 0)
                                                CurrentItemStartDrawIndex -= 1;
                                        }
                                    }

                                    // Returning here ends the method the same way a break would,
                                    // since nothing follows the loop.
                                    if (!Entries[CurrentItemIndex].IsSpacer)
                                        return;
                                }
                            }
                        }
                    }


                }
            }
        }

        /// <summary>
        /// The float-scroller block and the integer-scroller block below follow the same pattern: a
        /// new press steps once, and a held input repeats after both the frame counter and the time
        /// gate pass. Both blocks share the same counter and timer.
        /// </summary>
        private void UpdateInputScrollLeftRight()
        {
            if (Entries.Count > 0)
            {
                #region Right      
                var CurrentEntry = GetCurrentItem();
                if (CurrentEntry.Enabled)
                {
                    if (CurrentEntry is MenuEntryFloatScroller)
                    {
                        var scrollerEntry = CurrentEntry.AsFloatScroller;
                        if (scrollerEntry.MaxScroll > 0)
                        {
                            // Since && binds tighter than ||, MenuScrollSidewaysJustPressed only
                            // gates the keyboard key; a new gamepad FrontendLeft press always
                            // counts.
                            if (Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 2, (int)GTA.Control.FrontendLeft) || Globals.KeyBoard.WasKeyPressed(Globals.ScrollLeftKey) && !MenuScrollSidewaysJustPressed)
                            {
                                // At or below MinScroll, the value wraps to MaxScroll; otherwise
                                // ScrollInc is subtracted without clamping. With min 0, inc 0.25
                                // and value 0.1, one press gives -0.15 and the next wraps to max.
                                if (scrollerEntry.ScrollValue <= scrollerEntry.MinScroll)
                                {
                                    scrollerEntry.ScrollValue = scrollerEntry.MaxScroll;
                                }
                                else
                                {
                                    scrollerEntry.ScrollValue -= scrollerEntry.ScrollInc;
                                }
                                // The callback runs after the value has changed, so it reads the
                                // new ScrollValue.
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);
                                if (scrollerEntry.OnScrollExecute != null)
                                {
                                    scrollerEntry.OnScrollExecute(scrollerEntry);
                                }
                            }
                            else if (Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 2, (int)GTA.Control.FrontendRight) || Globals.KeyBoard.WasKeyPressed(Globals.ScrollRightKey) && !MenuScrollSidewaysJustPressed)
                            {
                                // At or above MaxScroll, the value wraps to MinScroll; otherwise
                                // ScrollInc is added. With max 1, inc 0.25 and value 1, a press
                                // gives min.
                                if (scrollerEntry.ScrollValue >= scrollerEntry.MaxScroll)
                                {
                                    scrollerEntry.ScrollValue = scrollerEntry.MinScroll;
                                }
                                else
                                {
                                    scrollerEntry.ScrollValue += scrollerEntry.ScrollInc;
                                }
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);

                                if (scrollerEntry.OnScrollExecute != null)
                                {
                                    scrollerEntry.OnScrollExecute(scrollerEntry);
                                }
                            }
                            else //these are faster key presses
                            {
                                // This branch runs only on frames without a new sideways press, so
                                // the first step of a hold comes from the branches above and
                                // repeats come from here.
                                int TickCount = Environment.TickCount;
                                if (CurrentEntry.Enabled && (Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 2, (int)GTA.Control.FrontendLeft) ||
                                    Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 2, (int)GTA.Control.FrontendRight) ||
                                    Globals.KeyBoard.IsKeyDown(Globals.ScrollLeftKey) || Globals.KeyBoard.IsKeyDown(Globals.ScrollRightKey)))
                                {
                                    ScrollSidewaysIterationCount += 34;
                                }
                                else
                                {
                                    ScrollSidewaysIterationCount = 0;
                                }

                                if (scrollerEntry.Enabled && (Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 2, (int)GTA.Control.FrontendLeft) || Keyboard.IsKeyDown(Globals.ScrollLeftKey)))
                                {
                                    // Both gates must pass: enough held frames, and more than
                                    // IterationTimeMin milliseconds since the last repeat.
                                    // Resetting the timestamp spaces later repeats by at least
                                    // that interval.
                                    if (ScrollSidewaysIterationCount >= CurrentEntry.IterationFrameCountMin && (TickCount - ScrollFrameTickCount) > CurrentEntry.IterationTimeMin)
                                    {
                                        ScrollFrameTickCount = TickCount;

                                        if (scrollerEntry.ScrollValue <= scrollerEntry.MinScroll)
                                        {
                                            scrollerEntry.ScrollValue = scrollerEntry.MaxScroll;
                                        }
                                        else
                                        {
                                            scrollerEntry.ScrollValue -= scrollerEntry.ScrollInc;
                                        }
                                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);
                                        if (scrollerEntry.OnScrollExecute != null)
                                        {
                                            scrollerEntry.OnScrollExecute(scrollerEntry);
                                        }
                                    }
                                }
                                else if (scrollerEntry.Enabled && (Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 2, (int)GTA.Control.FrontendRight) || Globals.KeyBoard.IsKeyDown(Globals.ScrollRightKey)))
                                {
                                    if (ScrollSidewaysIterationCount >= CurrentEntry.IterationFrameCountMin && (TickCount - ScrollFrameTickCount) > CurrentEntry.IterationTimeMin)
                                    {
                                        ScrollFrameTickCount = TickCount;

                                        if (scrollerEntry.ScrollValue >= scrollerEntry.MaxScroll)
                                        {
                                            scrollerEntry.ScrollValue = scrollerEntry.MinScroll;
                                        }
                                        else
                                        {
                                            scrollerEntry.ScrollValue += scrollerEntry.ScrollInc;
                                        }

                                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);
                                        if (scrollerEntry.OnScrollExecute != null)
                                        {
                                            scrollerEntry.OnScrollExecute(scrollerEntry);
                                        }
                                    }
                                }
                                else
                                {
                                    // On a frame with no sideways input held, the flag that blocks
                                    // up/down and keyboard presses is cleared.
                                    if (MenuScrollSidewaysJustPressed)
                                    {
                                        MenuScrollSidewaysJustPressed = false;
                                    }
                                }
                            }
                        }
                        #endregion
                    }


                    //repeat for numbers
                    if (CurrentEntry.Enabled && CurrentEntry is MenuEntryScroller)
                    {
                        // Same input handling as the float block, but the step is fixed at 1: with
                        // min 0 and max 3, right from 3 gives 0 and left from 0 gives 3.
                        var scrollerEntry = CurrentEntry as MenuEntryScroller;
                        // A range whose MaxScroll is 0 or below, such as -5..0, never responds to
                        // sideways input.
                        if (scrollerEntry.MaxScroll > 0)
                        {
                            if (Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 2, (int)GTA.Control.FrontendLeft) || Globals.KeyBoard.WasKeyPressed(Globals.ScrollLeftKey) && !MenuScrollSidewaysJustPressed)
                            {
                                if (scrollerEntry.ScrollValue <= scrollerEntry.MinScroll)
                                {
                                    scrollerEntry.ScrollValue = scrollerEntry.MaxScroll;
                                }
                                else
                                {
                                    scrollerEntry.ScrollValue -= 1;
                                }
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);
                                if (scrollerEntry.OnScrollExecute != null)
                                {
                                    scrollerEntry.OnScrollExecute(scrollerEntry);
                                }
                            }
                            else if (Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 2, (int)GTA.Control.FrontendRight) || Globals.KeyBoard.WasKeyPressed(Globals.ScrollRightKey) && !MenuScrollSidewaysJustPressed)
                            {
                                if (scrollerEntry.ScrollValue >= scrollerEntry.MaxScroll)
                                {
                                    scrollerEntry.ScrollValue = scrollerEntry.MinScroll;
                                }
                                else
                                {
                                    scrollerEntry.ScrollValue += 1;
                                }
                                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);

                                if (scrollerEntry.OnScrollExecute != null)
                                {
                                    scrollerEntry.OnScrollExecute(scrollerEntry);
                                }
                            }
                            else //these are faster key presses
                            {
                                // Held repeat for integer scrollers works as in the float block,
                                // using the same shared counter and timestamp.
                                int TickCount = Environment.TickCount;
                                if (CurrentEntry.Enabled && (Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 2, (int)GTA.Control.FrontendLeft) ||
                                    Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 2, (int)GTA.Control.FrontendRight) ||
                                    Globals.KeyBoard.IsKeyDown(Globals.ScrollLeftKey) || Globals.KeyBoard.IsKeyDown(Globals.ScrollRightKey)))
                                {
                                    ScrollSidewaysIterationCount += 34;
                                }
                                else
                                {
                                    ScrollSidewaysIterationCount = 0;
                                }

                                if (scrollerEntry.Enabled && (Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 2, (int)GTA.Control.FrontendLeft) || Keyboard.IsKeyDown(Globals.ScrollLeftKey)))
                                {
                                    // The thresholds are read from the current entry, so entries
                                    // can repeat at different speeds.
                                    if (ScrollSidewaysIterationCount >= CurrentEntry.IterationFrameCountMin && (TickCount - ScrollFrameTickCount) > CurrentEntry.IterationTimeMin)
                                    {
                                        ScrollFrameTickCount = TickCount;

                                        if (scrollerEntry.ScrollValue <= scrollerEntry.MinScroll)
                                        {
                                            scrollerEntry.ScrollValue = scrollerEntry.MaxScroll;
                                        }
                                        else
                                        {
                                            scrollerEntry.ScrollValue -= 1;
                                        }
                                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);
                                        if (scrollerEntry.OnScrollExecute != null)
                                        {
                                            scrollerEntry.OnScrollExecute(scrollerEntry);
                                        }
                                    }
                                }
                                else if (scrollerEntry.Enabled && (Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 2, (int)GTA.Control.FrontendRight) || Globals.KeyBoard.IsKeyDown(Globals.ScrollRightKey)))
                                {
                                    if (ScrollSidewaysIterationCount >= CurrentEntry.IterationFrameCountMin && (TickCount - ScrollFrameTickCount) > CurrentEntry.IterationTimeMin)
                                    {
                                        ScrollFrameTickCount = TickCount;

                                        if (scrollerEntry.ScrollValue >= scrollerEntry.MaxScroll)
                                        {
                                            scrollerEntry.ScrollValue = scrollerEntry.MinScroll;
                                        }
                                        else
                                        {
                                            scrollerEntry.ScrollValue += 1;
                                        }

                                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "NAV_LEFT_RIGHT", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);
                                        if (scrollerEntry.OnScrollExecute != null)
                                        {
                                            scrollerEntry.OnScrollExecute(scrollerEntry);
                                        }
                                    }
                                }
                                else
                                {
                                    // Clears the blocking flag once no sideways input is held, as
                                    // the float block does.
                                    if (MenuScrollSidewaysJustPressed)
                                    {
                                        MenuScrollSidewaysJustPressed = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accept calls the current entry's OnSelect only if the entry is enabled and has a
        /// callback; the select sound plays only in that case. An empty Entries list makes
        /// GetCurrentItem throw on accept.
        /// </summary>
        private void UpdateInputSelection()
        {
            if (Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 2, (int)GTA.Control.FrontendAccept) || Globals.KeyBoard.WasKeyPressed(Globals.SelectKey))
            {
                var CurrentEntry = GetCurrentItem();
                if (CurrentEntry.Enabled)
                {
                    if (CurrentEntry.OnSelect != null)
                    {
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "SELECT", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);
                        CurrentEntry.OnSelect(CurrentEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Switching pages only changes the owner's CurrentMenu; this page's cursor and window keep
        /// their state, so returning to it later shows the same position.
        /// </summary>
        private void UpdateInputOnBack()
        {
            if (OnBackMenu != null)
            {
                if (Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 2, (int)GTA.Control.FrontendCancel) || Globals.KeyBoard.WasKeyPressed(Globals.BackKey))
                {
                    OwnerMenuBase.CurrentMenu = OnBackMenu;
                }
            }
        }

        /// <summary>
        /// The HUD-hiding and control-disabling natives act for the current frame only, so this is
        /// called from UpdateInput on every frame the menu is enabled.
        /// </summary>
        public void DisableControls()
        {
            // The second native, called with 0, runs only when the first one returns true.
            if (Function.Call<bool>((Hash)0x7497D2CE2C30D24C))
                Function.Call((Hash)0xD79DEEFB53455EBA, 0);

            Function.Call(Hash.HIDE_HUD_COMPONENT_THIS_FRAME, 6);
            Function.Call(Hash.HIDE_HUD_COMPONENT_THIS_FRAME, 7);
            Function.Call(Hash.HIDE_HUD_COMPONENT_THIS_FRAME, 8);
            Function.Call(Hash.HIDE_HUD_COMPONENT_THIS_FRAME, 9);
            Function.Call(Hash.HIDE_HUD_COMPONENT_THIS_FRAME, 10);
            Function.Call(Hash.SET_CINEMATIC_BUTTON_ACTIVE, 0);
            Function.Call(Hash.SET_INPUT_EXCLUSIVE, 179);
            Function.Call(Hash.SET_INPUT_EXCLUSIVE, 180);
            Function.Call(Hash.SET_INPUT_EXCLUSIVE, 181);
            Function.Call(Hash.SET_INPUT_EXCLUSIVE, 187);
            Function.Call(Hash.SET_INPUT_EXCLUSIVE, 199);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 0, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 14, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 15, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 19, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 21, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 22, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 26, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 27, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 37, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 39, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 40, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 41, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 42, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 43, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 44, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 45, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 46, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 49, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 50, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 51, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 52, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 53, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 54, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 73, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 74, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 77, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 78, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 78, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 83, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 81, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 82, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 84, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 84, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 85, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 99, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 100, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 115, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 116, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 131, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 132, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 133, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 134, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 140, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 141, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 152, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 153, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 154, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 156, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 157, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 158, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 159, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 160, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 161, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 162, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 163, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 164, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 165, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 166, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 167, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 168, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 180, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 181, true);
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 188, true);
            // Extra controls are disabled only while the on-screen keyboard is visible.
            if (Globals.OnScreenKeyBoard.Visible)
            {
                Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 30, true);
                Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 31, true);
                Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 59, true);
                Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 60, true);
                Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 75, true);
                Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 79, true);
                Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 86, true);
                Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 199, true);
                Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 200, true);
            }
            // This disable applies whether or not the on-screen keyboard is shown.
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, 244, true);
        }
        #endregion

        #region "Draw Update"
        /// <summary>
        /// Draw order is back to front: the background first, then the header and arrows, then the
        /// rows and their text on top.
        /// </summary>
        public void UpdateDraw()
        {
            if (OwnerMenuBase.Enabled)
            {
                UpdateDrawBackGround();
                UpdateDrawHeader();
                if (DrawScrollArrows && Entries.Count > MaxItemsVisible)
                {
                    UpdateDrawScrollArrow();
                }
                UpdateDrawItems();
            }
        }

        /// <summary>
        /// The arrow sits at X + 285 + AddWidth, level with the header row; the texture's own
        /// dimensions are shrunk by fixed amounts to set the drawn size.
        /// </summary>
        private void UpdateDrawScrollArrow()
        {
            Vector2 resolution = Utils.ScreenResolution;
            Vector2Float dim = Utils.GetTextureDimensions("CommonMenu", "shop_arrows_upanddown");
            Function.Call((Hash)0xE7FFAE5EBF23D890,
                               "CommonMenu",
                               "shop_arrows_upanddown",
                               (float)(Position.X + 285 + AddWidth) / resolution.X,
                               (float)(Position.Y + 20) / resolution.Y,
                               (dim.X - 0.020054f),
                               (dim.Y - 0.0419981f),
                               0.0f,
                              255, 255, 255, 255);
        }
        /// <summary>
        /// The header rectangle is 292 + AddWidth wide and 26.5 high at Position.Y + 20.
        /// SetUpTextDraw must come before END_TEXT_COMMAND_DISPLAY_TEXT, which draws the prepared
        /// title at the given screen fraction.
        /// </summary>
        private void UpdateDrawHeader()
        {
            Vector2 resolution = Utils.ScreenResolution;
            Utils.DrawRect((Position.X + 151 + (AddWidth / 2)), (Position.Y + 20), 292 + AddWidth, 26.5f, MenuTitleBarColor);
            Utils.SetUpTextDraw(MenuTitle, 15, 0.4f, 0.468f, MenuTitleTextColor, 0f, 1f, false, false, new char[5], new char[5]);


            //MenuTitle pos
            Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, (float)(Position.X + 13) / resolution.X, (float)(Position.Y + 6) / resolution.Y);
        }
        private void UpdateDrawBackGround()
        {
            // Both the row count and the height come from the smaller of Entries.Count and
            // MaxItemsVisible. With 10 rows, the height is 10 * 23.24 + 44 = 276.4 and the Y is
            // Position.Y + 29 + 116.2; 11.62 is half of the 23.24 row height.
            int itemsCount = Entries.Count <= MaxItemsVisible ? Entries.Count : MaxItemsVisible;
            Utils.DrawRect((Position.X + 151 + (AddWidth / 2)), ((itemsCount * 11.62f) + (Position.Y + 29)), 292 + AddWidth, ((itemsCount * 23.24f) + 44), BackgroundRGBA);
        }

        /// <summary>
        /// Draws the smaller of Entries.Count and MaxItemsVisible rows, starting at
        /// CurrentItemStartDrawIndex. Entries[index] requires start + rows &lt;= Entries.Count; the
        /// up/down handler keeps that while the list size is unchanged.
        /// </summary>
        private void UpdateDrawItems()
        {
            Vector2 resolution = Utils.ScreenResolution;
            int itemsCount = (Entries.Count >= MaxItemsVisible ? MaxItemsVisible : Entries.Count);

            for (int nameIndex = 0; nameIndex < itemsCount; nameIndex++)
            {
                int index = nameIndex + CurrentItemStartDrawIndex;
                MenuEntry CurrentMenuEntry = Entries[index];
                // Only the selected row gets the highlight bar, the side strip and, if present,
                // the info-text bar.
                if (CurrentItemIndex == index)
                {
                    // Row n is placed at (n + 1) * 23.24 + Position.Y + 29, so the first row sits
                    // one row height below the header.
                    Utils.DrawRect((Position.X + 155 + (AddWidth / 2)), ((nameIndex + 1) * 23.24f) + Position.Y + 29, 284 + AddWidth, 23.24f, MenuBarColor);
                    Utils.DrawRect((Position.X + 9), ((nameIndex + 1) * 23.24f) + Position.Y + 29, 8, 23.24f, MenuSideBarColor);

                    if (CurrentMenuEntry.HasInfoText)
                    {
                        bool showsInfoText = true;
                        if (CurrentMenuEntry.GetShowsInfoTextFunction != null)
                        {
                            // When the entry supplies a predicate, its result decides whether the
                            // info bar is shown this frame; otherwise HasInfoText alone decides.
                            showsInfoText = CurrentMenuEntry.GetShowsInfoTextFunction(CurrentMenuEntry);
                        }
                        if (showsInfoText)
                        {
                            // The offset is 2, or 28 when PrintStringInfo is enabled (24 + 2 + 2),
                            // pushing the info bar down to leave room for that display.
                            int infoTextYOffset = (Globals.PrintStringInfo.Enabled ? 24 : 0) + 2 + (Globals.PrintStringInfo.Enabled ? 2 : 0);

                            // The info bar is placed one row below the last visible row, so its
                            // position follows the visible row count, not the selected row.
                            Utils.DrawRect((Position.X + 151 + (AddWidth / 2)), ((itemsCount + 1) * 23.24f) + Position.Y + 40 + infoTextYOffset, 292, 23.24f, MenuInfoTextBarColor);
                            // UpdateInfoTextFunction, when set, replaces the stored InfoText with
                            // a value computed every frame.
                            Utils.SetUpTextDraw(CurrentMenuEntry.UpdateInfoTextFunction == null ? CurrentMenuEntry.InfoText
                                : CurrentMenuEntry.UpdateInfoTextFunction(CurrentMenuEntry), 0, 0.37f, 0.38f, new RGBA(255, 255, 255, 220), 0f, 1f, false, false, new char[5], new char[5]);
                            Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, (float)(Position.X + 10) / resolution.X, (((itemsCount + 1) * 23.24f) + Position.Y + 28 + infoTextYOffset) / resolution.Y);
                        }
                    }

                }

                // Spacers draw SpacerText; other entries draw the result of UpdateTextFunction
                // when set, else Text, in TextColor when enabled and DisabledTextColor otherwise.
                Utils.SetUpTextDraw(CurrentMenuEntry.IsSpacer ? CurrentMenuEntry.SpacerText :
                    (CurrentMenuEntry.UpdateTextFunction != null ? CurrentMenuEntry.UpdateTextFunction(CurrentMenuEntry) : CurrentMenuEntry.Text), 0,
                    0.4f,
                    0.4f,
                    CurrentMenuEntry.Enabled ? CurrentMenuEntry.TextColor : CurrentMenuEntry.DisabledTextColor, 0f, 1f, false, false, new char[5], new char[5]);

                // The text Y is the row offset plus Position.Y + 17, each divided by the vertical
                // resolution, 12 pixels above the row's rectangle Y. For row 0 at Position.Y 0 on
                // a 1080-high screen, this gives (23.24 + 17) / 1080, about 0.0373.
                Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT,
                    (float)(Position.X + 15) / resolution.X,
                    ((nameIndex + 1) * (23.24f / resolution.Y)) + ((Position.Y + 17) / (float)resolution.Y));
            }
        }
        #endregion
    }
}
