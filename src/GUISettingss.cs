using System;
[System.Serializable]
public class GUISettingss : UnityEngine.MonoBehaviour
{
	// The player's settings; PlayIntroSound loads them from PlayerPrefs, with these defaults.
	[System.NonSerialized]
	public static float volumeFX = 1f;
	[System.NonSerialized]
	public static float volumeBG = 0.5f;
	[System.NonSerialized]
	public static int selectionLevel = 0;
	[System.NonSerialized]
	public static int selectionSet = 0;
	[System.NonSerialized]
	public static bool anihilation = false;
	[System.NonSerialized]
	public static bool relaxmode = false;
	[System.NonSerialized]
	public static bool showInstructions = true;
	// The screen width the GUI is laid out for; it is scaled by Screen.width / widthLimit.
	[System.NonSerialized]
	public static int widthLimit = 800;
}
