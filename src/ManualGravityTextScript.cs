/*
 * Shows manual gravity as its magnitude and its x and y parts to two decimals. Example: x 3 and y
 * 4 show as 5.00 (x = 3.00; y = 4.00).
 */
using UnityEngine;
using UnityEngine.UI;

public class ManualGravityTextScript : MonoBehaviour {
	
	void Start () {
		setText();
	}
	
	public void setText() {
		GetComponent<Text>().text = L.gravityForce + " = " 
			+ new Vector2(GameController.instance.manualGravityX, GameController.instance.manualGravityY).magnitude.ToString("F2") 
			+ " (x = "
			+ GameController.instance.manualGravityX.ToString("F2")
			+ "; y = "
			+ GameController.instance.manualGravityY.ToString("F2")
			+ ")";
	}
}
