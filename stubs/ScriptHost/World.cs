// Stand-in for the game: a small in-memory world (models, entities, the player, the camera, the
// screen) that answers the natives the mod calls. It is not the game; it keeps just the state the
// mod reads and writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using GTA;
using GTA.Math;
using GTA.Native;
using static System.FormattableString;

namespace ScriptHost
{
    public enum EntityType { Ped, Vehicle, Object }

    public enum VehicleKind { Car, Heli, Plane }

    public class ModelInfo
    {
        public string Name;
        public EntityType Type;
        public VehicleKind Kind;
        public Vector3 Min, Max;
        /// <summary>Options per vehicle mod type (index = mod type); none for other kinds.</summary>
        public int[] ModCounts = new int[25];
    }

    public class WorldEntity
    {
        public int Handle, Model;
        public EntityType Type;
        public Vector3 Position, Rotation;
        public bool Frozen, Visible = true, Invincible, CanBeDamaged = true, MissionEntity, CreatedByScript;

        // Peds
        public int Vehicle, Group = -1, RelationshipGroup;
        public bool NeverLeavesGroup, BlockingEvents, InfiniteAmmo;
        public List<int> Weapons = new List<int>();

        // Vehicles
        public float Speed, Dirt, Damage;
        public bool EngineRunning, BladesFullSpeed, VisiblyDamageable = true, TyresCanBurst = true, CanBreak = true;
        public string Plate;
        public int WindowTint = -1, ModKit = -1, WheelType;
        public Dictionary<int, int> Mods = new Dictionary<int, int>();
        public HashSet<int> ToggleMods = new HashSet<int>();
    }

    /// <summary>
    /// A text (or sprite) drawn at a screen fraction, with its colour and the colour of the
    /// rectangle it was drawn on ("r,g,b,a").
    /// </summary>
    public class ScreenText
    {
        public float X, Y;
        public string Colour, Background = "none";
        public string Text;

        public override string ToString()
        {
            return Invariant($"{X:0.000} {Y:0.000}  {Colour} on {Background}  {Text}");
        }
    }

    public class ScreenRect
    {
        public float X, Y, Width, Height;
        public string Colour;

        /// <summary>Whether a text drawn at x, y (its top left) stands on this rectangle.</summary>
        public bool Holds(float x, float y)
        {
            return System.Math.Abs(x + 0.002f - X) <= Width / 2 && System.Math.Abs(y + 0.008f - Y) <= Height / 2;
        }
    }

    /// <summary>
    /// Nothing in this world moves or changes between frames by itself. A vehicle's Speed is stored
    /// but never moves it, and flags such as Frozen or Invincible are only recorded. The game
    /// instead runs physics, damage and AI every frame.
    /// </summary>
    public class World
    {
        public const int ScreenWidth = 1920, ScreenHeight = 1080;
        public const float GroundZ = 29f;

        public readonly Dictionary<int, ModelInfo> Models = new Dictionary<int, ModelInfo>();
        public readonly Dictionary<int, WorldEntity> Entities = new Dictionary<int, WorldEntity>();
        /// <summary>Every name hashed so far, so the world print can name hashes.</summary>
        public readonly Dictionary<int, string> Names = new Dictionary<int, string>();

        public int PlayerPed, WantedLevel, PendingWantedLevel;
        public bool PlayerInvincible, Aiming;
        public int AimTarget;
        public int Frame;

        /// <summary>The texts and sprites drawn in the frame that is running.</summary>
        public List<ScreenText> Drawing = new List<ScreenText>();
        public List<ScreenRect> Rects = new List<ScreenRect>();
        public HashSet<Control> PadsDown = new HashSet<Control>();

        private readonly Dictionary<int, int> requestedModels = new Dictionary<int, int>();
        private readonly Dictionary<string, int> requestedTextureDicts = new Dictionary<string, int>();
        /// <summary>
        /// Only these five HUD colour IDs are known. Any other ID makes GET_HUD_COLOUR write
        /// 0,0,0,0 (the default of the struct), whereas the game defines colours for far more IDs.
        /// </summary>
        private readonly Dictionary<int, RGBAColour> hudColours = new Dictionary<int, RGBAColour>
        {
            { 1, new RGBAColour(240, 240, 240, 255) }, // white
            { 2, new RGBAColour(0, 0, 0, 255) },       // black
            { 3, new RGBAColour(155, 155, 155, 255) }, // grey
            { 5, new RGBAColour(77, 77, 77, 255) },    // dark grey
            { 9, new RGBAColour(93, 182, 229, 255) },  // blue
        };
        private int nextHandle = 1, nextGroup = 1;
        private string pendingText = string.Empty;
        private string pendingTextColour;

