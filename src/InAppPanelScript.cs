/*
 * Holds the panel's title and description texts and its two buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class InAppPanelScript : MonoBehaviour {
    public Text TitleText;
	public Text DescriptionText;
	
	public Button NotInterestedButton;
	public Button BuyButton;
}
