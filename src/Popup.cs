using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text popped up over a point of the field: it drifts by its distance, fades and removes itself.
/// </summary>
public class Popup : MonoBehaviour {
	public enum MOVE {STRAIGHT, SMOOTH};
	const float LIMIT_TIME = 2f;
	Vector2 startPos, finalPos;
	MOVE moveX = MOVE.SMOOTH, moveY = MOVE.SMOOTH;
	float count;
	Text cmpText;
	public void Set3D(Vector3 vec, string txt) {
		cmpText = GetComponent<Text>();
		cmpText.text = txt;
		startPos = finalPos = Camera.main.WorldToViewportPoint(vec);
		Place(0f);
	}
	/// <summary>
	/// vec is the drift in viewport units over the popup's life.
	/// </summary>
	public void SetDistance(Vector2 vec, MOVE mx, MOVE my) {
		finalPos = startPos + vec;
		moveX = mx;
		moveY = my;
	}
	void Update() {
		count += Time.deltaTime;
		Place(count / LIMIT_TIME);
		if(LIMIT_TIME <= count) Destroy(gameObject);
	}
	void Place(float per) {
		float x = (moveX == MOVE.STRAIGHT) ? Mathf.Lerp(startPos.x, finalPos.x, per) : Mathf.SmoothStep(startPos.x, finalPos.x, per);
		float y = (moveY == MOVE.STRAIGHT) ? Mathf.Lerp(startPos.y, finalPos.y, per) : Mathf.SmoothStep(startPos.y, finalPos.y, per);
		transform.position = new Vector3(x * Screen.width, y * Screen.height, 0f);
		// Fades over the second half of its life.
		cmpText.color = new Color(cmpText.color.r, cmpText.color.g, cmpText.color.b, Mathf.Clamp01(2f - 2f * per));
	}
}