        private struct RGBAColour
        {
            public int R, G, B, A;
            public RGBAColour(int r, int g, int b, int a) { R = r; G = g; B = b; A = a; }
        }

        private static string Colour(int r, int g, int b, int a) => $"{r},{g},{b},{a}";

        public World()
        {
            AddModel("PLAYER_ZERO", EntityType.Ped, 0.4f, 0.3f, 1f);
            AddModel("IG_LAMAR", EntityType.Ped, 0.4f, 0.3f, 1f);
            // Mod counts: 0-16 body and performance parts, 23 front wheels, 24 back wheels.
            AddModel("ADDER", EntityType.Vehicle, 1f, 2.3f, 0.6f, VehicleKind.Car,
                new[] { 2, 1, 0, 1, 3, 0, 0, 2, 0, 0, 0, 4, 3, 3, 5, 4, 5, 0, 0, 0, 0, 0, 0, 20, 0 });
            AddModel("ENTITYXF", EntityType.Vehicle, 1f, 2.3f, 0.6f, VehicleKind.Car,
                new[] { 3, 0, 2, 0, 1, 0, 1, 0, 0, 0, 0, 4, 3, 3, 5, 0, 5, 0, 0, 0, 0, 0, 0, 20, 0 });
            AddModel("SAVAGE", EntityType.Vehicle, 3f, 9f, 2.5f, VehicleKind.Heli, new int[25]);
            AddModel("LAZER", EntityType.Vehicle, 8f, 10f, 2f, VehicleKind.Plane, new int[25]);
            AddModel("prop_barrier_work05", EntityType.Object, 1.2f, 0.3f, 0.5f);
            AddModel("prop_roadcone02a", EntityType.Object, 0.2f, 0.2f, 0.4f);
            AddModel("prop_bench_01a", EntityType.Object, 1f, 0.4f, 0.5f);
            AddModel("prop_table_03", EntityType.Object, 0.8f, 0.8f, 0.4f);

            var player = Create(EntityType.Ped, HashKey("PLAYER_ZERO"), new Vector3(-200f, 300f, 30f), 90f);
            player.CreatedByScript = false;
            player.Group = 0;
            PlayerPed = player.Handle;
        }

        private void AddModel(string name, EntityType type, float halfWidth, float halfLength, float halfHeight, VehicleKind kind = VehicleKind.Car, int[] modCounts = null)
        {
            Models[HashKey(name)] = new ModelInfo
            {
                Name = name, Type = type, Kind = kind,
                Min = new Vector3(-halfWidth, -halfLength, -halfHeight),
                Max = new Vector3(halfWidth, halfLength, halfHeight),
                ModCounts = modCounts ?? new int[25]
            };
        }

        /// <summary>The game's name hash: Jenkins one-at-a-time over the lower-case name.</summary>
        public int HashKey(string name)
        {
            uint hash = 0;
            foreach (char c in name.ToLowerInvariant())
            {
                hash += c;
                hash += hash << 10;
                hash ^= hash >> 6;
            }
            hash += hash << 3;
            hash ^= hash >> 11;
            hash += hash << 15;
            Names[unchecked((int)hash)] = name;
            return unchecked((int)hash);
        }

        public WorldEntity Get(int handle)
        {
            return Entities.TryGetValue(handle, out var entity) ? entity : null;
        }

        public WorldEntity Create(EntityType type, int model, Vector3 position, float heading)
        {
            var entity = new WorldEntity
            {
                Handle = nextHandle++, Type = type, Model = model, Position = position,
                Rotation = new Vector3(0f, 0f, Rotation(heading)), CreatedByScript = true
            };
            if (type == EntityType.Vehicle)
                entity.Plate = Invariant($"{46 + entity.Handle:00}VLD{entity.Handle * 37 % 1000:000}");
            Entities[entity.Handle] = entity;
            return entity;
        }

