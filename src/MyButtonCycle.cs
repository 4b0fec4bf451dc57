using UnityEngine;

/// <summary>
/// A button that cycles through states; MIO only keeps a reference to one.
/// </summary>
public class MyButtonCycle : MonoBehaviour {
}
