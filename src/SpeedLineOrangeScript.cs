using UnityEngine;

/// <summary>
/// Artifact script that pushes objects through it along it's local x-axis
/// </summary>
public class SpeedLineOrangeScript : MonoBehaviour {
    public float forceMagnitude;

	void OnTriggerStay2D(Collider2D other) {
		Rigidbody2D otherRb = other.gameObject.GetComponent<Rigidbody2D>();
		if (otherRb != null) {
			// Multiplying by mass gives every body the same acceleration along the local x axis,
			// applied on each physics step while it overlaps.
			otherRb.AddForce(transform.right * forceMagnitude * otherRb.mass);
		}
	}
}
