using UnityEngine;

public class DragDynamicScript : MonoBehaviour {
	public SpringJoint2D spring;

	[Range(0.005f, 1000000f)]
	public float distance;
	[Range(0f, 1f)]
	public float dampingRatio;
	[Range(0.005f, 1000000)]
	public float frequency;

	public GameController gameControllerScript;

	// Use this for initialization
	void Awake () {
		// The joint is created at runtime from the inspector values and starts disabled. It is
		// enabled only while the object is being pulled.
		spring = gameObject.AddComponent<SpringJoint2D>();
		spring.dampingRatio = dampingRatio;
		spring.distance = distance;
		spring.frequency = frequency;
		// Without this, Unity would recompute the distance from the current positions and ignore
		// the inspector value.
		spring.autoConfigureDistance = false;
		spring.connectedAnchor = gameObject.transform.position;
		spring.enabled = false;
	}

	void touchDown() { //если мы не в режиме управления кинематическими объектами, то вызывается всегда
		if (gameControllerScript.isEditDynamicObjectsActive) { //включаем пружину
			Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// The anchor is moved to the touch point before enabling, so the spring never pulls
			// toward a stale anchor.
			spring.connectedAnchor = mousePosition;
			spring.enabled = true;
		}
	}
	void touchDragged() {
		if (spring.enabled) {
			Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			spring.connectedAnchor = mousePosition;
		}
	}
	void touchUp(bool hit) { //если мы не в режиме управления кинематическими объектами, то вызывается всегда, даже если touchUp сработал вне коллайдера
		// This always releases the spring, even if the drag was never started in dynamic edit
		// mode.
		spring.enabled = false;
	}
}
