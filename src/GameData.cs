/*
 * Loads everything read-only from Resources JSON when the object wakes, and wraps the player's
 * saved progress in PlayerPrefs properties. It survives scene loads through DontDestroyOnLoad and
 * is reached through the static instance. Worlds and levels are turned into MapData for the
 * gameplay scene. Daily missions are built as DailyMissionItemData objects whose progress is kept
 * in PlayerPrefs. Coin changes and crossed daily mission stages are announced through events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using DailyMissionHayVaiLoz;

/// <summary>
/// The game's data, kept across scenes: language packs, shop, worlds and levels, daily missions
/// (read from Resources) and the player's saved progress (PlayerPrefs).
/// </summary>
public class GameData : MonoBehaviour
{
    public static GameData instance;

    public JSONNode usingLanguage;
    public string[] LanguageList = new string[] { "English", "Tiếng Việt" };
    private string[] languageFiles = new string[] { "lang_en", "lang_vi" };
    // One name per CONTROL_STYLE.
    public string[] ControlList = new string[] { "1 Joystick", "2 Joysticks" };

    public JSONNode shopBoosterData;
    public JSONNode shopHeroData;
    private JSONNode worldData;

    public List<DailyMissionItemData> dailymissions = new List<DailyMissionItemData>();

    public event Action<int> OnChangeCoin;
    public event Action<DailyMissionItemData> OnDailyGoalDone;

    // Tutorial stage running now; -1 once no tutorial runs.
    public int Tutorial = 0;
    // Negative so the first free spin is ready at launch.
    public float LastTimeFreeSpin = -1200f;
    public bool unlockAll = false;

    void Awake()
    {
        // The instance is set before anything loads, so other scripts can reach it from their own
        // Start.
        instance = this;
        DontDestroyOnLoad(gameObject);

        // The saved Language value indexes languageFiles, so it must stay within 0..1.
        LoadNewLangPack(Language);
        JSONNode shop = Load("shop");
        shopBoosterData = shop["boosters"];
        shopHeroData = shop["heroes"];
        worldData = Load("worlds");

        JSONNode missions = Load("dailymissions");
        // Each mission's id is its position in the file, and its saved progress keys depend on
        // that id. Reordering the file moves saved progress to a different mission.
        for (int i = 0; i < missions.Count; i++)
        {
            // Enum.Parse is case sensitive and throws ArgumentException when the type string names
            // no DAILY_MISSION value.
            DailyMissionItemData data = new DailyMissionItemData(i, (DAILY_MISSION)Enum.Parse(typeof(DAILY_MISSION), missions[i]["type"].Value));
            foreach (JSONNode n in missions[i]["stages"])
                data.stages.Add(n.AsInt);
            foreach (JSONNode n in missions[i]["rewards"])
                data.rewards.Add(n.AsInt);
            dailymissions.Add(data);
        }
    }

    JSONNode Load(string file)
    {
        // Resources.Load returns null for a missing asset, and reading .text from that null
        // throws.
        return JSON.Parse(Resources.Load<TextAsset>(file).text);
    }

    public int Language
    {
        get { return PlayerPrefs.GetInt("Language", 0); }
        set { PlayerPrefs.SetInt("Language", value); }
    }

    public void LoadNewLangPack(int lang)
    {
        usingLanguage = Load(languageFiles[lang]);
    }

    public int Coin
    {
        // A new player starts with 100 coins.
        get { return PlayerPrefs.GetInt("Coin", 100); }
        set
        {
            // The value is saved before listeners run, so a handler that reads Coin sees the new
            // value.
            PlayerPrefs.SetInt("Coin", value);
            if (OnChangeCoin != null)
                OnChangeCoin(value);
        }
    }

    public int HealBooster
    {
        // Each booster count starts at 1 for a new player.
        get { return PlayerPrefs.GetInt("HealBooster", 1); }
        set { PlayerPrefs.SetInt("HealBooster", value); }
    }

    public int ShieldBooster
    {
        get { return PlayerPrefs.GetInt("ShieldBooster", 1); }
        set { PlayerPrefs.SetInt("ShieldBooster", value); }
    }

    public int BuffBooster
    {
        get { return PlayerPrefs.GetInt("BuffBooster", 1); }
        set { PlayerPrefs.SetInt("BuffBooster", value); }
    }

    public int WeaponBooster
    {
        get { return PlayerPrefs.GetInt("WeaponBooster", 1); }
        set { PlayerPrefs.SetInt("WeaponBooster", value); }
    }

    public bool DoneTutorialFirstTime
    {
        get { return PlayerPrefs.GetInt("DoneTutorialFirstTime", 0) == 1; }
        set { PlayerPrefs.SetInt("DoneTutorialFirstTime", value ? 1 : 0); }
    }

    // "day:month:year:index" of the last collected daily bonus.
    public string CurrentDailyBonus
    {
        get { return PlayerPrefs.GetString("CurrentDailyBonus", "1:1:2000:0"); }
        set { PlayerPrefs.SetString("CurrentDailyBonus", value); }
    }

    public int EndlessBest
    {
        get { return PlayerPrefs.GetInt("EndlessBest", 0); }
        set { PlayerPrefs.SetInt("EndlessBest", value); }
    }

    // The hero the player fights with; -1 is the default fighter.
    public int CurrentHero
    {
        get { return PlayerPrefs.GetInt("CurrentHero", -1); }
        set { PlayerPrefs.SetInt("CurrentHero", value); }
    }

    public int GetBoosterPrice(int id)
    {
        // id indexes the boosters array by position, not by an id field.
        return shopBoosterData[id]["price"].AsInt;
    }

    public HeroData GetHeroData(int id)
    {
        // The heroes are searched by their "id" field, and null comes back when none matches.
        // SpawnPlayer uses the result directly, so every playable id, -1 included, needs an entry.
        foreach (JSONNode hero in shopHeroData)
        {
            if (hero["id"].AsInt == id)
                return new HeroData(id, hero["coin"].AsInt, hero["price"].AsFloat, hero["video"].AsInt, hero["health"].AsInt);
        }
        return null;
    }

    public bool HasHero(int id)
    {
        // Hero -1 always counts as owned, and any other hero is owned once UnlockHero has saved
        // its flag.
        return id == -1 || PlayerPrefs.GetInt("Hero" + id, 0) == 1;
    }

    public void UnlockHero(int id)
    {
        PlayerPrefs.SetInt("Hero" + id, 1);
        // Unlocking also equips the hero.
        CurrentHero = id;
    }

    public int GetWorldCount()
    {
        return worldData.Count;
    }

    public int GetWorldMapCount(int world)
    {
        return worldData[world]["levels"].Count;
    }

    public int GetLevelCount(int world)
    {
        return GetWorldMapCount(world);
    }

    public int GetWorldPrice(int world)
    {
        return worldData[world]["price"].AsInt;
    }

    public int GetLevelStar(int world, int level)
    {
        return PlayerPrefs.GetInt("Star" + world + "_" + level, 0);
    }

    public int GetWorldStar(int world)
    {
        int stars = 0;
        // The world's stars are the sum of every level's best saved stars, and a level never won
        // adds 0.
        for (int i = 0; i < GetWorldMapCount(world); i++)
            stars += GetLevelStar(world, i);
        return stars;
    }

    // Keeps the best result.
    public void SaveLevelStar(int world, int level, int stars)
    {
        // Only a higher count is written. Scoring 2 after a saved 3 leaves the 3.
        if (stars > GetLevelStar(world, level))
            PlayerPrefs.SetInt("Star" + world + "_" + level, stars);
    }

    // Highest open level of a world, -1 while the world is locked; world 0 level 0 is open.
    int OpenLevel(int world)
    {
        // The "World" key holds the highest open level index. With a saved 4, levels 0 to 4 are
        // playable.
        return PlayerPrefs.GetInt("World" + world, world == 0 ? 0 : -1);
    }

    public bool CheckHasWorld(int world)
    {
        return OpenLevel(world) >= 0;
    }

    public bool CheckHasLevel(int world, int level)
    {
        return level <= OpenLevel(world);
    }

    public void SaveNewWorldUnlock(int world, int level)
    {
        // The open level only ever moves up, so replaying an early level never closes later ones.
        if (level > OpenLevel(world))
            PlayerPrefs.SetInt("World" + world, level);
    }

    public MapData GetMapData(int world, int level)
    {
        // The level's JSON arrays are copied into plain lists, and missing arrays come back empty.
        JSONNode lv = worldData[world]["levels"][level];
        List<MapMission> missions = new List<MapMission>();
        foreach (JSONNode m in lv["missions"])
            missions.Add(new MapMission { missionID = m["missionID"].AsInt, num = m["num"].AsInt });
        List<MapBot> bots = new List<MapBot>();
        foreach (JSONNode b in lv["bots"])
        {
            JSONNode c = b["color"];
            bots.Add(new MapBot
            {
                order = b["order"].AsInt,
                position = b["position"].AsInt,
                color = new Color32((byte)c[0].AsInt, (byte)c[1].AsInt, (byte)c[2].AsInt, 255),
                difficulty = b["difficulty"].AsInt,
                moneyKill = b["moneyKill"].AsInt,
                heroID = b["heroID"].AsInt,
                health = b["health"].AsInt,
                weaponID = b["weaponID"].AsInt,
                scale = b["scale"].AsFloat
            });
        }
        List<MapWeapon> weapons = new List<MapWeapon>();
        foreach (JSONNode w in lv["weapons"])
            weapons.Add(new MapWeapon { weaponID = w["weaponID"].AsInt, position = w["position"].AsInt });
        List<int> prefabs = new List<int>();
        foreach (JSONNode p in lv["prefabs"])
            prefabs.Add(p.AsInt);
        MapPlayer player = new MapPlayer { position = lv["player"]["position"].AsInt };
        // Nothing reads mapTime: a time limit is mission 4.
        return new MapData(world, level, 0, missions, bots, weapons, prefabs, player);
    }

    public DateTime DailyMissionDay
    {
        // PlayerPrefs cannot store a long, so the day is saved as a tick count string. The default
        // "0" gives the earliest DateTime.
        get { return new DateTime(long.Parse(PlayerPrefs.GetString("DailyMissionDay", "0"))); }
        set { PlayerPrefs.SetString("DailyMissionDay", value.Ticks.ToString()); }
    }

    public DailyMissionItemData GetDailyGoalData(int id)
    {
        return dailymissions[id];
    }

    public void ResetDailyGoals()
    {
        // Clearing both amount and lastStage starts every mission from nothing.
        foreach (DailyMissionItemData data in dailymissions)
        {
            data.amount = 0;
            data.lastStage = -1;
        }
    }

    public bool CheckHasGoalDone()
    {
        foreach (DailyMissionItemData data in dailymissions)
        {
            if (data.CanCollect())
                return true;
        }
        return false;
    }

    public void AddDailyMission(DAILY_MISSION type, int n)
    {
        foreach (DailyMissionItemData data in dailymissions)
        {
            // Missions of another type, and fully claimed ones, take no progress.
            if (data.type != type || data.TotallyDone())
                continue;
            // The stage is read before adding, so the event fires only when this addition crosses
            // a new stage. With stages [5,10] and an amount of 4, adding 3 fires it. Crossing two
            // stages at once still fires only once.
            int stage = data.getStage();
            data.amount += n;
            if (data.getStage() > stage && OnDailyGoalDone != null)
                OnDailyGoalDone(data);
        }
    }
}
