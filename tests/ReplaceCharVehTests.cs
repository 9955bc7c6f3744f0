using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using Xunit;

// One class, so the tests that share the stand-in world run one after another
public class ReplaceCharVehTests
{
	// The mods in the order the saved line holds them, fields 7 to 25
	static readonly VehicleMod[] FileOrder =
	{
		VehicleMod.Armor, VehicleMod.BackWheels, VehicleMod.Brakes, VehicleMod.Engine, VehicleMod.Exhaust,
		VehicleMod.Fender, VehicleMod.Frame, VehicleMod.FrontBumper, VehicleMod.FrontWheels, VehicleMod.Grille,
		VehicleMod.Hood, VehicleMod.Horns, VehicleMod.RearBumper, VehicleMod.RightFender, VehicleMod.Roof,
		VehicleMod.SideSkirt, VehicleMod.Spoilers, VehicleMod.Suspension, VehicleMod.Transmission
	};
	readonly ReplaceCharVeh script;
	readonly Ped player;

	public ReplaceCharVehTests()
	{
		string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		// Making the new folder the current directory puts Franklin.veh and
		// ReplaceCharVehLogFile.log there, and the tests read both by bare name.
		Directory.SetCurrentDirectory(dir);
		World.Vehicles.Clear();
		// The model is Franklin's player model, which makes the script use Franklin.veh, and
		// assigning a new Ped replaces the previous test's player in the static Game.
		player = Game.Player.Character = new Ped { Model = new Model(unchecked((int)2602752943)), Position = new Vector3(1000, 1000, 0) };
		script = new ReplaceCharVeh();
	}

	// Franklin sits in a tuned car and presses NumPad0
	void SaveTunedCar()
	{
		Vehicle car = World.CreateVehicle(new Model(1234), player.Position, 0);
		car.PrimaryColor = VehicleColor.MetallicRed;
		car.SecondaryColor = VehicleColor.Blue;
		car.WheelType = VehicleWheelType.Tuner;
		for (int k = 0; k < FileOrder.Length; k++)
		{
			// Each mod gets a distinct index, k + 10, so the saved fields 7 to 25 read 10, 11, …
			// 28 and any swapped pair of fields would show.
			car.SetMod(FileOrder[k], k + 10, false);
		}
		car.NeonLightsColor = Color.Lime;
		car.SetNeonLightsOn(VehicleNeonLight.Front, true);
		car.SetNeonLightsOn(VehicleNeonLight.Left, true);
		player.CurrentVehicle = car;
		script.RaiseKeyDown(Keys.NumPad0);
		player.CurrentVehicle = null;
		// Removing the saved car leaves only standard vehicles and copies in World.Vehicles, which
		// the count and Last() checks depend on.
		car.Delete();
	}

	// Franklin's standard vehicle stands near the player for two ticks; returns the copy
	Vehicle ReplaceStandardVehicle(Vehicle standard)
	{
		// This puts the vehicle 100 units east of the player with heading 45, and the copy is
		// expected to take exactly this place and heading.
		standard.Position = new Vector3(1100, 1000, 0);
		standard.Heading = 45;
		int count = World.Vehicles.Count;
		script.RaiseTick();
		// After the first tick the standard vehicle sits at the origin and no vehicle has been
		// created yet, because the copy appears only on the second tick.
		Assert.Equal(new Vector3(0, 0, 0), standard.Position);
		Assert.Equal(count, World.Vehicles.Count);
		script.RaiseTick();
		// CreateVehicle appends to the list, so the newest vehicle, the copy, is last.
		return World.Vehicles.Last();
	}

	[Fact]
	public void NumPad0SavesTheVehicleOnlyWhenInOne()
	{
		script.RaiseKeyDown(Keys.NumPad0);
		Assert.False(File.Exists("Franklin.veh"));

		SaveTunedCar();
		// Worked line: model 1234, the two colour indices, Black and Blue as ARGB, two False
		// flags, the 19 mods 10 to 28 in FileOrder, the wheel type, the neon colour and four neon
		// flags, of which the first and third are on.
		Assert.Equal("1234," + (int)VehicleColor.MetallicRed + "," + (int)VehicleColor.Blue + "," + Color.Black.ToArgb() + ","
			+ Color.Blue.ToArgb() + ",False,False,10,11,12,13,14,15,16,17,18,19,20,21,22,23,24,25,26,27,28,"
			+ (int)VehicleWheelType.Tuner + "," + Color.Lime.ToArgb() + ",True,False,True,False", File.ReadAllText("Franklin.veh"));
	}

