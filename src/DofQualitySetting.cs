/*
 * Three serializable quality levels, Low to High, numbered zero to two.
 */
using System;
[System.Serializable]
public enum DofQualitySetting
{
	Low = 0,
	Medium = 1,
	High = 2,
}
