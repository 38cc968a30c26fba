// A stand-in for the Unity engine's UnityEngine library, written from the game scripts' calls:
// sound, video, text, materials, particles and the GUI. Nothing is heard or drawn: art is a blank
// placeholder with a name and a length, and the player prints what would show.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public readonly float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		// The sounds started, for the player to print.
		public static readonly List<(string clip, float volume)> played = new List<(string, float)>();
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		float end = -1;

		public bool isPlaying
		{
			get { return Time.time < end; }
		}
		public void Play()
		{
			end = Time.time + (clip == null ? 0 : clip.length);
			played.Add((clip?.name, volume));
		}
		public void Stop()
		{
			end = -1;
		}
	}

	public class Texture : Object
	{
	}

	public class MovieTexture : Texture
	{
		public readonly float duration;
		float end = -1;

		public MovieTexture(string name, float duration)
		{
			this.name = name;
			this.duration = duration;
		}
		public bool isPlaying
		{
			get { return Time.time < end; }
		}
		public void Play()
		{
			end = Time.time + duration;
		}
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material()
		{
		}
		public Material(Material source)
		{
			colors = new Dictionary<string, Color>(source.colors);
		}
		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}
		public Color GetColor(string propertyName)
		{
			return colors.GetValueOrDefault(propertyName);
		}
		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}
	}

	public class Renderer : Component
	{
		public Material material = new Material();

		internal override Component Clone()
		{
			Renderer copy = (Renderer)base.Clone();
			copy.material = new Material(material);
			return copy;
		}
	}

	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = new Color[5];

		internal override Component Clone()
		{
			ParticleAnimator copy = (ParticleAnimator)base.Clone();
			copy.colorAnimation = (Color[])colorAnimation.Clone();
			return copy;
		}
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
	}

	// Nothing is drawn: the frame's labels and buttons are kept for the player to print.
	public static class GUI
	{
		public static Matrix4x4 matrix;
		public static GUISkin skin = new GUISkin();
		// The captions of this frame: labels as they are, buttons in brackets.
		public static readonly List<string> drawn = new List<string>();
		// The caption of the button that the player presses in the next frame.
		public static string pressed;

		public static void Box(Rect position, Texture image)
		{
		}
		public static void Label(Rect position, string text)
		{
			drawn.Add(text);
		}
		public static bool Button(Rect position, string text)
		{
			drawn.Add("[" + text + "]");
			return text == pressed;
		}
	}
}
