/*
 * Drives one match. Start reads the mode from GameConfig and builds either a level from
 * GameData.GetMapData or endless stages from EndlessData. It spawns the player first and the bots
 * after, then starts a count-in and a one-second game timer through Invoke. OnStickmanDie decides
 * the outcome. It ends in Win or Lose, or goes on through NextStage to a new map prefab and wave,
 * followed by a new count. Exactly one of map and endless is set for a match, and the other stays
 * null, so code elsewhere tests those fields to tell the modes apart.
 */
using AIThongMinhVaiCaLoz;
using System.Collections.Generic;
using TutorialThongMinhVaiLoz;
using UnityEngine;

/// <summary>
/// Runs the gameplay scene: builds the level (or the endless stages) from GameData, spawns the
/// fighters, counts in and times the match, and decides win or lose. TutorialController derives
/// from it and replaces Start.
/// </summary>
public class GameplayController : MonoBehaviour
{
    public static GameplayController instance;

    /// <summary>
    /// Every living fighter, the player included, is in this list. OnStickmanDie removes entries,
    /// and that list decides whether any bot is left.
    /// </summary>
    public List<Stickman> players = new List<Stickman>();
    public GAMEPLAY_STATE State = GAMEPLAY_STATE.COUNTING;

    public CameraFollow camFollow;
    public IngameUIController ingameUI;
    public Controller controller;
    public PanelContinueEndless panelContinue;

    [Header("Prefabs")]
    public Stickman stickmanPrefab;
    public MapPrefab[] mapPoolPrefab;
    // Indexed by weapon id.
    public Weapon[] weaponPrefabs;
    public GreatWeaponPool greatWeaponPool;
    public SupplyBox supplyBoxPrefab;
    public NGUIFlyingText flyingTextPrefab;

    [Header("Endless")]
    public int[] endlessPrefabIDs = new int[] { 0, 2 };
    /// <summary>
    /// Each endless bot takes a random color from this list.
    /// </summary>
    public Color[] endlessColors = new Color[]
    {
        new Color32(166, 68, 53, 255),
        new Color32(0, 13, 29, 255),
        new Color32(255, 106, 12, 255),
        new Color32(0, 130, 255, 255),
        new Color32(3, 174, 128, 255),
        new Color32(251, 53, 53, 255),
    };

    public Stickman player;
    public Map map;
    public EndlessData endless;
    public MapPrefab usingMap;
    /// <summary>
    /// kills counts bots killed in the whole match and is checked against the map's
    /// fightUntilGetEnough.
    /// </summary>
    public int kills;
    /// <summary>
    /// gameTime holds the seconds spent in PLAYING. Nothing here resets it between waves.
    /// </summary>
    public int gameTime;
    int endlessStage;

    public float endDelay = 1.5f;

    GAME_MODE mode;
    int count;
    int stars;
    /// <summary>
    /// continueShown allows one continue offer per life, and StartCount clears it.
    /// </summary>
    bool continueShown;
    /// <summary>
    /// Every weapon CreateWeapon makes is kept here, so a map change can remove the loose ones.
    /// </summary>
    List<Weapon> spawnedWeapons = new List<Weapon>();

    bool _enableAI = true;
    /// <summary>
    /// Switches every bot's StickmanAI; bots spawned later follow the current value.
    /// </summary>
    public bool enableAI
    {
        get { return _enableAI; }
        set
        {
            _enableAI = value;
            foreach (Stickman s in players)
            {
                StickmanAI ai = s.GetComponent<StickmanAI>();
                if (ai != null) ai.enabled = value;
            }
        }
    }

    void Awake()
    {
        instance = this;
    }

    public virtual void Start()
    {
        // No tutorial runs in this scene.
        GameData.instance.Tutorial = -1;
        GameConfig.instance.SoundMultiplier = 1f;
        GameTimeManager.instance.NormalTime();
        camFollow.allowFollow = true;
        ingameUI.SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);

