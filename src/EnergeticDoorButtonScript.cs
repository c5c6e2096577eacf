/*
 * Acts as a pressure button: while a bronze or tennis ball is in its trigger it lights
 * numberOfDotsToActivate dots and opens the linked gate. After the ball leaves, the dots go out
 * one by one and the gate closes when the last one goes out. The dot count is also exposed as a
 * percentage and as an angle, so the edit handle can set it.
 */
using UnityEngine;

public class EnergeticDoorButtonScript : MonoBehaviour {
	[Range(1, 12)]
	public int numberOfDotsToActivate;
	public float deltaForOneDotInSeconds; 
	public GameObject[] dots;
	private int activeDots = 0;
	private float timeForDotsBeingActive;
	public GateScript gate;

	// Update is called once per frame
	void Update () {
		if (activeDots > 0) {
			timeForDotsBeingActive -= Time.deltaTime;
			// Example with 3 dots and 1 second each: the timer starts at 3, and dot 2 goes out at
			// 2, dot 1 at 1 and dot 0 at 0, closing the gate after 3 seconds. OnTriggerStay2D
			// restarts the timer while a ball stays.
			if (timeForDotsBeingActive <= (activeDots - 1) * deltaForOneDotInSeconds) {
				activeDots--;
				dots[activeDots].SetActive(false);
				if (activeDots == 0 && gate != null) {
					gate.triggerDoor(false);
				}
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.tag == "bronzeBall" || other.gameObject.tag == "tennisBall") {
			activateButton();
		}
	}

	void OnTriggerStay2D(Collider2D other) {
		if (other.gameObject.tag == "bronzeBall" || other.gameObject.tag == "tennisBall") {
			activateButton();
		}
	}

	public bool isActive() {
		return activeDots > 0;
	}

	void activateButton() {
		activeDots = numberOfDotsToActivate;
		timeForDotsBeingActive = activeDots * deltaForOneDotInSeconds;
		foreach (GameObject dot in dots) {
			dot.SetActive(false);
		}
		for (int i = 0; i < activeDots; i++) {
			dots[i].SetActive(true);
		}
		if (gate != null) {
			gate.triggerDoor(true);
		}
	}

	public float getPercentOfDotsToActivate() {
		// The half-dot offset makes the value round-trip: 3 of 12 dots gives 2.5/12, and
		// setNumberOfDotsFromPercentage turns that back into (int)2.5+1 = 3.
		return (numberOfDotsToActivate - 0.5f)/dots.Length;
	}

	public void setNumberOfDotsFromPercentage(float percentage) {
		if (percentage < 0) {
			numberOfDotsToActivate = 1;
		} else if (percentage >= 1) {
			numberOfDotsToActivate = dots.Length;
		} else {
			numberOfDotsToActivate = ((int)(percentage*dots.Length) + 1);
		}
	}

	public float getAngle() { // Это формула для angle. Обратная формула - в setAngle
		// Example with 12 dots: 3 dots give -2*30 = -60 degrees.
		return -(numberOfDotsToActivate-1)*(360f/dots.Length);
	}
	public void setAngle(float angle) {
		// Example with 12 dots: angle 210 gives 60/30+1 = 3 dots. The button is activated at once
		// so the new count is visible.
		numberOfDotsToActivate = (int)(normalizeAngle(270f-angle) / (360f/dots.Length) + 1f);
		activateButton();
	}
	/// <summary>
	/// Wraps by only one turn, so only inputs from -360 up to 720 end in 0..360.
	/// </summary>
	float normalizeAngle(float angle) {
		if (angle < 0) {
			angle += 360f;
		}
		if (angle >= 360f) {
			angle -= 360f;
		}
		return angle;
	}
}
