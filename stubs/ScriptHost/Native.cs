// Stand-in for the script host's native call API (namespace GTA.Native): Function.Call hands each
// call to the small world of World.cs.
using System;
using GTA;
using ScriptHost;

namespace GTA.Native
{
    public static class Function
    {
        public static void Call(Hash hash, params InputArgument[] arguments)
        {
            Host.Current.World.Invoke(hash, arguments);
        }

        public static T Call<T>(Hash hash, params InputArgument[] arguments)
        {
            object result = Host.Current.World.Invoke(hash, arguments);
            // A native the world does not answer, or one that gives nothing back, arrives here as
            // null and becomes default(T): 0, false, null or a zero vector. In the game, the
            // native itself would run and give its own result.
            if (result == null)
                return default(T);
            if (result is T)
                return (T)result;
            return (T)Convert.ChangeType(result, typeof(T));
        }
    }

    /// <summary>
    /// One argument of a native call: a number, a flag, a text, an entity's handle or a pointer the
    /// native writes through.
    /// </summary>
    public class InputArgument
    {
        internal readonly object Value;

        private InputArgument(object value)
        {
            Value = value;
        }

        public static implicit operator InputArgument(int value) => new InputArgument(value);
        public static implicit operator InputArgument(float value) => new InputArgument(value);
        public static implicit operator InputArgument(bool value) => new InputArgument(value);
        public static implicit operator InputArgument(string value) => new InputArgument(value);
        public static implicit operator InputArgument(Entity value) => new InputArgument(value.ID);
        public static unsafe implicit operator InputArgument(int* value) => new InputArgument((IntPtr)value);
        public static unsafe implicit operator InputArgument(float* value) => new InputArgument((IntPtr)value);
    }

