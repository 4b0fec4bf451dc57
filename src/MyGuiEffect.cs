using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Effects on a GUI text or image: a swell of its scale and fades of its alpha.
/// </summary>
public class MyGuiEffect : MonoBehaviour {
	public enum EFFECT {NOP, FADE_IN, FADE_OUT};
	Graphic cmpGra;
	float swellSpeed, swellTerm, swellFrom, swellPeak;
	float swellCount = -1f;
	EFFECT fade = EFFECT.NOP;
	float fadeTerm, fadeCount;
	void Awake() {
		cmpGra = GetComponent<Graphic>();
	}
	/// <summary>
	/// Over term seconds the scale goes from scale from to 1, bouncing speed times per term up toward
	/// peak, the bounces dying away: Swell(4, 0.5, 1, 2) pops a score, Swell(5, 1, 0, 2) grows a sign.
	/// </summary>
	public void Swell(float speed, float term, float from, float peak) {
		swellSpeed = speed;
		swellTerm = term;
		swellFrom = from;
		swellPeak = peak;
		swellCount = 0f;
	}
	/// <summary>
	/// The running swell jumps to its first crest at once.
	/// </summary>
	public void ScaleEffectRapidStart() {
		swellCount = swellTerm / (2f * swellSpeed);
	}
	public void FadeIn(EFFECT eff, float term) {
		gameObject.SetActive(true);
		StartFade(eff, term);
	}
	public void FadeOut(EFFECT eff, float term) {
		StartFade(eff, term);
	}
	void StartFade(EFFECT eff, float term) {
		fade = eff;
		fadeTerm = term;
		fadeCount = 0f;
	}
	void Update() {
		if(0f <= swellCount) {
			swellCount += Time.deltaTime;
			float per = Mathf.Clamp01(swellCount / swellTerm);
			float scl = Mathf.Lerp(swellFrom, 1f, per) + (swellPeak - 1f) * Mathf.Abs(Mathf.Sin(per * swellSpeed * Mathf.PI)) * (1f - per);
			transform.localScale = new Vector3(scl, scl, 1f);
			if(1f <= per) swellCount = -1f;
		}
		if(fade != EFFECT.NOP) {
			fadeCount += Time.deltaTime;
			float per = (fadeTerm <= 0f) ? 1f : Mathf.Clamp01(fadeCount / fadeTerm);
			Color c = cmpGra.color;
			cmpGra.color = new Color(c.r, c.g, c.b, (fade == EFFECT.FADE_IN) ? per : 1f - per);
			if(1f <= per) {
				if(fade == EFFECT.FADE_OUT) gameObject.SetActive(false);
				fade = EFFECT.NOP;
			}
		}
	}
}
