// The rules the fighter jobs rest on: what a hit deals (shield, block, buff), how boosters are
// paid for, how guns spend and hit, the Controller's stick thresholds and control styles, the
// heroes' extra powers and the bots' burst fire.
using System.Collections.Generic;
using UnityEngine;
using AIThongMinhVaiCaLoz;
using Xunit;

public class FighterRuleTests
{
    // The bot (AI off) steps up 3.5 to the player's right and punches left, as the AI does.
    static int BotPunch(GameplayController gc)
    {
        Stickman p = gc.player, bot = FighterTests.Bot(gc);
        int health = p.currentHealth;
        bot.transform.position = p.transform.position + Vector3.right * 3.5f;
        Engine.Step();
        bot.movement.Attack(Vector3.left);
        Engine.Run(0.5f);
        return health - p.currentHealth;
    }

    [Fact]
    public void Combat_BuffDoublesOneHit_BlockStopsOnlyFacing_ShieldStopsAll()
    {
        GameplayController gc = FighterTests.Play();
        gc.enableAI = false;
        Stickman p = gc.player, bot = FighterTests.Bot(gc);
        // A buffed bot's first punch deals 20, twice the plain 10. The buff is then spent:
        // x2Effect is hidden and the next punch deals 10 again.
        bot.BuffHit();
        Assert.Equal(20, BotPunch(gc));
        Assert.False(bot.x2Effect.activeSelf);
        Assert.Equal(10, BotPunch(gc));

        // While blocking, the punch is stopped. After the key A input the same punch lands for 10,
        // so the block stops only hits from the side it faces.
        TestScene.Tap(gc.controller, "Block");
        Assert.Equal(0, BotPunch(gc));
        FighterTests.Do("key A");
        Assert.Equal(10, BotPunch(gc));
        TestScene.Tap(gc.controller, "EndBlock");

        // The shield stops the punch with no block held, since EndBlock was tapped above.
        p.Shield();
        Assert.Equal(0, BotPunch(gc));
    }

    [Fact]
    public void Boosters_CoinsWhenOutOfStock_ElseNothing_OnlyWhilePlaying()
    {
        TestScene.Load("menu");
        GameData d = GameData.instance;
        // With no heal booster in stock, a heal has to be paid for in coins.
        d.HealBooster = 0;
        TestScene.Find<MenuUI>().Continue();
        Engine.Step();
        Engine.Step();
        GameplayController gc = GameplayController.instance;
        Stickman p = gc.player;
        p.currentHealth = 50;
        // Right after the level starts, key C does nothing: health stays at 50 and the coins stay
        // at 100.
        FighterTests.Do("key C");
        Assert.Equal(50, p.currentHealth);
        Assert.Equal(100, d.Coin);

        Engine.Run(3);
        // After 3 s of play the key heals to full and takes all 100 coins, while the booster stock
        // stays at 0.
        FighterTests.Do("key C");
        Assert.Equal(p.maxHealth, p.currentHealth);
        Assert.Equal(0, d.Coin);
        Assert.Equal(0, d.HealBooster);
        p.currentHealth = 50;
        // With no booster and no coins the key does nothing, coinShow.twCoin is enabled, and the
        // first daily goal counts one use.
        FighterTests.Do("key C");
        Assert.Equal(50, p.currentHealth);
        Assert.Equal(0, d.Coin);
        Assert.True(ShopAllUI.instance.coinUI.coinShow.twCoin.enabled);
        Assert.Equal(1, d.GetDailyGoalData(0).amount);
    }

    [Fact]
    public void Weapons_ShotHitsNearestEnemyOnly_EmptyGunGoes_SwordHitsOnSwing()
    {
        GameplayController gc = FighterTests.Play();
        gc.enableAI = false;
        Stickman p = gc.player, far = FighterTests.Bot(gc);
        Vector3 at = p.transform.position;
        far.transform.position = at + Vector3.right * 11;
        Stickman near = gc.spawnStickman(at + Vector3.right * 8, Color.black, true, 0, 0, 10, false, -1, false, 60, -1, 1f);
        near.GetComponent<StickmanAI>().enabled = false;
        Weapon pistol = gc.CreateWeapon(1, p.torso.position);
        p.Holder.PickUp(pistol);
        // With one round left, the shot hits the near bot at 8 and not the far one behind it at
        // 11. The emptied pistol then leaves the hand and compares equal to null once it is
        // destroyed.
        pistol.currentNumRounds = 1;
        Engine.Run(0.5f);
        FighterTests.Stick(1, -0.1f);
        Assert.Equal(45, near.currentHealth);
        Assert.Equal(60, far.currentHealth);
        Assert.False(p.HasWeapon);
        Assert.True(pistol == null);

        // A swing from where a bot swings it (1.4 times its preferred range) lands the sword, not the hand.
        Weapon sword = gc.CreateWeapon(0, p.torso.position);
        p.Holder.PickUp(sword);
        Engine.Run(0.5f);
        near.transform.position = p.transform.position + Vector3.right * sword.preferedRange * 1.4f;
        Engine.Step();
        FighterTests.Stick(1, 0);
        Engine.Run(0.3f);
        Assert.Equal(20, near.currentHealth);
    }

