using ValvoDor.Menus.Forge;
using GTA;
using System;

namespace ValvoDor
{
    public class MainScript : Script
    {
        public MainScript()
        {
            Tick += this.OnTick;
            Globals.ActiveMenu = new ForgeProgram();
        }

        /// <summary>
        /// Runs every game tick and drives only the menu held in ActiveMenu.
        /// </summary>
        public void OnTick(object sender, EventArgs e)
        {
            Globals.ActiveMenu.Update();
        }
    }
}
