// Stand-in for NGUI's NGUITools: the UI sound volume and an inclusive random range.
using UnityEngine;

public static class NGUITools
{
	// Volume of the UI's own sounds, 0 (muted) to 1.
	public static float soundVolume = 1f;

	// A random int from min to max, both included.
	public static int RandomRange (int min, int max)
	{
		if (min >= max) return min;
		return Random.Range(min, max + 1);
	}
}
