// The fighter jobs J14, J16-J21, each run from its start through the host's scenes: the player
// drives the Controller through keys, sticks and buttons as the program's commands do.
using System.Linq;
using UnityEngine;
using AIThongMinhVaiCaLoz;
using TutorialThongMinhVaiLoz;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// The helpers are internal static so the other test classes reuse them; each fact builds its own
/// scene through Play or TestScene.Load rather than sharing one.
/// </summary>
public class FighterTests
{
    // A returning player's next level (the menu's Continue), past the 3-2-1 count; the bots'
    // randomness is seeded.
    internal static GameplayController Play(int hero = -1, int level = 0)
    {
        TestScene.Load("menu");
        // The default of -1 skips the unlock; J20 passes 1, so the player enters that fight as
        // hero 1.
        if (hero >= 0)
            GameData.instance.UnlockHero(hero);
        GameConfig.instance.CurrentHighestLevel = level;
        // The seed is set before Continue, so every random choice made while the level builds and
        // the bots play repeats from run to run.
        Random.InitState(1);
        TestScene.Find<MenuUI>().Continue();
        // Two frames pass before the count is timed. Run(3.1f) is a little over three seconds, so
        // the count has surely ended when PLAYING is asserted, and every caller fails here if it
        // has not.
        Engine.Step();
        Engine.Step();
        Engine.Run(3.1f);
        Assert.Equal(GAMEPLAY_STATE.PLAYING, GameplayController.instance.State);
        return GameplayController.instance;
    }

    // Host commands, ';' between them.
    internal static void Do(string commands)
    {
        // Each command is trimmed and split on single spaces, so no argument can hold a space:
        // "hold D; frames 3" runs Program.Run("hold", "D") and then Program.Run("frames", "3").
        foreach (string c in commands.Split(';'))
            Program.Run(c.Trim().Split(' '));
    }

    // Pushes the attack stick to (x, y) of its radius for a frame, then lets it go.
    internal static void Stick(float x, float y)
    {
        // The stick is taken as centred at (1080, 200) with an 80-pixel reach: Stick(1, 0) drags
        // to 1160 200, and Stick(1, -0.2f) to about 1160 184. The drop is in the same call, so the
        // push lasts only until the commands return.
        Do("drag AttackStick/CanvasCustomJoyStick " + (1080 + 80 * x) + " " + (200 + 80 * y) + "; drop AttackStick/CanvasCustomJoyStick");
    }

    // Walks the player with the keys to gap before x, on the side it stands.
    internal static void WalkTo(Stickman p, float x, float gap = 0)
    {
        // The gap is taken off on the player's side of x. With the player at 0, x = 10 and gap =
        // 4, the target is 6; with the player at 20, it is 14. Mathf.Sign gives 1 for 0, so a
        // player standing exactly at x aims for x - gap.
        float to = x - gap * Mathf.Sign(x - p.torso.position.x);
        float side = Mathf.Sign(to - p.torso.position.x);
        string key = side > 0 ? "D" : "A";
        Do("hold " + key);
        // The loop stops once the torso reaches or passes the target, or after 300 frames, so a
        // blocked walk returns rather than hanging. It may stop short, or drift past the target
        // after the key is let go.
        for (int i = 0; i < 300 && (to - p.torso.position.x) * side > 0; i++)
            Engine.Step();
        Do("release " + key);
    }

    internal static Stickman Bot(GameplayController gc)
    {
        // First throws when no bot is in players.
        return gc.players.First(s => s.isBot);
    }

