/*
 * Describes one maze room built from a prefab hierarchy. TryLink collects renderers and portal
 * pivots by object name, then ensures an overlap trigger with a RoomTrigger and an ambiance sound.
 * At runtime Init takes zone data from the arriving bridge, spawns entry and exit portals at the
 * pivots, colors the meshes and sets a time allowance by zone. It leaves solid colliders off until
 * the character arrives. Objective rooms are registered per zone in a static array that Character
 * reads to guide the player, and they are cleared when entered.
 */
using UnityEngine;
using System.Collections.Generic;

public class Room : MonoBehaviour {
	
	public MazeDescriptor mazeInfos;
	
	public GameObject meshRoomMain;
	public List<MeshRenderer> allMesh;
	public Transform portal_in;
	public List<Transform> allPortals_out;
	public Collider colOverlap;
	
	public SFX sfxAmbiance;
	
	public enum DifficultyStyle {None,Easy,Medium,Hard};
	public DifficultyStyle Difficulty = DifficultyStyle.None;
	
	public float timerRoomInit;
	public float timerCurrent;
	
	[System.NonSerialized]
	public bool isObjective;
	private GameObject particleObjective;
	
	[System.NonSerialized]
	public Portal actualPortal_in;
	public List<Portal> allActualPortal_out;
	
	/// <summary>
	/// Holds one objective slot per zone index 0 to 4, filled by SetAsObjective.
	/// </summary>
	public static Room[] allRoomObjective = new Room[5];
	
	private Portal newPortal;
	
	public void Init(Bridge bridgeFrom) {
		
		// With no bridge, the room keeps its current zone data.
		if (bridgeFrom) {
			mazeInfos.Clone(bridgeFrom.mazeInfos);
		}
		
		allActualPortal_out=new List<Portal>();
		
		GameObject newPortalObj = Instantiate(World.Instance.RandomPortal,portal_in.position,portal_in.rotation) as GameObject;
		newPortalObj.transform.parent=portal_in;
		newPortal = newPortalObj.GetComponent<Portal>();
		// The entry portal keeps the room's depth and zone; exit portals below go one level deeper
		// and may advance the zone as World decides.
		newPortal.Init(this,false,false);
		
		actualPortal_in=newPortal;
		
		foreach (Transform pivotOut in allPortals_out) {
			
			GameObject newPortalOutObj = Instantiate(World.Instance.RandomPortal,pivotOut.position,pivotOut.rotation) as GameObject;
			newPortalOutObj.transform.parent=pivotOut;
			newPortal = newPortalOutObj.GetComponent<Portal>();
			newPortal.Init(this,true, World.Instance.IsNeedZoneIncrement(mazeInfos,newPortal));
			
			allActualPortal_out.Add(newPortal);
			
		}
		
		//RENDERERS
		foreach (MeshRenderer myMesh in allMesh) {
			
			World.Instance.SetZoneMaterial(myMesh,World.PieceStyle.Room,mazeInfos);
			
		}
		
		// The time allowance shrinks by zone: 20 s, 15 s, 12 s, then 8 s for zone 3 and beyond.
		if (mazeInfos.zoneIdx==0) {
			
			timerRoomInit=20;
			
		} else if (mazeInfos.zoneIdx==1) {
			
			timerRoomInit=15;
			
		} else if (mazeInfos.zoneIdx==2) {
			
			timerRoomInit=12;
			
		} else {
			
			timerRoomInit=8;
			
		}
		
		SetZoneMaterial(false);
		
		// Rooms start without solid collision; RoomTrigger or UsePortal turns it on when the
		// character arrives.
		DeactivatePhysics();
		
	}
	
	public void DeactivatePhysics() {
		
		foreach (MeshRenderer myMesh in allMesh) {
			
			// Only non-trigger colliders are toggled, so trigger volumes keep detecting the
			// character while solid collision is off.
			if (myMesh.collider && !myMesh.collider.isTrigger) {
				myMesh.collider.enabled=false;
			}
			
		}
		
	}
	
	public void ActivatePhysics() {
		
		foreach (MeshRenderer myMesh in allMesh) {
			
			if (myMesh.collider && !myMesh.collider.isTrigger) {
				myMesh.collider.enabled=true;
			}
			
		}
		
	}
	
	public bool HasNoExit {
		
		get {
			
			// Destroyed portals compare equal to null in Unity, so they are pruned before exits
			// are counted.
			allActualPortal_out.RemoveAll(portal => portal == null);
			
			return allActualPortal_out.Count==0;
			
		}
		
	}
	
