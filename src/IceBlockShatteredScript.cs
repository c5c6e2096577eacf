using System.Collections.Generic;
using UnityEngine;

public class IceBlockShatteredScript : MonoBehaviour {
	
	public AnimationClip iceBlockDissapearAnimation;
	
	// Use this for initialization
	void Start () {
		// get time of animation
		float time = iceBlockDissapearAnimation.length;
		// remove object after animation is done
		Invoke ("Die", time);
	}
	
	/// <summary>
	/// Removing from the list before Destroy keeps the list free of destroyed objects.
	/// </summary>
	void Die() {
		GameController.instance.iceBlocksShatteredList.Remove(gameObject);
		Destroy(gameObject);
	}
}
