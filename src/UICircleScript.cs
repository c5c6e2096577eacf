using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class positions UICircle and arrow objects
/// </summary>
public class UICircleScript : MonoBehaviour {
	/// <summary>
	/// Set by SetObjectForEdit, which must run before UpdatePosition or dragging.
	/// </summary>
	private EditKinematicScript objChosenForEditScript;
	public GameObject objChosenForEdit;	//platform currently edited, artifactForArtifacts or artifactForReactions
	public bool isChosen;
	public GameObject arrowUp;
	public GameObject arrowDown;
	public GameObject arrowLeft;
	public GameObject arrowRight;
	
    //besides physical collider radius, a mystery number is added to radius of UICircle to make it look better
    //This mystery number is objectForArtifacts.standartDistaneToUICircle, Where objectForArtifacts is platformArtifact or reactionArtifact.
	//This communication of knowledge is a cohesion problem, but it shows so much better what is happening, it's worth sacrificing some OOP principles.

    //updates the position of the UICircle
	public void UpdatePosition() {
		float angle = objChosenForEditScript.getAngle();
		float distance = objChosenForEditScript.offsetForUICircle + objChosenForEditScript.standartDistanceToUICircle * objChosenForEditScript.getScale();
		// Adding 90 degrees places the circle perpendicular to the object's angle. At angle 0 it
		// sits straight above, at distance offsetForUICircle plus standartDistanceToUICircle times
		// scale.
		float offsetUICircleX = Mathf.Cos(angle * Mathf.Deg2Rad + 1.57079632f) * distance;
		float offsetUICircleY = Mathf.Sin(angle * Mathf.Deg2Rad + 1.57079632f) * distance;
		transform.position = new Vector3(objChosenForEdit.transform.position.x + offsetUICircleX, objChosenForEdit.transform.position.y + offsetUICircleY, transform.position.z);
	}
	//called from UIScript
	public void SetObjectForEdit(GameObject obj) {
		objChosenForEdit = obj;
		objChosenForEditScript = objChosenForEdit.GetComponent<EditKinematicScript>();

		// Rotation arrows appear only for rotatable objects, and scale arrows only when the scale
		// range is not a single value.
		arrowLeft.SetActive(objChosenForEditScript.canBeRotated);
		arrowRight.SetActive(objChosenForEditScript.canBeRotated);
		arrowDown.SetActive(objChosenForEditScript.minScale != objChosenForEditScript.maxScale);
		arrowUp.SetActive(objChosenForEditScript.minScale != objChosenForEditScript.maxScale);
		UpdatePosition();
		setRotation();
	}
    private void touchDown() {
        isChosen = true;
    }
    private void touchUp(bool hit) {
        isChosen = false;
    }
    /// <summary>
    /// Objects that cannot rotate lock the circle to the vertical line through the object. The
    /// radial distance is then clamped to offset plus minScale or maxScale times the standard
    /// distance. For example, offset 0.2, distance 1 and scales 0.5 to 2.5 give a range of 0.7 to
    /// 2.7.
    /// </summary>
    private void touchDragged() {  //move the UICircle when dragged
		
		Vector3 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		if (!objChosenForEditScript.canBeRotated) {
			touchPosition.x = objChosenForEdit.transform.position.x;
			// This vertical floor leaves out offsetForUICircle. The radial clamp below adds it
			// back.
			if (touchPosition.y - objChosenForEdit.transform.position.y < objChosenForEditScript.minScale * objChosenForEditScript.standartDistanceToUICircle) {
				touchPosition.y = objChosenForEdit.transform.position.y + objChosenForEditScript.minScale * objChosenForEditScript.standartDistanceToUICircle;
			}
		}
		Vector2 offset = touchPosition - objChosenForEdit.transform.position;
        Ray2D ray = new Ray2D(objChosenForEdit.transform.position, offset);
        //magnitude is a vectors length. vector(1, 1) will yield ~1.41421. maximum Unity scale values of objectForArtifacts/objectForReactions.localScale.x are 0.5 and 2.5.
		if (offset.magnitude > objChosenForEditScript.offsetForUICircle + objChosenForEditScript.maxScale * objChosenForEditScript.standartDistanceToUICircle) {
            touchPosition = ray.GetPoint(objChosenForEditScript.offsetForUICircle + objChosenForEditScript.maxScale * objChosenForEditScript.standartDistanceToUICircle);
		} else if (offset.magnitude < objChosenForEditScript.offsetForUICircle + objChosenForEditScript.minScale * objChosenForEditScript.standartDistanceToUICircle) {
            touchPosition = ray.GetPoint(objChosenForEditScript.offsetForUICircle + objChosenForEditScript.minScale * objChosenForEditScript.standartDistanceToUICircle);
		}
		touchPosition.z = 0;
		transform.position = touchPosition;

		setRotation();
		// Objects without a uiCircleMoved handler are allowed.
		objChosenForEdit.SendMessage("uiCircleMoved", new Vector2(transform.position.x, transform.position.y), SendMessageOptions.DontRequireReceiver);
	}
    public void setRotation() {
        // Rotates the circle so its local up axis points away from the edited object.
        float rot_z = Mathf.Atan2(objChosenForEdit.transform.position.y - transform.position.y, objChosenForEdit.transform.position.x - transform.position.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, rot_z + 90));
    }
}
