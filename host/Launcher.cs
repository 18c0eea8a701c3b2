/*
 * Runs the game in a console. It applies any --seed and --quality pairs, loads the maze scene and
 * runs one frame. It then turns each typed line into held input through Execute and prints the
 * state with Report, until input ends or the game asks to quit.
 */
using System;
using UnityEngine;

/// The start: does what the engine does when a player launches the game (load the scene, run frames),
/// and turns typed commands into the player's input.
public static class Launcher
{
	const string Help = "commands: w|s|a|d [N] · turn DX [N] · look DY [N] · jump · esc · key · wait [N]";

	public static void Main(string[] args)
	{
		// Arguments are read in pairs, so a flag with nothing after it is ignored; a value that is
		// not an integer makes int.Parse throw.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--seed")
				UnityEngine.Random.seed = int.Parse(args[i + 1]);
			else if (args[i] == "--quality")
				QualitySettings.SetQualityLevel(int.Parse(args[i + 1]), false);
		}
		Engine.Load(MazeScene.Build);
		// One frame runs before the first report, so Start has been sent and the HUD has drawn
		// once.
		Engine.Frame();
		Report();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!Execute(line))
				Console.WriteLine(Help);
			else if (!Engine.QuitRequested)
				Report();
		}
	}

	/// Holds the input a command stands for during its frames (keys and buttons are down on the first).
	public static bool Execute(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string axis = null;
		float value = 0;
		int count = 1;
		bool key = true;
		switch (words.Length > 0 ? words[0] : "")
		{
			case "w": axis = "Vertical"; value = 1; break;
			case "s": axis = "Vertical"; value = -1; break;
			case "d": axis = "Horizontal"; value = 1; break;
			case "a": axis = "Horizontal"; value = -1; break;
			case "turn": axis = "Mouse X"; key = false; break;
			case "look": axis = "Mouse Y"; key = false; break;
			case "jump": Input.buttonsDown.Add("Jump"); break;
			case "esc": Input.keysDown.Add(KeyCode.Escape); break;
			case "key": break;
			case "wait": key = false; break;
			default: return false;
		}
		int at = 1;
		// Only turn and look take an amount before the count: "turn 30 4" holds Mouse X at 30 for
		// four frames, while "w 3" holds Vertical at 1 for three.
		if (!key && axis != null)
		{
			if (words.Length < 2 || !float.TryParse(words[1], out value))
				return false;
			at = 2;
		}
		if (words.Length > at && !int.TryParse(words[at], out count))
			return false;
		Input.anyKeyDown = key;
		for (int i = 0; i < count && !Engine.QuitRequested; i++)
		{
			if (axis != null)
				Input.axes[axis] = value;
			Engine.Frame();
		}
		// Clearing the axes keeps a held value from carrying into the next command.
		Input.axes.Clear();
		return true;
	}

	static void Report()
	{
		Console.WriteLine("hud: " + string.Join(" | ", Engine.Drawn));
		Character character = World.Instance.character;
		float pitch = character._camera.transform.localEulerAngles.x;
		Console.WriteLine(string.Format("player: at {0} facing {1:F0} pitch {2:F0} zone {3} depth {4} room {5}",
			character.Position, character.transform.eulerAngles.y, pitch > 180 ? pitch - 360 : pitch,
			character.mazeInfos.zoneIdx, character.mazeInfos.deepnessIdx, character.currentRoom ? character.currentRoom.name : "start"));
	}
}
