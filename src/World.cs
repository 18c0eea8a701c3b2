using UnityEngine;
using System.Collections.Generic;
using System;

public class World : MonoBehaviour 
{
	public enum stateStyle
	{
		None,
		Intro,
		GameLoading,
		GameRunning,
		GamePaused,
		GameOver,
		WorldGenerationFailed,
	}
	
	//----it is no nmore a part of desgin to have this "pieceStyle" redundant info, each instance of a room, bridge, etc is of his type
	public enum PieceStyle
	{
		None,
		Room,
		Bridge,
		Portal,
		Prop,
		RoomObjective,
	}
	
	public Transform rootAllBridges;
	public Transform rootAllRooms;
	public int nbRoomsDeep = 10;
	private int zoneIdxMax = 4; // Début avec ZoneIdx à 0
	private int _qualityLevel = -1;
	
	public GameObject[] allPrefabPortals;
	public GameObject[] allPrefabRooms;
	public GameObject[] allPrefabBridges;
	
	// Colors Description
	public Material matObjective;
	
	public GameObject[] partObjective;
	
	public Character character;
	public Light[] allLightsAroundChar;
	private Vector3[] allLightsOffset;
	
	public Material[] allMatPortalPerZone;
	public Material[] allMatBridgePerZone;
	public Material[] allMatRoomPerZone;
	public GameObject[] allParticlePortals;
	
	public Material matBonusSpeed;
	public Material matBonusJump;
	
	public int[] maxAnglePerZone;

	/* privated attribute*/
	GameObject newObj;
	
	Room newRoom;
	Bridge newBridge;
	List<Room> allActualRooms;
	
	int nbRoomsCreated;
	int nbBridgeCreated;
	
	public int[] nbRoomsPerZone;
	
	// --- Game State --- //
	
	stateStyle currentState;

	public bool IsNeedZoneIncrement(MazeDescriptor before, Portal newPortal)
	{
		int zoneIdx = before.zoneIdx;
		if(zoneIdx == zoneIdxMax)
			return false;
		
		int nextIdxDeepness = nbRoomsPerZone[zoneIdx];
		if(nbRoomsCreated > nextIdxDeepness)
			return true;
		
		return false;
	}
	
	public bool IsGameRunning { get { return currentState == stateStyle.GameRunning; } }
	public bool IsGameOver { get { return currentState == stateStyle.GameOver; } }
	public bool IsGamePaused { get { return currentState == stateStyle.GamePaused; } }
	public bool IsWorldGenerationFailed { get { return currentState == stateStyle.WorldGenerationFailed; } }
	
	public int QualityLvl
	{
		get { return _qualityLevel; }
		set 
		{
			if(_qualityLevel == value)
				return;
			
			_qualityLevel = value;
			Debug.Log("[World] QualityLvl: "+_qualityLevel);
			
			QualitySettings.SetQualityLevel(value, false);
			
			// Change Values //
			character.effectSunShaft.enabled = _qualityLevel >= 4;
			
			float[] dists = new float[32];
			int dist = -1;
			switch (_qualityLevel) 
			{
			case 0:
				dist = 150;
				break;
			case 1:
				dist = 300;
				break;
			case 2:
				dist = 500;
				break;
			case 3:
				dist = 700;
				break;
			case 4:
				dist = 1200;
				break;
			case 5:
				dist = 1850;
				break;
			default:
				break;
			}
			for (int i = 0; i < dists.Length; ++i) 
			{
				dists[i] = dist;
			}
			Camera.main.layerCullDistances = dists;
		}
	}
	
	/// Private Audio Info
	public GameObject prefabAmbiance;
	public AudioClip[] allClipsAmbiance;
	public Color[] allColorsPerZone;
	
	// --- Instance --- //	
	private static World instance;
	public static World Instance
	{
	    get 
		{
			if(!instance)
			{
				Debug.Log("[World] Instance problem");
			}
			return instance;
		}
	}		
	
	// --- Monobehaviour Function --- //
	
	void Awake () 
	{
		instance = this;
		QualityLvl = QualitySettings.GetQualityLevel();
		
		currentState = stateStyle.GameLoading;
		
		allLightsOffset = new Vector3[allLightsAroundChar.Length];
		for(int i=0; i<allLightsAroundChar.Length; i++)
		{
			allLightsOffset[i] = allLightsAroundChar[i].transform.position - character.Position;
		}
		
		CreateWorld();
		
		if(currentState != stateStyle.WorldGenerationFailed) // Laisser echapper le problème de generation de room lors du test
			currentState = stateStyle.GameRunning;
	}	
	