    /// <summary>
    /// The natives the mod calls. The text draw native has the game's value; the other values are
    /// this stand-in's own.
    /// </summary>
    public enum Hash : ulong
    {
        END_TEXT_COMMAND_DISPLAY_TEXT = 0xCD015E5BB0D96A57,
        ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME = 1,
        BEGIN_TEXT_COMMAND_DISPLAY_TEXT = 2,
        CREATE_GROUP = 3,
        CREATE_OBJECT = 4,
        CREATE_PED = 5,
        CREATE_VEHICLE = 6,
        DELETE_ENTITY = 7,
        DISABLE_CONTROL_ACTION = 8,
        DOES_ENTITY_EXIST = 9,
        DRAW_RECT = 10,
        FREEZE_ENTITY_POSITION = 11,
        GET_ACTIVE_SCREEN_RESOLUTION = 12,
        GET_DISPLAY_NAME_FROM_VEHICLE_MODEL = 13,
        GET_ENTITY_COORDS = 14,
        GET_ENTITY_HEADING = 15,
        GET_ENTITY_MODEL = 16,
        GET_ENTITY_PLAYER_IS_FREE_AIMING_AT = 17,
        GET_ENTITY_ROTATION = 18,
        GET_GAMEPLAY_CAM_COORD = 19,
        GET_GAMEPLAY_CAM_ROT = 20,
        GET_HASH_KEY = 21,
        GET_HUD_COLOUR = 22,
        GET_MODEL_DIMENSIONS = 23,
        GET_NUM_VEHICLE_MODS = 24,
        GET_PED_GROUP_INDEX = 25,
        GET_TEXTURE_RESOLUTION = 26,
        GET_VEHICLE_MOD = 27,
        GET_VEHICLE_NUMBER_PLATE_TEXT = 28,
        GET_VEHICLE_PED_IS_IN = 29,
        GET_VEHICLE_WHEEL_TYPE = 30,
        GET_VEHICLE_WINDOW_TINT = 31,
        GIVE_WEAPON_TO_PED = 32,
        HAS_MODEL_LOADED = 33,
        HAS_STREAMED_TEXTURE_DICT_LOADED = 34,
        HIDE_HUD_COMPONENT_THIS_FRAME = 35,
        IS_CONTROL_JUST_PRESSED = 36,
        IS_CONTROL_PRESSED = 37,
        IS_DISABLED_CONTROL_JUST_PRESSED = 38,
        IS_DISABLED_CONTROL_PRESSED = 39,
        IS_ENTITY_AN_OBJECT = 40,
        IS_ENTITY_A_MISSION_ENTITY = 41,
        IS_ENTITY_A_PED = 42,
        IS_ENTITY_A_VEHICLE = 43,
        IS_MODEL_A_VEHICLE = 44,
        IS_MODEL_IN_CDIMAGE = 45,
        IS_PED_IN_ANY_VEHICLE = 46,
        IS_PLAYER_FREE_AIMING = 47,
        IS_PLAYER_TARGETTING_ANYTHING = 48,
        IS_THIS_MODEL_A_HELI = 49,
        IS_THIS_MODEL_A_PLANE = 50,
        IS_TOGGLE_MOD_ON = 51,
        NETWORK_HAS_ENTITY_BEEN_REGISTERED_WITH_THIS_THREAD = 52,
        PLAYER_ID = 53,
        PLAYER_PED_ID = 54,
        PLAY_SOUND_FRONTEND = 55,
        REQUEST_MODEL = 56,
        REQUEST_STREAMED_TEXTURE_DICT = 57,
        SET_BLOCKING_OF_NON_TEMPORARY_EVENTS = 58,
        SET_CINEMATIC_BUTTON_ACTIVE = 59,
        SET_ENTITY_AS_MISSION_ENTITY = 60,
        SET_ENTITY_CAN_BE_DAMAGED = 61,
        SET_ENTITY_COORDS_NO_OFFSET = 62,
        SET_ENTITY_HEADING = 63,
        SET_ENTITY_INVINCIBLE = 64,
        SET_ENTITY_ROTATION = 65,
        SET_ENTITY_VISIBLE = 66,
        SET_HELI_BLADES_FULL_SPEED = 67,
        SET_INPUT_EXCLUSIVE = 68,
        SET_MODEL_AS_NO_LONGER_NEEDED = 69,
        SET_PED_AS_GROUP_LEADER = 70,
        SET_PED_AS_GROUP_MEMBER = 71,
        SET_PED_INFINITE_AMMO = 72,
        SET_PED_INTO_VEHICLE = 73,
        SET_PED_NEVER_LEAVES_GROUP = 74,
        SET_PED_RELATIONSHIP_GROUP_HASH = 75,
        SET_PLAYER_INVINCIBLE = 76,
        SET_PLAYER_WANTED_LEVEL = 77,
        SET_PLAYER_WANTED_LEVEL_NOW = 78,
        SET_TEXT_CENTRE = 79,
        SET_TEXT_COLOUR = 80,
        SET_TEXT_DROP_SHADOW = 81,
        SET_TEXT_EDGE = 82,
        SET_TEXT_FONT = 83,
        SET_TEXT_OUTLINE = 84,
        SET_TEXT_SCALE = 85,
        SET_TEXT_WRAP = 86,
        SET_VEHICLE_CAN_BE_VISIBLY_DAMAGED = 87,
        SET_VEHICLE_CAN_BREAK = 88,
        SET_VEHICLE_DIRT_LEVEL = 89,
        SET_VEHICLE_FIXED = 90,
        SET_VEHICLE_MOD = 91,
        SET_VEHICLE_MOD_KIT = 92,
        SET_VEHICLE_NUMBER_PLATE_TEXT = 93,
        SET_VEHICLE_ON_GROUND_PROPERLY = 94,
        SET_VEHICLE_TYRES_CAN_BURST = 95,
        SET_VEHICLE_WHEEL_TYPE = 96,
        SET_VEHICLE_WINDOW_TINT = 97,
        TOGGLE_VEHICLE_MOD = 98,
    }
}
