/*
 * Three serializable flare styles: Ghosting zero, Hollywood one, Combined two.
 */
using System;
[System.Serializable]
public enum LensflareStyle
{
	Ghosting = 0,
	Hollywood = 1,
	Combined = 2,
}
