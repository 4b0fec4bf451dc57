// Starts the game as the phone would: the scene, the first frames, then one command a line from stdin.
// Options: --seed N (the random seed), --data DIR (persistentDataPath, where the saved data lives).
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		int seed = 1;
		string data = Application.persistentDataPath;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
			if (args[i] == "--data") data = args[i + 1];
		}
		Scene.Load(seed, data);
		string line;
		while (!Loop.quit && (line = Console.ReadLine()) != null) Host.Do(line);
		// The app closing saves its prefs, as Unity does.
		if (!Loop.quit) PlayerPrefs.Save();
	}
}
