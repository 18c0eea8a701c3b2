/*
 * Tests that drive the maze game through Launcher text commands and check it through the game's
 * own state and the recorded output. Load resets the random seed, quality level and quit flag,
 * builds a scene, lets it run with "wait 20" and clears Engine.Output. Later checks read
 * World.Instance, the rooms and the player, along with Engine.Drawn for GUI calls and
 * Engine.Output for printed sound lines. Engine, World.Instance and Room.allRoomObjective are
 * static and shared across tests, which is why the assembly turns off parallel test runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// The game as the start joins it: the host's scene, loaded and driven frame by frame with typed commands.
public class GameTests
{
	/// <summary>
	/// Reads World.Instance on each access, so after Load or a "key" restart it returns the
	/// character of the new world.
	/// </summary>
	static Character Player { get { return World.Instance.character; } }

	/// <summary>
	/// Seed 3 makes random draws repeat from run to run. Output is cleared after the warm-up, so
	/// Played counts only sounds caused by the test's own commands. Drawn is not cleared here.
	/// </summary>
	static void Load(int quality = 3, System.Action build = null)
	{
		UnityEngine.Random.seed = 3;
		QualitySettings.SetQualityLevel(quality, false);
		Engine.QuitRequested = false;
		Engine.Load(build ?? MazeScene.Build);
		Launcher.Execute("wait 20");
		Engine.Output.Clear();
	}

	/// <summary>
	/// Rooms come back in the child order of rootAllRooms, and the tests treat index 0 as the start
	/// room.
	/// </summary>
	static List<Room> Rooms() { return World.Instance.rootAllRooms.Cast<Transform>().Select(t => t.GetComponent<Room>()).ToList(); }

	static Portal FirstExit() { return Rooms()[0].allActualPortal_out[0]; }

	/// Walks forward until the start room's first exit starts the warp.
	static Room EnterFirstExit()
	{
		Room next = FirstExit().bridgeLink.GetOtherSide(FirstExit()).roomLink;
		// The cap of 200 steps ends a walk that never arrives. The room is returned either way,
		// and the callers' later asserts catch a miss.
		for (int i = 0; i < 200 && Player.currentRoom != next; i++)
			Launcher.Execute("w");
		return next;
	}

	/// Puts the player into the portal that leads into room, as walking into it does.
	static void TouchWayInto(Room room)
	{
		Portal way = room.actualPortal_in.bridgeLink.GetOtherSide(room.actualPortal_in);
		// The controller's half height is 1, so raising the position by one unit puts its feet at
		// the portal's height.
		Player.Position = way.transform.position + Vector3.up;
		// One step lets Physics.Step find the new overlap and send OnTriggerEnter.
		Launcher.Execute("wait");
	}

	static bool Drew(string text) { return Engine.Drawn.Any(d => d.Contains(text)); }

	static int Played(string clip) { return Engine.Output.Count(l => l.Contains("plays " + clip)); }

	[Fact]
	public void MazeHasTheDeepestRoomOfEachZoneAsObjectiveAndExitsLeadOneLevelDeeper()
	{
		Load();
		List<Room> rooms = Rooms();
		// Expected starting timer for each zone index: zone 0 gets 20 and zones 3 and 4 get 8.
		float[] times = { 20, 15, 12, 8, 8 };
		for (int zone = 0; zone < 5; zone++)
		{
			Room goal = Room.allRoomObjective[zone];
			Assert.Contains(goal, rooms);
			Assert.Equal(zone, goal.mazeInfos.zoneIdx);
			Assert.Equal(rooms.Where(r => r.mazeInfos.zoneIdx == zone).Max(r => r.mazeInfos.deepnessIdx), goal.mazeInfos.deepnessIdx);
			Assert.Equal("objective", goal.allMesh[0].sharedMaterial.name);
		}
		foreach (Room room in rooms)
		{
			Assert.Equal(times[room.mazeInfos.zoneIdx], room.timerRoomInit);
			// Unity's bool conversion skips empty exit slots.
			foreach (Portal exit in room.allActualPortal_out.Where(p => p))
			{
				Portal entry = exit.bridgeLink.GetOtherSide(exit);
				Assert.Same(entry.roomLink.actualPortal_in, entry);
				Assert.Equal(room.mazeInfos.deepnessIdx + 1, entry.roomLink.mazeInfos.deepnessIdx);
				// An exit stays in the same zone or leads one zone further, never back.
				Assert.InRange(entry.roomLink.mazeInfos.zoneIdx - room.mazeInfos.zoneIdx, 0, 1);
			}
			Assert.DoesNotContain(rooms, other => other != room && other.colOverlap.bounds.Intersects(room.colOverlap.bounds));
		}
	}

	[Fact]
	public void MazeWithoutRoomsInAZoneShowsWorldProblemAndAKeyBuildsAnother()
	{
		Load(build: () => { MazeScene.Build(); GameObject.Find("World").GetComponent<World>().nbRoomsDeep = 2; });
		Assert.True(Drew("World Problem"));
		World failed = World.Instance;
		Launcher.Execute("key");
		// The old World tests false once "key" has destroyed it.
		Assert.False(failed);
		Assert.True(World.Instance.IsWorldGenerationFailed);
	}

	[Fact]
	public void PlayerWalksWhereItFacesJumpsLandsAndLooksWithinEightyDegrees()
	{
		Load();
		Vector3 start = Player.Position;
		Launcher.Execute("w 30");
		// A y of 1 equals the half height, so the feet rest at height 0.
		Assert.InRange(Player.Position.z - start.z, 5f, 30f);
		Assert.Equal(start.x, Player.Position.x, 3);
		Assert.Equal(1f, Player.Position.y, 3);
		Launcher.Execute("turn 90");
		Launcher.Execute("w 30");
		Assert.True(Player.Position.x > start.x + 5);
		Assert.True(Played("walk") > 0);
		Launcher.Execute("jump");
		Launcher.Execute("wait 10");
		Assert.True(Player.Position.y > 2);
		Launcher.Execute("wait 60");
		Assert.Equal(1f, Player.Position.y, 3);
		Assert.Equal(1, Played("jump"));
		Assert.Equal(1, Played("landed"));
		Launcher.Execute("look 200");
		// Pitch is clamped to 80 degrees either way. The Euler angle wraps into 0..360, so -80
		// reads as 280 and +80 reads as 80.
		Assert.Equal(280f, Player._camera.transform.localEulerAngles.x, 1);
		Launcher.Execute("look -400");
		Assert.Equal(80f, Player._camera.transform.localEulerAngles.x, 1);
	}

	[Fact]
	public void SpeedBonusesRaiseAccelerationAndJumpBonusesRaiseTheJump()
	{
		float[] walked = new float[2], jumped = new float[2];
		for (int bonus = 0; bonus < 2; bonus++)
		{
			Load();
			// The chained assignment sets both counts to 0 on the first pass and to 10 on the
			// second.
			Player.nbBonusSpeed = Player.nbBonusJump = bonus * 10;
			float z = Player.Position.z;
			Launcher.Execute("w 20");
			walked[bonus] = Player.Position.z - z;
			Launcher.Execute("wait 30");
			Launcher.Execute("jump");
			// The loop header waits one step after each sample, so the value is the peak height
			// over 60 steps.
			for (int i = 0; i < 60; i++, Launcher.Execute("wait"))
				jumped[bonus] = Mathf.Max(jumped[bonus], Player.Position.y);
		}
		Assert.True(walked[1] > walked[0] * 1.1f);
		Assert.True(jumped[1] > jumped[0] * 1.2f);
	}

	[Fact]
	public void WalkingIntoAnExitWarpsToTheNextRoomAndSwapsWallsAndAmbiance()
	{
		Load();
		Room start = Rooms()[0];
		Room next = EnterFirstExit();
		// Partway through the warp the field of view is wider than 90. By step 24 it is back to 60
		// and the player stands at posWarp.
		Launcher.Execute("wait 11");
		Assert.True(Camera.main.fieldOfView > 90);
		Launcher.Execute("wait 13");
		Assert.True((Player.Position - next.actualPortal_in.posWarp.position).magnitude < 1f);
		Assert.Equal(60f, Camera.main.fieldOfView);
		// Label "1" at the top-left HUD spot is the new depth.
		Assert.True(Drew("label \"1\" at (25,25"));
		Assert.False(start.allMesh[0].collider.enabled);
		Assert.True(next.allMesh[0].collider.enabled);
		Assert.Equal(1, Played("portal"));
		Assert.Contains(Engine.Output, l => l.Contains("stops ambiance"));
		Launcher.Execute("wait 60");
		Assert.InRange(next.sfxAmbiance.audio.volume, 0.45f, 0.5f);
	}

	[Fact]
	public void PortalTouchedWithinAQuarterSecondOfAWarpIsIgnoredThenLeadsBack()
	{
		Load();
		Room start = Rooms()[0];
		Room next = EnterFirstExit();
		// 24 steps matches the time the warp needed in the test above.
		Launcher.Execute("wait 24");
		Portal back = next.actualPortal_in;
		Player.Position = back.transform.position + Vector3.up;
		// Touching the entry portal right after arriving keeps the player in the same room.
		Launcher.Execute("wait 5");
		Assert.Same(next, Player.currentRoom);
		// Stepping away to posWarp and waiting 20 steps lets the next touch count, which leads
		// back to depth 0.
		Player.Position = back.posWarp.position;
		Launcher.Execute("wait 20");
		Player.Position = back.transform.position + Vector3.up;
		Launcher.Execute("wait");
		Assert.Same(start, Player.currentRoom);
		Assert.Equal(0, Player.mazeInfos.deepnessIdx);
	}

	[Fact]
	public void ExitBonusIsTakenOnceAndCountedOnTheHud()
	{
		Load();
		Portal exit = FirstExit();
		exit.bonusType = Portal.bonusStyle.Speed;
		exit.isBonusActive = true;
		EnterFirstExit();
		Launcher.Execute("wait 24");
		Assert.Equal(1, Player.nbBonusSpeed);
		Assert.Equal(0, Player.nbBonusJump);
		Assert.True(Drew("label \"x1\" at (25,567"));
		// A second ApplyBonus leaves the count at 1, so the bonus is only taken once.
		exit.ApplyBonus(Player);
		Assert.Equal(1, Player.nbBonusSpeed);
	}

	[Fact]
	public void ReachingAnObjectiveValidatesItOnceGivesTimeBackAndTurnsTheSunToTheNext()
	{
		Load();
		Room goal = Room.allRoomObjective[0], start = Rooms()[0];
		// The timers go from 7 to 2, so reaching the goal takes 5 off the start room's timer. The
		// next objective's timer is reset from 3 to 0.
		start.timerCurrent = 7;
		Room.allRoomObjective[1].timerCurrent = 3;
		TouchWayInto(goal);
		Assert.True(Player.objectiveWhite);
		Assert.Equal(2f, start.timerCurrent, 3);
		Assert.Equal(0f, Room.allRoomObjective[1].timerCurrent);
		Assert.Equal(1, Played("win-white"));
		Launcher.Execute("wait 30");
		Assert.True(Drew("texture objective-done at (835,631"));
		// The sun moves to the center of the next objective's volume and takes the colour of zone
		// 1.
		Assert.Equal(Room.allRoomObjective[1].colOverlap.bounds.center, Player.tsfSun.position);
		Assert.Equal(World.Instance.allColorsPerZone[1], Player.effectSunShaft.sunColor);
		goal.ValidateObjective();
		Assert.Equal(1, Played("win-white"));
	}

	[Fact]
	public void ArrivingInADeadEndPlaysTheNoExitSound()
	{
		Load();
		// First throws if no room has an entry, no exit and no objective.
		TouchWayInto(Rooms().First(r => r.actualPortal_in && r.HasNoExit && !r.isObjective));
		Assert.Equal(1, Played("no-exit"));
	}

	[Fact]
	public void RoomTimeRunningOutEndsTheGameAndAKeyRestartsWithANewMaze()
	{
		Load();
		EnterFirstExit();
		// After 1050 steps the 256x256 image is drawn but Game Over is not. It appears within 180
		// more steps.
		Launcher.Execute("wait 1050");
		Assert.True(Drew("at (512,232 256x256)"));
		Assert.False(Drew("Game Over"));
		Launcher.Execute("wait 180");
		Assert.True(Drew("Game Over"));
		World over = World.Instance;
		Launcher.Execute("key");
		Assert.False(over);
		Assert.True(World.Instance.IsGameRunning);
	}

	[Fact]
	public void EscPausesTheTimerAKeyResumesAndEscWhilePausedEndsTheGameThenQuits()
	{
		Load();
		EnterFirstExit();
		Launcher.Execute("wait 30");
		// One esc pauses and freezes the timer, and a key resumes it. Two esc presses end the
		// game, and a third asks to quit.
		Launcher.Execute("esc");
		float paused = Player.currentRoom.timerCurrent;
		Launcher.Execute("wait 60");
		Assert.True(Drew("Game Paused"));
		Assert.Equal(paused, Player.currentRoom.timerCurrent);
		Launcher.Execute("key");
		Launcher.Execute("wait 30");
		Assert.True(Player.currentRoom.timerCurrent > paused);
		Launcher.Execute("esc");
		Launcher.Execute("esc");
		Assert.True(Drew("Game Over"));
		Launcher.Execute("esc");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void QualityLevelSetsSunShaftsAndCullDistances()
	{
		// At quality 2 the sun shafts are off and layer 31 culls at 500. At quality 4 the shafts
		// are on and layer 0 culls at 1200.
		Load(2);
		Assert.False(Player.effectSunShaft.enabled);
		Assert.Equal(500f, Camera.main.layerCullDistances[31]);
		Load(4);
		Assert.True(Player.effectSunShaft.enabled);
		Assert.Equal(1200f, Camera.main.layerCullDistances[0]);
	}

	[Fact]
	public void TryLinkFindsMeshesAndPivotsByNameAndAddsTheTriggerAndAmbiance()
	{
		Load();
		Room room = World.Instance.allPrefabRooms[2].GetComponent<Room>();
		// An extra empty "mesh_group" child is added. TryLink still finds exactly one mesh.
		new GameObject("mesh_group").transform.parent = room.meshRoomMain.transform;
		room.TryLink();
		Assert.Single(room.allMesh);
		Assert.IsType<MeshCollider>(room.allMesh[0].collider);
		Assert.Equal("pivot_in", room.portal_in.name);
		Assert.Equal(3, room.allPortals_out.Count);
		Assert.True(room.colOverlap.isTrigger);
		Assert.Same(room, room.colOverlap.GetComponent<RoomTrigger>().roomLink);
		Assert.Contains(room.sfxAmbiance.audio.clip, World.Instance.allClipsAmbiance);
	}

	[Fact]
	public void EnteringARoomVolumeTurnsItsWallsOn()
	{
		Load();
		Room next = FirstExit().bridgeLink.GetOtherSide(FirstExit()).roomLink;
		Assert.False(next.allMesh[0].collider.enabled);
		// Placing the controller at the volume's center makes the next physics step report a
		// trigger entry.
		Player.Position = next.colOverlap.bounds.center;
		Launcher.Execute("wait");
		Assert.True(next.allMesh[0].collider.enabled);
	}

	[Fact]
	public void SoundWaitsItsFramesAndAFadeStepsThenStopsOnSilence()
	{
		Load();
		// The sound has not played after one step and plays on the second.
		Player.sfxNoExit.PlayNowWaitFrames(2);
		Launcher.Execute("wait");
		Assert.Equal(0, Played("no-exit"));
		Launcher.Execute("wait");
		Assert.Equal(1, Played("no-exit"));
		SFX sfx = Player.sfxUsePortal;
		// The sound starts on the third step at full volume. It is partway down 15 steps later,
		// and it has stopped within 20 more.
		sfx.Fade(1, 0, 0.5f, 3);
		Launcher.Execute("wait 3");
		Assert.Equal(1, Played("portal (pitch 1.00, volume 1.00)"));
		Launcher.Execute("wait 15");
		Assert.InRange(sfx.audio.volume, 0.1f, 0.9f);
		Assert.DoesNotContain(Engine.Output, l => l.Contains("stops portal"));
		Launcher.Execute("wait 20");
		Assert.Contains(Engine.Output, l => l.Contains("stops portal"));
	}

	[Fact]
	public void HudShowsDepthOnTheZonePanelBonusesAndObjectiveIcons()
	{
		Load();
		// Zone 2 picks the green panel. Five icons and five unfinished-objective textures are
		// drawn, one for each zone.
		Player.mazeInfos.zoneIdx = 2;
		Launcher.Execute("wait");
		Assert.Contains("label \"0\" at (25,25 128x128) on panel-green", Engine.Drawn);
		Assert.Contains("label \"x0\" at (178,567 128x128) on panel-green", Engine.Drawn);
		Assert.Contains("label \"Jump\" at (178,567 128x128)", Engine.Drawn);
		Assert.Equal(5, Engine.Drawn.Count(d => d.StartsWith("texture icon-")));
		Assert.Equal(5, Engine.Drawn.Count(d => d.StartsWith("texture objective-todo")));
	}
}
