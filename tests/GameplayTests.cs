// The gameplay jobs J15, J22-J29, each run from a returning player's menu into the host's
// gameplay scene as MenuUI loads it, then played through the HUD, the keys and the sticks.
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Seed 0 is used here, where FighterTests uses 1, so the two classes' random draws differ.
/// </summary>
public class GameplayTests
{
    // Continue (or Endless) from the menu at world 0's given level; waits out the 3-2-1 count. The
    // bots' AI is off, so that every blow is the test's own.
    internal static GameplayController Play(int level, bool endless = false, CONTROL_STYLE control = CONTROL_STYLE.TWO_JOYSTICK)
    {
        TestScene.Load("menu");
        Random.InitState(0);
        GameConfig.instance.CurrentHighestLevel = level;
        // The control style is stored before Continue, so the gameplay scene builds its controller
        // in that style.
        GameConfig.instance.Control = (int)control;
        MenuUI m = TestScene.Find<MenuUI>();
        if (endless) m.Endless();
        else m.Continue();
        Engine.Step();
        Engine.Step();
        // The AI is switched off before the count runs, so no bot acts during the count or after
        // it.
        GameplayController.instance.enableAI = false;
        Engine.Run(3.1f);
        return GameplayController.instance;
    }

    internal static Stickman[] Bots(GameplayController g)
    {
        // Bots keep the order of players, so Bots(g)[0] is always the first bot listed.
        return g.players.Where(p => p.isBot).ToArray();
    }

    internal static StickmanPart Torso(Stickman s)
    {
        return s.torso.GetComponent<StickmanPart>();
    }

    // A blow from the other side that takes all of s's health.
    internal static void Kill(Stickman s)
    {
        GameplayController g = GameplayController.instance;
        // The blow deals exactly the current health, so health lands on 0. The player's attacker
        // is Bots(g)[0], which throws if no bot remains.
        s.TakeDamage(s.isBot ? g.player : Bots(g)[0], s.currentHealth, Torso(s));
    }

    // Moves the fighter so its hip is at (x, y), falling at vy.
    internal static void Put(Stickman s, float x, float y, float vy = 0)
    {
        // The whole root moves by the hip's offset, so every part keeps its pose. A hip at (3, 1)
        // put at (-15, 5) moves the root by (-18, 4).
        s.transform.position += new Vector3(x, y, 0) - s.hip.position;
        // Every body's velocity is replaced, so any sideways motion is cleared and all parts fall
        // at vy.
        foreach (Rigidbody rb in s.GetComponentsInChildren<Rigidbody>())
            rb.velocity = new Vector3(0, vy, 0);
    }

    [Fact]
    public void J15_LevelStart_MapAndFightersFromData_CountThenPlaying()
    {
        // Play is not used, because the count is checked while it runs; the AI is also left on
        // here.
        TestScene.Load("menu");
        GameConfig.instance.CurrentHighestLevel = 1;
        GameConfig.instance.Control = (int)CONTROL_STYLE.ONE_JOYSTICK;
        TestScene.Find<MenuUI>().Continue();
        Engine.Step();
        Engine.Step();
        GameplayController g = GameplayController.instance;
        // Level 1 builds map prefab 1, two bots at 80 health in the given colour, and exactly one
        // weapon with no owner.
        Assert.Equal(1, g.usingMap.prefabID);
        Assert.Equal(new[] { 80, 80 }, Bots(g).Select(b => b.maxHealth));
        Assert.Equal((Color)new Color32(3, 174, 128, 255), Bots(g)[0].startColor);
        Assert.Single(Object.FindObjectsOfType<Weapon>(), w => !w.HasOwner);
        Assert.Equal(GAMEPLAY_STATE.COUNTING, g.State);
        Assert.Equal("3", g.ingameUI.lbCount.text);
        Assert.True(g.player.movement.onOutControl);
        Assert.Equal("01:30", g.ingameUI.lbTime.text);
        // ONE_JOYSTICK hides the movement joystick and shows the button group.
        Assert.False(g.controller.movementJoystick.gameObject.activeSelf);
        Assert.True(g.controller.buttonGroup.activeSelf);

        Engine.Run(3.1f);
        Assert.Equal(GAMEPLAY_STATE.PLAYING, g.State);
        Assert.False(g.ingameUI.lbCount.gameObject.activeSelf);
        Assert.False(g.player.movement.onOutControl);
        // The clock starts at PLAYING and shows whole seconds rounded down: 0.1 s past the count
        // shows 01:29 (89.9 s), and 2 s later 01:27 (87.9 s).
        Assert.Equal("01:29", g.ingameUI.lbTime.text);
        Engine.Run(2);
        Assert.Equal("01:27", g.ingameUI.lbTime.text);
    }

