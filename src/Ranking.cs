/*
 * Wraps Unity's Social API for leaderboards and achievements, using Game Center on iOS and Google
 * Play Games elsewhere. Auth must run first, because its callback sets successAuth and every show
 * or report method returns early until that is true. A failed sign-in stores UseSocial as false,
 * so later Auth calls on Android skip sign-in, while iOS always tries again. Report callbacks set
 * successReport asynchronously, so it reads false right after a report call until the result
 * arrives.
 */
using UnityEngine;
using GooglePlayGames;// GooglePlayGames。プラットフォームを初期化するのに必要
using UnityEngine.SocialPlatforms;       // プラットフォームサービス参照のため
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames.BasicApi;
public static class Ranking {
	public static bool successAuth = false;
	public static bool successReport = false;
	/// <summary>
	/// True only while a Google Play sign-in is pending; ReAuth uses it to avoid starting a second
	/// one.
	/// </summary>
	public static bool authing = false;


	public static void Auth(){
		useSocial = MySys.Prefs_GetBool("UseSocial",true);
		if(Application.platform == RuntimePlatform.IPhonePlayer)	useSocial = true;
		// Returns before PlayGamesPlatform is activated, so with social off Android never signs
		// in.
		if(Application.platform == RuntimePlatform.Android  && !useSocial)return;
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Social.localUser.Authenticate(ProcessAuthentication);
			return;
		}
		// Makes Play Games the active Social platform, which the PlayGamesPlatform casts in
		// ShowLeaderboardUI rely on; platforms other than iOS also come this way.
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(ProcessAuthentication);
		authing = true;
	}
	public static void ReAuth(){
		if(Social.localUser.authenticated)	return;
		if(authing)	return;
		Auth();
	}
	static void ProcessAuthentication(bool success){
		authing = false;
		// On other platforms the result is ignored and successAuth stays false.
		if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)	return;
		successAuth = success;
		if(!successAuth) {
			MySys.Prefs_SetBool("UseSocial",false);
			PlayerPrefs.Save();
		}
		Debug.Log("AUTH = Nam:" + Social.localUser.userName + "/ID:" + Social.localUser.id + "/IsUnderage:" + Social.localUser.underage + "[" + (success?"SUCCESS!":"FAILURE") + "]");
	}
	
	public static void SignOut(){
		PlayGamesPlatform.Instance.SignOut();
		successAuth = false;
		// Clears the flag only in memory; the stored preference is left as is and Auth reads it
		// again.
		useSocial = false;
	}	
	public static bool useSocial = true;
	public static void ShowLeaderboardUI(){ShowLeaderboardUI(string.Empty);}
	public static void ShowLeaderboardUI(string id){
		if(!successAuth)return;
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			GameCenterPlatform.ShowLeaderboardUI(id,TimeScope.AllTime);
		}
		else if (Application.platform == RuntimePlatform.Android) {
			// An empty id opens the list of all leaderboards rather than one board.
			if(id == string.Empty)	((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
			else 					((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(id);
		}
	}
	public static void ReportScore(string id, long score){
		if(!successAuth)return;
		// Cleared first so callers can wait for the callback to set it.
		successReport = false;
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Social.ReportScore(score, id, success => {
				successReport = success;
				Debug.Log("Leaderboard [" + id + "] Report : " + (success ? "Success!" : "Failure!"));
			});
		}
		else if (Application.platform == RuntimePlatform.Android) {
			Social.ReportScore(score, id, success => {
				successReport = success;
				Debug.Log("Leaderboard [" + id + "] Report : " + (success ? "Success!" : "Failure!"));
			});
		}
	}
	public static void ShowAchievementsUI(){
		if(!successAuth)return;
		if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)	return;
		Social.ShowAchievementsUI();
	}
	public static void ReportProgress(string id, double prg){
		if(!successAuth)	return;
		successReport = false;
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// On iOS Game Center's completion banner is enabled too.
			GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			// The Social API takes progress as a percentage from 0 to 100.
			Social.ReportProgress(id, prg, success => {
				successReport = success;
				Debug.Log("Achivement [" + id + "] Report : " + (success ? "Success!" : "Failure!"));
			});
		}
	}
}
