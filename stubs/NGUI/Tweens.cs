// Stands in for NGUI's tweens: UITweener plays a 0..1 factor over duration seconds,
// forward or in reverse, once; TweenPosition/Scale/Rotation/Alpha apply it to their object.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    private float factor;
    private float direction = 1f;

    void Update()
    {
        factor = Mathf.Clamp01(factor + (duration > 0f ? Time.deltaTime / duration : 1f) * direction);
        OnUpdate(factor);
        if (factor == (direction > 0f ? 1f : 0f)) enabled = false;
    }

    public void ResetToBeginning()
    {
        factor = direction > 0f ? 0f : 1f;
        OnUpdate(factor);
    }

    public void PlayForward() { Play(1f); }

    public void PlayReverse() { Play(-1f); }

    private void Play(float dir)
    {
        direction = dir;
        enabled = true;
    }

    protected abstract void OnUpdate(float f);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

// Angles are interpolated as Euler angles, so 0 to 360 makes a full turn.
public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, f)); }
}

// Fades the UIWidget on the same object, else its UIPanel.
public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void OnUpdate(float f)
    {
        float a = Mathf.Lerp(from, to, f);
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.alpha = a;
        else
        {
            UIPanel p = GetComponent<UIPanel>();
            if (p != null) p.alpha = a;
        }
    }
}
