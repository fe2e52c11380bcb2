using System;

using GTA;
using GTA.Native;
using GTA.Math;

using ValvoDor.MenuBase.Structs;

namespace ValvoDor.MenuBase
{
    /// <summary>
    /// The base class for a <see cref="MenuBase"/>.
    /// </summary>
    public class MenuBase
    {        
        #region --Fields--
        /// <summary>
        /// Function that is called upon OnTick.
        /// </summary>
        public EventHandler OnUpdate;
        #endregion

        #region --Properties--
        /// <summary>
        /// The <see cref="RGBA"/> of the menu bar.
        /// </summary>
        public RGBA MenuPrintStringBarColor { get; set; }

        /// <summary>
        /// The <see cref="RGBA"/> of the text in the menu bar.
        /// </summary>
        public RGBA MenuPrintStringTextColor { get; set; }
        
        /// <summary>
        /// Whether or not this menu is enabled.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// The current menu that this menu is displaying.
        /// </summary>
        public SubMenuBase CurrentMenu { get; set; }
        #endregion

        #region --Constructor--
        /// <summary>
        /// Instantiate a new <see cref="MenuBase"/>.
        /// </summary>
        public MenuBase()
        {
            // Runs before the color lookups below, which read from Globals.MainSetup.
            Globals.InitGlobals();

            MenuPrintStringBarColor = Utils.GetHudColor(Globals.MainSetup.GetEntryByName("MenuColors", "MenuPrintStringBarColor").Intvalue);
            MenuPrintStringTextColor = Utils.GetHudColor(Globals.MainSetup.GetEntryByName("MenuColors", "MenuPrintStringTextColor").Intvalue);
        }
        #endregion

        #region --Functions--
        /// <summary>
        /// Call this each tick.
        /// </summary>
        public void Update()
        {
            // CurrentMenu must be assigned before the first tick, or this throws a
            // NullReferenceException.
            CurrentMenu.Update();
            UpdateGlobalsDraw();

            // Subscribers run after the menu and status bar have drawn, and receive null
            // EventArgs. With no subscribers nothing is called.
            OnUpdate?.Invoke(this, null);
        }

        /// <summary>
        /// Update the globals drawing.
        /// </summary>
        public void UpdateGlobalsDrawAction()
        {
            UpdateGlobalsDraw();
        }

        /// <summary>
        /// Helper function.
        /// </summary>
        private void UpdateGlobalsDraw()
        {
            // Reads Globals.ActiveMenu rather than this instance, so any MenuBase calling this
            // draws the active menu's message, using this instance's colors.
            if (Globals.ActiveMenu.Enabled)
            {
                if (Globals.PrintStringInfo.Enabled)
                {
                    int time = Environment.TickCount;
                    // Once EndTick has passed, the message is switched off so later ticks skip the
                    // timing check.
                    if (time <= Globals.PrintStringInfo.EndTick)
                    {
                        Vector2 screenRes = Utils.ScreenResolution;

                        // Row count is capped at MaxItemsVisible so the bar sits under the visible
                        // rows. For example, with 12 entries and 10 visible the count is 10.
                        int menuItemCount = Globals.ActiveMenu.CurrentMenu.Entries.Count > Globals.ActiveMenu.CurrentMenu.MaxItemsVisible ?
                                    Globals.ActiveMenu.CurrentMenu.MaxItemsVisible : Globals.ActiveMenu.CurrentMenu.Entries.Count;

                        // Y is one row below the last visible row. With 10 rows: 11 * 23.24 +
                        // Position.Y + 42 = Position.Y + 297.64.
                        Utils.DrawRect(Globals.ActiveMenu.CurrentMenu.Position.X + 151,
                            (menuItemCount + 1) * 23.24f + Globals.ActiveMenu.CurrentMenu.Position.Y + 40 + 2,
                            292,
                            23.24f, 
                            MenuPrintStringBarColor);

                        Utils.SetUpTextDraw(Globals.PrintStringInfo.Text, 0, 0.37f, 0.38f, MenuPrintStringTextColor, 0f, 1f, false, false, new char[5], new char[5]);
                        // END_TEXT_COMMAND_DISPLAY_TEXT takes screen fractions, so the pixel position
                        // is divided by the resolution. Odd row counts shift the text down by 1.
                        Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT,
                            (float)(Globals.ActiveMenu.CurrentMenu.Position.X + 10) / screenRes.X,
                            ((menuItemCount + 1) * 23.24f + Globals.ActiveMenu.CurrentMenu.Position.Y + 28 + menuItemCount % 2) / screenRes.Y);
                    }
                    else
                    {
                        Globals.PrintStringInfo.Enabled = false;
                    }
                }
            }
        }
        #endregion
    }
}
