// The menu jobs J1-J13, each run from the menu's start through the host's scene, as its buttons call them.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using AIThongMinhVaiCaLoz;
using DailyMissionHayVaiLoz;
using TutorialThongMinhVaiLoz;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Runs each menu job against the host's scene the way its buttons would, then checks labels,
/// panels and the saved game state. Most tests call TestScene.Load to reset and enter the menu, or
/// TestScene.Open to re-enter it with changed data, and then drive the engine with Engine.Step or
/// Engine.Run. Scene changes take two steps before the next scene's objects can be found. Stock and
/// Pays turn coin and booster counts into five-element arrays in the same order, so a lucky-spin
/// prize can be compared as a whole.
/// </summary>
public class MenuTests
{
    // The player's coins and boosters, and what they changed by since before.
    internal static int[] Stock(int[] before = null)
    {
        // Callers read the live singleton twice, once before and once after an action, and compare
        // the two results.
        GameData d = GameData.instance;
        int[] now = { d.Coin, d.HealBooster, d.ShieldBooster, d.BuffBooster, d.WeaponBooster };
        // With a before array, each entry becomes a change. For example, coins going from 100 to
        // 400 with no booster change gives {300,0,0,0,0}.
        return before == null ? now : now.Zip(before, (a, b) => a - b).ToArray();
    }

    // What a lucky-spin slot pays, in Stock's order, less a price.
    internal static int[] Pays(SpinSlot slot, int price = 0)
    {
        // Entries 1 to 4 match Stock's booster order, and the loop relies on SLOT_TYPE's values 1
        // to 4 being in that same order.
        int[] p = new int[5];
        for (int i = 1; i < 5; i++)
            if (slot.sType == SLOT_TYPE.ALLBOOSTER || (int)slot.sType == i)
                p[i] = slot.num;
        // An ALLBOOSTER slot with num 2 and no price gives {0,2,2,2,2}. A COIN slot with num 50
        // and price 20 gives {30,0,0,0,0}.
        p[0] = (slot.sType == SLOT_TYPE.COIN ? slot.num : 0) - price;
        return p;
    }

    [Fact]
    public void J01_MenuStart_FirstTimeGetsTutorial_ReturningGetsDailyBonus()
    {
        // This is a first visit, so the tutorial's widgets stay unclickable, its masks cover the
        // menu, the coin label is dimmed, and no daily bonus is offered.
        TestScene.Load("menu", false);
        MenuUI m = TestScene.Find<MenuUI>();
        Assert.Equal("Green Hills Level [b]1[/b]", m.currLevel.text);
        Assert.Equal("Best: [b]0[/b]", m.bestEndless.text);
        Assert.Equal(0.25f, GameConfig.instance.SoundMultiplier);
        TutorialMenu t = TestScene.Find<TutorialMenu>();
        Assert.All(t.tutWidget, w => Assert.False(w.GetComponent<Collider>().enabled));
        Assert.All(t.masks, k => Assert.True(k.activeSelf));
        Assert.True(ShopAllUI.instance.coinUI.coinShow.lbCoin.alpha < 1);
        Assert.False(m.dailyBonusPanel.activeSelf);

        GameData.instance.DoneTutorialFirstTime = true;
        GameConfig.instance.CurrentHighestWorld = 1;
        GameConfig.instance.CurrentHighestLevel = 7;
        GameData.instance.EndlessBest = 12;
        // Opening the menu again rewrites the stored highest level from 7 to 2, and the label
        // shows that level one-based as Level 3.
        TestScene.Open("menu");
        m = TestScene.Find<MenuUI>();
        Assert.Equal("Frozen City Level [b]3[/b]", m.currLevel.text);
        Assert.Equal(2, GameConfig.instance.CurrentHighestLevel);
        Assert.Equal("Best: [b]12[/b]", m.bestEndless.text);
        Assert.Equal(-1, GameData.instance.Tutorial);
        // A returning player gets the daily bonus panel in place of the menu visual, with the
        // first day marked Today.
        Assert.True(m.dailyBonusPanel.activeSelf);
        Assert.False(m.mVisual.activeSelf);
        Assert.Equal("Today", m.listDailyItem[0].lbDay.text);
    }

