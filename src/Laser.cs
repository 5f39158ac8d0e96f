/*
 * Casts a ray on each physics step from startRaycastPoint along the object's down axis. It sizes
 * the beam, the optional hit box and the optional end marker to the hit distance, or to
 * maxLaserDistance when nothing on lmask is hit. With delaybeam set, Start runs a loop that turns
 * the beam on for runTime seconds and off for delayTime seconds. The ray keeps running while the
 * beam is hidden, so lengths are current when it reappears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Laser : MonoBehaviour
{
    public LineRenderer laserbeam;
    public Transform startRaycastPoint;
    RaycastHit hit;
    public float maxLaserDistance;
    Ray ray;

    public LayerMask lmask;

    public BoxCollider hitBox;

    public GameObject endLaser;

    public GameObject objectLaser;

    public bool delaybeam;
    public float runTime = 10;
    public float delayTime = 5;

    // Start is called before the first frame update
    void Start()
    {
        if (delaybeam)
        {
            StopAllCoroutines();
            StartCoroutine(coroLaser(runTime, delayTime));
        }
    }

    private void FixedUpdate()
    {

        ray = new Ray(startRaycastPoint.position, -transform.up);

        if (Physics.Raycast(ray, out hit, maxLaserDistance, lmask))
        {
            // The negative y offset follows the ray's direction. Example: a hit 6 units away puts
            // the beam end and end marker at (0, -6, 0) and scales the hit box's y to 6.
            laserbeam.SetPosition(1, new Vector3(0, -hit.distance, 0));
            if(hitBox != null)
                hitBox.transform.localScale = new Vector3(1, hit.distance, 1);
            if(endLaser != null)
                endLaser.transform.localPosition = new Vector3(0, -hit.distance, 0);
        }
        else
        {
            laserbeam.SetPosition(1, new Vector3(0, -maxLaserDistance, 0));
            if (hitBox != null)
                hitBox.transform.localScale = new Vector3(1, maxLaserDistance, 1);
            if (endLaser != null)
                endLaser.transform.localPosition = new Vector3(0, -maxLaserDistance, 0);
        }

    }

    /// <summary>
    /// The loop has no exit; it runs until the component's object is disabled or destroyed.
    /// </summary>
    IEnumerator coroLaser(float runtime, float delaytime)
    {
        while (true)
        {
            ShowLaser();
            yield return new WaitForSeconds(runtime);
            HideLaser();
            yield return new WaitForSeconds(delaytime);
        }

    }

    public void ShowLaser()
    {
        if(hitBox != null)
            hitBox.enabled = true;
        // objectLaser has no null check, unlike hitBox and endLaser, so it must be assigned when
        // delaybeam is on.
        objectLaser.SetActive(true);
    }

    public void HideLaser()
    {
        if (hitBox != null)
            hitBox.enabled = false;
        objectLaser.SetActive(false);
    }
}
