using UnityEngine;
/// <summary>
/// Holds the hip toward desiredHeight above the ground below it while allowed (the ragdoll has no
/// muscles, so this is what keeps it standing). Turned off during jumps, stuns and death.
/// </summary>
public class StickmanMaintainHeight : MonoBehaviour {
    public Rigidbody hip;
    public bool allowMaintain = true;
    public float desiredHeight = 2f;
    public float reach = 1f;
    public float stiffness = 400f;
    public float damping = 40f;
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
            // A damped spring toward the height that also bears the weight; a stronger push (Down)
            // outweighs it.
            var lift = (hit.point.y + desiredHeight - hip.position.y) * stiffness - hip.velocity.y * damping - Physics.gravity.y;
            hip.AddForce(Vector3.up * lift, ForceMode.Acceleration);
        }
    }
}