	void Update () 
	{
		// --- Update Character if needed
		character.DoUpdate();
		
		// --- Update light
		for(int i=0; i<allLightsAroundChar.Length; i++)
		{
			allLightsAroundChar[i].transform.position = character.Position + allLightsOffset[i];
		}		
	}
	
	// --- Custom Function --- //
	

	
	void CreateWorld()
	{
		allActualRooms = new List<Room>();
		CreateRoom(nbRoomsDeep, null);
		Debug.Log("[World] CreateWorld nbRoomsCreated: "+nbRoomsCreated+" nbBridgeCreated: "+nbBridgeCreated);
		
		// Choose an objective per ZoneIdx
		int deepnessIdxObjective = -1;
		Room newObjective = null;
		for(int i=0; i<=zoneIdxMax; i++)
		{
			newObjective = null;
			deepnessIdxObjective = -1;
			foreach(Room room in allActualRooms)
			{
				if(room.mazeInfos.zoneIdx == i)
				{
					// Pour chaque Room de la zone d'Objective à trouver, on la compare avec le plus profond actuel
					if(room.mazeInfos.deepnessIdx > deepnessIdxObjective || (room.mazeInfos.deepnessIdx == deepnessIdxObjective && room.HasNoExit))
					{
						deepnessIdxObjective = room.mazeInfos.deepnessIdx;
						newObjective = room;
					}
				}				
			}
			
			if(newObjective)
			{
				newObjective.SetAsObjective();
			}
			else
			{
				Debug.Log("[World] Couldn't find room Objective for id: "+i);
				currentState = stateStyle.WorldGenerationFailed;
			}
			
		}
	}

	void CreateRoom(int recursionIndex, Portal portal)
	{
		if(recursionIndex == 0)
		{
			// We remove the portal in last room
			DestroyImmediate(portal.gameObject);			
			return;
		}
		
		// ---- Creation room and bridge
		if(portal == null)
		{
			newRoom = CreateRandomRoom(null);
			Destroy(newRoom.actualPortal_in.gameObject);
		}
		else
		{
			// Create the new bridge ... 
			newBridge = CreateRandomBridge(portal);
			// ... test ...
			if(IsBridgeOverlap(newBridge, portal))
			{
				DestroyImmediate(portal.gameObject);
				Destroy(newBridge.gameObject);
				nbBridgeCreated--;
				return;
			}
			
			// ... Set infos before creating new room to take it in account
			newBridge.SetInfos(portal);
			// Create the new room ...
			newRoom = CreateRandomRoom(newBridge);
			// ... Remove bridge and room if they can not be created
			if(IsOverlap(newRoom))
			{
				DestroyImmediate(portal.gameObject);
				Destroy(newBridge.gameObject);
				nbBridgeCreated--;
				Destroy(newRoom.gameObject);
				nbRoomsCreated--;
				return;
			}
			
			// ---- Init relation bridge and room
			newBridge.Init(portal, newRoom);
		}
		
		// Add room in scene database
		allActualRooms.Add(newRoom);

		// ---- Change portals to be destroy
		foreach(Portal p in newRoom.allActualPortal_out)
		{
			CreateRoom(recursionIndex-1, p);
		}
	}
	
	bool IsOverlap(Room newRoom)
	{
		// We compare new room with all other not including last one
		for(int i=0; i<allActualRooms.Count; i++)
		{
			Bounds b1 = allActualRooms[i].colOverlap.bounds;
			if(b1.Intersects(newRoom.colOverlap.bounds))
			{
				return true;
			}
		}
		return false;
	}
	
	bool IsBridgeOverlap(Bridge newBridge, Portal portalFrom)
	{
		// We compare new bridge with all other not including last one and portal associated
		foreach(Room room in allActualRooms)
		{
			// Ignore comparaison with bridge and portal associated
			if(room.allActualPortal_out.Exists((portal) => portal == portalFrom))
				continue;
			
			Bounds b1 = room.colOverlap.bounds;
			if(b1.Intersects(newBridge.colOverlap.bounds))
			{
				return true;
			}
		}
		return false;
	}
	
