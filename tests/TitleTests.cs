/*
 * Checks the title screen and what it rests on: saved records and language, the Localize tables,
 * canvas fade and zoom, and the music and sound channels. SavedRecords writes records into
 * PlayerPrefs, starts again on the same data folder and returns Play.Look's description of the
 * screen, so tests can compare that text across languages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TitleTests
{
	/// <summary>
	/// A null language leaves the language pref unset, so the default English texts show.
	/// </summary>
	static string SavedRecords(string language)
	{
		string data = Play.Start();
		PlayerPrefs.SetInt("Score_Single", 5);
		PlayerPrefs.SetInt("Latest_End", 3);
		PlayerPrefs.SetInt("Before_Score_P1", 2);
		PlayerPrefs.SetInt("Before_Score_P2", 1);
		if (language != null) PlayerPrefs.SetString("Language", language);
		PlayerPrefs.Save();
		// Only after the restart does the title read the prefs set above.
		Play.Start(1, data);
		return Play.Look();
	}

	[Fact]
	public void TitleShowsDashesOnNewDataWithItsTelopSignboardMusicAndBanner()
	{
		Play.Start();
		string look = Play.Look();
		Assert.Contains("text Text_ScoreSingle: ----", look);
		Assert.Contains("text Text_ScoreVersus: ----", look);
		Assert.Contains("telop: Welcome to Stones!", look);
		Assert.Contains("signboard: Title(Eng)", look);
		Assert.Contains("music: Title", look);
		Assert.Contains("AdMob banner", Play.log.ToString());
		Play.NoException();
	}

	[Fact]
	public void TitleShowsTheSavedRecordsInTheSavedLanguage()
	{
		string look = SavedRecords(null);
		// Score_Single 5 and Latest_End 3 show as "End 3 / 5"; Before_Score_P1 2 and
		// Before_Score_P2 1 show as "Latest 2 - 1".
		Assert.Contains("text Text_ScoreSingle: End 3 / 5", look);
		Assert.Contains("text Text_ScoreVersus: Latest 2 - 1", look);
		look = SavedRecords("Japanese");
		Assert.Contains("text Text_ScoreSingle: エンド 3 / 5", look);
		Assert.Contains("text Text_ScoreVersus: 前回 2 - 1", look);
		Assert.Contains("telop: ようこそ！ストーンズへ", look);
		Assert.Contains("button StartSingle: ひとりで", look);
		Assert.Contains("signboard: Title at", look);
		Play.NoException();
	}

	[Fact]
	public void LocalizeChoosesTheLanguageResolvesReferencesAndReadsEveryTable()
	{
		Play.Start();
		// A tab-separated table with a header of language codes, a blank line to skip, and a
		// Farewell entry whose <%Greeting%> reference resolves to Greeting in the chosen language.
		Resources.Register("Localize/PrimaryMulti", new TextAsset("key\tja\ten\tes\n\nGreeting\tこんにちは\tHello\tHola\nFarewell\tさようなら\tBye <%Greeting%>\t\n"));
		// An extra table with a comment line, a blank line and "|" separators, read one value per
		// data row.
		Resources.Register("Localize/Extra", new TextAsset("// comment\n\nja|en|es\nsolo|\n"));
		PlayerPrefs.SetString("Language", "Spanish");
		Localize.LoadLanguageFile(true);
		Assert.Equal(SystemLanguage.Spanish, Localize.language);
		Assert.Equal("(ES)", Localize.footerMulti);
		Assert.Equal("Hola", Localize.GetText("Greeting"));
		Assert.Equal("Bye Hola", Localize.GetText("Farewell"));
		// A key absent from the registered table still resolves from the game's own text, while an
		// unknown key gives an empty string.
		Assert.Equal("Welcome to Stones!", Localize.GetText("Welcome"));
		Assert.Equal(string.Empty, Localize.GetText("NoSuchKey"));
		// Spanish is the third column: "ja|en|es" gives "es", and "solo|" has no third cell, so it
		// gives an empty string.
		Assert.Equal(new[] { "es", string.Empty }, Localize.LoadAdditionalText("Extra"));
		Assert.Null(Localize.LoadAdditionalText("NoSuchFile"));
		Font font = new Font();
		Localize.MakeFontCache(font, 16, FontStyle.Normal);
		// The font cache is filled with characters from the loaded text, e.g. the W of the welcome
		// line.
		Assert.Contains('W', font.characters);
		// A ten-column table checks that the last column, German, is read from both kinds of
		// table.
		Resources.Register("Localize/PrimaryMulti", new TextAsset("key\tja\ten\tes\tid\tcn\ttw\tkr\tfr\tde\nGreeting\tja\ten\tes\tid\tcn\ttw\tkr\tfr\tHallo\n"));
		Resources.Register("Localize/Extra", new TextAsset("ja|en|es|id|cn|tw|kr|fr|Auf Wiedersehen\n"));
		PlayerPrefs.SetString("Language", "German");
		Localize.LoadLanguageFile(true);
		Assert.Equal("Hallo", Localize.GetText("Greeting"));
		Assert.Equal(new[] { "Auf Wiedersehen" }, Localize.LoadAdditionalText("Extra"));
	}

	[Fact]
	public void CanvasLocalizesItsTextsAgainAfterAChangeAndZooms()
	{
		Play.Start();
		MyCanvas canvas = GameObject.Find("Canvas_Title").GetComponent<MyCanvas>();
		PlayerPrefs.SetString("Language", "Japanese");
		Localize.LoadLanguageFile(true);
		// Disabling and fading back in makes the canvas apply the language loaded just before.
		canvas.Disable();
		Play.Do("wait 0.1");
		canvas.FadeIn();
		Play.Do("wait 1");
		Assert.Contains("button StartVersus: ふたりで", Play.Look());
		canvas.Zoom(new Vector3(2f, 2f, 1f), 0.5f);
		Play.Do("wait 1");
		// After a second the zoom has settled, leaving the panel at scale 2 within three decimal
		// places.
		Assert.Equal(2f, canvas.transform.Find("Panel").localScale.x, 3);
	}

	[Fact]
	public void MusicAndSoundPlayTheirClipsAndKeepTheMute()
	{
		string data = Play.Start();
		Assert.True(Music.music[(int)Game.BGM.TITLE].isPlaying);
		Assert.Equal("Title", Music.music[(int)Game.BGM.TITLE].clip.name);
		// The fanfare channel plays at volume 0.35 and this sound effect at 0.5.
		Assert.Equal(0.35f, Music.music[(int)Game.BGM.FANFARE].volume);
		Sound.Play(Game.SE.FRIEND_STONE);
		Assert.True(Sound.se[(int)Game.SE.FRIEND_STONE].isPlaying);
		Assert.Equal(0.5f, Sound.se[(int)Game.SE.FRIEND_STONE].volume);
		Sound.Play(Game.SE.GET_POINT, 1.2f);
		Assert.Equal(1.2f, Sound.se[(int)Game.SE.GET_POINT].pitch);
		// Playing without a pitch puts the pitch back to 1 after the earlier 1.2.
		Sound.Play(Game.SE.GET_POINT);
		Assert.Equal(1f, Sound.se[(int)Game.SE.GET_POINT].pitch);
		Sound.Play(Sound.SE.CANCEL);
		Assert.Equal("Cancel", Sound.system[(int)Sound.SE.CANCEL].clip.name);
		Assert.True(Sound.system[(int)Sound.SE.CANCEL].isPlaying);
		Play.Do("wait 1");
		Assert.False(Sound.system[(int)Sound.SE.CANCEL].isPlaying);
		// A missing clip is logged instead of thrown.
		Music.Set(Game.BGM.RESULT, "NoSuchClip", 1f, 1f, false);
		Assert.Contains("Not found NoSuchClip", Play.log.ToString());
		PlayerPrefs.SetInt("MuteMusic", 1);
		PlayerPrefs.Save();
		// MuteMusic set to 1 before the restart makes the title music start muted.
		Play.Start(1, data);
		Assert.True(Music.mute);
		Assert.True(Music.music[(int)Game.BGM.TITLE].mute);
	}
}
