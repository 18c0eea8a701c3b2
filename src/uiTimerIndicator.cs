/*
 * Shows timerRoomInit minus timerCurrent for the character's current room in a top box to the
 * right of the depth box. While the game runs and that value is under three seconds, it is
 * repeated in a large centered label.
 */
using UnityEngine;

public class uiTimerIndicator : MonoBehaviour 
{
	public Character character;
	public uiMazeIndicator uiMaze;
	public GUIStyle styleWarning;
	
	Rect posIndicator;
	Rect posIndicatorCentered;
	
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
		// Without a current room there is no timer to read, so nothing is drawn.
		if(!character.currentRoom)
			return;
		
		GUI.Label(posIndicator, (character.currentRoom.timerRoomInit - character.currentRoom.timerCurrent).ToString("f1"), uiMaze.styleIndicator);
		
		if(World.Instance.IsGameRunning && character.currentRoom.timerRoomInit - character.currentRoom.timerCurrent < 3f)
		{
			GUI.Label(posIndicatorCentered, (character.currentRoom.timerRoomInit - character.currentRoom.timerCurrent).ToString("f1"), styleWarning);
		}		
	}
		
	void doUpdate()
	{
		// Set size and pos
		posIndicator.width = 128f;
		posIndicator.height = 128f;
		posIndicator.x = 25f+128f+25f;
		posIndicator.y = 25f;
		
		posIndicatorCentered.width = 256f;
		posIndicatorCentered.height = 256f;
		posIndicatorCentered.x = Screen.width/2f - posIndicatorCentered.width/2;
		posIndicatorCentered.y = Screen.height/2f - posIndicatorCentered.height/2;
	}	
}
