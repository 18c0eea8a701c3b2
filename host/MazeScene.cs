/*
 * Builds the whole scene in code when Engine.Load calls Build. It sets up a World with per-zone
 * art and the room, portal and bridge prefabs, a player with controller, trigger, camera, effects
 * and sounds, one light, and a HUD whose indicators all point at the same character. Prefab roots
 * go through Engine.MakePrefab, so they and their children stay out of the live scene and get no
 * messages until copied. Every asset is an empty object that carries only its name, and every
 * per-zone array is filled in the order of the zone names.
 */
using System.Collections.Generic;
using UnityEngine;

/// The game's scene as the editor would hold it: the World with its prefabs, the player, the lights
/// and the HUD, with every serialized field the scripts read. Art is blank, named placeholders.
public static class MazeScene
{
	/// <summary>
	/// Five names, so each PerZone array has five entries, from index 0 white to 4 yellow;
	/// nbRoomsPerZone, maxAnglePerZone and allColorsPerZone are written out by hand in the same
	/// order and length.
	/// </summary>
	static readonly string[] zones = { "white", "blue", "green", "violet", "yellow" };

	public static void Build()
	{
		World world = new GameObject("World").AddComponent<World>();
		world.rootAllRooms = new GameObject("Rooms").transform;
		world.rootAllBridges = new GameObject("Bridges").transform;
		world.nbRoomsDeep = 10;
		world.nbRoomsPerZone = new[] { 2, 4, 7, 10, 14 };
		world.maxAnglePerZone = new[] { 0, 4, 8, 12, 12 };
		world.allMatPortalPerZone = PerZone(z => Asset<Material>("portal-" + z));
		world.allMatBridgePerZone = PerZone(z => Asset<Material>("bridge-" + z));
		world.allMatRoomPerZone = PerZone(z => Asset<Material>("room-" + z));
		world.allParticlePortals = PerZone(z => Prefab("particles-portal-" + z));
		world.partObjective = PerZone(z => Prefab("particles-objective-" + z));
		world.allColorsPerZone = new[] { new Color(1, 1, 1), new Color(0, 0, 1), new Color(0, 1, 0), new Color(0.5f, 0, 1), new Color(1, 1, 0) };
		world.matObjective = Asset<Material>("objective");
		world.matBonusSpeed = Asset<Material>("bonus-speed");
		world.matBonusJump = Asset<Material>("bonus-jump");
		world.prefabAmbiance = Prefab("ambiance");
		// The components go on the prefab itself, so every copy made from it carries an
		// AudioSource and an SFX.
		world.prefabAmbiance.AddComponent<AudioSource>();
		world.prefabAmbiance.AddComponent<SFX>();
		world.allClipsAmbiance = new[] { Asset<AudioClip>("ambiance-1"), Asset<AudioClip>("ambiance-2") };
		world.allPrefabPortals = new[] { PortalPrefab() };
		// The two bridges differ only in the pitch about x given to posOut: 0 and 12 degrees.
		world.allPrefabBridges = new[] { BridgePrefab("bridge", 0), BridgePrefab("bridge-down", 12) };
		world.allPrefabRooms = new[] {
			RoomPrefab("room-easy", Room.DifficultyStyle.Easy, 0, 90),
			RoomPrefab("room-medium", Room.DifficultyStyle.Medium, -90, 0),
			RoomPrefab("room-hard", Room.DifficultyStyle.Hard, 0, 90, -90),
		};
		// TryLink is called directly on the prefab components, because prefab objects are not live
		// and the engine sends them no messages of its own.
		foreach (GameObject room in world.allPrefabRooms)
			room.GetComponent<Room>().TryLink();

		GameObject player = new GameObject("Player");
		// The light below is placed at the same x and z, five units higher.
		player.transform.position = new Vector3(0, 1, -65);
		Character character = player.AddComponent<Character>();
		world.character = character;
		character.controller = player.AddComponent<CharacterController>();
		character.mazeInfos = new MazeDescriptor();
		character.accHorizontal = 20;
		character.zigZagFactor = 10;
		character.frictionAir = 4;
		character.jumpFactor = 10;
		character.jumpAccDamper = 10;
		character.jumpSpeedDamper = 5;
		character.camHorizontalSpeed = 60;
		character.camVerticalSpeed = 60;
		// Field of view is 60 at both ends and 100 halfway; the stub curve is linear, so a time of
		// 0.25 gives 80.
		character.curveCameraFovWarp = new AnimationCurve(new Keyframe(0, 60), new Keyframe(0.5f, 100), new Keyframe(1, 60));
		// A 1 x 2 x 1 trigger box sits on a child at the player's origin, and TriggerHandler's
		// source points back at the player object.
		GameObject trigger = Child(player, "trigger", Vector3.zero, 0);
		BoxCollider triggerBox = trigger.AddComponent<BoxCollider>();
		triggerBox.isTrigger = true;
		triggerBox.size = new Vector3(1, 2, 1);
		trigger.AddComponent<TriggerHandler>().source = player;
		// The camera sits 0.8 above the player's origin and carries both image effects.
		GameObject eye = Child(player, "camera", new Vector3(0, 0.8f, 0), 0);
		character._camera = eye.AddComponent<Camera>();
		character.effectSunShaft = eye.AddComponent<SunShafts>();
		character.effectVortex = eye.AddComponent<VortexEffect>();
		character.tsfSun = new GameObject("Sun").transform;
		character.allSFXWalk = new[] { Sound(player, "walk-1"), Sound(player, "walk-2") };
		character.allSFXJump = new[] { Sound(player, "jump") };
		character.allSFXLanded = new[] { Sound(player, "landed") };
		character.sfxUsePortal = Sound(player, "portal");
		character.sfxNoExit = Sound(player, "no-exit");
		character.allSFXWinObjective = PerZone(z => Sound(player, "win-" + z));
		Light lamp = new GameObject("Light").AddComponent<Light>();
		lamp.transform.position = new Vector3(0, 6, -65);
		world.allLightsAroundChar = new[] { lamp };

		GameObject hud = new GameObject("HUD");
		uiMazeIndicator maze = hud.AddComponent<uiMazeIndicator>();
		maze.character = character;
		maze.styleIndicator = new GUIStyle();
		maze.allBackgroundByZone = PerZone(z => Asset<Texture2D>("panel-" + z));
		uiTimerIndicator timer = hud.AddComponent<uiTimerIndicator>();
		timer.character = character;
		timer.uiMaze = maze;
		timer.styleWarning = new GUIStyle();
		uiBonusIndicator bonus = hud.AddComponent<uiBonusIndicator>();
		bonus.character = character;
		bonus.uiMaze = maze;
		bonus.styleTxtSubtitle = new GUIStyle();
		uiObjectiveIndicator objectives = hud.AddComponent<uiObjectiveIndicator>();
		objectives.character = character;
		objectives.texWhite = Asset<Texture2D>("icon-white");
		objectives.texBlue = Asset<Texture2D>("icon-blue");
		objectives.texGreen = Asset<Texture2D>("icon-green");
		objectives.texViolet = Asset<Texture2D>("icon-violet");
		objectives.texYellow = Asset<Texture2D>("icon-yellow");
		objectives.objectiveSuccess = Asset<Texture2D>("objective-done");
		objectives.objectiveFailure = Asset<Texture2D>("objective-todo");
		hud.AddComponent<uiManager>().uiMaze = maze;
	}

