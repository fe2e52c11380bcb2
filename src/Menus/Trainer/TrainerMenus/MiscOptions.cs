/*
 * Submenu under the main menu whose single entry opens the Body Guards menu by setting the owner's
 * CurrentMenu to Trainer_BodyGuards.
 */
using GTA;
using GTA.Native;
using GTA.Math;

using ValvoDor.MenuBase.Structs;

namespace ValvoDor.Menus.Trainer.TrainerMenus
{
    public class MiscOptions : SubMenuBase
    {
        #region --Properties--
        public TrainerProgram Owner { get { return (TrainerProgram)OwnerMenuBase; } }
        #endregion

        #region --Constructor--
        public MiscOptions(ValvoDor.MenuBase.MenuBase owner) : base(owner)
        {
            MenuTitle = "Misc Options";
            // Owner.Trainer_MainMenu is read during construction, so it must already be built by
            // then.
            OnBackMenu = Owner.Trainer_MainMenu;


            AddTextItem("Body Guards", true, MiscOptions_BodyGuards_Selected);
        }
        #endregion

        #region --Functions--
        public void MiscOptions_BodyGuards_Selected(MenuEntry _entry)
        {
            Owner.CurrentMenu = Owner.Trainer_BodyGuards;
        }
        #endregion
    }
}
