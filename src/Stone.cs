/*
 * Drives a physics stone that belongs to one side and destroys itself when it leaves the view. Its
 * input runs through three modes: NOP waits for a touch when the stone is a selectable stone of
 * the current side in the SELECT subscene, PULL drags a dotted sling and an aim line with the
 * finger, and RELEASE snaps the dots back, then launches the stone and switches the game to
 * MOVING. Collisions play sounds scaled by impact speed and emit particles when stones hit each
 * other. Vanish replaces the stone with a supply stone for its side.
 */
using System;
using UnityEngine;

public class Stone : MonoBehaviour {
	public enum MODE {NOP, PULL, RELEASE};
	public enum SIDE {NA=-1, P1, P2};
	const float WALK_SPEED = 2f;
	public const float RADIUS = 0.5f;
	public const float HEAVY_DRAG = 100f;
	public const float LIGHT_DRAG = 0.5f;
	public bool canSelect;
	const int MAX_CURSOL_DOTS = 10;
	GameObject[] objCursor;
	Vector3 startPos;
	float moveCount;
	MODE mode;
	/// <summary>
	/// The index of the touch controlling this stone, or -1 when none; House.StartEnd resets it for
	/// selectable stones.
	/// </summary>
	public int finger = -1;
	const float LIMIT_SLING_LENGTH = 5.0f;
	const float MAX_POWER = 7.0f;
	Rigidbody cmpRig;
	LineRenderer cmpLin;
	public SIDE side = SIDE.NA;
	void Start () {
		cmpRig = GetComponent<Rigidbody>();
		objCursor = new GameObject[MAX_CURSOL_DOTS];
	}
	void Update () {
		// The viewport point (-0.1, -0.1) lies just outside the lower-left corner. Stones below
		// it, or beyond it on either side in x, are destroyed; the right bound is the mirror of
		// the left one about x = 0.
		Vector3 viewPointMin = Camera.main.ViewportToWorldPoint (new Vector2(-0.1f, -0.1f));
		if(transform.position.z < viewPointMin.z || transform.position.x < viewPointMin.x || -viewPointMin.x < transform.position.x ) {
			Destroy(this.gameObject);
			return;
		}
		// Speeds of 0.05 or less are zeroed so that slow stones stop instead of creeping.
		if(cmpRig.velocity.magnitude <= 0.05f) cmpRig.velocity = Vector3.zero;
		cmpRig.WakeUp();  // always wake up
		switch(mode) {
			case MODE.NOP		: Update_Nop()		; break;
			case MODE.PULL		: Update_Pull()		; break;
			case MODE.RELEASE	: Update_Separate()	; break;
		}
	}
	// Not Operated
	void Update_Nop() {
		if(side != Game.nowFriend) return;
		if(Game.subScene != Game.SCENE.SELECT) return;
		if(!canSelect) return;
		if(0 <= finger) return;
		int fin = MyTouch.GetTouchGameObjectIndex(gameObject);
		if(fin < 0) return;
		// The touch is ignored if another Player-tagged stone already holds this finger.
		foreach(GameObject obj in GameObject.FindGameObjectsWithTag("Player")) {
			if(obj == gameObject) continue;
			Stone stn = obj.GetComponent<Stone>();
			if(stn == null) continue;
			if(stn.finger == fin) return;
		}
		// Pulling starts, and the finger is kept, only when no cursor dots exist, so only one drag
		// runs at a time.
		if(1 <= GameObject.FindGameObjectsWithTag("Cursor").Length) return;
		finger = fin;
		MyTouch.selectedGameObject = null;
		foreach(GameObject obj in GameObject.FindGameObjectsWithTag("SelectEffect")) Destroy(obj);
		// Dot i is scaled by 1 - i/10, so dot 0 is full size and dot 9 is a tenth.
		for(int i = 0; i < MAX_CURSOL_DOTS; i++){
			objCursor[i] = Instantiate(Game.PfCursor);
			objCursor[i].SetActive(true);
			objCursor[i].transform.position = gameObject.transform.position;
			objCursor[i].transform.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), Vector3.zero, ((float)i)/MAX_CURSOL_DOTS);
		}
		GameObject obj2 = Instantiate(Game.PfCursorLine);
		cmpLin = obj2.GetComponent<LineRenderer>();
		// The aim line stays hidden until the first Update_Pull positions it.
		cmpLin.gameObject.SetActive(false);
		mode = MODE.PULL;
		// Drag and angular drag are both set to 0.5 while the stone is handled.
		cmpRig.drag = 
		cmpRig.angularDrag = LIGHT_DRAG;
		Game.cmpHouse[Game.GetNowHouse()].FinishSign();
		// Select Effect
		GameObject obj3 = Instantiate(Game.PfPickup);
		obj3.transform.parent = transform;
		obj3.transform.localPosition = new Vector3(0f, 3f, 0f);
		Sound.Play(Game.SE.PICK_STONE);
		// Rest button
		Game.buttonPause.FadeOut();
		Game.buttonHelp.FadeOut();
	}
	void Update_Pull() {
		int fin = finger;
		// Any other phase means the finger was lifted or cancelled; dot 0's position becomes the
		// release origin and the mode switches to RELEASE.
		if( MyTouch.status[fin].phase!=TouchPhase.Began && MyTouch.status[fin].phase!=TouchPhase.Stationary && MyTouch.status[fin].phase!=TouchPhase.Moved ) {
			startPos = objCursor[0].transform.position;
			startPos.y = 0f;
			mode = MODE.RELEASE;
			moveCount = 0f;
			Destroy(cmpLin.gameObject);
			return;
		}
		// The touch is projected 10 units into the scene, flattened to y = 0 and clamped to 5
		// units from the stone. Dot i then sits i/10 of the way from that point back to the stone,
		// raised 1 + i units.
		Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(MyTouch.status[fin].position.x, MyTouch.status[fin].position.y, 0f) + new Vector3(0,0,10));
		p.y = 0f;
		Vector3 p2 = Vector3.MoveTowards(transform.position, p, LIMIT_SLING_LENGTH);
		for(int i = 0; i < MAX_CURSOL_DOTS; i++) {
			objCursor[i].transform.position = Vector3.Lerp(p2, transform.position, (float)i/MAX_CURSOL_DOTS) + new Vector3(0f, 1f+i, 0f);
			objCursor[i].transform.localEulerAngles = new Vector3(0f, Mathm.GetAngle(new Vector2(p2.x, p2.z), new Vector2(transform.position.x, transform.position.z)), 0f);
		}
		// Check collider
		RaycastHit hit;
		Vector3 vec, head;
		// The aim points opposite the drag; a ray of up to 40 units ends the line at the first
		// hit, and with no hit the line collapses onto the stone.
		vec = Vector3.Normalize(-(p-transform.position));
		head = transform.position + vec * 40.0f;
		if(Physics.Raycast(transform.position, head-transform.position, out hit, 40.0f)) {
			head = hit.point;
		} else {
			head = transform.position;
		}
		cmpLin.SetPosition(0, new Vector3(transform.position.x, -0.1f, transform.position.z));
		cmpLin.SetPosition(1, new Vector3(      head.x, -0.1f, head.z));
		cmpLin.gameObject.SetActive(true);
	}
	void Update_Separate() {
		// moveCount rises by 8 per second, so the snap-back lasts about 1/8 second.
		moveCount += 8f * Time.deltaTime;
		float x = Mathf.Lerp(startPos.x, gameObject.transform.position.x, moveCount);
		float z = Mathf.Lerp(startPos.z, gameObject.transform.position.z, moveCount);
		for(int i=0; i<MAX_CURSOL_DOTS; i++) {
			objCursor[i].transform.position = Vector3.Lerp(new Vector3(x, 0f, z), transform.position, ((float)i/MAX_CURSOL_DOTS));
		}
		if(1f < moveCount) {
			mode = MODE.NOP;
			CursorDestroy();
			Sound.Play(Game.SE.DELIVERY);
			Game.subScene = Game.SCENE.MOVING;
			Game.sceneCount = 0f;
			// The launch velocity is the offset from the release origin times 7; a full 5-unit
			// pull gives a speed of 35 units per second, away from the drag.
			cmpRig.velocity = new Vector3(
				(gameObject.transform.position.x - startPos.x)*MAX_POWER, 0f,
				(gameObject.transform.position.z - startPos.z)*MAX_POWER);
		}
	}
	void OnCollisionEnter(Collision collision){
		float power = collision.relativeVelocity.magnitude;
		switch(collision.gameObject.tag) {
			case "Wall"  :
				Sound.Play(Game.SE.BALL_COLLIDE, 1.0f, power*0.2f);
				break;
			case "Stone" :
				Sound.Play(Game.SE.BALL_COLLIDE, 1.0f, power * 0.2f);
				Vector2 aa = new Vector2(transform.position.x, transform.position.z);
				Vector2 bb = new Vector2(collision.gameObject.transform.position.x, collision.gameObject.transform.position.z);
				GameObject obj = Instantiate(Game.PfCollide, collision.contacts[0].point, Quaternion.Euler(0f, Mathm.GetAngle(aa, bb), 0f));
				// The particle count is the impact speed truncated plus 1, capped at 30; an impact
				// speed of 4.6 emits 5 particles from each system.
				int power2 = Mathf.Min(30, (int)power+1);
				obj.transform.GetChild(0).GetComponent<ParticleSystem>().Emit(power2);
				obj.transform.GetChild(1).GetComponent<ParticleSystem>().Emit(power2);
				break;
		}
	}
	public void Vanish() {
		GameObject obj = Instantiate(Game.PfVanish, gameObject.transform.position, Quaternion.Euler(-90f, 0f, 0f));
		// The supply stone is placed at "U" when this stone had z below 0, and at "D" otherwise.
		Game.GenerateSupply(side, transform.position.z < 0f ? "U" : "D" );
		Destroy(gameObject);
	}
	// Cursor to Destroy
	void CursorDestroy() {
		// Destroys every Cursor-tagged object in the scene, not only this stone's dots.
		foreach(GameObject obj in GameObject.FindGameObjectsWithTag("Cursor")) {
			Destroy(obj);
		}
		for(int i = 0; i < MAX_CURSOL_DOTS; i++){
			objCursor[i] = null;
		}
	}
}
