using UnityEngine;
using UnityEngine.EventSystems; //<- important!
using UnityEngine.UI;

public class fbNavigationButton : MonoBehaviour, IPointerClickHandler {

	public string path;
	public Text text;
	public delegate void ClickedCallback(string path);
	public ClickedCallback m_callback;

	//When you click the button, this method is triggered, and checks how many times the user has hit the button i.e. clickCount
	public void OnPointerClick(PointerEventData eventData)   {  

		// Only the first click of a sequence triggers the callback. m_callback must be set.
		if (eventData.clickCount == 1) {
			
			m_callback (path);
			
		}
	}
}
