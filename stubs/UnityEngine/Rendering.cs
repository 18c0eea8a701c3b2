// Stand-in for the Unity engine's rendering, audio and immediate GUI: nothing is drawn or heard.
// What a player would see and hear is kept as text: GUI calls are recorded in Engine.Drawn each
// frame, and sounds that start or stop are printed.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class AudioClip : Object
	{
	}

	public class MeshRenderer : Component
	{
		public Material[] sharedMaterials = new Material[1];

		public Material sharedMaterial
		{
			get { return sharedMaterials[0]; }
			set { sharedMaterials = new[] { value }; }
		}
	}

	public class Light : Behaviour
	{
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float[] layerCullDistances = new float[32];

		/// The first live, active and enabled camera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					Camera c = go.IsLive && go.activeInHierarchy ? go.GetComponent<Camera>() : null;
					if (c && c.enabled)
						return c;
				}
				return null;
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;
		public float volume = 1;

		public void Play()
		{
			Engine.Print(string.Format("sound: {0} plays {1} (pitch {2:F2}, volume {3:F2})", name, clip ? clip.name : "nothing", pitch, volume));
		}

		public void Stop()
		{
			Engine.Print(string.Format("sound: {0} stops {1}", name, clip ? clip.name : "nothing"));
		}
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style)
		{
			Texture2D bg = style.normal.background;
			Engine.Drawn.Add(string.Format("label \"{0}\" at {1}{2}", text, position, bg ? " on " + bg.name : ""));
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Engine.Drawn.Add(string.Format("texture {0} at {1}", image ? image.name : "none", position));
		}
	}
}
