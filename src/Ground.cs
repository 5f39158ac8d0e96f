/*
 * Reacts to every collision with this object. When the other collider carries a stickman part, it
 * shows run dust at the first contact point and plays that stickman's step sound; any other object
 * gets neither.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        ShowDust(collision.contacts[0].point, collision);

        StickmanPart sp = collision.gameObject.GetComponent<StickmanPart>();
        if (sp != null)
        {
            sp.stickman.PlayStepSound();
        }
    }

    public void ShowDust(Vector3 position, Collision collision)
    {
        if (collision.gameObject.GetComponent<StickmanPart>())
        {
            GameParticlesManager.instance.ShowRunParticle(position);
        }
    }
}
