/*
 * Drives the title, pause, help, quit, the Moai menu, language choice and the review prompt by
 * clicking named buttons. Each test then checks Game.scene, the open dialog's key, saved
 * PlayerPrefs and the addresses passed to Application. In the yes/no dialogs here, Button_00
 * answers yes and Button_01 no.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void PauseContinuesCancelsAndGivesUpOnlyOnYes()
	{
		Play.Start();
		Play.ToGame("StartSingle");
		// Pausing starts the VOICE_DEAD_TIME sound; Continue and Cancel both return to play at
		// SELECT.
		Play.Do("click Button_Pause");
		Assert.Equal(Game.SCENE.PAUSE, Game.scene);
		Assert.True(Sound.se[(int)Game.SE.VOICE_DEAD_TIME].isPlaying);
		Play.Do("wait 1");
		Assert.Contains("button GiveUp", Play.Look());
		Play.Do("click Continue", "wait 1");
		Assert.Equal(Game.SCENE.PLAY, Game.scene);
		Assert.Equal(Game.SCENE.SELECT, Game.subScene);
		Play.Do("click Button_Pause", "wait 1", "click Cancel", "wait 1");
		Assert.Equal(Game.SCENE.PLAY, Game.scene);
		// GiveUp asks first; No keeps the pause, and only Yes returns to the title with every
		// stone removed.
		Play.Do("click Button_Pause", "wait 1", "click GiveUp", "wait 1");
		Assert.Equal("ConfirmGiveup", MUI.dialogKey);
		Assert.Contains("text TextMessage: Give up and go back to the title?", Play.Look());
		Play.Do("click Button_01", "wait 1");
		Assert.Equal(Game.SCENE.PAUSE, Game.scene);
		Play.Do("click GiveUp", "wait 1", "click Button_00", "wait 1");
		Assert.Equal(Game.SCENE.TITLE, Game.scene);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Stone"));
		Play.NoException();
	}

	[Fact]
	public void HelpOpensByItselfOnceThenTheTutorialAndComesBack()
	{
		Play.Start();
		// The first single start opens Help by itself and saves AlreadyAutoHelp as 1. Closing it
		// leads to the tutorial with its video playing.
		Play.Do("click StartSingle");
		Play.Until(() => MUI.IsDialog);
		Assert.Equal("Help", MUI.dialogKey);
		Assert.Equal(1, PlayerPrefs.GetInt("AlreadyAutoHelp"));
		Play.Do("wait 1", "click Close", "wait 1");
		Assert.Equal(Game.SCENE.TUTORIAL, Game.scene);
		Assert.True(GameObject.Find("VideoPlayer(Clone)").GetComponent<UnityEngine.Video.VideoPlayer>().isPlaying);
		Play.Do("click Finish", "wait 1");
		Assert.Equal(Game.SCENE.PLAY, Game.scene);
		Play.Until(() => Game.subScene == Game.SCENE.SELECT);
		Play.Do("click Button_Help", "wait 1", "click Close", "wait 1");
		Assert.Equal(Game.SCENE.PLAY, Game.scene);
		// A tutorial opened from Help ends by itself within 5 s, returns to play and destroys its
		// video player.
		Play.Do("click Button_Help", "wait 1", "click Tutorial", "wait 1");
		Assert.Equal(Game.SCENE.TUTORIAL, Game.scene);
		Play.Do("wait 5");
		Assert.Equal(Game.SCENE.PLAY, Game.scene);
		Assert.False(GameObject.Find("VideoPlayer(Clone)"));
		Play.NoException();
	}

	[Fact]
	public void QuitAsksThenFadesToBlackAndQuits()
	{
		Play.Start();
		Play.Do("key Escape", "wait 1");
		Assert.Equal("SystemMenu", MUI.dialogKey);
		Assert.Contains("text TextMessage: Quit the game?", Play.Look());
		// Touching outside the quit dialog does not close it; No does.
		Play.Do("click ScreenCancel", "wait 1");
		Assert.True(MUI.IsDialog);
		Play.Do("click Button_01", "wait 1");
		Assert.False(MUI.IsDialog);
		// After Yes the scene is QUIT at once, but Loop.quit is set only after the fade to black,
		// between 0.5 and 1.1 s.
		Play.Do("click Quit", "wait 1", "click Button_00", "wait 0.5");
		Assert.Equal(Game.SCENE.QUIT, Game.scene);
		Assert.False(Loop.quit);
		Play.Do("wait 0.6");
		Assert.True(Loop.quit);
		Assert.Equal(Color.black, MUI.fadeColor);
	}

	[Fact]
	public void MoaiMenuOpensItsLinksAndHelpAndClosesOnItsButton()
	{
		Play.Start();
		Application.openedURLs.Clear();
		Play.Do("click Moai", "wait 1");
		Assert.Equal("TorvirioMenu", MUI.dialogKey);
		Assert.Contains("text TextMessage: Stones ver 1.00", Play.Look());
		// Buttons 2, 3 and 4 each open one address, in that order. The menu closes after each, so
		// Moai is clicked again before the next.
		Play.Do("click Button_02", "wait 1", "click Moai", "wait 1", "click Button_03", "wait 1", "click Moai", "wait 1", "click Button_04", "wait 1");
		Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=com.example.stones", "http://www.samplegames.example/PrivacyPolicy.html", "https://play.google.com/store/apps/dev?id=0000000000000000000" }, Application.openedURLs);
		// Clicking Moai while its menu is open closes the menu.
		Play.Do("click Moai", "wait 1", "click Moai", "wait 1");
		Assert.False(MUI.IsDialog);
		Play.Do("click Moai", "wait 1", "click Button_01", "wait 1");
		Assert.Equal("Help", MUI.dialogKey);
		Play.Do("click Close", "wait 1");
		Assert.Equal(Game.SCENE.TITLE, Game.scene);
		Play.Do("click Moai", "wait 1", "click Button_00", "wait 1");
		Assert.False(MUI.IsDialog);
		Play.NoException();
	}

	[Fact]
	public void LanguageChoiceIsSavedAndRebuildsTheTitle()
	{
		Play.Start();
		Game.ToLanguageChange();
		Play.Do("wait 1");
		string look = Play.Look();
		Assert.Contains("button Button_00: English", look);
		Assert.Contains("button Button_05: 中文(繁體)", look);
		// Button_07 picks Japanese, which is saved and rebuilds the title text; Button_01 later
		// sets Spanish.
		Play.Do("click Button_07", "wait 1");
		Assert.Equal("Japanese", PlayerPrefs.GetString("Language"));
		look = Play.Look();
		Assert.Contains("button StartSingle: ひとりで", look);
		Assert.Contains("telop: ようこそ！ストーンズへ", look);
		Game.ToLanguageChange();
		Play.Do("wait 1", "click Button_01", "wait 1");
		Assert.Equal(SystemLanguage.Spanish, Localize.language);
		Assert.Contains("button StartSingle: Single", Play.Look());
		Play.NoException();
	}

	/// <summary>
	/// Starts twice on the same data folder so saved prefs carry over. With CountForReview forced
	/// to 1 and saved, the second start opens the review dialog. The chosen answer's effect on the
	/// count and on opened addresses is checked.
	/// </summary>
	static void ReviewAnswer(string button, int count, int urls)
	{
		string data = Play.NewData();
		Play.Start(1, data);
		PlayerPrefs.SetInt("CountForReview", 1);
		PlayerPrefs.Save();
		Application.openedURLs.Clear();
		Play.Start(1, data);
		Assert.Equal("Review", MUI.dialogKey);
		Assert.Contains("text TextMessage: Would you rate Stones?", Play.Look());
		Play.Do("click " + button, "wait 1");
		Assert.False(MUI.IsDialog);
		Assert.Equal(count, PlayerPrefs.GetInt("CountForReview"));
		Assert.Equal(urls, Application.openedURLs.Count);
	}

	[Fact]
	public void ReviewPromptComesEveryTwentiethTitleAndTakesEachAnswer()
	{
		string data = Play.Start();
		// A first start leaves the count one below MAX_COUNT_TO_REVIEW and shows no prompt.
		// Button_00 then sets the count to the maximum, Button_01 sets -1 and opens one address,
		// and Button_02 sets -1 and opens none.
		Assert.Equal(MIO.MAX_COUNT_TO_REVIEW - 1, PlayerPrefs.GetInt("CountForReview"));
		Assert.False(MUI.IsDialog);
		ReviewAnswer("Button_00", MIO.MAX_COUNT_TO_REVIEW, 0);
		ReviewAnswer("Button_01", -1, 1);
		ReviewAnswer("Button_02", -1, 0);
	}
}