    [Fact]
    public void J02_DailyBonus_CollectPrize_PaysAndAdvances()
    {
        TestScene.Load("menu", false);
        GameData.instance.DoneTutorialFirstTime = true;
        // This seeded bonus state makes the first day show as already collected and puts Today on
        // the second item.
        GameData.instance.CurrentDailyBonus = "1:1:2000:1";
        TestScene.Open("menu");
        MenuUI m = TestScene.Find<MenuUI>();
        Assert.True(m.listDailyItem[0].mask.activeSelf);
        Assert.Equal("Today", m.listDailyItem[1].lbDay.text);
        Assert.Equal("Day 3", m.listDailyItem[2].lbDay.text);

        m.CollectPrize();
        Engine.Step();
        Assert.Equal(300, GameData.instance.Coin);
        Assert.False(m.collectButton.activeSelf);
        Assert.True(m.listDailyItem[1].mask.activeSelf);
        // Collecting stores the next day's state, so the bonus is one step further on.
        Assert.Equal(TestScene.Today(2), GameData.instance.CurrentDailyBonus);
        // The panel closes on its own about a second after collecting, and the menu visual comes
        // back.
        Engine.Run(1);
        Assert.False(m.dailyBonusPanel.activeSelf);
        Assert.True(m.mVisual.activeSelf);

        TestScene.Open("menu");
        // A menu reopened on the same day does not offer the bonus again.
        Assert.False(TestScene.Find<MenuUI>().dailyBonusPanel.activeSelf);
    }

    [Fact]
    public void J03_Options_SettingsChangeAndWrap()
    {
        TestScene.Load("menu");
        MenuUI m = TestScene.Find<MenuUI>();
        m.Options();
        Engine.Step();
        Assert.True(m.optionsPanel.activeSelf);
        // Opening options mutes sound through SoundMultiplier, and hiding options puts it back to
        // 0.25.
        Assert.Equal(0f, GameConfig.instance.SoundMultiplier);
        Assert.Equal("English", m.lbLanguage.text);
        Assert.Equal("2 Joysticks", m.lbControl.text);

        // The sliders' Set calls with true pass their values on, so both volumes change at once.
        m.slideSound.Set(0.3f, true);
        m.slideMusic.Set(0.2f, true);
        m.Particles();
        Engine.Step();
        Assert.Equal(0.3f, GameConfig.instance.Sound);
        Assert.Equal(0.2f, GameMusicPlayer.instance.musicSource.volume);
        Assert.False(GameConfig.instance.Particles);
        Assert.Equal(1f, m.onoroff.localScale.x);

        m.NextLanguage();
        Assert.Equal("Tiếng Việt", m.lbLanguage.text);
        Assert.Equal("Đồi Xanh Màn [b]1[/b]", m.currLevel.text);
        Assert.Equal("Thoát", m.mmLang.labels[Array.IndexOf(m.mmLang.keys, "exit")].text);
        // There are two languages, so Next from 1 wraps to 0 and Prev from 0 wraps back to 1.
        m.NextLanguage();
        Assert.Equal(0, GameData.instance.Language);
        m.PrevLanguage();
        Assert.Equal(1, GameData.instance.Language);

        m.NextControl();
        Assert.Equal((int)CONTROL_STYLE.ONE_JOYSTICK, GameConfig.instance.Control);
        Assert.Equal("1 Joystick", m.lbControl.text);
        m.PrevControl();
        Assert.Equal((int)CONTROL_STYLE.TWO_JOYSTICK, GameConfig.instance.Control);

        TestScene.Tap(m, "HideOptions");
        Assert.False(m.optionsPanel.activeSelf);
        Assert.Equal(0.25f, GameConfig.instance.SoundMultiplier);
    }

