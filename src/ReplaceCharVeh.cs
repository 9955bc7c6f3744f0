/*
 * Replaces certain nearby vehicles with a copy of a vehicle the player saved earlier, with one
 * slot per character name. Pressing NumPad0 while in a vehicle writes that vehicle's model,
 * colours, mods, wheel type and neon settings as one comma-separated line to a file named after
 * the character. Every 250 ms the tick handler looks for nearby vehicles of three fixed models.
 * When that model's file exists, it remembers where the vehicle stood and moves it to the origin.
 * On a later tick LoadVehicle builds the saved vehicle at that spot. The per-character fields
 * carry this state between ticks, and each new copy deletes the previous one for that name.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;

public class ReplaceCharVeh : Script
{		
	// Declare class variables
	/// <summary>
	/// Last position and heading of each character's standard vehicle, kept until its copy is
	/// spawned.
	/// </summary>
	Vector3 mVehiclePos;
	Vector3 fVehiclePos;
	Vector3 tVehiclePos;
	float mVehicleHead;
	float fVehicleHead;
	float tVehicleHead;

	/// <summary>
	/// Most recent copy spawned for each name. LoadVehicle deletes the stored one before keeping
	/// the new one, so only the newest copy is tracked.
	/// </summary>
	Vehicle currentVehM = null;
	Vehicle currentVehF = null;
	Vehicle currentVehT = null;
	/// <summary>
	/// Set to true but never read.
	/// </summary>
	bool needToEnter = false; 
	/// <summary>
	/// Set when a matching vehicle is moved away and cleared once LoadVehicle has run, which
	/// carries a pending spawn over to a later tick.
	/// </summary>
	bool needToSpawnM = false; 
	bool needToSpawnF = false;        
	bool needToSpawnT = false;        
	
	// Constructor
	public ReplaceCharVeh()
	{
		// Declare event handlers
		Tick+=ReplaceCharVeh_Tick;
		// Tick runs every 250 ms, so moving a vehicle away and spawning its copy happen at least
		// one interval apart.
		Interval=250;
		KeyDown+=ReplaceCharVeh_KeyDown;
	}
	
	// Key down event handler
	void ReplaceCharVeh_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		// On NumPad0 press
		if (e.KeyCode == Keys.NumPad0)
		{
			// If player is in a vehicle
			if (Game.Player.Character.IsInVehicle())
			{	
				// Find current player
				string currentPlayer = "Unknown";
				// The cast to uint lets the case labels be written as unsigned values. A model not
				// listed keeps the name Unknown, and the tick handler never reads an Unknown.veh
				// file.
				switch((uint)Game.Player.Character.Model.Hash)
				{
				  	case 225514697: currentPlayer  = "Micheal"; break;
				  	case 2602752943: currentPlayer = "Franklin"; break;
				  	case 2608926626: currentPlayer = "Trevor"; break;
				}
				
				// Get current vehicle
				Vehicle veh = Game.Player.Character.CurrentVehicle;
				Model model = veh.Model;
				
				// Declare variables
				VehicleColor pColor = VehicleColor.BrushedBlackSteel;
				VehicleColor sColor = VehicleColor.Blue;
				Color pcColor = Color.Black;
				Color scColor = Color.Blue;	
				bool isPCustom = veh.IsPrimaryColorCustom;
				bool isSCustom = veh.IsSecondaryColorCustom;
				
				// If vehicle primary colours are custom set to brushed black steel
				if (!veh.IsPrimaryColorCustom) 
				{
					pColor = veh.PrimaryColor;
				}
				
				// If vehicle secondary colours are custom set to blue
				if (!veh.IsSecondaryColorCustom) 
				{
					sColor = veh.SecondaryColor;
				}
				
				// Store vehicle mods
				int armor = veh.GetMod(VehicleMod.Armor); 
				int backWheels = veh.GetMod(VehicleMod.BackWheels);
				int brakes = veh.GetMod(VehicleMod.Brakes); 
				int engine = veh.GetMod(VehicleMod.Engine); 
				int exhaust = veh.GetMod(VehicleMod.Exhaust); 
				int fender = veh.GetMod(VehicleMod.Fender);
				int frame = veh.GetMod(VehicleMod.Frame);
				int frontBumper = veh.GetMod(VehicleMod.FrontBumper); 
				int wheels = veh.GetMod(VehicleMod.FrontWheels);
				int grille = veh.GetMod(VehicleMod.Grille); 
				int hood = veh.GetMod(VehicleMod.Hood); 
				int horns = veh.GetMod(VehicleMod.Horns); 
				int rearBumper = veh.GetMod(VehicleMod.RearBumper);  
				int rFender = veh.GetMod(VehicleMod.RightFender);
				int roof = veh.GetMod(VehicleMod.Roof);
				int sideSkirt = veh.GetMod(VehicleMod.SideSkirt);
				int spoilers = veh.GetMod(VehicleMod.Spoilers); 
				int suspension = veh.GetMod(VehicleMod.Suspension); 
				int transmission = veh.GetMod(VehicleMod.Transmission); 
				int wheelType = (int)veh.WheelType;

				// Store vehicle neon light colour
				Color neon = veh.NeonLightsColor;
				// The save below overwrites the character's file with 32 comma-separated fields,
				// indices 0 to 31, in the order marked. The neon flags are written as True or
				// False, which bool.Parse reads back. The path is relative, so the file lands in
				// the current working directory.
				bool front = veh.IsNeonLightsOn(VehicleNeonLight.Front);
				bool back = veh.IsNeonLightsOn(VehicleNeonLight.Back);
				bool left = veh.IsNeonLightsOn(VehicleNeonLight.Left);
				bool right = veh.IsNeonLightsOn(VehicleNeonLight.Right);

				// Save vehicle
				File.WriteAllText(currentPlayer + ".veh",
					model.Hash + "," +						//i = 0
					(int)pColor + "," +						//i = 1
					(int)sColor + "," +						//i = 2
					pcColor.ToArgb() + "," +				//i = 3
					scColor.ToArgb() + "," +				//i = 4
					isPCustom + "," +						//i = 5
					isSCustom + "," +						//i = 6
					armor + "," +							//i = 7
					backWheels + "," +						//i = 8
					brakes + "," +							//i = 9
					engine + "," +							//i = 10
					exhaust + "," +							//i = 11
					fender + "," +							//i = 12
					frame + "," +							//i = 13
					frontBumper + "," +						//i = 14
					wheels + "," +							//i = 15
					grille + "," +							//i = 16
					hood + "," +							//i = 17
					horns + "," +							//i = 18
					rearBumper + "," +						//i = 19
					rFender + "," +							//i = 20
					roof + "," +							//i = 21
					sideSkirt + "," +						//i = 22
					spoilers + "," +						//i = 23
					suspension + "," +						//i = 24
					transmission + "," +					//i = 25
					wheelType + "," +						//i = 26
					neon.ToArgb() + "," +					//i = 27
					front + "," +							//i = 28
					back + "," +							//i = 29
					left + "," +							//i = 30
					right									//i = 31
					);
			}
		}
	}
	
	// Tick event handler
	void ReplaceCharVeh_Tick(object sender, System.EventArgs e) 
	{
		// Declare variables
		bool inBuggedVeh = false;
		// Each flag records whether this tick moved a vehicle for that name. A pending spawn waits
		// until a tick finds no such vehicle left in range.
		bool spawnedM = false;
		bool spawnedF = false;
		bool spawnedT = false;
		
		// If player is in a bugged vehicle
		if (Game.Player.Character.IsInVehicle())
		{
			// Get current vehicle
			Vehicle oldVeh = Game.Player.Character.CurrentVehicle;
			// While the player sits in one of the three listed models, the whole scan below is
			// skipped, so pending spawns also wait until the player is out of it.
			if (oldVeh.Model == -1008861746 || oldVeh.Model == 736902334 || oldVeh.Model == -1435919434)
			{
				needToEnter = true; 
				inBuggedVeh = true;
				Game.Player.Character.Position = oldVeh.Position;
			}
		}
		if (!inBuggedVeh)
		{
			// Get all nearby vehicles
			Vehicle[] nearbyVeh = World.GetNearbyVehicles(Game.Player.Character, 250.0f);
			foreach (Vehicle veh in nearbyVeh)
			{
				// Move any nearby bugged vehicles away once their character's copy is saved
				if (veh.Model == -1008861746 && File.Exists("Micheal.veh"))
				{
					needToSpawnM = true;
					// If several such vehicles are in range, the last one in the array decides the
					// stored position and heading.
					mVehiclePos = veh.Position;
					mVehicleHead = veh.Heading;
					// Moving the vehicle to the origin takes it out of the 250 radius, so later
					// ticks stop finding it and the spawn can go ahead.
					veh.Position = new Vector3(0, 0, 0);
					spawnedM = true;
				}
				
				if(veh.Model == 736902334 && File.Exists("Franklin.veh"))
				{
					needToSpawnF = true;
					fVehiclePos = veh.Position;
					fVehicleHead = veh.Heading;
					veh.Position = new Vector3(0, 0, 0);
					spawnedF = true;
				}
				
				if (veh.Model == -1435919434 && File.Exists("Trevor.veh"))
				{
					needToSpawnT = true;
					tVehiclePos = veh.Position;
					tVehicleHead = veh.Heading;
					veh.Position = new Vector3(0, 0, 0);
					spawnedT = true;
				}
			}
			
			// If a vehicle should be spawned
			if (!spawnedM && needToSpawnM)
			{
				// Example: tick 1 finds the vehicle, stores its spot and moves it away. Tick 2,
				// 250 ms later, finds none, so the copy is built at the stored spot and the flag
				// is cleared.
				LoadVehicle("Micheal", mVehiclePos, mVehicleHead);
                needToSpawnM = false;
			}
			
			if (!spawnedF && needToSpawnF)
			{
				LoadVehicle("Franklin", fVehiclePos, fVehicleHead);
                needToSpawnF = false;
			}
			
			if (!spawnedT && needToSpawnT)
			{
				LoadVehicle("Trevor", tVehiclePos, tVehicleHead);
                needToSpawnT = false;
			}
		}
	}
	
	public static void Log(object message)
    {
        // Appends one timestamped line per call. LoadVehicle uses it to mark its steps while
        // building a vehicle.
        File.AppendAllText("ReplaceCharVehLogFile.log", DateTime.Now + " : " + message + System.Environment.NewLine);
    }
	
	// Load vehicle functions
	public void LoadVehicle(string playerName, Vector3 position, float heading)
	{
		// The file existed when the spawn flag was set, but ReadAllText throws if it has been
		// removed since.
		string data = File.ReadAllText(playerName + ".veh");
		string[] values = data.Split(',');
		int n = values.Length;

		int i = 0;

		// Field 0 is the model hash. The vehicle appears at the position and heading stored from
		// the vehicle that was moved away.
		Vehicle veh = World.CreateVehicle(new Model(int.Parse(values[i + 0])), position, heading);
		Log("Created vehicle");
		veh.AddBlip();
		Log("Blipped");
		veh.PlaceOnGround();
		Log("Placed");
		Function.Call((Hash)0x1F2AA07F00B3217A, veh.Handle, 0);
		veh.PrimaryColor =(VehicleColor) int.Parse(values[i + 1]);
		veh.SecondaryColor = (VehicleColor)int.Parse(values[i + 2]);
		// From here the index is offset by 4, so values[i + k] reads field k + 4. For example,
		// armor at i + 3 is field 7 and wheel type at i + 22 is field 26, matching the save order.
		i = 4;
		Log("Setting mods");
		veh.WheelType =(VehicleWheelType) int.Parse(values[i + 22]);
		veh.SetMod(VehicleMod.Armor, int.Parse(values[i + 3]),  true); 
		veh.SetMod(VehicleMod.BackWheels, int.Parse(values[i + 4]),  true);
		veh.SetMod(VehicleMod.Brakes, int.Parse(values[i + 5]),  true); 
		veh.SetMod(VehicleMod.Engine, int.Parse(values[i + 6]),  true); 
		veh.SetMod(VehicleMod.Exhaust, int.Parse(values[i + 7]),  true); 
		veh.SetMod(VehicleMod.Fender, int.Parse(values[i + 8]),  true);
		veh.SetMod(VehicleMod.Frame, int.Parse(values[i + 9]),  true);
		veh.SetMod(VehicleMod.FrontBumper, int.Parse(values[i + 10]),  true); 
		veh.SetMod(VehicleMod.FrontWheels, int.Parse(values[i + 11]),  true);
		veh.SetMod(VehicleMod.Grille, int.Parse(values[i + 12]),  true); 
		veh.SetMod(VehicleMod.Hood, int.Parse(values[i + 13]),  true); 
		veh.SetMod(VehicleMod.Horns, int.Parse(values[i + 14]),  true); 
		veh.SetMod(VehicleMod.RearBumper, int.Parse(values[i + 15]),  true);  
		veh.SetMod(VehicleMod.RightFender, int.Parse(values[i + 16]),  true);
		veh.SetMod(VehicleMod.Roof, int.Parse(values[i + 17]),  true);
		veh.SetMod(VehicleMod.SideSkirt, int.Parse(values[i + 18]),  true);
		veh.SetMod(VehicleMod.Spoilers, int.Parse(values[i + 19]),  true);    
		veh.SetMod(VehicleMod.Suspension, int.Parse(values[i + 20]),  true); 
		veh.SetMod(VehicleMod.Transmission, int.Parse(values[i + 21]),  true); 
		// Neon fields 27 to 31 are read only when the line has more than 27 fields, so a line
		// holding just fields 0 to 26 still loads, without neon.
		if(n > 27)
		{
			veh.NeonLightsColor = Color.FromArgb(int.Parse(values[i + 23]));
			veh.SetNeonLightsOn(VehicleNeonLight.Front, bool.Parse(values[i + 24]));
			veh.SetNeonLightsOn(VehicleNeonLight.Back, bool.Parse(values[i + 25]));
			veh.SetNeonLightsOn(VehicleNeonLight.Left, bool.Parse(values[i + 26]));
			veh.SetNeonLightsOn(VehicleNeonLight.Right, bool.Parse(values[i + 27]));
		}
		
		veh.PreviouslyOwnedByPlayer = false;
	
		// A name outside these three cases leaves the new vehicle untracked, so no later call
		// deletes it.
		switch(playerName)
		{
			case "Micheal":
				if(currentVehM != null)
				{
					currentVehM.Delete();
				}
				currentVehM = veh;
				break;
			case "Franklin":
				if(currentVehF != null)
				{
					currentVehF.Delete();
				}
				currentVehF = veh;
				break;
			case "Trevor":
				if(currentVehT != null)
				{
					currentVehT.Delete();
				}
				currentVehT = veh;
				break;
		}
	}
}
