/*
 * Tracks the wave and prefab a map is using and reads level rules from its missions.
 * fightUntilGetEnough is the largest num among missions with ID 5, or 0 when there are none.
 * timerLevel is the smallest num among missions with ID 4, or 0 when there are none or it exceeds
 * 1000. NextWave moves to the next wave order that has bots and advances the prefab index in a
 * cycle.
 */
using UnityEngine;

public class Map : MonoBehaviour
{
    public MapData data;

    public MapPrefab usingPrefab;

    public int usingprefabindex;

    public int playingwave = 0;

    public int fightUntilGetEnough
    {
        get
        {
            int order = 0;

            foreach(MapMission m in data.missions)
            {
                if(m.missionID == 5 && m.num > order)
                {
                    order = m.num;
                }
            }

            return order;
        }
    }

    public int timerLevel
    {
        get
        {
            int timer = 100000;
            
            foreach(MapMission m in data.missions)
            {
                if ((m.missionID == 4) && m.num < timer)
                {
                    timer = m.num;
                }                
            }

            // The 100000 start value doubles as a "no timer mission" marker, and any result over
            // 1000 is treated the same way.
            if (timer > 1000) return 0;

            return timer;
        }
    }

    public int allEnemiesCount
    {
        get
        {
            return data.bots.Count;
        }
    }


    /// <summary>
    /// Steps through orders, wrapping past maxOrder to 0. Example: with bots in orders 0, 1 and 3,
    /// wave 1 skips 2 and goes to 3, then returns to 0. At least one bot must be present, otherwise
    /// no order matches and the loop does not end.
    /// </summary>
    public void NextWave()
    {
        do
        {
             playingwave++;

            if(playingwave > data.maxOrder)
            {
                playingwave = 0;
            }

        } while (!data.HasBotWave(playingwave));

        usingprefabindex++;
        // An empty prefab list leaves the index at 0.
        if (usingprefabindex >= data.prefabs.Count) 
        {
            usingprefabindex = 0;
        }
    }
}
