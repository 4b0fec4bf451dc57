using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A board in the 3D view, placed at a viewport point and a depth (x, y and z of pos) and run by a
/// timeline of timed steps. A tween step runs from the value it finds at its start time to its target
/// over its term; the other steps act once when their time comes.
/// </summary>
public class Signboard : MonoBehaviour {
	enum STEP {FADE_IN, FADE_OUT, ZOOM, MOVE, ROTATE, COLOR, SCREEN_FADE_IN, SOUND, SYSTEM_SOUND, LABEL, LOOP, PERIOD, END};
	class Step {
		public STEP type;
		public float time, term;
		public Vector3 vec, fr;
		public Color col, frCol;
		public string label;
		public int count;
		public bool begun, done;
	}

	List<Step> steps = new List<Step>();
	Renderer cmpRen;
	Vector3 baseAngles;
	Vector3 pos;
	Vector3 baseScale = Vector3.one;
	float zoom = 1f;
	Vector3 angles;
	Color color = Color.white;
	float count = -1f;

	public bool IsPeriod { get; private set; }
	public bool IsEnd { get; private set; }

	void Awake() {
		cmpRen = GetComponent<Renderer>();
		baseAngles = transform.eulerAngles;
	}

	/// <summary>
	/// Clears the timeline and hides the board.
	/// </summary>
	public void Init() {
		steps.Clear();
		count = -1f;
		IsPeriod = IsEnd = false;
		cmpRen.enabled = false;
	}
	public void Init(Vector3 p) {
		Init(p, 1f, 1f);
	}
	/// <summary>
	/// Starts a new timeline with the board at p, its scale sx by sy, clear until it fades in.
	/// </summary>
	public void Init(Vector3 p, float sx, float sy) {
		Init();
		pos = p;
		baseScale = new Vector3(sx, sy, 1f);
		zoom = 1f;
		angles = Vector3.zero;
		color = new Color(1f, 1f, 1f, 0f);
		count = 0f;
		cmpRen.enabled = true;
		Apply();
	}

	public void SetMaterial(string nam) {
		cmpRen.material.mainTexture = Resources.Load("Texture/SignBoard/" + nam) as Texture2D;
	}
	public void SetMaterial(Material mat) {
		cmpRen.material = mat;
	}

	/// <summary>
	/// The board's width becomes rate of the screen's, its height following the texture's aspect.
	/// </summary>
	public void SetScaleFitX(float rate) {
		float w = rate * Camera.main.orthographicSize * 2f * Camera.main.aspect;
		baseScale = new Vector3(w, w * TextureAspect(), 1f);
	}
	/// <summary>
	/// The board's height becomes rate of the screen's, its width following the texture's aspect.
	/// </summary>
	public void SetScaleFitY(float rate) {
		float h = rate * Camera.main.orthographicSize * 2f;
		baseScale = new Vector3(h / TextureAspect(), h, 1f);
	}
	float TextureAspect() {
		Texture tex = cmpRen.material.mainTexture;
		return (tex == null || tex.width == 0) ? 1f : (float)tex.height / tex.width;
	}

