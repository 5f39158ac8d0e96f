/*
 * Drives the main menu scene. It counts the panels open over the menu, offers the daily bonus when
 * the date has moved on, builds the world carousel and level grid, and hands the chosen mode,
 * world and level to the next scene. WorldItem and LevelItem call back into ShowLevels,
 * UnlockLevel and LoadGame, and LoadGame stores the choice on GameConfig before a scene loads.
 * Start reopens the level list, world list or hero shop when returning from a game. The option
 * controls write straight to GameConfig or GameData.
 */
using UnityEngine;
using System;
using Firebase;

public class MenuUI : MonoBehaviour
{
	public GameObject menuPanel;
	public GameObject dailyBonusPanel;
	public GameObject selectLevelsPanel;
	public GameObject optionsPanel;

	public UILabel currLevel;
	public UILabel bestEndless;

	public GameObject mVisual;

	private ShopBoosterUI shopboosterUI;

	/// <summary>
	/// Panels opened from the menu raise this count, and their close methods lower it.
	/// </summary>
	[SerializeField]
	int menuLevel;
	public int MenuLevel
	{
		get
		{
			return menuLevel;
		}

		set
		{
			menuLevel = value;
			// Sound runs at quarter strength only on the bare menu. For example, Start sets 0,
			// which gives 0.25, and SelectLevels raises the count to 1, which gives 0.
			if (value <= 0)
			{
				GameConfig.instance.SoundMultiplier = 0.25f;
			}
			else
			{
				GameConfig.instance.SoundMultiplier = 0;
			}
		}
	}

	public void ShowLanguage()
	{
		int worldNumber = GameConfig.instance.CurrentHighestWorld + 1;
		int levelCount = GameData.instance.GetWorldMapCount(GameConfig.instance.CurrentHighestWorld);
		// Clamps the saved level into the highest world's level count. For example, with 20 levels
		// a saved 20 becomes 19, which is shown as level 20.
		if (GameConfig.instance.CurrentHighestLevel >= levelCount)
			GameConfig.instance.CurrentHighestLevel = levelCount - 1;
		currLevel.text = GameData.instance.usingLanguage["world" + worldNumber] + " " + GameData.instance.usingLanguage["level"].Value + " [b]" + (GameConfig.instance.CurrentHighestLevel + 1) + "[/b]";
		bestEndless.text = GameData.instance.usingLanguage["best"].Value + ": [b]" + GameData.instance.EndlessBest + "[/b]";
	}

	void Start()
	{
		shopboosterUI = FindObjectOfType<ShopBoosterUI> ();
		MenuLevel = 0;
		menuPanel.SetActive(true);

		ShowLanguage();

		if (GameData.instance.DoneTutorialFirstTime)
		{
			// CurrentDailyBonus holds day:month:year:index, the format that CollectPrize writes.
			// The bonus shows only when today's date is later than the stored date, so once a
			// bonus is collected it stays hidden until the date changes.
			int day = int.Parse(GameData.instance.CurrentDailyBonus.Split(':')[0]);
			int month = int.Parse(GameData.instance.CurrentDailyBonus.Split(':')[1]);
			int year = int.Parse(GameData.instance.CurrentDailyBonus.Split(':')[2]);
			int dayBonus = int.Parse(GameData.instance.CurrentDailyBonus.Split(':')[3]);

			DateTime currentTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
			DateTime oldTime = new DateTime(year, month, day);
			Debug.Log(currentTime.ToString());
			Debug.Log(oldTime.ToString());
			if (currentTime > oldTime)
			{
				ShowDaily(dayBonus);
			}
			else
			{
				mVisual.SetActive(true);
			}
		}
		else
		{
			mVisual.SetActive(true);
		}

		// Refreshes the select label each time the carousel centers a world.
		centerer.onCenter += OnCenterItem;

		// Returning from a game reopens where the player left off. Normal mode opens the last
		// world's levels, and a free try opens the hero shop or, when TryFreeHero is -1, the world
		// list.
		if (GameConfig.instance.fromGameplay)
		{
			GameMusicPlayer.instance.NextClip();
			GameConfig.instance.fromGameplay = false;
			if (GameConfig.instance.SelectingMode == GAME_MODE.NORMAL)
			{
				SelectLevels();
				// Opens the worlds view now and switches to the selected world's levels 0.04
				// seconds later.
				Invoke("DelayShowLevel", 0.04f);
			}
			else if (GameConfig.instance.SelectingMode == GAME_MODE.TRYFREE)
			{
				if (GameConfig.instance.TryFreeHero != -1) 
				{
					ShopAllUI.instance.DirectShowShopHero();
				}
				else
				{
					SelectLevels();
				}
			}
		}

		ShopAllUI.instance.coinUI.SetClick(true);
	}

