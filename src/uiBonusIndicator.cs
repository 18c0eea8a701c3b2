/*
 * Draws two bottom-left counters for the character's speed and jump bonuses. Each is a count label
 * with a caption drawn over the same rect, and the positions are recomputed every frame from the
 * screen height.
 */
using UnityEngine;

public class uiBonusIndicator : MonoBehaviour 
{
	public Character character;
	public uiMazeIndicator uiMaze;
	public GUIStyle styleTxtSubtitle;
	
	Rect posIndicatorSpeed;
	Rect posIndicatorJump;
	
	void Start()
	{
		doUpdate();
	}
	
	void Update()
	{
		doUpdate();
	}
	
	void OnGUI()
	{	
		GUI.Label(posIndicatorSpeed, "x"+character.nbBonusSpeed, uiMaze.styleIndicator);
		GUI.Label(posIndicatorSpeed, "Speed", styleTxtSubtitle);
		GUI.Label(posIndicatorJump, "x"+character.nbBonusJump, uiMaze.styleIndicator);
		GUI.Label(posIndicatorJump, "Jump", styleTxtSubtitle);
	}
		
	void doUpdate()
	{
		// Set size and pos
		posIndicatorSpeed.width = 128f;
		posIndicatorSpeed.height = 128f;
		posIndicatorSpeed.x = 25f;
		posIndicatorSpeed.y = Screen.height - 25 - posIndicatorSpeed.height;
		
		posIndicatorJump.width = posIndicatorSpeed.width;
		posIndicatorJump.height = posIndicatorSpeed.height;
		// The jump box starts at 25 + 128 + 25 = 178 pixels, one gap to the right of the speed
		// box.
		posIndicatorJump.x = 25f + posIndicatorSpeed.width + 25f;
		posIndicatorJump.y = Screen.height - 25 - posIndicatorJump.height;
	}	
}
