using UnityEngine;

/// <summary>
/// A tap hint on the screen.
/// </summary>
public class Indicator : MonoBehaviour {
	/// <summary>
	/// Places the hint at the viewport point pos, size being its width as a share of the screen's.
	/// </summary>
	public void SetUp(Vector2 pos, float size) {
		transform.position = new Vector3(pos.x * Screen.width, pos.y * Screen.height, 0f);
		GetComponent<RectTransform>().sizeDelta = new Vector2(size * Screen.width, size * Screen.width);
	}
	public void SetActive(bool flg) {
		gameObject.SetActive(flg);
	}
}
