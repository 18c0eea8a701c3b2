/*
 * Stands at one end of a bridge. Init copies its room's zone data, moves exits one level deeper
 * and may advance the zone, colors the meshes, spawns the zone's particle and rolls a bonus. When
 * the character's trigger enters, the portal hands itself to Character.UsePortal, which claims the
 * bonus through ApplyBonus.
 */
using UnityEngine;

public class Portal : MonoBehaviour {
	
	public MazeDescriptor mazeInfos;
	public bool isOut;
	
	public MeshRenderer[] allMesh;
	
	public Bridge bridgeLink;
	public Room roomLink;
	
	public Transform posWarp;
	
	public MeshRenderer bonusPlane;
	
	//BONUS
	public enum bonusStyle {None,Speed, Jump};
	private TriggerHandler triggerHandler;
	private Character charHit;
	
	public bool isBonusActive;
	public bonusStyle bonusType;
	
	public void Init(Room roomFrom, bool isOut, bool isZoneIncrement) {
		
		this.isOut=isOut;
		
		mazeInfos.Clone(roomFrom.mazeInfos);
		
		roomLink=roomFrom;
		
		if (isOut) {
			mazeInfos.deepnessIdx++;
		}
		
		if (isZoneIncrement) {
			mazeInfos.zoneIdx++;
		}
		
		foreach (MeshRenderer myMesh in allMesh) {
			
			World.Instance.SetZoneMaterial(myMesh, World.PieceStyle.Portal, mazeInfos);
			
		}
		
		// The particle prefab is picked by zone index, so allParticlePortals needs an entry for
		// every zone reached.
		GameObject newParticle = Instantiate(World.Instance.allParticlePortals[mazeInfos.zoneIdx],this.transform.position,Quaternion.identity) as GameObject;
		newParticle.transform.parent=this.transform;
		newParticle.transform.localPosition=Vector3.zero;
		newParticle.transform.localRotation=Quaternion.identity;
		
		InitBonus();
		
	}
	
	private void InitBonus() {
		
		isBonusActive = true;
		
		// Two separate draws: 5% no bonus, then half of the remaining 95% jump and half speed,
		// about 47.5% each.
		if (Random.value < 0.05) {
			bonusType=bonusStyle.None;
		} else if (Random.value < 0.5) {
			bonusType=bonusStyle.Jump;
		} else {
			bonusType=bonusStyle.Speed;
		}
		
		if (bonusType==bonusStyle.None) {
			
			isBonusActive=false;
			bonusPlane.gameObject.SetActive(false);
			
		} else if (bonusType == bonusStyle.Jump) {
			
			bonusPlane.gameObject.SetActive(true);
			bonusPlane.sharedMaterial=World.Instance.matBonusJump;
			
		} else if (bonusType == bonusStyle.Speed) {
			
			bonusPlane.gameObject.SetActive(true);
			bonusPlane.sharedMaterial=World.Instance.matBonusSpeed;
			
		}
	}
	
	public void ApplyBonus(Character character) {
		
		// The bonus is single use: once granted, the flag clears and the plane is hidden.
		if (!isBonusActive || bonusType == bonusStyle.None) {
			return;
		}
		
		isBonusActive=false;
		bonusPlane.gameObject.SetActive(false);
		
		if (bonusType == bonusStyle.Jump) {
			character.nbBonusJump++;
		}
		
		if (bonusType == bonusStyle.Speed) {
			character.nbBonusSpeed++;
		}
		
	}
	
	void OnTriggerEnter(Collider other) {
		
		// A portal without a bridge ignores contacts; otherwise the collider needs a
		// TriggerHandler whose source has a Character that may collide.
		if (!bridgeLink) {
			return;
		}
		
		triggerHandler=other.gameObject.GetComponent<TriggerHandler>();
		
		if (!triggerHandler) {
			return;
		}
		
		if (!triggerHandler.source) {
			return;
		}
		
		charHit=triggerHandler.source.GetComponent<Character>();
		
		if (!charHit) {
			return;
		}
		
		if (!charHit.IsAbleCollision) {
			return;
		}
		
		charHit.UsePortal(this);
		
	}
	
}
