/*
 * Lets the player edit a kinematic trap object while the controller's kinematic edit mode is on. A
 * touch selects the object, dragging moves it but only inside the background bounds, and moving
 * its UI circle sets the scale from the circle's distance and the angle from its direction. Scale
 * and angle reads and writes are routed by tag to PlatformResizeScript, GateScript, Cross or the
 * child EnergeticDoorButtonScript; for other tags getScale returns 1, getAngle returns 0 and the
 * setters do nothing. When the controller's auto snap is on, angles snap to multiples of 45
 * degrees within 5 degrees.
 */
using UnityEngine;

//Используется для получения значений переменных и их записи кинематических объектов в настройках ловушки: повдорот, масштаб (и соответственно, размер и длину), положение

public class EditKinematicScript : MonoBehaviour {

	/// <summary>
	/// Set only by touchDown in kinematic edit mode and cleared by touchUp; touchDragged moves the
	/// object only while it is set.
	/// </summary>
	bool isChosen = false;
	public bool canBeDragged = false;
	public float offsetForUICircle = 0f; //Когда мы вычисляем расстояние до UI круга, идет отсчет от его левого края, но не центра. Эта величина определяет смещение
	public float standartDistanceToUICircle;  //Расстояние, когда размер равен 1
	public float minScale; //мин масштаб
	public float maxScale; //макс масштаб
	public bool canBeRotated = false; //Можно ли вращать объект на самом деле
	public UICircleScript uiCircleScript; //UI круг, который есть у каждого кинематического объекта
	public GameObject gameController; //Контроллер игры
	private GameController gameControllerScript; //Контроллер игры
	private float prevAngle;

	void touchDown() {
		if (getGameControllerScript().isEditKinematicObjectsActive) {
			isChosen = true;
		}
	}

	void touchUp() {
		isChosen = false;
	}

	/// <summary>
	/// When gameControllerScript is null, the component is looked up on gameController again on
	/// every call.
	/// </summary>
	GameController getGameControllerScript() {
		if (gameControllerScript != null) return gameControllerScript;
		return gameController.GetComponent<GameController>();
	}

	void touchDragged() {
		if (isChosen && canBeDragged ) {
			Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Pointer positions outside the background are ignored, so the object stays at its
			// last valid position.
			if (getGameControllerScript().background.bounds.Contains(mousePosition)) {
				transform.position = mousePosition;
				if (uiCircleScript != null) {
					uiCircleScript.UpdatePosition();
				}
			}
		}
	}

	void uiCircleMoved(Vector2 uiCirclePosition) {
		//Считаем новый масштаб
		if (minScale != maxScale) { //И если объект может увеличиваться
			Vector2 uiCircleVector = uiCirclePosition - new Vector2(transform.position.x, transform.position.y);
			float myVectorMagnitude = uiCircleVector.magnitude;
			// Example with offset 0.5 and standard distance 2: a circle 3.5 units away gives
			// (3.5-0.5)/2 = 1.5, which is then clamped to minScale..maxScale.
			float newScale = (myVectorMagnitude - offsetForUICircle) / standartDistanceToUICircle;
			if (newScale < minScale) newScale = minScale;
			if (newScale > maxScale) newScale = maxScale;
			setScale(newScale);
		}
		//Считаем новый угол
		if (canBeRotated) {
			// Angle in degrees of the vector from the circle to the object, in the range
			// -180..180; a circle straight to the right of the object gives 180.
			float uiCircleAngle = Mathf.Atan2(transform.position.y - uiCirclePosition.y, transform.position.x - uiCirclePosition.x) * Mathf.Rad2Deg;
			setAngle(uiCircleAngle);
			prevAngle = uiCircleAngle;
		}
	}

	public float getAngle() {
		if (gameObject.tag == "platformWood" || gameObject.tag == "platformStone"
			|| gameObject.tag == "generator" || gameObject.tag == "icePlatform"
			|| gameObject.tag == "speedLine" || gameObject.tag == "speedLineOrange") {
			return gameObject.transform.rotation.eulerAngles.z;
		}
		if (gameObject.tag == "gate") {
			return gameObject.transform.rotation.eulerAngles.z + 90f;
		}
		if (gameObject.tag == "gateButton") {
			// The button's angle is not its transform rotation; it is derived from the number of
			// dots it activates.
			return transform.Find("triggerObject").GetComponent<EnergeticDoorButtonScript>().getAngle();
		}
		return 0;
	}

