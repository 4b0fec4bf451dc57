using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen-wide helpers on "System": the play plane, the fades of the whole screen, fitting the camera,
/// the running caption (telop) and the dialogs. Everything but TestLanguage is static.
/// </summary>
public class MUI : MonoBehaviour {
	public enum PLANE {XY, XZ};
	public enum TELOP_MODE {NOP, IN, WAIT, OUT};

	public SystemLanguage TestLanguage = SystemLanguage.Unknown;	// エディタでの言語テスト

	public static PLANE planeMode = PLANE.XY;
	public static Vector2 defaultScreenSize = new Vector2(480, 800);

	// 画面全体のフェード
	public static Color fadeColor = Color.clear;
	static Color fadeFr, fadeTo;
	static float fadeTerm;
	static float fadeCount = -1f;

	// テロップ
	public static TELOP_MODE telopMode = TELOP_MODE.NOP;
	static GameObject objTelop;
	static float telopY, telopSpeed, telopWait, telopCount;
	static bool telopLoop;

	// ダイアログ
	public static string dialogKey = string.Empty;
	static MyCanvas dialog;

	void Update() {
		if(fadeCount < 0f) return;
		fadeCount += Time.deltaTime;
		fadeColor = Color.Lerp(fadeFr, fadeTo, (fadeTerm <= 0f) ? 1f : fadeCount / fadeTerm);
		if(fadeTerm <= fadeCount) fadeCount = -1f;
	}

	//--------------------------------------------------
	//  フェード

	/// <summary>
	/// The whole screen goes from col to clear over term seconds.
	/// </summary>
	public static void FadeIn(float term, Color col) {
		StartFade(col, new Color(col.r, col.g, col.b, 0f), term);
	}
	/// <summary>
	/// The whole screen goes from clear to col over term seconds, and stays covered.
	/// </summary>
	public static void FadeOut(float term, Color col) {
		StartFade(new Color(col.r, col.g, col.b, 0f), col, term);
	}
	static void StartFade(Color fr, Color to, float term) {
		fadeFr = fadeColor = fr;
		fadeTo = to;
		fadeTerm = term;
		fadeCount = 0f;
	}

	//--------------------------------------------------
	//  カメラ

	/// <summary>
	/// Centres the main camera on the area a-b of the play plane, sized so all of it shows.
	/// </summary>
	public static void CameraAdjust(Vector3 a, Vector3 b) {
		Camera cam = Camera.main;
		Vector3 c = (a + b) * 0.5f;
		float w = Mathf.Abs(b.x - a.x);
		float h = (planeMode == PLANE.XZ) ? Mathf.Abs(b.z - a.z) : Mathf.Abs(b.y - a.y);
		Vector3 pos = cam.transform.position;
		cam.transform.position = (planeMode == PLANE.XZ) ? new Vector3(c.x, pos.y, c.z) : new Vector3(c.x, c.y, pos.z);
		cam.orthographicSize = Mathf.Max(h * 0.5f, w * 0.5f / cam.aspect);
	}

	/// <summary>
	/// Scales the named object so it fills the main camera's view.
	/// </summary>
	public static void BgAdjustToFullScreen(string nam) {
		GameObject obj = GameObject.Find(nam);
		Camera cam = Camera.main;
		float h = cam.orthographicSize * 2f;
		float w = h * cam.aspect;
		Vector3 scl = obj.transform.localScale;
		obj.transform.localScale = (planeMode == PLANE.XZ) ? new Vector3(w, scl.y, h) : new Vector3(w, h, scl.z);
	}

	//--------------------------------------------------
	//  テロップ

