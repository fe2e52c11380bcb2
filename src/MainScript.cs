using ValvoDor.Menus.Forge;
using ValvoDor.Menus.Trainer;
using GTA;
using System;

namespace ValvoDor
{
    public class MainScript : Script
    {
        public MainScript()
        {
            Tick += this.OnTick;
            // The setup file's ActiveMenu names the program to run: Forge (the default) or Trainer.
            Globals.InitGlobals();
            Globals.ActiveMenu = Globals.MainSetup.GetDataByName("Settings", "ActiveMenu") == "Trainer" ? new TrainerProgram() : new ForgeProgram();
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
