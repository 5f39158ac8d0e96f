// Stands in for NGUI's layout parts: UIScrollView, UIDragScrollView, UIGrid, UICenterOnChild
// and UISlider.
using UnityEngine;
using UnityEngine.Events;

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical }
    public Movement movement = Movement.Horizontal;

    // How far the content has been scrolled (world units) from where it was placed.
    public Vector3 scrolled;

    public void MoveAbsolute(Vector3 delta)
    {
        if (movement == Movement.Horizontal) delta = new Vector3(delta.x, 0f, 0f);
        else delta = new Vector3(0f, delta.y, 0f);
        transform.position += delta;
        scrolled += delta;
    }

    public void ResetPosition()
    {
        MoveAbsolute(-scrolled);
    }
}

// Holds the scroll view its item's drags would scroll; no drag input reaches it here.
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;

    // Lays the children out in cells from the grid's origin, right and down, in child order.
    public void Reposition()
    {
        int x = 0, y = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (maxPerLine > 0 && ++x >= maxPerLine) { x = 0; y++; }
            else if (maxPerLine <= 0) x++;
        }
    }

    public Transform GetChild(int index)
    {
        return transform.GetChild(index);
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);
    public OnCenterCallback onCenter;

    public GameObject centeredObject { get; private set; }

    // Scrolls the scroll view above this object so that target sits at the view's centre.
    public void CenterOn(Transform target)
    {
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        if (sv != null) sv.MoveAbsolute(sv.transform.position - sv.scrolled - target.position);
        centeredObject = target.gameObject;
        if (onCenter != null) onCenter(centeredObject);
    }
}

public class UISlider : MonoBehaviour
{
    public UnityEvent onChange = new UnityEvent();
    private float mValue = 1f;

    public float value { get { return mValue; } }

    public void Set(float newValue, bool notify)
    {
        newValue = Mathf.Clamp01(newValue);
        if (newValue == mValue) return;
        mValue = newValue;
        if (notify) onChange.Invoke();
    }
}
