/*
 * Builds two trainer submenus that edit the vehicle the player ped is currently in, using native
 * calls. The garage menu handles plate text and window tint, and a nested upgrades menu handles
 * mod slots, wheel type and toggle mods. Each callback looks up the player's vehicle again when it
 * runs, so no vehicle handle is kept between calls. The OnUpdate handlers enable or disable
 * entries according to whether that vehicle exists, and rewrite scroller ranges, values and labels
 * from the vehicle's current state. Back navigation and the jump into the upgrades menu go through
 * menu properties on the owning TrainerProgram.
 */
namespace ValvoDor.Menus.Trainer.TrainerMenus
{
    using GTA;
    using GTA.Native;
    using MenuBase;
    using MenuBase.Structs;
    using System;

    /// <summary>
    /// Garage submenu whose entries sit at fixed positions: 0 opens the upgrades menu, 1 edits the
    /// plate and 2 scrolls the window tint. UpdateThis relies on that order.
    /// </summary>
    public class VehicleGarage : SubMenuBase
    {
        /// <summary>
        /// Casts the owning menu on each access, so an owner that is not a TrainerProgram throws
        /// InvalidCastException here.
        /// </summary>
        public TrainerProgram Owner =>
            ((TrainerProgram)base.OwnerMenuBase);

        public VehicleGarage(MenuBase owner) : base(owner)
        {
            base.MenuTitle = "Vehicle Garage";
            // The owner's Trainer_VehicleOptions value is read once, at construction, so whatever
            // it holds at this moment becomes the back target.
            this.OnBackMenu = this.Owner.Trainer_VehicleOptions;
            AddTextItem("Upgrades/Performance", true, VehicleGarage_UpgradesPerformance_Selected);
            // The label of this entry comes from VehicleGarage_ChangePlateText_TextUpdate rather
            // than the fixed text passed here.
            this.AddTextItem("Plate Text", true, VehicleGarage_ChangePlateText_Selected).UpdateTextFunction = VehicleGarage_ChangePlateText_TextUpdate;
            this.AddTextItemScroller("Window Tint", true, null, VehicleGarage_WindowTint_Scroll, 5, -1, -1).UpdateTextFunction = VehicleGarage_WindowTint_TextUpdate;
            // UpdateThis is attached last, after all three entries exist, because it indexes
            // Entries[1] and Entries[2].
            base.OnUpdate += UpdateThis;
        }

