/*
 * One card in the world carousel. It scales itself by its distance from the horizontal center,
 * shows its name, stars, price and lock, and turns taps into centering, opening levels or buying.
 * The rewarded-ad callback for a free try queues its work on a static queue that Update drains, so
 * the free-try load runs inside Update.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System;

public class WorldItem : MonoBehaviour
{
    /// <summary>
    /// Shared by all cards. Actions queued from callbacks run in a later Update.
    /// </summary>
    public static Queue<Action> ExecuteOnMainThread = new Queue<Action>();
	public int id;
	private int price;
	public UILabel lbName;
	public UILabel lbStar;
	public UILabel lbprice;
	private MenuUI mUI;
	public UISprite sprWorld;
	public GameObject locker;
	public UIDragScrollView dragger;
	public UILabel lbfreetryworld;

	private float scaleDistance = 500f;
	private float scaleUp = 360f;

	void Update()
	{
		float oldScale = transform.localScale.x;

		// Scale falls off with distance from x = 0. For example, x = 0.5 gives a distance of 180,
		// so the scale is 320/500 = 0.64. Beyond about x = 0.69 it stays at 250/500.
		float distance = Mathf.Abs(transform.position.x) * scaleUp;
		float scale = Mathf.Clamp(scaleDistance - distance, 250, scaleDistance);

		float mScale = scale / scaleDistance;

		transform.localScale = Vector3.one * mScale;
		// The drag sound plays once, as the card grows past 0.75.
		if (mScale > 0.75f && oldScale <= 0.75f)
		{
			GameMusicPlayer.instance.PlayDragSound();
		}

        // Every WorldItem drains the shared static queue, so whichever updates first runs the
        // actions. The lock keeps an ad callback's Enqueue off the queue while it drains.
        lock (ExecuteOnMainThread)
        while (ExecuteOnMainThread.Count > 0)
        {
            ExecuteOnMainThread.Dequeue().Invoke();
        }
	}

	public void SetItem(int id, int earnedStar, int totalStar, int price, MenuUI mUI)
	{
		this.id = id;
		this.price = price;
		lbName.text = "[b]" + GameData.instance.usingLanguage["world" + (id + 1)].Value;
		lbStar.text = "[b]" + earnedStar + "/" + totalStar;
		lbfreetryworld.text = GameData.instance.usingLanguage["tryfree"].Value;
		this.mUI = mUI;
		sprWorld.spriteName = "m" + id;
		sprWorld.MakePixelPerfect();
		lbprice.text = "[b]" + this.price;

		locker.SetActive(!GameData.instance.CheckHasWorld(this.id));


		// While the tutorial runs, the cards cannot drag the scroll view.
		if (GameData.instance.Tutorial >= 0)
			dragger.enabled = false;
	}

	public void Select()
	{
		// A first tap centers the card. A tap on the centered card opens its levels if it is
		// owned, and otherwise tries to buy it.
		if (mUI.centerer.centeredObject != gameObject)
		{
			mUI.centerer.CenterOn(transform);
		}
		else
		{
			if (!locker.activeSelf)
			{
				mUI.ShowLevels(id);
			}
			else
			{
				mUI.UnlockLevel(id, price, this);
			}
		}
	}

	public void UnlockThis()
	{
		locker.SetActive(false);
	}

	public void TryForFree()
	{
		UnityEvent onRewarded = new UnityEvent();
		onRewarded.AddListener(callsuccesstryfree);
		ShowAdmob.Instance.ShowAd(onRewarded);
	}

	public void callsuccesstryfree()
	{
		// Enqueues under the same lock that Update drains with. TryFreeHero is set to -1, which
		// MenuUI.Start checks on return to show the world list instead of the hero shop.
		lock (ExecuteOnMainThread)
		ExecuteOnMainThread.Enqueue(delegate {
			GameConfig.instance.TryFreeHero = -1;
			GameConfig.instance.TryFreeMap = id;
			MenuUI menu = FindObjectOfType<MenuUI>();
			if (menu != null)
			{
				menu.LoadGame(GAME_MODE.TRYFREE, id, 0);
			}
		});
	}
}
