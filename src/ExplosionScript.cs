/*
 * Destroys the explosion object after its animation clip's length has elapsed.
 */
using UnityEngine;

public class ExplosionScript : MonoBehaviour {
	public AnimationClip explosionAnimation;
	void Start() {
		float waitingTime = explosionAnimation.length;
		Invoke("Die", waitingTime);
	}
	void Die() {
		Destroy(gameObject);
	}
}
