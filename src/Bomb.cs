using UnityEngine;

public class Bomb : MonoBehaviour
{
    Vector3 _pos;
    bool _blown;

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
        // Every part of a fighter that lands on it reports the same hit: it blows once.
        if (_blown)
        {
            return;
        }
        _blown = true;
        _pos = transform.position;
        foreach (Collider c in Physics.OverlapSphere(_pos, _blowRadius))
            if (c.attachedRigidbody != null)
                c.attachedRigidbody.AddExplosionForce(_blowForce, _pos, _blowRadius);
        Destroy(gameObject);
    }
}
