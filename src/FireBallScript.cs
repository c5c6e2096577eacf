using UnityEngine;

/// <summary>
/// Artifact script that burns a bronze ball touching the fire ball, leaving an explosion
/// </summary>
public class FireBallScript : MonoBehaviour {
	public GameObject explosion;

	void OnCollisionEnter2D(Collision2D coll) {
		if (coll.gameObject.tag == "bronzeBall") {
			Instantiate(explosion, coll.gameObject.transform.position, Quaternion.identity);
			GameController.instance.RemoveObject(coll.gameObject);
		}
	}
}
