/*
 * Drives the game through Play to check the services around a finished round: records saved and
 * reported through LocalService, the text, link and screenshot handed to SocialConnector, banner
 * and interstitial ad state, and sign-in handling in Ranking. Several tests keep the data folder
 * returned by the first Play.Start and start again on it to prove that saved values outlast a
 * restart. Tests that change shared static state, such as the platform or the sign-in refusal
 * flag, put it back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class ServiceTests
{
	[Fact]
	public void SingleRecordIsSavedWithFanfareReportedAndKeptOverARestart()
	{
		// The returned data folder is kept so the later restart reads the same saved record.
		string data = Play.Start(3);
		Play.ToGame("StartSingle");
		Play.ToResult();
		Assert.True(Music.music[(int)Game.BGM.FANFARE].isPlaying);
		Assert.Equal(2, Array.FindAll(GameObject.FindGameObjectsWithTag("Effect"), g => g.name == "Salute(Clone)").Length);
		// The message reads "End - n", so stripping the prefix leaves the end reached, which is
		// reused to build the expected title line.
		string end = GameObject.Find("Text_Message_P1").GetComponent<UnityEngine.UI.Text>().text.Replace("End - ", string.Empty);
		int score = int.Parse(GameObject.Find("Text_Score_P1").GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(score > 0);
		Assert.Equal(score, LocalService.scores["YOUR_LEADERBOARD_ID"]);
		Assert.Equal(100.0, LocalService.achievements["YOUR_ACHIEVEMENT_GET_001_ID"]);
		// Back at the title the record shows as "End <end> / <score>", e.g. "End 3 / 120" for end
		// 3 and 120 points.
		Play.Do("click Title", "wait 2");
		Assert.Contains("text Text_ScoreSingle: End " + end + " / " + score, Play.Look());
		// Starting again on the same folder proves the record was stored, not just held in memory.
		Play.Start(1, data);
		Assert.Contains("text Text_ScoreSingle: End " + end + " / " + score, Play.Look());
		Play.NoException();
	}

	[Fact]
	public void ResultOffersLeaderboardShareAndAds()
	{
		string data = Play.Start(1);
		Play.ToGame("StartSingle");
		Play.ToResult();
		Play.Do("click Button_Leaderboard");
		Assert.Contains("[Leaderboard YOUR_LEADERBOARD_ID]", Play.log.ToString());
		Play.Do("click Share", "wait 0.1");
		// The latest share entry holds the text, then the link, then the image path.
		string[] shared = SocialConnector.SocialConnector.shared[SocialConnector.SocialConnector.shared.Count - 1];
		Assert.Equal("Stones: I reached end 1 with 0 points!", shared[0]);
		Assert.Equal("https://bit.ly/2IydZfO", shared[1]);
		// Slashes are normalized before comparing, so the check also holds where the separator is
		// a backslash.
		Assert.Equal(Path.Combine(data, "screenshot.png"), shared[2].Replace("/", Path.DirectorySeparatorChar.ToString()));
		Texture2D png = new Texture2D(1, 1);
		Assert.True(png.LoadImage(File.ReadAllBytes(shared[2])));
		// The shared screenshot must span the full screen width.
		Assert.Equal(Screen.width, png.width);
		Play.Do("click Button_Ads");
		Assert.Equal(Game.SCENE.ADS, Game.scene);
		// The ads scene lasts only briefly and returns to the title within a second.
		Play.Do("wait 1");
		Assert.Equal(Game.SCENE.TITLE, Game.scene);
		Play.NoException();
	}

	[Fact]
	public void VersusShareTellsBothScores()
	{
		Play.Start(3);
		Play.ToGame("StartVersus");
		Play.ToResult();
		Play.Do("click Share", "wait 0.1");
		// The pattern accepts any two numbers, so only the shape of the versus text is fixed.
		Assert.Matches(@"^Stones:I played a match with a friend!\[ \d+:\d+ \]$", SocialConnector.SocialConnector.shared[SocialConnector.SocialConnector.shared.Count - 1][0]);
	}

	[Serializable]
	class Saved
	{
		public int level;
		public string[] names;
	}

	[Fact]
	public void SavedDataSurvivesARestart()
	{
		string data = Play.Start();
		Game.ToLanguageChange();
		// Button_07 on the language screen picks the language later checked as Japanese.
		Play.Do("wait 1", "click Button_07", "wait 1");
		MySys.Prefs_SetBool("Flag", true);
		DateTime when = new DateTime(2026, 12, 14, 10, 30, 0);
		MySys.Prefs_SetTime("When", when);
		MIO.Serialize.Save("Saved", new Saved { level = 3, names = new[] { "a", "b" } });
		Play.Do("click StartSingle");
		// The first StartSingle opens a dialog, which is waited for and then dismissed with
		// Escape.
		Play.Until(() => MUI.IsDialog);
		Play.Do("key Escape");
		// Prefs are flushed before the restart so the new start can read them.
		PlayerPrefs.Save();

		Play.Start(1, data);
		Assert.Equal(SystemLanguage.Japanese, Localize.language);
		Assert.Equal(MIO.MAX_COUNT_TO_REVIEW - 3, MIO.countForReview);
		Assert.True(MySys.Prefs_GetBool("Flag", false));
		Assert.False(MySys.Prefs_GetBool("Other", false));
		Assert.Equal(when, MySys.Prefs_GetTime("When", DateTime.MinValue));
		// A stored value that doesn't parse as a time yields the given default instead of
		// throwing.
		PlayerPrefs.SetString("When", "not a time");
		Assert.Equal(DateTime.MinValue, MySys.Prefs_GetTime("When", DateTime.MinValue));
		Saved s = MIO.Serialize.Load<Saved>("Saved");
		Assert.Equal(3, s.level);
		Assert.Equal(new[] { "a", "b" }, s.names);
		// A key that was never saved loads as null.
		Assert.Null(MIO.Serialize.Load<Saved>("Nothing"));
		Play.Do("click StartSingle");
		// Unlike the first run, StartSingle now reaches the select scene without any dialog.
		Play.Until(() => Game.subScene == Game.SCENE.SELECT);
		Assert.False(MUI.IsDialog);
	}

	[Fact]
	public void AdMobBannerAndInterstitialKeepTheirState()
	{
		Play.Start();
		MyAdMob ads = GameObject.Find("Ads").GetComponent<MyAdMob>();
		// The log is cleared so lines[0] is the first ad call below.
		Play.log.GetStringBuilder().Clear();
		ads.Hide();
		ads.Show();
		ads.DestroyBanner();
		ads.Show();
		ads.ShowInterstitial();
		ads.Load();
		ads.ShowInterstitial();
		ads.ShowInterstitial();
		ads.DestroyInterstitial();
		string[] lines = Play.log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		// The first three calls are logged in order; the Show after DestroyBanner logs the
		// creation of a new banner as the fourth line.
		Assert.Equal(new[] { "AdMob banner: hidden", "AdMob banner: shown", "AdMob banner: destroyed" }, new[] { lines[0].Trim(), lines[1].Trim(), lines[2].Trim() });
		Assert.StartsWith("AdMob banner ca-app-pub-", lines[3]);
		string log = Play.log.ToString();
		Assert.Contains("AdMob interstitial ca-app-pub-0000000000000000/0000000000: loaded", log);
		// Of the three ShowInterstitial calls exactly one may show, and another must report that
		// the ad isn't ready.
		Assert.Single(Array.FindAll(lines, l => l.Trim() == "AdMob interstitial: shown"));
		Assert.Contains("Interstitial is not ready yet.", log);
		Assert.EndsWith("AdMob interstitial: destroyed", lines[lines.Length - 1].Trim());
	}

	[Fact]
	public void SignInReportsAndARefusalIsRemembered()
	{
		Play.Start();
		// Play.Start signs in, so authentication has already succeeded here.
		Assert.True(Ranking.successAuth);
		Ranking.ReportScore("Board", 7);
		Assert.True(Ranking.successReport);
		Ranking.ReportProgress("Medal", 50.0);
		Assert.Equal(7, LocalService.scores["Board"]);
		Assert.Equal(50.0, LocalService.achievements["Medal"]);
		// The platform is switched so progress reporting is also checked on that path; finally
		// restores Android for the rest of the test.
		Application.platform = RuntimePlatform.IPhonePlayer;
		try
		{
			Ranking.ReportProgress("MedalOnPhone", 30.0);
			Assert.True(Ranking.successReport);
			Assert.Equal(30.0, LocalService.achievements["MedalOnPhone"]);
		}
		finally
		{
			Application.platform = RuntimePlatform.Android;
		}
		Ranking.ShowLeaderboardUI("Board");
		Ranking.ShowAchievementsUI();
		string log = Play.log.ToString();
		// The leaderboard and achievement screens write their entries to the log, e.g. board,
		// player and score.
		Assert.Contains("Board LocalPlayer 7", log);
		Assert.Contains("Medal 50%", log);
		Ranking.SignOut();
		Assert.False(Social.localUser.authenticated);
		Ranking.ReAuth();
		Play.Do("wait 0.02");
		Assert.True(Social.localUser.authenticated);
		// With sign-in refused, a failed Auth turns the UseSocial pref off and later reports are
		// dropped, so the board keeps 7.
		LocalService.refuseSignIn = true;
		try
		{
			Ranking.SignOut();
			Ranking.Auth();
			Play.Do("wait 0.02");
			Assert.False(Ranking.successAuth);
			Assert.False(MySys.Prefs_GetBool("UseSocial", true));
			Ranking.ReportScore("Board", 9);
			Assert.Equal(7, LocalService.scores["Board"]);
			LocalService.refuseSignIn = false;
			// Once UseSocial is off, Auth stays signed out even after refusal ends.
			Ranking.Auth();
			Play.Do("wait 0.02");
			Assert.False(Social.localUser.authenticated);
		}
		finally
		{
			// Reset again here so a failed assert can't leave refusal on for other tests.
			LocalService.refuseSignIn = false;
		}
	}
}