	/// <summary>
	/// A caption at viewport height y: it runs in from the right in 1/speed seconds, rests in the middle
	/// for wait seconds and runs out to the left; a looping one comes in again, any other ends by itself.
	/// </summary>
	public static void TelopSetup(string txt, float y, int size, float speed, float wait, string prefab, bool loop) {
		TelopClose();
		objTelop = Instantiate(Resources.Load("Menu/" + prefab)) as GameObject;
		Text cmpText = objTelop.GetComponent<Text>();
		cmpText.text = txt;
		cmpText.fontSize = size;
		telopY = y;
		telopSpeed = speed;
		telopWait = wait;
		telopLoop = loop;
		telopCount = 0f;
		telopMode = TELOP_MODE.IN;
		TelopPlace(1.5f);
	}

	public static void TelopUpdate() {
		if(telopMode == TELOP_MODE.NOP) return;
		telopCount += Time.deltaTime;
		float per = Mathf.Clamp01(telopCount / ((telopMode == TELOP_MODE.WAIT) ? telopWait : 1f / telopSpeed));
		if(telopMode == TELOP_MODE.IN) TelopPlace(Mathf.Lerp(1.5f, 0.5f, per));
		if(telopMode == TELOP_MODE.OUT) TelopPlace(Mathf.Lerp(0.5f, -0.5f, per));
		if(per < 1f) return;
		telopCount = 0f;
		switch(telopMode) {
			case TELOP_MODE.IN : telopMode = TELOP_MODE.WAIT; break;
			case TELOP_MODE.WAIT : telopMode = TELOP_MODE.OUT; break;
			case TELOP_MODE.OUT :
				if(telopLoop) telopMode = TELOP_MODE.IN;
				else TelopClose();
				break;
		}
	}

	static void TelopPlace(float x) {
		objTelop.transform.position = new Vector3(x * Screen.width, telopY * Screen.height, 0f);
	}

	public static void TelopClose() {
		if(objTelop != null) Destroy(objTelop);
		objTelop = null;
		telopMode = TELOP_MODE.NOP;
	}

	//--------------------------------------------------
	//  ダイアログ

	/// <summary>
	/// A dialog is open, or still fading out.
	/// </summary>
	public static bool IsDialog {
		get { return dialog != null && dialog.gameObject.activeSelf; }
	}

	/// <summary>
	/// Opens a dialog built from Resources "Menu/prefab"; it is removed once it has closed.
	/// </summary>
	public static void DialogSetup(string key, string mes, string prefab, string[] btn) {
		GameObject obj = null;
		DialogSetup(key, ref obj, mes, prefab, btn);
		dialog.withDestroy = true;
	}

	/// <summary>
	/// Opens a dialog kept in obj: the first call builds it, later calls show the same one again.
	/// </summary>
	public static void DialogSetup(string key, ref GameObject obj, string mes, string prefab, string[] btn) {
		dialogKey = key;
		if(obj == null) obj = Instantiate(Resources.Load("Menu/" + prefab)) as GameObject;
		dialog = obj.GetComponent<MyCanvas>();
		dialog.dialogMode = true;
		dialog.Setup(mes, btn);
	}

	/// <summary>
	/// The review prompt: "0" later, "1" review, and "2" never when flgNever is set.
	/// </summary>
	public static void DialogSetupReview(bool flgNever) {
		string[] btn = flgNever ? new string[] {"{ReviewLater", "{ReviewNow(120)|", "ReviewNever(80)|"} : new string[] {"{ReviewLater", "{ReviewNow(120)|"};
		DialogSetup("Review", Localize.GetText("ReviewMessage"), "MyDialog", btn);
	}

	public static string DialogUpdate() {
		return DialogUpdate(null);
	}

	/// <summary>
	/// Answers what the dialog's menu answers, a tap on crnBtn counting as "Cancel"; an answer closes the
	/// dialog.
	/// </summary>
	public static string DialogUpdate(CornerButton crnBtn) {
		if(!IsDialog) return string.Empty;
		string ret = dialog.MenuUpdate(crnBtn, true);
		if(ret != string.Empty) dialog.FadeOut();
		return ret;
	}

	public static void DialogClose() {
		if(dialog != null) dialog.FadeOut();
	}
}
