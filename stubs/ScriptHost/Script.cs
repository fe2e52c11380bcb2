// Stand-in for the game's .NET script host API (namespaces GTA, GTA.Math): only the members the mod
// calls. The game itself is not here; these act on the small world of World.cs.
using System;
using GTA.Math;
using ScriptHost;

namespace GTA
{
    /// <summary>
    /// A mod's script. The host creates every subclass it finds in scripts/*.dll and raises Tick
    /// once per frame.
    /// </summary>
    public class Script
    {
        public event EventHandler Tick;

        internal void RaiseTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Ends the calling script's share of this frame; it goes on in the next frame.
        /// </summary>
        public static void Wait(int ms)
        {
            ScriptThread.Yield();
        }
    }

    public static class UI
    {
        public static void Notify(string message)
        {
            Host.Current.Notify(message);
        }
    }

    public enum Control
    {
        FrontendDown, FrontendUp, FrontendLeft, FrontendRight, FrontendAccept, FrontendCancel, FrontendX, FrontendRb
    }

    public class Entity
    {
        public Entity(int handle)
        {
            ID = handle;
        }

        public int ID { get; }

        internal WorldEntity Self => Host.Current.World.Get(ID);

        public Vector3 Position => Host.Current.World.PositionOf(ID);

        public float Heading => World.Heading(Self?.Rotation.Z ?? 0f);
    }

    public class Ped : Entity
    {
        public Ped(int handle) : base(handle)
        {
        }

        public bool IsInVehicle()
        {
            return CurrentVehicle != null;
        }

        public Vehicle CurrentVehicle
        {
            get
            {
                int vehicle = Host.Current.World.VehicleOf(ID);
                return vehicle == 0 ? null : new Vehicle(vehicle);
            }
        }
    }

    public class Vehicle : Entity
    {
        public Vehicle(int handle) : base(handle)
        {
        }

        public float Speed
        {
            get { return Self?.Speed ?? 0f; }
            set { if (Self != null) Self.Speed = value; }
        }

        public bool EngineRunning
        {
            get { return Self?.EngineRunning ?? false; }
            set { if (Self != null) Self.EngineRunning = value; }
        }
    }
}

namespace GTA.Math
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public override string ToString()
        {
            return $"({X:0.00}, {Y:0.00}, {Z:0.00})";
        }
    }
}
