/*
 * Horizontal-only on-screen joystick. Pressing or dragging moves the knob along the background's
 * local x axis, clamped to ±length. Releasing the pointer over the background snaps the knob back
 * to the centre. Value is the knob's x offset divided by length, so it runs from -1 to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Canvas2DirectionJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler {
	public Image joyBackground;
	public Image joyButton;
	public float length;

	public float Value {
		get {
			return joyButton.transform.localPosition.x / length;
		}
	}

	void Start() {
		// With raycasts off on the knob image, the knob does not catch the pointer events that
		// drive this component.
		joyButton.raycastTarget = false;
	}

	public void OnDrag (PointerEventData eventData) {
		Vector2 pos;
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle (joyBackground.rectTransform, eventData.position, eventData.pressEventCamera, out pos)) {
			// Example with length 50: a local x of 80 becomes 50 and -80 becomes -50. The y
			// coordinate is discarded, so the knob only ever slides sideways.
			if (Mathf.Abs(pos.x) > length)
				pos.x = Mathf.Sign(pos.x) * length;
			joyButton.transform.localPosition = new Vector3(pos.x, 0, 0);
		}
	}

	public void OnPointerDown (PointerEventData eventData) {
		OnDrag (eventData);
	}

	public void OnPointerUp (PointerEventData eventData) {
		Vector2 pos;
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle (joyBackground.rectTransform, eventData.position, eventData.pressEventCamera, out pos)) {
			joyButton.transform.localPosition = Vector3.zero;
		}
	}
}