    [Fact]
    public void Controller_AimAt02_AttackAt06Melee_09Ranged()
    {
        GameplayController gc = FighterTests.Play();
        Stickman p = gc.player;
        Weapon pistol = gc.CreateWeapon(1, p.torso.position);
        p.Holder.PickUp(pistol);
        Engine.Run(0.5f);
        // A stick push of 0.15 leaves the pistol's up pointing along +y, and 0.3 turns it to about
        // -x. A push of 0.85 fires nothing (12 rounds stay), while 0.95 spends one.
        FighterTests.Stick(0.15f, 0);
        Assert.True(pistol.transform.up.y > 0.9f);
        FighterTests.Stick(0.3f, 0);
        Assert.True(pistol.transform.up.x < -0.9f);
        FighterTests.Stick(0.85f, 0);
        Assert.Equal(12, pistol.currentNumRounds);
        FighterTests.Stick(0.95f, 0);
        Assert.Equal(11, pistol.currentNumRounds);

        p.Holder.PickUp(gc.CreateWeapon(0, p.torso.position));
        Engine.Run(0.5f);
        // With the sword, a push of 0.55 starts no attack and 0.65 does, so melee starts lower
        // than the 0.9 that guns need.
        FighterTests.Stick(0.55f, 0);
        Assert.False(p.movement.nonWeaponAttack);
        FighterTests.Stick(0.65f, 0);
        Assert.True(p.movement.nonWeaponAttack);
    }

    [Fact]
    public void HeroPowers_Hero4StrikesAgain_Hero6Sounds()
    {
        Stickman p = FighterTests.Play(4).player;
        // Hero 4's attack has nonWeaponAttack off at 0.3 s and back on by 0.4 s with the right
        // hand attacking, which is a second strike.
        FighterTests.Stick(1, 0);
        Engine.Run(0.3f);
        Assert.False(p.movement.nonWeaponAttack);
        Engine.Run(0.1f);
        Assert.True(p.movement.nonWeaponAttack);
        Assert.True(p.movement.RightHandPart.onAttackState);

        p = FighterTests.Play(6).player;
        FighterTests.Stick(1, 0);
        Assert.True(p.audioSource.isPlaying);
        p = FighterTests.Play().player;
        FighterTests.Stick(1, 0);
        Assert.False(p.audioSource.isPlaying);
    }

    [Fact]
    public void Bots_EvadeNearbyDanger_GunFiresInBurstsOfTwoToFour()
    {
        GameplayController gc = FighterTests.Play(-1, 1);
        StickmanAI ai = FighterTests.Bot(gc).GetComponent<StickmanAI>();
        ai.readyAttack = true;
        // Steps until the bot enters EVADE or 300 steps pass; what it is evading must carry the
        // Damage tag.
        for (int i = 0; i < 300 && ai.moveState != AI_MOVEMENT_STATE.EVADE; i++)
            Engine.Step();
        Assert.True(ai.targetMovement.CompareTag("Damage"));

        // Each try of the gun sets the bot's cooldown to the weapon's rate; tries spaced by more
        // than that rate (plus 0.2 s) start a new burst.
        gc = FighterTests.Play();
        Stickman p = gc.player, bot = FighterTests.Bot(gc);
        ai = bot.GetComponent<StickmanAI>();
        bot.Holder.PickUp(gc.CreateWeapon(2, bot.torso.position));
        bot.transform.position = p.transform.position + Vector3.right * 10;
        ai.readyAttack = true;
        List<int> bursts = new List<int>();
        float before = 0, last = 0;
        for (int i = 0; i < 300 && bursts.Count < 5; i++, Engine.Step())
        {
            // A rise in attackCooldownTime marks one try of the gun.
            if (ai.attackCooldownTime > before)
            {
                if (bursts.Count == 0 || Time.time - last > ai.attackRate + 0.2f)
                    bursts.Add(0);
                bursts[bursts.Count - 1]++;
                last = Time.time;
            }
            before = ai.attackCooldownTime;
        }
        // The loop stops as soon as a fifth burst begins, so that burst holds only its first try
        // and is dropped before the 2–4 check.
        bursts.RemoveAt(4);
        Assert.All(bursts, n => Assert.InRange(n, 2, 4));
    }
}
