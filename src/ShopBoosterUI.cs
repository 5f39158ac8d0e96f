/*
 * Runs the booster shop panel. ShowShop stores a price multiplier, shows the panel, fills four
 * booster slots with owned counts and scaled prices, and selects the heal slot by default. The
 * selector and selectingbItem fields track the current selection, so only one highlight is on and
 * SetLanguage can redraw its description. BuyBooster spends coins, adds one to the matching count
 * in GameData, refreshes that slot and, when a gameplay controller exists, the in-game booster
 * display.
 */
using UnityEngine;

public class ShopBoosterUI : MonoBehaviour
{
	public BoosterItem healItem;
	public BoosterItem shieldItem;
	public BoosterItem killItem;
	public BoosterItem weaponItem;

	public UILabel lbDesc;
	public UILabel lbBack;
	GameObject selector;

	public GameObject shopBooster;

	BoosterItem selectingbItem;

	/// <summary>
	/// Price multiplier set by ShowShop and applied to every slot price.
	/// </summary>
	float pricediscount = 1f;

	public void PreStart()
	{
		SetLanguage();
		ShowShop(1f);
		shopBooster.GetComponent<UIPanel>().alpha = 1f;
	}

	public void SetLanguage()
	{
		lbBack.text = GameData.instance.usingLanguage["back"].Value;
		// Stays null until the first SelectBooster call, so only the back label is set then.
		if (selectingbItem != null)
		{
			lbDesc.text = "[b]" + selectingbItem.boosterDesc;
		}
	}

	public void ShowBoostersAmount()
	{
		// Casting to int truncates the scaled price, for example 99 * 0.75 = 74.25 shows as 74.
		healItem.SetItem(0, GameData.instance.HealBooster, (int)(GameData.instance.GetBoosterPrice(0) * pricediscount), this);
		shieldItem.SetItem(1, GameData.instance.ShieldBooster, (int)(GameData.instance.GetBoosterPrice(1) * pricediscount), this);
		killItem.SetItem(2, GameData.instance.BuffBooster, (int)(GameData.instance.GetBoosterPrice(2) * pricediscount), this);
		weaponItem.SetItem(3, GameData.instance.WeaponBooster, (int)(GameData.instance.GetBoosterPrice(3) * pricediscount), this);
	}

	public void ShowShop(float pricediscount)
	{
		this.pricediscount = pricediscount;
		shopBooster.SetActive(true);
		ShowBoostersAmount();
		lbDesc.text = string.Empty;
		SelectBooster(healItem.boosterDesc, healItem.selector, healItem);
		// Opening the shop during gameplay cancels the CountGameTime invoke.
		if (GameplayController.instance != null)
			GameplayController.instance.CancelInvoke("CountGameTime");
	}

	public void SelectBooster(string desc, GameObject newselector, BoosterItem bitem)
	{
		// Hides the previous highlight before the new one is shown. The first call has no previous
		// highlight.
		if (selector != null)
			selector.SetActive(false);
		selectingbItem = bitem;
		selector = newselector;
		newselector.SetActive(true);
		lbDesc.text = "[b]" + desc;
	}

	public void BuyBooster(int id, int price)
	{
		// With too few coins nothing changes and no sound plays.
		if (ShopAllUI.instance.coinUI.coinShow.CheckEnoughCoin(price))
		{
			GameData.instance.Coin -= price;
			switch (id)
			{
				case 0:
					GameData.instance.HealBooster += 1;
					healItem.UpdateItem(GameData.instance.HealBooster);
					break;
				case 1:
					GameData.instance.ShieldBooster += 1;
					shieldItem.UpdateItem(GameData.instance.ShieldBooster);
					break;
				case 2:
					GameData.instance.BuffBooster += 1;
					killItem.UpdateItem(GameData.instance.BuffBooster);
					break;
				case 3:
					GameData.instance.WeaponBooster += 1;
					weaponItem.UpdateItem(GameData.instance.WeaponBooster);
					break;
			}
			GameMusicPlayer.instance.PlayBuyBoosterSound();
			if (GameplayController.instance != null)
				GameplayController.instance.ingameUI.SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
		}
	}

    public void HideShopBooster()
    {
        shopBooster.SetActive(false);
    }
}
