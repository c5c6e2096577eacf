/*
 * Holds references to one creator slot's title text and its four action buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCreatorSlotPanelScript : MonoBehaviour
{

    public Text titleText;

    public Button createButton;
    public Button editButton;
    public Button labyrinthButton;
    public Button clearButton;
}
