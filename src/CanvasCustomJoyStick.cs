/*
 * Two-axis on-screen joystick. The knob follows the pointer inside a circle of the given radius
 * around the background's local origin. It returns to centre on release over the background, and
 * also on enable and disable. RawValue exposes the knob's offset in canvas units and lets other
 * code place the knob under the same circular clamp. Value divides that offset by radius, so each
 * axis lies between -1 and 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CanvasCustomJoyStick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler {
    public Image joyBackground;
    public Image joyButton;
    public float radius;

    public Vector2 RawValue {
        get {
            return joyButton.transform.localPosition;
        }
        set {
            // The clamp scales the vector by length and keeps its direction: (30, 40) with radius
            // 25 has magnitude 50 and becomes (15, 20).
            if (value.magnitude > radius)
                value = value.normalized * radius;
            joyButton.transform.localPosition = value;
        }
    }

    public Vector2 Value {
        get {
            Vector2 v = joyButton.transform.localPosition;
            // Dividing by radius normalizes the offset: with radius 100, a knob at (50, -100)
            // reads as (0.5, -1).
            v.x *= 1.0f / radius;
            v.y *= 1.0f / radius;
            return v;
        }
    }

    void Start () {
        joyButton.raycastTarget = false;
    }

    void Update () {

    }

    void OnEnable () {
        // Controller keeps reading and writing this joystick even while it is hidden, so resetting
        // on enable and disable stops a stale offset from carrying over.
        joyButton.transform.localPosition = Vector2.zero;
    }

    void OnDisable () {
        joyButton.transform.localPosition = Vector2.zero;
    }

    public void OnDrag (PointerEventData eventData) {
        Vector2 pos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle (joyBackground.rectTransform, eventData.position, eventData.pressEventCamera, out pos)) {
            if (pos.magnitude > radius)
                pos = pos.normalized * radius;
            joyButton.transform.localPosition = pos;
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