    [Fact]
    public void J14_Tutorial_StagesBoostersAndFirstReward()
    {
        // No level is set here. Continue opens the tutorial, as the TutorialController found two
        // frames later shows.
        TestScene.Load("menu", false);
        Random.InitState(1);
        TestScene.Find<MenuUI>().Continue();
        Engine.Step();
        Engine.Step();
        TutorialController t = Object.FindObjectOfType<TutorialController>();
        Assert.Equal("Finish the tutorial: 500 coins", t.lbtut1.text);
        Assert.Equal("Start", t.lbstart.text);
        TestScene.Tap(t, "StartTutorial");
        Stickman p = t.player;
        Assert.Equal("Move right", t.lbStage.text);

        // Walking left first leaves the stage at "Move right"; only the later inputs advance it.
        Do("hold A; frames 3; release A");
        Assert.Equal("Move right", t.lbStage.text);
        Do("hold D; frames 3; release D; hold A; frames 3; release A");
        // Only after the right and left walks and these two move-stick drags does
        // GameData.Tutorial read 1 and the attack stick show.
        Do("drag MoveStick/CanvasCustomJoyStick 200 300; drop MoveStick/CanvasCustomJoyStick; wait 0.5");
        Do("drag MoveStick/CanvasCustomJoyStick 200 100; drop MoveStick/CanvasCustomJoyStick");
        Assert.Equal(1, GameData.instance.Tutorial);
        Assert.True(t.touchAttackObject.activeSelf);
        // This first punch is thrown far from the bot, and the bot's AI stays disabled after it.
        Stick(1, 0);
        Engine.Run(1);
        Stickman bot = Bot(t);
        Assert.False(bot.GetComponent<StickmanAI>().enabled);

        // The punch from 4 units away moves Tutorial to 2 and turns the bot's AI on.
        WalkTo(p, bot.torso.position.x, 4f);
        Stick(1, 0);
        Assert.Equal(2, GameData.instance.Tutorial);
        Assert.True(bot.GetComponent<StickmanAI>().enabled);
        // The wait ends when the heal button shows, or after 900 frames. By then the bot has hurt
        // the player, and the tutorial has frozen the player for the booster step.
        for (int i = 0; i < 900 && !t.healb.activeSelf; i++)
            Engine.Step();
        Assert.True(p.currentHealth < p.maxHealth);
        Assert.True(p.movement.freeze);

        // A snapshot of the stock; the four tutorial boosters must leave it unchanged, as the
        // later check shows.
        int[] stock = MenuTests.Stock();
        Controller c = t.controller;
        // Each booster tap is followed by DeFreezePlayers and a six-second wait, which brings up
        // the next booster button.
        TestScene.Tap(c, "Heal");
        Assert.Equal(p.maxHealth, p.currentHealth);
        TestScene.Tap(t, "DeFreezePlayers");
        Assert.False(p.movement.freeze);
        Engine.Run(6);
        Assert.True(t.shieldb.activeSelf);
        TestScene.Tap(c, "Shield");
        Assert.True(p.shielded);
        TestScene.Tap(t, "DeFreezePlayers");
        Engine.Run(6);
        TestScene.Tap(c, "Kill");
        Assert.Equal(2f, p.hitMultiplier);
        TestScene.Tap(t, "DeFreezePlayers");
        Engine.Run(6);
        TestScene.Tap(c, "WeaponPickup");
        Assert.True(p.HasWeapon);
        TestScene.Tap(t, "DeFreezePlayers");
        Assert.Equal(stock, MenuTests.Stock());

        // Up to 40 rounds of walking to the bot and punching toward whichever side it is on, half
        // a second apart.
        for (int i = 0; i < 40 && bot.isAlive; i++)
        {
            WalkTo(p, bot.torso.position.x, 4f);
            Stick(Mathf.Sign(bot.torso.position.x - p.torso.position.x), 0);
            Engine.Run(0.5f);
        }
        Assert.False(bot.isAlive);
        Assert.Equal("Tutorial completed!", t.lbfinal.text);
        // 600 is consistent with the 100 coins the gameplay tests start from (J29 reaches 110
        // after a 10-coin kill) plus the 500 named on the start label.
        Assert.Equal(600, GameData.instance.Coin);
        Assert.True(GameData.instance.DoneTutorialFirstTime);
        Engine.Run(2);
        Assert.True(t.postTut.activeSelf);
        Assert.True(t.continuebutton.activeSelf);
        TestScene.Tap(t, "Continue");
        Engine.Run(1.1f);
        // After Continue and 1.1 s, the tutorial's controller is gone and a gameplay scene has
        // loaded.
        Assert.Null(Object.FindObjectOfType<TutorialController>());
        Assert.NotNull(Object.FindObjectOfType<GameplayController>());
    }

