/*
 * Intro and Game are the level builders that Player registers in Engine.levels, run at the end of
 * the frame that loads their level once the old objects are gone. Each GameObject joins
 * Engine.objects as it is made, so a builder only makes objects and sets the scripts' fields on
 * them.
 */
using System.Linq;
using UnityEngine;

// The scenes, built in code as the engine would load them: the objects, their components and the
// values that the scripts expect to find set in the editor. Art is a blank placeholder.
public static class Scenes
{
	/// <summary>
	/// Player uses it too: a column is this many units, and the pointer catches a cube within half
	/// of it on each axis, so column 3 is 7.5 units right of the leftmost cube.
	/// </summary>
	public const float UnitSpace = 2.5f;

	public static void Intro()
	{
		MainCamera();
		GameObject intro = new GameObject("Intro", typeof(AudioSource));
		intro.audio.clip = new AudioClip("intro sound", 4);
		PlayIntroSound script = (PlayIntroSound)intro.AddComponent(typeof(PlayIntroSound));
		script.MyVideoTexture = new MovieTexture("intro video", 4);
		// Inactive, so Player's screen prints this text only once it is activated.
		script.loading = Inactive(Text("Loading", "Loading the game..."));
		script.skinrest = new GUISkin();
	}

	public static void Game()
	{
		// AddComponent on the active camera runs any Awake at once, before the fields below are
		// set; Start, called in a later frame, finds them set.
		SphereGenerator board = (SphereGenerator)MainCamera().AddComponent(typeof(SphereGenerator));
		board.UnitSpace = UnitSpace;
		// Inactive templates, so Player's board and pointer leave them out.
		board.cubeobjects = Enumerable.Range(0, 5).Select(i => Inactive(new GameObject("Cube " + i, typeof(Renderer)))).ToArray();
		board.lightsobjects = Enumerable.Range(0, 5).Select(i => new GameObject("Light " + i)).ToArray();
		// In the order of the tags in SphereGenerator.GetRandomColor.
		board.cubecolors = new[] { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0), new Color(0, 1, 1),
			new Color(1, 0, 1), new Color(1, 0.5f, 0), new Color(0.5f, 0, 0.5f), new Color(0.5f, 0.5f, 0.5f) };
		board.ScoreBox = Text("Score", "Score : 0");
		board.LastScore = Text("Last score", "Last : 0");
		board.GameOverBanner = Banner("GAME OVER", "game over");
		board.GameClearedBanner = Banner("BOARD CLEARED", "board cleared");
		board.instructions = Text("Instructions", "Point at two or more touching cubes of one colour and click to clear them.");
		board.IntroSound = new GameObject("Intro sound", typeof(AudioSource)).audio;
		board.RemoveSound = Clip("remove");
		board.PopSounds = Enumerable.Range(1, 9).Select(i => Clip("pop " + i)).ToArray();
		board.TransitionSound = Clip("transition");
		board.finish = Clip("finish");
		board.koin = Clip("koin");
		GameObject particle = Inactive(new GameObject("Removal particle"));
		particle.AddComponent(typeof(AudioSource));
		particle.AddComponent(typeof(TimedObjectDestructor));
		foreach (string name in new[] { "Sparks", "Stars" })
			new GameObject(name, typeof(ParticleAnimator)).transform.parent = particle.transform;
		board.SphereRemovalParticle = particle;
		GameObject radio = new GameObject("Radio", typeof(AudioSource));
		radio.audio.clip = new AudioClip("music", 600);
		// Play records the music, so the next screen printed lists it at this volume.
		radio.audio.volume = GUISettingss.volumeBG;
		radio.audio.Play();
		board.radio = radio.transform;
	}

	static GameObject MainCamera()
	{
		return new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
	}

	static GameObject Text(string name, string text)
	{
		GameObject o = new GameObject(name, typeof(GUIText));
		o.guiText.text = text;
		return o;
	}

	// Shows with its sound, through StartSound.
	static GameObject Banner(string text, string sound)
	{
		GameObject banner = Inactive(Text(text, text));
		banner.AddComponent(typeof(AudioSource));
		banner.audio.clip = Clip(sound);
		// Added after the banner went inactive, so StartSound's Awake waits until the banner is
		// activated.
		banner.AddComponent(typeof(StartSound));
		return banner;
	}

	static GameObject Inactive(GameObject o)
	{
		o.SetActive(false);
		return o;
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip(name, 1);
	}
}
