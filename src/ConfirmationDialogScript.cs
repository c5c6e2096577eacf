using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the dialog's texts and its two buttons; the caller sets their texts and listeners.
/// </summary>
public class ConfirmationDialogScript : MonoBehaviour {
	public Text titleText;
	public Text descriptionText;
	public Button cancelButton;
	public Button yesButton;

	/// <summary>
	/// Clearing the controller's reference lets the next dialog open.
	/// </summary>
	public void Close() {
		GameController.instance.confirmationDialogScript = null;
		Destroy(gameObject);
	}
}
