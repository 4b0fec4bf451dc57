using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the host's scene and plays it as a user would; the console is captured.
public static class Play
{
	public static StringWriter log;

	public static string Start(int seed = 1, string data = null)
	{
		data = data ?? NewData();
		log = new StringWriter();
		Console.SetOut(log);
		Scene.Load(seed, data);
		return data;
	}

	public static string NewData()
	{
		string dir = Path.Combine(Path.GetTempPath(), "stones-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static void Do(params string[] lines)
	{
		foreach (string line in lines) Assert.True(Host.Do(line), line);
	}

	// Starts a game of the mode and closes the help and tutorial that the first play opens.
	public static void ToGame(string mode)
	{
		Do("click " + mode, "wait 8", "click Close", "wait 1", "click Finish", "wait 2");
		Until(() => Game.subScene == Game.SCENE.SELECT);
	}

	public static void Until(Func<bool> done, float seconds = 60f)
	{
		for (int i = 0; i < seconds * 60f && !done(); i++) Loop.Frame();
		Assert.True(done(), "timed out");
	}

	public static GameObject Marked()
	{
		return Array.Find(GameObject.FindGameObjectsWithTag("Stone"), Host.Marked);
	}

	// Touches a stone, pulls it by (dx, dy) pixels and lets go.
	public static void Throw(GameObject stone, float dx, float dy)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(stone.transform.position);
		Do(At("touch", p.x, p.y), At("move", p.x + dx / 2, p.y + dy / 2), At("move", p.x + dx, p.y + dy), "release");
	}

	// A pointer command at a screen point, in whole pixels.
	public static string At(string command, float x, float y)
	{
		return command + " " + (int)Math.Round(x) + " " + (int)Math.Round(y);
	}

	// Throws a marked stone each end until the game reaches its result.
	public static void ToResult()
	{
		for (int end = 0; Game.scene != Game.SCENE.RESULT; end++)
		{
			Assert.True(end < 100, "no result after 100 ends");
			Until(() => Game.subScene == Game.SCENE.SELECT || Game.scene == Game.SCENE.RESULT, 120f);
			if (Game.scene == Game.SCENE.RESULT) break;
			Throw(Marked(), 0, -120);
			Do("wait 1");
		}
		Do("wait 1");
	}

	public static string Look() { return Host.Look(); }
	public static void NoException() { Assert.DoesNotContain("Exception", log.ToString()); }
}
