using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An on-screen pedal or arrow: pressing is true between pointer down and up.
/// </summary>
public class RCCUIController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public bool pressing;

	public void OnPointerDown(PointerEventData eventData)
	{
		pressing = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		pressing = false;
	}
}
