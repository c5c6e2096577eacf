/*
 * Holds references to the level grid and its scrollbar.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelsPanelScript : MonoBehaviour {
	public GameObject gridWithItems;
	public Scrollbar scrollBar;
	
}
