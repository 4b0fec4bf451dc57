using UnityEngine;

/// <summary>
/// Added to "System" by MIO.TakeScreenShot: on its next frame it reads the screen into MIO's textures,
/// shares them when asked, and removes itself.
/// </summary>
public class MyCapture : MonoBehaviour {
	public bool withShare = false;
	void Update() {
		Texture2D tex = new Texture2D(Screen.width, Screen.height);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();
		MIO.captureTexture = tex;
		MIO.pictureTexture = Instantiate(tex);
		if(withShare) MIO.ShareImage();
		Destroy(this);
	}
}
