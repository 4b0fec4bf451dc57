/*
 * Exercises the game's helper classes one at a time: stage building from text maps, file, byte and
 * address helpers, local downloads, screenshot display, math, array and text helpers, child
 * search, popups, screen fitting, self-destruction and touch tracking. Most tests first call
 * Play.Start so the scene and captured console are fresh. They then drive frames with Play.Do or
 * Loop.Frame and check what is left in the scene.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class HelperTests
{
	/// <summary>
	/// Registers an empty object under "Chip/" plus its name in Resources, so the stage builder can
	/// load it as a chip prefab by that path.
	/// </summary>
	static GameObject Chip(string name)
	{
		GameObject go = new GameObject(name);
		Resources.Register("Chip/" + name, go);
		return go;
	}

	/// <summary>
	/// Builds a stage component with Floor as chip 0 and Wall as chip 1 on a fresh scene. One
	/// Loop.Frame lets the component run before its static results are read. A null map leaves
	/// stage1st empty, so a test can feed maps by hand.
	/// </summary>
	static StageConstructer Stage(int plane, string map)
	{
		Play.Start();
		GameObject obj = new GameObject("Stage", typeof(StageConstructer));
		StageConstructer sc = obj.GetComponent<StageConstructer>();
		sc.ChipPrefab = new GameObject[] { Chip("Floor"), Chip("Wall") };
		sc.PlaneMode = plane;
		sc.stage1st = map == null ? null : new TextAsset(map);
		Loop.Frame();
		return sc;
	}

	/// <summary>
	/// Counts live objects whose name matches exactly, so objects with any other name are left out.
	/// </summary>
	static int Count(string name) { return Array.FindAll(Loop.Objects(), g => g.name == name).Length; }

	[Fact]
	public void StageBuildsFromATextMapInTheXYPlane()
	{
		// Example: the rows "0 1" and "00" give stage[x,y] with x across. Column 0 is 0,0; column
		// 1 is -1 for the space, then 0; column 2 is 1, then -1 for the short second row. That
		// builds three Floor and one Wall.
		Stage(0, "0 1\n00\n");
		Assert.Equal(new[,] { { 0, 0 }, { -1, 0 }, { 1, -1 } }, StageConstructer.stage);
		Assert.Equal(3, Count("Floor"));
		Assert.Equal(1, Count("Wall"));
		Assert.Equal(new Rect(-0.5f, 0.5f, 2f, 1f), StageConstructer.stageEdge);
		Assert.Equal(new Rect(-1f, 0f, 3f, 2f), StageConstructer.stageNext);
	}

	[Fact]
	public void StageReadsAMultiMapFileAndBuildsInTheXZPlaneWithSetChipNames()
	{
		// PlaneMode 1 builds in the XZ plane, which is why the Block checked below sits at height
		// 0.
		Stage(1, null);
		// The text has three .Map sections but only two maps are kept, since the second is empty.
		// Map 0 rows "01" and "1" give columns {0,1} and {1,-1}; map 1 row "1 1" gives
		// {1},{-1},{1}.
		StageConstructer.ReadData(new TextAsset(".Map\r\n01\r\n1\r\n.Map\r\n\r\n.Map\r\n1 1\r\n.End\r\n"));
		Assert.Equal(2, StageConstructer.mapStatus.Length);
		Assert.Equal(new[,] { { 0, 1 }, { 1, -1 } }, StageConstructer.GetStage(0));
		Assert.Equal(new[,] { { 1 }, { -1 }, { 1 } }, StageConstructer.GetStage(1));
		// Chip 1 is renamed Block, so the two 1 cells of map 1 yield two Block objects.
		StageConstructer.SetChip(1, "Chip/Wall", "Block");
		StageConstructer.Build(1);
		Assert.Equal(2, Count("Block"));
		GameObject block = GameObject.Find("Block");
		Assert.Equal(0f, block.transform.position.y);
		// The two 0 cells of this array give the two Floor objects counted next; map 1 built no
		// floors.
		StageConstructer.Build(new int[,] { { 0, 0 } });
		Assert.Equal(2, Count("Floor"));
		Assert.Equal(new Rect(0.5f, -0.5f, 0f, 1f), StageConstructer.stageEdge);
	}

	[Fact]
	public void FilesBytesAndUrls()
	{
		string dir = Play.Start();
		string file = Path.Combine(dir, "a.txt");
		// The text round-trips unchanged, but OpenReadToken splits at both the carriage return and
		// the line feed, leaving an empty token between "one" and "two".
		MIO.FileSaveText(file, "one\r\ntwo");
		Assert.Equal("one\r\ntwo", MIO.FileLoadText(file));
		Assert.Equal(new[] { "one", "", "two" }, MIO.OpenReadToken(file, 0, false, false));
		float[] fl = { 1.5f, -2f };
		// Floats go through bytes and a file and come back equal, the negative value included.
		MIO.FileSaveBinary(file, MIO.ConvertFloatsToBytes(fl));
		Assert.Equal(fl, MIO.ConvertBytesToFloats(MIO.FileLoadBinary(file)));
		Assert.Equal("https://play.google.com/store/apps/details?id=com.example.stones", MIO.GetUrlReview(false));
		// The message is form-encoded into the address: the space becomes + and the ampersand %26.
		Assert.Equal("https://twitter.com/intent/tweet?text=a+b%26c", MIO.GetUrlTwitter("a b&c"));
		Assert.Equal("https://bit.ly/2IydZfO", MIO.GetShortUrl());
		// Application.platform is static and shared by every test, so the finally block puts
		// Android back for the tests that follow.
		Application.platform = RuntimePlatform.IPhonePlayer;
		try
		{
			Assert.StartsWith("https://itunes.apple.com/artist/", MIO.GetUrlGameCatalog());
		}
		finally
		{
			Application.platform = RuntimePlatform.Android;
		}
	}

	[Fact]
	public void DownloadsFromAServerOnThisMachine()
	{
		string dir = Play.Start();
		Texture2D png = new Texture2D(3, 2);
		byte[] body = png.EncodeToPNG();
		HttpListener server = new HttpListener();
		// The port stays within 20000 to 39999; for example, process id 12345 gives 32345.
		int port = 20000 + Environment.ProcessId % 20000;
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		// The server thread answers exactly two requests, one for each download below, each with
		// the same PNG body, then ends.
		Thread serve = new Thread(() =>
		{
			for (int i = 0; i < 2; i++)
			{
				HttpListenerContext c = server.GetContext();
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
		});
		serve.Start();
		try
		{
			string file = Path.Combine(dir, "dl.png");
			MIO.DownloadSave("http://127.0.0.1:" + port + "/a.png", file);
			Assert.Equal(body, File.ReadAllBytes(file));
			Texture2D tex;
			MIO.DownloadToTexture("http://127.0.0.1:" + port + "/a.png", out tex);
			Assert.Equal(3, tex.width);
			Assert.Equal(2, tex.height);
			// A file address for a missing file must come back within five seconds; running it in
			// a Task lets the test stop waiting instead of hanging.
			Task<WWW> failed = Task.Run(() => MIO.Download(new Uri(Path.Combine(dir, "none.png")).AbsoluteUri));
			Assert.True(failed.Wait(5000));
		}
		finally
		{
			// Join has a timeout, so a thread still blocked in GetContext cannot hold up the test;
			// Stop then closes the listener.
			serve.Join(5000);
			server.Stop();
		}
	}

	[Fact]
	public void DispScreenShotShowsTheCapturedPictureOnASignboard()
	{
		Play.Start();
		// The capture is requested, given 0.1 s of frames, and must be finished before the picture
		// is displayed.
		MIO.TakeScreenShot();
		Play.Do("wait 0.1");
		Assert.True(MIO.EndOfTakeScreenShot());
		// After 1.5 s the object named DispCapture shows the captured texture. The sound check
		// passes if the capture effect is playing or at least has a clip.
		MIO.DispScreenShot(new Vector3(0.5f, 0.5f, 5f), new Vector3(0.5f, 0.6f, 5f), 0.5f, 0f, true);
		Play.Do("wait 1.5");
		Renderer r = GameObject.Find("DispCapture").GetComponent<Renderer>();
		Assert.Same(MIO.pictureTexture, r.material.mainTexture);
		Assert.True(r.enabled);
		Assert.True(Sound.system[(int)Sound.SE.DISP_CAPTURE].isPlaying || Sound.system[(int)Sound.SE.DISP_CAPTURE].clip != null);
	}

	[Fact]
	public void MathArrayAndTextHelpers()
	{
		// The angle is compared to three decimals; from (0,0) to (0,1) it is 180 degrees.
		Assert.Equal(180f, Mathm.GetAngle(new Vector2(0, 0), new Vector2(0, 1)), 3);
		Assert.True(Mathm.CheckCrossingOver(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0)));
		Assert.False(Mathm.CheckCrossingOver(new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 2), new Vector2(2, 2)));
		// The segments (0,0)-(2,2) and (0,2)-(2,0) meet at their midpoint, (1,1); in the pair
		// above, (0,2)-(2,2) does not cross.
		Assert.Equal(new Vector2(1, 1), Mathm.GetCrossPoint(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0)));
		// The sort helpers return indexes, not values: for 3, 1, 2 the ascending order is indexes
		// 1, 2, 0 and the descending order is 0, 2, 1.
		Assert.Equal(new[] { 1, 2, 0 }, Mathm.SortAscending(new[] { 3f, 1f, 2f }));
		Assert.Equal(new[] { 0, 2, 1 }, Mathm.SortDecending(new[] { 3, 1, 2 }));
		Assert.Equal(new[] { 1, 0 }, Mathm.SortAscending(new[] { "b", "a" }));
		Assert.Equal(new[] { 1, 1, 1, 3, 3, 3, 5 }, Mathm.MakeLevelTable(7, 0, 10, 2, 3, 100, 1f));
		// Sorted, the five cards drawn from 1 to 5 must hold each number once, so no card repeats.
		int[] cards = Mathm.GetRandomCard(1, 5, 5);
		Array.Sort(cards);
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, cards);
		Assert.Equal(new[] { "a", "x", "b" }, MyArray.StrIns(MyArray.StrAdd(new[] { "a" }, "b"), "x", 1));
		Assert.Single(MyArray.StrAddUnique(new[] { "a" }, "a"));
		Assert.Equal(new[] { 2, 1 }, MyArray.IntIns(MyArray.IntAdd(null, 1), 2, 0));
		Assert.Equal(new[] { true, false }, MyArray.BoolAdd(new[] { true }, false));
		Assert.Equal("ガギア", MyText.ConvertToZenkakuKana("ｶﾞｷﾞｱ"));
		Assert.Equal("AB12: x", MyText.ConvertToHankaku("ＡＢ１２：　x"));
		Assert.Equal("80", MyText.GetInParenthesis("中文(繁體)(80)"));
		// 3725.5 s is 1 h, 2 min and 5.5 s. 90061 s is one day of 86400 s plus 3661 s, shown with
		// the day count first.
		Assert.Equal("01:02:05.5", MyText.GetTimeString(3725.5f));
		Assert.Equal("01 01:01:01.0", MyText.GetDateString(90061f));
	}

	[Fact]
	public void ObjectChildSearchAndToggles()
	{
		Play.Start();
		GameObject root = new GameObject("Root");
		GameObject a = new GameObject("Item_A");
		a.transform.SetParent(root.transform);
		GameObject b = new GameObject("Item_B", typeof(UnityEngine.UI.Toggle));
		b.transform.SetParent(a.transform);
		// The search covers descendants at any depth but not the root itself, so asking for "Root"
		// gives null.
		Assert.Same(b, MyObject.GetChildFromAll(root, "Item_B"));
		Assert.Null(MyObject.GetChildFromAll(root, "Root"));
		// Matching by name part returns a, the nearer child, first; the list form returns a and
		// then b.
		Assert.Same(a, MyObject.GetChildFromAllContain(root, "Item_"));
		Assert.Equal(new[] { a, b }, MyObject.GetChildsFromAllContain(root, "Item_"));
		Assert.Equal(new[] { b }, MyObject.GetChildsFromAll(root, "Item_B"));
		// Toggle 0 under a is the one on b, and it ends up switched on.
		MyObject.ToggleSet(a, 0);
		Assert.True(b.GetComponent<UnityEngine.UI.Toggle>().isOn);
	}

	[Fact]
	public void PopupTextureHoldsThenMovesFadesAndKeepsItsId()
	{
		Play.Start();
		GameObject go = new GameObject("P", typeof(GUITexture), typeof(PopupTexture));
		PopupTexture p = go.GetComponent<PopupTexture>();
		// Id 7 is used again by the twin below, whose Set with the same id returns null.
		p.Set(new Vector2(0.5f, 0.5f), new Texture2D(2, 1), 7, false);
		p.SetBlink(Color.white, Color.black, 2f);
		// During the first 0.5 s the popup holds its place. By 2.5 s it has risen into 0.51 to
		// 0.549, and the blink has changed its color.
		Play.Do("wait 0.5");
		Assert.Equal(0.5f, go.transform.position.y, 3);
		Play.Do("wait 2");
		Assert.InRange(go.transform.position.y, 0.51f, 0.549f);
		Assert.NotEqual(Color.white, go.GetComponent<GUITexture>().color);
		GameObject twin = new GameObject("Q", typeof(GUITexture), typeof(PopupTexture));
		Assert.Null(twin.GetComponent<PopupTexture>().Set(new Vector2(0, 0), new Texture2D(2, 1), 7, false));
		// At 4.85 s the popup is more than half faded, and by 6.35 s both it and the twin are
		// destroyed.
		Play.Do("wait 2.35");
		Assert.True(go.GetComponent<GUITexture>().color.a < 0.5f);
		Play.Do("wait 1.5");
		Assert.False(go);
		Assert.False(twin);
	}

	[Fact]
	public void ScreenFitAutoDestructAndTouchParticles()
	{
		Play.Start();
		GameObject fit = new GameObject("Fit", typeof(ScreenFit));
		new GameObject("CameraGUI", typeof(Camera)).transform.SetParent(fit.transform);
		// The extent runs from -5 to 5 in x, so the main camera's orthographic size becomes 5
		// divided by the aspect. The GUI camera copies it, and Ground is scaled to twice that size
		// in z.
		ScreenFit.Setup(new Vector3(-5, 0, -5), new Vector3(5, 0, 5), "Ground");
		Play.Do("wait 0.2");
		Assert.Equal(5f / Camera.main.aspect, Camera.main.orthographicSize, 3);
		Assert.Equal(Camera.main.orthographicSize, fit.transform.Find("CameraGUI").GetComponent<Camera>().orthographicSize);
		Assert.Equal(Camera.main.orthographicSize * 2f, GameObject.Find("Ground").transform.localScale.z, 3);
		// Each ScreenFit turns itself off after fitting; the second one is still on at 0.05 s and
		// off by 0.15 s.
		Assert.False(fit.GetComponent<ScreenFit>().enabled);
		GameObject fit2 = new GameObject("Fit2", typeof(ScreenFit));
		ScreenFit.Setup(new Vector3(-5, 0, -5), new Vector3(5, 0, 5), "Ground");
		Play.Do("wait 0.05");
		Assert.True(fit2.GetComponent<ScreenFit>().enabled);
		Play.Do("wait 0.1");
		Assert.False(fit2.GetComponent<ScreenFit>().enabled);

		// An AutoDestruct object with a particle system is still alive at 1 s and gone by 2.1 s.
		GameObject burst = new GameObject("Burst", typeof(ParticleSystem), typeof(AutoDestruct));
		Play.Do("wait 1");
		Assert.True(burst);
		Play.Do("wait 1.1");
		Assert.False(burst);

		ParticleSystem par = GameObject.Find("System").GetComponent<ParticleSystem>();
		// One touch makes the object named System emit 20 particles.
		Play.Do("touch 240 400");
		Assert.Equal(20, par.emitted);
		Play.Do("release", "wait 0.1");
		// Fingers fill MyTouch.status in arrival order. When finger 3 lifts, slot 0 becomes -1
		// while finger 9 stays in slot 1, so slots are not shifted down.
		Input.touches = new[] { new Touch { fingerId = 3, position = new Vector2(10, 10), phase = TouchPhase.Began }, new Touch { fingerId = 9, position = new Vector2(20, 20), phase = TouchPhase.Began } };
		Play.Do("wait 0.02");
		Assert.Equal(3, MyTouch.status[0].fingerId);
		Assert.Equal(9, MyTouch.status[1].fingerId);
		Input.touches = new[] { new Touch { fingerId = 9, position = new Vector2(20, 20), phase = TouchPhase.Moved } };
		Play.Do("wait 0.02");
		Assert.Equal(-1, MyTouch.status[0].fingerId);
		Assert.Equal(9, MyTouch.status[1].fingerId);
		Input.touches = new Touch[0];
		Play.Do("wait 0.02");
		Assert.Equal(-1, MyTouch.status[1].fingerId);
	}
}
