/*
 * Controls a gate whose barrier child is shown or hidden by door buttons and whose height can be
 * scaled. Awake finds the three child parts by name. triggerDoor(true) hides the barrier, while
 * triggerDoor(false) defers to SetDoorState, which shows it only when no listed button reports
 * active.
 */
using System.Collections.Generic;
using UnityEngine;

public class GateScript : MonoBehaviour {

	private GameObject energeticPart;
	private GameObject energeticPartUp;
	private GameObject energeticPartDown;
	
	private float upPartInitialY;
	private float downPartInitialY;
	
	public List<GameObject> doorButtonList = new List<GameObject>();
	
	// Use this for initialization
	void Awake () {
	    foreach (Transform t in transform) {
            if (t.gameObject.name == "gateEnergeticPart")
                energeticPart = t.gameObject;
            if (t.gameObject.name == "gateSidePartUp")
                energeticPartUp = t.gameObject;
            if (t.gameObject.name == "gateSidePartDown")
                energeticPartDown = t.gameObject;
        }
        upPartInitialY = 0.8f;
        downPartInitialY = -0.8f;
	}
	
	public void triggerDoor(bool open) {
		if (open) {
			if (energeticPart.activeSelf) {
				energeticPart.SetActive(false);
			}
		} else {
			SetDoorState();
		}
	}
	
	/// <summary>
	/// An empty doorButtonList leaves thisState true, so the barrier is shown.
	/// </summary>
	public void SetDoorState() {
		bool thisState = true;
		foreach (GameObject btn in doorButtonList) {
			if (btn.GetComponentInChildren<EnergeticDoorButtonScript>().isActive()) {
				thisState = false;
				break;
			}
		}
		
		if (thisState) {
			energeticPart.SetActive(true);
		} else {
			energeticPart.SetActive(false);
		}
	}
	
	/// <summary>
	/// Stretches the barrier vertically and moves the side parts so they stay at its ends: scale 2
	/// puts them at y 1.6 and -1.6.
	/// </summary>
	public void setScale(float scale) {
		energeticPart.transform.localScale = new Vector3(1.0f, scale, 1.0f);
		energeticPartUp.transform.localPosition = new Vector3(0.0f, upPartInitialY*scale, 0.0f);
		energeticPartDown.transform.localPosition = new Vector3(0.0f, downPartInitialY*scale, 0.0f);
	}
	
	public float getScale() {
		return energeticPart.transform.localScale.y;
	}
}
