/*
 * Two serializable choices, Simple and Advanced, numbered zero and one.
 */
using System;
[System.Serializable]
public enum ColorCorrectionMode
{
	Simple = 0,
	Advanced = 1,
}