        /// <summary>A ped in a vehicle is where the vehicle is.</summary>
        public Vector3 PositionOf(int handle)
        {
            var entity = Get(handle);
            if (entity == null)
                return new Vector3();
            return Get(entity.Vehicle)?.Position ?? entity.Position;
        }

        /// <summary>The vehicle the ped sits in, 0 on foot.</summary>
        public int VehicleOf(int ped)
        {
            var vehicle = Get(Get(ped)?.Vehicle ?? 0);
            return vehicle?.Handle ?? 0;
        }

        /// <summary>Headings run from 0 to 360.</summary>
        public static float Heading(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }

        /// <summary>Rotations run from -180 up to 180.</summary>
        public static float Rotation(float angle)
        {
            angle = Heading(angle);
            return angle >= 180f ? angle - 360f : angle;
        }

        /// <summary>A known model loads a few frames after it is requested; an unknown one never.</summary>
        private bool ModelLoaded(int model)
        {
            return Models.ContainsKey(model) && requestedModels.TryGetValue(model, out int frame) && Frame >= frame + 3;
        }

        private Vector3 CameraPosition()
        {
            var player = PositionOf(PlayerPed);
            float heading = Radians(Get(PlayerPed).Rotation.Z);
            return new Vector3(player.X + 4f * (float)System.Math.Sin(heading), player.Y - 4f * (float)System.Math.Cos(heading), player.Z + 1f);
        }

        private static float Radians(float degrees)
        {
            return (float)(degrees * System.Math.PI / 180.0);
        }

        public void Print(TextWriter output)
        {
            output.WriteLine(Invariant($"player: ped {PlayerPed}, wanted level {WantedLevel}, invincible {(PlayerInvincible ? "yes" : "no")}, aiming {(Aiming ? "at " + AimTarget : "no")}"));
            foreach (var e in Entities.Values)
            {
                string model = Models.TryGetValue(e.Model, out var info) ? info.Name : e.Model.ToString();
                var line = Invariant($"{e.Handle} {e.Type.ToString().ToLowerInvariant()} {model} at {PositionOf(e.Handle)} rot {e.Rotation}");
                var states = new List<string>();
                if (e.Frozen) states.Add("frozen");
                if (!e.Visible) states.Add("invisible");
                if (e.Invincible) states.Add("invincible");
                if (!e.CanBeDamaged) states.Add("cannot be damaged");
                if (e.MissionEntity) states.Add("mission entity");
                if (e.Type == EntityType.Ped)
                {
                    if (e.Vehicle != 0) states.Add($"in vehicle {e.Vehicle}");
                    if (e.Group >= 0) states.Add($"group {e.Group}");
                    if (e.NeverLeavesGroup) states.Add("never leaves group");
                    if (e.RelationshipGroup != 0) states.Add($"relationship group {e.RelationshipGroup}");
                    if (e.BlockingEvents) states.Add("blocks events");
                    if (e.InfiniteAmmo) states.Add("infinite ammo");
                    if (e.Weapons.Count > 0) states.Add("weapons " + string.Join(",", e.Weapons.Select(NameOf)));
                }
                if (e.Type == EntityType.Vehicle)
                {
                    states.Add(Invariant($"speed {e.Speed:0.0}"));
                    states.Add(Invariant($"damage {e.Damage:0.0}"));
                    states.Add(Invariant($"dirt {e.Dirt:0.0}"));
                    states.Add($"plate '{e.Plate}'");
                    states.Add($"tint {e.WindowTint}");
                    states.Add($"wheel type {e.WheelType}");
                    if (e.EngineRunning) states.Add("engine on");
                    if (e.BladesFullSpeed) states.Add("blades full speed");
                    if (!e.VisiblyDamageable && !e.TyresCanBurst && !e.CanBreak) states.Add("god mode");
                    if (e.Mods.Count > 0) states.Add("mods " + string.Join(",", e.Mods.Select(m => $"{m.Key}:{m.Value}")));
                    if (e.ToggleMods.Count > 0) states.Add("toggles " + string.Join(",", e.ToggleMods));
                }
                output.WriteLine(states.Count > 0 ? line + ", " + string.Join(", ", states) : line);
            }
        }

