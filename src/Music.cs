/*
 * Keeps one AudioSource per Game.BGM slot in a static array, and every static method indexes it by
 * BGM value, so Awake must run before any of them. Awake creates the sources, lets Game.SetMusic
 * configure them through Set, then applies the saved "MuteMusic" preference, where the default 0
 * means unmuted.
 */
using UnityEngine;

public class Music : MonoBehaviour {
	public static AudioSource[] music = null;
	public static bool mute;
	// Use this for initialization
	void Awake () {
		for(int i = 0; i < (int)Game.BGM.MAX; i++) {
			AudioSource obj = gameObject.AddComponent<AudioSource>();
			obj.playOnAwake = false;
		}
		music = GetComponents<AudioSource>();
		Game.SetMusic();
		Mute(System.Convert.ToBoolean(PlayerPrefs.GetInt("MuteMusic", 0)));
	}
	public static void Set(Game.BGM num, string fileName, float vol, float pitch, bool loop) {
		// Clips load from a Resources "Music" folder; when the clip is missing, the error is
		// logged and the volume, pitch and loop settings are left as they were.
		music[(int)num].clip = Resources.Load("Music/" + fileName) as AudioClip;
		if(music[(int)num].clip == null) { Debug.LogError("Not found "+fileName); return; }
		music[(int)num].volume= vol;
		music[(int)num].pitch = pitch;
		music[(int)num].loop  = loop;
	}
	public static void Play(Game.BGM num) {
		music[(int)num].Play();
	}
	public static void Play(Game.BGM num, float vol) {
		music[(int)num].volume = vol;
		music[(int)num].Play();
	}
	public static void Play(Game.BGM num, float pth, float vol) {
		music[(int)num].pitch  = pth;
		music[(int)num].volume = vol;
		music[(int)num].Play();
	}
	public static void Cont(Game.BGM num)
	{
		// Cont starts a track only if it is not already playing, so a running track is not
		// restarted.
		if(music[(int)num].isPlaying) return;
		music[(int)num].Play();
	}
	public static void Cont(Game.BGM num, float pth, float vol)
	{
		// Pitch and volume are applied even when the track is already playing.
		music[(int)num].pitch  = pth;
		music[(int)num].volume = vol;
		if(music[(int)num].isPlaying) return;
		music[(int)num].Play();
	}
	public static void Stop(Game.BGM num) {
		music[(int)num].Stop();
	}
	public static void Stop() {
		for(int i = 0; i < music.Length; i++) {
			music[i].Stop();
		}
	}
	public static void StopOther(Game.BGM num) {
		for(int i = 0; i < music.Length; i++) {
			if(i == (int)num) continue;
			music[i].Stop();
		}
	}
	public static void Pause(Game.BGM num) {
		music[(int)num].Pause();
	}
	public static void Mute(bool flg) {
		for(int i = 0; i < music.Length; i++) {
			music[i].mute = flg;
		}
		mute = flg;
	}
}
