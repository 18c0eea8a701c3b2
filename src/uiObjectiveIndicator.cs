/*
 * Draws a bottom-right row of five colored objective tiles, each overlaid with a success or
 * failure texture according to the matching flag on the character. Tile rects are rebuilt every
 * frame so the row stays anchored to the current screen size.
 */
using UnityEngine;

public class uiObjectiveIndicator : MonoBehaviour 
{
	public Character character;
	
	public Texture2D texWhite;
	public Texture2D texBlue;
	public Texture2D texGreen;
	public Texture2D texViolet;
	public Texture2D texYellow;
	
	public Texture2D objectiveSuccess;
	public Texture2D objectiveFailure;
	
	Rect posWhite;
	Rect posBlue;
	Rect posGreen;
	Rect posViolet;
	Rect posYellow;
	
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
		GUI.DrawTexture(posWhite, texWhite);
		// The overlay is drawn after the color tile so it appears on top.
		GUI.DrawTexture(posWhite, character.objectiveWhite ? objectiveSuccess : objectiveFailure);
		
		GUI.DrawTexture(posBlue, texBlue);
		GUI.DrawTexture(posBlue, character.objectiveBlue ? objectiveSuccess : objectiveFailure);
		
		GUI.DrawTexture(posGreen, texGreen);
		GUI.DrawTexture(posGreen, character.objectiveGreen ? objectiveSuccess : objectiveFailure);
		
		GUI.DrawTexture(posViolet, texViolet);
		GUI.DrawTexture(posViolet, character.objectiveViolet ? objectiveSuccess : objectiveFailure);
		
		GUI.DrawTexture(posYellow, texYellow);
		GUI.DrawTexture(posYellow, character.objectiveYellow ? objectiveSuccess : objectiveFailure);
	}
	
	void doUpdate()
	{
		// Set size and pos
		posWhite.width = 64f;
		posWhite.height = 64f;
		// On a 1920-wide screen, the first tile starts at 1920 - 125 - 320 = 1475, and with the
		// four gaps the last tile ends at 1895, 25 pixels from the edge.
		posWhite.x = Screen.width - 125 - 5*posWhite.width;
		posWhite.y = Screen.height - 25 - posWhite.height;
		
		posBlue.width = posWhite.width;
		posBlue.height = posWhite.height;
		// Each following tile is offset by one width plus a 25-pixel gap.
		posBlue.x = posWhite.x + posWhite.width + 25f;
		posBlue.y = posWhite.y;
		
		posGreen.width = posWhite.width;
		posGreen.height = posWhite.height;
		posGreen.x = posBlue.x + posBlue.width + 25f;
		posGreen.y = posWhite.y;
		
		posViolet.width = posWhite.width;
		posViolet.height = posWhite.height;
		posViolet.x = posGreen.x + posGreen.width + 25f;
		posViolet.y = posWhite.y;
		
		posYellow.width = posWhite.width;
		posYellow.height = posWhite.height;
		posYellow.x = posViolet.x + posViolet.width + 25f;
		posYellow.y = posWhite.y;
	}
}
