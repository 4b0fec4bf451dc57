/*
 * Destroys its GameObject once the attached ParticleSystem is no longer alive.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour {
	ParticleSystem	par;
	
	void Awake() {
		par = gameObject.GetComponent<ParticleSystem>();
	}
	
	void Update () {
		if (!par.IsAlive()) {
			Destroy(gameObject);
		}
	}
}
