/*
 * Forwards single clicks on a creator slot button to m_callbackSingleClick with the slot index
 * assigned by ActivateMenuCreatorSlots; other click counts are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuCreatorSlotButtonScript : MonoBehaviour, IPointerClickHandler
{

    public SingleClickCallback m_callbackSingleClick;
    public int index;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.clickCount == 1)
        {
            m_callbackSingleClick(index);
            eventData.clickCount = 0;
        }
    }

    public delegate void SingleClickCallback(int index);
	
}
