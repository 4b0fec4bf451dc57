/*
 * Shows a GUITexture popup that Set places at a viewport position, holds still for holdTime
 * seconds and then glides to finalPos, and destroys its GameObject once limitTime runs out. Along
 * the way it plays the start, middle and end effects picked by the EFFECT flags over the first
 * tenth, the middle and the last tenth of its life. Set needs the GUITexture cached in Awake. When
 * useEdit is false, Set replaces the inspector values with fixed defaults through SetTime,
 * SetDistance and SetEffect. SetDistance measures from startPos, so it must come after Set.
 */
using UnityEngine;
public class PopupTexture : MonoBehaviour{
/// <summary>
/// Values are bit flags tested with &amp; in Update, so the composite names are unions, and
/// _SCALE_ZERO groups the start effects that make Set begin at zero scale.
/// </summary>
public enum EFFECT{
NOP=0,INSTANT=1,ZOOM=2,SWELL=4,BUBBLE=8,FADE=16,BLINK=32,
FADE_ZOOM=2+16,FADE_SWELL=4+16,BUBBLE_SWELL=4+8,BUBBLE_BLINK=8+32,SWELL_BLINK=4+32,BUBBLE_SWELL_BLINK=4+8+32,_SCALE_ZERO=ZOOM|SWELL
}
	public enum MOVE { STRAIGHT, SMOOTH }

	public EFFECT effectStart = EFFECT.NOP;
	public EFFECT effectMove = EFFECT.NOP;

	private Vector2 startPos;
	private Vector2 finalPos;
	private float zOrder;
	public bool useEdit = true;//シーン上で編集するか
	public float limitTime = 5;//消滅まで
	public float holdTime = 1;//移動開始まで
	public MOVE moveModeX = MOVE.SMOOTH;
	public MOVE moveModeY = MOVE.SMOOTH;
	public Vector2 moveDistance = new Vector2(0f,0.05f);

	public EFFECT effectFinal = EFFECT.FADE;
	/// <summary>
	/// Index 0 tunes the start swell, 1 the middle bubble or swell, and 2 the final swell, with x
	/// for width and y for height; in the swells they multiply the wobble frequency, in the middle
	/// phase the amplitude.
	/// </summary>
	public Vector2[] effectParam = {new Vector2(1,1),new Vector2(1,1),new Vector2(1,1)};
	public Color colA = new Color(1f,1f,1f), colB = new Color(0.5f,0.5f,0.5f);
	public float blinkSpeed = 1;
	private Vector2 defaultScale;
	/// <summary>
	/// Seconds elapsed since Set, advanced at the end of each Update.
	/// </summary>
	private float count = 0;
	/// <summary>
	/// Blink phase, advancing blinkSpeed units per second; PingPong over 1 makes one A-to-B-to-A
	/// cycle every 2/blinkSpeed seconds.
	/// </summary>
	private float blinkCount = 0;
	private GUITexture cmpTex;

	void Awake () {
		cmpTex = GetComponent<GUITexture>();
	}
	
