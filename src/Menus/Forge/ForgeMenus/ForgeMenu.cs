/*
 * Builds an in-game editor menu that spawns props from text list files or from a typed model name,
 * holds one entity handle in CurrentForgeObject, and lets the player move, rotate, freeze or
 * delete that entity. The constructor adds the entries in a fixed order, and later code reaches
 * them by position through Entries, so inserting or reordering entries shifts every index used
 * below. The scroller callbacks read and write the shared fields. UpdateThis, hooked to OnUpdate,
 * re-enables entries, copies the entity's live position and rotation into the scrollers, and
 * applies the aiming modes. Model loads go through Globals.Creator, which calls
 * ForgeMenu_CreateProp once the requested model is ready.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;
using ValvoDor.MenuBase;
using ValvoDor.MenuBase.Structs;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace ValvoDor.Menus.Forge.ForgeMenus
{
    /// <summary>
    /// Menu page whose entries all act on the entity in CurrentForgeObject; its prop categories
    /// come from FileNamesAndItemsList, which LoadAllPropListFiles fills.
    /// </summary>
    public class ForgeMenu : SubMenuBase
    {
        /// <summary>
        /// Handle of the entity every action works on; 0 means no handle and is what Clear Handle
        /// writes. Spawning, the Point mode and Delete Object all replace it.
        /// </summary>
        public int CurrentForgeObject = 0;
        /// <summary>
        /// Distance used by the Pickup mode; it starts at 6 and follows the Pickup Distance
        /// scroller.
        /// </summary>
        private float Range = 6.0f;
        /// <summary>
        /// Aiming mode: 0 none, 1 pickup (the entity follows the camera), 2 point (the aimed-at
        /// entity becomes the handle). The Object Mode scroller sets it.
        /// </summary>
        private int objectMode = 0;
        /// <summary>
        /// Step size for the six coordinate and rotation scrollers; 5 matches the first precision
        /// label, which is the scroller's starting position.
        /// </summary>
        private float CoordPrecisionLevel = 5.0f;

        /// <summary>
        /// Labels shown by the precision scroller, indexed by its ScrollValue 0 to 4, in the same
        /// order as the steps in ForgeMenu_PrecisionLevel_Scroll.
        /// </summary>
        private string[] precisionLevels = new[]
        {
            "Whole (5)",
            "Whole (1)",
            "Tenth (0.1)",
            "Hundredth (0.01)",
            "Thousandth (0.001)"
        };

        /// <summary>
        /// Axis labels, indexed by the IntTag of each coordinate or rotation entry.
        /// </summary>
        private string[] CoordinateTypes = new[]
        {
            "X",
            "Y",
            "Z"
        };

        /// <summary>
        /// The owning menu base cast to ForgeProgram; its update actions are handed to the text
        /// prompt.
        /// </summary>
        public ForgeProgram Owner => (ForgeProgram)OwnerMenuBase;

        /// <summary>
        /// Maps each category name to a dictionary of display label to model name, and each
        /// LoadAllPropListFiles call builds it anew. The menu picks categories and items by
        /// position with ElementAt, so their order is the dictionary's enumeration order.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> FileNamesAndItemsList;

        public ForgeMenu(MenuBase.MenuBase owner) : base(owner)
        {
            MenuTitle = "Forge Menu";
            // Runs UpdateThis on each menu update, which keeps the entries below in step with the
            // entity.
            base.OnUpdate += UpdateThis;
            // Must run before the entries are built, because the Prop List scroller size and the
            // enabled state of Create Prop both read FileNamesAndItemsList.
            LoadAllPropListFiles();
            // Entry 0. Scroll value 0 means the custom prop prompt, and values 1 to Count pick a
            // category, so the maximum scroll is the category count; with two categories the
            // values run 0, 1, 2.
            MenuEntryScroller prop_list = AddTextItemScroller("Prop List", true, ForgeMenu_PropCategoryList_Selected, ForgeMenu_PropCategoryList_Scroll, FileNamesAndItemsList.Count);
            prop_list.UpdateTextFunction = ForgeMenu_PropCategoryList_TextUpdate;
            prop_list.GetShowsInfoTextFunction = ForgeMenu_PropCategoryList_GetInfoTextEnabled;
            prop_list.UpdateInfoTextFunction = ForgeMenu_PropCategoryList_InfoTextUpdate;

            // Entry 1. Its scroll value selects an item in the chosen category; UpdateThis resets
            // its enabled state and range on each update.
            MenuEntry create_object = AddTextItemScroller("Create Prop", (FileNamesAndItemsList.Count > 0 && FileNamesAndItemsList.ElementAt(0).Value.Count > 0), ForgeMenu_CreateObject_Selected);
            create_object.UpdateTextFunction = ForgeMenu_CreateObject_TextUpdate;
            
            // Entry 2; a maximum of 2 gives values 0 to 2, one for each objectMode.
            MenuEntryScroller obj_mode = AddTextItemScroller("Object Mode", true, null, ForgeMenu_ObjectMode_Scroll, 2);
            obj_mode.UpdateTextFunction = ForgeMenu_ObjectMode_TextUpdate;
            obj_mode.UpdateInfoTextFunction = ForgeMenu_ObjectMode_InfoTextUpdate;

            // Entry 3; each scroll copies its value into Range.
            MenuEntryFloatScroller obj_mode_range = AddTextItemFloatScroller("Pickup Distance", true, null, ForgeMenu_ObjectModeRange_Scroll, 32.0f, 6.0f, 0.1f, Range);
            obj_mode_range.UpdateTextFunction = ForgeMenu_ObjectModeRange_TextUpdate;
            obj_mode_range.IterationTimeMin = 32;

            // Entry 4.
            MenuEntry clear_object = AddTextItem("Clear Handle", true, ForgeMenu_ClearObject_Selected);
            clear_object.UpdateTextFunction = ForgeMenu_ClearObject_TextUpdate;

            // Entry 5.
            MenuEntry delete_object = AddTextItem("Delete Object", true, ForgeMenu_DeleteObject_Selected);
            delete_object.UpdateTextFunction = ForgeMenu_DeleteObject_TextUpdate;

            // Entry 6; a maximum of 1 gives two states, 0 for freeze and 1 for unfreeze.
            MenuEntry object_freeze = AddTextItemScroller("Freeze Object", true, ForgeMenu_FreezeObject_Selected, null, 1);
            object_freeze.UpdateTextFunction = ForgeMenu_FreezeObject_TextUpdate;

            // Spacer at index 7, which is why the coordinate entries start at 9.
            AddSpacerItem("~w~-------------- ~c~Coordinates~w~ ----------------");

            // Entry 8; a maximum of 4 covers the five precision steps.
            MenuEntryScroller precision_level = AddTextItemScroller("Precision Level", true, null, ForgeMenu_PrecisionLevel_Scroll, 4);
            precision_level.UpdateTextFunction = ForgeMenu_PrecisionLevel_TextUpdate;
            precision_level.InfoText = "Rotation & Position Precision";

            // Entries 9, 10 and 11 for X, Y and Z. IntTag picks the axis in the scroll and text
            // callbacks, and the bounds span the whole float range so any world position fits.
            for (int coord_X_Y_Z = 0; coord_X_Y_Z < 3; ++coord_X_Y_Z)
            {
                MenuEntryFloatScroller coords = AddTextItemFloatScroller("COORD", true, null, ForgeMenu_ObjectCoordinates_Scroll, float.MaxValue, float.MinValue, CoordPrecisionLevel);
                coords.UpdateTextFunction = ForgeMenu_ObjectCoordinates_TextUpdate;
                coords.IterationTimeMin = 0;
                coords.IntTag = coord_X_Y_Z;
            }

            // Spacer at index 12, so the rotation entries are 13, 14 and 15.
            AddSpacerItem("~w~-------------- ~c~Rotation~w~ -------------------");

            // Rotation scrollers are bounded to -180 through 180 degrees, one per axis by IntTag.
            for (int rot_X_Y_Z = 0; rot_X_Y_Z < 3; ++rot_X_Y_Z)
            {
                MenuEntryFloatScroller rot = AddTextItemFloatScroller("ROT", true, null, ForgeMenu_ObjectRotation_Scroll, 180.0f, -180.0f, CoordPrecisionLevel);
                rot.UpdateTextFunction = ForgeMenu_ObjectRotation_TextUpdate;
                rot.IntTag = rot_X_Y_Z;
                rot.IterationTimeMin = 0;
            }
        }

        /// <summary>
        /// Hides the Prop List info line when no category was loaded.
        /// </summary>
        public bool ForgeMenu_PropCategoryList_GetInfoTextEnabled(MenuEntry _entry)
        {
            return FileNamesAndItemsList.Count > 0;
        }

        /// <summary>
        /// Picking a category with at least one item moves the Create Prop position back to 0, so
        /// it starts at the first item of that category; picking the custom entry leaves it as it
        /// is.
        /// </summary>
        public void ForgeMenu_PropCategoryList_Scroll(MenuEntryScroller _entry)
        {
            if(_entry.ScrollValue != 0)
            {
                // ScrollValue minus 1 is the category position, because 0 is kept for custom
                // input.
                if (FileNamesAndItemsList.ElementAt(_entry.ScrollValue - 1).Value.Count > 0)
                {
                    Entries[1].AsScroller.ScrollValue = 0;
                }
            }
        }

        public string ForgeMenu_PropCategoryList_TextUpdate(MenuEntry _entry)
        {
            if (!_entry.Enabled)
            {
                return "Prop List < None >";
            }

            if(_entry.AsScroller.ScrollValue == 0)
            {
                return "Prop List < Enter Custom Prop >";
            }

            // Example: ScrollValue 2 shows the name of the second category.
            return $"Prop List < {FileNamesAndItemsList.ElementAt(_entry.AsScroller.ScrollValue - 1).Key} >";
        }

        /// <summary>
        /// Non-zero positions describe the reload that ForgeMenu_PropCategoryList_Selected
        /// performs.
        /// </summary>
        public string ForgeMenu_PropCategoryList_InfoTextUpdate(MenuEntry _entry)
        {
            if (_entry.AsScroller.ScrollValue == 0)
            {
                return "Enter a custom prop to spawn.";
            }

            return "Select to reload all prop lists.";
        }

        /// <summary>
        /// At position 0 this prompts for a model name and starts a load; at any category position,
        /// selecting re-reads the files instead.
        /// </summary>
        public void ForgeMenu_PropCategoryList_Selected(MenuEntry _entry)
        {
            if (_entry.AsScroller.ScrollValue == 0)
            {
                // Only one model request can be pending; when CanRequest is false the user gets
                // the "Already requesting" message.
                if (Globals.Creator.CanRequest())
                {
                    // The current menu's control and draw delegates and the owner's update actions
                    // go to the prompt, together with a 48-character input limit.
                    string Input = Globals.GetInput("", "Enter A Prop Name", 48, 
                        Globals.ActiveMenu.CurrentMenu.DisableControls, 
                        Globals.ActiveMenu.CurrentMenu.UpdateDraw, 
                        Owner.UpdateFeaturesAction, 
                        Owner.UpdateGlobalsDrawAction);
                    if (!string.IsNullOrEmpty(Input))
                    {
                        // The typed name is turned into a model hash, and the hash is checked
                        // against the game's model archive before any request is made.
                        int newPropHash = Function.Call<int>(Hash.GET_HASH_KEY, Input);
                        if (Function.Call<bool>(Hash.IS_MODEL_IN_CDIMAGE, newPropHash))
                        {
                            // The object is not created here; ForgeMenu_CreateProp, set as the
                            // loaded callback, receives the hash when the model is ready.
                            Globals.Creator.RequestAModel(newPropHash);
                            Globals.Creator.SetOnModelLoaded(ForgeMenu_CreateProp);
                        }
                        else
                        {
                            Utils.PrintString("~r~Error:~w~ Model not found.", 2500);
                        }
                    }
                    else
                    {
                        Utils.PrintString("~r~Error:~w~ Invalid input.", 2500);
                    }
                }
                else
                {
                    Utils.PrintString("~r~Error:~w~ Already requesting.", 2500);
                }
            }
            else
            {
                // Goes back to position 0 before the reload, because the new list may hold fewer
                // categories and the old position could then be out of range.
                Entries[0].AsScroller.ScrollValue = 0;
                LoadAllPropListFiles();
                // MaxScroll follows the reloaded count, with position 0 still kept for custom
                // input.
                Entries[0].AsScroller.MaxScroll = FileNamesAndItemsList.Count;
            }
        }

        /// <summary>
        /// Spawns the selected item of the selected category with the same hash check and model
        /// request as custom input. With no category picked or an empty one, propName is empty and
        /// nothing happens; a pending request also makes it do nothing, with no message.
        /// </summary>
        public void ForgeMenu_CreateObject_Selected(MenuEntry _entry)
        {
            if (Globals.Creator.CanRequest())
            {
                // Example: Prop List at 1 and Create Prop at 2 take the third entry of the first
                // category and use its value, the model name, not its label.
                string propName = (FileNamesAndItemsList.Count > 0 && Entries[0].AsScroller.ScrollValue != 0 ?
                    (FileNamesAndItemsList.ElementAt(Entries[0].AsScroller.ScrollValue - 1).Value.Count > 0 && Entries[0].AsScroller.ScrollValue != 0 ?
                        FileNamesAndItemsList.ElementAt(Entries[0].AsScroller.ScrollValue - 1).Value.ElementAt(_entry.AsScroller.ScrollValue).Value : string.Empty) : string.Empty);
                if (!string.IsNullOrEmpty(propName))
                {
                    int newPropHash = Function.Call<int>(Hash.GET_HASH_KEY, propName);
                    if (Function.Call<bool>(Hash.IS_MODEL_IN_CDIMAGE, newPropHash))
                    {
                        Globals.Creator.RequestAModel(newPropHash);
                        Globals.Creator.SetOnModelLoaded(ForgeMenu_CreateProp);
                    }
                    else
                    {
                        Utils.PrintString("~r~Error:~w~ Model not found.", 2500);
                    }
                }
            }
        }

        public string ForgeMenu_CreateObject_TextUpdate(MenuEntry _entry)
        {
            // Shows the key (the label) of the same item the select handler would spawn, or None
            // when no category is picked or the category is empty.
            return $"Create Prop < {((FileNamesAndItemsList.Count > 0 && Entries[0].AsScroller.ScrollValue != 0 ? ((FileNamesAndItemsList.ElementAt(Entries[0].AsScroller.ScrollValue - 1).Value.Count > 0 && Entries[0].AsScroller.ScrollValue != 0) ? FileNamesAndItemsList.ElementAt(Entries[0].AsScroller.ScrollValue - 1).Value.ElementAt(_entry.AsScroller.ScrollValue).Key : "None" ): "None"))} >";
        }

        public string ForgeMenu_ObjectMode_TextUpdate(MenuEntry _entry)
        {
            return $"Object Mode < {(objectMode == 0 ? "None" : (objectMode == 1 ? "Pickup" : "Point"))} >";
        }

        public string ForgeMenu_ObjectMode_InfoTextUpdate(MenuEntry _entry)
        {
            return objectMode == 0 ? "Change Object Mode" : (objectMode == 1 ? "Aim to pickup objects" : "Aim to get handle of objects");
        }

        public void ForgeMenu_ObjectMode_Scroll(MenuEntryScroller _entry)
        {
            // The scroller's three values map directly onto objectMode, which UpdateThis reads on
            // every update.
            objectMode = _entry.ScrollValue;
        }

        public void ForgeMenu_ObjectModeRange_Scroll(MenuEntryFloatScroller _entry)
        {
            // The new distance takes effect on the next update in Pickup mode.
            Range = _entry.ScrollValue;
        }

        public string ForgeMenu_ObjectModeRange_TextUpdate(MenuEntry _entry)
        {
            return $"Pickup Distance < {_entry.AsFloatScroller.ScrollValue:0.0} >";
        }

        public string ForgeMenu_ClearObject_TextUpdate(MenuEntry _entry)
        {
            // Shows the raw handle, so the user can see whether one is held.
            return $"Clear Handle ({CurrentForgeObject})";
        }

        public void ForgeMenu_ClearObject_Selected(MenuEntry _entry)
        {
            // Only forgets the handle; the entity stays in the world.
            CurrentForgeObject = 0;
        }

        public void ForgeMenu_FreezeObject_Selected(MenuEntry _entry)
        {
            // Scroll value 0 freezes and 1 unfreezes, matching the label from
            // ForgeMenu_FreezeObject_TextUpdate.
            Function.Call(Hash.FREEZE_ENTITY_POSITION, CurrentForgeObject, _entry.AsScroller.ScrollValue == 0);
        }

        public string ForgeMenu_FreezeObject_TextUpdate(MenuEntry _entry)
        {
            return $"Freeze Object < {(_entry.AsScroller.ScrollValue == 0 ? "Freeze" : "Unfreeze")} >";
        }

        /// <summary>
        /// Deletes the entity when the handle still refers to one; the unsafe context is needed to
        /// hand the native a pointer to the handle.
        /// </summary>
        public unsafe void ForgeMenu_DeleteObject_Selected(MenuEntry _entry)
        {
            if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, CurrentForgeObject))
            {
                // When this script thread has not registered the entity on the network, the entity
                // is first marked as a mission entity, then deleted.
                if (!Function.Call<bool>(Hash.NETWORK_HAS_ENTITY_BEEN_REGISTERED_WITH_THIS_THREAD, CurrentForgeObject))
                {
                    Function.Call(Hash.SET_ENTITY_AS_MISSION_ENTITY, CurrentForgeObject, 0, 1);
                }
                // The native takes the handle by address and its written value is copied back into
                // CurrentForgeObject; a local copy is used because a field's address cannot be
                // taken without pinning.
                var forgeObjectCopy = CurrentForgeObject;
                Function.Call(Hash.DELETE_ENTITY, &forgeObjectCopy);
                CurrentForgeObject = forgeObjectCopy;
            }
            else
            {
                Utils.PrintString("~r~!ERROR!: NO OBJECT. REPORT", 2500);
            }
        }

        public string ForgeMenu_DeleteObject_TextUpdate(MenuEntry _entry)
        {
            // With no live entity the label falls back to the generic text.
            if (!Function.Call<bool>(Hash.DOES_ENTITY_EXIST, CurrentForgeObject))
            {
                return "Delete Object";
            }
            bool CurrentObjectIsObject = IsCurrentObjectAnObject();
            bool CurrentObjectIsVehicle = IsCurrentObjectVehicle();
            // Anything that is neither an object nor a vehicle is labelled Ped.
            return $@"Delete {(CurrentObjectIsObject ? "Object" : (CurrentObjectIsVehicle == true ? "Vehicle" : "Ped"))}";
        }

        public void ForgeMenu_PrecisionLevel_Scroll(MenuEntryScroller _entry)
        {
            // Indexed like precisionLevels: 0 is 5, 1 is 1, 2 is 0.1, 3 is 0.01, 4 is 0.001.
            float[] precisionLevel = new[]{5.0f, 1.0f, 0.1f, 0.01f, 0.001f};
            CoordPrecisionLevel = precisionLevel[_entry.AsScroller.ScrollValue];
            // Indices 9 to 11 are the position scrollers and 13 to 15 the rotation scrollers,
            // skipping the spacer at 12, so all six step by the new size.
            for (int i = 9; i < 12; ++i)
            {
                Entries[i].AsFloatScroller.ScrollInc = CoordPrecisionLevel;
            }
            for (int i = 13; i < 16; ++i)
            {
                Entries[i].AsFloatScroller.ScrollInc = CoordPrecisionLevel;
            }
        }

        public string ForgeMenu_PrecisionLevel_TextUpdate(MenuEntry _entry)
        {
            return $"Precision < {precisionLevels[_entry.AsScroller.ScrollValue]} >";
        }

        /// <summary>
        /// Reads the entity's position, replaces only the axis named by IntTag with the scroller
        /// value, and writes the whole position back.
        /// </summary>
        public unsafe void ForgeMenu_ObjectCoordinates_Scroll(MenuEntryFloatScroller _entry)
        {
            Vector3 objectPosition = Function.Call<Vector3>(Hash.GET_ENTITY_COORDS, CurrentForgeObject, false);
            // Treats the Vector3 as three consecutive floats X, Y, Z, so IntTag 0, 1, 2 reaches X,
            // Y, Z. For example, IntTag 2 with value 30.5 keeps X and Y and sets Z to 30.5.
            float* ptr = (float*)(&objectPosition) + _entry.IntTag;
            *ptr = _entry.ScrollValue;
            // All three axes are written back; the other two are the values just read, so they
            // stay where they were.
            Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, CurrentForgeObject, objectPosition.X, objectPosition.Y, objectPosition.Z, 0, 0, 0);
        }

        public string ForgeMenu_ObjectCoordinates_TextUpdate(MenuEntry _entry)
        {
            // An entry is disabled when no entity exists, so a zero placeholder is shown instead
            // of querying the native.
            if (!_entry.Enabled)
            {
                return $"{CoordinateTypes[_entry.IntTag]}: < 0.000 >";
            }
            Vector3 objectPosition = Function.Call<Vector3>(Hash.GET_ENTITY_COORDS, CurrentForgeObject, false);
            float value = (_entry.IntTag == 0 ? objectPosition.X : (_entry.IntTag == 1 ? objectPosition.Y : objectPosition.Z));
            return $"{CoordinateTypes[_entry.IntTag]}: < {value:0.000} >";
        }

        /// <summary>
        /// Same read, modify and write as the position scroller, applied to the rotation vector
        /// with rotation order 2 for both the read and the write.
        /// </summary>
        public unsafe void ForgeMenu_ObjectRotation_Scroll(MenuEntryFloatScroller _entry)
        {
            Vector3 objectRotation = Function.Call<Vector3>(Hash.GET_ENTITY_ROTATION, CurrentForgeObject, 2); // 2 = eulerangles
            float* ptr = (float*)(&objectRotation) + _entry.IntTag;
            *ptr = _entry.ScrollValue;
            Function.Call(Hash.SET_ENTITY_ROTATION, CurrentForgeObject, objectRotation.X, objectRotation.Y, objectRotation.Z, 2, 1);
        }

        public string ForgeMenu_ObjectRotation_TextUpdate(MenuEntry _entry)
        {
            // Disabled means no entity exists, so zeros are shown without calling the native.
            if (!_entry.Enabled)
            {
                return $"{CoordinateTypes[_entry.IntTag]}: < 0.000 >";
            }
            Vector3 objectRotation = Function.Call<Vector3>(Hash.GET_ENTITY_ROTATION, CurrentForgeObject, 2);
            float value = (_entry.IntTag == 0 ? objectRotation.X : (_entry.IntTag == 1 ? objectRotation.Y : objectRotation.Z));
            return $"{CoordinateTypes[_entry.IntTag]}: < {value:0.000} >";
        }

        /// <summary>
        /// Runs on every menu update: recomputes which entries are enabled, mirrors the entity's
        /// live position and rotation into the scrollers, and applies the Pickup or Point mode
        /// while the player aims.
        /// </summary>
        public unsafe void UpdateThis(object sender, EventArgs e)
        {
            // Prop_List Selected Scroller
            Entries[1].Enabled = FileNamesAndItemsList.Count > 0 && Entries[0].AsScroller.ScrollValue != 0 ? FileNamesAndItemsList.ElementAt(Entries[0].AsScroller.ScrollValue - 1).Value.Count > 0 : false;
            // MaxScroll is the last item index of the chosen category. For example, a category of
            // 4 items gives 3, so Create Prop positions run 0 to 3; an empty category or the
            // custom entry gives 0.
            Entries[1].AsScroller.MaxScroll = FileNamesAndItemsList.Count > 0 && Entries[0].AsScroller.ScrollValue != 0 ?
                (FileNamesAndItemsList.ElementAt(Entries[0].AsScroller.ScrollValue - 1).Value.Count > 0 && Entries[0].AsScroller.ScrollValue != 0 ? 
                    FileNamesAndItemsList.ElementAt(Entries[0].AsScroller.ScrollValue - 1).Value.Count - 1: 0) : 0;
            
            // Clear Object
            Entries[4].Enabled = (CurrentForgeObject != 0);
            
            // Delete Object
            Entries[5].Enabled = Function.Call<bool>(Hash.DOES_ENTITY_EXIST, CurrentForgeObject);
            
            // Object Freeze
            Entries[6].Enabled = Function.Call<bool>(Hash.DOES_ENTITY_EXIST, CurrentForgeObject);

            bool entriesEnableState;
            // The six coordinate and rotation scrollers are enabled together only while the handle
            // refers to an existing entity; their text handlers show zeros otherwise.
            entriesEnableState = Entries[9].Enabled = Entries[10].Enabled = Entries[11].Enabled = Entries[13].Enabled = Entries[14].Enabled = Entries[15].Enabled =
                Function.Call<bool>(Hash.DOES_ENTITY_EXIST, CurrentForgeObject);

            // Overwriting ScrollValue on every update makes each scroll start from the entity's
            // actual pose, so moves caused by physics or by Pickup mode show up at once.
            if ((entriesEnableState = Function.Call<bool>(Hash.DOES_ENTITY_EXIST, CurrentForgeObject)))
            {
                Vector3 objectPosition = Function.Call<Vector3>(Hash.GET_ENTITY_COORDS, CurrentForgeObject, false);
                Vector3 objectRotation = Function.Call<Vector3>(Hash.GET_ENTITY_ROTATION, CurrentForgeObject, 2); // 2 = eulerangles

                Entries[9].AsFloatScroller.ScrollValue = objectPosition.X;
                Entries[10].AsFloatScroller.ScrollValue = objectPosition.Y;
                Entries[11].AsFloatScroller.ScrollValue = objectPosition.Z;

                Entries[13].AsFloatScroller.ScrollValue = objectRotation.X;
                Entries[14].AsFloatScroller.ScrollValue = objectRotation.Y;
                Entries[15].AsFloatScroller.ScrollValue = objectRotation.Z;
            }

            int playerPed = Function.Call<int>(Hash.PLAYER_PED_ID);
            int playerId = Function.Call<int>(Hash.PLAYER_ID);

            // Both modes act only while the player free-aims or targets something.
            if (Function.Call<bool>(Hash.IS_PLAYER_FREE_AIMING, Function.Call<int>(Hash.PLAYER_ID)) ||
                Function.Call<bool>(Hash.IS_PLAYER_TARGETTING_ANYTHING, Function.Call<int>(Hash.PLAYER_ID)))
            {
                // Pickup: on each update the held entity is moved in front of the camera and
                // turned according to the player's heading.
                if (objectMode == 1)
                {
                    if (Function.Call<bool>(Hash.DOES_ENTITY_EXIST, CurrentForgeObject))
                    {
                        int ObjectModel = Function.Call<int>(Hash.GET_ENTITY_MODEL, CurrentForgeObject);
                        // The native writes two vectors, min then max, each axis padded to 8 bytes.
                        float* ModelDims = stackalloc float[12];
                        Function.Call(Hash.GET_MODEL_DIMENSIONS, ObjectModel, ModelDims, ModelDims + 6);
                        Vector3 ModelDimMin = new Vector3(ModelDims[0], ModelDims[2], ModelDims[4]);
                        Vector3 ModelDimMax = new Vector3(ModelDims[6], ModelDims[8], ModelDims[10]);
                        float playerHeading = Function.Call<float>(Hash.GET_ENTITY_HEADING, playerPed);
                        // Example: Range 6, min X -1, max X 1.5 places the object 6.5 units plus the
                        // camera's distance from the player ahead of the camera.
                        Vector3 objectPosition = Utils.GetCoordsInfrontOfCamera(Range + ModelDimMin.X + ModelDimMax.X, true);//Accounting for x length of object
                        Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, CurrentForgeObject, objectPosition.X, objectPosition.Y, objectPosition.Z, 0, 0, 0);
                        // Example: a player heading of 100 gives the entity a heading of -170.
                        Function.Call(Hash.SET_ENTITY_HEADING, CurrentForgeObject, playerHeading - 270.0f);
                    }
                }
                else if (objectMode == 2)
                {
                    // Point: when the native reports a free-aim target, it writes that entity's
                    // handle into TargetedEntity, which then replaces the current handle; a false
                    // result leaves the handle unchanged.
                    int TargetedEntity = 0;
                    if ((Function.Call<bool>(Hash.GET_ENTITY_PLAYER_IS_FREE_AIMING_AT, playerId, &TargetedEntity)))
                    {
                        CurrentForgeObject = TargetedEntity;
                    }
                }
            }
        }

        /// <summary>
        /// Callback from Globals.Creator once the model behind hash is loaded. It creates the
        /// object 2 units in front of the player ped and makes it the new handle, dropping any
        /// previous handle without deleting that entity.
        /// </summary>
        public void ForgeMenu_CreateProp(int hash)
        {
            Vector3 coords = Utils.GetCoordsInfrontOfEntityWithDistance(Function.Call<int>(Hash.PLAYER_PED_ID), 2.0f);
            CurrentForgeObject = Function.Call<int>(Hash.CREATE_OBJECT, hash, coords.X, coords.Y, coords.Z, 0.0f, 0, 0);
            GTA.UI.Notify("Object Spawned");
        }

        /// <summary>
        /// Reads every .pfl file under scripts/menu_props. A line ".name Walls" starts category
        /// "Walls"; other lines are "label:model". Blank lines, lines starting with #, lines
        /// without a colon and items before the first .name line are skipped.
        /// </summary>
        public void LoadAllPropListFiles()
        {
            // A new dictionary is assigned, so each reload starts from an empty list.
            FileNamesAndItemsList = new Dictionary<string, Dictionary<string, string>>();
            DirectoryInfo dir = null;
            // Creates the folder on first use, so a missing folder gives an empty list rather than
            // the exception GetFiles would throw.
            if (!Directory.Exists("scripts/menu_props"))
                dir = Directory.CreateDirectory("scripts/menu_props");
            else
                dir = new DirectoryInfo("scripts/menu_props");
            foreach (FileInfo file in dir.GetFiles())
            {
                // Only files whose extension is exactly ".pfl" are read, and the comparison is
                // case-sensitive.
                if (file.Extension == ".pfl")
                {
                    using Stream source = File.Open(file.FullName, FileMode.Open);
                    StreamReader sr = new StreamReader(source);

                    // The first pass only registers categories, so every category in the file
                    // exists before the second pass adds items to it. A repeated name, in this
                    // file or another, makes Dictionary.Add throw.
                    while (!sr.EndOfStream)
                    {
                        string readLine = sr.ReadLine();
                        if (readLine != null && readLine != "" && !String.IsNullOrWhiteSpace(readLine) && !readLine.StartsWith("#"))
                        {
                            if (readLine.StartsWith(".name"))
                            {
                                // Skips ".name" and one separator character: ".name Walls" gives
                                // "Walls".
                                FileNamesAndItemsList.Add(readLine.Substring(".name".Length + 1), new Dictionary<string, string>());
                            }
                        }
                    }

                    // Rewinds the stream so the second pass reads the same file again.
                    sr.BaseStream.Seek(0, SeekOrigin.Begin);

                    // Reset for each file, so items before a file's first .name line are skipped
                    // even when an earlier file ended inside a category.
                    string lastFileName = string.Empty;
                    while (!sr.EndOfStream)
                    {
                        string readLine = sr.ReadLine();
                        if (readLine != null && readLine != "" && !String.IsNullOrWhiteSpace(readLine) && !readLine.StartsWith("#"))
                        {
                            if (readLine.StartsWith(".name"))
                            {
                                lastFileName = readLine.Substring(".name".Length + 1);
                            }
                            else if (readLine.Contains(":") && lastFileName != string.Empty)
                            {
                                // Splits at the first colon: "Small Wall:prop_wall_01" gives the
                                // label "Small Wall" and the model "prop_wall_01", and any later
                                // colons stay in the model part. A repeated label within one
                                // category makes Add throw.
                                string key = readLine.Substring(0, readLine.IndexOf(':'));
                                string value = readLine.Substring(readLine.IndexOf(':') + 1);

                                FileNamesAndItemsList[lastFileName].Add(key, value);
                            }
                        }
                    }

                    sr.Close();
                }
            }
        }

        /// <summary>
        /// Asks the game whether the current handle is a vehicle; used with the object check to
        /// choose the Delete label.
        /// </summary>
        public bool IsCurrentObjectVehicle()
        {
            return (Function.Call<bool>(Hash.IS_ENTITY_A_VEHICLE, CurrentForgeObject));
        }
        /// <summary>
        /// Asks the game whether the current handle is a ped.
        /// </summary>
        public bool IsCurrentObjectAPed()
        {
            return (Function.Call<bool>(Hash.IS_ENTITY_A_PED, CurrentForgeObject));

        }
        /// <summary>
        /// Asks the game whether the current handle is an object; the Delete label checks this
        /// before the vehicle case.
        /// </summary>
        public bool IsCurrentObjectAnObject()
        {
            return (Function.Call<bool>(Hash.IS_ENTITY_AN_OBJECT, CurrentForgeObject));
        }
    }
}
