/*
 * Shows a popup offering one hero the player does not own. The hero is picked at random from the
 * discount list or, if none qualify, from all shop heroes. ShowPanel fills in prices, stats and
 * art and remembers the hero in showID and selectingHero. The coin, purchase and video unlock
 * paths read those fields and hide the panel on success. Unless forced, the popup shows at most
 * once per 300 seconds.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class SaleOffUI : MonoBehaviour
{
	public UILabel lbHealthtitle;
	public UILabel lbDamagetitle;
	public UILabel lbTitle;
	public UISprite sprHealth;
	public UISprite sprDamage;
	public UISprite sprWeapon;
	public UILabel lbName;
	public UILabel lbCoin;
	public UILabel lbInapp;
	public UILabel lbOldPrice;
	public UILabel lbPercent;
	public UILabel lbHealthAmount;
	public UILabel lbDamageAmount;
	public UILabel lbVideo;
	public UISprite sprIcon;
	public GameObject saleGroup;
	public GameObject panel;
	public UILabel lbLater;

	/// <summary>
	/// The hero id currently offered. ShowPanel sets it, and the unlock callbacks read it.
	/// </summary>
	private int showID = 0;
	/// <summary>
	/// The Time.time of the last show. A value of 0 means the popup was never shown, so no throttle
	/// applies.
	/// </summary>
	public float lastTimeShow = 0;
	public Transform groupSpine;

	public BoxCollider maskBox;

	public GameObject buttonInapp;
	public GameObject buttonVideo;

    HeroData selectingHero;

    void Start()
    {
    }

    private void ReEnable()
    {
        maskBox.enabled = true;
    }

	public void Later()
	{
		Hide();
	}

	public void Hide()
	{
		panel.SetActive(false);
	}

	private void UnlockSaleOffWithCoin()
	{
		// Takes coins only when CheckEnoughCoin passes, then unlocks the hero and hides the panel.
		if (ShopAllUI.instance.coinUI.coinShow.CheckEnoughCoin(selectingHero.coinPrice))
		{
			GameData.instance.Coin -= selectingHero.coinPrice;
			GameData.instance.UnlockHero(showID);
			Hide();
		}
	}

	/// <summary>
	/// The unlock happens in callsuccessunlockinapp, which the purchase handler invokes through
	/// onPurchased.
	/// </summary>
	private void UnlockSaleOffWithInapp()
	{
        UnityEvent onPurchased = new UnityEvent();
        onPurchased.AddListener(callsuccessunlockinapp);
        PurchaseInappHandler.mInstance.PurchaseCharacter(onPurchased, selectingHero.realInappPrice);
	}

    public void callsuccessunlockinapp()
    {
        GameData.instance.UnlockHero(showID);
        Hide();
    }

	private void UnlockSaleOffWithVideo()
	{
        UnityEvent onRewarded = new UnityEvent();
        onRewarded.AddListener(callsuccesssaleoffwithvideo);
        ShowAdmob.Instance.ShowAd(onRewarded);
	}

	public void callsuccesssaleoffwithvideo()
	{
		// Each rewarded video counts toward videoPrice, and the label shows what remains, clamped
		// at 0. For example, with a price of 3 the label shows 1 after two views, and the third
		// view unlocks the hero.
		selectingHero.videoWatched++;
		lbVideo.text = Mathf.Clamp(selectingHero.videoPrice - selectingHero.videoWatched, 0, selectingHero.videoPrice) + string.Empty;
		if (selectingHero.videoWatched >= selectingHero.videoPrice)
		{
			GameData.instance.UnlockHero(showID);
			Hide();
		}
	}

	public void ShowPanel(bool forceShow)
	{
		// The popup never shows before the first tutorial is done or while the menu's daily bonus
		// panel is open.
		if (!GameData.instance.DoneTutorialFirstTime)
			return;
		if (FindObjectOfType<MenuUI>() != null && FindObjectOfType<MenuUI>().dailyBonusPanel.activeSelf)
			return;

		// Unless forced, a show within 300 seconds of the last one is skipped.
		if (!forceShow && lastTimeShow != 0 && (Time.time - lastTimeShow) < 300f)
		{
			return;
		}

		lbTitle.text = GameData.instance.usingLanguage["buyherotitle"].Value;
		lbHealthtitle.text = GameData.instance.usingLanguage["healthlabel"].Value;
		lbDamagetitle.text = GameData.instance.usingLanguage["damagelabel"].Value;
		lbLater.text = GameData.instance.usingLanguage["later"].Value;

		lastTimeShow = Time.time;
		// Time.time can be 0 at startup, and storing 1 keeps 0 meaning never shown.
		if (lastTimeShow == 0)
			lastTimeShow = 1f;

		List<int> candidates = new List<int>();
		// DiscountIDs is a colon-separated list of hero ids, and the unowned ones among them are
		// preferred.
		foreach (string discountID in GameConfig.DiscountIDs.Split(':'))
		{
			int heroID = int.Parse(discountID);
			if (!GameData.instance.HasHero(heroID))
				candidates.Add(heroID);
		}

		if (candidates.Count == 0)
		{
			// Falls back to any unowned shop hero, skipping id -1.
			foreach (SimpleJSON.JSONNode hero in GameData.instance.shopHeroData)
			{
				int heroID = hero["id"].AsInt;
				if (!GameData.instance.HasHero(heroID) && heroID != -1)
					candidates.Add(heroID);
			}
		}

		// With nothing to offer the panel stays closed, although lastTimeShow has already been
		// updated.
		if (candidates.Count == 0)
			return;

		panel.SetActive(true);
		showID = candidates[Random.Range(0, candidates.Count)];
		selectingHero = GameData.instance.GetHeroData(showID);

		lbCoin.text = selectingHero.coinPrice + string.Empty;

		// Heroes with no video price are sold by purchase, and the rest are sold by watching
		// videos.
		if (selectingHero.videoPrice == 0)
		{
			buttonInapp.SetActive(true);
			buttonVideo.SetActive(false);

			int mDiscount = 0;

			string[] discountHeroIDs = GameConfig.DiscountIDs.Split(':');
			for (int i = 0; i < discountHeroIDs.Length; i++)
			{
				if (selectingHero.id == int.Parse(discountHeroIDs[i]))
				{
					// DiscountValues runs parallel to DiscountIDs, holding a percent at the same
					// position.
					mDiscount = int.Parse(GameConfig.DiscountValues.Split(':')[i]);
					break;
				}
			}

			if (mDiscount > 0)
			{
				lbOldPrice.gameObject.SetActive(true);
				float percent = mDiscount / 100f;

				// The discounted price is clamped to 1..10, truncated and given a .99 ending, and
				// the shown percent is recomputed from it. For example, a base of 5 at 30% gives
				// 3.5, then 2.99, shown as -41%.
				selectingHero.realInappPrice = Mathf.Clamp(selectingHero.basePrice * (1 - percent), 1f, 10f);
				selectingHero.realInappPrice = (int)selectingHero.realInappPrice - .01f;

				percent = selectingHero.realInappPrice / selectingHero.basePrice;
				mDiscount = 100 - (int)(percent * 100);

				lbOldPrice.text = selectingHero.basePrice + "$";
				lbPercent.text = "[b]-" + mDiscount + "%";
			}
			else
			{
                selectingHero.realInappPrice = selectingHero.basePrice;
				lbOldPrice.gameObject.SetActive(false);
			}
		}
		else
		{
			buttonInapp.SetActive(false);
			buttonVideo.SetActive(true);

			lbVideo.text = selectingHero.videoPrice + string.Empty;
		}
		lbInapp.text = selectingHero.realInappPrice + "$";

		// Ids outside -1..7 leave the name and sprites as the previous show set them.
		switch (showID)
		{
			case -1:
				lbName.text = GameData.instance.usingLanguage["defaultchar"].Value;
				sprIcon.spriteName = "madafakasprite";
				sprWeapon.spriteName = "madafakasprite";
				break;
			case 0:
				lbName.text = GameData.instance.usingLanguage["santa"].Value;
				sprIcon.spriteName = "santa";
				sprWeapon.spriteName = "tui qua";
				break;
			case 1:
				lbName.text = GameData.instance.usingLanguage["spiderman"].Value;
				sprIcon.spriteName = "spiderman";
				sprWeapon.spriteName = "mang nhen";
				break;
			case 2:
				lbName.text = GameData.instance.usingLanguage["hulk"].Value;
				sprIcon.spriteName = "hulk";
				sprWeapon.spriteName = "cot dien";
				break;
			case 3:
				lbName.text = GameData.instance.usingLanguage["ironman"].Value;
				sprIcon.spriteName = "ironman";
				sprWeapon.spriteName = "ban tay";
				break;
			case 4:
				lbName.text = GameData.instance.usingLanguage["zombie"].Value;
				sprIcon.spriteName = "zombie";
				sprWeapon.spriteName = "gay go";
				break;
			case 5:
				lbName.text = GameData.instance.usingLanguage["captainamerica"].Value;
				sprIcon.spriteName = "caption";
				sprWeapon.spriteName = "khien";
				break;
			case 6:
				lbName.text = GameData.instance.usingLanguage["wolverine"].Value;
				sprIcon.spriteName = "xmen";
				sprWeapon.spriteName = "mong  vuot";
				break;
			case 7:
				lbName.text = GameData.instance.usingLanguage["hawkeye"].Value;
				sprIcon.spriteName = "ban cung";
				sprWeapon.spriteName = "cung";
				break;
			default:
				break;
		}
		// Only the spine child whose index equals showID is shown, so id -1 hides them all.
		for (int i = 0; i < groupSpine.childCount; i++)
		{
			if (i == showID)
				groupSpine.GetChild(i).gameObject.SetActive(true);
			else
				groupSpine.GetChild(i).gameObject.SetActive(false);
		}
		sprIcon.MakePixelPerfect();
		sprWeapon.MakePixelPerfect();
		sprIcon.transform.localScale = Vector3.one * 1.8f;

		sprHealth.fillAmount = selectingHero.baseHealth / 20f;
		sprDamage.fillAmount = selectingHero.baseHealth / 15f;
		lbHealthAmount.text = string.Empty + selectingHero.baseHealth * 10;
		lbDamageAmount.text = string.Empty + selectingHero.baseHealth;

		// The mask collider stays off for two seconds, then ReEnable turns it back on.
		maskBox.enabled = false;
		Invoke("ReEnable", 2f);
	}
}
