// Example host: does the script hook's part for ReplaceCharVeh in the stand-in world of stubs/.
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using GTA;
using GTA.Math;

static class Program
{
	static void Main(string[] args)
	{
		string name = args.Length > 0 && (args[0] == "Micheal" || args[0] == "Trevor") ? args[0] : "Franklin";
		// Player model and standard vehicle of each character, as the script names them
		int[] hashes = name == "Micheal" ? new[] { 225514697, -1008861746 }
			: name == "Trevor" ? new[] { unchecked((int)2608926626), -1435919434 }
			: new[] { unchecked((int)2602752943), 736902334 };

		// The player sits in a tuned car
		Ped player = Game.Player.Character;
		player.Model = new Model(hashes[0]);
		player.Position = new Vector3(500, 500, 20);
		Vehicle car = World.CreateVehicle(new Model(1234), player.Position, 90);
		car.PrimaryColor = VehicleColor.MetallicRed;
		car.SecondaryColor = VehicleColor.MetallicBlack;
		car.WheelType = VehicleWheelType.Tuner;
		car.SetMod(VehicleMod.Engine, 3, false);
		car.SetMod(VehicleMod.Spoilers, 1, false);
		car.SetMod(VehicleMod.FrontWheels, 12, false);
		car.NeonLightsColor = Color.Lime;
		car.SetNeonLightsOn(VehicleNeonLight.Left, true);
		car.SetNeonLightsOn(VehicleNeonLight.Right, true);
		player.CurrentVehicle = car;

		// Start the script as the hook would and press NumPad0
		ReplaceCharVeh script = new ReplaceCharVeh();
		script.RaiseKeyDown(Keys.NumPad0);
		Console.WriteLine(name + ".veh: " + File.ReadAllText(name + ".veh"));

		// The player gets out; the character's standard vehicle stands nearby
		player.CurrentVehicle = null;
		Vector3 spot = new Vector3(520, 540, 20);
		Vehicle standard = World.CreateVehicle(new Model(hashes[1]), spot, 45);
		Vehicle copy = null;
		while (copy == null)
		{
			Thread.Sleep(script.Interval);
			script.RaiseTick();
			copy = World.Vehicles.Find(v => v != car && v != standard);
		}
		Console.WriteLine("Standard vehicle moved from " + spot + " to " + standard.Position);
		Console.WriteLine("Copy: model " + copy.Model.Hash + " at " + copy.Position + " heading " + copy.Heading
			+ ", colours " + copy.PrimaryColor + "/" + copy.SecondaryColor + ", wheel type " + copy.WheelType + ", blip " + copy.HasBlip);
		foreach (VehicleMod mod in Enum.GetValues(typeof(VehicleMod)))
		{
			Console.Write(mod + " " + copy.GetMod(mod) + "  ");
		}
		Console.WriteLine();
		Console.Write("Neon " + copy.NeonLightsColor.Name + ":");
		foreach (VehicleNeonLight light in Enum.GetValues(typeof(VehicleNeonLight)))
		{
			Console.Write(" " + light + " " + (copy.IsNeonLightsOn(light) ? "on" : "off"));
		}
		Console.WriteLine();
	}
}
