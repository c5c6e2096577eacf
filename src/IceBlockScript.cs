/*
 * Breaks an ice block when a box or ball hits it hard enough. If the impact energy exceeds
 * kineticEnergyBreak, it spawns and tracks a shattered copy, gives the hitter back its last-frame
 * velocity and removes the block through the game controller.
 */
using UnityEngine;

public class IceBlockScript : MonoBehaviour {

	public GameObject gameController;
	public float kineticEnergyBreak;
    public GameObject iceBlockShatteredObj;
	
	void OnCollisionEnter2D(Collision2D coll) {
		if (coll.gameObject.tag == "box" || coll.gameObject.tag == "bronzeBall" || coll.gameObject.tag == "tennisBall") {
			if (KineticEnergy(coll.gameObject.GetComponent<Rigidbody2D>(), coll) > kineticEnergyBreak) {
	
                GameObject iceBlockShattered = Instantiate(iceBlockShatteredObj, transform.position, transform.rotation);
				GameController.instance.iceBlocksShatteredList.Add(iceBlockShattered);

                coll.gameObject.GetComponent<Rigidbody2D>().velocity = coll.gameObject.GetComponent<VelocityLastFrameScript>().lastVelocity; // so as to keep velocity on impact
                gameController.GetComponent<GameController>().RemoveObject(gameObject);
                
			}
		}
	}
	
	/// <summary>
	/// Uses the other body's mass and its collider's bounciness: mass 2, relative speed 3 and
	/// bounciness 0.5 give 0.5*2*9*0.5 = 4.5.
	/// </summary>
	public static float KineticEnergy(Rigidbody2D rb, Collision2D coll) {
        return 0.5f * rb.mass * coll.relativeVelocity.sqrMagnitude * (1 - coll.gameObject.GetComponent<Collider2D>().sharedMaterial.bounciness) ;  
    }
}
