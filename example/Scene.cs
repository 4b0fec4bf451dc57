// The host's scene: what Unity would load from the game's scene and prefab assets, built in code. Each
// object has just the components, children and tags that the scripts look up; buttons call
// MyCanvas.OnCLick with their key, as the editor wires them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Load gives each run a fresh start. It restores the game's statics, resets the loop, seeds the
/// random generator, points the data path and prefs at the chosen folder, builds the scene,
/// registers the templates, and then runs warm-up frames. Build makes the objects that exist from
/// the start: the camera, the System and Ads objects, the ground with its walls, and Game with five
/// canvases that it stores in Game's fields. Prefabs registers, under the Resources paths the
/// scripts load, the templates the game copies later. The game's code only finds these objects
/// through the names, tags and components given here.
/// </summary>
public static class Scene
{
	// The pool's size: the ground's scale in x and z.
	public static readonly Vector3 POOL = new Vector3(18f, 1f, 30f);
	/// <summary>
	/// Sixty frames of 1/60 s, one second of play before the first command is read.
	/// </summary>
	const int WARM_UP_FRAMES = 60;

	// A fresh start of the app: statics as a new process has them, the engine reset, the scene built,
	// then the first frames run until the title is up.
	public static void Load(int seed, string dataDir)
	{
		ResetStatics(typeof(Game).Assembly);
		Loop.Reset();
		UnityEngine.Random.InitState(seed);
		Application.persistentDataPath = dataDir;
		PlayerPrefs.Reload();
		// Build and Prefabs run while Loop.loading is set, and EndLoading closes that state before
		// any frame runs.
		Loop.loading = true;
		Build();
		Prefabs();
		Loop.EndLoading();
		for (int i = 0; i < WARM_UP_FRAMES; i++) Loop.Frame();
	}

	/// <summary>
	/// Filled on the first Load only, so later Loads in the same process return to the values from
	/// before the first start.
	/// </summary>
	static Dictionary<FieldInfo, object> initial;

