/*
 * Spins the cross every physics step at rotationSpeed and converts that speed to and from a scale
 * value, so the edit handle that resizes other objects can set the cross's speed instead. The
 * scale range comes from the EditKinematicScript on the same object: negative speeds map into its
 * lower half and positive speeds into its upper half. setScale inverts getScale, rounds to
 * incrementSpeedStep and shows a toast only when the speed actually changes.
 */
using UnityEngine;

// Скрипт для перекрестий, которые задают начальные параметры жестов
public class Cross : MonoBehaviour {

	public float rotationSpeed; // Изначальная скоростьвращения крестика
	public GameObject crossBackgroundObject;

	private SpriteRenderer crossBackgroundRenderer;
	private Rigidbody2D rb;
	private EditKinematicScript editKinScript;
	public float minSpeed;
	public float maxSpeed;
	public float incrementSpeedStep;

	public GameController gameControllerScript;

	void Awake() {
		crossBackgroundRenderer = crossBackgroundObject.GetComponent<SpriteRenderer>();
		rb = GetComponent<Rigidbody2D>();
		editKinScript = GetComponent<EditKinematicScript>();
	}

	void Update() {
		crossBackgroundRenderer.transform.rotation = Quaternion.identity;
	}

	// Изменение положения крестика
	void FixedUpdate() {
		// Time.deltaTime inside FixedUpdate gives the fixed step, so rotationSpeed is in degrees
		// per second.
		transform.Rotate(new Vector3(0, 0, rotationSpeed * Time.deltaTime));
	}

	public float getScale() {
		float result = 1;
		if (rotationSpeed < 0) {
			// Example with minSpeed 10, maxSpeed 100 and scale range 0..2: speed -55 gives
			// (45/90)+0 = 0.5, and speed 55 gives (45/90)+1 = 1.5.
			result = ((rotationSpeed + maxSpeed) / Mathf.Abs(maxSpeed-minSpeed)) + editKinScript.minScale;
		} else {
			result = ((rotationSpeed - minSpeed) / Mathf.Abs(maxSpeed-minSpeed)) + (editKinScript.minScale + (editKinScript.maxScale - editKinScript.minScale)/2);
		}
		return result;
	}
	public void setScale(float scale) {
		float rotationSpeedTemp = rotationSpeed;
		if (scale < editKinScript.minScale + (editKinScript.maxScale - editKinScript.minScale) / 2) {
			// Inverse of getScale: with the same numbers, scale 0.5 gives -(100-90*0.5) = -55. A
			// scale above maxScale leaves the speed as it was before rounding.
			rotationSpeedTemp = -(maxSpeed - Mathf.Abs(maxSpeed-minSpeed) * (scale - editKinScript.minScale));
		}
		else if (scale <= editKinScript.maxScale) {
			rotationSpeedTemp = minSpeed + Mathf.Abs(maxSpeed-minSpeed) * (scale - (editKinScript.minScale + (editKinScript.maxScale - editKinScript.minScale) / 2));
		}
		// Округление значения скорости
		rotationSpeedTemp = Mathf.Round(rotationSpeedTemp / incrementSpeedStep) * incrementSpeedStep;
		if (rotationSpeedTemp != rotationSpeed) {
			rotationSpeed = rotationSpeedTemp;
			Toast.Show(L.rotationSpeed + " = " + rotationSpeed); // Show toast message
		}
	}

}
