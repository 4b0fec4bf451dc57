/*
 * Each frame, raycasts from the main camera into 3D colliders and publishes what the pointer is
 * over in static fields, so other code can read them without a reference to this component. Update
 * runs three stages in order: mouse selection, optional per-finger slots in status, and an
 * optional particle trail. status and max are static and set in Awake, so GetTouchGameObjectIndex
 * works only after an instance has woken, and the last instance to wake sets them.
 */
using UnityEngine;


public class MyTouch : MonoBehaviour {
	
	public bool useMultiTouch;
	public bool useEffect;

	/// <summary>
	/// Set while the left button is held. The first field holds the object under the pointer, the
	/// second holds it only on the frame the press began, and selectedHit holds the hit point.
	/// </summary>
	public static GameObject selectedGameObject;
	public static GameObject selectedGameObjectDown;
	public static Vector3 selectedHit;
	

	// マルチタッチパッドの機能
	public static int max = 5;
	/// <summary>
	/// One slot per finger, where fingerId -1 marks a free slot. Because it is a struct in an
	/// array, fields are written in place through status[i].
	/// </summary>
	public struct TouchStatus {
		public int fingerId;
		public Touch touch;
		public TouchPhase phase;
		public Vector2 position;
		public GameObject selectedGameObject;
		public GameObject selectedGameObjectDown;
		public Vector3 selectedHit;
	};
	public static TouchStatus[] status;
	public int maxFingers = 5;		// マルチタッチの指の数

	// エフェクト用パーティクルシステム
	private ParticleSystem par;
	public float fixedPosition = 5.0f;




	/// <summary>
	/// maxFingers is copied into static max before the array is sized, so the two agree.
	/// </summary>
	void Awake() {
		max = maxFingers;
		status = new TouchStatus[max];
		for(int i=0; i<max; i++) {
			status[i].fingerId = -1;
		}
		
		par = gameObject.GetComponent<ParticleSystem>();

		if( useMultiTouch ) {
			Input.multiTouchEnabled = true;
		}
	}

	
	// Update is called once per frame
	void Update () {

		Update_TouchObject();

		if( useMultiTouch ) {
			Update_MultiTouch();
		}

		if( useEffect && par!=null ) {
			Update_Effect();
		}
	}