    [Fact]
    public void J04_LevelSelect_UnlockWorldAndPlayOpenLevel()
    {
        TestScene.Load("menu");
        // Two stars on world 0's first level, and level 1 opened, give a world label of 2/9 and
        // leave only level 2 locked.
        GameData.instance.SaveLevelStar(0, 0, 2);
        GameData.instance.SaveNewWorldUnlock(0, 1);
        MenuUI m = TestScene.Find<MenuUI>();
        m.SelectLevels();
        Engine.Run(0.1f);
        Assert.False(m.menuPanel.activeSelf);
        WorldItem w0 = TestScene.Find<WorldItem>(), w1 = TestScene.Find<WorldItem>(1);
        Assert.Equal("[b]2/9", w0.lbStar.text);
        Assert.False(w0.locker.activeSelf);
        Assert.True(w1.locker.activeSelf);
        Assert.Same(w0.gameObject, m.centerer.centeredObject);

        w1.Select();
        // World 1 costs 1000 coins. With 100 coins the unlock fails, the coin counter shakes, and
        // the world stays locked.
        m.SelectLevel();
        Engine.Step();
        Assert.Equal(100, GameData.instance.Coin);
        Assert.True(ShopAllUI.instance.coinUI.coinShow.twCoin.enabled);
        Assert.True(w1.locker.activeSelf);
        Assert.Equal("[b]Unlock", m.lbSelect.text);
        GameData.instance.Coin = 1500;
        // With 1500 coins, 1000 is taken and 500 is left. The world becomes owned and the button
        // label changes to Select.
        m.SelectLevel();
        Assert.Equal(500, GameData.instance.Coin);
        Assert.False(w1.locker.activeSelf);
        Assert.True(GameData.instance.CheckHasLevel(1, 0));
        Assert.Equal("[b]Select", m.lbSelect.text);

        m.BackToMenu();
        m.SelectLevels();
        Engine.Run(0.1f);
        // Going back and reopening must not add more world items, so the grid still holds exactly
        // two.
        Assert.Equal(2, m.gridWorlds.transform.childCount);
        w0.Select();
        m.SelectLevel();
        Engine.Step();
        Assert.True(m.levelsPanel.activeSelf);
        LevelItem l0 = TestScene.Find<LevelItem>(), l1 = TestScene.Find<LevelItem>(1), l2 = TestScene.Find<LevelItem>(2);
        Assert.Equal(new[] { true, true, false }, l0.stars.Select(s => s.activeSelf));
        Assert.False(l1.locker.activeSelf);
        Assert.True(l2.locker.activeSelf);
        // Selecting a locked level loads no gameplay scene, even after the two steps a scene
        // change needs.
        l2.SelectItem();
        Engine.Step();
        Engine.Step();
        Assert.Null(Object.FindObjectOfType<GameplayController>());
        l1.SelectItem();
        Engine.Step();
        Engine.Step();
        Assert.IsType<GameplayController>(Object.FindObjectOfType<GameplayController>());
        Assert.Equal(GAME_MODE.NORMAL, GameConfig.instance.SelectingMode);
        Assert.Equal(0, GameConfig.instance.SelectingWorld);
        // The chosen level sets the normal mode, world 0 and level 1 for the gameplay scene to
        // read.
        Assert.Equal(1, GameConfig.instance.SelectingLevel);
    }

