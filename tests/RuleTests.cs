/*
 * Checks the game's rules on positions built by hand: stones are cleared and placed around the
 * live house, then judged. The tests read scores, end numbers, turns and results from the scene.
 * Others cover the pull-and-release launch, steering by finger, collisions with stones and walls,
 * and the timelines of signboards, dialogs and telops. Tests that use Play.ToGame also pass
 * through the first help and tutorial.
 */
using System;
using UnityEngine;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// The house of the side whose turn it is; Place and several checks measure from its position.
	/// </summary>
	static House Live { get { return Game.cmpHouse[Game.GetNowHouse()]; } }

	// A game of the mode at its first SELECT with every stone taken off the pool and the live house
	// moved to the middle, clear of the walls.
	static void EmptyPool(string mode)
	{
		Play.Start();
		Play.ToGame(mode);
		// The frame that follows lets the removals and the house move take effect before stones
		// are placed.
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Stone")) UnityEngine.Object.Destroy(go);
		Live.transform.position = new Vector3(0f, Live.transform.position.y, Live.transform.position.z);
		Loop.Frame();
	}

	static void Place(Stone.SIDE side, float dx, float dz)
	{
		// Stones are placed 0.5 above the house centre, offset by dx and dz, at angle 0.
		Game.Generate(side, 0f, Live.transform.position + new Vector3(dx, 0.5f, dz));
	}

	// The stones have stopped: the game judges them and closes the end.
	static void Judge()
	{
		// One frame passes first so the placed stones exist. The sub-scene is then forced to
		// MOVING with its counter at 3 so the game's own judging runs. The wait after CLOSE lets
		// the next end or the result begin.
		Loop.Frame();
		Game.subScene = Game.SCENE.MOVING;
		Game.sceneCount = 3f;
		Play.Until(() => Game.subScene == Game.SCENE.CLOSE);
		Play.Do("wait 2.1");
	}

	static int Score(string text)
	{
		// Reads a score label's text as a whole number; any other text would make Parse throw.
		return int.Parse(GameObject.Find(text).GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void JudgingScoresTheUnbrokenOwnRunInsideTheZone()
	{
		EmptyPool("StartSingle");
		// Distances from the centre are 0.5, 2, 3 and 5. The two P1 stones inside the P2 stone at
		// 3 count, but the P1 stone at 5 does not, so the score is 2 and end 2 follows.
		Place(Stone.SIDE.P1, 0.5f, 0f);
		Place(Stone.SIDE.P1, 0f, 2f);
		Place(Stone.SIDE.P2, -3f, 0f);
		Place(Stone.SIDE.P1, 0f, -5f);
		Judge();
		Assert.Equal(2, Score("Text_Score"));
		Assert.Equal(Game.SCENE.PLAY, Game.scene);
		Assert.Equal(Game.SCENE.SELECT, Game.subScene);
		Assert.Contains("text Text_End: End 2", Play.Look());

		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Stone")) UnityEngine.Object.Destroy(go);
		Loop.Frame();
		// The P1 stone at 1 adds one point and the one at 7.5 adds nothing, so the total becomes
		// 3.
		Place(Stone.SIDE.P1, 1f, 0f);
		Place(Stone.SIDE.P1, 7.5f, 0f);
		Judge();
		Assert.Equal(3, Score("Text_Score"));
		Play.NoException();
	}

	[Fact]
	public void SingleEndsOnAnEndThatScoresNothing()
	{
		EmptyPool("StartSingle");
		// The nearest stone is P2's, so P1 scores nothing and the single game goes to its result,
		// showing one end.
		Place(Stone.SIDE.P2, 0.5f, 0f);
		Place(Stone.SIDE.P1, 2f, 0f);
		Judge();
		Assert.Equal(Game.SCENE.RESULT, Game.scene);
		Play.Do("wait 1");
		Assert.Contains("text Text_Message_P1: End - 1", Play.Look());
	}

	/// <summary>
	/// Sets the end number and both scores by hand before judging an empty pool, so only the rule
	/// for closing the game decides the outcome.
	/// </summary>
	static void VersusClose(int end, int p1, int p2)
	{
		EmptyPool("StartVersus");
		Game.DispEnd(end);
		Game.ScoreAdd(0, p1);
		Game.ScoreAdd(1, p2);
		Judge();
	}

	[Fact]
	public void VersusEndsOnlyOnAnEvenEndFromTenWithTheScoresApartAndTiesGetAnExtraEnd()
	{
		// End 9 at 1-0 goes on: P1's label shows End 5/5 and the turn passes to P2.
		VersusClose(9, 1, 0);
		Assert.Equal(Game.SCENE.SELECT, Game.subScene);
		Assert.Contains("text Text_End_P1: End 5/5", Play.Look());
		Assert.Equal(Stone.SIDE.P2, Game.nowFriend);
		// End 11 at 2-1 goes on because the end is odd. End 10 at 1-1 starts the extra end, which
		// returns to SELECT after its 4.1 s signboard. End 12 at 0-3 ends the game with P2
		// winning.
		VersusClose(11, 2, 1);
		Assert.Equal(Game.SCENE.SELECT, Game.subScene);
		VersusClose(10, 1, 1);
		Assert.Equal(Game.SCENE.EXTRA, Game.subScene);
		Assert.Contains("signboard: ExtraEnd", Play.Look());
		Play.Do("wait 4.1");
		Assert.Equal(Game.SCENE.SELECT, Game.subScene);
		VersusClose(12, 0, 3);
		Assert.Equal(Game.SCENE.RESULT, Game.scene);
		Play.Do("wait 1");
		string look = Play.Look();
		Assert.Contains("text Text_Message_P2: YOU WIN!", look);
		Assert.Contains("text Text_Message_P1: YOU LOSE!", look);
	}

	[Fact]
	public void AnEndStartsBySwappingAnOwnNearestStoneAndMarkingEveryOtherFarStone()
	{
		EmptyPool("StartSingle");
		// P1 is nearest at 0.5 and P2 is at 3, plus four far P1 stones at z 4.
		Place(Stone.SIDE.P1, 0.5f, 0f);
		Place(Stone.SIDE.P2, 3f, 0f);
		for (int i = 0; i < 4; i++) Place(Stone.SIDE.P1, -8f - i, 4f);
		Loop.Frame();
		// Forcing READY with the counter at 1 starts an end. After 0.1 s the two nearest stones
		// have swapped places: P2 now at 0.5 and P1 at 3.
		Game.subScene = Game.SCENE.READY;
		Game.sceneCount = 1f;
		Play.Do("wait 0.1");
		GameObject nearest = Live.GetNumberStone(0);
		Assert.Equal(Stone.SIDE.P2, nearest.GetComponent<Stone>().side);
		Assert.Equal(0f, Vector3.Distance(Live.transform.position + new Vector3(0.5f, 0.5f, 0f), nearest.transform.position), 3);
		GameObject second = Live.GetNumberStone(1);
		Assert.Equal(Stone.SIDE.P1, second.GetComponent<Stone>().side);
		Assert.Equal(0f, Vector3.Distance(Live.transform.position + new Vector3(3f, 0.5f, 0f), second.transform.position), 3);
		// Counting from the far side, selectable stones alternate: the first and third are marked,
		// the second is not.
		GameObject[] far = Live.GetStoneFromFar(11, true);
		Assert.True(far[0].GetComponent<Stone>().canSelect);
		Assert.False(far[1].GetComponent<Stone>().canSelect);
		Assert.True(far[2].GetComponent<Stone>().canSelect);
		Assert.Equal(Game.SCENE.SELECT, Game.subScene);
	}

	[Fact]
	public void APullLaunchesTheStoneAgainstItAndAFingerSteersIt()
	{
		Play.Start();
		Play.ToGame("StartSingle");
		GameObject stone = Play.Marked();
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Stone")) if (go != stone) UnityEngine.Object.Destroy(go);
		Loop.Frame();
		Vector3 p = Camera.main.WorldToScreenPoint(stone.transform.position);
		// Pulling the stone 400 px down shows 10 cursors, the first one 5 units from the stone
		// once its 1-unit lift is removed.
		Play.Do(Play.At("touch", p.x, p.y), Play.At("move", p.x, p.y - 400));
		Assert.Equal(10, GameObject.FindGameObjectsWithTag("Cursor").Length);
		Assert.Equal(5f, Vector3.Distance(GameObject.FindGameObjectsWithTag("Cursor")[0].transform.position - new Vector3(0, 1, 0), stone.transform.position), 3);
		// On release the stone leaves at 34.5 to 35, almost all along +z against the pull, and the
		// cursors are removed.
		Play.Do("release");
		Play.Until(() => Game.subScene == Game.SCENE.MOVING);
		Rigidbody rig = stone.GetComponent<Rigidbody>();
		Assert.InRange(rig.velocity.magnitude, 34.5f, 35f);
		Assert.True(rig.velocity.z > 34.5f);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Cursor"));

		Play.Do("wait 0.3");
		Vector3 s = Camera.main.WorldToScreenPoint(stone.transform.position);
		// Touching 40 px right of the moving stone and following it, with a 5 px wobble on
		// alternate moves, gives it an x speed above 1.
		Play.Do(Play.At("touch", s.x + 40, s.y + 20));
		for (int i = 0; i < 5; i++)
		{
			s = Camera.main.WorldToScreenPoint(stone.transform.position);
			Play.Do(Play.At("move", s.x + 40, s.y + 20 + i % 2 * 5));
		}
		Assert.True(rig.velocity.x > 1f);
		Play.Do("release");
		Play.NoException();
	}

	[Fact]
	public void StonesBounceOffEachOtherWithSparksAndOffThePoolWalls()
	{
		EmptyPool("StartSingle");
		Place(Stone.SIDE.P1, -1f, 0f);
		Place(Stone.SIDE.P2, 1f, 0f);
		Loop.Frame();
		GameObject[] stones = GameObject.FindGameObjectsWithTag("Stone");
		// StoneReopen runs before the velocity is set on the P1 stone at -1, which then strikes
		// the P2 stone at 1.
		Game.StoneReopen();
		stones[0].GetComponent<Rigidbody>().velocity = new Vector3(10f, 0f, 0f);
		Play.Do("wait 0.2");
		// Most of the 10 units of x speed passes to the struck stone, with a collide sound and
		// sparks from the Collide prefab's first child.
		Assert.True(stones[1].GetComponent<Rigidbody>().velocity.x > 5f);
		Assert.True(stones[0].GetComponent<Rigidbody>().velocity.x < 2f);
		Assert.True(Sound.se[(int)Game.SE.BALL_COLLIDE].isPlaying);
		GameObject sparks = GameObject.Find("Collide(Clone)");
		Assert.True(sparks.transform.GetChild(0).GetComponent<ParticleSystem>().emitted > 0);

		Play.Do("wait 1");
		Rigidbody rig = stones[1].GetComponent<Rigidbody>();
		// At 30 units along +x the stone must turn back off the wall within 1 s, and after 10 s it
		// must still lie inside poolArea.
		rig.velocity = new Vector3(30f, 0f, 0f);
		Play.Until(() => rig.velocity.x < 0f, 1f);
		Assert.True(Sound.se[(int)Game.SE.BALL_COLLIDE].isPlaying);
		Play.Do("wait 10");
		Vector3 p = stones[1].transform.position;
		Assert.InRange(p.x, Game.poolArea.xMin, Game.poolArea.xMax);
		Assert.InRange(p.z, Game.poolArea.yMin, Game.poolArea.yMax);
	}

	[Fact]
	public void SignboardTimelineRunsLabelsLoopsPeriodAndEnd()
	{
		Play.Start();
		Signboard board = (UnityEngine.Object.Instantiate(Resources.Load("PreFab/Signboard/Signboard_XZ")) as GameObject).GetComponent<Signboard>();
		board.SetMaterial("Title(Eng)");
		board.Init(new Vector3(0.5f, 0.5f, 5f));
		board.SetScaleFitX(0.5f);
		// Timeline in seconds: fade-in from 0 to 1, label Loop at 1, zoom to twice the size from 1
		// to 2, sound at 1.5, one jump back to Loop at 2, period at 2.5 and end at 3.5. The single
		// loop pushes every later mark back by 1 s.
		board.AddFadeIn(0, 1);
		board.AddLabel(1, "Loop");
		board.AddZoom(1, 1, 2);
		board.AddSound(1.5f, Game.SE.PICK_STONE);
		board.AddLoop(2, "Loop", 1);
		board.AddPeriod(2.5f);
		board.AddEnd(3.5f);
		Renderer r = board.GetComponent<Renderer>();
		AudioSource notice = Sound.se[(int)Game.SE.PICK_STONE];
		Play.Do("wait 0.5");
		// At 0.5 s the fade is half done, and fitting x to 0.5 gives a board 9 by 2.25.
		Assert.Equal(0.5f, r.material.color.a, 1);
		Assert.Equal(9f, board.transform.localScale.x, 2);
		Assert.Equal(2.25f, board.transform.localScale.y, 2);
		Play.Do("wait 1.45");
		// At 1.95 s the zoom is near 1.95 times, about 17.5 wide, and the sound has just started.
		Assert.InRange(board.transform.localScale.x, 17f, 18f);
		Assert.True(notice.isPlaying);
		Play.Do("wait 0.4");
		Assert.False(notice.isPlaying);
		Play.Do("wait 0.3");
		// At 2.65 s the loop has replayed the sound, which had stopped by 2.35 s. The period comes
		// only at 3.5 s, and the end at 4.5 s, when the renderer turns off.
		Assert.True(notice.isPlaying);
		Assert.False(board.IsPeriod);
		Play.Do("wait 0.9");
		Assert.True(board.IsPeriod);
		Assert.False(board.IsEnd);
		Play.Do("wait 1");
		Assert.True(board.IsEnd);
		Assert.False(r.enabled);
		// Init clears the period flag again.
		board.Init();
		Assert.False(board.IsPeriod);
	}

	[Fact]
	public void DialogButtonsAnswerTheirKeysAndTheCornerButtonCancels()
	{
		Play.Start();
		// The six specs give Button_00, 01, 02 and 04, with no Button_03. The labels shown drop
		// the marks and the numbers in parentheses.
		MUI.DialogSetup("Test", "Message", "MyDialog", new[] { "{Yes", "{No(120)|", "-", "@PrivacyPolicy", "Plain_", "Last(80)|" });
		Play.Do("wait 1");
		string look = Play.Look();
		Assert.Contains("button Button_00: Yes", look);
		Assert.Contains("button Button_01: No", look);
		Assert.Contains("button Button_02", look);
		Assert.DoesNotContain("Button_03", look);
		Assert.Contains("button Button_04: Last", look);
		// DialogUpdate gives an empty string while nothing is answered. ScreenCancel right after
		// opening is ignored, but after 1 s it comes back as the answer.
		Assert.Equal(string.Empty, MUI.DialogUpdate());
		Play.Do("click ScreenCancel");
		Assert.Equal(string.Empty, MUI.DialogUpdate());
		Play.Do("wait 1", "click ScreenCancel");
		Assert.Equal("ScreenCancel", MUI.DialogUpdate());
		Play.Do("wait 1");
		Assert.False(MUI.IsDialog);

		GameObject kept = null;
		// With ref kept, a second setup under the same key hands back the same dialog object
		// instead of building a new one.
		MUI.DialogSetup("Kept", ref kept, "Once", "MyDialog", new[] { "A", "B|" });
		Play.Do("wait 1", "click Button_01");
		Assert.Equal("1", MUI.DialogUpdate());
		Play.Do("wait 1");
		GameObject first = kept;
		MUI.DialogSetup("Kept", ref kept, "Once", "MyDialog", new[] { "A", "B|" });
		Assert.Same(first, kept);
		Play.Do("wait 1");
		Assert.True(MUI.IsDialog);
		// With moaiButton pushed, clicking Moai cancels the dialog, and the cancel is not reported
		// again afterwards.
		Game.moaiButton.Push();
		Play.Do("click Moai");
		Assert.Equal("Cancel", MUI.DialogUpdate(Game.moaiButton));
		Play.Do("wait 1");
		Assert.False(MUI.IsDialog);
		Assert.False(Game.moaiButton.CallEveryCancelFrame(true));
	}

	[Fact]
	public void ATelopRunsAcrossAndEndsUnlessItLoops()
	{
		Play.Start();
		// A telop that does not loop goes IN, is in WAIT by 0.6 s and NOP by 1.6 s; a looping one
		// is still running after 3 s.
		MUI.TelopSetup("Once", 0.5f, 20, 2f, 0.5f, "Telop", false);
		Assert.Equal(MUI.TELOP_MODE.IN, MUI.telopMode);
		Play.Do("wait 0.6");
		Assert.Equal(MUI.TELOP_MODE.WAIT, MUI.telopMode);
		Assert.Contains("telop: Once", Play.Look());
		Play.Do("wait 1");
		Assert.Equal(MUI.TELOP_MODE.NOP, MUI.telopMode);
		Assert.DoesNotContain("telop:", Play.Look());
		MUI.TelopSetup("Again", 0.5f, 20, 2f, 0.5f, "Telop", true);
		Play.Do("wait 3");
		Assert.NotEqual(MUI.TELOP_MODE.NOP, MUI.telopMode);
	}
}
