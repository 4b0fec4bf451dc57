/*
 * Keeps the child GUI and effect cameras in step with the main camera and runs a screen-fit
 * sequence that Setup starts. The state is static, so Setup can be called from anywhere and
 * whichever enabled ScreenFit instance updates carries it out. LAUNCH adjusts the camera once,
 * INIT repeats the camera and background fits for several frames, and READY fits the background
 * once more and then disables the component.
 */
using UnityEngine;

public class ScreenFit : MonoBehaviour {
	public enum MODE{NOP,LAUNCH,INIT,READY}
	static private MODE mode = MODE.NOP;
	static private Vector3[] screenArea = new Vector3[2];
	static private int sceneInitCount = 3;
	static private string BgName;
	/// <summary>
	/// Static references, so the last ScreenFit to run Start decides which cameras are used.
	/// </summary>
	static private Camera cmpCamGUI;
	static private Camera cmpCamEFF;
	void Start(){
		if(transform.Find("CameraGUI") != null) cmpCamGUI = transform.Find("CameraGUI").GetComponent<Camera>();
		if(transform.Find("CameraEFF") != null) cmpCamEFF = transform.Find("CameraEFF").GetComponent<Camera>();

		SyncChildren();
	}
	void Update () {
		switch(mode){
			case MODE.NOP:
				break;
			case MODE.LAUNCH:
				mode = MODE.INIT;
				MUI.CameraAdjust(screenArea[0],screenArea[1]);
				break;
			case MODE.INIT:
				if(BgName != string.Empty) MUI.BgAdjustToFullScreen(BgName);
				MUI.CameraAdjust(screenArea[0],screenArea[1]);
				// The post-decrement checks 3, 2, 1 and 0, so INIT runs four frames before READY.
				if(sceneInitCount-- <= 0){
					mode = MODE.READY;
				}
				break;
			case MODE.READY:
				if(BgName != string.Empty) MUI.BgAdjustToFullScreen(BgName);
				// Stops Update, so orthographic sizes stop syncing until the component is enabled
				// again.
				enabled = false;
				break;
		}
		if(cmpCamGUI != null)	cmpCamGUI.orthographicSize = Camera.main.orthographicSize;
		if(cmpCamEFF != null)	cmpCamEFF.orthographicSize = Camera.main.orthographicSize;
	}
	static public void Setup(Vector3 posA, Vector3 posB,string nam){
		screenArea[0] = posA;
		screenArea[1] = posB;
		mode = MODE.LAUNCH;
		sceneInitCount = 3;
		BgName = nam;
	}
	static public void SyncChildren(){
		if(cmpCamGUI != null){
			cmpCamGUI.orthographic = Camera.main.orthographic;
			cmpCamGUI.fieldOfView = Camera.main.fieldOfView;
		}
		if(cmpCamEFF != null){
			cmpCamEFF.orthographic = Camera.main.orthographic;
			cmpCamEFF.fieldOfView = Camera.main.fieldOfView;
		}
	}
	/// <summary>
	/// Unlike SyncChildren there are no null checks, so both CameraGUI and CameraEFF must have been
	/// found in Start.
	/// </summary>
	static public void SetActiveChildren(bool flg){
		cmpCamGUI.gameObject.SetActive(flg);
		cmpCamEFF.gameObject.SetActive(flg);
	}
}
