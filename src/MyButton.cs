using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that a canvas shows, hides and fades with itself. A pulldown opens and closes on its click.
/// </summary>
public class MyButton : MonoBehaviour {
	public enum TYPE {NORMAL, PULLDOWN};
	public enum EFFECT {NOP};
	const float TERM_FADE_OUT = 0.5f;
	public TYPE type = TYPE.NORMAL;
	public bool isOn = false;
	float fadeCount = -1f;
	public void OnCLick(string key) {
		if(type == TYPE.PULLDOWN) isOn = !isOn;
	}
	public void Show() {
		fadeCount = -1f;
		gameObject.SetActive(true);
		GetComponent<Button>().interactable = true;
		SetAlpha(1f);
	}
	/// <summary>
	/// Gone at once.
	/// </summary>
	public void Hide() {
		fadeCount = -1f;
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Fades away and cannot be tapped meanwhile.
	/// </summary>
	public void FadeOut() {
		if(!gameObject.activeSelf) return;
		GetComponent<Button>().interactable = false;
		fadeCount = 0f;
	}
	void Update() {
		if(fadeCount < 0f) return;
		fadeCount += Time.deltaTime;
		SetAlpha(1f - fadeCount / TERM_FADE_OUT);
		if(TERM_FADE_OUT <= fadeCount) Hide();
	}
	void SetAlpha(float a) {
		Image img = GetComponent<Image>();
		if(img != null) img.color = new Color(img.color.r, img.color.g, img.color.b, a);
	}
}
