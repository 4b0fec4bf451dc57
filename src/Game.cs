/*
 * Runs a stone game with houses and ends on one Unity component. Each frame, Update picks a
 * handler from the scene value, and most state sits in static fields that these handlers and other
 * classes read and write. Start builds signboards, sweepers, canvases and prefab caches, while
 * camera fitting, the play area and the title screen wait until the fifth frame. A match runs from
 * ToGameStart through an opening into Update_Play, which steps subScene through stone movement,
 * then NOTICE, JUDGE and POINT repeated for each stone, then CLOSE, until ToResult saves records
 * to PlayerPrefs. Help, the tutorial video, pause, ads and system dialogs branch off and return
 * through scene and beforeScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Advertisements;

public class Game : MonoBehaviour
{
	/// <summary>
	/// Found by the object name "Ads" in Start. Shown on the title, pause and result screens;
	/// hidden when a match starts, on help and on quit.
	/// </summary>
	public static	    MyAdMob		advertise;

	public const string SHORT_URL_ANDROID = "https://links.example/app-android";
	public const string SHORT_URL_IOS = "https://links.example/app-ios";
	public const string SHORT_URL_IOS_ENG = "https://links.example/app-ios-en";

	/// <summary>
	/// Ids passed to Ranking. The three GET ids are reported from ToResult when the saved
	/// single-player best reaches 1, 10 or 100.
	/// </summary>
	const string LEADERBOARD				= "YOUR_LEADERBOARD_ID";
	const string ACHIEVEMENT_PLAY_1P		= "YOUR_ACHIEVEMENT_PLAY_1P_ID";
	const string ACHIEVEMENT_PLAY_VS		= "YOUR_ACHIEVEMENT_PLAY_VS_ID";
	const string ACHIEVEMENT_GET_001		= "YOUR_ACHIEVEMENT_GET_001_ID";
	const string ACHIEVEMENT_GET_010		= "YOUR_ACHIEVEMENT_GET_010_ID";
	const string ACHIEVEMENT_GET_100		= "YOUR_ACHIEVEMENT_GET_100_ID";


    /// <summary>
    /// Slots passed to Sound.Set and Sound.Play. SWEEP is 26 and the five sweep clips fill 26 to
    /// 30, so MAX = 31 sits one past them; Announce uses MAX to mean no voice.
    /// </summary>
    public enum SE
    {
		BALL_COLLIDE = 0,
		DELIVERY,
		END_START,
		MARK_START,
		GET_POINT,
		FRIEND_STONE,
		RIVAL_STONE,
		PICK_STONE,
		NOTICE,
		VOICE_GAME_START,
		VOICE_GAME_SET,
		VOICE_NEW_RECORD,
		VOICE_EXTRA_END,
		VOICE_P1,
		VOICE_P2,
		VOICE_P1_WIN,
		VOICE_P2_WIN,
		VOICE_DEAD_TIME,
		VOICE_GET_POINT,
		VOICE_GET_POINTS,
		VOICE_RIVAL_STONE,
		VOICE_NUMBER_1,
		VOICE_NUMBER_2,
		VOICE_NUMBER_3,
		VOICE_NUMBER_4,
		VOICE_NUMBER_5,
		SWEEP,
		MAX = 31
	}


    /// <summary>
    /// Music slots bound to clips in SetMusic.
    /// </summary>
    public enum BGM
    {
	    TITLE = 0,
	    RESULT,
	    FANFARE,
	    OPENING,
	    MAX
	}


/// <summary>
/// Selects the stone counts, score panels, end numbering and result rules used throughout.
/// </summary>
public enum MODE
{
	SINGLE = 0,
	VERSUS,
}

	/// <summary>
	/// Index 0 shows the title, finish and most announcements, and its IsEnd and IsPeriod gate
	/// scene changes. Index 1 is reinitialised on pause and help, and Announce uses it when called
	/// with 1.
	/// </summary>
	static Signboard[] scrSignboard = new Signboard[2];
    /// <summary>
    /// Top-level state read by Update. subScene holds the step inside OPENING and PLAY; both share
    /// the SCENE enum, and NOP means no step.
    /// </summary>
    public static Game.SCENE scene = Game.SCENE.PLAY;
    public static Game.SCENE subScene = Game.SCENE.NOP;
    /// <summary>
    /// Seconds spent in the current subScene step. Update_Play adds deltaTime each frame, and each
    /// step waits on this value before moving on.
    /// </summary>
    public static float sceneCount = 0;
	/// <summary>
	/// Saved by ToHelp so FromHelp can go back to TITLE, or otherwise to PLAY.
	/// </summary>
	static Game.SCENE beforeScene;
	
    /// <summary>
    /// NOP through ADS are top-level scenes; READY through START are steps stored in subScene.
    /// </summary>
    public enum SCENE
    {
        NOP = -1,
        OPENING = 0,
        PLAY,
        PAUSE,
        HELP,
        TUTORIAL,
        TITLE,
        FINISH,
        RESULT,
        QUIT,
        ADS,

		READY,
		SELECT,
		MOVING,
		NOTICE,
		JUDGE,
		POINT,
		CLOSE,
		EXTRA,
		START,
	}


	/// <summary>
	/// Update counts this down and does nothing else until it reaches 0 on the fifth frame, which
	/// runs Start_Camera and ToTitle.
	/// </summary>
	int warmUpFrame = 5;
	/// <summary>
	/// Time spent in QUIT. Update quits once it reaches one second, the same length as ToQuit's
	/// fade to black.
	/// </summary>
	static float quitCount = 0.0f;
	/// <summary>
	/// Set when help opens automatically on first run. FromHelp then continues into the tutorial
	/// instead of closing.
	/// </summary>
	static bool flagAutoHelp = false;

	/// <summary>
	/// Seconds of touch lock, set to 0.25 after help and 0.5 after an ad. Update drains it only
	/// while the mouse button is up, and clears MyTouch.selectedGameObject when it reaches zero.
	/// </summary>
	public static float touchLock = 0.0f;


	/// <summary>
	/// Scene-assigned roots; Start caches their MyCanvas components in the static canvas fields.
	/// </summary>
	public GUISkin skin;
	public GameObject TitleCanvas;
	public GameObject PlayCanvas;
	public GameObject PauseCanvas;
	public GameObject ResultCanvas;
	public GameObject TutorialCanvas;


	/// <summary>
	/// Builds the long-lived objects once. Camera-dependent setup waits for the warm-up in Update,
	/// so poolArea and screenArea hold no measured values until then.
	/// </summary>
	void Start()
	{
		MUI.planeMode = MUI.PLANE.XZ;
		MUI.defaultScreenSize = new Vector2(480, 800);
		MUI.FadeIn(1000.0f, Color.white);


		Localize.LoadLanguageFile();
		// Both signboards come from the same prefab; each scene loads its own material and
		// timeline into them later.
		scrSignboard[0] = (Instantiate(Resources.Load("PreFab/Signboard/Signboard_XZ")) as GameObject).GetComponent<Signboard>();
		scrSignboard[1] = (Instantiate(Resources.Load("PreFab/Signboard/Signboard_XZ")) as GameObject).GetComponent<Signboard>();
		for(int i = 0; i < scrSignboard.Length; i ++)
		{
			scrSignboard[i].Init();
		}

		canvasTitle = TitleCanvas.GetComponent< MyCanvas >();
		canvasPlay = PlayCanvas.GetComponent< MyCanvas >();
		canvasPause = PauseCanvas.GetComponent< MyCanvas >();
		canvasResult = ResultCanvas.GetComponent< MyCanvas >();
		canvasTutorial = TutorialCanvas.GetComponent< MyCanvas >();
		
		quitButton = (Instantiate(Resources.Load("PreFab/CornerButton/Quit")) as GameObject).GetComponent< CornerButton >();
		moaiButton = (Instantiate(Resources.Load("PreFab/CornerButton/Moai")) as GameObject).GetComponent< CornerButton >();

		// One sweeper, one dust emitter and one previous position per touch slot, indexed by the
		// finger number FingerDown receives.
		curObj = new GameObject[ MyTouch.max ];
		parDust = new ParticleSystem[ MyTouch.max ];
		befPos = new Vector3[ MyTouch.max ];

		for(int i = 0; i < MyTouch.max; i ++)
		{
	        curObj[i] = Instantiate(Resources.Load("PreFab/Sweeper")) as GameObject;
			curObj[i].name = "Sweeper";

	        // Parks each sweeper at (100,100,100), away from the board, until a finger moves it;
	        // befPos starts from the same point.
	        curObj[i].transform.position = befPos[i] = new Vector3(100, 100, 100);

			parDust[i] = curObj[i].transform.Find("IceDust").GetComponent<ParticleSystem>();
		}


		indicatorTap = (Instantiate(Resources.Load("PreFab/Indicator/Tap")) as GameObject).GetComponent< Indicator >();
		indicatorTap.SetUp(new Vector2(0.85f, 0.15f), 0.2f);


		// Must run before ToGameStart and Generate, which instantiate these cached prefabs.
		MakeResourceCache();

		

		// GameObject.Find returns null when no object is named "Ads", and the following
		// GetComponent call would then throw.
		advertise = GameObject.Find ("Ads").GetComponent<MyAdMob>();
		

		// Restores the best single score, the end it was reached in and the last versus score,
		// which ToTitle prints.
		LoadData();

		//ゲームセンター
		Ranking.Auth();
	}


/// <summary>
/// Loads prefabs from Resources into static fields once, so later spawns do not reload them. For
/// the paired arrays, Generate takes PfStone[0] for P1, and PopupFlex indexes PfPopup by the side's
/// integer value.
/// </summary>
void MakeResourceCache()
{
	PfStone[0] = Resources.Load("PreFab/Stone/StoneP1") as GameObject;
	PfStone[1] = Resources.Load("PreFab/Stone/StoneP2") as GameObject;
	PfCursor = Resources.Load("PreFab/Cursor") as GameObject;
	PfCursorLine = Resources.Load("PreFab/CursorLine") as GameObject;
	PfHouse = Resources.Load("PreFab/House") as GameObject;

	PfPopup[0] = Resources.Load("PreFab/Popup/Popup") as GameObject;
	PfPopup[1] = Resources.Load("PreFab/Popup/PopupRev") as GameObject;
	


	PfGenerate = Resources.Load("Particle/Generate") as GameObject;
	PfPickup = Resources.Load("Particle/Pickup") as GameObject;
	PfCollide = Resources.Load("Particle/Collide") as GameObject;
	PfVanish = Resources.Load("Particle/StoneVanish") as GameObject;
	PfHouseVanish = Resources.Load("Particle/HouseVanish") as GameObject;
	PfCanSelect = Resources.Load("Particle/CanSelect") as GameObject;
	PfNextHouse = Resources.Load("Particle/NextHouse") as GameObject;
	PfHouseJudge = Resources.Load("Particle/HouseJudge") as GameObject;
	PfNotice = Resources.Load("Particle/Notice") as GameObject;
	PfSalute = Resources.Load("Particle/Salute") as GameObject;
	PfJudgeFriend = Resources.Load("Particle/JudgeFriend") as GameObject;
	PfJudgeRival = Resources.Load("Particle/JudgeRival") as GameObject;
	

	PfGetScore[0] = Resources.Load("Particle/GetScoreP1") as GameObject;
	PfGetScore[1] = Resources.Load("Particle/GetScoreP2") as GameObject;
	PfGetScoreSingle = Resources.Load("Particle/GetScoreSingle") as GameObject;
}

	/// <summary>
	/// Fits the camera to the Ground object, then moves Ground to the middle of the viewport in z
	/// and rebuilds poolArea from it. Ground extents are taken as position plus or minus half of
	/// localScale on x and z. The rects store world x as x and world z as y, which is why later
	/// code reads poolArea.yMin and yMax as z limits.
	/// </summary>
	void Start_Camera()
	{
		GameObject ground = GameObject.Find("Ground");

		Vector3 pos1 = new Vector3(ground.transform.position.x - ground.transform.localScale.x * 0.5f,
								   ground.transform.position.y,
								   ground.transform.position.z - ground.transform.localScale.z * 0.5f);
	    Vector3 pos2 = new Vector3(ground.transform.position.x + ground.transform.localScale.x * 0.5f,
								   ground.transform.position.y,
								   ground.transform.position.z + ground.transform.localScale.z * 0.5f);

		Debug.LogWarning("PosLD(" + pos1.ToString() + "~" + pos2.ToString() + ")");
						   
		
		MUI.CameraAdjust(pos1, pos2);

		// This first poolArea only frames CameraAdjust; it is replaced below once Ground has
		// moved.
		poolArea = new Rect(pos1.x, pos1.z, pos2.x - pos1.x, pos2.z - pos1.z);


		// The visible world rectangle at this moment, taken from screen corners (0,0) and
		// (width,height).
		Vector3 sPos1 = Camera.main.ScreenToWorldPoint(new Vector2(0, 0));
		Vector3 sPos2 = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
		screenArea = new Rect(sPos1.x, sPos1.z, sPos2.x - sPos1.x, sPos2.z - sPos1.z);

		float top, btm;
		
		top = Camera.main.ViewportToWorldPoint(new Vector2(0, 1)).z;
		btm = Camera.main.ViewportToWorldPoint(new Vector2(0, 0)).z;

		print("TOP = " + top.ToString() + " / BTM = " + btm.ToString());

		// Example: a top of 10 and a bottom of -6 put Ground's z at -6 + 16 / 2 = 2. Only z
		// changes; x and y stay as they were.
		ground.transform.position = new Vector3(ground.transform.position.x, ground.transform.position.y, btm + (top - btm) / 2);

		pos1 = new Vector3(ground.transform.position.x - ground.transform.localScale.x * 0.5f,
								   ground.transform.position.y,
								   ground.transform.position.z - ground.transform.localScale.z * 0.5f);
	    pos2 = new Vector3(ground.transform.position.x + ground.transform.localScale.x * 0.5f,
								   ground.transform.position.y,
								   ground.transform.position.z + ground.transform.localScale.z * 0.5f);

		poolArea = new Rect(pos1.x, pos1.z, pos2.x - pos1.x, pos2.z - pos1.z);

		print("POOL AREA = " + poolArea.ToString());

	}

	/// <summary>
	/// Work runs in a fixed order each frame: quit timer, hardware back keys, warm-up, telop, touch
	/// lock, open dialog, then the handler for the scene and the corner buttons.
	/// </summary>
	void Update()
	{

		// QUIT does not return here. Until one second has passed, the rest of Update still runs,
		// and the scene switch below returns for QUIT.
		if(scene == Game.SCENE.QUIT)
		{
			quitCount += Time.deltaTime;
			if(1.0f <= quitCount)
			{
				Application.Quit();
				return;
			}
		}

		// Home, Escape or Menu opens the quit dialog, unless a dialog is already open.
		if(Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
		{
			if(!MUI.IsDialog)
			{
				ToSystemMenu();
				return;
			}
		}

		// Post-decrement: starting at 5, the test passes on frames 1 to 5, and the value reaches 0
		// on frame 5, which runs setup once. From frame 6 on the test fails and Update continues
		// past it.
		if(0 < warmUpFrame --)
		{
			if(warmUpFrame == 0)
			{
				Start_Camera();
				ToTitle();
			}
			
			return;
		}


		MUI.TelopUpdate();


		// The lock drains only while no button is held, so holding a press keeps the lock at its
		// current value.
		if(!Input.GetMouseButton(0) && 0.0f < touchLock)
		{
			touchLock -= Time.deltaTime;

			if(touchLock <= 0.0f)
			{
				touchLock = 0.0f;
				MyTouch.selectedGameObject = null;
			}
		}


		// While a dialog is open only its handler runs; scene handlers and corner buttons wait.
		if(MUI.IsDialog)
		{
			Update_GUI();

			return;
		}


		// PAUSE, RESULT, TUTORIAL, QUIT and ADS return here, so the corner buttons and the FINISH
		// check below run only for the other scenes.
		switch(scene)
		{
		case Game.SCENE.OPENING:
			Update_Opening();
			break;
		case Game.SCENE.PLAY:
			Update_Play();
			break;
		case Game.SCENE.TITLE:
			Update_Title();
			break;
		case Game.SCENE.PAUSE:
			Update_Pause();
			return;
		case Game.SCENE.RESULT:
			Update_Result();
			return;
		case Game.SCENE.TUTORIAL:
			Update_Tutorial();
			return;
		case Game.SCENE.QUIT:
			return;
		case Game.SCENE.ADS:
			return;
		default:
			break;
		}


		// The quit corner button is shown only on the title, and not on iPhone or in the macOS
		// editor. A true result opens the system menu.
		if( quitButton.CallEveryFrame( (scene == Game.SCENE.TITLE && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXEditor) ? true : false ) )
		{
			ToSystemMenu();
			return;
		}
		

		if(moaiButton.CallEveryFrame( (scene == Game.SCENE.TITLE) ? true : false) )
		{
			ToTorvirioMenu();
			return;
		}

		// FINISH moves to the result screen once signboard 0 passes the period that ToFinish sets
		// with AddPeriod.
		if(scene == Game.SCENE.FINISH && scrSignboard[0].IsPeriod)
		{
			ToResult();
		}


		if(scene == Game.SCENE.TITLE)
		{
			return;
		}

		if(scene == Game.SCENE.PAUSE)
		{
			return;
		}
		
		if(scene == Game.SCENE.HELP)
		{
			return;
		}
		
		if(scene == Game.SCENE.OPENING)
		{
			return;
		}
		
		if(scene == Game.SCENE.FINISH)
		{
			return;
		}

		if(scene == Game.SCENE.RESULT)
		{
			return;
		}
	}


	/// <summary>
	/// The opening has two steps. NOP waits until the mode intro is done: the telop has closed in
	/// single, or the Start_Versus signboard has ended in versus; it then announces GameStart.
	/// START waits for that signboard to end and hands over to FinishOpening.
	/// </summary>
	void Update_Opening()
	{
		switch(subScene)
		{
		case Game.SCENE.NOP:
			if(mode == MODE.SINGLE && (MUI.telopMode != MUI.TELOP_MODE.NOP))
			{
				return;
			}
			if(mode == MODE.VERSUS && !scrSignboard[0].IsEnd)
			{
				return;
			}
			
			subScene = Game.SCENE.START;
			sceneCount = 0;
			Announce(0, "GameStart");
		
			break;
		case Game.SCENE.START:
			if(scrSignboard[0].IsEnd)
			{
				FinishOpening();
			}
			break;
		}
	}


	/// <summary>
	/// Routes the open dialog by its key. DialogUpdate returns the chosen button index as a string,
	/// or a cancel string, and each case acts on that.
	/// </summary>
	void Update_GUI()
	{
		if(!MUI.IsDialog)
		{
			return;
		}
		switch(MUI.dialogKey)
		{
		case "SystemMenu":
			switch(MUI.DialogUpdate())
			{
			case "0":
				Sound.Play(Sound.SE.DECIDE);
				ToQuit();
				break;
			case "1":
			case "ScreenCancel":
			case "Cancel":
				Sound.Play(Sound.SE.CANCEL);
				quitButton.Release();
				break;
			}
			break;
		// Indices follow the button order in ToTorvirioMenu: Back 0, Help 1, review 2, privacy
		// policy 3, catalog 4.
		case "TorvirioMenu":
			switch(MUI.DialogUpdate(moaiButton))
			{
			case "0":
			case "ScreenCancel":
			case "Cancel":
				Sound.Play(Sound.SE.CANCEL);
				break;
			case "1":
				ToHelp(false);
				break;
			case "2":
				MIO.Review();
				break;
			case "3":
				MIO.PrivacyPolicy();
				break;
			case "4":
				MIO.GameCatalog();
				break;
			}
			break;
		case "Help":
			switch(MUI.DialogUpdate())
			{
			case "0":
				FromHelp();
				break;
			case "1":
				ToTutorial();
				break;
			}
			break;
		case "ConfirmGiveup":
			switch(MUI.DialogUpdate())
			{
			case "0":
				Sound.Play(Sound.SE.DECIDE);
				ToTitle();
				break;
			case "1":
				Sound.Play(Sound.SE.CANCEL);
				break;
			}
			break;
		// Indices follow the label order in ToLanguageChange. lang stays empty on a cancel or when
		// nothing is chosen, so nothing is saved.
		case "Language":
			string lang = string.Empty;
			switch(MUI.DialogUpdate(moaiButton))
			{
			case "0":
				lang = "English";
				break;
			case "1":
				lang = "Spanish";
				break;
			case "2":
				lang = "French";
				break;
			case "3":
				lang = "Indonesian";
				break;
			case "4":
				lang = "Chinese_CN";
				break;
			case "5":
				lang = "Chinese_TW";
				break;
			case "6":
				lang = "Korean";
				break;
			case "7":
				lang = "Japanese";
				break;
			case "ScreenCancel":
				Sound.Play(Sound.SE.CANCEL);
				break;
			}
			if(lang != string.Empty)
			{
				Sound.Play(Sound.SE.DECIDE);
				// Localize.LoadLanguageFile(true) reads the saved name back; LoadData and ToTitle
				// then redraw the title in the new language.
				PlayerPrefs.SetString("Language", lang);
				Localize.LoadLanguageFile(true);
				LoadData();

				ToTitle();
			}
			break;
		case "Review":
			MIO.ReviewInSwitch();
			break;
		case "Video":
			MIO.VideoInSwitch();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Returns to the title. It restores timeScale, clears pieces by tag, hides the play canvases,
	/// prints the saved records, then starts the title signboard, the welcome telop and the banner.
	/// </summary>
	void ToTitle()
	{
		scene = Game.SCENE.TITLE;

		Time.timeScale = 1.0f;

		countTelop = 0;

		// Unity defers Destroy to the end of the frame, so these objects still exist for the rest
		// of this call.
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Stone"))
  		{
			Destroy(obj);
		}
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Cursor"))
  		{
			Destroy(obj);
		}
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("House"))
  		{
			Destroy(obj);
		}
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("HouseEffect"))
  		{
			Destroy(obj);
		}
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Effect"))
  		{
			Destroy(obj);
		}
		
		canvasPause.Disable();
		canvasResult.Disable();
		canvasPlay.Disable();

		MIO.tweetText = Localize.GetText("TweetText1st");

		Music.Stop();
		canvasTitle.FadeIn();
		Music.Play(BGM.TITLE);

		Text textSingle = canvasTitle.GetChildFromAll("Text_ScoreSingle").GetComponent<Text>();
		Text textVersus = canvasTitle.GetChildFromAll("Text_ScoreVersus").GetComponent<Text>();

		// A best of 0 shows dashes. Otherwise, for example, latestEnd 7 and highScore 12 read as
		// the localized "End" followed by "7 / 12".
		textSingle.text = (highScore == 0) ? "----" : Localize.GetText("End") + " " + latestEnd.ToString("0") + " / " + highScore.ToString("0");
		// -1 is the no-game-yet value that LoadData uses as its default.
		textVersus.text = (beforeScore[0] == -1) ? "----" : Localize.GetText("Latest") + " " + beforeScore[0].ToString("0") + " - " + beforeScore[1].ToString("0");


		scrSignboard[0].SetMaterial("Title" + Localize.footer);
		scrSignboard[0].Init(new Vector3(0.5f, 0.7f, 0.0f));
		scrSignboard[0].SetScaleFitX(0.9f);
		scrSignboard[0].AddFadeIn(0, 5);
		scrSignboard[0].AddZoom(0, 0, 0.8f);
		scrSignboard[0].AddMove(0, 1.5f, new Vector3(0.5f, 0.8f, 6.5f));
		scrSignboard[0].AddZoom(1, 3, 1);
		scrSignboard[0].AddScreenFadeIn(2.9f, 1.5f, Color.white);
		scrSignboard[0].AddSound(2.9f, Game.SE.NOTICE);
		

		// Entries from the "Loop" label at 3 onward form the section that AddLoop at 10 names.
		scrSignboard[0].AddLabel(3, "Loop");
		scrSignboard[0].AddZoom(3, 3, 1.1f);
		scrSignboard[0].AddColor(3, 0, new Color(1, 1, 1));
		scrSignboard[0].AddColor(3, 2, new Color(0.5f, 0.5f, 0.5f));
		scrSignboard[0].AddZoom(6, 3, 1);
		scrSignboard[0].AddLoop(10, "Loop");

		MUI.FadeIn(3.0f, Color.white);
		MUI.TelopSetup( Localize.GetText("Welcome"), 0.68f, 24, 1.2f, 0.2f, "Telop", true ); 

		// The banner stays up on the title; ToGameStart hides it and destroys it.
		advertise.Show();

		MIO.DispReviewDialog(false);
	}

    /// <summary>
    /// Only the two start buttons act here; any other MenuUpdate result is ignored.
    /// </summary>
    void Update_Title()
    {
		switch( canvasTitle.MenuUpdate() )
		{
		case "StartSingle":
			Sound.Play(Sound.SE.DECIDE);
			ToGameStart( MODE.SINGLE );
			break;
		case "StartVersus":
			Sound.Play(Sound.SE.DECIDE);
			ToGameStart( MODE.VERSUS );
			break;
		default:
			break;
		}
    }

    /// <summary>
    /// Callback from the Advertisement.Show call in Update_Result. Whatever the outcome, it leaves
    /// ADS for the title and locks touch for half a second.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }


		Sound.Play(Sound.SE.DECIDE);
		canvasResult.Disable();
		MUI.FadeIn(2.0f, Color.white);
		ToTitle();

		touchLock = 0.5f;
    }


	/// <summary>
	/// Starts a match. It resets ends and sides, clears old pieces, shows the play canvas with
	/// pause and help hidden, sets up the panel for the mode, builds the houses, and spawns stones
	/// before lightening their drag. The scene becomes OPENING, so Update_Opening takes over.
	/// </summary>
	void ToGameStart(MODE md)
	{
		MUI.FadeIn(1.5f, Color.white);
		scene = Game.SCENE.OPENING;
		subScene = Game.SCENE.NOP;
		sceneCount = 0;

		mode = md;
		nowEnd = 1;
		// P1 starts as the scoring side; in versus, ToNextEnd swaps the sides every end.
		nowFriend = Stone.SIDE.P1;
		nowRival = Stone.SIDE.P2;


		MUI.TelopClose();
		Music.Stop();
		canvasTitle.Disable();

		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Stone"))
  		{
			Destroy(obj);
		}
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Cursor"))
  		{
			Destroy(obj);
		}

		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("House"))
  		{
			Destroy(obj);
		}
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("HouseEffect"))
  		{
			Destroy(obj);
		}

		scrSignboard[0].Init();

		canvasPlay.FadeIn();

		MIO.VideoRecordStart();
		Music.Play(BGM.OPENING);

		// Pause and help stay hidden until READY finishes in Update_Play.
		buttonPause = canvasPlay.GetChildFromAll("Button_Pause").GetComponent<MyButton>();
		buttonHelp = canvasPlay.GetChildFromAll("Button_Help").GetComponent<MyButton>();
		buttonPause.FadeOut();
		buttonHelp.FadeOut();

		switch(mode)
		{
		case MODE.SINGLE:
			canvasPlay.GetChildFromAll("Panel_Single").SetActive(true);
			canvasPlay.GetChildFromAll("Panel_Versus").SetActive(false);
			// Single fills slot 0 only; slot 1 keeps whatever an earlier versus game stored there.
			textScore[0] = canvasPlay.GetChildFromAll("Text_Score").GetComponent<Text>();
			textEnd[0] = canvasPlay.GetChildFromAll("Text_End").GetComponent<Text>();

			MUI.TelopSetup( Localize.GetText("ModeSingle"), 0.65f, 56, 1.2f, 1.3f, "Telop", false ); 

			Ranking.ReportProgress(ACHIEVEMENT_PLAY_1P, 100.0);
			break;
		case MODE.VERSUS:
			canvasPlay.GetChildFromAll("Panel_Single").SetActive(false);
			canvasPlay.GetChildFromAll("Panel_Versus").SetActive(true);
			for(int i = 0; i < 2; i ++)
			{
				textScore[i] = canvasPlay.GetChildFromAll("Text_Score_P" + (i + 1).ToString()).GetComponent<Text>();
				textEnd[i] = canvasPlay.GetChildFromAll("Text_End_P" + (i + 1).ToString()).GetComponent<Text>();
				textMessage[i] = canvasPlay.GetChildFromAll("Text_Message_P" + (i + 1).ToString()).GetComponent<Text>();
				effectSign[i] = canvasPlay.GetChildFromAll("Image_Sign_P" + (i + 1).ToString()).GetComponent<MyGuiEffect>();
				effectSign[i].gameObject.SetActive(false);
			}

			// Start_Versus has no voice case in Announce, and because the mode is versus it gets
			// the extra spin. Update_Opening waits for it to end.
			Announce(0, "Start_Versus");

			Ranking.ReportProgress(ACHIEVEMENT_PLAY_VS, 100.0);
			break;
		}


		ScoreReset();
		DispEnd(nowEnd);
		// House i gets prior i, so house 0, with prior 0, is the current house for the first end.
		for(int i = 0; i < Game.MAX_HOUSE; i ++)
		{
			objHouse[i] = Instantiate(PfHouse);
			cmpHouse[i] = objHouse[i].GetComponent< House >();

			cmpHouse[i].SetPrior(i);
		}


		// GenerateAll gives each new stone heavy drag, and StoneReopen then sets light drag on
		// every tagged stone. Running them in the other order would leave the stones heavy.
		GenerateAll();


		StoneReopen();

		advertise.Hide();
		advertise.DestroyBanner();
	}

	/// <summary>
	/// The Pause and Help buttons are checked first and end the frame if pressed. Otherwise
	/// sceneCount advances and the current step runs; each step waits a fixed time before moving
	/// on.
	/// </summary>
	void Update_Play()
	{
		string button = canvasPlay.MenuUpdate();
		switch(button)
		{
		case "Pause":
			ToPause();
			return;
		case "Help":
			ToHelp(false);
			return;
		}
		

		sceneCount += Time.deltaTime;

		switch(subScene)
		{
		// FinishOpening sets sceneCount to 1, so READY ends on its first frame here, for example 1
		// + 0.016 > 1.0.
		case Game.SCENE.READY:
			if(sceneCount <= 1.0f)
			{
				break;
			}
			subScene = Game.SCENE.NOP;

			buttonPause.Show();
			buttonHelp.Show();
			cmpHouse[GetNowHouse()].StartEnd();
			break;
		case SCENE.SELECT:
			break;
		// After 0.3 s, every touch slot steers stones through FingerDown. From 3 s on, the step
		// ends on the first frame in which no stone has any speed.
		case Game.SCENE.MOVING:
			if(Game.SWEEP_START_TIME <= sceneCount)
			{
				for(int i = 0; i < MyTouch.max; i ++)
				{
					FingerDown(i, (MyTouch.status[i].phase == TouchPhase.Began) ? true : false);
				}
			}
			if(sceneCount < 3.0f)
			{
				break;
			}

			// Exact zero speed is required; any stone still moving keeps the step going.
			bool flagMove = false;
			foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Stone"))
  			{
				Rigidbody rig = obj.GetComponent< Rigidbody >();
				
				if(rig.velocity.magnitude != 0)
				{
					flagMove = true;
					break;
				}
			}


			if(!flagMove)
			{
				ToJudge();
			}

			break;
		// After 1 s, asks the current house for its stone numbered nowJudgeNumber, starting at 0.
		// No stone ends judging through ToClose; otherwise a marker is attached 3 units above that
		// stone and JUDGE follows.
		case Game.SCENE.NOTICE:
			if(sceneCount <= 1.0f)
			{
				break;
			}

			objNextStone = cmpHouse[GetNowHouse()].GetNumberStone(nowJudgeNumber);
			if(objNextStone == null)
			{
				ToClose();
			}
			else
			{
				GameObject nt = Instantiate(PfNotice);
				nt.transform.parent = objNextStone.transform;
				nt.transform.localPosition = new Vector3(0, 3, 0);

				Sound.Play(Game.SE.NOTICE);

				subScene = Game.SCENE.JUDGE;
				sceneCount = 0;
			}

			break;
		case Game.SCENE.JUDGE:
			if(sceneCount <= 2.0f)
			{
				break;
			}

			foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Notice"))
  			{
				Destroy(obj);
			}

            // After 2 s, a stone that CheckDraw rejects, or one belonging to nowRival, stops the
            // count. A friendly stone raises nowJudgeNumber and moves on to POINT.
            Stone objNextStoneCmp = objNextStone.GetComponent<Stone>();
			if (!cmpHouse[GetNowHouse()].CheckDraw(objNextStone))
            {
                ToClose();
			}
			else if(objNextStoneCmp.side == nowRival)
			{//相手の石
				PopupFlex(nowFriend, objNextStone.transform.position, "Rival!");

				Instantiate(PfJudgeRival, objNextStone.transform.position + new Vector3(0, 3, 0), Quaternion.Euler(-90, 0, 0));
				Sound.Play(Game.SE.RIVAL_STONE);
				Sound.Play(Game.SE.VOICE_RIVAL_STONE);
				ToClose();
			}
			else
			{//自分の石
				nowJudgeNumber ++;
				Sound.Play(Game.SE.FRIEND_STONE);
				// Number voices stop at 5; a sixth friendly stone still scores but gets no number
				// voice.
				switch(nowJudgeNumber)
				{
				case 1:
					Sound.Play(Game.SE.VOICE_NUMBER_1);
					break;
				case 2:
					Sound.Play(Game.SE.VOICE_NUMBER_2);
					break;
				case 3:
					Sound.Play(Game.SE.VOICE_NUMBER_3);
					break;
				case 4:
					Sound.Play(Game.SE.VOICE_NUMBER_4);
					break;
				case 5:
					Sound.Play(Game.SE.VOICE_NUMBER_5);
					break;
				}


				PopupFlex(nowFriend, objNextStone.transform.position, "Number." + nowJudgeNumber.ToString());

				Instantiate(PfJudgeFriend, objNextStone.transform.position + new Vector3(0, 3, 0), Quaternion.Euler(-90, 0, 0));

				subScene = Game.SCENE.POINT;
				sceneCount = 0;
			}
			break;
		case Game.SCENE.POINT:
			if(sceneCount <= 2.0f)
			{
				break;
			}
			
			// Each friendly stone in the unbroken run scores one point. The pitch rises 0.05 per
			// stone, so the third plays at 0.95 + 0.15 = 1.10.
			int num = 1;

			PopupFlex(nowFriend, objNextStone.transform.position, "+" + num.ToString());
			
			Sound.Play(Game.SE.GET_POINT, 0.95f + (nowJudgeNumber * 0.05f));
			// The first stone uses the singular voice and later stones the plural one.
			Sound.Play((nowJudgeNumber == 1) ? Game.SE.VOICE_GET_POINT : Game.SE.VOICE_GET_POINTS);
			ScoreAdd((int)nowFriend, num);


			// Loops back to NOTICE for the next numbered stone.
			subScene = Game.SCENE.NOTICE;
			sceneCount = 0;
			break;
		case Game.SCENE.CLOSE:
			if(sceneCount <= 2.0f)
			{
				break;
			}
			
			// After 2 s, single ends when this end scored nothing. Versus ends after an even end
			// at 10 or beyond when the scores differ. Example: 6-4 at end 10 finishes; 5-5 at end
			// 10 announces an extra end; 7-6 at end 11 plays on because 11 is odd.
			if(
				(mode == MODE.SINGLE && nowJudgeNumber == 0)
				|| (mode == MODE.VERSUS && score[0] != score[1] && Game.MAX_END <= nowEnd && nowEnd % 2 == 0)
			)
			{
				ToResult();
			}
			else if(mode == MODE.VERSUS && score[0] == score[1] && nowEnd == Game.MAX_END)
			{
				// The extra-end announcement plays on signboard 1, and EXTRA waits 4 s before the
				// next end.
				Announce(1, "ExtraEnd");
				subScene = Game.SCENE.EXTRA;
				sceneCount = 0;
			}
			else
			{
				ToSelect();
			}
			break;
		case Game.SCENE.EXTRA:
			if(sceneCount <= 4.0f)
			{
				break;
			}
			ToSelect();
			break;
		}
	}

	/// <summary>
	/// Enters PLAY at READY and clears any button press left over from the opening. On first launch
	/// it opens help in automatic mode, so the tutorial follows.
	/// </summary>
	void FinishOpening( )
	{
		scene = Game.SCENE.PLAY;
		subScene = Game.SCENE.READY;
		sceneCount = 1;
		
		canvasPlay.lastPushButton = string.Empty;


		if(!PlayerPrefs.HasKey("AlreadyAutoHelp"))
		{//初回の場合、ヘルプを表示する
			ToHelp(true);
		}
	}

	/// <summary>
	/// Advances to the next end, then starts it on the house that has just become current.
	/// </summary>
	void ToSelect()
	{
		ToNextEnd();
		cmpHouse[GetNowHouse()].StartEnd();
		Sound.Play( Game.SE.END_START );
	}

	/// <summary>
	/// Starts counting from stone 0 and places the judge effect on the current house.
	/// </summary>
	void ToJudge()
	{
		subScene = Game.SCENE.NOTICE;
		sceneCount = 0;
		nowJudgeNumber = 0;


		Instantiate(PfHouseJudge, objHouse[GetNowHouse()].transform.position, Quaternion.Euler(-90, 0, 0));
		Sound.Play( Game.SE.MARK_START );
	}

	void ToClose()
	{
		subScene = Game.SCENE.CLOSE;
		sceneCount = 0;
	}

    /// <summary>
    /// In versus the scoring side flips every end; 1 - side works because there are exactly two
    /// sides. Priors then rotate by one: with two houses, (p + 1) % 2 swaps 0 and 1, so the other
    /// house becomes current.
    /// </summary>
    void ToNextEnd()
    {
		if(mode == MODE.VERSUS)
		{
			nowFriend = nowRival;
			nowRival = (Stone.SIDE)(1 - (int)nowFriend);
		}

		for (int i = 0; i < Game.MAX_HOUSE; i ++)
		{
		    cmpHouse[i].SetPrior((cmpHouse[i].prior + Game.MAX_HOUSE - 1) % Game.MAX_HOUSE);
		}

		// Pre-increment: DispEnd receives, and stores, the new end number.
		DispEnd(++ nowEnd);

		buttonPause.Show();
		buttonHelp.Show();
    }


	/// <summary>
	/// Shows the finish sign. Update waits for the period set by AddPeriod(3) before calling
	/// ToResult, and the pulse after the Loop label uses the same label and AddLoop pattern as the
	/// title.
	/// </summary>
	void ToFinish()
	{
		scene = Game.SCENE.FINISH;

		scrSignboard[0].SetMaterial("Finish" + Localize.footer);
		scrSignboard[0].Init( new Vector3(0.5f, 0.5f, 10) );
		scrSignboard[0].SetScaleFitX(0.9f);
		scrSignboard[0].AddFadeIn(0, 0);
		scrSignboard[0].AddZoom(0, 0, 0.8f);
		scrSignboard[0].AddMove(0, 1, new Vector3(0.5f, 0.75f, 10.0f));
		scrSignboard[0].AddZoom(0, 0.4f, 1);
		scrSignboard[0].AddZoom(0.4f, 1.6f, 0.85f);

		scrSignboard[0].AddPeriod(3);


		scrSignboard[0].AddLabel(3, "Loop");
		scrSignboard[0].AddZoom(3, 1, 1);
		scrSignboard[0].AddZoom(4, 1, 0.85f);
		scrSignboard[0].AddLoop(5, "Loop");
	}

	/// <summary>
	/// Places popup text near a stone. P1 text sits 2.5 units toward +z and drifts that way; P2
	/// mirrors it. Within 4 units of that side's far edge, the text moves 1 unit the other way and
	/// does not drift. Example: with poolArea.yMax at 10, a P1 stone at z 7 gets its popup at z 6
	/// with no drift.
	/// </summary>
	void PopupFlex(Stone.SIDE side, Vector3 pos, string txt)
	{
		GameObject po = Instantiate(PfPopup[ (int)side ]);
		Popup pa = po.GetComponent< Popup >();

		if(side == Stone.SIDE.P1)
		{
			if(Game.poolArea.yMax - 4.0f < pos.z)
			{
				pa.Set3D(pos + new Vector3(0, 0, -1), txt);	
				pa.SetDistance(new Vector2(0, 0), Popup.MOVE.SMOOTH, Popup.MOVE.SMOOTH);
			}
			else
			{
				pa.Set3D(pos + new Vector3(0, 0, 2.5f), txt);	
				pa.SetDistance(new Vector2(0, 0.02f), Popup.MOVE.SMOOTH, Popup.MOVE.SMOOTH);
			}
		}
		else
		{
			if(pos.z < Game.poolArea.yMin + 4.0f)
			{
				pa.Set3D(pos + new Vector3(0, 0, 1), txt);	
				pa.SetDistance(new Vector2(0, 0), Popup.MOVE.SMOOTH, Popup.MOVE.SMOOTH);
			}
			else
			{
				pa.Set3D(pos + new Vector3(0, 0, -2.5f), txt);	
				pa.SetDistance(new Vector2(0, -0.02f), Popup.MOVE.SMOOTH, Popup.MOVE.SMOOTH);
			}
		}
	}

	/// <summary>
	/// Switches to the result screen. It fills the panel for the mode, records the best and the
	/// leaderboard, saves to PlayerPrefs and shows the banner.
	/// </summary>
	void ToResult()
	{
		scene = Game.SCENE.RESULT;
		
		Music.Stop();
		
		canvasPlay.FadeOut();
		canvasResult.FadeIn();

		buttonLeaderboard = canvasResult.GetChildFromAll("Button_Leaderboard").GetComponent<Button>();
		buttonLeaderboard.interactable = false;

		Text[] textResult = new Text[2];
		Text[] textSc = new Text[2];

		for(int i = 0; i < 2; i ++)
		{
			textResult[i] = canvasResult.GetChildFromAll("Text_Message_P" + (i + 1).ToString()).GetComponent<Text>();
			textSc[i] = canvasResult.GetChildFromAll("Text_Score_P" + (i + 1).ToString()).GetComponent<Text>();
		}


		GameObject panel_versus = canvasResult.GetChildFromAll("Panel_Versus");

		RawImage raw_msg = canvasResult.GetChildFromAll("RawImage_Message").GetComponent<RawImage>();

		Music.Play(BGM.RESULT);


		GameObject obj_leaderboard = canvasResult.GetChildFromAll("Button_Leaderboard");
		GameObject obj_ads = canvasResult.GetChildFromAll("Button_Ads");


		// The Ads button appears only when an ad is ready at this moment.
		if(UnityEngine.Advertisements.Advertisement.IsReady())
		{
			obj_ads.SetActive(true);
		}
		else
		{
			obj_ads.SetActive(false);
		}


		int mine = 0;
		int pair = 1;

		if(mode == MODE.VERSUS)
		{
			// Ties go to P1 because of the <= comparison.
			if(score[1] <= score[0])
			{
				mine = 0;
				pair = 1;
				raw_msg.texture = Resources.Load("Texture/SignBoard" + Localize.footerMulti + "/WinP1") as Texture;
				Sound.Play(Game.SE.VOICE_P1_WIN);
			}
			else
			{
				mine = 1;
				pair = 0;
				raw_msg.texture = Resources.Load("Texture/SignBoard" + Localize.footerMulti + "/WinP2") as Texture;
				Sound.Play(Game.SE.VOICE_P2_WIN);
			}
		}

		switch(mode)
		{
		case MODE.SINGLE:
			textResult[0].text = Localize.GetText("End") + " - " + nowEnd.ToString("0");
			textSc[0].text = score[0].ToString("0");
			panel_versus.SetActive(false);
			obj_leaderboard.SetActive(true);
			break;
		case MODE.VERSUS:
			// Scores stay in P1, P2 order; only the win and lose messages follow the winner.
			textResult[mine].text = "YOU WIN!";
			textSc[0].text = score[0].ToString("0");

			textResult[pair].text = "YOU LOSE!";
			textSc[1].text = score[1].ToString("0");

			panel_versus.SetActive(true);

			obj_leaderboard.SetActive(false);
			break;
		}

		switch(mode)
		{
		case MODE.SINGLE:
			// A new record must be strictly greater. latestEnd is saved only together with a new
			// record, so the title shows the end of the best game.
			if(highScore < score[0])
			{
				highScore = score[0];
				latestEnd = nowEnd;
				raw_msg.texture = Resources.Load("Texture/SignBoard" + Localize.footerMulti + "/NewRecord") as Texture;
				Music.Play(BGM.FANFARE);
				Sound.Play(Game.SE.VOICE_NEW_RECORD);


				//高い位置にパーティクル
				GameObject pos;
					
				pos = canvasResult.GetChildFromAll("Point_SaluteL");
				Instantiate(PfSalute, pos.transform.position, Quaternion.Euler(90.0f, 0.0f, 0.0f));
					
				pos = canvasResult.GetChildFromAll("Point_SaluteR");
				Instantiate(PfSalute, pos.transform.position, Quaternion.Euler(90.0f, 0.0f, 115.0f));
			}
			else
			{
				raw_msg.texture = Resources.Load("Texture/SignBoard" + Localize.footerMulti + "/GameSet") as Texture;
				Sound.Play(Game.SE.VOICE_GAME_SET);
			}

			// Reports the saved best, not this game's score. Every threshold reached reports its
			// achievement again on each game.
			Ranking.ReportScore(LEADERBOARD, highScore);

			if(100 <= highScore)	Ranking.ReportProgress(ACHIEVEMENT_GET_100, 100.0);
			if(10 <= highScore)		Ranking.ReportProgress(ACHIEVEMENT_GET_010, 100.0);
			if(1 <= highScore)		Ranking.ReportProgress(ACHIEVEMENT_GET_001, 100.0);
			break;
		case MODE.VERSUS:
			beforeScore[0] = score[0];
			beforeScore[1] = score[1];
			Music.Play(BGM.FANFARE);
			break;
		}


		// Writes the records under the PlayerPrefs keys that LoadData reads back.
		SaveData();

		advertise.Show();

	}

	void Update_Result()
	{
		switch( canvasResult.MenuUpdate() )
		{
		case "Title":
			Sound.Play(Sound.SE.DECIDE);
			canvasResult.Disable();
			MUI.FadeIn(2.0f, Color.white);
			ToTitle();
			break;
		case "Leaderboard":
			Sound.Play(Sound.SE.DECIDE);
			Ranking.ShowLeaderboardUI(LEADERBOARD);
			break;
		case "Share":
			Sound.Play(Sound.SE.DECIDE);
			switch(mode)
			{
			case MODE.SINGLE:
				MIO.TakeScreenShotWithShare(GetTweetTextSingle());
				break;
			case MODE.VERSUS:
				MIO.TakeScreenShotWithShare(GetTweetTextVersus());
				break;
			}
			break;
		// Shows the ad only if one is still ready. Scene ADS makes Update return early until
		// HandleShowResult goes back to the title.
		case "Ads":
			{
		    if (Advertisement.IsReady())
		    {
				scene = Game.SCENE.ADS;
				var options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show(options);
		    }
            }
			break;
		default:
			break;
		}

		// The leaderboard button stays disabled until Ranking reports a success, then is enabled
		// once.
		if(Ranking.successReport && !buttonLeaderboard.interactable)
		{
			buttonLeaderboard.interactable = true;
		}
	}
	
	/// <summary>
	/// Resets signboard 1, hides the tap indicator, shows the pause canvas and banner, and plays
	/// the pause voices. Update_Pause handles what comes next.
	/// </summary>
	static void ToPause()
	{
		scene = Game.SCENE.PAUSE;
		scrSignboard[1].Init();
		indicatorTap.SetActive(false);
		canvasPause.FadeIn();

		MIO.tweetText = Localize.GetText("AppTitle");
		Sound.Play(Sound.SE.PAUSE);

		Sound.Play(Game.SE.VOICE_DEAD_TIME);

		advertise.Show();
	}

    /// <summary>
    /// Continue or Cancel hides the banner and returns to PLAY. GiveUp opens ConfirmGiveup, whose
    /// Yes leads to ToTitle in Update_GUI.
    /// </summary>
    void Update_Pause()
    {
		switch( canvasPause.MenuUpdate() )
		{
		case "Cancel":
		case "Continue":
			Sound.Play(Sound.SE.DECIDE);
			scrSignboard[0].Disable();
			scene = Game.SCENE.PLAY;
			advertise.Hide();
			advertise.DestroyBanner();
			canvasPause.FadeOut();
			break;
		case "GiveUp":
			MUI.DialogSetup( "ConfirmGiveup", Localize.GetText("ConfirmGiveup"), "MyDialog", new string[] {
				"{Yes", "{No(120)|"
			} );
			Sound.Play(Sound.SE.DECIDE);
			break;
		}
    }
	
	/// <summary>
	/// Remembers the current scene, opens the help dialog and hides the banner. With flgAut it
	/// stores AlreadyAutoHelp, so FinishOpening skips automatic help next time, and makes FromHelp
	/// continue into the tutorial. AlreadyPlay is set on every call.
	/// </summary>
	public static void ToHelp(bool flgAut)
	{
		beforeScene = scene;
		scene = Game.SCENE.HELP;

		flagAutoHelp = flgAut;
		if(flgAut)
		{
			PlayerPrefs.SetInt("AlreadyAutoHelp", 1);
		    PlayerPrefs.Save();
		}

		scrSignboard[1].Init();
		indicatorTap.SetActive(false);

		MUI.DialogSetup( "Help", string.Empty, "MyHelp", new string[] {} );
		Sound.Play(Sound.SE.PAUSE);

		PlayerPrefs.SetInt("AlreadyPlay", 1);
		PlayerPrefs.Save();

		advertise.Hide();
	}

	/// <summary>
	/// Plays the tutorial clip on a new VideoPlayer prefab instance. Update_Tutorial watches for
	/// its end, and FromHelp stops and destroys it.
	/// </summary>
	public static void ToTutorial()
	{
		scene = Game.SCENE.TUTORIAL;
		sceneCount = 0;

		Sound.Play(Sound.SE.DECIDE);

		canvasTutorial.FadeIn();

		GameObject obj = Instantiate(Resources.Load("PreFab/Video/VideoPlayer")) as GameObject;

		videoTutorial = obj.GetComponent<VideoPlayer>();

		videoTutorial.clip = Resources.Load("Movie/Tutorial") as VideoClip;
		
		// The video's AudioSource sits on its player, so it goes when the player is destroyed.
		AudioSource sound = obj.AddComponent<AudioSource>();
		sound.volume = 0.5f;

		videoTutorial.SetTargetAudioSource(0, sound);
		videoTutorial.EnableAudioTrack(0, true);

		videoTutorial.Play();
	}

	void Update_Tutorial()
	{
		// Ends when the played frame reaches frameCount, checked only for clips longer than 100
		// frames; the Finish button ends it early. Clearing flagAutoHelp first makes FromHelp
		// close instead of restarting the tutorial.
		if(100 < videoTutorial.frameCount && videoTutorial.frameCount <= (ulong)videoTutorial.frame)
		{//動画終端到達
			flagAutoHelp = false;
			FromHelp();
			return;
		}
		switch( canvasTutorial.MenuUpdate() )
		{
		case "Finish":
			flagAutoHelp = false;
			FromHelp();
			break;
		}
	}

	/// <summary>
	/// In automatic mode, closing help leads into the tutorial. Otherwise it closes the dialog,
	/// returns to TITLE with the banner or to PLAY, locks touch for 0.25 s and disposes of any
	/// tutorial player.
	/// </summary>
	void FromHelp()
	{
		if(flagAutoHelp)
		{
			ToTutorial();
			return;
		}

		MUI.DialogClose();
		Sound.Play(Sound.SE.CANCEL);

		if(beforeScene == Game.SCENE.TITLE)
		{
			scene = Game.SCENE.TITLE;
			advertise.Show();
		}
		else
		{
			scene = Game.SCENE.PLAY;
		}
		sceneCount = 0;

		touchLock = 0.25f;

		// Null when help closes without a tutorial having played. After Destroy, Unity's
		// overloaded null check treats the destroyed player as null.
		if(videoTutorial != null)
		{
			videoTutorial.Stop();
			videoTutorial.clip = null;
			Destroy(videoTutorial.gameObject);
		}

		canvasTutorial.FadeOut();
	}

	/// <summary>
	/// Marks the quit button as pressed and opens the SystemMenu yes/no dialog. Yes, index 0, leads
	/// to ToQuit; No or a cancel releases the button in Update_GUI.
	/// </summary>
	public static void ToSystemMenu()
	{
		quitButton.Push();
		Sound.Play(Sound.SE.PAUSE);
		MUI.DialogSetup( "SystemMenu", Localize.GetText("QuitMenu"), "MyDialog", new string[] {
			"{Yes", "{No(120)|"
		} );
	}

	public static void ToTorvirioMenu()
	{
		moaiButton.Push();
		Sound.Play(Sound.SE.PAUSE);
		// The dialog title includes the version string. The button order sets the indices that the
		// TorvirioMenu case in Update_GUI acts on.
		MUI.DialogSetup( "TorvirioMenu", Localize.GetText("AppTitle") + " ver " + version, "MyDialog", new string[] {
			"{Back", "{Help(120)|",
			"-",
			"@TorvirioReview", "@PrivacyPolicy(120)|",
			"-",
			"{TorvirioCatalog(120)|"
		} );
	}

	static GameObject menuLanguageChange = null;
	public static void ToLanguageChange()
	{
		moaiButton.Push();
		Sound.Play(Sound.SE.PAUSE);
		// The label order sets the indices that Update_GUI maps to language names, 0 to 7.
		MUI.DialogSetup( "Language", ref menuLanguageChange, string.Empty, "MyDialog", new string[] {
			"English", "Español(80)|",
			"-",
			"Français", "Indonesia(80)|",
			"-",
			"中文(简体)", "中文(繁體)(80)|",
			"-",
			"한국어", "日本語(80)|"
		} );
	}

	/// <summary>
	/// Fades to black over one second, which Update times with quitCount before calling
	/// Application.Quit.
	/// </summary>
	public static void ToQuit()
	{
		scene = Game.SCENE.QUIT;
		MUI.FadeOut(1.0f, Color.black);
		advertise.Hide();
	}


	public static void StoneReopen()
	{//シーン開始時に全ての石をアウェイク状態にする。
		
		// Sets both drags to LIGHT_DRAG, replacing the HEAVY_DRAG that Generate gives new stones.
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("Stone"))
  		{
			obj.GetComponent<Rigidbody>().drag = obj.GetComponent<Rigidbody>().angularDrag = Stone.LIGHT_DRAG;
		}
	}

	/// <summary>
	/// Single spawns 20 P1 stones and 30 P2 stones. Versus spawns 50 in alternation, 25 per side,
	/// starting with P1.
	/// </summary>
	static void GenerateAll()
	{
		switch(mode)
		{
		case MODE.SINGLE:
			for(int i = 0; i < Game.PLAYER_STONE; i ++)
			{
				Generate(Stone.SIDE.P1, 0.0f);
			}
			for(int i = 0; i < 30; i ++)
			{
				Generate(Stone.SIDE.P2, 0.0f);
			}
			break;
		case MODE.VERSUS:
			for(int i = 0; i < Game.DEFAULT_STONE; i ++)
			{
				Generate((i % 2 == 0) ? Stone.SIDE.P1 : Stone.SIDE.P2, 0.0f);	
			}
			break;
		}
	}


	public static Stone.SIDE Generate(Stone.SIDE num, float stdY)
	{//引数の石素材を生成する。NAなら確率に応じて生成する。
		// Passes Vector3.zero, so Generate picks a random position inside poolArea.
		return Generate(num, stdY, Vector3.zero);
	}

	/// <summary>
	/// x is random, at least 1 unit in from poolArea's side edges. "U" puts z between 0 and 0.5
	/// inside the top edge, "D" between 0.5 inside the bottom edge and 0, and any other text leaves
	/// z at 0. A result of exactly zero is treated by Generate as no position, and it picks a
	/// random spot instead.
	/// </summary>
	public static Stone.SIDE GenerateSupply(Stone.SIDE num, string posTxt)
	{//補充する。
		float rndX = Random.Range(Game.poolArea.xMin + 1f, Game.poolArea.xMax - 1f);
		float rndZ = 0f;

		switch(posTxt)
		{
		case "U":
			rndZ = Random.Range(0, Game.poolArea.yMax - 0.5f);
			break;
		case "D":
			rndZ = Random.Range(Game.poolArea.yMin + 0.5f, 0);
			break;
		}

		return Generate(num, 0f, new Vector3(rndX, 0, rndZ));
	}

	/// <summary>
	/// Makes one stone and returns its side. NA picks a side at random: Random.Range(0, 100) gives
	/// 0 to 99, so 0 to 25 choose P1, 26 times in 100. A zero position means a random spot 0.5
	/// inside poolArea. Each stone gets heavy drag, a random push between -1 and 1 on x and z, and
	/// a spawn effect parented to it.
	/// </summary>
	public static Stone.SIDE Generate(Stone.SIDE num, float stdY, Vector3 pos)
	{//引数の石素材を生成する。NAなら確率に応じて生成する。
		GameObject obj = null;
		string name = string.Empty;
		Stone.SIDE side = Stone.SIDE.P1;

		switch(num)
		{
		case Stone.SIDE.NA:
			side = (Random.Range(0, 100) <= 25) ? Stone.SIDE.P1 : Stone.SIDE.P2;
			break;
		default:
			side = num;
			break;
		}
		
		switch(side)
		{
		case Stone.SIDE.P1:
			obj = Instantiate(PfStone[0]);
			name = "StoneP1";
			break;
		case Stone.SIDE.P2:
			obj = Instantiate(PfStone[1]);
			name = "StoneP2";
			break;
		}

		if(pos == Vector3.zero)
		{
			pos = new Vector3(Random.Range( Game.poolArea.xMin + 0.5f, Game.poolArea.xMax - 0.5f), 0, Random.Range( Game.poolArea.yMin + 0.5f, Game.poolArea.yMax - 0.5f));
		}

		obj.transform.position = pos;
		obj.name = name;

		Rigidbody rig = obj.GetComponent< Rigidbody >();
		if(pos == Vector3.zero && stdY == 0.0f)
		{
			rig.angularDrag = rig.drag = Stone.HEAVY_DRAG;
		}
		else
		{
			rig.angularDrag = rig.drag = Stone.HEAVY_DRAG;
		}
		rig.AddForce(new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)));

		GameObject eff = Instantiate(PfGenerate);
		eff.transform.parent = obj.transform;
		eff.transform.localPosition = Vector3.zero;

		return side;
	}


	/// <summary>
	/// Moves sweeper f to the touch point on the y = 0 plane. Once the touch has moved at least 0.1
	/// since the last call, it plays a sweep sound on a change of direction and bends stones within
	/// 3 units toward the sweeper. Dust appears for any move of 0.05 or more.
	/// </summary>
	void FingerDown(int f, bool flagJustDown)
	{
		Vector2 touchPos = MyTouch.status[f].position;
		Vector3 atomPos = Camera.main.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 0));

		Vector3 befStoragePos = curObj[ f ].transform.position;
		
        curObj[f].transform.position = new Vector3(atomPos.x, 0, atomPos.z);

		if(flagJustDown)
		{
			// On a fresh touch the previous point is set to the new point, so direction is not
			// measured from where the sweeper was parked or last left.
			befStoragePos = curObj[ f ].transform.position;
		}

		if(0.1f <= Vector3.Distance( befPos[f], atomPos ) )
		{
			Vector2 curPos = new Vector2(befStoragePos.x, befStoragePos.z);
			Vector2 nowPos = new Vector2(atomPos.x, atomPos.z);

			float nowAngle = Mathm.GetAngle( curPos, nowPos );
			// A sound plays at most every 0.1 s, and only after the direction turns 45° or more.
			// Example: a last angle of 10 and a new one of 70 give DeltaAngle 60, so it plays.
			if(0.1f < Time.time - lastSoundTime && 45f <= Mathf.Abs(Mathf.DeltaAngle(lastAngle, nowAngle)))
			{
				// Random.Range(0, 5) gives 0 to 4, choosing one of the five sweep clips.
				Sound.Play( Game.SE.SWEEP + Random.Range(0, 5) );
				lastSoundTime = Time.time;
				lastAngle = nowAngle;
			}

			GameObject[] objs = GameObject.FindGameObjectsWithTag("Stone");

			foreach(GameObject obj in objs)
  			{
				float dis = Mathf.Abs(Vector3.Distance( curObj[ f ].transform.position, obj.transform.position ));
				if(3 <= dis)
				{
					continue;
				}
				

				Rigidbody rig = obj.GetComponent< Rigidbody >();
				// The target velocity keeps the stone's speed but points at the sweeper, and a 5%
				// blend each call turns the stone gradually. Example: speed 2 along +x, with the
				// sweeper straight along +z, gives 0.95·(2,0,0) + 0.05·(0,0,2) = (1.9,0,0.1).
				Vector3 vec = (curObj[ f ].transform.position - obj.transform.position).normalized;

				Vector3 mov = vec * rig.velocity.magnitude;
			
				rig.velocity = Vector3.Lerp(rig.velocity, mov, 0.05f);
			}
		}
		if(0.05f <= Vector3.Distance( befPos[f], atomPos ))
		{
			parDust[f].Emit(1);
		}

		// Adds deltaTime on every call, for each slot that is processed; FingerUp resets it to 0.
		termFingerDown += Time.deltaTime;
        // Stores the raw world point, not the flattened sweeper position, as the reference for the
        // next call.
        befPos[f] = atomPos;
	}

    void FingerUp(int f)
    {
        termFingerDown = 0;
    }



	/// <summary>
	/// Returns the index of the house whose prior is 0, the one the current end is played on, or -1
	/// if no house has prior 0.
	/// </summary>
	public static int GetNowHouse()
	{
		for(int i = 0; i < Game.MAX_HOUSE; i ++)
		{
			if(cmpHouse[i].prior == 0)
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Calls ScoreAdd with 0 only to refresh the labels; a zero amount skips the swell and the
	/// particles.
	/// </summary>
	static void ScoreReset()
	{
		score[0] = score[1] = 0;
		ScoreAdd(0, 0);
	}
	/// <summary>
	/// Adds num to player p and redraws the labels. Single uses group separators, so 1234 shows as
	/// "1,234"; versus shows both scores plain. A nonzero gain swells the label and spawns
	/// particles at height 5 near a viewport corner: single at the viewport-top right, P1 at the
	/// right edge and viewport-bottom z, P2 at the left edge and viewport-top z.
	/// </summary>
	public static void ScoreAdd(int p, int num)
	{
		score[p] += num;

		switch(mode)
		{
		case MODE.SINGLE:
			textScore[0].text = score[0].ToString("#,##0");
			break;
		case MODE.VERSUS:
			textScore[0].text = score[0].ToString("0");
			textScore[1].text = score[1].ToString("0");
			break;
		}

		if(num != 0)
		{
			textScore[p].GetComponent< MyGuiEffect >().Swell(4, 0.5f, 1, 2);
			textScore[p].GetComponent< MyGuiEffect >().ScaleEffectRapidStart();
		
			Vector3 viewDown = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
			Vector3 viewUp = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
	
			switch(mode)
			{
			case MODE.SINGLE:
				Instantiate(PfGetScoreSingle, new Vector3(viewUp.x, 5, viewUp.z), Quaternion.Euler(-90.0f, 0, 90.0f));
				break;
			case MODE.VERSUS:
				if(p == 0)
				{
					Instantiate(PfGetScore[0], new Vector3(viewUp.x, 5, viewDown.z), Quaternion.Euler(-90.0f, 0, 180.0f));
				}
				else
				{
					Instantiate(PfGetScore[1], new Vector3(viewDown.x, 5, viewUp.z), Quaternion.Euler(-90.0f, 0, 0));
				}
				break;
			}
		}
	}


	/// <summary>
	/// Stores the end and prints it. Versus counts two ends as one round with disp = (ed - 1) / 2 +
	/// 1, so ends 1 and 2 both show 1 and end 10 shows 5, followed by "/5" from MAX_END / 2.
	/// </summary>
	public static void DispEnd(int ed)
	{
		nowEnd = ed;
		int disp = ed;
		string hyo = string.Empty;

		if(mode == MODE.VERSUS)
		{
			disp = (disp - 1) / 2 + 1;
			hyo = "/" + (Game.MAX_END / 2).ToString();
		}

		textEnd[0].text = Localize.GetText("End") + "\n" + disp.ToString() + hyo;
		// Only versus setup fills this slot.
		if(textEnd[1] != null)
		{
			textEnd[1].text = Localize.GetText("End") + "\n" + disp.ToString() + hyo;
		}
	}

	/// <summary>
	/// Plays the matching voice if there is one, then builds a timeline on signboard pln from the
	/// Announce material named nam. TurnP1 and TurnP2 rise to 0.3 or 0.7, with P2 also turned 180°,
	/// and wait 1.5 s longer. Any other name in versus gets a 540° spin at 1 s and an extra second.
	/// The final spin, zoom and fade start at faTime, and the board ends one second later.
	/// </summary>
	public static void Announce(int pln, string nam)
	{
		Game.SE se = Game.SE.MAX;
		switch(nam)
		{
		case "GameStart":
			se = Game.SE.VOICE_GAME_START;
			break;
		case "ExtraEnd":
			se = Game.SE.VOICE_EXTRA_END;
			break;
		case "TurnP1":
			se = Game.SE.VOICE_P1;
			break;
		case "TurnP2":
			se = Game.SE.VOICE_P2;
			break;
		}
		if(se != Game.SE.MAX)
		Sound.Play(se);

		const float st = 0.0f;
		float start_rotY = 360;
		bool flagDup = false;
		float delayDup = 0;

		float upPos = 0.5f;

		switch(nam)
		{
		case "TurnP1":
			upPos = 0.3f;
			delayDup = 1.5f;
			break;
		case "TurnP2":
			upPos = 0.7f;
			start_rotY = 180;
			delayDup = 1.5f;
			break;
		default:
			if(mode == MODE.VERSUS)
			{
				flagDup = true;
			}
			break;
		}

		scrSignboard[pln].Init();
		scrSignboard[pln].SetMaterial("Announce" + Localize.footerMulti + "/" + nam);
		scrSignboard[pln].Init(new Vector3(0.5f, 0.5f, 0.0f), 1, 1);
		scrSignboard[pln].SetScaleFitX(0.95f);
		scrSignboard[pln].AddFadeIn(0, 0.5f);
		scrSignboard[pln].AddZoom(0, 0, 2);
		scrSignboard[pln].AddMove(0 + st, 1, new Vector3(0.5f, upPos, 6.5f));
		scrSignboard[pln].AddRotate(0, 0, new Vector3(0, 0, 0));
		scrSignboard[pln].AddRotate(0 + st, 0.5f,  new Vector3(0, start_rotY, 0));
		scrSignboard[pln].AddZoom(0.0f + st, 0.5f, 1);
		if(flagDup)
		{
			scrSignboard[pln].AddRotate(1 + st + delayDup, 0.2f,  new Vector3(0, 540, 0));
		}

		// Examples: GameStart in single gives faTime 1 and ends at 2; in versus it gives 2 and
		// ends at 3. TurnP1 gives 2.5 and ends at 3.5.
		float faTime = 1 + st + delayDup + ((flagDup) ? 1.0f : 0.0f);
		scrSignboard[pln].AddRotate(faTime, 1,  new Vector3(0, 1080, 0));
		scrSignboard[pln].AddZoom(faTime, 1, 2);
		scrSignboard[pln].AddFadeOut(faTime, 1);
		scrSignboard[pln].AddEnd(faTime + 1);
	}

	/// <summary>
	/// Fills the &lt;%%End&gt; and &lt;%%Score&gt; placeholders in the localized text. Example: end
	/// 7 and score 12 replace them with "7" and "12".
	/// </summary>
	static string GetTweetTextSingle()
	{
		string loc = Localize.GetText("TweetText");
		loc = loc.Replace("<%%End>", nowEnd.ToString("0"));
		loc = loc.Replace("<%%Score>", score[0].ToString("0"));

		return loc;
	}
	/// <summary>
	/// Builds the app title, a colon, the localized text, then "[ p1:p2 ]" with both scores.
	/// </summary>
	static string GetTweetTextVersus()
	{
		string loc = Localize.GetText("TweetTextWithFriend");
		loc = Localize.GetText("AppTitle") + ":" + loc + "[ " + score[0] + ":" + score[1] + " ]";

		return loc;
	}


    /// <summary>
    /// Binds each SE slot to its clip path, including the five sweep variants FingerDown picks
    /// from.
    /// </summary>
    public static void SetSound()
    {
		Sound.Set(Game.SE.BALL_COLLIDE, "BallCollide", 1.0f, 1.0f);
		Sound.Set(Game.SE.DELIVERY, "Delivery", 1.0f, 1.0f);
		Sound.Set(Game.SE.END_START, "EndStart", 1.0f, 1.0f);
		Sound.Set(Game.SE.MARK_START, "MarkStart", 1.0f, 1.0f);
		Sound.Set(Game.SE.GET_POINT, "GetPoint", 1.0f, 1.0f);
		Sound.Set(Game.SE.FRIEND_STONE, "FriendStone", 0.5f, 1.0f);
		Sound.Set(Game.SE.RIVAL_STONE, "RivalStone", 0.4f, 1.0f);
		Sound.Set(Game.SE.PICK_STONE, "PickStone", 1.0f, 1.0f);
		Sound.Set(Game.SE.NOTICE, "Notice", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_GAME_START, "Voice/GameStart", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_GAME_SET, "Voice/GameSet", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_NEW_RECORD, "Voice/NewRecord", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_EXTRA_END, "Voice/ExtraEnd", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_P1, "Voice/Player1", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_P2, "Voice/Player2", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_P1_WIN, "Voice/WinP1", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_P2_WIN, "Voice/WinP2", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_DEAD_TIME, "Voice/DeadTime", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_GET_POINT, "Voice/Point", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_GET_POINTS, "Voice/Points", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_RIVAL_STONE, "Voice/Rivals", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_NUMBER_1, "Voice/Number_1", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_NUMBER_2, "Voice/Number_2", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_NUMBER_3, "Voice/Number_3", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_NUMBER_4, "Voice/Number_4", 1.0f, 1.0f);
		Sound.Set(Game.SE.VOICE_NUMBER_5, "Voice/Number_5", 1.0f, 1.0f);
		Sound.Set(Game.SE.SWEEP, "Sweep/Sweep_0", 1.0f, 1.0f);
		Sound.Set(Game.SE.SWEEP + 1, "Sweep/Sweep_1", 1.0f, 1.0f);
		Sound.Set(Game.SE.SWEEP + 2, "Sweep/Sweep_2", 1.0f, 1.0f);
		Sound.Set(Game.SE.SWEEP + 3, "Sweep/Sweep_3", 1.0f, 1.0f);
		Sound.Set(Game.SE.SWEEP + 4, "Sweep/Sweep_4", 1.0f, 1.0f);

	}
    /// <summary>
    /// Passes true as the last argument only for TITLE, and a first number of 0.35 only for
    /// FANFARE.
    /// </summary>
    public static void SetMusic()
    {
		Music.Set(Game.BGM.TITLE, "Title", 1.0f, 1.0f, true);
		Music.Set(Game.BGM.RESULT, "Result", 1.0f, 1.0f, false);
		Music.Set(Game.BGM.FANFARE, "Fanfare", 0.35f, 1.0f, false);
		Music.Set(Game.BGM.OPENING, "Opening", 1.0f, 1.0f, false);
	}


	/// <summary>
	/// Resets the records to the values ToTitle prints as dashes: a best of 0 and versus scores of
	/// -1.
	/// </summary>
	static void SaveInit()
	{
		highScore = latestEnd = 0;
		beforeScore[0] = beforeScore[1] = -1;
	}

	/// <summary>
	/// The key names here must match those in LoadData.
	/// </summary>
	static void SaveData()
	{
		PlayerPrefs.SetInt("Score_Single", highScore);
		PlayerPrefs.SetInt("Latest_End", latestEnd);
		PlayerPrefs.SetInt("Before_Score_P1", beforeScore[0]);
		PlayerPrefs.SetInt("Before_Score_P2", beforeScore[1]);
	}

	/// <summary>
	/// Missing keys fall back to a best of 0, an end of 1 and versus scores of -1, so a fresh
	/// install shows dashes on the title.
	/// </summary>
	static void LoadData()
	{
		highScore = PlayerPrefs.GetInt("Score_Single", 0);
		latestEnd = PlayerPrefs.GetInt("Latest_End", 1);
		beforeScore[0] = PlayerPrefs.GetInt("Before_Score_P1", -1);
		beforeScore[1] = PlayerPrefs.GetInt("Before_Score_P2", -1);
	}



	public static	string publishSite	  = "GOOGLE PLAY";
	public static	string appleId			= "YOUR_APPLE_APP_ID";
	public static	string ASIN			= string.Empty;

	/// <summary>
	/// Shown in the TorvirioMenu title.
	/// </summary>
	public static string version = "1.00";


	public static Game.MODE	mode = Game.MODE.SINGLE;

	/// <summary>
	/// Slot i holds house i; ToGameStart fills both and GetNowHouse searches them by prior.
	/// </summary>
	public static GameObject[]	objHouse = new GameObject[MAX_HOUSE];
	public static House[]		cmpHouse = new House[MAX_HOUSE];

	public static Text[]		textMessage = new Text[2];
	public static MyGuiEffect[]	effectSign = new MyGuiEffect[2];

	/// <summary>
	/// Index 0 is P1, also used for the single player; index 1 is P2.
	/// </summary>
	static int[]		score = new int[2];
	/// <summary>
	/// The -1 here is replaced when Start calls LoadData.
	/// </summary>
	static int 			highScore = -1;
	static int[]		beforeScore = new int[] {-1, -1};


	static MyCanvas		canvasTitle;
	static MyCanvas		canvasPlay;
	static MyCanvas		canvasPause;
	static MyCanvas		canvasResult;
	static MyCanvas		canvasTutorial;

	public static CornerButton	quitButton;
	public static CornerButton	moaiButton;
	
	public static MyButton		buttonPause;
	public static MyButton		buttonHelp;

	static Indicator	indicatorTap;
	
	static Text[]		textScore = new Text[2];
	static Text[]		textEnd = new Text[2];

    public static GameObject PfCursor;
    public static GameObject PfCursorLine;
	static GameObject PfHouse;
	static GameObject PfGenerate;
    public static GameObject PfPickup;
    public static GameObject PfCollide;
    public static GameObject PfVanish;
    public static GameObject PfHouseVanish;
    public static GameObject PfCanSelect;
    public static GameObject PfNextHouse;
    public static GameObject PfHouseJudge;
    public static GameObject PfSalute;
    static GameObject PfNotice;
    static GameObject PfJudgeFriend;
    static GameObject PfJudgeRival;
	
	/// <summary>
	/// Index 0 is the P1 stone prefab and index 1 the P2 one, as Generate picks them.
	/// </summary>
	static GameObject[] PfStone = new GameObject[2];


	static GameObject[] PfPopup = new GameObject[2];

	static GameObject[] PfGetScore = new GameObject[2];
	static GameObject PfGetScoreSingle;

    /// <summary>
    /// The stone being judged. NOTICE finds it, and JUDGE and POINT use it again.
    /// </summary>
    GameObject objNextStone;


    static UnityEngine.UI.Button buttonLeaderboard;
    static VideoPlayer	videoTutorial;

	static int  countTelop = 0;
	/// <summary>
	/// The end number, starting at 1. ToNextEnd raises it, and CLOSE and ToResult read it.
	/// </summary>
	static int  nowEnd = 0;
	static int  latestEnd = 0;
	public static Stone.SIDE nowFriend = Stone.SIDE.P1;
	public static Stone.SIDE nowRival = Stone.SIDE.P2;


	/// <summary>
	/// Sized to MyTouch.max in Start, one sweeper per touch slot; befPos, sized the same way, holds
	/// each slot's previous world point.
	/// </summary>
	public GameObject[] curObj;

	static ParticleSystem[] parDust;
	Vector3[] befPos; 


    /// <summary>
    /// World rects built by Start_Camera, with Rect.y holding world z.
    /// </summary>
    public static	Rect		screenArea;
	public static	Rect		poolArea;

	/// <summary>
	/// MAX_END is the last regular versus end. SWEEP_START_TIME is the delay in MOVING before
	/// fingers steer stones.
	/// </summary>
	public const int DEFAULT_STONE = 50;
	public const int MAX_STONE = 200;
	public const int PLAYER_STONE = 20;
	public const int MAX_HOUSE = 2;
	const int MAX_END = 10;
	const float SWEEP_START_TIME = 0.3f;

	/// <summary>
	/// The number of friendly stones scored in the current judging; a value of 0 at CLOSE ends a
	/// single game.
	/// </summary>
	static int nowJudgeNumber = 0;
	/// <summary>
	/// Shared across all touch slots in FingerDown to space sweep sounds and track the last sweep
	/// direction.
	/// </summary>
	float lastSoundTime;
	float lastAngle;

	public static float termFingerDown;
}
