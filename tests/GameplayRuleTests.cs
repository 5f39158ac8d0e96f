// The rules the gameplay jobs rest on: endless stage steps, map missions and waves, losing on time
// or death, stars by health left, the endless continue panel's other ways out, the laser, the
// supply box's weapon reward and refusals, and the tutorial stick hint's steps.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TutorialThongMinhVaiLoz;
using Xunit;
using static GameplayTests;
using Object = UnityEngine.Object;

public class GameplayRuleTests
{
    // Bot stage 1-3 then the map stage rises, capped at (4, 3); map stage 1 drops weapons, 2 equips
    // them, 3 and up both; the supply chance follows the bot stage; prefabs rotate; unlock all
    // plays every pool prefab.
    [Fact]
    public void EndlessData_NextEndless_StepsCapsAndSetsWeaponsAndChance()
    {
        TestScene.Load("gameplay");
        EndlessData e = new EndlessData(0, 1, new List<int> { 0, 2 }, false, false);
        string[] want =
        {
            "0 2 False False 40 1", "0 3 False False 50 0", "1 1 True False 30 1", "1 2 True False 40 0",
            "1 3 True False 50 1", "2 1 False True 30 0", "2 2 False True 40 1", "2 3 False True 50 0",
            "3 1 True True 30 1", "3 2 True True 40 0", "3 3 True True 50 1", "4 3 True True 50 0",
            "4 3 True True 50 1",
        };
        foreach (string w in want)
        {
            e.weaponPool = 0;
            e.NextEndless();
            Assert.Equal(w, string.Join(" ", e.mapStage, e.botStage, e.weaponDrop, e.weaponEquip, e.pickUpChance, e.currentID));
            Assert.Equal(13, e.weaponPool);
        }

        GameData.instance.unlockAll = true;
        e = new EndlessData(0, 1, new List<int> { 0, 2 }, false, false);
        Assert.Equal(new[] { 0, 1, 2 }, e.PrefabsIDs);
    }

    // The next stage spawns botStage bots, armed under weaponEquip, with loose weapons under weaponDrop.
    [Fact]
    public void EndlessStage_SpawnsFromEndlessData()
    {
        GameplayController g = Play(0, true);
        g.endless.mapStage = 2;
        g.endless.botStage = 3;
        Kill(Bots(g).Single());
        Engine.Run(7);
        Assert.True(Bots(g).Single().HasWeapon);
        Assert.Single(Object.FindObjectsOfType<Weapon>(), w => !w.HasOwner);
    }

    [Fact]
    public void Map_MissionsSetTargetAndTimer_NextWaveSkipsEmptyOrdersAndWraps()
    {
        Engine.Reset();
        Map m = new GameObject("map").AddComponent<Map>();
        List<MapMission> missions = new List<MapMission>();
        List<MapBot> bots = new List<MapBot> { new MapBot { order = 0 }, new MapBot { order = 2 }, new MapBot { order = -1 } };
        m.data = new MapData(0, 0, 60, missions, bots, new List<MapWeapon>(), new List<int> { 5, 6, 7 }, new MapPlayer());
        Assert.Equal(0, m.fightUntilGetEnough);
        Assert.Equal(0, m.timerLevel);
        missions.Add(new MapMission { missionID = 4, num = 5000 });
        Assert.Equal(0, m.timerLevel);
        missions.Add(new MapMission { missionID = 4, num = 300 });
        missions.Add(new MapMission { missionID = 4, num = 90 });
        missions.Add(new MapMission { missionID = 5, num = 3 });
        missions.Add(new MapMission { missionID = 5, num = 8 });
        Assert.Equal(90, m.timerLevel);
        Assert.Equal(8, m.fightUntilGetEnough);

        Assert.Equal(2, m.data.maxOrder);
        int[] waves = new int[4], prefabs = new int[4];
        for (int i = 0; i < 4; i++)
        {
            m.NextWave();
            waves[i] = m.playingwave;
            prefabs[i] = m.usingprefabindex;
        }
        Assert.Equal(new[] { 2, 0, 2, 0 }, waves);
        Assert.Equal(new[] { 1, 2, 0, 1 }, prefabs);
    }

    // Outside endless there is no continue: the player's death loses at once, as the time limit does.
    [Fact]
    public void Lose_TimeUpUnderMission4_OrPlayerDeath()
    {
        GameplayController g = Play(1);
        g.gameTime = 88;
        Engine.Run(1);
        Assert.Equal("00:01", g.ingameUI.lbTime.text);
        Assert.Equal(GAMEPLAY_STATE.PLAYING, g.State);
        Engine.Run(1);
        Assert.Equal(GAMEPLAY_STATE.LOSE, g.State);
        Engine.Run(1.6f);
        Assert.True(g.ingameUI.losePanel.activeSelf);
        Assert.False(g.ingameUI.winPanel.activeSelf);

        g = Play(0);
        Kill(g.player);
        Assert.False(g.player.isAlive);
        Assert.False(g.panelContinue.panel.activeSelf);
        Assert.Equal(GAMEPLAY_STATE.LOSE, g.State);
    }

    // Level 3: waves 0 and 1 loop until the sixth kill wins; the second world is not bought, so the highest
    // level stays.
    [Fact]
    public void Mission5_WavesLoopUntilKillTarget_LockedWorldStaysShut()
    {
        GameplayController g = Play(2);
        foreach (int wave in new[] { 0, 1, 0 })
        {
            Assert.Equal(wave, g.map.playingwave);
            foreach (Stickman b in Bots(g))
                Kill(b);
            Engine.Run(7);
        }
        Assert.Equal(1, g.map.playingwave);
        Assert.Equal(GAMEPLAY_STATE.PLAYING, g.State);
        Kill(Bots(g).Single());
        Assert.Equal(GAMEPLAY_STATE.WIN, g.State);
        Assert.Equal(3, GameData.instance.GetLevelStar(0, 2));
        Assert.False(GameData.instance.CheckHasLevel(1, 0));
        Assert.Equal(0, GameConfig.instance.CurrentHighestWorld);
        Assert.Equal(2, GameConfig.instance.CurrentHighestLevel);
    }

