/*
 * Drives the StartSound and TimedObjectDestructor scripts frame by frame on a freshly reset
 * engine, checking when the sound starts and when objects disappear.
 */
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
	/// <summary>
	/// Steps frames of Engine.FrameTime until their sum reaches seconds, so the last frame may run
	/// a little past it.
	/// </summary>
	static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += Engine.FrameTime)
			Engine.Frame(null);
	}

	[Fact]
	public void StartSoundPlaysAtTheEffectsVolumeAsTheObjectStarts()
	{
		Engine.Reset();
		GUISettingss.volumeFX = 0.3f;
		GameObject banner = new GameObject("Banner", typeof(AudioSource));
		banner.audio.clip = new AudioClip("chime", 2);
		banner.SetActive(false);
		banner.AddComponent("StartSound");
		Run(0.5f);
		Assert.False(banner.audio.isPlaying);
		banner.SetActive(true);
		// The inactive object stayed silent for half a second; it starts on the first frame after
		// activation.
		Engine.Frame(null);
		Assert.True(banner.audio.isPlaying);
		Assert.Equal(0.3f, banner.audio.volume);
	}

	[Fact]
	public void TimedObjectDestructorRemovesTheObjectOnTime()
	{
		Engine.Reset();
		GameObject[] timed = new GameObject[2], children = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			timed[i] = new GameObject("Timed");
			timed[i].SetActive(false);
			children[i] = new GameObject("Child");
			children[i].transform.parent = timed[i].transform;
			TimedObjectDestructor destructor = (TimedObjectDestructor)timed[i].AddComponent(typeof(TimedObjectDestructor));
			destructor.timeOut = 0.5f;
			destructor.detachChildren = i == 1;
			timed[i].SetActive(true);
		}
		Run(0.45f);
		Assert.Equal(4, Engine.objects.Count);
		Run(0.1f);
		// At about 0.55 seconds both timed objects are gone, along with the child that stayed
		// attached; the detached child survives and stays active.
		Assert.Equal(new[] { children[1] }, Engine.objects);
		Assert.True(children[1].activeInHierarchy);
	}
}