    [Fact]
    public void J22_WavesWinLose_ClearedWaveBringsNextMap_LastWinsAndOpensNextLevel()
    {
        GameplayController g = Play(1);
        foreach (Stickman b in Bots(g))
            Kill(b);
        Engine.Run(7);
        Assert.Equal(1, g.map.playingwave);
        Assert.Equal(0, g.usingMap.prefabID);
        Assert.Equal(GAMEPLAY_STATE.PLAYING, g.State);
        Stickman last = Bots(g).Single();
        Assert.Equal(100, last.maxHealth);

        Kill(last);
        // The last kill sets WIN at once; the panel, the 3 stars and the level 2 unlock are
        // checked after 4 s.
        Assert.Equal(GAMEPLAY_STATE.WIN, g.State);
        Engine.Run(4);
        Assert.True(g.ingameUI.winPanel.activeSelf);
        Assert.Equal(3, GameData.instance.GetLevelStar(0, 1));
        Assert.True(GameData.instance.CheckHasLevel(0, 2));
        Assert.Equal(2, GameConfig.instance.CurrentHighestLevel);

        // Back from a win lands on the levels panel rather than the main menu.
        TestScene.Tap(g, "BackToMenu");
        Engine.Run(0.1f);
        MenuUI m = TestScene.Find<MenuUI>();
        Assert.True(m.levelsPanel.activeSelf);
        Assert.False(m.menuPanel.activeSelf);
    }

    [Fact]
    public void J23_Endless_StageAdvancesAndBestSaved_ContinueWithCoins()
    {
        GameplayController g = Play(0, true);
        Assert.Equal(GAME_MODE.ENDLESS, GameConfig.instance.SelectingMode);
        Kill(Bots(g).Single());
        // One cleared endless stage saves a best of 1 and moves to map prefab 2 with two bots.
        Engine.Run(7);
        Assert.Equal(1, GameData.instance.EndlessBest);
        Assert.Equal(2, g.usingMap.prefabID);
        Assert.Equal(0, g.endless.mapStage);
        Assert.Equal(2, g.endless.botStage);
        Assert.Equal(2, Bots(g).Length);

        // With 600 coins the player can buy the continue; the balance falls to 100, so it costs
        // 500.
        GameData.instance.Coin = 600;
        Stickman p = g.player;
        // In endless, a fatal blow leaves the player alive and opens the continue panel, whose
        // countdown reads 00:07 three seconds later.
        Kill(p);
        Engine.Step();
        Assert.True(p.isAlive);
        Assert.True(g.panelContinue.panel.activeSelf);
        Engine.Run(3);
        Assert.Equal("00:07", g.panelContinue.lbTime.text);
        TestScene.Tap(g.panelContinue, "RespawnWithCoin");
        Assert.Equal(100, GameData.instance.Coin);
        Assert.Equal(p.maxHealth, p.currentHealth);
        Assert.False(g.panelContinue.panel.activeSelf);
        // Respawning goes through the 3-2-1 count again before PLAYING.
        Assert.Equal(GAMEPLAY_STATE.COUNTING, g.State);
        Engine.Run(3.1f);
        Assert.Equal(GAMEPLAY_STATE.PLAYING, g.State);
    }

    [Fact]
    public void J24_Pause_EscapeFreezesTime_ResumeRestores()
    {
        GameplayController g = Play(0);
        Program.Run("key", "Escape");
        Assert.Equal(GAMEPLAY_STATE.PAUSE, g.State);
        Assert.Equal(0, Time.timeScale);
        Assert.True(g.ingameUI.pausePanel.activeSelf);
        string shown = g.ingameUI.lbTime.text;
        // While timeScale is 0, two seconds of run leave the clock label unchanged.
        Engine.Run(2);
        Assert.Equal(shown, g.ingameUI.lbTime.text);

        TestScene.Tap(g, "ResumeGame");
        Assert.Equal(GAMEPLAY_STATE.PLAYING, g.State);
        Assert.Equal(1, Time.timeScale);
        Assert.False(g.ingameUI.pausePanel.activeSelf);
        Engine.Run(2);
        Assert.NotEqual(shown, g.ingameUI.lbTime.text);
    }

