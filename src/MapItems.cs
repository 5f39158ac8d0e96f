using UnityEngine;

/// <summary>
/// Level data read into MapData. Positions are indexes into the map prefab's spawn points.
/// </summary>
[System.Serializable]
public class MapMission
{
    // 4: lose when num seconds are up; 5: win at num kills.
    public int missionID;
    public int num;
}

[System.Serializable]
public class MapBot
{
    // The wave the bot comes in (Map.playingwave).
    public int order;
    public int position;
    public Color color;
    public int difficulty;
    public int moneyKill;
    public int heroID;
    public int health;
    public int weaponID;
    public float scale;
}

[System.Serializable]
public class MapWeapon
{
    public int weaponID;
    public int position;
}

[System.Serializable]
public class MapPlayer
{
    public int position;
}
