/*
 * Deals the stickman's fall damage to any living stickman part that touches this collider or sits
 * in its trigger, again on every physics step while contact lasts. It also destroys any weapon
 * whose rigidbody hits the collider.
 */
using UnityEngine;

public class InstantKill : MonoBehaviour
{
    private void OnTriggerStay(Collider other)
    {
        StickmanPart sp = other.gameObject.GetComponent<StickmanPart>();
        if (sp != null && sp.stickman.isAlive)
        {
            sp.stickman.TakeFallDamage();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        StickmanPart sp = collision.gameObject.GetComponent<StickmanPart>();
        if (sp != null && sp.stickman.isAlive)
        {
            sp.stickman.TakeFallDamage();
        }

        if(collision.rigidbody != null)
        {
            // The weapon is read from the rigidbody's object rather than the hit collider, so it
            // is found when the weapon has several colliders.
            Weapon w = collision.rigidbody.GetComponent<Weapon>();
            if(w != null)
            {
                Destroy(w.gameObject);
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        StickmanPart sp = collision.gameObject.GetComponent<StickmanPart>();
        if (sp != null && sp.stickman.isAlive)
        {
            sp.stickman.TakeFallDamage();
        }
    }
}