        private string NameOf(int hash)
        {
            return Names.TryGetValue(hash, out var name) ? name : hash.ToString();
        }

        private static unsafe void Write(InputArgument[] a, int i, int value)
        {
            *(int*)(IntPtr)a[i].Value = value;
        }

        private static unsafe void Write(InputArgument[] a, int i, float value)
        {
            *(float*)(IntPtr)a[i].Value = value;
        }

        /// <summary>A vector as the game writes it: X, Y and Z, each padded to 8 bytes.</summary>
        private static unsafe void Write(InputArgument[] a, int i, Vector3 value)
        {
            float* vector = (float*)(IntPtr)a[i].Value;
            vector[0] = value.X;
            vector[2] = value.Y;
            vector[4] = value.Z;
        }

        /// <summary>
        /// Answers one native call. Natives with no effect on what the mod shows (sounds, HUD
        /// hiding, control disabling, text styling, the unnamed hashes) do nothing.
        /// </summary>
        public object Invoke(Hash hash, InputArgument[] a)
        {
            int I(int i) => i < a.Length ? Convert.ToInt32(a[i].Value) : 0;
            float F(int i) => i < a.Length ? Convert.ToSingle(a[i].Value) : 0f;
            bool B(int i) => i < a.Length && Convert.ToBoolean(a[i].Value);
            string S(int i) => i < a.Length ? (string)a[i].Value : null;
            WorldEntity E(int i) => Get(I(i));
            ModelInfo M(int i) => Models.TryGetValue(I(i), out var m) ? m : null;

