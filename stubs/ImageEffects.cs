// Stand-in for the two camera image effects of the Unity engine's standard assets that src/ names.
// A renderer is not rebuilt: they only hold the values the game sets.
using UnityEngine;

public class SunShafts : MonoBehaviour
{
	public Color sunColor;
}

public class VortexEffect : MonoBehaviour
{
}
