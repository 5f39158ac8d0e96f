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
    }
}
