using UnityEngine;
/// <summary>
/// Keeps the hip desiredHeight above the ground below it while allowed (the ragdoll has no
/// muscles, so this is what keeps it standing). Turned off during jumps, stuns and death.
/// </summary>
public class StickmanMaintainHeight : MonoBehaviour {
    public Rigidbody hip;
    public bool allowMaintain = true;
    public float desiredHeight = 2f;
    public float reach = 1f;
    Stickman stickman;

    /// <summary>
    /// True while no ground lies within the held height (plus reach) below the hip.
    /// </summary>
    public bool liftOffGround{
        get{
            return !Physics.Raycast(hip.position, Vector3.down, desiredHeight + reach, stickman.groundLayerMask);
        }
    }
    void Awake () {
        stickman = GetComponent<Stickman>();
    }
    void FixedUpdate () {
        if (!allowMaintain){
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(hip.position, Vector3.down, out hit, desiredHeight + reach, stickman.groundLayerMask)){
            var p = hip.position;
            p.y = hit.point.y + desiredHeight;
            hip.position = p;
            var v = hip.velocity;
            v.y = 0;
            hip.velocity = v;
        }
    }
}