    [Fact]
    public void J05_ContinueAndEndless_SetModeAndLoadScene()
    {
        TestScene.Load("menu", false);
        // Before the tutorial is done, Continue goes to the tutorial scene and not to gameplay.
        TestScene.Find<MenuUI>().Continue();
        Engine.Step();
        Engine.Step();
        Assert.NotNull(Object.FindObjectOfType<TutorialController>());

        GameData.instance.DoneTutorialFirstTime = true;
        GameConfig.instance.CurrentHighestWorld = 1;
        GameConfig.instance.CurrentHighestLevel = 2;
        TestScene.Open("menu");
        // After the tutorial, Continue plays the highest world and level reached.
        TestScene.Find<MenuUI>().Continue();
        Engine.Step();
        Engine.Step();
        Assert.IsType<GameplayController>(Object.FindObjectOfType<GameplayController>());
        Assert.Equal(GAME_MODE.NORMAL, GameConfig.instance.SelectingMode);
        Assert.Equal(1, GameConfig.instance.SelectingWorld);
        Assert.Equal(2, GameConfig.instance.SelectingLevel);

        TestScene.Open("menu");
        TestScene.Find<MenuUI>().Endless();
        Engine.Step();
        Engine.Step();
        Assert.IsType<GameplayController>(Object.FindObjectOfType<GameplayController>());
        Assert.Equal(GAME_MODE.ENDLESS, GameConfig.instance.SelectingMode);
        // Endless mode has no world, so the selected world is -1.
        Assert.Equal(-1, GameConfig.instance.SelectingWorld);
    }

    [Fact]
    public void J06_TryWorldFree_PlaysItThenBackToLevelSelect()
    {
        TestScene.Load("menu");
        TestScene.Find<MenuUI>().SelectLevels();
        Engine.Run(0.1f);
        // Trying world 1 for free takes three steps to reach gameplay. The map is world 1, no hero
        // is lent, and the world stays unowned.
        TestScene.Find<WorldItem>(1).TryForFree();
        Engine.Step();
        Engine.Step();
        Engine.Step();
        GameplayController g = Object.FindObjectOfType<GameplayController>();
        Assert.NotNull(g);
        Assert.Equal(GAME_MODE.TRYFREE, GameConfig.instance.SelectingMode);
        Assert.Equal(1, g.GetComponent<Map>().data.worldID);
        Assert.Equal(-1, GameConfig.instance.TryFreeHero);
        Assert.False(GameData.instance.CheckHasWorld(1));

        // Leaving a free try goes back to the world list of level select, not to the main menu.
        g.BackToMenu();
        Engine.Step();
        Engine.Step();
        MenuUI m = TestScene.Find<MenuUI>();
        Assert.True(m.selectLevelsPanel.activeSelf);
        Assert.True(m.worldsPanel.activeSelf);
        Assert.False(m.menuPanel.activeSelf);
    }

    [Fact]
    public void J07_BoosterShop_SelectAndBuy()
    {
        TestScene.Load("menu");
        TestScene.Find<MenuUI>().ShopBooster();
        Engine.Step();
        ShopBoosterUI s = ShopAllUI.instance.boosterUI;
        Assert.True(s.shopBooster.activeSelf);
        Assert.Equal(new[] { "[b]100", "[b]150", "[b]200", "[b]250" },
            new[] { s.healItem, s.shieldItem, s.killItem, s.weaponItem }.Select(b => b.lbPrice.text));
        Assert.True(s.healItem.selector.activeSelf);
        Assert.Equal("[b]Restores full health.", s.lbDesc.text);

        s.killItem.Select();
        Assert.False(s.healItem.selector.activeSelf);
        Assert.Equal("[b]Doubles your hit damage.", s.lbDesc.text);
        // The kill item costs 200 and adds a BuffBooster, and the coin counter's tween starts as
        // the balance drops.
        s.killItem.Buy();
        Engine.Step();
        Assert.Equal(100, GameData.instance.Coin);
        Assert.Equal(1, GameData.instance.BuffBooster);
        Assert.True(ShopAllUI.instance.coinUI.coinShow.twCoin.enabled);

        // Waiting 1.1 s lets the first purchase's coin tween finish, so the next check sees
        // whether the second purchase starts it again.
        Engine.Run(1.1f);
        s.healItem.Buy();
        Engine.Step();
        // Heal costs 100, which takes the balance to 0 and raises the heal count from 1 to 2.
        Assert.Equal(0, GameData.instance.Coin);
        Assert.Equal(2, GameData.instance.HealBooster);
        Assert.Equal("x2", s.healItem.lbX.text);
        Assert.True(s.healItem.selector.activeSelf);
        Assert.False(ShopAllUI.instance.coinUI.coinShow.twCoin.enabled);
        Assert.True(GameMusicPlayer.instance.soundSource.isPlaying);
    }

