using UnityEngine;

/// <summary>
/// The scene's shop entry point: coin widget, booster shop and hero offer.
/// </summary>
public class ShopAllUI : MonoBehaviour
{
    public static ShopAllUI instance;

    public CoinUI coinUI;
    public ShopBoosterUI boosterUI;
    public SaleOffUI saleOffUI;

    void Awake()
    {
        instance = this;
    }

    public void ShowShopAll()
    {
        boosterUI.PreStart();
    }

    public void DirectShowShopHero()
    {
        saleOffUI.ShowPanel(true);
    }
}
