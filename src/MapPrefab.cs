using UnityEngine;

/// <summary>
/// One playable map layout; GameplayController instantiates it by prefabID.
/// </summary>
public class MapPrefab : MonoBehaviour
{
    public int prefabID;
    public Transform[] playerSpawnPosition;
    public Transform[] botSpawnPosition;
}