    [Fact]
    public void J08_HeroOffer_UnlockWithCoins_PlayerFightsAsHero()
    {
        TestScene.Load("menu");
        // With heroes 1 and 3 owned, the offer shown is hero 5, Captain, at 5000 coins and 160
        // health.
        GameData.instance.UnlockHero(1);
        GameData.instance.UnlockHero(3);
        GameData.instance.Coin = 6000;
        TestScene.Find<MenuUI>().ShopHeroes();
        Engine.Step();
        SaleOffUI s = ShopAllUI.instance.saleOffUI;
        Assert.True(s.panel.activeSelf);
        Assert.Equal("Captain", s.lbName.text);
        Assert.Equal("5000", s.lbCoin.text);
        Assert.Equal("160", s.lbHealthAmount.text);
        Assert.True(s.buttonInapp.activeSelf);
        Assert.False(s.buttonVideo.activeSelf);
        Assert.Equal("2.99$", s.lbInapp.text);
        Assert.Equal("3.99$", s.lbOldPrice.text);
        Assert.Equal("[b]-26%", s.lbPercent.text);

        TestScene.Tap(s, "UnlockSaleOffWithCoin");
        // 6000 minus the 5000 price leaves 1000, and the offer panel closes once the hero is
        // owned.
        Assert.Equal(1000, GameData.instance.Coin);
        Assert.True(GameData.instance.HasHero(5));
        Assert.False(s.panel.activeSelf);

        TestScene.Find<MenuUI>().Continue();
        Engine.Step();
        Engine.Step();
        // The only non-bot Stickman in gameplay is the player, and it uses the newly bought hero's
        // ID and health.
        Stickman player = Object.FindObjectsOfType<Stickman>().Single(p => !p.isBot);
        Assert.Equal(5, player.heroID);
        Assert.Equal(160, player.maxHealth);
    }

    [Fact]
    public void J09_LuckySpin_FreeAndVideoSpinsGrantPrize_TimerCountsDown()
    {
        TestScene.Load("menu");
        LuckySpinUI s = TestScene.Find<LuckySpinUI>();
        // At menu start a free spin is ready, and both its tick icon and its popup are shown.
        Assert.Equal("Free spin ready!", s.lbTimeLeft.text);
        Assert.True(s.tickicon.activeSelf);
        Assert.True(s.popupPanel.activeSelf);
        s.ShowLuckySpin();
        Assert.True(s.panel.activeSelf);
        Assert.True(s.groupFreeSpin.activeSelf);
        Assert.False(s.popupPanel.activeSelf);

        int[] before = Stock();
        // Seeded: the free spin's prize lies right of the pointer, then the video spin's left.
        UnityEngine.Random.InitState(0);
        // The wheel has stopped within 10 s, and the lit slot is the one nearest straight up from
        // the wheel's centre.
        s.SpinWithFree();
        Engine.Run(10);
        SpinSlot won = s.slots.Single(x => x.lightUp.activeSelf);
        Assert.InRange(Vector3.Angle(won.transfrom.position - s.wheel.position, Vector3.up), 0, 10);
        Assert.Equal(Pays(won), Stock(before));
        Assert.Equal("[b]x" + GameData.instance.WeaponBooster, s.weaponBooster.text);
        Engine.Run(1);
        // The free spin's cooldown is 1200 s, so one second after the spin the timer reads 19:5x.
        Assert.StartsWith("[b]19:5", s.lbTimeLeft.text);
        Assert.False(s.tickicon.activeSelf);
        Assert.True(s.groupPayToSpin.activeSelf);
        Assert.Equal(0, s.freespinturns);

        // Closed while the lights flash: the wheel has paid, so closing pays nothing more.
        before = Stock();
        UnityEngine.Random.InitState(0);
        s.SpinWithVideo();
        // Steps run until the wheel stops and lights a slot, and the spin is closed at that point,
        // before the flashing ends.
        do Engine.Step(); while (!s.slots.Any(x => x.lightUp.activeSelf));
        s.HideLuckySpin();
        won = s.slots.Single(x => x.lightUp.activeSelf);
        Assert.InRange(Vector3.Angle(won.transfrom.position - s.wheel.position, Vector3.up), 0, 10);
        Assert.Equal(Pays(won), Stock(before));

        // 1195 s have now passed since the last free spin, and 6 more seconds takes that past
        // 1200, so the free spin is ready again.
        GameData.instance.LastTimeFreeSpin = Time.time - 1195;
        Engine.Run(6);
        Assert.Equal("Free spin ready!", s.lbTimeLeft.text);
        Assert.True(s.tickicon.activeSelf);
        Assert.True(s.popupPanel.activeSelf);

        // A free spin closed mid-spin still starts the cooldown.
        s.ShowLuckySpin();
        s.SpinWithFree();
        Engine.Run(1);
        s.HideLuckySpin();
        Engine.Run(1);
        Assert.StartsWith("[b]19:5", s.lbTimeLeft.text);
        Assert.Equal(0, s.freespinturns);
    }

