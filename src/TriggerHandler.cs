/*
 * Marks a collider's object as standing for source, where portal and room triggers look for a
 * Character.
 */
using UnityEngine;

public class TriggerHandler : MonoBehaviour {

	public GameObject source;
	
}
