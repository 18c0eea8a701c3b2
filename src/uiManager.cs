/*
 * Shows centered overlay messages for game over, pause and world-generation failure by polling
 * World's state flags on each GUI pass. Because World holds a single state, at most one message
 * pair is drawn.
 */
using UnityEngine;

public class uiManager : MonoBehaviour 
{
	public uiMazeIndicator uiMaze;
	
	Rect posIndicator;
	Rect posIndicatorSub;
	
	void Start()
	{
		doUpdate();
	}
	
	void OnGUI()
	{
		if(World.Instance.IsGameOver)
		{
			GUI.Label(posIndicator, "Game Over", uiMaze.styleIndicator);
			GUI.Label(posIndicatorSub, "Esc to Quit, any key to restart", uiMaze.styleIndicator);
		}
		
		if(World.Instance.IsGamePaused)
		{
			GUI.Label(posIndicator, "Game Paused", uiMaze.styleIndicator);
			GUI.Label(posIndicatorSub, "Esc to Quit, any key to resume", uiMaze.styleIndicator);
		}
		
		if(World.Instance.IsWorldGenerationFailed)
		{
			GUI.Label(posIndicator, "World Problem", uiMaze.styleIndicator);
			GUI.Label(posIndicatorSub, "Any key to retry", uiMaze.styleIndicator);
		}		
	}
	
	void Update()
	{
		doUpdate();
	}
		
	void doUpdate()
	{
		// Set size and pos
		posIndicator.width = 512;
		posIndicator.height = 128f;
		posIndicator.x = Screen.width/2f - posIndicator.width/2;
		// The main box's bottom sits 12 pixels above screen center, so a 1080-high screen gives y
		// = 540 - 128 - 12 = 400.
		posIndicator.y = Screen.height/2f - posIndicator.height - 12f;

		posIndicatorSub.width = 800f;
		posIndicatorSub.height = 128f;
		posIndicatorSub.x = Screen.width/2f - posIndicatorSub.width/2;
		// The subtitle starts 25 pixels below the main box's bottom edge.
		posIndicatorSub.y = posIndicator.y + posIndicator.height + 25f;
	}	
}