    [Fact]
    public void J10_DailyMissions_ProgressClaimAndNewDay()
    {
        TestScene.Load("menu");
        DailyMissionPanel p = TestScene.Find<DailyMissionPanel>();
        Assert.False(p.tickicon.activeSelf);
        // Using 3 boosters completes the first stage, and the tick icon shows that a reward can be
        // claimed.
        GameData.instance.AddDailyMission(DAILY_MISSION.USE_BOOSTER, 3);
        Assert.True(p.tickicon.activeSelf);
        p.OpenPanel();
        Engine.Step();
        DailyMissionItem row = TestScene.Find<DailyMissionItem>();
        Assert.Equal("Use 3 boosters", row.lbDesc.text);
        // The progress label shows the current amount in yellow over the stage's goal.
        Assert.Equal("[b][FFFD00FF]3[-]/3", row.lbProg.text);
        Assert.Equal("[b]100", row.lbCoin.text);
        Assert.True(row.claimCol.enabled);

        row.TakeReward();
        Engine.Step();
        // The first stage pays 100, which takes 100 coins to 200. The row then shows the next goal
        // of 10 with the same 3 done.
        Assert.Equal(200, GameData.instance.Coin);
        Assert.Equal("Use 10 boosters", row.lbDesc.text);
        Assert.Equal("[b][FFFD00FF]3[-]/10", row.lbProg.text);
        Assert.False(row.claimCol.enabled);
        Assert.False(p.tickicon.activeSelf);

        // 3 plus 20 gives 23, which is past the goal of 10, so claiming becomes possible again.
        GameData.instance.AddDailyMission(DAILY_MISSION.USE_BOOSTER, 20);
        Assert.True(row.claimCol.enabled);
        row.TakeReward();
        Engine.Run(0.1f);
        // The second stage pays 900, which takes 200 to 1100.
        Assert.Equal(1100, GameData.instance.Coin);
        // After the last stage the row is destroyed. Unity's overloaded == reports a destroyed
        // object as null, which Assert.Null would not.
        Assert.True(row == null);
        p.HidePanel();
        p.OpenPanel();
        Engine.Step();
        // A reopened panel lists no finished missions.
        Assert.Equal(0, p.grd.transform.childCount);

        // Moving the mission day back one day makes the next menu open reset the goal to amount 0
        // and stage -1.
        GameData.instance.DailyMissionDay = DateTime.Today.AddDays(-1);
        TestScene.Open("menu");
        Assert.Equal(0, GameData.instance.GetDailyGoalData(0).amount);
        Assert.Equal(-1, GameData.instance.GetDailyGoalData(0).lastStage);
    }

