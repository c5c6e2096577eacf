using UnityEngine;

/// <summary>
/// Marks the about panel; the menu opens and destroys it, nothing is called on it.
/// </summary>
public class AboutPanelScript : MonoBehaviour {
}
