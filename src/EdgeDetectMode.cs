/*
 * Two serializable edge modes, Thin and Thick, numbered zero and one.
 */
using System;
[System.Serializable]
public enum EdgeDetectMode
{
	Thin = 0,
	Thick = 1,
}