    [Fact]
    public void J11_CoinCounter_StepsToBalance_ShortCheckShakes()
    {
        TestScene.Load("menu");
        CoinShowUI c = ShopAllUI.instance.coinUI.coinShow;
        Assert.Equal("[b]100", c.lbCoin.text);
        GameData.instance.Coin = 600;
        Engine.Step();
        // Substring(3) drops the bold tag. After one step the counter is between the old and new
        // balance, not at either one.
        Assert.InRange(int.Parse(c.lbCoin.text.Substring(3)), 101, 599);
        Engine.Run(0.5f);
        Assert.Equal("[b]600", c.lbCoin.text);

        // Asking for one coin more than the balance fails: the counter shakes and plays a sound,
        // and the balance stays the same.
        Assert.False(c.CheckEnoughCoin(601));
        Assert.True(c.twCoin.enabled);
        Assert.True(GameMusicPlayer.instance.soundSource.isPlaying);
        Assert.Equal(600, GameData.instance.Coin);
    }

    [Fact]
    public void J12_DemoFight_RandomBackground_TwoColouredBotsFightInTheArena()
    {
        // Seeded: the same fight each run, whose first minute would push a fighter past a wall's place.
        UnityEngine.Random.InitState(30);
        TestScene.Load("menu");
        VisualMenu v = TestScene.Find<VisualMenu>();
        // The background sprite's index must also be the only one of the three ground groups that
        // is active.
        int bg = Array.IndexOf(v.sprNen, v.nenSprite.sprite2D);
        Assert.InRange(bg, 0, v.sprNen.Length - 1);
        Assert.Equal(new[] { bg }, Enumerable.Range(0, 3).Where(i => v.visualGroundGroup[i].activeSelf));
        // The two bots have different colours, and each AI targets the other.
        Assert.NotEqual(v.stick1.startColor, v.stick2.startColor);
        Assert.Same(v.stick2, v.stick1.GetComponent<StickmanAI>().TargetStickman);
        Assert.Same(v.stick1, v.stick2.GetComponent<StickmanAI>().TargetStickman);
        // With this seed the first hit lands after 4.3 s.
        for (int i = 0; i < 60 && v.stick1.currentHealth + v.stick2.currentHealth == 200; i++)
            Engine.Run(0.5f);
        // The loop ends at the first hit or after 30 s. A combined health under 200 proves that
        // one fighter took damage.
        Assert.True(v.stick1.currentHealth + v.stick2.currentHealth < 200);
        // The arena's walls and floor hold both fighters over a minute of fighting.
        for (int i = 0; i < 120; i++)
        {
            // For 60 s, every half second, both hips must stay inside x = ±11.5 and above y = 0.
            Engine.Run(0.5f);
            foreach (Stickman s in new[] { v.stick1, v.stick2 })
                Assert.True(Mathf.Abs(s.hip.position.x) < 11.5f && s.hip.position.y > 0);
        }
        // A bot not yet alerted goes on without a gameplay controller in the menu.
        v.stick1.GetComponent<StickmanAI>().readyAttack = false;
        Engine.Run(0.5f);
        // With no gameplay controller in the menu, a bot that is not ready to attack must still
        // run without throwing.
        Assert.Equal(0, Engine.Exceptions);
    }

    [Fact]
    public void J13_RateMoreGamesRankingExit()
    {
        TestScene.Load("menu");
        MenuUI m = TestScene.Find<MenuUI>();
        // The host writes link openings and ranking calls to the console, so the output is
        // captured into a StringWriter.
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            m.Rate();
            m.MoreGames();
            m.Ranking();
            m.Exit();
        }
        finally
        {
            // The console is restored in finally, so a throwing call cannot leave later output
            // going to this log.
            Console.SetOut(console);
        }
        // Rate and MoreGames each open a store page: one for the app and one for the developer.
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", log.ToString());
        Assert.Contains("OpenURL https://play.google.com/store/apps/dev?id=", log.ToString());
        Assert.Contains("OPENING GAME RANKING", log.ToString());
        // Exit asks the engine to quit, and the engine records that as Quit instead of closing.
        Assert.True(Engine.Quit);
    }
}