	public GameObject RandomPortal { get { return allPrefabPortals[UnityEngine.Random.Range(0, allPrefabPortals.Length)];  } }
	
	Room CreateRandomRoom(Bridge bridgeFrom)
	{
		newObj = (GameObject)Instantiate(
				bridgeFrom ? RandomRoom(bridgeFrom.mazeInfos.zoneIdx) : allPrefabRooms[0], 
				bridgeFrom ? bridgeFrom.posOut.position : new Vector3(0,0,-50), 
				bridgeFrom ? bridgeFrom.posOut.rotation : Quaternion.identity);
		
		newObj.transform.parent = rootAllRooms;
		newRoom = newObj.GetComponent<Room>();
		newRoom.Init(bridgeFrom);
		nbRoomsCreated++;
		
		return newRoom;
	}
	
	Bridge CreateRandomBridge(Portal portalFrom)
	{	
		newObj = (GameObject)Instantiate(RandomBridge,
				portalFrom.transform.position, 
				portalFrom.transform.rotation);
		
		newObj.transform.parent = rootAllBridges;
		newBridge = newObj.GetComponent<Bridge>();
		nbBridgeCreated++;
		
		// keep the pitch of the new bridge out within the zone's angle (euler angles read 0..360)
		Vector3 newEuler = newBridge.posOut.eulerAngles;
		int angle = maxAnglePerZone[portalFrom.mazeInfos.zoneIdx];
		newEuler.x = Mathf.Clamp(newEuler.x > 180 ? newEuler.x - 360 : newEuler.x, -angle, angle);
		newEuler.z = 0f;
		newBridge.posOut.eulerAngles = newEuler;
		
		return newBridge;
	}
	
	GameObject RandomRoom(int zoneIdx)
	{
		// Couche 1
		int maxDifficulty = 0;
		if(zoneIdx == 0)
			maxDifficulty = 1;
		else if(zoneIdx <= 2)
			maxDifficulty = 2;
		else 
			maxDifficulty = 3;
		
		// Couche 2
		newObj = allPrefabRooms[UnityEngine.Random.Range(0, allPrefabRooms.Length)];
		while((int)newObj.GetComponent<Room>().Difficulty > maxDifficulty)
		{
			newObj = allPrefabRooms[UnityEngine.Random.Range(0, allPrefabRooms.Length)];
		}
		return newObj;
	}
	
	GameObject RandomBridge { get { return allPrefabBridges[UnityEngine.Random.Range(0, allPrefabBridges.Length)]; } }
	
	// --- MAterials useful functions
	public void SetZoneMaterial(MeshRenderer renderer, PieceStyle pieceType, MazeDescriptor mazeInfo)
	{
		if(renderer.sharedMaterials.Length == 1)
		{
			switch (pieceType)
			{
				case PieceStyle.Portal:
					renderer.sharedMaterial = allMatPortalPerZone[mazeInfo.zoneIdx];
					break;
				case PieceStyle.Room:
					renderer.sharedMaterial = allMatRoomPerZone[mazeInfo.zoneIdx];
					break;
				case PieceStyle.RoomObjective:
					renderer.sharedMaterial = matObjective;
					break;
				case PieceStyle.Bridge:
					renderer.sharedMaterial = allMatBridgePerZone[mazeInfo.zoneIdx];
					break;
				case PieceStyle.None:
				case PieceStyle.Prop:
					Debug.Log("[World] ERROR SetZoneMaterial but pieceType: "+pieceType+" not supported");
					break;
			}
		}
	}
	
	public void GameOver()
	{
		currentState = stateStyle.GameOver;
	}
	
	public void GameQuit()
	{
#if UNITY_WEBPLAYER
#else
		Application.Quit();
#endif
	}
	
	public void GamePauseToggle()
	{
		if(currentState == stateStyle.GameRunning)
		{
			currentState = stateStyle.GamePaused;
		}
		else if(currentState == stateStyle.GamePaused)
		{
			currentState = stateStyle.GameRunning;
		}
	}
	
	public void Restart()
	{
		Application.LoadLevel(0);
	}

	public void AddTimerFromObjectiveRoom(Room objectiveRoom)
	{
		foreach(Room r in allActualRooms)
		{
			r.timerCurrent = Mathf.Max(0f, r.timerCurrent - 5f);
		}
	}	
}
