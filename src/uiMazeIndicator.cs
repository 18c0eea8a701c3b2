/*
 * Draws the character's depth index in a fixed top-left box. Each frame, the shared style's
 * background is swapped to the texture for the character's zone.
 */
using UnityEngine;

public class uiMazeIndicator : MonoBehaviour 
{
	public Character character;
	public GUIStyle styleIndicator;
	
	Rect posIndicator;
	
	public Texture2D[] allBackgroundByZone;
	
	void Start()
	{
		doUpdate();
	}
	
	void OnGUI()
	{
		GUI.Label(posIndicator, character.mazeInfos.deepnessIdx.ToString(), styleIndicator);
	}
	
	void Update()
	{
		doUpdate();
	}
		
	void doUpdate()
	{
		// Set size and pos
		posIndicator.width = 128f;
		posIndicator.height = 128f;
		posIndicator.x = 25f;
		posIndicator.y = 25f;
	
		styleIndicator.normal.background = allBackgroundByZone[character.mazeInfos.zoneIdx];
	}	
}
