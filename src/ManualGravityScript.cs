/*
 * Lets the player set gravity by placing a pointer inside a circle around this object, and draws a
 * line from the center to the pointer. setGravity clamps the touched point to maxMagnitude and
 * turns the pointer's local offset into a gravity value. setPointer does the reverse from the
 * values stored in GameController. Each change also refreshes the gravity text.
 */
using UnityEngine;

public class ManualGravityScript : MonoBehaviour {
	public GameObject pointer;
	public GameObject center;
	public LineRenderer line;
	
	/// <summary>
	/// Radius of the pointer circle. A local offset of this length maps to gravityMultiplier.
	/// </summary>
	private float maxMagnitude = 1.2f;
	private float gravityMultiplier = 9.8f;
	
	void Start () {
		LineRendererSetup();
		setPointer();
	}
	
    private void touchDown() {     
		setGravity();
		LineRendererUpdate();
	}
    
    private void touchDragged() {
		setGravity();
		LineRendererUpdate();
	}
	
	private void setGravity() {		
		Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	
		Vector2 direction = mouse - transform.position;
		Ray2D ray = new Ray2D(transform.position, direction); 
		// A point outside the radius is moved onto the ray at exactly maxMagnitude, keeping its
		// direction. Example: a local x of 1.2 then gives 1.2 / 1.2 * 9.8 = 9.8.
		if (direction.sqrMagnitude > maxMagnitude*maxMagnitude) { 
		    mouse = ray.GetPoint(maxMagnitude); 
		}		
		// Keeps the pointer on the z = 0 plane instead of at the depth ScreenToWorldPoint returns.
		mouse.z = 0f;
		pointer.transform.position = mouse;
		
		GameController.instance.setManualGravity(pointer.transform.localPosition.x / maxMagnitude * gravityMultiplier, pointer.transform.localPosition.y / maxMagnitude * gravityMultiplier);
		GameController.instance.UICanvas.GetComponent<UIScript>().ManualGravityText.GetComponent<ManualGravityTextScript>().setText();
	}
	
	public void setPointer() {
		pointer.transform.localPosition = new Vector3(
			GameController.instance.manualGravityX / gravityMultiplier * maxMagnitude
			, GameController.instance.manualGravityY / gravityMultiplier * maxMagnitude, 0f);
		GameController.instance.UICanvas.GetComponent<UIScript>().ManualGravityText.GetComponent<ManualGravityTextScript>().setText();		
		LineRendererUpdate();
	}
	
	private void LineRendererSetup() {
		// The line's start is set only once, here. After that only point 1 follows the pointer.
		line.SetPosition (0, center.transform.position);
	    line.sortingLayerName = "foreground";
		line.sortingOrder = 31;
	}
	
	private void LineRendererUpdate() {
		line.SetPosition (1, pointer.transform.position);		
	}
}
