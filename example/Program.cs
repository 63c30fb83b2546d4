// The host's part of a start: the boot scene's object with GameStartScript, run on the engine
// stand-in's frame loop. Prints each level the game loads; the game's log lines go to the console.
using System;
using UnityEngine;

class Program
{
	static void Main()
	{
		new GameObject("GameStart").AddComponent<GameStartScript>();
		for (int iFrame = 0, iShown = 0; iFrame < 60; iFrame++)
		{
			Host.Frame();
			for (; iShown < Host.Levels.Count; iShown++) Console.WriteLine("Loaded level: " + Host.Levels[iShown]);
		}
	}
}
