/*
 * Small audio helpers: an in-place random shuffle, and switches that make an AudioSource fully 2D
 * or fully 3D.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SoundManagerTools
{
	private static readonly System.Random random = new System.Random ();
	
	public static void Shuffle<T> (ref List<T> theList)
	{
		int n = theList.Count;
		// Fisher–Yates: each pass swaps slot n with a random slot from 0 to n.
		while (n > 1)
		{
			n--;
			int k = random.Next (n + 1);
			T temp = theList[k];
			theList[k] = theList[n];
			theList[n] = temp;
		}
	}

	public static void make2D (ref AudioSource theAudioSource)
	{
		theAudioSource.spatialBlend = 0;
	}
	
	public static void make3D (ref AudioSource theAudioSource)
	{
		theAudioSource.spatialBlend = 1;
	}

}
