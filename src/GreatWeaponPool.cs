using UnityEngine;

public class GreatWeaponPool : MonoBehaviour
{
    /// <summary>
    /// Weapon ID list set from the inspector.
    /// </summary>
    public int[] weaponIDs;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
