/*
 * Builds the trainer's vehicle submenu: spawn a vehicle, open the garage, fix or wash, and three
 * toggles. The toggles only flip flags on the owning TrainerProgram, whose UpdateFeatures applies
 * them to the game. Spawning takes two steps. The Selected handler checks the model and asks
 * Globals.Creator to request it, registering VehicleOptions_CreateVehicle_Create as the callback
 * that receives the model hash once it has loaded. Labels that show state are recomputed by the
 * TextUpdate functions.
 */
using GTA;
using GTA.Native;
using ValvoDor.MenuBase.Structs;

namespace ValvoDor.Menus.Trainer.TrainerMenus
{
    public class VehicleOptions : SubMenuBase
    {
        public TrainerProgram Owner { get { return (TrainerProgram)OwnerMenuBase; } }

        /// <summary>
        /// Index 0 means "ask for a typed model name". Indices 1 to 3 are model names that get
        /// hashed with GET_HASH_KEY.
        /// </summary>
        public string[] PreVehicleNames = new[]
        {
            "Custom",
            "ADDER",
            "ENTITYXF",
            "SAVAGE"
        };
        
        public VehicleOptions(MenuBase.MenuBase owner)
            : base(owner)
        {
            MenuTitle = "Vehicle Options";
            // Owner.Trainer_SelfOptions must already exist here, because TrainerProgram builds
            // SelfOptions before this menu.
            OnBackMenu = Owner.Trainer_SelfOptions;

            // The scroller maximum is Length - 1 = 3, so scroll values 0 to 3 map straight to
            // PreVehicleNames indices.
            AddTextItemScroller(string.Format("Create Vehicle < {0} >", PreVehicleNames[0]), true, VehicleOptions_CreateVehicle_Selected, VehicleOptions_CreateVehicle_Scroll, PreVehicleNames.Length - 1, 0, 0);

            AddTextItem("Vehicle Garage", true, VehicleOptions_VehicleGarage_Selected);

            // A maximum of 1 gives two choices, 0 for Fix and 1 for Wash. There is no scroll
            // callback because the label comes from the text update function.
            var appearanceItem = AddTextItemScroller("Appearance <>", true, VehicleOptions_VehicleAppearance_Selected, null, 1, 0, 0);
            appearanceItem.UpdateTextFunction = VehicleOptions_VehicleAppearance_TextUpdate;

            var godModeItem = AddTextItem("Vehicle God Mode", true, VehicleOptions_VehicleGodMode_Selected);
            godModeItem.UpdateTextFunction = VehicleOptions_VehicleGodMode_TextUpdate;

            var invisibilityItem = AddTextItem("Vehicle Invisibility", true, VehicleOptions_VehicleInvisibility_Selected);
            invisibilityItem.UpdateTextFunction = VehicleOptions_VehicleInvisibility_TextUpdate;

            var stickToGroundItem = AddTextItem("Stick to Ground", true, VehicleOptions_VehicleStickToGround_Selected);
            stickToGroundItem.UpdateTextFunction = VehicleOptions_VehicleStickToGround_TextUpdate;
        }

        /// <summary>
        /// Value 0 shows "Custom" as it is. For any other value the preset name is hashed and the
        /// game's display name is shown; for example, scroll value 1 hashes "ADDER" and shows that
        /// model's display label.
        /// </summary>
        public void VehicleOptions_CreateVehicle_Scroll(MenuEntryScroller _entry)
        {
            //Update Text
            if (_entry.ScrollValue == 0)
                _entry.Text = string.Format("Create Vehicle < {0} >", PreVehicleNames[0]);
            else
                _entry.Text = string.Format("Create Vehicle < {0} >",
                    Function.Call<string>(Hash.GET_DISPLAY_NAME_FROM_VEHICLE_MODEL,
                                          Function.Call<int>(Hash.GET_HASH_KEY, PreVehicleNames[_entry.ScrollValue])));
        }

