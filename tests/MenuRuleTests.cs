// The rules the menu jobs rest on: level unlocks and stars, daily missions and bonus, the lucky
// spin's prize ranges (coin spins hidden mid-spin) and the hero offer's in-app and video paths.
using System.Linq;
using UnityEngine;
using DailyMissionHayVaiLoz;
using Xunit;
using Random = UnityEngine.Random;

public class MenuRuleTests
{
    [Fact]
    public void Levels_UnlockNeverCloses_StarsKeepBestAndSumPerWorld()
    {
        TestScene.Load("menu");
        GameData d = GameData.instance;
        // A fresh menu opens only world 0's level 0.
        Assert.True(d.CheckHasLevel(0, 0));
        Assert.False(d.CheckHasLevel(0, 1));
        Assert.False(d.CheckHasWorld(1));
        Assert.False(d.CheckHasLevel(1, 0));
        d.SaveNewWorldUnlock(0, 2);
        // Unlocking level 1 after level 2 leaves level 2 open.
        d.SaveNewWorldUnlock(0, 1);
        Assert.True(d.CheckHasLevel(0, 2));
        // Opening world 1 opens only its level 0.
        d.SaveNewWorldUnlock(1, 0);
        Assert.True(d.CheckHasWorld(1));
        Assert.True(d.CheckHasLevel(1, 0));
        Assert.False(d.CheckHasLevel(1, 1));

        d.SaveLevelStar(0, 0, 2);
        // A lower star count leaves the best in place, so level 0 keeps 2; world 0 sums to 2 + 3 =
        // 5.
        d.SaveLevelStar(0, 0, 1);
        d.SaveLevelStar(0, 2, 3);
        Assert.Equal(2, d.GetLevelStar(0, 0));
        Assert.Equal(5, d.GetWorldStar(0));
        Assert.Equal(0, d.GetWorldStar(1));
    }

    [Fact]
    public void DailyMission_StagesPayOnceEach_FinishedMissionTakesNoMore()
    {
        TestScene.Load("menu");
        GameData d = GameData.instance;
        DailyMissionItemData m = d.GetDailyGoalData(0);
        int done = 0;
        d.OnDailyGoalDone += x => done++;

        // USE_BOOSTER reaches its first stage at 3 uses (2 + 1); that stage pays 100 and fires
        // OnDailyGoalDone once, and a further use fires nothing.
        d.AddDailyMission(DAILY_MISSION.USE_BOOSTER, 2);
        Assert.False(m.CanCollect());
        Assert.Equal(0, done);
        d.AddDailyMission(DAILY_MISSION.USE_BOOSTER, 1);
        Assert.True(m.CanCollect());
        Assert.Equal(100, m.getPrize());
        Assert.Equal(1, done);
        d.AddDailyMission(DAILY_MISSION.USE_BOOSTER, 1);
        Assert.Equal(1, done);

        // 16 more uses bring the total to 20, the last stage, which fires the second event. After
        // lastStage is set, the mission is totally done, and later uses stay capped at 20 without
        // firing.
        d.AddDailyMission(DAILY_MISSION.USE_BOOSTER, 16);
        Assert.Equal(2, done);
        m.lastStage = m.getStage();
        Assert.True(m.TotallyDone());
        Assert.Equal(0, m.GetCurrentReward());
        Assert.Equal(20, m.GetCurrentStage());
        d.AddDailyMission(DAILY_MISSION.USE_BOOSTER, 5);
        Assert.Equal(20, m.amount);
        Assert.Equal(2, done);
    }

    [Fact]
    public void DailyBonus_AfterFifthDay_StreakWrapsToFirst()
    {
        TestScene.Load("menu", false);
        GameData.instance.DoneTutorialFirstTime = true;
        // The stored bonus string is written before the menu opens again, so the opened menu reads
        // it. After collecting, it equals TestScene.Today(0) and coins end at 600.
        GameData.instance.CurrentDailyBonus = "1:1:2000:4";
        TestScene.Open("menu");
        MenuUI m = TestScene.Find<MenuUI>();
        Assert.Equal("Today", m.listDailyItem[4].lbDay.text);
        m.CollectPrize();
        Assert.Equal(600, GameData.instance.Coin);
        Assert.Equal(TestScene.Today(0), GameData.instance.CurrentDailyBonus);
    }

    // Rolls 0-98 fall in the slots' cumulative winrate ranges (25, 15, 15, 15, 5, 10, 10, 4).
    [Fact]
    public void LuckySpin_RollPicksSlotByCumulativeWinrate()
    {
        TestScene.Load("menu");
        LuckySpinUI s = TestScene.Find<LuckySpinUI>();
        // The rolls come in pairs, the lowest and highest of each slot, so i / 2 is the slot
        // index: 25 and 39 both map to slot 1.
        int[] rolls = { 0, 24, 25, 39, 40, 54, 55, 69, 70, 74, 75, 84, 85, 94, 95, 98 };
        for (int i = 0; i < rolls.Length; i++)
        {
            int seed = 0;
            // Seeds are tried upward until Range(0, 99) draws the wanted roll; reseeding with that
            // seed relies on the spin's roll being the first draw after seeding.
            do Random.InitState(++seed); while (Random.Range(0, 99) != rolls[i]);
            // Coins are reset before every spin, so the price is always affordable. The stock
            // change must match MenuTests.Pays for the slot and the price.
            GameData.instance.Coin = 1000;
            int[] before = MenuTests.Stock();
            Random.InitState(seed);
            s.SpinWithCoin();
            s.HideLuckySpin();
            Assert.Equal(MenuTests.Pays(s.slots[i / 2], s.spinPrice), MenuTests.Stock(before));
        }
    }

    [Fact]
    public void HeroOffer_InAppUnpaidUnlocksNothing_EachVideoCountsDown()
    {
        TestScene.Load("menu");
        GameData d = GameData.instance;
        // With heroes 1 and 3 unlocked, the offer is for hero 5. Until pay is set, the in-app tap
        // unlocks nothing and leaves the panel open.
        d.UnlockHero(1);
        d.UnlockHero(3);
        SaleOffUI s = ShopAllUI.instance.saleOffUI;
        s.ShowPanel(true);
        TestScene.Tap(s, "UnlockSaleOffWithInapp");
        Assert.False(d.HasHero(5));
        Assert.True(s.panel.activeSelf);
        PurchaseInappHandler.mInstance.pay = true;
        TestScene.Tap(s, "UnlockSaleOffWithInapp");
        Assert.True(d.HasHero(5));
        Assert.False(s.panel.activeSelf);

        // Once more heroes are unlocked, the offer moves to hero 2, shown as Green Giant, for
        // video only: five videos, each counting the label down, and the fifth unlocks hero 2 and
        // selects it.
        foreach (int id in new[] { 0, 4, 6, 7 })
            d.UnlockHero(id);
        s.ShowPanel(true);
        Assert.Equal("Green Giant", s.lbName.text);
        Assert.True(s.buttonVideo.activeSelf);
        Assert.False(s.buttonInapp.activeSelf);
        Assert.Equal("5", s.lbVideo.text);
        for (int i = 4; i > 0; i--)
        {
            TestScene.Tap(s, "UnlockSaleOffWithVideo");
            Assert.Equal(i.ToString(), s.lbVideo.text);
        }
        Assert.False(d.HasHero(2));
        TestScene.Tap(s, "UnlockSaleOffWithVideo");
        Assert.True(d.HasHero(2));
        Assert.Equal(2, d.CurrentHero);
        Assert.False(s.panel.activeSelf);
    }
}