    [Fact]
    public void J25_SupplyBox_FourPunchesOpenFreeBoosterShop()
    {
        GameplayController g = Play(0, true);
        Stickman p = g.player;
        // A box as an endless stage drops it (SpawnEndlessStage), next to the player.
        SupplyBox box = Object.Instantiate(g.supplyBoxPrefab, p.torso.position + Vector3.right * 3, Quaternion.identity, g.usingMap.transform);
        box.SetBox(SUPPLY_TYPE.BOOSTER);
        Engine.Run(0.5f);
        const string stick = "AttackStick/CanvasCustomJoyStick";
        // Punch down-right into the box, then step back with a punch to the left.
        for (int i = 0; i < 8 && box != null; i++)
        {
            Program.Run("drag", stick, i % 2 == 0 ? "1180" : "980", "140");
            Engine.Run(0.2f);
            Program.Run("drop", stick);
            Engine.Run(0.3f);
            if (i == 0)
            {
                Assert.True(box.healthSprite.gameObject.activeSelf);
                // The first hit shows the box's health bar at x scale 6; two idle seconds hide it
                // again.
                Assert.Equal(6, box.healthSprite.transform.localScale.x);
                Engine.Run(2);
                Assert.False(box.healthSprite.gameObject.activeSelf);
            }
        }
        Assert.True(box == null);
        ShopBoosterUI shop = ShopAllUI.instance.boosterUI;
        Assert.True(shop.shopBooster.activeSelf);
        // The box opens the booster shop for free: the kill item's price reads 0, and the player
        // stays out of control while it is open.
        Assert.Equal("[b]0", shop.killItem.lbPrice.text);
        Assert.True(p.movement.onOutControl);

        shop.killItem.Buy();
        // The purchase costs nothing, so coins stay at the 100 the player starts with, and
        // BuffBooster reads 2.
        Assert.Equal(100, GameData.instance.Coin);
        Assert.Equal(2, GameData.instance.BuffBooster);
        TestScene.Tap(g, "CloseFreeBoosterPanel");
        Assert.False(shop.shopBooster.activeSelf);
        Assert.False(p.movement.onOutControl);
    }

    [Fact]
    public void J26_HazardsAndProps_EachActsOnAFighterPutInIt()
    {
        GameplayController g = Play(0);
        Assert.True(Object.FindObjectOfType<PlayAudioSourceOnAwake>().GetComponent<AudioSource>().isPlaying);
        Stickman bot = Bots(g)[0], p = g.player;

        // Ground: landing raises dust and a step sound.
        Put(p, -15, 5);
        // The player is dropped at x -15 from height 5. Within 60 frames the step sound plays and
        // dust appears within a unit of x -15.
        for (int i = 0; i < 60 && !p.audioSource.isPlaying; i++)
            Engine.Step();
        Assert.True(p.audioSource.isPlaying);
        Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "runParticle(Clone)" && Mathf.Abs(r.transform.position.x + 15) < 1);
        // The water's texture offset moves 0.2 per second of Time.time, checked to 3 decimals.
        Assert.Equal(Time.time * 0.2f, Object.FindObjectOfType<WaterUpDown>().rend.material.mainTextureOffset.x, 3);

        // The spiked ball, let go, falls on the fighter below.
        Put(bot, 10, 2.5f);
        TestScene.Tap(Object.FindObjectOfType<CauGai>(), "StartSwing");
        Engine.Run(2);
        Assert.False(bot.isAlive);

        // The fire totem rises under a fighter standing in it.
        Engine.Run(7);
        bot = Bots(g)[0];
        Put(bot, -26, 2.5f);
        Engine.Run(1.5f);
        Assert.False(bot.isAlive);

