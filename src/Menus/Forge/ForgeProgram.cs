using System;

using GTA;
using GTA.Native;
using GTA.Math;

using ValvoDor.Menus.Forge.ForgeMenus;

namespace ValvoDor.Menus.Forge
{
    /// <summary>
    /// A <see cref="MenuBase.MenuBase"/> for spawning and editing objects.
    /// </summary>
    public class ForgeProgram : MenuBase.MenuBase
    {
        #region --Properties--
        /// <summary>
        /// The main menu.
        /// </summary>
        public ForgeMenu MainForgeMenu { get; set; }
        #endregion

        #region --Constructor--
        /// <summary>
        /// Instantiate a new <see cref="ForgeProgram"/>.
        /// </summary>
        public ForgeProgram()
        {
            // Globals are set up before the submenu is built.
            ValvoDor.Globals.InitGlobals();
            MainForgeMenu = new ForgeMenu(this);

            // Must be set here, because Update calls CurrentMenu.Update without a null check.
            CurrentMenu = MainForgeMenu;

            // Runs on every Update, after the menu draw.
            OnUpdate += UpdateFeatures;

            Globals.Creator.LoadTextureDict("CommonMenu");
        }
        #endregion

        #region --Functions--
        /// <summary>
        /// Update our features. Used for external functions.
        /// </summary>
        public void UpdateFeaturesAction()
        {
            // Parameterless form of UpdateFeatures for callers that have no sender to pass.
            UpdateFeatures(this, null);
        }

        /// <summary>
        /// Update our features.
        /// </summary>
        public void UpdateFeatures(object sender, EventArgs e)
        {
            
        }
        #endregion
    }
}