	void Update () {
		if(count < 0)	return;
		// Taken before count advances, so destruction waits for a whole second: with limitTime 5.5
		// the object survives until the previous count reaches 6.
		int floorCount = (int)Mathf.Floor(count);
		float x=0,y=0;
		// The popup holds for holdTime, then moves over the rest of limitTime, so with 5 and 1 it
		// moves from count 1 to count 5; Lerp and SmoothStep clamp movePer to startPos before that.
		float movePer = (count - holdTime) / (limitTime - holdTime);
		switch(moveModeX){
			case MOVE.STRAIGHT:
				x = Mathf.Lerp(startPos.x,finalPos.x,movePer);
			break;
			case MOVE.SMOOTH:
				x = Mathf.SmoothStep(startPos.x,finalPos.x,movePer);
			break;
		}
		switch(moveModeY){
			case MOVE.STRAIGHT:
				y = Mathf.Lerp(startPos.y,finalPos.y,movePer);
			break;
			case MOVE.SMOOTH:
				y = Mathf.SmoothStep(startPos.y,finalPos.y,movePer);
			break;
		}
		transform.position = new Vector3(x,y,zOrder);
		// Fraction of lifetime; with limitTime 5 the start phase covers 0 to 0.5 s and the end
		// phase 4.5 to 5 s.
		float per = count / limitTime;
		if(per <= 0.1f){
			if((effectStart&EFFECT.FADE) == EFFECT.FADE)
				   cmpTex.color = new Color(cmpTex.color.r,cmpTex.color.g,cmpTex.color.b,Mathf.SmoothStep(0,1,per*10));
			if((effectStart&EFFECT.ZOOM) == EFFECT.ZOOM)
				transform.localScale = new Vector3(Mathf.SmoothStep(0f,defaultScale.x,per*10f),Mathf.SmoothStep(0f,defaultScale.y,per*10f),1f);
			if((effectStart&EFFECT.SWELL) == EFFECT.SWELL){
				// The wobble rides on the zoom-in curve with amplitude 3 times defaultScale.x
				// (both axes use x) and decays linearly to zero at per 0.1; with param 1 the sine
				// argument reaches 3.6 radians there.
				float swellWidth = defaultScale.x * Mathf.Sin(per*36*effectParam[0].x)*3      *(0.1f-per)/0.1f;
				float swellHeight= defaultScale.x * Mathf.Cos(per*36*effectParam[0].y)*3      *(0.1f-per)/0.1f;
				transform.localScale = new Vector3(Mathf.SmoothStep(0f,defaultScale.x,per*10f)+swellWidth,Mathf.SmoothStep(0f,defaultScale.y,per*10f)+swellHeight,1f);
			}
		}
		else if(0.9f <= per){
			if((effectFinal&EFFECT.FADE) == EFFECT.FADE)
				   cmpTex.color = new Color(cmpTex.color.r,cmpTex.color.g,cmpTex.color.b,Mathf.SmoothStep(1,0,(per-0.9f)*10));
			if((effectFinal&EFFECT.ZOOM) == EFFECT.ZOOM)
				transform.localScale = new Vector3(Mathf.SmoothStep(defaultScale.x,0f,(per-0.9f)*10f),Mathf.SmoothStep(defaultScale.y,0f,(per-0.9f)*10f),1f);
			if((effectFinal&EFFECT.SWELL) == EFFECT.SWELL){
				// Mirror of the start swell: amplitude grows from zero at per 0.9 to 3 times
				// defaultScale.x at per 1, with the angle running on 1-per.
				float swellWidth = defaultScale.x * Mathf.Sin((1-per)*36*effectParam[2].x) * 3 * (per-0.9f)/0.1f;
				float swellHeight= defaultScale.x * Mathf.Cos((1-per)*36*effectParam[2].y) * 3 * (per-0.9f)/0.1f;
				transform.localScale = new Vector3(Mathf.SmoothStep(defaultScale.x,0f,(per-0.9f)*10f)+swellWidth,Mathf.SmoothStep(defaultScale.y,0f,(per-0.9f)*10f)+swellHeight,1f);
			}
		}
		else if (0.1f < per && per < 0.9f){
			if((effectMove&EFFECT.BUBBLE) == EFFECT.BUBBLE){
				float amp = 1;
				if(per <= 0.2f)	amp = Mathf.SmoothStep(0,1,(per-0.1f)*10);
				if(0.8f <= per)	amp = Mathf.SmoothStep(1,0,(per-0.8f)*10);
				// Sine on width and cosine on height move out of phase for a wobble of up to 10%
				// times the parameter.
				float width = 1+Mathf.Sin(per*36*1)*0.1f* amp * effectParam[1].x;
				float height = 1+Mathf.Cos(per*36*1)*0.1f* amp * effectParam[1].y;
				transform.localScale = new Vector3(defaultScale.x*width,defaultScale.y*height,1f);
			}
			if((effectMove&EFFECT.SWELL) == EFFECT.SWELL){
				float amp = 1;
				if(per <= 0.2f)	amp = Mathf.SmoothStep(0,1,(per-0.1f)*10);
				if(0.8f <= per)	amp = Mathf.SmoothStep(1,0,(per-0.8f)*10);
				float width = 1+Mathf.Sin(per*36*1)*0.1f* amp * effectParam[1].x;
				// Both axes use sine, so the popup pulses uniformly instead of wobbling.
				float height = 1+Mathf.Sin(per*36*1)*0.1f* amp * effectParam[1].y;
				transform.localScale = new Vector3(defaultScale.x*width,defaultScale.y*height,1f);
			}
			
			// Fades across the whole middle span, from alpha 1 at per 0.1 to 0 at per 0.9.
			if((effectMove&EFFECT.FADE) == EFFECT.FADE)	cmpTex.color = new Color(cmpTex.color.r,cmpTex.color.g,cmpTex.color.b,Mathf.SmoothStep(1,0,(per-0.1f)/0.8f));
		}
		// Runs in every phase and keeps the current alpha, so blinking combines with any fade
		// above.
		if((effectMove&EFFECT.BLINK) == EFFECT.BLINK){
			float r = Mathf.Lerp(colA.r,colB.r,Mathf.PingPong(blinkCount,1f));
			float g = Mathf.Lerp(colA.g,colB.g,Mathf.PingPong(blinkCount,1f));
			float b = Mathf.Lerp(colA.b,colB.b,Mathf.PingPong(blinkCount,1f));
			blinkCount += Time.deltaTime * blinkSpeed;
			cmpTex.color = new Color(r,g,b,cmpTex.color.a);
		}

		count += Time.deltaTime;
		if(limitTime <= floorCount){
			Destroy(gameObject);
		}
	}
	/// <summary>
	/// An id of -1 means no identity. Otherwise an existing "Popup_&lt;id&gt;" is destroyed when
	/// flgFrc is true; when it is false this new popup is destroyed instead and null comes back,
	/// which callers must handle.
	/// </summary>
	public PopupTexture Set(Vector2 pos, Texture2D tex, int id, bool flgFrc){
		if (id != -1) {
			GameObject targobj = GameObject.Find("Popup_" + id.ToString());
			if (targobj != null) {
				if (flgFrc) {
					Destroy (targobj);
				}else{
					Destroy (gameObject);
					return null;
				}
			}
		}
		// Height scale that keeps the texture's aspect on screen: at 1920x1080 with a 256x128
		// texture and x scale 0.2, sy = 0.2*1920/1080*0.5 ≈ 0.178.
		float sy = transform.localScale.x*Screen.width / Screen.height * (1f*tex.height/tex.width);
		defaultScale= new Vector2(transform.localScale.x,sy);
		transform.localScale = defaultScale;
		startPos = pos;
		count = 0;
		// With useEdit the inspector values stand and only finalPos is derived from moveDistance.
		if(useEdit) {
			finalPos = startPos + moveDistance;
		}else{
			SetTime(5f,1f);
			SetDistance(new Vector2(0f,0.05f), MOVE.SMOOTH, MOVE.SMOOTH);
			SetEffect(EFFECT.INSTANT, EFFECT.NOP, EFFECT.FADE);

		}
		zOrder = 1;
		// This name is what the Find in Set looks up for a later popup with the same id.
		name = "Popup" + (id == -1 ? string.Empty : "_" + id.ToString());
		cmpTex.texture = tex;
		transform.position = startPos;
		// Zoom and swell starts grow from zero, and a fade start begins transparent, so nothing
		// shows at full size before the first Update.
		if((effectStart&EFFECT._SCALE_ZERO) != 0)	transform.localScale = Vector3.zero;
		if((effectStart&EFFECT.FADE) == EFFECT.FADE)cmpTex.color = new Color(cmpTex.color.r,cmpTex.color.g,cmpTex.color.b,0f);
		return this;
	}
	public PopupTexture Set(Vector2 pos, Texture2D tex){
		return Set(pos,tex,-1,false);
	}
	public PopupTexture Set3D(Vector3 vec, Texture2D tex, int id, bool flgFrc){
		// Converts the world point to viewport coordinates through the main camera; the depth is
		// dropped in the Vector2 conversion.
		Vector2 pos = Camera.main.WorldToViewportPoint(vec);
		return Set(pos,tex,id,flgFrc);
	}

