using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button in a screen corner (the quit and moai buttons). It shows while its caller asks for it; while
/// pushed its menu is open, and a tap on it then cancels that menu.
/// </summary>
public class CornerButton : MonoBehaviour {
	bool tapped;
	bool pushed;
	void Awake() {
		GetComponent<Button>().onClick.AddListener(OnTap);
	}
	void OnTap() {
		tapped = true;
	}
	/// <summary>
	/// Shows the button only while show; true on the frame it was tapped, its menu not open.
	/// </summary>
	public bool CallEveryFrame(bool show) {
		return Poll(show, false);
	}
	/// <summary>
	/// Shows the button only while show; true on the frame it was tapped with its menu open.
	/// </summary>
	public bool CallEveryCancelFrame(bool show) {
		return Poll(show, true);
	}
	bool Poll(bool show, bool whenPushed) {
		gameObject.SetActive(show);
		bool ret = show && tapped && pushed == whenPushed;
		tapped = false;
		return ret;
	}
	public void Push() {
		pushed = true;
	}
	public void Release() {
		pushed = false;
		tapped = false;
	}
}