    [Fact]
    public void Win_StarsByHealthLeft()
    {
        foreach (int[] c in new[] { new[] { 67, 3 }, new[] { 66, 2 }, new[] { 33, 1 } })
        {
            GameplayController g = Play(0);
            Kill(Bots(g).Single());
            Engine.Run(7);
            Stickman bot = Bots(g).Single();
            g.player.TakeDamage(bot, 100 - c[0], Torso(g.player));
            Kill(bot);
            Engine.Run(4);
            Assert.Equal(c[1], g.ingameUI.stars.Count(s => s.activeSelf));
            Assert.Equal(c[1], GameData.instance.GetLevelStar(0, 0));
        }
    }

    [Fact]
    public void ContinuePanel_ShortOfCoinsWaits_TimeOutEndsRun_VideoRespawns()
    {
        GameplayController g = Play(0, true);
        Stickman p = g.player;
        Kill(p);
        Engine.Step();
        TestScene.Tap(g.panelContinue, "RespawnWithCoin");
        Assert.Equal(100, GameData.instance.Coin);
        Assert.Equal(0, p.currentHealth);
        Engine.Run(9.5f);
        Assert.True(g.panelContinue.panel.activeSelf);
        Engine.Run(0.6f);
        Assert.False(p.isAlive);
        Assert.False(g.panelContinue.panel.activeSelf);
        Assert.Equal(GAMEPLAY_STATE.LOSE, g.State);
        Engine.Run(2);
        Assert.Equal("Best: 0", g.ingameUI.lbLoseInfo.text);

        g = Play(0, true);
        p = g.player;
        Kill(p);
        Engine.Step();
        TestScene.Tap(g.panelContinue, "RespawnWithVideo");
        Assert.Equal(p.maxHealth, p.currentHealth);
        Assert.False(g.panelContinue.panel.activeSelf);
        Engine.Run(11);
        Assert.True(p.isAlive);
        Assert.Equal(GAMEPLAY_STATE.PLAYING, g.State);
    }

    // The beam, on, kills a fighter standing under it.
    [Fact]
    public void Laser_BeamKillsFighterBelow()
    {
        GameplayController g = Play(1);
        Engine.Run(4);
        Stickman bot = Bots(g)[0];
        Put(bot, -2, 2);
        Engine.Run(0.5f);
        Assert.False(bot.isAlive);
    }

    // Bot hits leave the box; a weapon box arms its opener; a box opened while paused gives nothing.
    [Fact]
    public void SupplyBox_WeaponArmsPlayer_BotHitsAndPauseGiveNothing()
    {
        GameplayController g = Play(0, true);
        Stickman p = g.player, bot = Bots(g)[0];
        SupplyBox box = Object.Instantiate(g.supplyBoxPrefab, g.usingMap.transform);
        box.SetBox(SUPPLY_TYPE.WEAPON);
        Assert.Equal("boxWeapon", box.sprRend.sprite.name);
        for (int i = 0; i < 4; i++)
            box.TakeDamage(bot);
        Engine.Step();
        Assert.True(box != null);
        Assert.False(box.healthSprite.gameObject.activeSelf);
        for (int i = 0; i < 4; i++)
            box.TakeDamage(p);
        Engine.Step();
        Assert.True(box == null);
        Assert.True(p.HasWeapon);

        box = Object.Instantiate(g.supplyBoxPrefab, g.usingMap.transform);
        box.SetBox(SUPPLY_TYPE.BOOSTER);
        Program.Run("key", "Escape");
        for (int i = 0; i < 4; i++)
            box.TakeDamage(p);
        Engine.Step();
        Assert.True(box == null);
        Assert.False(ShopAllUI.instance.boosterUI.shopBooster.activeSelf);
    }

    // The tutorial's hint over the attack stick tweens 50 out along one of eight directions, the next
    // one 45 degrees clockwise.
    [Fact]
    public void MoveRepeat_TweensFiftyOut_SideOneStepsClockwise()
    {
        TestScene.Load("tutorial");
        TutorialController t = Object.FindObjectOfType<TutorialController>();
        Random.InitState(1);
        t.rightstick.SetActive(true);
        TweenPosition tp = t.rightstick.GetComponent<TweenPosition>();
        Engine.Run(1.3f);
        Vector3 a = tp.to;
        Assert.Equal(50, a.magnitude, 3);
        Vector3 at = t.rightstick.transform.localPosition;
        Assert.True(at.magnitude > 0);
        Assert.InRange(Vector3.Angle(a, at), 0, 1);
        Engine.Run(3);
        Assert.Equal(45, Vector3.Angle(a, tp.to), 1);
        Assert.True(Vector3.Cross(a, tp.to).z < 0);

        // Hidden and shown again, it keeps one repeat (every 2.5 to 3 s), not one more each time.
        t.rightstick.SetActive(false);
        t.rightstick.SetActive(true);
        int moves = 0;
        for (float end = Time.time + 6; Time.time < end; Engine.Step())
            if (Vector3.Angle(a, tp.to) > 1)
            {
                moves++;
                a = tp.to;
            }
        Assert.InRange(moves, 2, 3);
    }
}