    [Fact]
    public void J16_PlayerControl_KeysSticksTouchDownAndBlock()
    {
        GameplayController gc = Play();
        Stickman p = gc.player;
        float x = p.torso.position.x;
        // Holding D for 0.3 s must carry the torso more than a unit right and turn lookSide to 1;
        // A does the same to the left.
        Do("hold D; wait 0.3; release D");
        Assert.True(p.torso.position.x > x + 1);
        Assert.Equal(1, p.movement.lookSide);
        x = p.torso.position.x;
        Do("hold A; wait 0.3; release A");
        Assert.True(p.torso.position.x < x - 1);
        Assert.Equal(-1, p.movement.lookSide);
        // The standing hip height is the baseline for the jump and the crouch checks.
        float y = p.hip.position.y;
        Do("key Space; wait 0.3");
        Assert.True(p.movement.jumping);
        Assert.True(p.hip.position.y > y + 1);
        // The 1.5 s lets the jump land before S is held.
        Engine.Run(1.5f);
        Do("hold S; wait 0.2");
        // The crouch must hold for six straight frames, not just one, with the hip more than 0.5
        // below standing; after release it returns to within 0.1.
        for (int i = 0; i < 6; i++)
        {
            Engine.Step();
            Assert.True(p.hip.position.y < y - 0.5f);
        }
        Do("release S; wait 1");
        Assert.InRange(p.hip.position.y, y - 0.1f, y + 0.1f);

        // The attack comes three ways: the stick pushed right, a touch at 400 360 that turns the
        // player to the left, and K, after which lookSide reads 1 again. Half a second separates
        // the attacks.
        Stick(1, 0);
        Assert.True(p.movement.nonWeaponAttack);
        Assert.Equal(1, p.movement.lookSide);
        Engine.Run(0.5f);
        Do("touch 400 360");
        Assert.True(p.movement.nonWeaponAttack);
        Assert.Equal(-1, p.movement.lookSide);
        Engine.Run(0.5f);
        Do("key K");
        Assert.True(p.movement.nonWeaponAttack);
        Assert.Equal(1, p.movement.lookSide);

        TestScene.Tap(gc.controller, "Block");
        Assert.True(p.movement.blocking);
        TestScene.Tap(gc.controller, "EndBlock");
        Assert.False(p.movement.blocking);
    }

    [Fact]
    public void J17_Combat_PunchHurtsFlashesPushesAndKills()
    {
        GameplayController gc = Play();
        // With the AI off, the bot only reacts to the player's blows.
        gc.enableAI = false;
        Stickman p = gc.player, bot = Bot(gc);
        WalkTo(p, bot.torso.position.x, 4);
        float x = bot.hip.position.x;
        // Stick(1, 0) punches to the right, so this relies on the bot standing to the player's
        // right.
        Stick(1, 0);
        Assert.Equal(50, bot.currentHealth);
        Color flash = bot.torso.GetComponent<SpriteRenderer>().color;
        // The hit flash is checked by channel: red above 0.9 and green below 0.1.
        Assert.True(flash.r > 0.9f && flash.g < 0.1f);
        Assert.True(bot.movement.onOutControl);
        // Pushed back along the hit, then in control again.
        Engine.Run(0.5f);
        Assert.True(bot.hip.position.x > x + 0.5f);
        Assert.False(bot.movement.onOutControl);
        // A stun over a running stun still gives the standing height back when it ends.
        bot.movement.Stun(0.5f);
        bot.movement.Stun(0.5f);
        Engine.Run(1);
        Assert.Equal(2f, bot.movement.maintainHeight.desiredHeight);
        Assert.False(bot.movement.onOutControl);

        // Up to 20 rounds of a 0.3 s pause, a walk back to 4 units and a punch, until the bot
        // dies.
        for (int i = 0; i < 20 && bot.isAlive; i++)
        {
            Engine.Run(0.3f);
            WalkTo(p, bot.torso.position.x, 4);
            Stick(1, 0);
        }
        Assert.Equal(0, bot.currentHealth);
        Assert.False(bot.isAlive);
    }

