using UnityEngine;

public class Bomb : MonoBehaviour
{
    Vector3 _pos;

    float _triggerForce = 20;
    float _blowForce = 5000;
    float _blowRadius = 15;

    private void OnCollisionEnter(Collision collision)
    {
        // Impacts slower than 20 do not set it off.
        if (collision.relativeVelocity.magnitude < _triggerForce)
        {
            return;
        }

        Blow();
    }

    public void Blow()
    {
        _pos = transform.position;
        foreach (Collider c in Physics.OverlapSphere(_pos, _blowRadius))
            if (c.attachedRigidbody != null)
                c.attachedRigidbody.AddExplosionForce(_blowForce, _pos, _blowRadius);
        Destroy(gameObject);
    }
}
