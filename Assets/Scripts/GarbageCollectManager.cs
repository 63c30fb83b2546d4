/*
 * Forces a full garbage collection once every frameFreq frames, 30 by default.
 */
using UnityEngine;
using System;

public class GarbageCollectManager : MonoBehaviour {
	
	public int frameFreq = 30;

	void Update () {
		if (Time.frameCount % frameFreq == 0) {
            System.GC.Collect();
        }
	}
}
