/*
 * Plays the attached audio source at the global effects volume on start.
 */
using System;
[System.Serializable]
public class StartSound : UnityEngine.MonoBehaviour
{
	public StartSound()
	{
	}
	public virtual void Start()
	{
		this.audio.volume = global::GUISettingss.volumeFX;
		this.audio.Play();
	}
	public static void Main(){}
}
