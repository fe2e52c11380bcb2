/*
 * Root trainer menu with three entries; Self Options and Misc Options switch the owner's
 * CurrentMenu to the matching submenu held on TrainerProgram.
 */
using GTA;
using GTA.Native;
using GTA.Math;

using ValvoDor.MenuBase.Structs;

namespace ValvoDor.Menus.Trainer.TrainerMenus
{
    public class MainMenu : SubMenuBase
    {
        #region --Properties--
        private TrainerProgram Owner { get { return (TrainerProgram)OwnerMenuBase; } }
        #endregion

        #region --Constructor--
        public MainMenu(ValvoDor.MenuBase.MenuBase ownerMenuBase) : base(ownerMenuBase)
        {
            // A null back target marks this as the top of the menu chain.
            OnBackMenu = null;

            MenuTitle = "Main Menu";

            AddTextItem("Self Options", true, SelfOptions_Selected);
            // Added with no selection handler.
            AddTextItem("World Options");
            AddTextItem("Misc Options", true, MiscOptions_Selected);
        }
        #endregion

        #region --MainMenu--
        /// <summary>
        /// Navigation is a plain swap of Owner.CurrentMenu; the submenu's OnBackMenu leads back
        /// here.
        /// </summary>
        public void SelfOptions_Selected(MenuEntry entry)
        {
            Owner.CurrentMenu = Owner.Trainer_SelfOptions;
        }

        public void MiscOptions_Selected(MenuEntry entry)
        {
            Owner.CurrentMenu = Owner.Trainer_MiscOptions;
        }
        #endregion
    }
}