	public void TryLink() {
		
		World world = GameObject.Find("World").GetComponent<World>();
		
		// Lists are cleared and the mesh root reset before the walk, so rerunning does not
		// duplicate entries.
		if (meshRoomMain) {
			
			//RESET
			allMesh.Clear();
			portal_in=null;
			allPortals_out.Clear();
			
			meshRoomMain.transform.localPosition=Vector3.zero;
			meshRoomMain.transform.localRotation=Quaternion.identity;
			meshRoomMain.transform.localScale=Vector3.one;
			
			tryLinkChildren(meshRoomMain);
			
		} else {
			
			Debug.Log("[Room] ERROR Trylink but meshRoomMain not set!");
			
		}
		
		//TRY CREATE COLLIDER OVERLAP
		
		if (!colOverlap) {
			
			GameObject theCollider = new GameObject("Collider");
			theCollider.transform.parent=this.transform;
			theCollider.transform.localPosition=Vector3.zero;
			theCollider.transform.localRotation=Quaternion.identity;
			// A new overlap box is 100 units on each side around the room origin; an existing
			// collider is reused.
			theCollider.transform.localScale=Vector3.one*100;
			
			colOverlap = theCollider.AddComponent<BoxCollider>();
			
		}
		
		colOverlap.isTrigger=true;
		colOverlap.gameObject.layer=11;
		
		if (!colOverlap.GetComponent<RoomTrigger>()) {
			colOverlap.gameObject.AddComponent<RoomTrigger>();
		}
		
		colOverlap.GetComponent<RoomTrigger>().roomLink=this;
		
		//TRY CREATE SFX
		
		if (!sfxAmbiance) {
			GameObject sfxO = Instantiate(world.prefabAmbiance,Vector3.zero,Quaternion.identity) as GameObject;
			sfxO.transform.parent=this.transform;
			sfxO.transform.position=colOverlap.bounds.center;
			sfxAmbiance=sfxO.GetComponent<SFX>();
		}
		
		// A random ambiance clip is assigned on every call, whether the sound was reused or just
		// created.
		sfxAmbiance.audio.clip=world.allClipsAmbiance[Random.Range(0,world.allClipsAmbiance.Length)];
		
	}
	
	private void tryLinkChildren(GameObject objToCheck) {
		
		if (objToCheck.activeInHierarchy) {
			
			// Name matching is case-insensitive; inactive objects and their descendants are skipped.
			if (objToCheck.name.ToLower().Contains("mesh")) {
				
				if (!objToCheck.GetComponent<MeshRenderer>()) {
					Debug.Log("[Room] ERROR tryLinkChildren MESH but obj: "+objToCheck.name+" has no renderer!");
				} else {
					allMesh.Add(objToCheck.GetComponent<MeshRenderer>());
				}
				
				if (!objToCheck.GetComponent<MeshCollider>()) {
					objToCheck.AddComponent<MeshCollider>();
				}
				
				objToCheck.isStatic=true;
				objToCheck.layer=8;
				
			}
			
			// If several objects match, the last one visited becomes the entry pivot; every
			// pivot_out match is kept as an exit.
			if (objToCheck.name.ToLower().Contains("pivot_in")) {
				portal_in=objToCheck.transform;
			}
			
			if (objToCheck.name.ToLower().Contains("pivot_out")) {
				allPortals_out.Add(objToCheck.transform);
			}
			
		}
		
		foreach (Transform child in objToCheck.transform) {
			
			tryLinkChildren(child.gameObject);
			
		}
		
	}
	
	public void SetAsObjective() {
		
		isObjective=true;
		
		particleObjective = Instantiate(World.Instance.partObjective[mazeInfos.zoneIdx], colOverlap.bounds.center, Quaternion.identity) as GameObject;
		
		// Registers under this room's zone index, replacing any earlier objective for that zone.
		allRoomObjective[mazeInfos.zoneIdx]=this;
		
		SetZoneMaterial(true);
		
		Debug.Log("[Room] SetAsObjective for Idx: "+mazeInfos.zoneIdx+" me: "+this.name);
	}
	
	public void ValidateObjective() {
		
		// The guard makes validation happen once; later visits do nothing.
		if (!isObjective) {
			return;
		}
		
		isObjective=false;
		
		World.Instance.AddTimerFromObjectiveRoom(this);
		
		if (mazeInfos.zoneIdx==0) {
			World.Instance.character.objectiveWhite = true;
		} else if (mazeInfos.zoneIdx==1) {
			World.Instance.character.objectiveBlue = true;
		} else if (mazeInfos.zoneIdx==2) {
			World.Instance.character.objectiveGreen = true;
		} else if (mazeInfos.zoneIdx==3) {
			World.Instance.character.objectiveViolet = true;
		} else if (mazeInfos.zoneIdx==4) {
			World.Instance.character.objectiveYellow = true;
		}
		
		// The win sound is picked by zone index, matching the flag set above.
		World.Instance.character.allSFXWinObjective[mazeInfos.zoneIdx].PlayNow();
		
		Destroy(particleObjective);
		
	}
	
	public void SetZoneMaterial(bool isObjective) {
		
		foreach (MeshRenderer myMesh in allMesh) {
			
			World.Instance.SetZoneMaterial(myMesh,isObjective ? World.PieceStyle.RoomObjective : World.PieceStyle.Room,mazeInfos);
			
		}
		
	}
	
}