	public void AddFadeIn(float t, float term) { Add(STEP.FADE_IN, t, term); }
	public void AddFadeOut(float t, float term) { Add(STEP.FADE_OUT, t, term); }
	public void AddZoom(float t, float term, float scl) { Add(STEP.ZOOM, t, term).vec = new Vector3(scl, 0f, 0f); }
	public void AddMove(float t, float term, Vector3 p) { Add(STEP.MOVE, t, term).vec = p; }
	public void AddRotate(float t, float term, Vector3 ang) { Add(STEP.ROTATE, t, term).vec = ang; }
	public void AddColor(float t, float term, Color col) { Add(STEP.COLOR, t, term).col = col; }
	public void AddScreenFadeIn(float t, float term, Color col) { Add(STEP.SCREEN_FADE_IN, t, term).col = col; }
	public void AddSound(float t, Game.SE se) { Add(STEP.SOUND, t, 0f).count = (int)se; }
	public void AddSound(float t, Sound.SE se) { Add(STEP.SYSTEM_SOUND, t, 0f).count = (int)se; }
	public void AddLabel(float t, string nam) { Add(STEP.LABEL, t, 0f).label = nam; }
	/// <summary>
	/// At t the timeline jumps back to the label nam, for ever.
	/// </summary>
	public void AddLoop(float t, string nam) { AddLoop(t, nam, -1); }
	/// <summary>
	/// At t the timeline jumps back to the label nam, cnt times; -1 for ever.
	/// </summary>
	public void AddLoop(float t, string nam, int cnt) {
		Step s = Add(STEP.LOOP, t, 0f);
		s.label = nam;
		s.count = cnt;
	}
	/// <summary>
	/// IsPeriod holds from t on.
	/// </summary>
	public void AddPeriod(float t) { Add(STEP.PERIOD, t, 0f); }
	/// <summary>
	/// At t the board hides and the timeline ends; IsEnd holds from then on.
	/// </summary>
	public void AddEnd(float t) { Add(STEP.END, t, 0f); }

	public void Disable() {
		count = -1f;
		cmpRen.enabled = false;
	}

	Step Add(STEP type, float t, float term) {
		Step s = new Step();
		s.type = type;
		s.time = t;
		s.term = term;
		steps.Add(s);
		return s;
	}

	void Update() {
		if(count < 0f) return;
		count += Time.deltaTime;
		foreach(Step s in steps) {
			if(s.done || count < s.time) continue;
			if(!Run(s)) break;
		}
		if(0f <= count) Apply();
	}

	/// <summary>
	/// Runs one step; false when the timeline jumped or ended, so the steps after it wait.
	/// </summary>
	bool Run(Step s) {
		if(!s.begun) {
			s.begun = true;
			s.fr = (s.type == STEP.ZOOM) ? new Vector3(zoom, 0f, 0f) : ((s.type == STEP.MOVE) ? pos : angles);
			s.frCol = color;
		}
		float per = (s.term <= 0f) ? 1f : Mathf.Clamp01((count - s.time) / s.term);
		switch(s.type) {
			case STEP.FADE_IN : color.a = per; break;
			case STEP.FADE_OUT : color.a = Mathf.Lerp(s.frCol.a, 0f, per); break;
			case STEP.ZOOM : zoom = Mathf.Lerp(s.fr.x, s.vec.x, per); break;
			case STEP.MOVE : pos = Vector3.Lerp(s.fr, s.vec, per); break;
			case STEP.ROTATE : angles = Vector3.Lerp(s.fr, s.vec, per); break;
			case STEP.COLOR : color = new Color(Mathf.Lerp(s.frCol.r, s.col.r, per), Mathf.Lerp(s.frCol.g, s.col.g, per), Mathf.Lerp(s.frCol.b, s.col.b, per), color.a); break;
			case STEP.SCREEN_FADE_IN : MUI.FadeIn(s.term, s.col); per = 1f; break;
			case STEP.SOUND : Sound.Play((Game.SE)s.count); break;
			case STEP.SYSTEM_SOUND : Sound.Play((Sound.SE)s.count); break;
			case STEP.PERIOD : IsPeriod = true; break;
			case STEP.END :
				s.done = true;
				IsEnd = true;
				Disable();
				return false;
			case STEP.LOOP :
				s.done = true;
				if(s.count == 0) return true;
				if(0 < s.count) s.count--;
				float lbl = steps.Find(l => l.type == STEP.LABEL && l.label == s.label).time;
				foreach(Step r in steps) {
					if(r.time < lbl) continue;
					r.begun = r.done = false;
				}
				count = lbl;
				return false;
		}
		if(1f <= per) s.done = true;
		return true;
	}

	void Apply() {
		transform.position = Camera.main.ViewportToWorldPoint(pos);
		transform.eulerAngles = baseAngles + angles;
		transform.localScale = baseScale * zoom;
		cmpRen.material.color = color;
	}
}
