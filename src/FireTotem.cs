/*
 * Tracks which stickman parts are inside its trigger. Every half second after Start, it plays the
 * tween forward while any part is inside and in reverse once none are. Each part's collider is
 * added and removed separately, so one stickman can hold several entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireTotem : MonoBehaviour
{
    public TweenPosition tweener;

    List<StickmanPart> colliding;

    // Start is called before the first frame update
    void Start()
    {
        colliding = new List<StickmanPart>();

        InvokeRepeating("CheckMove", 0.5f, 0.5f);
    }

    private void OnTriggerEnter(Collider other)
    {
        StickmanPart sp = other.gameObject.GetComponent<StickmanPart>();
        if (sp != null)
        {
            colliding.Add(sp);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        StickmanPart sp = other.gameObject.GetComponent<StickmanPart>();

        if (sp != null)
        {
            colliding.Remove(sp);
        }
    }

    void CheckMove()
    {
        if (colliding.Count == 0)
        {
            tweener.PlayReverse();
        }
        else
        {
            tweener.PlayForward();
        }
    }
}
