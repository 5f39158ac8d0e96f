using UnityEngine;

/// <summary>
/// Both fields are declared but never read or written here.
/// </summary>
public class RepeatShot : MonoBehaviour
{
    Stickman stickman;
    float shootRate;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
