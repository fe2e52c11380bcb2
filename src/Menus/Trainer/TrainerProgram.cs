/*
 * Root of the trainer. It builds every submenu with itself as owner, so submenus can reach shared
 * flags and each other through Owner. It holds the player and vehicle feature flags and applies
 * them in UpdateFeatures, which is subscribed to OnUpdate. UpdateFeaturesAction wraps it as a
 * parameterless Action so VehicleOptions can pass it to Globals.GetInput.
 */
using ValvoDor.MenuBase;
using ValvoDor.Menus.Trainer.TrainerMenus;
using GTA;
using GTA.Native;

using System;

namespace ValvoDor.Menus.Trainer
{
    public class TrainerProgram : MenuBase.MenuBase
    {
        public MainMenu Trainer_MainMenu { get; set; }
        public SelfOptions Trainer_SelfOptions { get; set; }
        public VehicleOptions Trainer_VehicleOptions { get; set; }
        public MiscOptions Trainer_MiscOptions { get; set; }
        public BodyGuards Trainer_BodyGuards { get; set; }

        public VehicleGarage Trainer_VehicleGarage { get; set; }
        public VehicleGarage.VehicleGarageUpgrades Trainer_VehicleGarageUpgrades { get; set; }

        public bool GodMode { get; set; } 
        public bool Invisibility { get; set; }
        public bool VehicleGodMode { get; set; }
        public bool VehicleInvisibility { get; set; }
        public bool VehicleStickToGround { get; set; }

        /// <summary>
        /// A value of -1 means the wanted level is not held. A value of 0 or more is forced on
        /// every update.
        /// </summary>
        public int KeepWantedLevel { get; set; }

        public TrainerProgram()
        {
            OnUpdate += UpdateFeatures;

            Trainer_MainMenu = new MainMenu(this);
            // SelfOptions has to be built before VehicleOptions, because the VehicleOptions
            // constructor reads it for its back menu.
            Trainer_SelfOptions = new SelfOptions(this);
            Trainer_VehicleOptions = new VehicleOptions(this);
            Trainer_MiscOptions = new MiscOptions(this);
            Trainer_BodyGuards = new BodyGuards(this);

            Trainer_VehicleGarage = new VehicleGarage(this);
            Trainer_VehicleGarageUpgrades = new VehicleGarage.VehicleGarageUpgrades(this);

            KeepWantedLevel = -1;

            Globals.Creator.LoadTextureDict("CommonMenu");

            // The starting menu is set only after all submenus exist.
            CurrentMenu = Trainer_MainMenu;
        }

        public void UpdateFeaturesAction()
        {
            UpdateFeatures(this, null);
        }

        public void UpdateFeatures(object sender, EventArgs e)
        {
            var playerPed = Function.Call<int>(Hash.PLAYER_PED_ID);
            var playerId = Function.Call<int>(Hash.PLAYER_ID);

            // When the player is on foot this handle fails the DOES_ENTITY_EXIST check below, and
            // the vehicle settings are skipped.
            var playerVeh = Function.Call<int>(Hash.GET_VEHICLE_PED_IS_IN, playerPed, 0);

            // These are set on every update from the flags, so turning a flag off restores the
            // game's normal state on the next update.
            Function.Call(Hash.SET_PLAYER_INVINCIBLE, playerId, GodMode);
            Function.Call(Hash.SET_ENTITY_VISIBLE, playerPed, !Invisibility);

            if (KeepWantedLevel >= 0)
            {
                // Setting the level and then applying it at once pins it; for example, a value of
                // 0 clears any wanted level every update.
                Function.Call(Hash.SET_PLAYER_WANTED_LEVEL, playerId, KeepWantedLevel, false);
                Function.Call(Hash.SET_PLAYER_WANTED_LEVEL_NOW, playerId, false);
            }

            if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, playerVeh))
            {
                Function.Call(Hash.SET_ENTITY_VISIBLE, playerVeh, !VehicleInvisibility);
                // Vehicle god mode is four separate game settings, each given the inverse of
                // VehicleGodMode.
                Function.Call(Hash.SET_VEHICLE_CAN_BE_VISIBLY_DAMAGED, playerVeh, !VehicleGodMode);
                Function.Call(Hash.SET_VEHICLE_TYRES_CAN_BURST, playerVeh, !VehicleGodMode);
                Function.Call(Hash.SET_ENTITY_CAN_BE_DAMAGED, playerVeh, !VehicleGodMode);
                Function.Call(Hash.SET_VEHICLE_CAN_BREAK, playerVeh, !VehicleGodMode);

                // While this is on, the vehicle is put back upright on every update.
                if (VehicleStickToGround)
                    Function.Call<bool>(Hash.SET_VEHICLE_ON_GROUND_PROPERLY, playerVeh);
            }
        }
    }
}
