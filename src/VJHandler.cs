/*
 * Turns pointer input on a UI image into an on-screen joystick. The pointer position inside the
 * container becomes a direction no longer than one unit. That direction is published as the
 * Horizontal and Vertical axes of CrossPlatformInputManager and also moves the child knob image. A
 * press acts like a drag at that point, and a release zeroes both axes and recenters the knob.
 * Start must run before any pointer event, because it looks up both images.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class VJHandler : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    private Image jsContainer;
    private Image joystick;

    public Vector3 InputDirection;  

	// Use this for initialization
	void Start ()
    {
        jsContainer = GetComponent<Image>();
        joystick = transform.GetChild(0).GetComponent<Image>();
        InputDirection = Vector3.zero;	
	}

    public void OnDrag(PointerEventData ped)
    {
        Vector2 position = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(jsContainer.rectTransform, ped.position, ped.pressEventCamera, out position);

        position.x = position.x / jsContainer.rectTransform.sizeDelta.x;
        position.y = position.y / jsContainer.rectTransform.sizeDelta.y;

        // Example with pivot 0 and a 200 by 200 container: local point (150, 50) normalizes to
        // (0.75, 0.25) and maps to (0.5, -0.5). Its length is about 0.71, so the next step keeps
        // it unclamped.
        float x = (jsContainer.rectTransform.pivot.x == 1) ? position.x * 2 + 1 : position.x * 2 - 1;
        float y = (jsContainer.rectTransform.pivot.y == 1) ? position.y * 2 + 1 : position.y * 2 - 1;

        InputDirection = new Vector3(x, y, 0);
        InputDirection = (InputDirection.magnitude > 1) ? InputDirection.normalized : InputDirection;
        CrossPlatformInputManager.SetAxis("Horizontal", InputDirection.x);
        CrossPlatformInputManager.SetAxis("Vertical", InputDirection.y);

        // The knob moves at most a third of the container size from its anchor, so (0.5, -0.5) in
        // that container puts it at about (33, -33).
        joystick.rectTransform.anchoredPosition = new Vector3(InputDirection.x * (jsContainer.rectTransform.sizeDelta.x / 3), InputDirection.y * jsContainer.rectTransform.sizeDelta.y / 3);
    }

    public void OnPointerDown(PointerEventData ped)
    {
        OnDrag(ped);
    }

    public void OnPointerUp(PointerEventData ped)
    {
        InputDirection = Vector3.zero;
        CrossPlatformInputManager.SetAxis("Horizontal", 0f);
        CrossPlatformInputManager.SetAxis("Vertical", 0f);
        joystick.rectTransform.anchoredPosition = Vector3.zero;
    }
}
