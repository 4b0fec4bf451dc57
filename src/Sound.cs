using UnityEngine;

/// <summary>
/// Holds an AudioSource for every Game.SE, filled by Game.SetSound, and one for each system sound of
/// Sound.SE. Every static member needs Awake to have run first.
/// </summary>
public class Sound : MonoBehaviour {
	public enum SE {DECIDE, CANCEL, PAUSE, DISP_CAPTURE, MAX};
	static readonly string[] systemFile = {"Decide", "Cancel", "Pause", "DispCapture"};
	public static AudioSource[] se = null;
	public static AudioSource[] system = null;
	static float[] defVolume;
	static float[] defPitch;
	void Awake() {
		// The sources sit on a child of their own, so Music's GetComponents on this object sees only its own.
		GameObject obj = new GameObject("Sound");
		obj.transform.SetParent(transform);
		se = new AudioSource[(int)Game.SE.MAX];
		defVolume = new float[se.Length];
		defPitch = new float[se.Length];
		for(int i = 0; i < se.Length; i++) {
			se[i] = obj.AddComponent<AudioSource>();
			se[i].playOnAwake = false;
		}
		system = new AudioSource[(int)SE.MAX];
		for(int i = 0; i < system.Length; i++) {
			system[i] = obj.AddComponent<AudioSource>();
			system[i].playOnAwake = false;
			system[i].clip = Resources.Load("Sound/System/" + systemFile[i]) as AudioClip;
		}
		Game.SetSound();
	}
	public static void Set(Game.SE num, string fileName, float vol, float pitch) {
		se[(int)num].clip = Resources.Load("Sound/" + fileName) as AudioClip;
		if(se[(int)num].clip == null) { Debug.LogError("Not found "+fileName); return; }
		defVolume[(int)num] = vol;
		defPitch[(int)num] = pitch;
	}
	public static void Play(SE num) {
		system[(int)num].Play();
	}
	public static void Play(Game.SE num) {
		Play(num, defPitch[(int)num], defVolume[(int)num]);
	}
	public static void Play(Game.SE num, float pth) {
		Play(num, pth, defVolume[(int)num]);
	}
	public static void Play(Game.SE num, float pth, float vol) {
		se[(int)num].pitch  = pth;
		se[(int)num].volume = vol;
		se[(int)num].Play();
	}
}