	void DelayShowLevel()
	{
		ShowLevels(GameConfig.instance.SelectingWorld);
	}

	public void Continue()
	{
		LoadGame(GAME_MODE.NORMAL, GameConfig.instance.CurrentHighestWorld, GameConfig.instance.CurrentHighestLevel);
	}

	public void SelectLevels()
	{
		MenuLevel++;
		menuPanel.SetActive(false);
		selectLevelsPanel.SetActive(true);
		ShowWorlds();
	}

	public void Endless()
	{
		LoadGame(GAME_MODE.ENDLESS, -1, -1);
	}

	public void Ranking()
	{
		NGUIDebug.Log("OPENING GAME RANKING");
	}

	public void Options()
	{
		// Opening options also shows an interstitial and syncs the widgets from GameConfig. The
		// particle switch is mirrored on x while particles are on.
		ShowAdmob.Instance.ShowInterstitial();
		MenuLevel++;
		showCurrentLanguage();
		showCurrentControl();
		optionsPanel.SetActive(true);
		onoroff.transform.localScale = GameConfig.instance.Particles ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);
		slideSound.Set(GameConfig.instance.Sound, true);
		slideMusic.Set(GameConfig.instance.Music, true);
    }

	public void Rate()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
	}

	public void MoreGames()
	{
		Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
	}

	public void ShopBooster()
	{
        ShopAllUI.instance.ShowShopAll();
    }

	public void ShopHeroes()
	{
		ShopAllUI.instance.DirectShowShopHero();
    }

	public void Exit()
	{
		Application.Quit();
	}

	public DailyItem[] listDailyItem;
	public int[] listDailyAmount;
	int prize;
	public GameObject collectButton;
	int today;

	/// <summary>
	/// day is the index read from CurrentDailyBonus. It picks the prize and marks earlier items as
	/// collected and this item as today. listDailyAmount needs an entry for each listDailyItem.
	/// </summary>
	public void ShowDaily(int day)
	{
		GameMusicPlayer.instance.PlayDailyBonusSound();
		prize = listDailyAmount[day];
		for (int i = 0; i < listDailyItem.Length; i++)
		{
			listDailyItem[i].SetItem(listDailyAmount[i], i, day);
		}
		today = day;
		dailyBonusPanel.SetActive(true);
		MenuLevel++;
	}

	/// <summary>
	/// Relies on prize and today having been set by ShowDaily. It adds the coins, plays the item's
	/// collect tween, hides the panel after one second and saves today's date with the next index.
	/// </summary>
	public void CollectPrize()
	{
		try
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent("dailyrewarded_" + today);
		}
		catch (Exception)
		{
		}
		GameData.instance.Coin += prize;
		collectButton.SetActive(false);
		listDailyItem[today].showCollect();
		Invoke("HideDailyPanel", 1);
		// The bonus runs on a five-day cycle. Collecting index 4 stores 0, so the next bonus
		// starts again at the first item.
		today++;
		if (today >= 5)
			today = 0;
		DateTime currentTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
		GameData.instance.CurrentDailyBonus = currentTime.Day + ":" + currentTime.Month + ":" + currentTime.Year + ":" + today;
	}

	void HideDailyPanel()
	{
		// Gives back the MenuLevel step taken by ShowDaily and reveals the menu visual.
		MenuLevel--;
		dailyBonusPanel.SetActive(false);
		mVisual.SetActive(true);
	}

	public UILabel lbLanguage;
	public UILabel lbControl;

	public UISlider slideSound;
	public UISlider slideMusic;

	public MenuMultiLanguage mmLang;

	public Transform onoroff;

	public void UpdateSound()
	{
		GameConfig.instance.Sound = slideSound.value;
	}

	public void UpdateMusic()
	{
		GameConfig.instance.Music = slideMusic.value;
	}

	public void Particles()
	{
		if (GameConfig.instance.Particles == true)
			GameConfig.instance.Particles = false;
		else
			GameConfig.instance.Particles = true;
		// Keeps the switch's mirrored look in step with the new particle flag, as Options does.
		onoroff.transform.localScale = GameConfig.instance.Particles ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);
	}

	public void NextLanguage()
	{
		// Steps forward and wraps around. With three languages, 2 goes to 0. It then reloads the
		// language pack and refreshes the labels.
		int newLanguage = GameData.instance.Language + 1;
		if (newLanguage >= GameData.instance.LanguageList.Length)
			GameData.instance.Language = 0;
		else
			GameData.instance.Language = newLanguage;
		GameData.instance.LoadNewLangPack(GameData.instance.Language);
		showCurrentLanguage();
	}

	public void PrevLanguage()
	{
		// Steps backward and wraps, so 0 goes to the last language.
		int newLanguage = GameData.instance.Language - 1;
		if (newLanguage < 0)
			GameData.instance.Language = GameData.instance.LanguageList.Length - 1;
		else
			GameData.instance.Language = newLanguage;
		GameData.instance.LoadNewLangPack(GameData.instance.Language);
		showCurrentLanguage();
	}

	private void showCurrentLanguage()
	{
		lbLanguage.text = GameData.instance.LanguageList[GameData.instance.Language];
		mmLang.ChangeLanguage();
	}

	public void NextControl()
	{
		// Control is stepped on GameConfig first and then wrapped: past the end it goes to 0, and
		// below 0 it goes to the last entry of ControlList.
		GameConfig.instance.Control++;
		if (GameConfig.instance.Control >= GameData.instance.ControlList.Length)
			GameConfig.instance.Control = 0;
		showCurrentControl();
	}

	public void PrevControl()
	{
		GameConfig.instance.Control--;
		if (GameConfig.instance.Control < 0)
			GameConfig.instance.Control = GameData.instance.ControlList.Length - 1;
		showCurrentControl();
	}

	private void showCurrentControl()
	{
		lbControl.text = GameData.instance.ControlList[GameConfig.instance.Control];
	}

	void HideOptions()
	{
		// Closes options and gives back their MenuLevel step.
		MenuLevel--;
		optionsPanel.SetActive(false);
	}

	public GameObject worldsPanel;
	public GameObject levelsPanel;

	public UIScrollView worldScrollView;
	public UIGrid gridWorlds;
	public UIGrid gridLevels;
	public WorldItem worldItemPrefab;
	public LevelItem levelItemPrefab;

	public  UILabel lbWorldName;

	public UICenterOnChild centerer;
	public UILabel lbSelect;

	/// <summary>
	/// The world card to center after building or reselecting. While it is null, CenterPlayingWorld
	/// leaves the carousel where it is.
	/// </summary>
	GameObject playingworld;
	public void ShowWorlds()
	{
		// ShowLevels adds level items without clearing the grid, so they are destroyed here before
		// the worlds view is shown again.
		for (int i = gridLevels.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(gridLevels.GetChild(i).gameObject);
		}

		worldsPanel.SetActive(true);
		levelsPanel.SetActive(false);

		GameObject child0 = null;

		// The world carousel is built only on the first call. Later calls keep the cards and only
		// re-center on the last selected world.
		if (gridWorlds.transform.childCount == 0)
		{
			worldScrollView.ResetPosition();
			int wldCount = GameData.instance.GetWorldCount();
			for (int i = 0; i < wldCount; i++)
			{
				// Three stars per level, so 12 levels give 36.
				int totalStar = 3 * GameData.instance.GetLevelCount(i);
				int earnedStar = GameData.instance.GetWorldStar(i);
				WorldItem item = Instantiate(worldItemPrefab, gridWorlds.transform);
				item.SetItem(i, earnedStar, totalStar, GameData.instance.GetWorldPrice(i), this);
				item.transform.localScale = Vector3.one;
				if (i == GameConfig.instance.CurrentHighestWorld)
				{
					playingworld = item.gameObject;
				}
				if (i == 0)
				{
					child0 = item.gameObject;
				}
			}
			gridWorlds.Reposition();
			// During the tutorial the carousel centers on the first world instead of the highest
			// one.
			if (GameData.instance.Tutorial >= 0)
			{
				playingworld = child0;
			}
			// If CurrentHighestWorld matches no built index, playingworld is not set and the
			// deferred centering does nothing.
			Invoke("CenterPlayingWorld", 0.05f);
		}
		else
		{
			if (GameConfig.instance.SelectingWorld != -1)
			{
				// SelectingWorld must index an existing child of the world grid.
				playingworld = gridWorlds.transform.GetChild(GameConfig.instance.SelectingWorld).gameObject;
				Invoke("CenterPlayingWorld", 0.05f);
			}
		}
	}

	void CenterPlayingWorld()
	{
		if (playingworld != null)
			centerer.CenterOn(playingworld.transform);
	}

	public void ShowLevels(int world)
	{
		// Fills the level grid with one item per map of this world, each showing its stars. The
		// grid is emptied only by ShowWorlds.
		lbWorldName.text = "[b]" + GameData.instance.usingLanguage["world" + (world + 1)].Value;

		worldsPanel.SetActive(false);
		levelsPanel.SetActive(true);

		int starCount = 0;

		int levelTotal = GameData.instance.GetWorldMapCount(world);
		for (int i = 0; i < levelTotal; i++)
		{
			starCount = GameData.instance.GetLevelStar(world, i);
			LevelItem item = Instantiate(levelItemPrefab, gridLevels.transform);
			item.SetItem(world, i, starCount, this);
		}
		gridLevels.Reposition();
	}

	public void BackToMenu()
	{
		MenuLevel--;
		menuPanel.SetActive(true);
		selectLevelsPanel.SetActive(false);
	}

	public void SelectLevel()
	{
		// Forwards the tap to the centered card, whose Select opens its levels or tries to buy it.
		// The label then shows select or unlock, depending on ownership.
		var worldItem = centerer.centeredObject.GetComponent<WorldItem>();
		worldItem.Select();
		if (GameData.instance.CheckHasWorld(worldItem.id))
		{
			lbSelect.text = "[b]" + GameData.instance.usingLanguage["selectitem"].Value;
		}
		else
		{
			lbSelect.text = "[b]" + GameData.instance.usingLanguage["unlock"].Value;
		}
	}

	private void OnCenterItem(GameObject item)
	{
		// Reads the centerer's current object rather than the item passed in.
		var worldItem = centerer.centeredObject.GetComponent<WorldItem>();
		if (GameData.instance.CheckHasWorld(worldItem.id))
		{
			lbSelect.text = "[b]" + GameData.instance.usingLanguage["selectitem"].Value;
		}
		else
		{
			lbSelect.text = "[b]" + GameData.instance.usingLanguage["unlock"].Value;
		}
	}

	public void UnlockLevel(int id, int price, WorldItem item)
	{
		// Acts only on a world not yet owned, and only when CheckEnoughCoin passes. The unlock is
		// saved, the coins are deducted and the lock is hidden; otherwise nothing changes here.
		if (!GameData.instance.CheckHasWorld(id))
		{
			if (ShopAllUI.instance.coinUI.coinShow.CheckEnoughCoin(price))
			{
				GameData.instance.SaveNewWorldUnlock(id, 0);
				GameData.instance.Coin -= price;
				item.UnlockThis();
				lbSelect.text = "[b]" + GameData.instance.usingLanguage["selectitem"].Value;
				GameMusicPlayer.instance.PlayUnlockSound();
			}
		}
	}

    public void LoadTutorial()
    {
        GameData.instance.Tutorial = 0;
        AutoFade.LoadLevel("tutorial", 0.5f, 0.5f, Color.clear);
    }

	/// <summary>
	/// Stores mode, world and level on GameConfig for the next scene to read. Until the first
	/// tutorial is done, any mode loads the tutorial scene instead. Endless passes -1 for both
	/// world and level.
	/// </summary>
	public void LoadGame(GAME_MODE gMod, int world, int level)
	{
		GameConfig.instance.SelectingMode = gMod;
		GameConfig.instance.SelectingWorld = world;
		GameConfig.instance.SelectingLevel = level;
		if (!GameData.instance.DoneTutorialFirstTime)
		{
			AutoFade.LoadLevel("tutorial", 0.5f, 0.5f, Color.clear);
		}
		else
		{
			AutoFade.LoadLevel("gameplay", 0.5f, 0.5f, Color.clear);
		}
	}
}
