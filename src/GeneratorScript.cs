using UnityEngine;

public class GeneratorScript : MonoBehaviour {

	public GameObject[] spawnObjects;
	public GameObject spawnPoint;
	public GameObject gameController;
	
    private float timeTouched;
	public float delayForClickInSeconds;
	
	void touchDown() {
		timeTouched = Time.time;
	}
	
	void touchUp(bool hit) {
		// A press lasting exactly delayForClickInSeconds still counts as a tap.
		bool isLongClick = Time.time - timeTouched > delayForClickInSeconds;
		
		if (hit && !isLongClick) {
			// Create a new element if time between TouchDown and TouchUp events is not more than delayForClickInSeconds
			gameController.GetComponent<GameController>().AddElement(spawnObjects[Random.Range(0,spawnObjects.Length)], spawnPoint.transform.position, Quaternion.identity);
		}
	}
	
}