	public void setAngle(float angle) {
		if (gameObject.tag == "platformWood" || gameObject.tag == "platformStone" || gameObject.tag == "icePlatform" 
			|| gameObject.tag == "speedLine" || gameObject.tag == "speedLineOrange" 
			|| gameObject.tag == "generator" || gameObject.tag == "gate") { // ПОВОРОТ ОБЪЕКТА
			// -90 - 180 ниже - это чтобы он стоял лицом к линии
			if (GameController.instance.isAutoSnap) {
				// Example: 87 has remainder 42, which is within 5 of 45, so it becomes 90; 47 has
				// remainder 2, so it becomes 45; -88 becomes -90.
				angle = autoSnap(angle, 45, 5, true, true);
			}
			uiCircleScript.UpdatePosition();
			uiCircleScript.setRotation();
		}
		if (gameObject.tag == "platformWood" || gameObject.tag == "platformStone") { // Для деревяшки и камня определяем высоту и ширину
			gameObject.GetComponent<PlatformResizeScript>().setAngle(angle);
		}
		// The cross tag is set here without auto snap or a UI circle refresh, because it is not in
		// the tag list above.
		if (gameObject.tag == "generator" || gameObject.tag == "icePlatform" || gameObject.tag == "speedLine" || gameObject.tag == "speedLineOrange" || gameObject.tag == "cross") {
			// Example: a snapped angle of 90 gives a z rotation of -180.
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle - 90 - 180));
		}
		if (gameObject.tag == "gate") {
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
		}
		if (gameObject.tag == "gateButton") {
			transform.Find("triggerObject").GetComponent<EnergeticDoorButtonScript>().setAngle(angle);
		}
	}

	/// <summary>
	/// Snaps the absolute value and then restores the sign, so snapping is symmetric around zero.
	/// Without isRepeat it snaps only to snapTargetValue itself or to 0; with isRepeat it snaps to
	/// the nearest multiple of snapTargetValue.
	/// </summary>
	public float autoSnap(float value, float snapTargetValue, float deltaValue, bool isZeroValueTarget, bool isRepeat) { // snapTargetValue и deltaValue всегда должны быть положительными
		float result = value;

		bool isNegative = false;
		if (result < 0) {
			isNegative = true;
			result = result * (-1);
		}

		if (!isRepeat) {
			// Example with target 45 and delta 5: 43 becomes 45, and 3 becomes 0 when
			// isZeroValueTarget is set.
			if (Mathf.Abs(result - snapTargetValue) <= deltaValue) {
				result = snapTargetValue;
			} else
			if (isZeroValueTarget && Mathf.Abs(result) <= deltaValue) {
				result = 0;
			}
		} else
		if (Mathf.Abs(result % snapTargetValue - snapTargetValue) <= deltaValue) {
			// The remainder is just below a multiple, so the value moves up to the next one: 132
			// with target 45 gives 2*45+45 = 135.
			result = (int)(result / snapTargetValue) * snapTargetValue + snapTargetValue;
		} else
		if (isZeroValueTarget && Mathf.Abs(result % snapTargetValue) <= deltaValue) {
			// The remainder is just above a multiple, so the value moves down to it: 138 gives
			// 3*45 = 135.
			result = (int)(result / snapTargetValue) * snapTargetValue;
		}

		if (isNegative) {
			result = result * (-1);
		}

		return result;
	}

	public void addAngle(float angleDiff) {
		if (gameObject.tag == "cross") {
			// Only a cross reacts, and the difference is added to its current z rotation.
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, gameObject.transform.rotation.eulerAngles.z + angleDiff));
		}
	}

	public float getScale() {
		if (gameObject.tag == "platformWood" || gameObject.tag == "platformStone") {
			return gameObject.GetComponent<PlatformResizeScript>().getScale();
		}
		if (gameObject.tag == "gate") {
			return gameObject.GetComponent<GateScript>().getScale();
		}
		if (gameObject.tag == "cross") {
			return gameObject.GetComponent<Cross>().getScale();
		}
		return 1;
	}

	public void setScale(float scale) {
		if (gameObject.tag == "platformWood" || gameObject.tag == "platformStone") {
			gameObject.GetComponent<PlatformResizeScript>().setScale(scale);
		}
		if (gameObject.tag == "gate") {
			gameObject.GetComponent<GateScript>().setScale(scale);
		}
		if (gameObject.tag == "cross") {
			gameObject.GetComponent<Cross>().setScale(scale);
		}
	}
}
