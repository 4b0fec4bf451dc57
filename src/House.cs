/*
 * Treats a house as a target zone that tints itself, places itself at random in its half of the
 * pool, and settles each turn's end. GetNumberStone and GetStoneFromFar rank objects tagged
 * "Stone" by distance from the house, using the index array that the Mathm sort returns, and
 * CheckDraw tests whether a stone overlaps the house. SetPrior changes the priority and starts a
 * two-second tint fade that Update plays out; when the house leaves priority 0 it also moves.
 * StartEnd uses the ranking to swap a pair of stones and mark which stones may be picked, then
 * switches the game to the SELECT subscene.
 */
using System;
using UnityEngine;

public class House : MonoBehaviour {
	const float PLANE_Y = -0.5f;
	const float RADIUS = 6.5f;
	const int SELECT_STONES_SINGLE = 11;
	const int SELECT_STONES_VERSUS = 13;
	const float TERM_COLOR_CHANGE = 2f;
	Color frColor, toColor;
	Material mat;
	/// <summary>
	/// -1 means no priority yet; the first SetPrior call renames the object "House_&lt;prior&gt;",
	/// and SetPosition picks the house's half from that name.
	/// </summary>
	public int prior = -1;
	/// <summary>
	/// A negative value means no fade is running; otherwise it holds the seconds elapsed in the
	/// fade from frColor to toColor.
	/// </summary>
	float cntColor = -1f;
	void Awake() {
		mat = GetComponent<Renderer>().material;
	}
	void Start() {
		SetPosition();
	}
	void Update() {
		// One second into the two-second fade, for example, the ratio is 0.5 and the tint is
		// halfway; at the end the fade stops and the tint is set exactly to toColor.
		if(0f<=cntColor) {
			cntColor += Time.deltaTime;
			mat.SetColor("_TintColor", Color.Lerp(frColor, toColor, cntColor/TERM_COLOR_CHANGE));
			if(TERM_COLOR_CHANGE <= cntColor) {
				cntColor = -1f;
				mat.SetColor("_TintColor", toColor);
			}
		}
	}
	/// <summary>
	/// Returns the stone ranked num by distance, where 0 is the nearest, or null when num is not
	/// below the stone count.
	/// </summary>
	public GameObject GetNumberStone(int num) {
		int max = GameObject.FindGameObjectsWithTag("Stone").Length;
		if(max <= num) return null;
		float[] dis = new float[max];
		GameObject[] stone = new GameObject[max];
		int cnt = 0;
		foreach(GameObject obj in GameObject.FindGameObjectsWithTag("Stone")) {
			dis[cnt] = Vector3.Distance(gameObject.transform.position, obj.transform.position);
			stone[cnt++] = obj;
		}
		int[] t = Mathm.SortAscending(dis);
		return stone[t[num]];
	}
	/// <summary>
	/// Only the current side's stones are ranked, and stones inside the house are skipped unless
	/// flgDrw is true. The arrays are trimmed to the kept count, sorted farthest first and cut to
	/// num; with 5 friendly stones and num 11, all 5 are returned.
	/// </summary>
	public GameObject[] GetStoneFromFar(int num, bool flgDrw) {
		int max = GameObject.FindGameObjectsWithTag("Stone").Length;
		float[] dis = new float[max];
		GameObject[] stone = new GameObject[max];
		int cnt = 0;
		foreach(GameObject obj in GameObject.FindGameObjectsWithTag("Stone")) {
			Stone c_stone = obj.GetComponent<Stone>();
			if(c_stone.side != Game.nowFriend) continue;
			if(!flgDrw && CheckDraw(obj)) continue;
			dis[cnt] = Vector3.Distance(gameObject.transform.position, obj.transform.position);
			stone[cnt++] = obj;
		}
		Array.Resize(ref dis, cnt);
		Array.Resize(ref stone, cnt);
		int[] t = Mathm.SortDecending(dis);
		GameObject[] s = new GameObject[stone.Length];
		for(int i=0; i<s.Length; i++) { s[i] = stone[t[i]]; }
		Array.Resize(ref s, Mathf.Min(stone.Length, num));
		return s;
	}
	public bool CheckDraw(GameObject obj) {
		// A stone counts as inside when the centres are at most 6.5 + 0.5 = 7 units apart.
		if( Vector3.Distance(transform.position, obj.transform.position) <= RADIUS + Stone.RADIUS) {
			return true;
		}
		return false;
	}
	public void SetPrior(int pr) {
		int old = prior;
		prior = pr;
		if(old == -1) name = "House_"+prior.ToString("0");
		frColor = mat.GetColor("_TintColor");
		cntColor = 0f;
		print("Fr "+old.ToString()+"/"+prior.ToString()+":"+gameObject.name);
		// Only priorities 0 and 1 set a target tint; any other value keeps the previous toColor.
		switch(prior) {
			case 0 : toColor = new Color(0.5f, 0.5f, 0.5f, 0.50f); break;
			case 1 : toColor = new Color(0.5f, 0.5f, 0.5f, 0.05f); break;
		}
		// A house leaving priority 0 removes every HouseEffect object, plays the vanish effect,
		// moves, and resets its tint to fully clear so the new fade starts from invisible.
		if(old == 0) {
			// delete select rim
			foreach(GameObject obj in GameObject.FindGameObjectsWithTag("HouseEffect")) {
				Destroy(obj);
			}
			Instantiate(Game.PfHouseVanish, gameObject.transform.position, Quaternion.Euler(-90f, 0f, 0f));
			SetPosition();
			frColor = new Color(0f, 0f, 0f, 0f);
			mat.SetColor("_TintColor", frColor);
		}
	}
	public void SetPosition() {
		// x keeps a one-unit margin inside the pool; House_0 gets z in [0, yMax-1], House_1 gets z
		// in [yMin+1, 0], and any other name gets z = 0.
		float x = UnityEngine.Random.Range(Game.poolArea.xMin+1f, Game.poolArea.xMax-1f);
		float z = 0f;
		switch(gameObject.name) {
			case "House_0" : z=UnityEngine.Random.Range(0f, Game.poolArea.yMax-1f); break;
			case "House_1" : z=UnityEngine.Random.Range(Game.poolArea.yMin+1f, 0f); break;
		}
		transform.position = new Vector3(x, PLANE_Y, z);
	}
	public void StartEnd() {
		int fr = -1, rv = -1;
		int max = GameObject.FindGameObjectsWithTag("Stone").Length;
		// Walks the stones from nearest outward and stops at the first one outside the house,
		// recording the rank of the first friendly and the first rival stone found inside.
		for(int i = 0; i < max; i++) {
			GameObject nb = GetNumberStone(i);
			if(0 <= fr && 0 <= rv) break;
			if(nb == null) break;
			if(!CheckDraw(nb)) break;
			Stone r = nb.GetComponent<Stone>();
			if(r.side == Game.nowFriend && fr == -1) fr = i; else
			if(r.side == Game.nowRival  && rv == -1) rv = i;
		}
		// fr == 0 means the nearest stone of all is friendly. The rival stone closest to it swaps
		// places with it: a friendly stone is generated where the rival was and a rival stone
		// where the friend was. Rivals farther than 1000 units are ignored.
		if(fr == 0) {
			GameObject nbfr = GetNumberStone(0);
			if(nbfr != null) {
				float mind = 1000f;
				GameObject nbrv = null;
				foreach(GameObject obj in GameObject.FindGameObjectsWithTag("Stone")) {
					Stone c_stone = obj.GetComponent<Stone>();
					if(c_stone.side != Game.nowRival) continue;
					float d = Vector3.Distance(nbfr.transform.position, obj.transform.position);
					if(mind < d) continue;
					mind = d;
					nbrv = obj;
				}
				if(nbrv != null) {
					Game.Generate(Game.nowFriend, 0f, nbrv.transform.position);
					Game.Generate(Game.nowRival,  0f, nbfr.transform.position);
					// Inactive, the pair is no longer found by tag before Destroy takes effect.
					nbrv.SetActive(false);
					nbfr.SetActive(false);
					Destroy(nbrv);
					Destroy(nbfr);
				}
			}
		}
		// Select stones
		GameObject[] nb2 = GetStoneFromFar(Game.mode == Game.MODE.SINGLE ? House.SELECT_STONES_SINGLE : House.SELECT_STONES_VERSUS, true);
		// Every second stone of the far-to-near list becomes selectable, so at most 6 of 11 in
		// single mode or 7 of 13 in versus mode. Resetting finger to -1 lets Stone accept a new
		// touch.
		for(int i=0; i<nb2.Length; i+=2) {
			GameObject e = Instantiate(Game.PfCanSelect);
			e.transform.parent = nb2[i].transform;
			e.transform.localPosition = new Vector3(0f, 3f, 0f);
			Stone s = nb2[i].GetComponent<Stone>();
			s.canSelect = true;
			s.finger = -1;
		}
		Instantiate(Game.PfNextHouse, gameObject.transform.position, Quaternion.Euler(90f, 0f, 0f));
		if(Game.mode == Game.MODE.VERSUS) {
			Game.Announce(0, "TurnP"+((int)Game.nowFriend+1).ToString("0"));
			Game.effectSign[(int)Game.nowFriend].Swell(5.0f, 1.0f, 0.0f, 2.0f);
			Game.effectSign[(int)Game.nowFriend].FadeIn (MyGuiEffect.EFFECT.FADE_IN , 1f);
			Game.effectSign[(int)Game.nowRival ].FadeOut(MyGuiEffect.EFFECT.FADE_OUT, 1f);
			switch(Game.nowFriend) {
				case Stone.SIDE.P1 : Game.textMessage[0].text = Localize.GetText("TurnP1"); break;
				case Stone.SIDE.P2 : Game.textMessage[1].text = Localize.GetText("TurnP2"); break;
			}
		}
		// max was counted before any swap; when it is below the cap, one P2 supply stone is added
		// at "U" or "D" with equal chance.
		if(max < Game.MAX_STONE) Game.GenerateSupply(Stone.SIDE.P2, UnityEngine.Random.Range(0, 100) < 50 ? "U" : "D" );
		Game.StoneReopen();
		// The subscene change comes last, so stones check canSelect only after every selectable
		// stone has been marked.
		Game.subScene = Game.SCENE.SELECT;
	}
	public void FinishSign() {
		// Called by Stone when a drag begins, to clear the house's selection markers.
		foreach(GameObject obj in GameObject.FindGameObjectsWithTag("HouseEffect")) {
			Destroy(obj);
		}
	}
}
