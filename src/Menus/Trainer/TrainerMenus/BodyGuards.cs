/*
 * Manages up to MaxPeds bodyguard slots: a Guard Index scroller picks a slot, Create Ped spawns a
 * ped from PedNames or a typed model name, and Give Weapon arms the ped in the selected slot.
 * Creation takes two steps: the selected handler asks Globals.Creator to request the model and
 * registers BodyGuards_CreatePed_Create as the loaded callback. That callback spawns the ped
 * beside the player, adds it to the player's group and stores its handle in the first free slot.
 * Both name arrays hold "Label:MODEL" strings, with index 0 reserved for typed input.
 */
using System;

using GTA;
using GTA.Native;
using GTA.Math;

using ValvoDor.MenuBase.Structs;

namespace ValvoDor.Menus.Trainer.TrainerMenus
{
    public class BodyGuards : SubMenuBase
    {
        #region --Properties--
        /// <summary>
        /// Casts OwnerMenuBase, so this menu only works under a TrainerProgram; any other owner
        /// makes the cast throw InvalidCastException.
        /// </summary>
        public TrainerProgram Owner { get { return (TrainerProgram)OwnerMenuBase; } }
        #endregion

        #region --Fields--
        /// <summary>
        /// Sets the size of Peds and the upper bound of the Guard Index scroller; it is read once
        /// in the constructor, so changing it later does not resize the array.
        /// </summary>
        public int MaxPeds = 50;
        /// <summary>
        /// One slot per guard; the constructor fills every slot, so none is null, and a slot counts
        /// as free while its Exists() returns false.
        /// </summary>
        public Structs.PedData[] Peds;
        /// <summary>
        /// Group created in the constructor with the player as its leader.
        /// </summary>
        private int GroupHandle;

        /// <summary>
        /// Entries after index 0 are "Label:WEAPON" pairs: "SMG:WEAPON_SMG" shows as SMG and hashes
        /// WEAPON_SMG. Each needs a colon, because the text and selection handlers split on
        /// IndexOf(':').
        /// </summary>
        public string[] Weapons = {
            "Custom",
            "SMG:WEAPON_SMG",
            "Assault SMG:WEAPON_ASSAULTSMG",
            "Stungun:WEAPON_STUNGUN"
        };
        /// <summary>
        /// Same Label:MODEL format as Weapons; index 0 prompts for a model name instead.
        /// </summary>
        public string[] PedNames = {
            "Custom",
            "Lamar:IG_LAMAR"                                    
        };
        #endregion

        #region --Constructor--
        public BodyGuards(MenuBase.MenuBase owner) : base(owner)
        {
            MenuTitle = "Body Guards";
            // Reads Owner.Trainer_MiscOptions now, so the owner has to build that menu before this
            // one, or the back target keeps whatever the property held at this point.
            OnBackMenu = Owner.Trainer_MiscOptions;

            Peds = new Structs.PedData[MaxPeds];
            for (int i = 0; i < MaxPeds; i++)
            {
                Peds[i] = new Structs.PedData();
            }

            // Entries are added in this order; later code reads Entries[0] as the guard index and
            // Entries[2] as Give Weapon. Give Weapon is added with false and is later switched by
            // LoadPedData.
            AddTextItemScroller("Guard Index", true, null, BodyGuards_GuardIndex_Scroll, MaxPeds - 1).UpdateTextFunction = BodyGuards_GuardIndex_TextUpdate;
            AddTextItemScroller("Create Ped", true, BodyGuards_CreatePed_Selected, null, PedNames.Length - 1).UpdateTextFunction = BodyGuards_CreatePed_TextUpdate;
            AddTextItemScroller("Give Weapon", false, BodyGuards_GiveWeapon_Selected, null, Weapons.Length - 1).UpdateTextFunction = BodyGuards_GiveWeapon_TextUpdate;

            /* Create our ped group. */
            int playerHandle = Function.Call<int>(Hash.PLAYER_PED_ID);
            // Makes a new group and puts the player at its head, so spawned guards have a group to
            // join.
            GroupHandle = Function.Call<int>(Hash.CREATE_GROUP, 0);
            Function.Call(Hash.SET_PED_AS_GROUP_LEADER, playerHandle, GroupHandle);
            Function.Call(Hash.SET_PED_NEVER_LEAVES_GROUP, playerHandle, true);
        }
        #endregion

