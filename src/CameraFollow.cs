using UnityEngine;

/// <summary>
/// Keeps the camera on the player's torso while allowFollow is on.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public bool allowFollow;
    public Transform target;
    public Vector3 offset = new Vector3(0, 2, -10);
    public float smooth = 5f;

    public void SetTarget(Stickman s)
    {
        target = s.torso;
        transform.position = target.position + offset;
    }

    void LateUpdate()
    {
        if (!allowFollow || target == null) return;

        transform.position = Vector3.Lerp(transform.position, target.position + offset, Mathf.Clamp01(smooth * Time.deltaTime));
    }
}