        mode = GameConfig.instance.SelectingMode;
        if (mode == GAME_MODE.ENDLESS)
        {
            endless = new EndlessData(0, 1, new List<int>(endlessPrefabIDs), false, false);
            LoadMapPrefab(endless.PrefabsIDs[endless.currentID]);
            // The player must spawn before any bot, because each bot's AI is aimed at the player
            // field when it is created.
            SpawnPlayer(0);
            SpawnEndlessStage();
        }
        else
        {
            int world = GameConfig.instance.SelectingWorld;
            // A world trial is played once: the map id is used up here.
            if (mode == GAME_MODE.TRYFREE && GameConfig.instance.TryFreeMap >= 0)
            {
                world = GameConfig.instance.TryFreeMap;
                GameConfig.instance.TryFreeMap = -1;
            }
            // Map is added as a component on this object and is then filled with the level data.
            map = gameObject.AddComponent<Map>();
            map.data = GameData.instance.GetMapData(world, GameConfig.instance.SelectingLevel);
            LoadMapPrefab(map.data.prefabs[0]);
            SpawnPlayer(map.data.player.position);
            foreach (MapWeapon w in map.data.weapons)
            {
                // Level weapons are placed above bot spawn points, 2 units up, so they drop onto
                // the floor.
                CreateWeapon(w.weaponID, SpawnPoint(usingMap.botSpawnPosition, w.position) + Vector3.up * 2f);
            }
            SpawnWave();
        }
        // The clock starts at the level's time limit, or at 0 when there is none.
        ingameUI.ShowTime(map != null ? map.timerLevel : 0);
        StartCount();
        StartGameTime();
    }

    Vector3 SpawnPoint(Transform[] points, int index)
    {
        // The index wraps with modulo. With 5 points, index 7 gives point 2.
        return points[index % points.Length].position;
    }

    void LoadMapPrefab(int prefabID)
    {
        if (usingMap != null) Destroy(usingMap.gameObject);

        // Loose weapons belong to the old map; held ones go along with their owners.
        List<Weapon> kept = new List<Weapon>();
        foreach (Weapon w in spawnedWeapons)
        {
            if (w == null) continue;
            if (w.HasOwner) kept.Add(w);
            else Destroy(w.gameObject);
        }
        spawnedWeapons = kept;

        // Array.Find returns null when no prefab has that id, and Instantiate then throws.
        usingMap = Instantiate(System.Array.Find(mapPoolPrefab, mp => mp.prefabID == prefabID));
    }

    /// <summary>
    /// The player fights as the owned hero, or the trial hero, with baseHealth x 10 health.
    /// </summary>
    void SpawnPlayer(int position)
    {
        int hero = GameData.instance.CurrentHero;
        if (mode == GAME_MODE.TRYFREE && GameConfig.instance.TryFreeHero != -1)
            hero = GameConfig.instance.TryFreeHero;
        // Health is the hero's base health times ten. A base of 12 gives 120.
        int health = GameData.instance.GetHeroData(hero).baseHealth * 10;
        spawnStickman(SpawnPoint(usingMap.playerSpawnPosition, position), Color.white, false, 0, -1, 0, true, hero, false, health, -1, 1f);
    }

    void MovePlayer(int position)
    {
        // The whole body moves by the torso's offset, so the torso lands on the spawn point.
        Vector3 delta = SpawnPoint(usingMap.playerSpawnPosition, position) - player.torso.position;
        player.transform.position += delta;
        // Velocities are cleared so the fighter does not carry its old momentum into the new map.
        foreach (Rigidbody rb in player.GetComponentsInChildren<Rigidbody>())
        {
            rb.velocity = Vector3.zero;
        }
    }

    void SpawnWave()
    {
        foreach (MapBot b in map.data.bots)
        {
            // Only the bots whose order matches the current wave are spawned.
            if (b.order != map.playingwave) continue;
            spawnStickman(SpawnPoint(usingMap.botSpawnPosition, b.position), b.color, true, b.difficulty, 0, b.moneyKill, false, b.heroID, false, b.health, b.weaponID, b.scale);
        }
    }

    void SpawnEndlessStage()
    {
        Transform[] points = usingMap.botSpawnPosition;
        // Difficulty follows the stage but stops at 3. At stage 5 it is 3.
        int diff = Mathf.Min(endless.mapStage, 3);
        for (int i = 0; i < endless.botStage; i++)
        {
            int weaponID = endless.weaponEquip ? RandomWeaponID() : -1;
            Color c = endlessColors[Random.Range(0, endlessColors.Length)];
            // Stage 2 bots have 60+40=100 health and pay 10+10=20 coins each. They spawn one per
            // spawn point, wrapping when there are more bots than points.
            spawnStickman(SpawnPoint(points, i), c, true, diff, 0, 10 + 5 * endless.mapStage, true, -1, false, 60 + 20 * endless.mapStage, weaponID, 1f);
        }
        if (endless.weaponDrop)
        {
            CreateRandomWeapons(endless.botStage);
        }
        // pickUpChance is a percentage because Random.Range(0,100) gives 0 to 99. A value of 30
        // means 30 chances in 100.
        if (Random.Range(0, 100) < endless.pickUpChance)
        {
            Vector3 pos = SpawnPoint(points, Random.Range(0, points.Length)) + Vector3.up * 2f;
            SupplyBox box = Instantiate(supplyBoxPrefab, pos, Quaternion.identity, usingMap.transform);
            // The int overload excludes its maximum, so only BOOSTER or WEAPON can be picked.
            box.SetBox((SUPPLY_TYPE)Random.Range(0, 2));
        }
    }

    /// <summary>
    /// A bot gets a StickmanAI aimed at the player; the player is handed to Controller and the
    /// camera.
    /// </summary>
    public Stickman spawnStickman(Vector3 position, Color color, bool isBot, int difficulty, int allyFlag, int moneyKill, bool readyAttack, int heroID, bool demo, int maxHealth, int weaponID, float scale)
    {
        Stickman s = Instantiate(stickmanPrefab, position, Quaternion.identity);
        s.name = isBot ? "Bot" + players.Count : "Player";
        // The scale affects only x and y, and z stays 1.
        s.transform.localScale = new Vector3(scale, scale, 1f);
        s.isBot = isBot;
        s.allyFlag = allyFlag;
        s.heroID = heroID;
        s.demo = demo;
        s.maxHealth = maxHealth;
        // Each fighter starts at full health.
        s.currentHealth = maxHealth;
        s.SetColor(color, color);
        players.Add(s);

        if (weaponID >= 0)
        {
            s.Holder.PickUp(CreateWeapon(weaponID, s.torso.position));
        }

        if (isBot)
        {
            s.dai.gameObject.SetActive(false);
            StickmanAI ai = s.gameObject.AddComponent<StickmanAI>();
            ai.head = s.head;
            // The AI's only target is the player field as it is at spawn time.
            ai.TargetStickman = player;
            ai.listTarget = new List<Stickman>();
            ai.listTarget.Add(player);
            ai.readyAttack = readyAttack;
            ai.moneyKill = moneyKill;
            ai.diffculty = difficulty;
            ai.SetDifficulty(difficulty);
            // New bots follow the current enableAI value, not only the bots that existed when it
            // was set.
            ai.enabled = _enableAI;
        }
        else
        {
            // The last non-bot spawned becomes the player and gets the input and the camera.
            player = s;
            controller.currentStickmanMovement = s.movement;
            camFollow.SetTarget(s);
        }
        return s;
    }

    /// <summary>
    /// Freezes everyone for a 3-2-1 count, then lets them fight; each count starts a new life
    /// for the endless continue.
    /// </summary>
    public void StartCount()
    {
        State = GAMEPLAY_STATE.COUNTING;
        continueShown = false;
        foreach (Stickman s in players)
        {
            s.movement.Freeze();
        }
        count = 3;
        ingameUI.ShowCount(count);
        // Any countdown still running is cancelled first, so calling StartCount again never runs
        // two countdowns at once.
        CancelInvoke("CountDown");
        // The first tick comes after 1 second. The display goes 3, 2, 1, 0, and the fighters are
        // released on the third tick.
        InvokeRepeating("CountDown", 1f, 1f);
    }

    void CountDown()
    {
        count--;
        ingameUI.ShowCount(count);
        if (count > 0) return;

        CancelInvoke("CountDown");
        foreach (Stickman s in players)
        {
            s.movement.DeFreeze();
        }
        State = GAMEPLAY_STATE.PLAYING;
    }

    public void StartGameTime()
    {
        // The timer is cancelled before it restarts, so there is only ever one timer running.
        CancelInvoke("CountGameTime");
        InvokeRepeating("CountGameTime", 1f, 1f);
    }

    /// <summary>
    /// Counts up, or down under a time mission (4), which is lost when the time is up.
    /// </summary>
    public void CountGameTime()
    {
        // The count-in, pause and end states do not add time.
        if (State != GAMEPLAY_STATE.PLAYING) return;

        gameTime++;
        int timer = map != null ? map.timerLevel : 0;
        // With a 60 second limit, the display shows 50 after 10 seconds, and the match is lost at
        // 60.
        ingameUI.ShowTime(timer > 0 ? timer - gameTime : gameTime);
        if (timer > 0 && gameTime >= timer)
        {
            Lose();
        }
    }

    public void PauseGame()
    {
        // Pausing works only during active play, so it cannot interrupt the count-in or the end
        // screen.
        if (State != GAMEPLAY_STATE.PLAYING) return;

        State = GAMEPLAY_STATE.PAUSE;
        GameTimeManager.instance.FreezeTime();
        ingameUI.ShowPause(true);
    }

    public void ResumeGame()
    {
        State = GAMEPLAY_STATE.PLAYING;
        GameTimeManager.instance.NormalTime();
        ingameUI.ShowPause(false);
    }

    /// <summary>
    /// The supply box's booster shop at no cost; the fighters wait until it closes.
    /// </summary>
    public void OpenFreeBoosterPanel()
    {
        foreach (Stickman s in players)
        {
            s.movement.Freeze();
        }
        ShopAllUI.instance.boosterUI.ShowShop(0f);
    }

    public void CloseFreeBoosterPanel()
    {
        ShopAllUI.instance.boosterUI.HideShopBooster();
        foreach (Stickman s in players)
        {
            s.movement.DeFreeze();
        }
        // The game timer restarts here, and its next tick comes a full second later.
        StartGameTime();
    }

    int RandomWeaponID()
    {
        int[] ids = greatWeaponPool.weaponIDs;
        return ids[Random.Range(0, ids.Length)];
    }

    public Weapon CreateWeapon(int id, Vector3 position)
    {
        Weapon w = Instantiate(weaponPrefabs[id], position, Quaternion.identity);
        spawnedWeapons.Add(w);
        return w;
    }

    /// <summary>
    /// Arms the fighter with a weapon from the great pool (the weapon booster, the supply box).
    /// </summary>
    public void CreateRandomWeapon(Stickman s)
    {
        s.Holder.PickUp(CreateWeapon(RandomWeaponID(), s.torso.position));
    }

    /// <summary>
    /// Drops loose weapons over the bot spawn points, no more than the endless weaponPool allows.
    /// </summary>
    public void CreateRandomWeapons(int num)
    {
        // The shared weaponPool caps the drops. Asking for 5 with 3 left drops 3 weapons and
        // leaves the pool at 0.
        for (int i = 0; i < num && endless.weaponPool > 0; i++)
        {
            endless.weaponPool--;
            Vector3 pos = SpawnPoint(usingMap.botSpawnPosition, Random.Range(0, usingMap.botSpawnPosition.Length));
            CreateWeapon(RandomWeaponID(), pos + Vector3.up * 2f);
        }
    }

    public void OnStickmanHit(Stickman victim)
    {
        // Only TutorialController reports hits as checkpoints. A normal match ignores them.
        TutorialController tut = this as TutorialController;
        if (tut == null) return;

        if (victim.isBot) tut.CompleteCheckPoint(1, 1);
        else tut.CompleteCheckPoint(2, 0);
    }

    /// <summary>
    /// Endless only: the player's first fall to 0 health in a life waits on the continue panel.
    /// </summary>
    public bool HoldForContinue(Stickman s)
    {
        // The player is held only once per life and only during play. Returning true tells the
        // caller to wait for the panel instead of letting the player die.
        if (endless == null || s != player || continueShown || State != GAMEPLAY_STATE.PLAYING) return false;

        continueShown = true;
        panelContinue.ShowPanel(s);
        return true;
    }

    public void OnStickmanDie(Stickman s)
    {
        // The fighter is removed first, so the check for remaining bots leaves out the one that
        // just died.
        players.Remove(s);
        TutorialController tut = this as TutorialController;
        if (tut != null)
        {
            if (s.isBot) tut.CompleteCheckPoint(2, 4);
            return;
        }
        // A death after the match has ended changes nothing.
        if (State == GAMEPLAY_STATE.WIN || State == GAMEPLAY_STATE.LOSE) return;

        if (s == player)
        {
            Lose();
            return;
        }
        kills++;
        // Only bots reach this line, so a StickmanAI is present for PayKill.
        PayKill(s);

        int target = map != null ? map.fightUntilGetEnough : 0;
        // With a target of 10, the tenth kill wins even if more bots are alive.
        if (target > 0 && kills >= target)
        {
            GameTimeManager.instance.SlowTime();
            Win();
        }
        else if (!players.Exists(p => p.isBot))
        {
            GameTimeManager.instance.SlowTime();
            // A level without a kill target is won when its last wave is cleared. Earlier waves,
            // and every endless stage, move on after endDelay.
            if (map != null && target <= 0 && map.playingwave >= map.data.maxOrder) Win();
            else Invoke("NextStage", endDelay);
        }
    }

    void PayKill(Stickman s)
    {
        StickmanAI ai = s.GetComponent<StickmanAI>();
        GameData.instance.Coin += ai.moneyKill;
        NGUIFlyingText ft = Instantiate(flyingTextPrefab, s.torso.position, Quaternion.identity);
        ft.SetItem(ai.moneyKill);
        // The coin popup removes itself after 1 second.
        ft.Invoke("KillSelf", 1f);
    }

    /// <summary>
    /// The next wave (with the next map prefab) or the next endless stage, after a count.
    /// </summary>
    void NextStage()
    {
        // A delayed call that arrives after a win or loss does nothing.
        if (State == GAMEPLAY_STATE.WIN || State == GAMEPLAY_STATE.LOSE) return;

        if (endless != null)
        {
            endlessStage++;
            // The endless best is saved as soon as a stage is cleared, not only when the run ends.
            if (endlessStage > GameData.instance.EndlessBest)
                GameData.instance.EndlessBest = endlessStage;
            endless.NextEndless();
            LoadMapPrefab(endless.PrefabsIDs[endless.currentID]);
            MovePlayer(0);
            SpawnEndlessStage();
        }
        else
        {
            map.NextWave();
            // Each wave can use a different map prefab. The prefab loads before the player moves,
            // so the move uses the new spawn points.
            LoadMapPrefab(map.data.prefabs[map.usingprefabindex]);
            MovePlayer(map.data.player.position);
            SpawnWave();
        }
        // Every new wave or stage begins frozen behind a new count.
        StartCount();
    }

    /// <summary>
    /// Stars by health left; a level (not a trial) keeps its best stars, opens the next level and
    /// moves the highest world and level on.
    /// </summary>
    void Win()
    {
        State = GAMEPLAY_STATE.WIN;
        CancelInvoke("CountGameTime");
        CancelInvoke("CountDown");
        ingameUI.ShowCount(0);
        float left = (float)player.currentHealth / player.maxHealth;
        // The stars come from the share of health left. 0.5 gives 2 stars, 0.7 gives 3, and
        // exactly 0.66 gives 2.
        stars = left > 0.66f ? 3 : (left > 0.33f ? 2 : 1);

        // Endless runs and trials save no stars or unlocks.
        if (mode == GAME_MODE.NORMAL)
        {
            int w = map.data.worldID;
            int l = map.data.mapID;
            GameData.instance.SaveLevelStar(w, l, stars);
            int nw = w;
            int nl = l + 1;
            // Past the last level, the next level becomes level 0 of the next world.
            if (nl >= GameData.instance.GetWorldMapCount(w))
            {
                nw = w + 1;
                nl = 0;
            }
            // Only a level inside the same world is opened here. Level 0 of the next world counts
            // as open only when that world is already open.
            if (nw == w) GameData.instance.SaveNewWorldUnlock(nw, nl);
            if (nw < GameData.instance.GetWorldCount() && GameData.instance.CheckHasLevel(nw, nl))
            {
                int hw = GameConfig.instance.CurrentHighestWorld;
                // The highest position is compared as world first, then level, and it only ever
                // moves forward.
                if (nw > hw || (nw == hw && nl > GameConfig.instance.CurrentHighestLevel))
                {
                    GameConfig.instance.CurrentHighestWorld = nw;
                    GameConfig.instance.CurrentHighestLevel = nl;
                }
            }
        }
        Invoke("ShowWin", endDelay);
    }

    void ShowWin()
    {
        ingameUI.ShowWin(stars);
    }

    void Lose()
    {
        // Lose can be called by both the timer and a death, and only the first call counts.
        if (State == GAMEPLAY_STATE.WIN || State == GAMEPLAY_STATE.LOSE) return;

        State = GAMEPLAY_STATE.LOSE;
        CancelInvoke("CountGameTime");
        CancelInvoke("CountDown");
        ingameUI.ShowCount(0);
        // A pending NextStage is cancelled, so no new wave loads behind the lose screen.
        CancelInvoke("NextStage");
        Invoke("ShowLose", endDelay);
    }

    void ShowLose()
    {
        string info = string.Empty;
        if (endless != null)
            info = GameData.instance.usingLanguage["best"].Value + ": " + GameData.instance.EndlessBest;
        ingameUI.ShowLose(info);
    }

    /// <summary>
    /// The end and pause panels' way out: the menu opens on level select.
    /// </summary>
    public void BackToMenu()
    {
        // Time goes back to normal speed before leaving, so a pause or slow-down does not carry
        // into the menu.
        GameTimeManager.instance.NormalTime();
        GameConfig.instance.fromGameplay = true;
        AutoFade.LoadLevel("menu", 0.5f, 0.5f, Color.clear);
    }
}