	public PopupTexture Set3D(Vector3 vec, Texture2D tex){
		Vector2 pos = Camera.main.WorldToViewportPoint(vec);
		return Set(pos,tex,-1,false);
	}
	// -- 設定メソッドここから
	public void SetTime(float lim, float hld){limitTime = lim;holdTime = hld;}
	public void SetDistance(Vector2 vec, MOVE mx,MOVE my){
		moveModeX = mx;
		moveModeY = my;
		finalPos = startPos + vec;
	}
	public void SetEffect(EFFECT start, EFFECT move, EFFECT final, Vector2 par0, Vector2 par1, Vector2 par2){
		effectStart = start;
		effectMove = move;
		effectFinal = final;
		effectParam[0] =par0;
		effectParam[1] =par1;
		effectParam[2] =par2;
		// Alpha is zeroed at once because Update only raises it during the start phase.
		if((effectStart&EFFECT.FADE) == EFFECT.FADE)cmpTex.color = new Color(cmpTex.color.r,cmpTex.color.g,cmpTex.color.b,0f);
	}
	public void SetEffect(EFFECT start, EFFECT move, EFFECT final){
		SetEffect(start,move,final,new Vector2(1,1),new Vector2(1,1),new Vector2(1,1));
	}
	public void SetBlink(Color ca, Color cb, float spd){
		blinkCount = 0;
		// ORs BLINK into the move flags so the other middle effects stay; resetting blinkCount
		// starts the blink at colA.
		effectMove |= EFFECT.BLINK;
		colA = ca;
		colB = cb;
		blinkSpeed = spd;
		
	}

}
