using UnityEngine;
using UnityEngine.EventSystems; //<- important!

/// <summary>
/// Tells a single click from a double click by timing separate clicks, not by the event's
/// clickCount.
/// </summary>
public class fbDirectoryListItemScript : MonoBehaviour, IPointerClickHandler {

	public int index;

	public delegate void DoubleClickCallback(int index);
	public DoubleClickCallback m_callbackDoubleClick;

	public delegate void SingleClickCallback(int index);
	public SingleClickCallback m_callbackSingleClick;

	float time;
	/// <summary>
	/// Seconds allowed between two clicks for them to count as a double click.
	/// </summary>
	float doubleClickMaxDelay = 1;
	 

	//When you click the button, this method is triggered, and checks how many times the user has hit the button i.e. clickCount
	public void OnPointerClick(PointerEventData eventData)   {  

		if (eventData.clickCount == 1) {			

			if (Time.time - time <= doubleClickMaxDelay)  {
				
				// Both callbacks must be assigned; invoking a null delegate throws.
				m_callbackDoubleClick (index); 
				// Resetting time stops a third quick click from firing a second double click.
				time = 0;
			} else {
				
				m_callbackSingleClick (index);
				time = Time.time;
			} 
	        
	        
	        // Clearing the count lets the next click arrive as 1 and reach the timing check.
	        eventData.clickCount = 0;            
		}
	}
}
