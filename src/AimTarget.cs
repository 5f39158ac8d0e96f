using UnityEngine;
/// <summary>
/// Points a limb (or the weapon holder) along a direction by turning it about startPosition, in
/// the game plane, so that startPosition→endPosition lies along the direction. reset() puts it
/// back as it was built.
/// </summary>
public class AimTarget : MonoBehaviour {
    public Rigidbody rigidbody;
    public Transform startPosition;
    public Transform endPosition;
    Vector3 restLocalPosition;
    Quaternion restLocalRotation;
    float restAngle;

    void Awake () {
        restLocalPosition = transform.localPosition;
        restLocalRotation = transform.localRotation;
        var limb = endPosition.position - startPosition.position;
        restAngle = Mathf.Atan2(limb.y, limb.x) * Mathf.Rad2Deg;
    }

    public void setTarget(Vector3 direction){
        direction.z = 0;
        if (direction.sqrMagnitude < 0.0001f){
            return;
        }
        // Turning always starts from the rest pose, so repeated calls do not add up.
        reset();
        var q = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - restAngle);
        var pivot = startPosition.position;
        transform.position = pivot + q * (transform.position - pivot);
        transform.rotation = q * transform.rotation;
    }
    public void reset(){
        transform.localPosition = restLocalPosition;
        transform.localRotation = restLocalRotation;
    }
}
