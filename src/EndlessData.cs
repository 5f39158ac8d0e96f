/*
 * Holds the progression state of an endless run and moves it on between rounds. The constructor
 * seeds the map and bot stages and the prefab ID list. NextEndless cycles the prefab index, raises
 * botStage from 1 to 3 before raising mapStage, then sets the weapon flags from mapStage and
 * pickUpChance from botStage. When GameData's unlockAll is set, the constructor refills the given
 * list with every prefab in the gameplay pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndlessData 
{
    public int mapStage;
    public int botStage;

    public List<int> PrefabsIDs;

    public bool weaponDrop;
    public bool weaponEquip;


    public int currentID;

    private int[] endlessMapPool = new int[] { 0, 2 };
    public MapPrefab usingPrefab;

    public int pickUpChance;

    public EndlessData(int mapStage, int botStage, List<int> prefabsIDs, bool weaponDrop, bool weaponEquip)
    {
        this.mapStage = mapStage;
        this.botStage = botStage;
        this.PrefabsIDs = prefabsIDs;
        this.weaponDrop = weaponDrop;
        this.weaponEquip = weaponEquip;
        this.currentID = 0;
        pickUpChance = 0;

        weaponPool = 13;

        if (GameData.instance.unlockAll)
        {
            // PrefabsIDs and prefabsIDs are the same list object here, so clearing one and adding
            // to the other refills the caller's list.
            PrefabsIDs.Clear();
            foreach (MapPrefab mp in GameplayController.instance.mapPoolPrefab)
            {
                prefabsIDs.Add(mp.prefabID);
            }
        }
    }

    public int weaponPool;
    public int botCount;

    public void NextEndless()
    {
        currentID++;
        weaponPool = 13;
        // Wraps to the first prefab past the end; with an empty list currentID becomes 1, then is
        // reset to 0.
        if (currentID >= PrefabsIDs.Count) 
        {
            currentID = 0;
        }

        // Once both stages reach 3 they stay at map 4, bot 3. Example: map 2, bot 3 goes to bot 4,
        // which wraps to bot 1, map 3; two rounds later map 3, bot 3 is pinned.
        if (mapStage >= 3 && botStage >= 3)
        {
            mapStage = 4;
            botStage = 3;
        }
        else
        {
            botStage++;
            if (botStage > 3)
            {
                botStage = 1;
                mapStage++;
            }
        }
        switch (mapStage)
        {

            case 0:
                weaponDrop = false;
                weaponEquip = false;
                break;
            case 1:
                weaponDrop = true;
                weaponEquip = false;
                break;
            case 2:
                weaponDrop = false;
                weaponEquip = true;
                break;
            default:
                weaponDrop = true;
                weaponEquip = true;
                break;
        }

        // A botStage outside 1 to 3 leaves pickUpChance at its previous value.
        switch (botStage)
        {
            case 1: pickUpChance = 30; break;
            case 2: pickUpChance = 40; break;
            case 3: pickUpChance = 50; break;
        }
    }
}
