/*
 * Switches a room's solid colliders on when an object enters its overlap trigger carrying a
 * TriggerHandler whose source has a Character.
 */
using UnityEngine;

public class RoomTrigger : MonoBehaviour {

	public Room roomLink;
	private TriggerHandler triggerHandler;
	private Character charHit;

	void OnTriggerEnter(Collider other) {
		
		if (!roomLink) {
			
			Debug.Log("[RoomTrigger] ERROR OnTriggerEnter no roomLink!");
			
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
		
		// Only turns physics on; UsePortal switches it off when leaving.
		roomLink.ActivatePhysics();
		
	}

}
