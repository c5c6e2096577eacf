/*
 * On Start, sets the panel's message text and both button labels from L's fields; setStrings can
 * be called again to refresh them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FailedLoadSettingsPanelScript : MonoBehaviour {
	public Text FailedLoadText;
	public Button TryLoadAgainButton;
	public Button CreateNewSettingsButton;

	void Start() {
		setStrings();
	}

	public void setStrings() {
		FailedLoadText.text = L.failedLoadSettings;
		TryLoadAgainButton.GetComponentInChildren<Text>().text = L.tryAgain;
		CreateNewSettingsButton.GetComponentInChildren<Text>().text = L.createNewSettingsStr;
	}
}