        #region --Functions--
        public void BodyGuards_GuardIndex_Scroll(MenuEntryScroller _entry)
        {
            // Moving to another slot re-checks whether Give Weapon is usable for that slot.
            LoadPedData(_entry.ScrollValue);
        }

        public string BodyGuards_GuardIndex_TextUpdate(MenuEntry _entry)
        {
            // Shows the slot one-based: ScrollValue 0 reads 1/50 with the default MaxPeds.
            return $"Guard Index < {_entry.AsScroller.ScrollValue + 1}/{MaxPeds} >";
        }

        public string BodyGuards_CreatePed_TextUpdate(MenuEntry _entry)
        {
            return $"Create Ped < {(_entry.AsScroller.ScrollValue == 0 ? PedNames[0] : PedNames[_entry.AsScroller.ScrollValue].
                Substring(0, PedNames[_entry.AsScroller.ScrollValue].IndexOf(':')))} >";
        }
        
        public void BodyGuards_CreatePed_Selected(MenuEntry _entry)
        {
            // Only one request goes through Globals.Creator at a time, and the free-slot check
            // runs before the model is requested, so no load starts when all MaxPeds slots are
            // taken.
            if (Globals.Creator.CanRequest())
            {
                if (GetNextAvailablePedIndex() != -1)
                {
                    if (_entry.AsScroller.ScrollValue == 0)
                    { //custom
                        // Typed model names are hashed and checked with IS_MODEL_IN_CDIMAGE before
                        // the request, so an unknown name prints an error instead of starting a
                        // load.
                        string input = Globals.GetInput("", "Enter Ped Model Name", 20, Globals.ActiveMenu.CurrentMenu.DisableControls, Globals.ActiveMenu.CurrentMenu.UpdateDraw,
                            Owner.UpdateFeaturesAction, Owner.UpdateGlobalsDrawAction);
                        if (!String.IsNullOrEmpty(input))
                        {
                            int pedHash = Function.Call<int>(Hash.GET_HASH_KEY, input);
                            if (Function.Call<bool>(Hash.IS_MODEL_IN_CDIMAGE, pedHash))
                            {
                                Globals.Creator.RequestPed(pedHash);
                                Globals.Creator.SetOnModelLoaded(BodyGuards_CreatePed_Create);
                            }
                            else
                            {
                                Utils.PrintString("~r~Error:~w~ Model not found.");
                            }
                        }
                        else
                        {
                            Utils.PrintString("~r~Error:~w~ Invalid input.");
                        }
                    }
                    else
                    {
                        // Takes the text after the colon: "Lamar:IG_LAMAR" requests IG_LAMAR.
                        string modelName = PedNames[_entry.AsScroller.ScrollValue].Substring(PedNames[_entry.AsScroller.ScrollValue].IndexOf(':') + 1);
                        int pedHash = Function.Call<int>(Hash.GET_HASH_KEY, modelName);
                        Globals.Creator.RequestPed(pedHash);
                        Globals.Creator.SetOnModelLoaded(BodyGuards_CreatePed_Create);
                    }
                }
                else
                {
                    Utils.PrintString("~r~Error:~w~ Max peds reached.");
                }
            }
            else
            {
                Utils.PrintString("~r~Error:~w~ Already requesting.");
            }
        }
        /// <summary>
        /// Callback for a loaded model. It looks up the free slot again here instead of carrying it
        /// over from the request. The ped spawns at the player's coordinates and heading, is made
        /// invincible, joins the player's current group and never leaves it, and is marked as a
        /// mission entity.
        /// </summary>
        public void BodyGuards_CreatePed_Create(int hash)
        {
            int next = GetNextAvailablePedIndex();
            int player = Function.Call<int>(Hash.PLAYER_PED_ID);
            Vector3 playerPos = Function.Call<Vector3>(Hash.GET_ENTITY_COORDS, player, false);
            int ped = Function.Call<int>(Hash.CREATE_PED,
                                  0, hash,
                                  playerPos.X, playerPos.Y, playerPos.Z,
                                  Function.Call<float>(Hash.GET_ENTITY_HEADING, player),
                                  0, 0);

            Function.Call(Hash.SET_ENTITY_INVINCIBLE, ped, true);
            Function.Call(Hash.SET_PED_AS_GROUP_MEMBER, ped, Function.Call<int>(Hash.GET_PED_GROUP_INDEX, player));
            Function.Call(Hash.SET_PED_NEVER_LEAVES_GROUP, ped, true);
            Function.Call(Hash.SET_ENTITY_AS_MISSION_ENTITY, ped, true, true);
            Function.Call(Hash.SET_PED_RELATIONSHIP_GROUP_HASH, ped, 1862763509);
            Function.Call(Hash.SET_BLOCKING_OF_NON_TEMPORARY_EVENTS, ped, false);
            Function.Call((Hash)0x0EB0585D15254740, false);
            Function.Call(Hash.SET_PED_INFINITE_AMMO, ped, true, true);
            // Storing the handle makes this slot count as taken; the refresh after it enables Give
            // Weapon if the displayed slot is the one just filled.
            Peds[next].PedHandle = ped;
            LoadPedData(Entries[0].AsScroller.ScrollValue);
        }

        public void BodyGuards_GiveWeapon_Selected(MenuEntry _entry)
        {
            // Custom weapon names are hashed without any check; empty input prints an error.
            if (_entry.AsScroller.ScrollValue == 0)
            { //custom
                string input = Globals.GetInput("", "Enter Weapon Name", 24, Globals.ActiveMenu.CurrentMenu.UpdateDraw,
                    Globals.ActiveMenu.CurrentMenu.DisableControls, Owner.UpdateFeaturesAction);
                if (!String.IsNullOrEmpty(input))
                {
                    int weaponHash = Function.Call<int>(Hash.GET_HASH_KEY, input);
                    // Targets the slot chosen by the Guard Index scroller, not the Give Weapon
                    // scroller value.
                    Peds[Entries[0].AsScroller.ScrollValue].GiveWeapon(weaponHash);                    
                }
                else
                {
                    Utils.PrintString("~r~Error:~w~ Invalid input.");
                }
            }
            else
            {
                string weaponName = Weapons[_entry.AsScroller.ScrollValue].Substring(Weapons[_entry.AsScroller.ScrollValue].IndexOf(':') + 1);
                int weaponHash = Function.Call<int>(Hash.GET_HASH_KEY, weaponName);
                Peds[Entries[0].AsScroller.ScrollValue].GiveWeapon(weaponHash);                
            }
        }
        public string BodyGuards_GiveWeapon_TextUpdate(MenuEntry _entry)
        {
            return $"Give Weapon < {(_entry.AsScroller.ScrollValue == 0 ? Weapons[0] : Weapons[_entry.AsScroller.ScrollValue].Substring(0, Weapons[_entry.AsScroller.ScrollValue].IndexOf(':')))} >";
        }


        /// <summary>
        /// Scans linearly for the lowest slot whose ped does not exist and returns -1 when all
        /// MaxPeds slots are in use; freed low slots are filled again before higher ones.
        /// </summary>
        public int GetNextAvailablePedIndex()
        {
            for (int i = 0; i < MaxPeds; i++)
            {
                if (!Peds[i].Exists())
                {
                    return i;
                }
            }
            return -1;
        }

        public void LoadPedData(int index)
        {
            // Give Weapon can be selected only while the chosen slot holds an existing ped.
            Entries[2].Enabled = Peds[index].Exists();
        }
        #endregion
    }
}
