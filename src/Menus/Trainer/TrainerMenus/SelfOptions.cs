/*
 * Player toggles for god mode, invisibility and a kept wanted level. Each handler only flips or
 * sets a value on the owning TrainerProgram, and the text callbacks read those values back for
 * display. A Vehicle Options entry opens the owner's vehicle submenu.
 */
using GTA;
using GTA.Native;
using GTA.Math;

using ValvoDor.MenuBase.Structs;

namespace ValvoDor.Menus.Trainer.TrainerMenus
{
    public class SelfOptions : SubMenuBase
    {
        #region --Properties--
        public TrainerProgram Owner { get { return (TrainerProgram)OwnerMenuBase; } }
        #endregion

        #region --Constructor--
        public SelfOptions(MenuBase.MenuBase owner) : base(owner)
        {
            MenuTitle = "Self Options";
            OnBackMenu = Owner.Trainer_MainMenu;

            AddTextItem("Vehicle Options", true, SelfOptions_VehicleOptions_Selected);
            AddTextItem("God Mode", true, SelfOptions_GodMode_Selected).UpdateTextFunction = SelfOptions_GodMode_TextUpdate;
            AddTextItem("Invisibility", true, SelfOptions_Invisibility_Selected).UpdateTextFunction = SelfOptions_Invisibility_TextUpdate;
            // Scroller range is 0 to 6: 0 means disabled, and 1 to 6 map to kept levels 0 to 5.
            var keepWanted = AddTextItemScroller("Wanted", true, SelfOptions_WantedLevel_Selected, SelfOptions_WantedLevel_Scroll, 6);
            keepWanted.UpdateTextFunction = SelfOptions_WantedLevel_TextUpdate;
            keepWanted.InfoText = "Click to disable.";
            // The click hint shows only while a level is being kept, as decided by
            // SelfOptions_WantedLevel_GetShowInfo.
            keepWanted.GetShowsInfoTextFunction = SelfOptions_WantedLevel_GetShowInfo;            
        }
        #endregion

        #region --SelfOptions--
        public void SelfOptions_VehicleOptions_Selected(MenuEntry _entry)
        {
            Owner.CurrentMenu = Owner.Trainer_VehicleOptions;
        }

        public void SelfOptions_GodMode_Selected(MenuEntry _entry)
        {
            Owner.GodMode = !Owner.GodMode;
            // Refreshes the label at once instead of waiting for the next text update.
            _entry.Text = SelfOptions_GodMode_TextUpdate(_entry);
        }
        public string SelfOptions_GodMode_TextUpdate(MenuEntry entry)
        {
            return $"God Mode: [{(Owner.GodMode ? "ON" : "OFF")}]";
        }

        public string SelfOptions_Invisibility_TextUpdate(MenuEntry entry)
        {
            return $"Invisiblity: [{(Owner.Invisibility ? "ON" : "OFF")}]";
        }

        public void SelfOptions_Invisibility_Selected(MenuEntry _entry)
        {
            Owner.Invisibility = !Owner.Invisibility;
        }

        public void SelfOptions_WantedLevel_Scroll(MenuEntryScroller _entry)
        {
            // Shifts by one so that scroll 0 can mean disabled: scroll 3 keeps level 2, and scroll
            // 0 stores -1.
            Owner.KeepWantedLevel = _entry.ScrollValue == 0 ? -1 : _entry.ScrollValue - 1;
        }

        public string SelfOptions_WantedLevel_TextUpdate(MenuEntry _entry)
        {
            // -1 is the disabled marker set by the scroll and selected handlers.
            if (Owner.KeepWantedLevel == -1)
            {
                return "Keep Wanted Level < Disabled >";
            }
            return $"Keep Wanted Level < {Owner.KeepWantedLevel} >";
        }

        public void SelfOptions_WantedLevel_Selected(MenuEntry _entry)
        {
            // Resets both the owner value and the scroller, so the next scroll starts from
            // Disabled instead of the old position.
            Owner.KeepWantedLevel = -1;
            _entry.AsScroller.ScrollValue = 0;
        }

        public bool SelfOptions_WantedLevel_GetShowInfo(MenuEntry _entry)
        {
            return _entry.AsScroller.ScrollValue != 0;
        }
        #endregion
    }
}
