/*
 * Moves a box, bronze ball, tennis ball or small ice block that enters this trigger to the paired
 * teleport, stops it, and plays the Active animation at each end. The awaitsTeleportObject flag on
 * the receiving end stops the arrival from being sent straight back.
 */
using UnityEngine;

/// <summary>
/// Artifact script that teleports certain objects to the adjacentTeleport
/// </summary>
public class TeleportScript : MonoBehaviour {
    public GameObject adjacentTeleport;
	public bool awaitsTeleportObject;
	private GameObject whiteRing;

	void Awake() {
		whiteRing = transform.parent.Find("whiteRing").gameObject;
	}
	public void setColor(Color color) {
		if (color.a == 0) {
			whiteRing.SetActive(false);
		} else {
			whiteRing.SetActive(true);
		}
		whiteRing.GetComponent<SpriteRenderer>().color = color;
	}
	public Color getColor() {
		return whiteRing.GetComponent<SpriteRenderer>().color;
	}

    void OnTriggerEnter2D(Collider2D other) {
        if (adjacentTeleport != null) {
			if (other.gameObject.tag == "box" ||
				other.gameObject.tag == "bronzeBall" ||
                other.gameObject.tag == "tennisBall" ||
                other.gameObject.tag == "iceBlockSmall") {
                // Example: a box enters A and is moved onto B with B's flag set; B's trigger then
                // fires for the arrival, clears the flag and only animates, leaving the box at B.
                if (awaitsTeleportObject) {
				    awaitsTeleportObject = false;
                    transform.parent.gameObject.GetComponent<Animator>().SetTrigger("Active");
                } else {
                    other.gameObject.transform.position = adjacentTeleport.transform.position;
                    other.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2();
					adjacentTeleport.transform.Find("triggerObject").
					                 gameObject.GetComponent<TeleportScript>().awaitsTeleportObject = true;
                    transform.parent.gameObject.GetComponent<Animator>().SetTrigger("Active");
                }
            }
        }
    }
}
