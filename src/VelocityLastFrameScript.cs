/*
 * Stores the attached Rigidbody2D's velocity once per physics step for other scripts.
 */
using UnityEngine;

public class VelocityLastFrameScript : MonoBehaviour {
	public Vector2 lastVelocity;
	
	private Rigidbody2D rb;
	
	void Start () {
		rb = GetComponent<Rigidbody2D>();
	}
	
	void FixedUpdate () {
		lastVelocity = rb.velocity;
	}
}