        /// <summary>
        /// Prompts for new plate text and writes it to the player's current vehicle, printing an
        /// on-screen error when the player is in no vehicle, the vehicle does not exist or the
        /// input is empty.
        /// </summary>
        public void VehicleGarage_ChangePlateText_Selected(MenuEntry _entry)
        {
            int PlayerPed = Function.Call<int>(Hash.PLAYER_PED_ID);
            if (Function.Call<bool>(Hash.IS_PED_IN_ANY_VEHICLE, PlayerPed, 0))
            {
                int Vehicle = Function.Call<int>(Hash.GET_VEHICLE_PED_IS_IN, PlayerPed, 0);
                if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, Vehicle))
                {
                        // Trailing spaces are trimmed so the prompt starts with only the visible
                        // characters, e.g. "AB12    " is offered as "AB12".
                        string PlateText = Function.Call<string>(Hash.GET_VEHICLE_NUMBER_PLATE_TEXT, Vehicle).TrimEnd();
                        // The limit of 8 here matches the width the text is padded to below.
                        string NewPlateText = Globals.GetInput(PlateText, "Enter Vehicle Plate Text", 8,
                        Globals.ActiveMenu.CurrentMenu.DisableControls,
                        Globals.ActiveMenu.CurrentMenu.UpdateDraw,
                        Owner.UpdateFeaturesAction);
                        // A null or empty result falls through to the "Invalid plate text"
                        // message, and the plate is left unchanged.
                        if (!string.IsNullOrEmpty(NewPlateText))
                        {
                            // Short input is padded with spaces to 8 characters, e.g. "ABC"
                            // becomes "ABC" followed by five spaces. Input that is already 8
                            // characters is passed on as entered.
                            if (NewPlateText.Length < 8)
                            {
                                NewPlateText = NewPlateText.PadRight(8, ' ');
                            }
                            Function.Call(Hash.SET_VEHICLE_NUMBER_PLATE_TEXT, Vehicle, NewPlateText);
                            // Returning here skips the error message that follows.
                            return;
                        }
                        Utils.PrintString("~r~Error:~w~ Invalid plate text.", 2500);
                }
                else
                {
                    Utils.PrintString("~r~Error:~w~ No veicle.", 2500);
                }
            }
            else
            {
                Utils.PrintString("~r~Error:~w~ Not in vehicle.", 2500);
            }
        }

        /// <summary>
        /// Supplies the label for the plate entry, showing the vehicle's current plate or "N/A"
        /// when the player has no existing vehicle.
        /// </summary>
        public string VehicleGarage_ChangePlateText_TextUpdate(MenuEntry _entry)
        {
            int PlayerPed = Function.Call<int>(Hash.PLAYER_PED_ID);
            if (Function.Call<bool>(Hash.IS_PED_IN_ANY_VEHICLE, PlayerPed, 0))
            {
                int Vehicle = Function.Call<int>(Hash.GET_VEHICLE_PED_IS_IN, PlayerPed, 0);
                if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, Vehicle))
                {
                        // The plate text is shown untrimmed, so any padding appears as trailing
                        // spaces in the label.
                        return string.Format("Plate Text: {0}", Function.Call<string>(Hash.GET_VEHICLE_NUMBER_PLATE_TEXT, Vehicle));
                }
                else
                {
                    return "Plate Text: N/A";
                }
            }
            return "Plate Text: N/A";
        }

        /// <summary>
        /// Applies the scroller's value as the window tint of the player's vehicle. When there is
        /// no vehicle it does nothing and shows no message.
        /// </summary>
        public void VehicleGarage_WindowTint_Scroll(MenuEntryScroller _entry)
        {
            int PlayerPed = Function.Call<int>(Hash.PLAYER_PED_ID);
            if (Function.Call<bool>(Hash.IS_PED_IN_ANY_VEHICLE, PlayerPed, 0))
            {
                int Vehicle = Function.Call<int>(Hash.GET_VEHICLE_PED_IS_IN, PlayerPed, 0);
                if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, Vehicle))
                {
                    Function.Call(Hash.SET_VEHICLE_WINDOW_TINT, Vehicle, _entry.ScrollValue);
                    // Mod kit 0 is set on the vehicle after the tint is written.
                    Function.Call(Hash.SET_VEHICLE_MOD_KIT, Vehicle, 0);
                }
            }
        }

        /// <summary>
        /// The tint shown is read back from the vehicle, not taken from the scroller, and MaxScroll
        /// is used as the total, e.g. tint 2 with MaxScroll 5 reads "Window Tint &lt; 2/5 &gt;".
        /// </summary>
        public string VehicleGarage_WindowTint_TextUpdate(MenuEntry _entry)
        {
            int PlayerPed = Function.Call<int>(Hash.PLAYER_PED_ID);
            if (Function.Call<bool>(Hash.IS_PED_IN_ANY_VEHICLE, PlayerPed, 0))
            {
                int Vehicle = Function.Call<int>(Hash.GET_VEHICLE_PED_IS_IN, PlayerPed, 0);
                if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, Vehicle))
                {
                    return string.Format("Window Tint < {0}/{1} >",
                        Function.Call<int>(Hash.GET_VEHICLE_WINDOW_TINT, Vehicle),
                        _entry.AsScroller.MaxScroll);
                }
            }
            return "Window Tint < 0/0 >";
        }

        /// <summary>
        /// Switches the owner's active menu to the upgrades submenu. Its back target points back to
        /// this garage menu.
        /// </summary>
        public void VehicleGarage_UpgradesPerformance_Selected(MenuEntry _entry)
        {
            Owner.CurrentMenu = Owner.Trainer_VehicleGarageUpgrades;
        }

        /// <summary>
        /// Runs on each menu update and greys out the plate and tint entries while the player has
        /// no existing vehicle. The upgrades entry stays enabled.
        /// </summary>
        public void UpdateThis(object sender, EventArgs e)
        {
            int PlayerPed = Function.Call<int>(Hash.PLAYER_PED_ID);
            // Handle 0 stands for "not in a vehicle", so DOES_ENTITY_EXIST alone decides both
            // cases below.
            int Vehicle = Function.Call<bool>(Hash.IS_PED_IN_ANY_VEHICLE, PlayerPed, 0) 
                ? Function.Call<int>(Hash.GET_VEHICLE_PED_IS_IN, PlayerPed, 0) : 0;
            bool ExistVehicle = Function.Call<bool>(Hash.DOES_ENTITY_EXIST, Vehicle);
            Entries[1].Enabled = Entries[2].Enabled = ExistVehicle;
        }

        /// <summary>
        /// Upgrades submenu with a fixed entry layout. Entries 0–16 are mod scrollers for slots
        /// 0–16, and entry 17 is the wheel type. Entries 18–19 are the wheel scrollers for slots 23
        /// and 24, and entries 20–25 toggle mods 17–22. UpdateThis indexes exactly this layout.
        /// </summary>
        public class VehicleGarageUpgrades : SubMenuBase
        {
            public TrainerProgram Owner =>
                ((TrainerProgram)base.OwnerMenuBase);

            /// <summary>
            /// Labels indexed by entry group: 0–16 name the mod slot scrollers, 17–18 the two wheel
            /// scrollers and 19–24 the six toggle entries.
            /// </summary>
            public string[] ModNames = new string[] { "Spoiler", "Front Bumper", "Rear Bumper", "Side Skirt", "Exhaust", "Frame",
                "Grille", "Hood", "Fender", "Right Fender", "Roof", "Engine", "Brakes", "Transmission", "Horns", "Suspension",
                "Armor", "Front Wheels", "Back Wheels", "UNK Toggle", "Turbo", "UNK Toggle", "Custom Tyre Smoke", "UNK Toggle",
                "Xenon Headlights"};
            private string[] vehicleNames = new string[] { "adder", "airbus", "airtug", "akuma", "ambulance", "annihilator",
                "armytanker", "armytrailer", "armytrailer2", "asea", "asea2", "asterope", "bagger", "baletrailer", "baller",
                "baller2", "banshee", "barracks", "barracks2", "bati", "bati2", "benson", "bfinjection", "biff", "bison",
                "bison2", "bison3", "bjxl", "blazer", "blazer2", "blazer3", "blimp", "blista", "bmx", "boattrailer", "bobcatxl",
                "bodhi2", "boxville", "boxville2", "boxville3", "buccaneer", "buffalo", "buffalo2", "bulldozer", "bullet",
                "burrito", "burrito2", "burrito3", "burrito4", "burrito5", "bus", "buzzard", "buzzard2", "cablecar", "caddy",
                "caddy2", "camper", "carbonizzare", "carbonrs", "cargobob", "cargobob2", "cargobob3", "cargoplane", "cavalcade",
                "cavalcade2", "cheetah", "coach", "cogcabrio", "comet2", "coquette", "cruiser", "crusader", "cuban800", "cutter",
                "daemon", "dilettante", "dilettante2", "dinghy", "dinghy2", "dloader", "docktrailer", "docktug", "dominator",
                "double", "dubsta", "dubsta2", "dump", "dune", "dune2", "duster", "elegy2", "emperor", "emperor2", "emperor3",
                "entityxf", "exemplar", "f620", "faggio2", "fbi", "fbi2", "felon", "felon2", "feltzer2", "firetruk", "fixter",
                "flatbed", "forklift", "fq2", "freight", "freightcar", "freightcont1", "freightcont2", "freightgrain",
                "freighttrailer", "frogger", "frogger2", "fugitive", "fusilade", "futo", "gauntlet", "gburrito", "graintrailer",
                "granger", "gresley", "habanero", "handler", "hauler", "hexer", "hotknife", "infernus", "ingot", "intruder",
                "issi2", "jackal", "jb700", "jet", "jetmax", "journey", "khamelion", "landstalker", "lazer", "lguard", "luxor",
                "mammatus", "manana", "marquis", "maverick", "mesa", "mesa2", "mesa3", "metrotrain", "minivan", "mixer", "mixer2",
                "monroe", "mower", "mule", "mule2", "nemesis", "ninef", "ninef2", "oracle", "oracle2", "packer", "patriot", "pbus",
                "pcj", "penumbra", "peyote", "phantom", "phoenix", "picador", "police", "police2", "police3", "police4", "policeb",
                "policeold1", "policeold2", "policet", "polmav", "pony", "pony2", "pounder", "prairie", "pranger", "predator", "premier",
                "primo", "proptrailer", "radi", "raketrailer", "rancherxl", "rancherxl2", "rapidgt", "rapidgt2", "ratloader", "rebel",
                "rebel2", "regina", "rentalbus", "rhino", "riot", "ripley", "rocoto", "romero", "rubble", "ruffian", "ruiner", "rumpo",
                "rumpo2", "sabregt", "sadler", "sadler2", "sanchez", "sanchez2", "sandking", "sandking2", "schafter2", "schwarzer", "scorcher",
                "scrap", "seashark", "seashark2", "seminole", "sentinel", "sentinel2", "serrano", "shamal", "sheriff", "sheriff2", "skylift",
                "speedo", "speedo2", "squalo", "stanier", "stinger", "stingergt", "stockade", "stockade3", "stratum", "stretch", "stunt",
                "submersible", "sultan", "suntrap", "superd", "surano", "surfer", "surfer2", "surge", "taco", "tailgater", "tanker", "tankercar",
                "taxi", "tiptruck", "tiptruck2", "titan", "tornado", "tornado2", "tornado3", "tornado4", "tourbus", "towtruck", "towtruck2",
                "tr2", "tr3", "tr4", "tractor", "tractor2", "tractor3", "trailerlogs", "trailers", "trailers2", "trailers3", "trailersmall",
                "trash", "trflat", "tribike", "tribike2", "tribike3", "tropic", "tvtrailer", "utillitruck", "utillitruck2", "utillitruck3",
                "vacca", "vader", "velum", "vigero", "voltic", "voodoo2", "washington", "youga", "zion", "zion2", "ztype", "bifta", "kalahari",
                "paradise", "speeder", "btype", "jester", "turismor", "alpha", "vestra", "massacro", "zentorno", "huntley", "thrust", "rhapsody",
                "warrener", "blade", "glendale", "panto", "dubsta3", "pigalle", "monster", "sovereign", "besra", "miljet", "coquette2", "swift",
                "innovation", "hakuchou", "furoregt", "jester2", "massacro2", "ratloader2", "slamvan", "mule3", "velum2", "tanker2", "casco",
                "boxville4", "hydra", "insurgent", "insurgent2", "gburrito2", "technical", "dinghy3", "savage", "enduro", "guardian", "lectro",
                "kuruma", "kuruma2", "trash2", "barracks3", "valkyrie", "slamvan2", "submersible2", "dukes", "dukes2", "buffalo3", "dominator2",
                "dodo", "marshall", "blimp2", "gauntlet2", "stalion", "stalion2", "blista2", "blista3" };

            public VehicleGarageUpgrades(MenuBase owner) : base(owner)
            {
                base.MenuTitle = "Upgrades";
                this.OnBackMenu = this.Owner.Trainer_VehicleGarage;
                for (int i = 0; i < 17; i++)
                {
                    // IntTag carries the mod slot number that the scroll handler passes straight
                    // to SET_VEHICLE_MOD.
                    this.AddTextItemScroller(ModNames[i], false, null, VehicleUpgrades_UpGradeScroll_Scroll, 0, -1, 0).IntTag = i;
                }
                // Tag -2 marks the wheel type entry, so the scroll handler calls
                // SET_VEHICLE_WHEEL_TYPE for it instead of setting a mod slot.
                this.AddTextItemScroller("Wheel Type", false, null, VehicleUpgrades_UpGradeScroll_Scroll, 7, 0, 0).IntTag = -2;
                for (int i = 0; i < 2; i++)
                {
                    // Label index and mod slot differ by 6: i=0 gives "Front Wheels" on slot 23,
                    // and i=1 gives "Back Wheels" on slot 24.
                    this.AddTextItemScroller(ModNames[i + 17], false, null, VehicleUpgrades_UpGradeScroll_Scroll, 0, -1, 0).IntTag = i + 23;
                }
                for (int i = 0; i < 6; i++)
                {
                    // Toggle ids run 17–22 while labels run 19–24, e.g. i=1 gives "Turbo" with id
                    // 18 and i=5 gives "Xenon Headlights" with id 22.
                    this.AddTextItem(ModNames[i + 19], false, VehicleUpgrades_UpgradeToggle_Selected).IntTag = i + 17;
                }
                base.OnUpdate += UpdateThis;
            }

            /// <summary>
            /// Flips a toggle mod by reading its current state and writing the opposite. When the
            /// player is in no vehicle, handle 0 is passed to both natives.
            /// </summary>
            public void VehicleUpgrades_UpgradeToggle_Selected(MenuEntry _entry)
            {
                int PlayerPed = Function.Call<int>(Hash.PLAYER_PED_ID);
                int Vehicle = Function.Call<bool>(Hash.IS_PED_IN_ANY_VEHICLE, PlayerPed, 0)
                    ? Function.Call<int>(Hash.GET_VEHICLE_PED_IS_IN, PlayerPed, 0) : 0;
                bool ToggleModOn = Function.Call<bool>(Hash.IS_TOGGLE_MOD_ON, Vehicle, _entry.IntTag);
                Function.Call(Hash.TOGGLE_VEHICLE_MOD, Vehicle, _entry.IntTag, !ToggleModOn);
            }

            /// <summary>
            /// Writes the scroller's value to the player's vehicle, either as the wheel type for
            /// tag -2 or as the mod index for the slot in IntTag.
            /// </summary>
            public void VehicleUpgrades_UpGradeScroll_Scroll(MenuEntryScroller _entry)
            {
                int PlayerPed = Function.Call<int>(Hash.PLAYER_PED_ID);
                int Vehicle = Function.Call<bool>(Hash.IS_PED_IN_ANY_VEHICLE, PlayerPed, 0)
                    ? Function.Call<int>(Hash.GET_VEHICLE_PED_IS_IN, PlayerPed, 0) : 0;
                bool ExistVehicle = Function.Call<bool>(Hash.DOES_ENTITY_EXIST, Vehicle);
                if (ExistVehicle)
                {
                    if (_entry.IntTag == -2)
                    {
                        // After the wheel type changes, slot 23, the front wheels slot, is set to
                        // index 0.
                        Function.Call(Hash.SET_VEHICLE_WHEEL_TYPE, Vehicle, _entry.ScrollValue);
                        Function.Call(Hash.SET_VEHICLE_MOD, Vehicle, 23, 0);
                        Function.Call(Hash.SET_VEHICLE_MOD, Vehicle, 23, 0);
                        // Returning here keeps the wheel type path from also running the generic
                        // slot write below.
                        return;
                    }
                    // The slot comes from IntTag, e.g. tag 0 with ScrollValue 2 puts spoiler index
                    // 2 on the vehicle. A ScrollValue of -1 is passed through unchanged.
                    Function.Call(Hash.SET_VEHICLE_MOD, Vehicle, _entry.IntTag, _entry.ScrollValue, 0);
                    Function.Call(Hash.SET_VEHICLE_MOD_KIT, Vehicle, 0);
                }
                else
                {
                    // Shown only when the scroller fires without an existing vehicle, since
                    // UpdateThis normally disables these entries in that case.
                    Utils.PrintString("!E_NO_VEHICLE! REPORT THIS!", 3500);
                }
            }

            /// <summary>
            /// Refreshes every entry on each update: enabled state, scroller range and value, and
            /// label text, all taken from the player's current vehicle.
            /// </summary>
            public void UpdateThis(object sender, EventArgs e)
            {
                int PlayerPed = Function.Call<int>(Hash.PLAYER_PED_ID);
                int Vehicle = Function.Call<bool>(Hash.IS_PED_IN_ANY_VEHICLE, PlayerPed, 0)
                    ? Function.Call<int>(Hash.GET_VEHICLE_PED_IS_IN, PlayerPed, 0) : 0;
                bool ExistVehicle = Function.Call<bool>(Hash.DOES_ENTITY_EXIST, Vehicle);
                if (ExistVehicle)
                {
                    // Mod kit 0 is applied before the mod counts and current mods are queried
                    // below.
                    Function.Call(Hash.SET_VEHICLE_MOD_KIT, Vehicle, 0);
                }
                for (int i = 0; i < 17; i++)
                {
                    // A slot is usable only if the vehicle offers at least one mod for it, e.g. a
                    // count of 0 disables the entry.
                    Entries[i].Enabled = ExistVehicle && Function.Call<int>(Hash.GET_NUM_VEHICLE_MODS, Vehicle, i) > 0;
                }
                for (int i = 0; i < 2; i++)
                {
                    // Entries 18 and 19 check slots 23 and 24, matching the tags set in the
                    // constructor.
                    Entries[i + 18].Enabled = ExistVehicle && Function.Call<int>(Hash.GET_NUM_VEHICLE_MODS, Vehicle, i + 23) > 0;
                }
                // Wheel type and the six toggles depend only on a vehicle existing, not on mod
                // counts.
                Entries[17].Enabled = ExistVehicle;
                for (int i = 0; i < 6; i++)
                {
                    Entries[i + 20].Enabled = ExistVehicle;
                }
                for (int i = 0; i < 17; i++)
                {
                    // The range is the mod count minus one, e.g. 4 available spoilers give
                    // MaxScroll 3. Without a vehicle both range and value become -1.
                    Entries[i].AsScroller.MaxScroll = !ExistVehicle
                        ? -1
                        : (Function.Call<int>(Hash.GET_NUM_VEHICLE_MODS, Vehicle, i) - 1);
                    Entries[i].AsScroller.ScrollValue = !ExistVehicle
                        ? -1
                        : Function.Call<int>(Hash.GET_VEHICLE_MOD, Vehicle, i);
                }
                for (int i = 0; i < 2; i++)
                {
                    Entries[i + 18].AsScroller.MaxScroll = !ExistVehicle
                        ? -1
                        : (Function.Call<int>(Hash.GET_NUM_VEHICLE_MODS, Vehicle, i + 23) - 1);
                    Entries[i + 18].AsScroller.ScrollValue = !ExistVehicle
                        ? -1
                        : Function.Call<int>(Hash.GET_VEHICLE_MOD, Vehicle, i + 23);
                }
                for (int i = 0; i < 17; i++)
                {
                    // Labels show the value just written, e.g. "Spoiler: < 2 >", or "< -1 >" when
                    // there is no vehicle.
                    Entries[i].Text = string.Format("{0}: < {1} >", ModNames[i], Entries[i].AsScroller.ScrollValue);
                }
                // The wheel type is read even when Vehicle is 0, and the entry's value and label
                // follow whatever that call returns.
                Entries[17].AsScroller.ScrollValue = Function.Call<int>(Hash.GET_VEHICLE_WHEEL_TYPE, Vehicle);
                Entries[17].Text = string.Format("Wheel Type: < {0} >", Entries[17].AsScroller.ScrollValue);
                for (int i = 0; i < 2; i++)
                {
                    Entries[i + 18].Text = string.Format("{0}: < {1} >", ModNames[i + 17], Entries[i + 18].AsScroller.ScrollValue);
                }
                for (int i = 0; i < 6; i++)
                {
                    // Toggle labels read ids 17–22 live from the vehicle and show "On" or "Off"
                    // rather than a number.
                    Entries[i + 20].Text = string.Format("{0}: < {1} >", ModNames[i + 19], Function.Call<bool>(Hash.IS_TOGGLE_MOD_ON, Vehicle, i + 17) ? "On" : "Off");
                }
            }
        }
    }
}