	[Fact]
	public void TickReplacesTheStandardVehicleWithTheSavedCopy()
	{
		// With nothing saved yet, the standard vehicle stays where it is
		Vehicle standard = World.CreateVehicle(new Model(736902334), new Vector3(1100, 1000, 0), 0);
		script.RaiseTick();
		script.RaiseTick();
		Assert.Equal(new Vector3(1100, 1000, 0), standard.Position);
		Assert.Single(World.Vehicles);

		SaveTunedCar();
		Vehicle copy = ReplaceStandardVehicle(standard);

		Assert.Equal(1234, copy.Model.Hash);
		Assert.Equal(new Vector3(1100, 1000, 0), copy.Position);
		Assert.Equal(45, copy.Heading);
		Assert.Equal(VehicleColor.MetallicRed, copy.PrimaryColor);
		Assert.Equal(VehicleColor.Blue, copy.SecondaryColor);
		Assert.Equal(VehicleWheelType.Tuner, copy.WheelType);
		Assert.Equal(Enumerable.Range(10, 19), FileOrder.Select(copy.GetMod));
		// The test compares ToArgb values because a named Color such as Lime does not equal an
		// unnamed Color with the same ARGB.
		Assert.Equal(Color.Lime.ToArgb(), copy.NeonLightsColor.ToArgb());
		Assert.True(copy.IsNeonLightsOn(VehicleNeonLight.Front) && copy.IsNeonLightsOn(VehicleNeonLight.Left));
		Assert.False(copy.IsNeonLightsOn(VehicleNeonLight.Back) || copy.IsNeonLightsOn(VehicleNeonLight.Right));
		Assert.True(copy.HasBlip);
		Assert.Contains("Setting mods", File.ReadAllText("ReplaceCharVehLogFile.log"));

		// A second replacement deletes the first copy
		Vehicle second = ReplaceStandardVehicle(standard);
		// The first copy is gone and the standard vehicle remains, moved to the origin again by
		// this run's first tick.
		Assert.Equal(new[] { standard, second }, World.Vehicles);
	}

	[Fact]
	public void TickInAStandardVehicleMovesNothingAndPutsThePlayerAtIt()
	{
		Vehicle trevors = World.CreateVehicle(new Model(-1435919434), new Vector3(1050, 1000, 0), 0);
		Vehicle franklins = World.CreateVehicle(new Model(736902334), new Vector3(1010, 1000, 0), 0);
		// The player sits in Trevor's standard vehicle while Franklin's stands 10 units away, and
		// with no saved line the ticks must add or move no vehicle and leave the player at the
		// occupied vehicle's position.
		player.CurrentVehicle = trevors;
		script.RaiseTick();
		script.RaiseTick();

		Assert.Equal(new Vector3(1050, 1000, 0), trevors.Position);
		Assert.Equal(new Vector3(1010, 1000, 0), franklins.Position);
		Assert.Equal(trevors.Position, player.Position);
		Assert.Equal(2, World.Vehicles.Count);
	}

	[Fact]
	public void ALineWithoutNeonStillLoads()
	{
		SaveTunedCar();
		// Keeping the first 27 fields keeps the model through the wheel type and drops the neon
		// colour and the four neon flags.
		File.WriteAllText("Franklin.veh", string.Join(",", File.ReadAllText("Franklin.veh").Split(',').Take(27)));
		Vehicle copy = ReplaceStandardVehicle(World.CreateVehicle(new Model(736902334), new Vector3(), 0));

		Assert.Equal(VehicleWheelType.Tuner, copy.WheelType);
		// Transmission is last in FileOrder, at index 18, so a value of 28 shows that the last mod
		// field was still read.
		Assert.Equal(28, copy.GetMod(VehicleMod.Transmission));
		// With no neon colour field, the copy keeps the default Color, whose ARGB is 0.
		Assert.Equal(0, copy.NeonLightsColor.ToArgb());
		Assert.False(copy.IsNeonLightsOn(VehicleNeonLight.Front));
	}
}