	/// A 40 x 40 floor around the room's centre, the in pivot at its back edge and an out pivot on the
	/// edge each given heading points to.
	static GameObject RoomPrefab(string name, Room.DifficultyStyle difficulty, params float[] exits)
	{
		GameObject root = Prefab(name);
		Room room = root.AddComponent<Room>();
		room.Difficulty = difficulty;
		room.mazeInfos = new MazeDescriptor();
		room.allMesh = new List<MeshRenderer>();
		room.allPortals_out = new List<Transform>();
		room.meshRoomMain = Child(root, "main", Vector3.zero, 0);
		GameObject floor = Child(room.meshRoomMain, "mesh_floor", new Vector3(0, -0.5f, 0), 0);
		floor.transform.localScale = new Vector3(40, 1, 40);
		floor.AddComponent<MeshRenderer>().sharedMaterial = Asset<Material>("floor");
		Child(room.meshRoomMain, "pivot_in", new Vector3(0, 0, -20), 180);
		// Each heading h turns (0, 0, 20) about y: 0 gives (0, 0, 20), 90 gives (20, 0, 0) and -90
		// gives (-20, 0, 0). The easy and medium rooms get two out pivots and the hard room three,
		// all named pivot_out and told apart only by order.
		foreach (float heading in exits)
			Child(room.meshRoomMain, "pivot_out", Quaternion.AngleAxis(heading, Vector3.up) * new Vector3(0, 0, 20), heading);
		return root;
	}