        public void VehicleOptions_CreateVehicle_Selected(MenuEntry _entry)
        {
            // Only one model request may be pending at a time. A second selection while one is
            // loading just prints an error.
            if (Globals.Creator.CanRequest())
            {
                var entry = _entry as MenuEntryScroller;
                if (entry.ScrollValue == 0)
                {
                    // The keyboard opens empty, with a 20-character limit.
                    var input = Globals.GetInput("", "Enter Vehicle Model Name", 20, Owner.UpdateFeaturesAction, Owner.CurrentMenu.UpdateDraw, Owner.CurrentMenu.DisableControls);
                    if (!string.IsNullOrEmpty(input))
                    {
                        var modelHash = Function.Call<int>(Hash.GET_HASH_KEY, input);
                        // A typed name is checked in two stages, first that the model exists in
                        // the game files and then that it is a vehicle, and each failure has its
                        // own message.
                        if (Function.Call<bool>(Hash.IS_MODEL_IN_CDIMAGE, modelHash))
                        {
                            if (Function.Call<bool>(Hash.IS_MODEL_A_VEHICLE, modelHash))
                            {
                                Globals.Creator.RequestVehicle(modelHash);
                                // The callback is registered after the request, and Create
                                // receives the loaded model hash.
                                Globals.Creator.SetOnModelLoaded(VehicleOptions_CreateVehicle_Create);
                            }
                            else
                                Utils.PrintString("~r~Error:~w~ Model is not a vehicle.", 2500);
                        }
                        else
                            Utils.PrintString("~r~Error: ~w~Model not found.", 2500);
                    }
                    else
                        Utils.PrintString("~r~Error:~w~ Invalid input.", 2500);
                }
                else
                {
                    // Preset names skip the existence and vehicle checks and are requested
                    // directly.
                    var model = Function.Call<int>(Hash.GET_HASH_KEY, PreVehicleNames[entry.ScrollValue]);
                    Globals.Creator.RequestVehicle(model);
                    Globals.Creator.SetOnModelLoaded(VehicleOptions_CreateVehicle_Create);
                }
            }
            else
                Utils.PrintString("~r~Error:~w~ Already requesting.", 2500);
        }
        /// <summary>
        /// The method is unsafe because DELETE_ENTITY takes a pointer to a handle, so the old
        /// vehicle's ID is copied into a local and its address is passed.
        /// </summary>
        public unsafe void VehicleOptions_CreateVehicle_Create(int model)
        {
            var player = new Ped(Function.Call<int>(Hash.PLAYER_PED_ID));
            // The new vehicle spawns at the player's position and heading.
            var vehicle = new Vehicle(Function.Call<int>(Hash.CREATE_VEHICLE, model, player.Position.X, player.Position.Y, player.Position.Z, player.Heading, 0, 0));
            vehicle.EngineRunning = true;
            if (player.IsInVehicle())
            {
                var currVeh = player.CurrentVehicle.ID;
                // The old vehicle's speed is copied before it is deleted, so swapping vehicles
                // while driving keeps momentum.
                vehicle.Speed = player.CurrentVehicle.Speed;
                // The old vehicle is marked as a mission entity before deletion so the game
                // permits deleting it.
                Function.Call(Hash.SET_ENTITY_AS_MISSION_ENTITY, player.CurrentVehicle.ID, 0, 1);
                Function.Call(Hash.DELETE_ENTITY, &currVeh);
            }

            // For planes and helicopters the blades start at full speed, so the aircraft can fly
            // straight away.
            if (Function.Call<bool>(Hash.IS_THIS_MODEL_A_PLANE, model) || Function.Call<bool>(Hash.IS_THIS_MODEL_A_HELI, model))
            {
                Function.Call(Hash.SET_HELI_BLADES_FULL_SPEED, vehicle);
            }

            // Seat -1 is the driver's seat.
            Function.Call(Hash.SET_PED_INTO_VEHICLE, player, vehicle, -1);

            UI.Notify(string.Format("{0} Spawned", Function.Call<string>(Hash.GET_DISPLAY_NAME_FROM_VEHICLE_MODEL, model)));

            // This releases only the loaded model; the spawned vehicle stays in the world.
            Function.Call(Hash.SET_MODEL_AS_NO_LONGER_NEEDED, model);
        }
        public void VehicleOptions_VehicleGarage_Selected(MenuEntry _entry)
        {
            Owner.CurrentMenu = Owner.Trainer_VehicleGarage;
        }
        //Vehicle Options Items
        public void VehicleOptions_VehicleAppearance_Selected(MenuEntry _entry)
        {
            var player = Function.Call<int>(Hash.PLAYER_PED_ID);
            // Being in a vehicle and the vehicle existing are checked separately, and each check
            // has its own error.
            if (Function.Call<bool>(Hash.IS_PED_IN_ANY_VEHICLE, player, false))
            {
                var vehicle = Function.Call<int>(Hash.GET_VEHICLE_PED_IS_IN, player, 0);
                if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, vehicle))
                {
                    var entry = _entry as MenuEntryScroller;
                    switch (entry.ScrollValue)
                    {
                        case 0:
                            Function.Call(Hash.SET_VEHICLE_FIXED, vehicle);
                            break;
                        case 1:
                            Function.Call(Hash.SET_VEHICLE_DIRT_LEVEL, vehicle, 0);
                            break;
                    }
                }
                else
                    Utils.PrintString("~r~Error:~w~ No Vehicle.", 2500);
            }
            else
                Utils.PrintString("~r~Error:~w~ Not in vehicle.", 2500);
        }
        /// <summary>
        /// The label follows the scroller: 0 shows Fix and 1 shows Wash.
        /// </summary>
        public string VehicleOptions_VehicleAppearance_TextUpdate(MenuEntry _entry)
        {
            var entry = _entry as MenuEntryScroller;
            return string.Format("Appearance < {0} >", entry.ScrollValue == 0 ? "Fix" : "Wash");
        }
        /// <summary>
        /// Each of these toggles only flips a flag; TrainerProgram.UpdateFeatures applies it.
        /// </summary>
        public void VehicleOptions_VehicleGodMode_Selected(MenuEntry _entry)
        {
            Owner.VehicleGodMode = !Owner.VehicleGodMode;
        }
        public string VehicleOptions_VehicleGodMode_TextUpdate(MenuEntry _entry)
        {
            return string.Format("Invincible: {0}", Owner.VehicleGodMode ? "YES" : "NO");
        }
        public void VehicleOptions_VehicleInvisibility_Selected(MenuEntry _entry)
        {
            Owner.VehicleInvisibility = !Owner.VehicleInvisibility;
        }
        public string VehicleOptions_VehicleInvisibility_TextUpdate(MenuEntry _entry)
        {
            // The label is inverted: it shows YES while VehicleInvisibility is false.
            return string.Format("Visible: {0}", !Owner.VehicleInvisibility ? "YES" : "NO");
        }
        public void VehicleOptions_VehicleStickToGround_Selected(MenuEntry _entry)
        {
            Owner.VehicleStickToGround = !Owner.VehicleStickToGround;
        }
        public string VehicleOptions_VehicleStickToGround_TextUpdate(MenuEntry _entry)
        {
            return string.Format("Stick To Ground: {0}", Owner.VehicleStickToGround ? "YES" : "NO");
        }
    }
}
