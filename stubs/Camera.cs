// Stand-in for the Unity engine's camera (UnityEngine.Camera): an orthographic camera whose transform
// gives the view, converting between screen pixels, viewport points and world points. There is no
// renderer.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static Camera s_main;
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				if (s_main) return s_main;
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return s_main = c;
				}
				return null;
			}
			internal set { s_main = value; }
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }
		Vector3 right { get { return transform.rotation * new Vector3(1, 0, 0); } }
		Vector3 up { get { return transform.rotation * new Vector3(0, 1, 0); } }

		/// <summary>
		/// Projection here is always orthographic and ignores fieldOfView and orthographic = false,
		/// unlike Unity.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float ox = (v.x - 0.5f) * 2f * orthographicSize * aspect;
			float oy = (v.y - 0.5f) * 2f * orthographicSize;
			return transform.position + right * ox + up * oy + transform.forward * v.z;
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 d = w - transform.position;
			return new Vector3(Vector3.Dot(d, right) / (2f * orthographicSize * aspect) + 0.5f,
				Vector3.Dot(d, up) / (2f * orthographicSize) + 0.5f,
				Vector3.Dot(d, transform.forward));
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 v = WorldToViewportPoint(w);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
		}
	}
}