	/// Its front faces away from the room; the warp lands three units inside.
	static GameObject PortalPrefab()
	{
		GameObject root = Prefab("portal");
		Portal portal = root.AddComponent<Portal>();
		BoxCollider box = root.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// The box is 4 wide, 4 high and 1 deep, centred 2 up, so its bottom is level with the
		// pivot.
		box.center = new Vector3(0, 2, 0);
		box.size = new Vector3(4, 4, 1);
		portal.mazeInfos = new MazeDescriptor();
		GameObject frame = Child(root, "mesh_frame", Vector3.zero, 0);
		portal.allMesh = new[] { frame.AddComponent<MeshRenderer>() };
		portal.posWarp = Child(root, "posWarp", new Vector3(0, 1, -3), 0).transform;
		portal.bonusPlane = Child(root, "bonusPlane", new Vector3(0, 2, 0), 0).AddComponent<MeshRenderer>();
		return root;
	}

	static GameObject BridgePrefab(string name, float pitch)
	{
		GameObject root = Prefab(name);
		Bridge bridge = root.AddComponent<Bridge>();
		bridge.mazeInfos = new MazeDescriptor();
		// The bridge runs along local z: the mesh is centred at 60, posOut is at 120, and the
		// overlap box below spans z 20 to 60 (centre 40, depth 40).
		GameObject mesh = Child(root, "mesh_bridge", new Vector3(0, -0.5f, 60), 0);
		bridge.allMesh = new[] { mesh.AddComponent<MeshRenderer>() };
		bridge.posOut = Child(root, "posOut", new Vector3(0, 0, 120), 0).transform;
		bridge.posOut.localEulerAngles = new Vector3(pitch, 0, 0);
		BoxCollider box = Child(root, "overlap", Vector3.zero, 0).AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0, 0, 40);
		box.size = new Vector3(4, 4, 40);
		bridge.colOverlap = box;
		return root;
	}

	static SFX Sound(GameObject parent, string name)
	{
		// Each sound is its own child of parent, named after its clip, with an AudioSource holding
		// a blank clip of that name; the SFX on it is what is returned.
		GameObject go = Child(parent, name, Vector3.zero, 0);
		go.AddComponent<AudioSource>().clip = Asset<AudioClip>(name);
		return go.AddComponent<SFX>();
	}

	static GameObject Child(GameObject parent, string name, Vector3 localPosition, float heading)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		// heading is a yaw in degrees about the up axis.
		go.transform.localRotation = Quaternion.AngleAxis(heading, Vector3.up);
		return go;
	}

	static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		// Children added later count as prefab too, since prefab status is read from the root
		// object.
		Engine.MakePrefab(go);
		return go;
	}

	static T Asset<T>(string name) where T : Object, new()
	{
		// The type needs a parameterless constructor; the object is blank apart from its name.
		return new T { name = name };
	}

	static T[] PerZone<T>(System.Func<string, T> make)
	{
		T[] all = new T[zones.Length];
		// make runs once per zone, in zone order.
		for (int i = 0; i < zones.Length; i++)
			all[i] = make(zones[i]);
		return all;
	}
}
