/*
 * A shop entry for one booster. SetItem fills its labels and keeps the owning ShopBoosterUI.
 * Select highlights the entry and passes its localized description up to that UI. Buy selects the
 * entry first, then asks the UI to buy it and logs an analytics event.
 */
using UnityEngine;
using System;
using Firebase;
using Firebase.Analytics;

public class BoosterItem : MonoBehaviour {

	private ShopBoosterUI mUI;
	public int id;
	public int price;
	public UILabel lbX;
	public UILabel lbPrice;
	public GameObject selector;

	public string boosterDesc
	{
		get
		{
			// Ids 0 to 3 map to language keys, and any other id gives an empty description.
			switch (id)
			{
				case 0:
					return GameData.instance.usingLanguage["healdesc"].Value;
				case 1:
					return GameData.instance.usingLanguage["shielddesc"].Value;
				case 2:
					return GameData.instance.usingLanguage["buffdesc"].Value;
				case 3:
					return GameData.instance.usingLanguage["equipdesc"].Value;
				default:
					return string.Empty;
			}
		}
	}

	public void SetItem(int id, int count, int price, ShopBoosterUI mUI)
	{
		this.id = id;
		this.price = price;
		lbPrice.text = "[b]" + price; 
		lbX.text = "x" + count;
		this.mUI = mUI;
	}

	public void UpdateItem(int count)
	{
		lbX.text = "x" + count;
	}

	public void Select()
	{
		selector.SetActive(true);
		mUI.SelectBooster(boosterDesc, selector, this);
	}

	public void Buy()
	{
		Select();
		mUI.BuyBooster(id, price);
		try
		{
			// A failure to log analytics is swallowed, so the purchase that already ran is not
			// affected.
			FirebaseAnalytics.LogEvent("buybooster", "id", id);
		}
		catch (Exception)
		{
		}
	}

}