    [Fact]
    public void J18_BoostersInPlay_KeysSpendStock()
    {
        GameplayController gc = Play();
        Stickman p = gc.player;
        // Health is lowered first so the heal has something to restore.
        p.currentHealth = 30;
        // C, V, B and N are the heal, shield, x2 damage and weapon keys, each checked right after
        // it is pressed.
        Do("key C");
        Assert.Equal(p.maxHealth, p.currentHealth);
        Do("key V");
        Assert.True(p.shielded);
        Do("key B");
        Assert.Equal(2f, p.hitMultiplier);
        Assert.True(p.x2Effect.activeSelf);
        Do("key N");
        Assert.True(p.HasWeapon);
        Assert.Equal(new[] { 100, 0, 0, 0, 0 }, MenuTests.Stock());
        // The spend reaches every view: both HUD counters and the shop's heal item read x0, and
        // daily goal 0 (the USE_BOOSTER mission in MenuRuleTests) has counted all 4 uses.
        Assert.Equal("x0", gc.ingameUI.healBooster.text);
        Assert.Equal("x0", gc.ingameUI.weaponBooster.text);
        Assert.Equal("x0", ShopAllUI.instance.boosterUI.healItem.lbX.text);
        Assert.Equal(4, GameData.instance.GetDailyGoalData(0).amount);
    }

    [Fact]
    public void J19_Weapons_PickUpAndShoot_BotRangeFollowsWeapon()
    {
        GameplayController gc = Play();
        gc.enableAI = false;
        Stickman p = gc.player, bot = Bot(gc);
        // Weapon 1 is made 4 units right of and 2 above the torso; the 1 s lets it fall before the
        // player walks to it, and reaching within 0.5 picks it up.
        Weapon pistol = gc.CreateWeapon(1, p.torso.position + new Vector3(4, 2, 0));
        Engine.Run(1);
        WalkTo(p, pistol.transform.position.x, 0.5f);
        Assert.Same(pistol, p.Holder.CurrentWeapon);

        // Firing from 8 units away, slightly downward, spends a round and takes 5 health.
        WalkTo(p, bot.torso.position.x, 8);
        Stick(1, -0.2f);
        Assert.Equal(11, pistol.currentNumRounds);
        Assert.Equal(45, bot.currentHealth);

        StickmanAI ai = bot.GetComponent<StickmanAI>();
        // The bot's weapon range reads 4 before it holds a weapon. After CreateRandomWeapon, both
        // the range and the attack rate are taken from the weapon it now holds.
        Assert.Equal(4f, ai.weaponAttackRange);
        gc.CreateRandomWeapon(bot);
        Weapon w = bot.Holder.CurrentWeapon;
        Assert.Equal(w.preferedRange, ai.weaponAttackRange);
        Assert.Equal(w.attackDelay, ai.attackRate);
    }

    [Fact]
    public void J20_HeroPowers_SpiderShotHitsBeyondReach()
    {
        GameplayController gc = Play(1);
        gc.enableAI = false;
        Stickman p = gc.player, bot = Bot(gc);
        Assert.Equal(1, p.heroID);
        // At 9 units the bot is well beyond the 4-unit punch distance J17 uses, yet hero 1's
        // attack still lands within 0.3 s.
        WalkTo(p, bot.torso.position.x, 9);
        Stick(1, -0.1f);
        Engine.Run(0.3f);
        Assert.Equal(50, bot.currentHealth);
    }

    [Fact]
    public void J21_Bots_WakeWhenNearThenChaseAndHit()
    {
        // This Play leaves the AI on, so the bot acts on its own.
        GameplayController gc = Play();
        Stickman p = gc.player, bot = Bot(gc);
        StickmanAI ai = bot.GetComponent<StickmanAI>();
        Engine.Run(1);
        Assert.False(ai.readyAttack);
        // Before the player comes near, the bot either idles with stickngu shown or patrols.
        Assert.True(ai.moveState == AI_MOVEMENT_STATE.IDLE && bot.stickngu.activeSelf || ai.moveState == AI_MOVEMENT_STATE.PATROL);

        // The player walks right until the bot is readyAttack, or for 300 frames; the bot must
        // wake at 13 to 15 units and show stickchamthan.
        Do("hold D");
        for (int i = 0; i < 300 && !ai.readyAttack; i++)
            Engine.Step();
        Do("release D");
        Assert.InRange(bot.torso.position.x - p.torso.position.x, 13, 15);
        Assert.True(bot.stickchamthan.activeSelf);
        // The bot then needs at most 300 frames to land a blow, and it is in TO_TARGET when it
        // does.
        for (int i = 0; i < 300 && p.currentHealth == p.maxHealth; i++)
            Engine.Step();
        Assert.Equal(AI_MOVEMENT_STATE.TO_TARGET, ai.moveState);
        Assert.True(p.currentHealth < p.maxHealth);
    }
}
