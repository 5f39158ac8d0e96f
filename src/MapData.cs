/*
 * Serializable description of one map: its IDs, time, missions, bots, weapons, prefab IDs and
 * player setup. The constructor stores the highest bot order as maxOrder, which Map uses as the
 * point where waves wrap. HasBotWave reports whether any bot belongs to a given order.
 */
using System.Collections.Generic;

[System.Serializable]
public class MapData
{
    public int worldID;
    public int mapID;
    public int mapTime;

    public List<MapMission> missions;
    public List<MapBot> bots;
    public List<MapWeapon> weapons;
    public List<int> prefabs;
    public MapPlayer player;

    public int maxOrder;

    public MapData(int worldID, int mapID, int mapTime, List<MapMission> missions, List<MapBot> bots, List<MapWeapon> weapons, List<int> prefabs, MapPlayer player)
    {
        this.worldID = worldID;
        this.mapID = mapID;
        this.mapTime = mapTime;
        this.missions = missions;
        this.bots = bots;
        this.weapons = weapons;
        this.prefabs = prefabs;
        this.player = player;

        // maxOrder starts at 0, so it stays 0 when there are no bots or every order is 0 or below;
        // a null bots list would throw here.
        foreach (MapBot bot in bots)
        {
            if(bot.order > maxOrder)
            {
                maxOrder = bot.order;
            }
        }
    }

    public bool HasBotWave(int wave)
    {
        foreach (MapBot bot in bots)
        {
            // Returns on the first match; duplicates in the same order make no difference.
            if (bot.order == wave)
            {
                return true;
            }
        }
        return false;
    }
}
