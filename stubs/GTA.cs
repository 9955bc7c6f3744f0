// Stand-in for the script hook's API (GTA, GTA.Math, GTA.Native), not the real one: a plain
// in-memory world with the members ReplaceCharVeh calls, plus what the host's part needs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GTA.Math;

namespace GTA
{
	public class Script
	{
		public event EventHandler Tick;
		public event KeyEventHandler KeyDown;
		public int Interval { get; set; }

		// The host's part: the hook raises these on every script it runs
		public void RaiseTick()
		{
			if (Tick != null) Tick(this, EventArgs.Empty);
		}

		public void RaiseKeyDown(Keys key)
		{
			if (KeyDown != null) KeyDown(this, new KeyEventArgs(key));
		}
	}

	public struct Model
	{
		public Model(int hash) : this()
		{
			Hash = hash;
		}

		public int Hash { get; private set; }

		public static implicit operator int(Model model)
		{
			return model.Hash;
		}
	}

	public class Entity
	{
		public Model Model { get; set; }
		public Vector3 Position { get; set; }
		public float Heading { get; set; }
	}

	public class Ped : Entity
	{
		public Vehicle CurrentVehicle { get; set; }

		public bool IsInVehicle()
		{
			return CurrentVehicle != null;
		}
	}

	public class Player
	{
		public Ped Character = new Ped();
	}

	public static class Game
	{
		public static readonly Player Player = new Player();
	}

	public enum VehicleColor { MetallicBlack, MetallicRed, Blue, BrushedBlackSteel }
	public enum VehicleWheelType { Sport, Tuner }
	public enum VehicleNeonLight { Left, Right, Front, Back }
	public enum VehicleMod
	{
		Spoilers, FrontBumper, RearBumper, SideSkirt, Exhaust, Frame, Grille, Hood, Fender, RightFender,
		Roof, Engine, Brakes, Transmission, Horns, Suspension, Armor, FrontWheels, BackWheels
	}

	public class Vehicle : Entity
	{
		readonly Dictionary<VehicleMod, int> mods = new Dictionary<VehicleMod, int>();
		readonly HashSet<VehicleNeonLight> neonsOn = new HashSet<VehicleNeonLight>();

		public int Handle { get; set; }
		public bool IsPrimaryColorCustom { get; set; }
		public bool IsSecondaryColorCustom { get; set; }
		public VehicleColor PrimaryColor { get; set; }
		public VehicleColor SecondaryColor { get; set; }
		public VehicleWheelType WheelType { get; set; }
		public Color NeonLightsColor { get; set; }
		public bool PreviouslyOwnedByPlayer { get; set; }
		public bool HasBlip { get; private set; }

		// -1 is the stock part
		public int GetMod(VehicleMod mod)
		{
			int index;
			return mods.TryGetValue(mod, out index) ? index : -1;
		}

		/// <summary>
		/// This stub ignores the variations argument, whereas in the script hook it selects the
		/// custom tyre variant for wheel mods.
		/// </summary>
		public void SetMod(VehicleMod mod, int index, bool variations)
		{
			mods[mod] = index;
		}

		public bool IsNeonLightsOn(VehicleNeonLight light)
		{
			return neonsOn.Contains(light);
		}

		public void SetNeonLightsOn(VehicleNeonLight light, bool on)
		{
			if (on) neonsOn.Add(light); else neonsOn.Remove(light);
		}

		/// <summary>
		/// Here AddBlip only sets a flag and returns nothing, whereas in the script hook it creates
		/// a map blip for the entity and returns it.
		/// </summary>
		public void AddBlip()
		{
			HasBlip = true;
		}

		// The stand-in world is flat, so the vehicle already stands on the ground
		public void PlaceOnGround()
		{
		}

		public void Delete()
		{
			World.Vehicles.Remove(this);
		}
	}

	public static class World
	{
		public static readonly List<Vehicle> Vehicles = new List<Vehicle>();
		static int lastHandle;

		public static Vehicle CreateVehicle(Model model, Vector3 position, float heading)
		{
			Vehicle veh = new Vehicle { Model = model, Position = position, Heading = heading, Handle = ++lastHandle };
			Vehicles.Add(veh);
			return veh;
		}

		public static Vehicle[] GetNearbyVehicles(Ped ped, float radius)
		{
			return Vehicles.FindAll(v => v.Position.DistanceTo(ped.Position) <= radius).ToArray();
		}
	}
}

namespace GTA.Math
{
	public struct Vector3
	{
		public float X, Y, Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public float DistanceTo(Vector3 other)
		{
			float dx = X - other.X, dy = Y - other.Y, dz = Z - other.Z;
			return (float)System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}

		public override string ToString()
		{
			return "(" + X + ", " + Y + ", " + Z + ")";
		}
	}
}

namespace GTA.Native
{
	public enum Hash : ulong
	{
	}

	public static class Function
	{
		// Natives act on the game's memory; the stand-in has none, so a call changes nothing
		public static void Call(Hash hash, params object[] arguments)
		{
		}
	}
}