        // Water kills; deeper down the fighter is hidden.
        Put(p, 0, -38);
        Engine.Run(0.1f);
        Assert.False(p.isAlive);
        Engine.Run(3);
        Assert.False(p.gameObject.activeSelf);

        // The factory: a bomb hit hard blows once, throwing the fighter back up; the laser runs 3 s in 7.
        g = Play(1);
        bot = Bots(g)[1];
        Bomb bomb = Object.FindObjectOfType<Bomb>();
        Rigidbody hip = bot.hip.GetComponent<Rigidbody>();
        Put(bot, 2, 5, -30);
        Engine.Step();
        float falling = hip.velocity.y;
        Engine.Step();
        Assert.True(bomb == null);
        // Each part that lands on it reports the hit in the same step; one blast gives each of the 12
        // parts at most 5000 over a step on the fighter's 43, 28 in all.
        Assert.InRange(hip.velocity.y - falling, 10, 28);
        Laser laser = Object.FindObjectOfType<Laser>();
        Assert.False(laser.objectLaser.activeSelf);
        Engine.Run(4);
        Assert.True(laser.objectLaser.activeSelf);
    }

    [Fact]
    public void J27_SlowMotionAndHitFlash_HitFadesBack_LastKillSlowsTime()
    {
        GameplayController g = Play(0);
        Stickman bot = Bots(g).Single();
        SpriteRenderer torso = bot.torso.GetComponent<SpriteRenderer>();
        Color start = torso.color;
        bot.TakeDamage(g.player, 10, Torso(bot));
        // A 10-point hit sets the torso to hitColor at once. It is still between the two colours
        // after 1 s and back to the start colour after 4 s in all.
        Assert.Equal(bot.hitColor, torso.color);
        Engine.Run(1);
        Assert.NotEqual(bot.hitColor, torso.color);
        Assert.NotEqual(start, torso.color);
        Engine.Run(3);
        Assert.Equal(start, torso.color);

        Kill(bot);
        // The last kill slows time to 0.2 and scales the physics step with it: 0.02 × 0.2 = 0.004.
        // Both values are back to normal after 2.7 s.
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal(0.004f, Time.fixedDeltaTime, 5);
        Engine.Run(2.7f);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime, 5);
    }

    [Fact]
    public void J28_Joysticks_DragClampsAndDrives_DropRecentres()
    {
        GameplayController g = Play(0, false, CONTROL_STYLE.ONE_JOYSTICK);
        Canvas2DirectionJoystick move = g.controller.directionJoystick;
        CanvasCustomJoyStick attack = g.controller.attackJoystick;
        float x = g.player.hip.position.x;

        Program.Run("drag", "Canvas2DirectionJoystick", "400", "260");
        // The one-joystick move stick gives Value 1 to the right, and its knob stays at local y 0,
        // moving only sideways.
        Assert.Equal(1, move.Value);
        Assert.Equal(0, move.joyButton.transform.localPosition.y);
        Engine.Run(0.5f);
        Assert.True(g.player.hip.position.x > x + 1);
        Program.Run("drop", "Canvas2DirectionJoystick");
        Assert.Equal(0, move.Value);

        Program.Run("drag", "AttackStick/CanvasCustomJoyStick", "1140", "280");
        // The drag lands 60 right of and 80 above the (1080, 200) centre Stick uses, 100 pixels in
        // all, and the value reads (0.6, 0.8).
        Assert.Equal(0.6f, attack.Value.x, 3);
        Assert.Equal(0.8f, attack.Value.y, 3);
        Program.Run("drop", "AttackStick/CanvasCustomJoyStick");
        Assert.Equal(Vector2.zero, attack.Value);
    }

    [Fact]
    public void J29_KillReward_PaysMoneyKillShownAsFlyingText()
    {
        GameplayController g = Play(0);
        Kill(Bots(g).Single());
        // The kill pays 10 coins, 100 to 110, shown on a flying text whose tween runs until it is
        // destroyed within 6 s.
        Assert.Equal(110, GameData.instance.Coin);
        NGUIFlyingText ft = Object.FindObjectOfType<NGUIFlyingText>();
        Assert.Equal("10", ft.lbcoin.text);
        Assert.True(ft.tweenpos.enabled);
        Engine.Run(6);
        Assert.True(ft == null);
    }
}