            switch (hash)
            {
                // Screen
                case Hash.GET_ACTIVE_SCREEN_RESOLUTION:
                    Write(a, 0, ScreenWidth);
                    Write(a, 1, ScreenHeight);
                    return null;
                case Hash.GET_HUD_COLOUR:
                    hudColours.TryGetValue(I(0), out var colour);
                    Write(a, 1, colour.R);
                    Write(a, 2, colour.G);
                    Write(a, 3, colour.B);
                    Write(a, 4, colour.A);
                    return null;
                case Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT:
                    pendingText = string.Empty;
                    return null;
                case Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME:
                    pendingText += S(0);
                    return null;
                case Hash.DRAW_RECT:
                    Rects.Add(new ScreenRect { X = F(0), Y = F(1), Width = F(2), Height = F(3), Colour = Colour(I(4), I(5), I(6), I(7)) });
                    return null;
                case Hash.SET_TEXT_COLOUR:
                    pendingTextColour = Colour(I(0), I(1), I(2), I(3));
                    return null;
                case Hash.END_TEXT_COMMAND_DISPLAY_TEXT:
                    Drawing.Add(new ScreenText { X = F(0), Y = F(1), Colour = pendingTextColour, Text = pendingText });
                    return null;
                case (Hash)0xE7FFAE5EBF23D890: // draw sprite
                    Drawing.Add(new ScreenText { X = F(2), Y = F(3), Colour = Colour(I(7), I(8), I(9), I(10)), Text = $"[sprite {S(0)}/{S(1)}]" });
                    return null;
                case Hash.REQUEST_STREAMED_TEXTURE_DICT:
                    if (!requestedTextureDicts.ContainsKey(S(0)))
                        requestedTextureDicts[S(0)] = Frame;
                    return null;
                case Hash.HAS_STREAMED_TEXTURE_DICT_LOADED:
                    // Only CommonMenu ever reports loaded, one frame after its first request. Any
                    // other dictionary stays unloaded for good, while the game loads every
                    // dictionary it ships.
                    return S(0) == "CommonMenu" && requestedTextureDicts.TryGetValue(S(0), out int requestFrame) && requestFrame < Frame;
                case Hash.GET_TEXTURE_RESOLUTION:
                    // This is a fixed size: 64 by 64 for the one named texture and 4 by 4 for
                    // anything else, with 0 as the third component. The game gives each texture's
                    // real size.
                    return S(0) == "CommonMenu" && S(1) == "shop_arrows_upanddown" ? new Vector3(64f, 64f, 0f) : new Vector3(4f, 4f, 0f);

                // Input
                case Hash.IS_CONTROL_PRESSED:
                case Hash.IS_CONTROL_JUST_PRESSED:
                case Hash.IS_DISABLED_CONTROL_PRESSED:
                case Hash.IS_DISABLED_CONTROL_JUST_PRESSED:
                    // In the game, a just-pressed check holds only on the frame a press begins,
                    // and a control disabled by DISABLE_CONTROL_ACTION reads as not pressed to the
                    // two plain checks. Here all four read the pads that the pad command holds
                    // down for its one frame, the pad index in the first argument is ignored, and
                    // disabling changes nothing.
                    return PadsDown.Contains((Control)I(1));

                // Names and models
                case Hash.GET_HASH_KEY:
                    return HashKey(S(0));
                case Hash.IS_MODEL_IN_CDIMAGE:
                    // Only the ten models added in the constructor exist here, so any other hash
                    // reads as absent, never loads and cannot be created. The game's archive holds
                    // every model it ships.
                    return M(0) != null;
                case Hash.IS_MODEL_A_VEHICLE:
                    return M(0)?.Type == EntityType.Vehicle;
                case Hash.IS_THIS_MODEL_A_PLANE:
                    return M(0)?.Type == EntityType.Vehicle && M(0).Kind == VehicleKind.Plane;
                case Hash.IS_THIS_MODEL_A_HELI:
                    return M(0)?.Type == EntityType.Vehicle && M(0).Kind == VehicleKind.Heli;
                case Hash.GET_DISPLAY_NAME_FROM_VEHICLE_MODEL:
                    return M(0)?.Type == EntityType.Vehicle ? M(0).Name.ToUpperInvariant() : "CARNOTFOUND";
                case Hash.GET_MODEL_DIMENSIONS:
                    var size = M(0);
                    if (size == null)
                        return null;
                    Write(a, 1, size.Min);
                    Write(a, 2, size.Max);
                    return null;
                case Hash.REQUEST_MODEL:
                    if (!requestedModels.ContainsKey(I(0)))
                        requestedModels[I(0)] = Frame;
                    return null;
                case Hash.HAS_MODEL_LOADED:
                    return ModelLoaded(I(0));
                case Hash.SET_MODEL_AS_NO_LONGER_NEEDED:
                    requestedModels.Remove(I(0));
                    return null;

                // Entities
                case Hash.CREATE_VEHICLE:
                    if (!ModelLoaded(I(0)) || M(0).Type != EntityType.Vehicle)
                        return 0;
                    return Create(EntityType.Vehicle, I(0), new Vector3(F(1), F(2), F(3)), F(4)).Handle;
                case Hash.CREATE_PED:
                    if (!ModelLoaded(I(1)) || M(1).Type != EntityType.Ped)
                        return 0;
                    return Create(EntityType.Ped, I(1), new Vector3(F(2), F(3), F(4)), F(5)).Handle;
                case Hash.CREATE_OBJECT:
                    if (!ModelLoaded(I(0)) || M(0).Type != EntityType.Object)
                        return 0;
                    return Create(EntityType.Object, I(0), new Vector3(F(1), F(2), F(3)), 0f).Handle;
                case Hash.DOES_ENTITY_EXIST:
                    return E(0) != null;
                case Hash.DELETE_ENTITY:
                    unsafe
                    {
                        int* handle = (int*)(IntPtr)a[0].Value;
                        if (*handle != PlayerPed)
                            Entities.Remove(*handle);
                        *handle = 0;
                    }
                    return null;
                case Hash.IS_ENTITY_A_VEHICLE:
                    return E(0)?.Type == EntityType.Vehicle;
                case Hash.IS_ENTITY_A_PED:
                    return E(0)?.Type == EntityType.Ped;
                case Hash.IS_ENTITY_AN_OBJECT:
                    return E(0)?.Type == EntityType.Object;
                case Hash.GET_ENTITY_MODEL:
                    return E(0)?.Model ?? 0;
                case Hash.GET_ENTITY_COORDS:
                    return PositionOf(I(0));
                case Hash.SET_ENTITY_COORDS_NO_OFFSET:
                    if (E(0) != null)
                        E(0).Position = new Vector3(F(1), F(2), F(3));
                    return null;
                case Hash.GET_ENTITY_ROTATION:
                    return E(0)?.Rotation ?? new Vector3();
                case Hash.SET_ENTITY_ROTATION:
                    if (E(0) != null)
                        E(0).Rotation = new Vector3(Rotation(F(1)), Rotation(F(2)), Rotation(F(3)));
                    return null;
                case Hash.GET_ENTITY_HEADING:
                    return Heading(E(0)?.Rotation.Z ?? 0f);
                case Hash.SET_ENTITY_HEADING:
                    if (E(0) != null)
                        E(0).Rotation.Z = Rotation(F(1));
                    return null;
                case Hash.FREEZE_ENTITY_POSITION:
                    if (E(0) != null)
                        E(0).Frozen = B(1);
                    return null;
                case Hash.SET_ENTITY_VISIBLE:
                    if (E(0) != null)
                        E(0).Visible = B(1);
                    return null;
                case Hash.SET_ENTITY_INVINCIBLE:
                    if (E(0) != null)
                        E(0).Invincible = B(1);
                    return null;
                case Hash.SET_ENTITY_CAN_BE_DAMAGED:
                    if (E(0) != null)
                        E(0).CanBeDamaged = B(1);
                    return null;
                case Hash.SET_ENTITY_AS_MISSION_ENTITY:
                    if (E(0) != null)
                        E(0).MissionEntity = true;
                    return null;
                case Hash.IS_ENTITY_A_MISSION_ENTITY:
                    return E(0)?.MissionEntity ?? false;
                case Hash.NETWORK_HAS_ENTITY_BEEN_REGISTERED_WITH_THIS_THREAD:
                    return E(0)?.CreatedByScript ?? false;

                // Player
                case Hash.PLAYER_PED_ID:
                    return PlayerPed;
                case Hash.PLAYER_ID:
                    return 0;
                case Hash.SET_PLAYER_INVINCIBLE:
                    PlayerInvincible = B(1);
                    return null;
                case Hash.SET_PLAYER_WANTED_LEVEL:
                    PendingWantedLevel = I(1);
                    return null;
                case Hash.SET_PLAYER_WANTED_LEVEL_NOW:
                    WantedLevel = PendingWantedLevel;
                    return null;

                // Vehicles
                case Hash.SET_PED_INTO_VEHICLE:
                    if (E(0) != null && E(1)?.Type == EntityType.Vehicle)
                        E(0).Vehicle = I(1);
                    return null;
                case Hash.IS_PED_IN_ANY_VEHICLE:
                    return VehicleOf(I(0)) != 0;
                case Hash.GET_VEHICLE_PED_IS_IN:
                    return VehicleOf(I(0));
                case Hash.SET_VEHICLE_FIXED:
                    if (E(0) != null)
                        E(0).Damage = 0f;
                    return null;
                case Hash.SET_VEHICLE_DIRT_LEVEL:
                    if (E(0) != null)
                        E(0).Dirt = F(1);
                    return null;
                case Hash.SET_VEHICLE_CAN_BE_VISIBLY_DAMAGED:
                    if (E(0) != null)
                        E(0).VisiblyDamageable = B(1);
                    return null;
                case Hash.SET_VEHICLE_TYRES_CAN_BURST:
                    if (E(0) != null)
                        E(0).TyresCanBurst = B(1);
                    return null;
                case Hash.SET_VEHICLE_CAN_BREAK:
                    if (E(0) != null)
                        E(0).CanBreak = B(1);
                    return null;
                case Hash.SET_VEHICLE_ON_GROUND_PROPERLY:
                    if (E(0) == null)
                        return false;
                    // The ground here is a flat plane at GroundZ everywhere, so the vehicle's
                    // lowest point (Min.Z, minus its half height) is set on 29; for example, ADDER
                    // with half height 0.6 ends at Z 29.6. The game finds the real ground under
                    // the vehicle instead. Pitch and roll are cleared, and the heading is kept.
                    E(0).Position.Z = GroundZ - Models[E(0).Model].Min.Z;
                    E(0).Rotation = new Vector3(0f, 0f, E(0).Rotation.Z);
                    return true;
                case Hash.SET_HELI_BLADES_FULL_SPEED:
                    if (E(0) != null)
                        E(0).BladesFullSpeed = true;
                    return null;
                case Hash.GET_VEHICLE_NUMBER_PLATE_TEXT:
                    return E(0)?.Plate;
                case Hash.SET_VEHICLE_NUMBER_PLATE_TEXT:
                    if (E(0) != null)
                        E(0).Plate = (S(1).Length > 8 ? S(1).Substring(0, 8) : S(1)).PadRight(8);
                    return null;
                case Hash.GET_VEHICLE_WINDOW_TINT:
                    return E(0)?.WindowTint ?? -1;
                case Hash.SET_VEHICLE_WINDOW_TINT:
                    if (E(0) != null)
                        E(0).WindowTint = I(1);
                    return null;
                case Hash.SET_VEHICLE_MOD_KIT:
                    if (E(0) != null)
                        E(0).ModKit = I(1);
                    return null;
                case Hash.GET_NUM_VEHICLE_MODS:
                    // Mod options are offered only once a mod kit is set.
                    return E(0) == null || E(0).ModKit < 0 || I(1) < 0 || I(1) >= 25 ? 0 : Models[E(0).Model].ModCounts[I(1)];
                case Hash.GET_VEHICLE_MOD:
                    return E(0) != null && E(0).Mods.TryGetValue(I(1), out int mod) ? mod : -1;
                case Hash.SET_VEHICLE_MOD:
                    if (E(0) == null || E(0).ModKit < 0 || I(2) >= Models[E(0).Model].ModCounts[I(1)])
                        return null;
                    if (I(2) < 0)
                        E(0).Mods.Remove(I(1));
                    else
                        E(0).Mods[I(1)] = I(2);
                    return null;
                case Hash.GET_VEHICLE_WHEEL_TYPE:
                    return E(0)?.WheelType ?? 0;
                case Hash.SET_VEHICLE_WHEEL_TYPE:
                    if (E(0) != null)
                        E(0).WheelType = I(1);
                    return null;
                case Hash.IS_TOGGLE_MOD_ON:
                    return E(0)?.ToggleMods.Contains(I(1)) ?? false;
                case Hash.TOGGLE_VEHICLE_MOD:
                    if (E(0) != null && B(2))
                        E(0).ToggleMods.Add(I(1));
                    else
                        E(0)?.ToggleMods.Remove(I(1));
                    return null;

                // Peds and groups
                case Hash.CREATE_GROUP:
                    return nextGroup++;
                case Hash.SET_PED_AS_GROUP_LEADER:
                case Hash.SET_PED_AS_GROUP_MEMBER:
                    if (E(0) != null)
                        E(0).Group = I(1);
                    return null;
                case Hash.GET_PED_GROUP_INDEX:
                    return E(0)?.Group ?? -1;
                case Hash.SET_PED_NEVER_LEAVES_GROUP:
                    if (E(0) != null)
                        E(0).NeverLeavesGroup = B(1);
                    return null;
                case Hash.SET_PED_RELATIONSHIP_GROUP_HASH:
                    if (E(0) != null)
                        E(0).RelationshipGroup = I(1);
                    return null;
                case Hash.SET_BLOCKING_OF_NON_TEMPORARY_EVENTS:
                    if (E(0) != null)
                        E(0).BlockingEvents = B(1);
                    return null;
                case Hash.SET_PED_INFINITE_AMMO:
                    if (E(0) != null)
                        E(0).InfiniteAmmo = B(1);
                    return null;
                case Hash.GIVE_WEAPON_TO_PED:
                    if (E(0)?.Type == EntityType.Ped && !E(0).Weapons.Contains(I(1)))
                        E(0).Weapons.Add(I(1));
                    return null;

                // Camera and aim: the camera stands behind the player and looks along its heading.
                case Hash.GET_GAMEPLAY_CAM_COORD:
                    return CameraPosition();
                case Hash.GET_GAMEPLAY_CAM_ROT:
                    return new Vector3(0f, 0f, Get(PlayerPed).Rotation.Z);
                case Hash.IS_PLAYER_FREE_AIMING:
                    return Aiming;
                case Hash.IS_PLAYER_TARGETTING_ANYTHING:
                    return Aiming && Get(AimTarget) != null;
                case Hash.GET_ENTITY_PLAYER_IS_FREE_AIMING_AT:
                    if (!Aiming || Get(AimTarget) == null)
                        return false;
                    Write(a, 1, AimTarget);
                    return true;

                default:
                    return null;
            }
        }
    }
}