	void Update_TouchObject() {
		// Returning on release leaves the last held frame's values in place.
		if( !Input.GetMouseButton(0) ) return;

		// A pointer over UI clears the selection instead of raycasting.
		if( UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() ) {
			selectedGameObject = null;
			selectedGameObjectDown = null;
			selectedHit = Vector3.zero;
		} else
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// Only colliders within 100 units along the ray are hit.
			if( Physics.Raycast(ray, out hit, 100.0f) ) {
				selectedGameObject = hit.collider.gameObject;
				if( Input.GetMouseButtonDown(0) ) {
					selectedGameObjectDown = hit.collider.gameObject;
				} else {
					selectedGameObjectDown = null;
				}
				selectedHit = hit.point;
			} else {
				selectedGameObject = null;
				selectedGameObjectDown = null;
				selectedHit = Vector3.zero;
			}
		}
	}

	void Update_MultiTouch() {
		
		bool[] updated = new bool[max];
		updated[0] = false;
		
		// With no touches, slot 0 is driven by the mouse with fingerId 0, and the other slots are
		// freed.
		if( Input.touches.Length <= 0 ) {

			//
			//		タッチがない場合
			//

			for( int i=1; i<max; i++ ) {
				status[i].fingerId = -1;
				status[i].selectedGameObject = null;
				status[i].selectedGameObjectDown = null;
				status[i].selectedHit = Vector3.zero;
			}
			if( UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() ) {
				status[0].fingerId = -1;
				status[0].selectedGameObject = null;
				status[0].selectedGameObjectDown = null;
			} else
			{
				// Button down maps to Began, release to Ended and held to Moved. With no button,
				// slot 0 is freed and the raycast is skipped.
				if( Input.GetMouseButtonDown(0) ) {
					status[0].phase = TouchPhase.Began;
				} else if( Input.GetMouseButtonUp(0) ) {
					status[0].phase = TouchPhase.Ended;
				} else if( Input.GetMouseButton(0) ) {
					status[0].phase = TouchPhase.Moved;
				} else {
					status[0].fingerId = -1;
					status[0].selectedGameObject = null;
					status[0].selectedGameObjectDown = null;
					status[0].selectedHit = Vector3.zero;
					return;
				}

				status[0].position = Input.mousePosition;
				status[0].fingerId = 0;
				Ray ray = Camera.main.ScreenPointToRay(status[0].position);
				RaycastHit hit;
				if( Physics.Raycast(ray, out hit, 100.0f) ) {
					status[0].selectedGameObject = hit.collider.gameObject;
					status[0].selectedGameObjectDown = ( status[0].phase==TouchPhase.Began ) ? hit.collider.gameObject : null;
					status[0].selectedHit = hit.point;
				} else {
					status[0].selectedGameObject = null;
					status[0].selectedGameObjectDown = null;
					status[0].selectedHit = Vector3.zero;
				}
			}
			
		} else {
			
			//
			//		タッチがある場合
			//
			foreach( Touch touch in Input.touches ) {
				
				// Touches over UI are skipped, so their slot is not refreshed and gets freed
				// below.
				if( UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject( touch.fingerId ) ) {
					continue;
				}
				
				bool find=false;
				// A finger already in a slot keeps it. Otherwise it takes the first free slot, and
				// if none is free the touch is dropped for this frame.
				for( int i=0; i<max; i++ ) {
					if( touch.fingerId==status[i].fingerId ) {
						status[i].touch = touch;
						status[i].phase = touch.phase;
						status[i].position = touch.position;
						updated[i] = true;
						find = true;
						break;
					}
				}
				if( find ) continue;
				
				for( int i=0; i<max; i++ ) {
					if( status[i].fingerId==-1 ) {
						status[i].touch = touch;
						status[i].fingerId = touch.fingerId;
						status[i].phase = touch.phase;
						status[i].position = touch.position;
						updated[i] = true;
						break;
					}
				}
			}
			
			//------------------------
			// オブジェクトの取得
			//------------------------
			
			for(int i=0; i<max; i++) {
				
				// アップデート
				if( updated[i] ) {
					Ray ray = Camera.main.ScreenPointToRay(status[i].touch.position);
					RaycastHit hit;
					if( Physics.Raycast(ray, out hit, 100.0f) ) {
						status[i].selectedGameObject = hit.collider.gameObject;
						// The down object is recorded only on the Began phase.
						status[i].selectedGameObjectDown = ( status[i].phase==TouchPhase.Began ) ? hit.collider.gameObject : null;
						status[i].selectedHit = hit.point;
					} else {
						status[i].selectedGameObject = null;
						status[i].selectedGameObjectDown = null;
						status[i].selectedHit = Vector3.zero;
					}
				} else {
					// Any slot no touch refreshed this frame is freed, so a lifted finger releases
					// its slot.
					status[i].fingerId = -1;
					status[i].selectedGameObject = null;
					status[i].selectedGameObjectDown = null;
					status[i].selectedHit = Vector3.zero;
				}
			} // for max
		} // if
	} // Update

	void Update_Effect() {
		if( !Input.GetMouseButton(0) ) return;
		
		// エフェクト
		Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// The effect follows the mouse with one axis pinned to fixedPosition: y when MUI.planeMode
		// is XZ, otherwise z.
		if( MUI.planeMode==MUI.PLANE.XZ ) {
			transform.position = new Vector3( position.x, fixedPosition, position.z );
		} else {
			transform.position = new Vector3( position.x, position.y, fixedPosition );
		}
		// Emits 20 particles on press. While the button is held, Random.Range(0,100) yields 0–99,
		// so one particle is emitted on about 20% of frames.
		if( Input.GetMouseButtonDown(0) ) {
			par.Emit(20);
		} else if( Random.Range(0,100)<20 ) {
			par.Emit(1);
		}
	}

	public static int GetTouchGameObjectIndex(GameObject obj) {
		// Returns the lowest slot whose current object is obj, or -1.
		for(int i=0; i<max; i++) {
			if( status[i].selectedGameObject==obj ) return i;
		}
		return -1; // なし
	}

}
