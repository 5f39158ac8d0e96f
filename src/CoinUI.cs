using UnityEngine;

/// <summary>
/// The coin widget: the counter, its button collider and its dimming during the tutorial.
/// </summary>
public class CoinUI : MonoBehaviour
{
    public CoinShowUI coinShow;
    public BoxCollider coinButton;
    public UIWidget[] widgets;

    public void SetClick(bool click)
    {
        coinButton.enabled = click;
    }

    public void FadeCoin()
    {
        foreach (UIWidget wgt in widgets)
        {
            wgt.alpha = 80f / 255f;
        }
        SetClick(false);
    }

    public void UnFadeCoin()
    {
        foreach (UIWidget wgt in widgets)
        {
            wgt.alpha = 1f;
        }
        SetClick(true);
    }
}