	// The game's statics go back to the values they had before the first start; arrays are copied anew.
	static void ResetStatics(Assembly asm)
	{
		if (initial == null)
		{
			initial = new Dictionary<FieldInfo, object>();
			foreach (Type t in asm.GetTypes())
			{
				// An open generic type has no statics of its own to read.
				if (t.IsGenericTypeDefinition) continue;
				// Running each class constructor first means every static initializer has run
				// before its field is recorded.
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Const and readonly fields are left alone. An array is cloned so the game's
					// later writes into it do not change the record; Array.Clone copies only the
					// top level.
					if (!f.IsLiteral && !f.IsInitOnly) initial[f] = f.GetValue(null) is Array ? ((Array)f.GetValue(null)).Clone() : f.GetValue(null);
				}
			}
		}
		// Each restore clones arrays again, so no two runs share one array.
		foreach (KeyValuePair<FieldInfo, object> kv in initial) kv.Key.SetValue(null, kv.Value is Array ? ((Array)kv.Value).Clone() : kv.Value);
	}

	static GameObject Ui(string name, Transform parent, params Type[] types)
	{
		// Putting RectTransform first gives the object a RectTransform instead of a plain
		// Transform; SetParent with false keeps its local values.
		GameObject go = new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray());
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	static Text Label(string name, Transform parent, string text, params Type[] more)
	{
		Text t = Ui(name, parent, more.Prepend(typeof(Text)).ToArray()).GetComponent<Text>();
		t.text = text;
		return t;
	}

	static GameObject Btn(string name, Transform parent, Component target, string key, string label, params Type[] more)
	{
		// Prepending Button and then Image gives the order Image, Button, then the extras. Passing
		// no target, as the templates do, adds no listener.
		GameObject go = Ui(name, parent, more.Prepend(typeof(Button)).Prepend(typeof(Image)).ToArray());
		if (target != null) go.GetComponent<Button>().onClick.AddPersistentListener(target, "OnCLick", key);
		// The label is a child named "Text", which is where GetComponentInChildren finds it.
		if (label != null) Label("Text", go.transform, label);
		return go;
	}

	// A canvas with MyCanvas and its "Panel"; returns the panel.
	static Transform Canvas(string name, Transform parent, out MyCanvas canvas)
	{
		GameObject go = Ui(name, parent, typeof(MyCanvas));
		canvas = go.GetComponent<MyCanvas>();
		// The Panel's CanvasGroup is what Host.Collect checks, so fading it to alpha 0 hides
		// everything under the canvas.
		return Ui("Panel", go.transform, typeof(CanvasGroup)).transform;
	}

	static void Build()
	{
		GameObject cam = new GameObject("Main Camera", typeof(Camera));
		cam.tag = "MainCamera";
		// The camera is 20 up and looks straight down. An orthographic size of 15, half of the
		// pool's 30 in z, fits the pool's length to the screen height.
		cam.transform.position = new Vector3(0f, 20f, 0f);
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		cam.GetComponent<Camera>().orthographicSize = POOL.z / 2f;

		new GameObject("EventSystem", typeof(EventSystem));

		GameObject sys = new GameObject("System", typeof(ParticleSystem), typeof(MUI), typeof(MIO), typeof(Music), typeof(Sound), typeof(MyTouch));
		sys.GetComponent<ParticleSystem>().playOnAwake = false;
		MyTouch touch = sys.GetComponent<MyTouch>();
		touch.useMultiTouch = true;
		touch.useEffect = true;

		new GameObject("Ads", typeof(MyAdMob));

		GameObject ground = new GameObject("Ground");
		ground.transform.localScale = POOL;
		// The pool's walls, as thick as the pool, just outside its four edges: they move with the ground.
		foreach (Vector3 side in new[] { new Vector3(1, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 0, 1), new Vector3(0, 0, -1) })
		{
			GameObject wall = new GameObject("PoolWall", typeof(BoxCollider));
			wall.tag = "Wall";
			wall.transform.SetParent(ground.transform, false);
			wall.transform.localPosition = side;
			// For side (1,0,0) the local scale is (1,1,3), so under the ground's scale the wall is
			// 18 by 90 and centred at x 18. It spans x 9 to 27 and z -45 to 45, which also closes
			// the corners.
			wall.transform.localScale = new Vector3(1f + 2f * Mathf.Abs(side.z), 1f, 1f + 2f * Mathf.Abs(side.x));
		}

		// The canvases are children of Game and are stored in its fields.
		GameObject obj = new GameObject("Game", typeof(Game));
		Game game = obj.GetComponent<Game>();
		MyCanvas c;

		Transform p = Canvas("Canvas_Title", obj.transform, out c);
		game.TitleCanvas = c.gameObject;
		Label("Text_ScoreSingle", p, "----");
		Label("Text_ScoreVersus", p, "----");
		Btn("StartSingle", p, c, "StartSingle", "Single");
		Btn("StartVersus", p, c, "StartVersus", "Versus");

		p = Canvas("Canvas_Play", obj.transform, out c);
		game.PlayCanvas = c.gameObject;
		Btn("Button_Pause", p, c, "Pause", "Pause", typeof(MyButton));
		Btn("Button_Help", p, c, "Help", "Help", typeof(MyButton));
		Transform single = Ui("Panel_Single", p).transform;
		Label("Text_Score", single, "0", typeof(MyGuiEffect));
		Label("Text_End", single, "End");
		Transform versus = Ui("Panel_Versus", p).transform;
		for (int i = 1; i <= 2; i++)
		{
			Label("Text_Score_P" + i, versus, "0", typeof(MyGuiEffect));
			Label("Text_End_P" + i, versus, "End");
			Label("Text_Message_P" + i, versus, string.Empty);
			Ui("Image_Sign_P" + i, versus, typeof(RawImage), typeof(MyGuiEffect));
		}

		p = Canvas("Canvas_Pause", obj.transform, out c);
		game.PauseCanvas = c.gameObject;
		Label("Text_Title", p, "Pause");
		Btn("Continue", p, c, "Continue", "Continue");
		Btn("GiveUp", p, c, "GiveUp", "GiveUp");
		Btn("Cancel", p, c, "Cancel", "Back");

		p = Canvas("Canvas_Result", obj.transform, out c);
		game.ResultCanvas = c.gameObject;
		Ui("RawImage_Message", p, typeof(RawImage));
		Label("Text_Message_P1", p, string.Empty);
		Label("Text_Score_P1", p, string.Empty);
		versus = Ui("Panel_Versus", p).transform;
		Label("Text_Message_P2", versus, string.Empty);
		Label("Text_Score_P2", versus, string.Empty);
		Ui("Point_SaluteL", p).transform.position = new Vector3(-8f, 5f, 10f);
		Ui("Point_SaluteR", p).transform.position = new Vector3(8f, 5f, 10f);
		Btn("Title", p, c, "Title", "Title");
		Btn("Button_Leaderboard", p, c, "Leaderboard", "Leaderboard");
		Btn("Share", p, c, "Share", "Share");
		Btn("Button_Ads", p, c, "Ads", "Ads");

		p = Canvas("Canvas_Tutorial", obj.transform, out c);
		game.TutorialCanvas = c.gameObject;
		Label("Text_Title", p, "HowToPlay");
		Btn("Finish", p, c, "Finish", "Finish");
	}

	static GameObject Asset(string path, GameObject go)
	{
		Resources.Register(path, go);
		return go;
	}

	static GameObject Particle(string path, string tag, bool autoDestruct)
	{
		// The object takes the last part of its path as its name, so "Particle/Collide" becomes
		// "Collide"; only one-shot effects get AutoDestruct.
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), typeof(ParticleSystem));
		go.tag = tag;
		if (autoDestruct) go.AddComponent<AutoDestruct>();
		return Asset(path, go);
	}

	static void Prefabs()
	{
		foreach (string plane in new[] { "XZ", "XY" })
		{
			GameObject board = new GameObject("Signboard_" + plane, typeof(Signboard));
			board.AddComponent<Renderer>().sharedMaterial = new Material("Signboard");
			// Signboard records its base angles on Awake, so copies of the XZ board keep this
			// 90-degree tilt and lie flat under the downward camera.
			if (plane == "XZ") board.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			Asset("PreFab/Signboard/Signboard_" + plane, board);
		}
		// This entry is a Material rather than an object.
		Resources.Register("PreFab/Signboard/DispCapture", new Material("DispCapture"));

		foreach (string corner in new[] { "Quit", "Moai" })
		{
			GameObject btn = Btn(corner, null, null, null, null, typeof(CornerButton));
			// Screen size is read when Prefabs runs. On a 480 by 800 screen, Quit sits at (30,
			// 770) and Moai at (450, 770).
			btn.transform.position = new Vector3(corner == "Quit" ? 30f : Screen.width - 30f, Screen.height - 30f, 0f);
			Asset("PreFab/CornerButton/" + corner, btn);
		}

		GameObject sweeper = new GameObject("Sweeper");
		new GameObject("IceDust", typeof(ParticleSystem)).transform.SetParent(sweeper.transform);
		// The root has no ParticleSystem, so this reaches the IceDust child.
		sweeper.GetComponentInChildren<ParticleSystem>().playOnAwake = false;
		Asset("PreFab/Sweeper", sweeper);

		// Built with Ui so it has the RectTransform that Indicator.SetUp resizes.
		Asset("PreFab/Indicator/Tap", Ui("Tap", null, typeof(RawImage), typeof(Indicator)));

		for (int i = 1; i <= 2; i++)
		{
			GameObject stone = new GameObject("StoneP" + i, typeof(Rigidbody), typeof(SphereCollider), typeof(Renderer), typeof(Stone));
			stone.tag = "Stone";
			// StoneP1 gets side 0 and StoneP2 gets side 1.
			stone.GetComponent<Stone>().side = (Stone.SIDE)(i - 1);
			Asset("PreFab/Stone/StoneP" + i, stone);
		}
		GameObject cursor = new GameObject("Cursor", typeof(Renderer));
		cursor.tag = "Cursor";
		Asset("PreFab/Cursor", cursor);
		Asset("PreFab/CursorLine", new GameObject("CursorLine", typeof(LineRenderer)));

		GameObject house = new GameObject("House", typeof(Renderer), typeof(House));
		house.tag = "House";
		house.GetComponent<Renderer>().sharedMaterial = new Material("House");
		house.transform.localScale = new Vector3(13f, 1f, 13f);
		Asset("PreFab/House", house);

		foreach (string pop in new[] { "Popup", "PopupRev" })
		{
			// Popup reads its Text when Set3D is called; PopupRev is turned 180 degrees in the
			// screen plane.
			GameObject popup = Ui(pop, null, typeof(Text), typeof(Popup));
			popup.tag = "Effect";
			if (pop == "PopupRev") popup.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
			Asset("PreFab/Popup/" + pop, popup);
		}

		foreach (string name in new[] { "Generate", "Pickup", "StoneVanish", "HouseVanish", "HouseJudge", "Salute", "JudgeFriend", "JudgeRival", "GetScoreP1", "GetScoreP2", "GetScoreSingle" })
		{
			Particle("Particle/" + name, "Effect", true);
		}
		GameObject collide = Particle("Particle/Collide", "Effect", true);
		for (int i = 0; i < 2; i++) new GameObject("Spark", typeof(ParticleSystem)).transform.SetParent(collide.transform);
		// The marks on selectable stones and on the live house stay until the game removes them.
		Particle("Particle/CanSelect", "HouseEffect", false);
		Particle("Particle/NextHouse", "HouseEffect", false);
		Particle("Particle/Notice", "Notice", false);

		// A dialog: its message, ten lines that each hold a template button, and a tap outside it.
		GameObject dialog = Ui("MyDialog", null, typeof(MyCanvas));
		MyCanvas dc = dialog.GetComponent<MyCanvas>();
		Transform panel = Ui("Panel", dialog.transform, typeof(CanvasGroup)).transform;
		Label("TextMessage", panel, string.Empty);
		for (int i = 0; i < 10; i++)
		{
			// The "00" format names the lines PanelLine_00 to PanelLine_09.
			GameObject line = Ui("PanelLine_" + i.ToString("00"), panel, typeof(LayoutElement));
			Btn("Button", line.transform, null, null, "Button");
		}
		// ScreenCancel sits beside the Panel rather than inside it, so the panel's CanvasGroup
		// does not hide it, and its click sends "ScreenCancel" to the dialog's MyCanvas.
		Btn("ScreenCancel", dialog.transform, dc, "ScreenCancel", null);
		Asset("Menu/MyDialog", dialog);

		GameObject help = Ui("MyHelp", null, typeof(MyCanvas));
		MyCanvas hc = help.GetComponent<MyCanvas>();
		panel = Ui("Panel", help.transform, typeof(CanvasGroup)).transform;
		Label("Text_Help", panel, "HelpText");
		// The help buttons send the keys "0" and "1".
		Btn("Close", panel, hc, "0", "Close");
		Btn("Tutorial", panel, hc, "1", "HowToPlay");
		Asset("Menu/MyHelp", help);

		// MUI.TelopSetup copies this and sets its Text; the copy's name starts with "Telop", which
		// Host.Look prints as a telop line.
		Asset("Menu/Telop", Ui("Telop", null, typeof(Text)));
		foreach (string icon in new[] { "Icon", "IconL", "IconR" }) Asset("Menu/ButtonIcon/" + icon, Ui(icon, null, typeof(RawImage)));

		Asset("PreFab/Video/VideoPlayer", new GameObject("VideoPlayer", typeof(VideoPlayer)));
	}
}
