/*
 * Three serializable resolution levels, Low, Normal and High, numbered zero to two.
 */
using System;
[System.Serializable]
public enum SunShaftsResolution
{
	Low = 0,
	Normal = 1,
	High = 2,
}
