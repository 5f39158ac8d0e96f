/*
 * Every 2.5 to 3 seconds, tweens this object from zero to one of eight 50-unit compass offsets,
 * then steps to the next offset by side.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MoveRepeat : MonoBehaviour
{

    private int directionIndex;

    /// <summary>
    /// Clockwise from up; diagonals are normalized so all eight have length 50.
    /// </summary>
    private Vector3[] directions = new Vector3[]{
        Vector3.up * 50f,  new Vector3(1f, 1f, 0).normalized * 50f,
        Vector3.right * 50f,new Vector3(1f, -1f, 0).normalized * 50f,
        Vector3.down * 50f, new Vector3(-1f, -1f, 0).normalized * 50f,
        Vector3.left * 50f, new Vector3(-1f, 1f, 0).normalized * 50f,
    };

    private TweenPosition tp;
    /// <summary>
    /// 0 keeps one direction, 1 turns clockwise, -1 counterclockwise.
    /// </summary>
    public int side = 0;

    void Awake()
    {
        tp = GetComponent<TweenPosition>();
    }

    void OnEnable()
    {
        directionIndex = UnityEngine.Random.Range(0, directions.Length);
        // A random first delay staggers copies; the repeat interval is fixed per enable.
        InvokeRepeating("MoveJoy", UnityEngine.Random.Range(0f, 1.2f), UnityEngine.Random.Range(2.5f, 3f));
    }

    void OnDisable()
    {
        CancelInvoke("MoveJoy");
    }
    
    private void MoveJoy()
    {

        tp.from = Vector3.zero;
        tp.to = directions[directionIndex];
        tp.ResetToBeginning();
        tp.PlayForward();

        directionIndex += side;

        // Wraps to the ring's ends rather than by modulo: side 3 from index 6 gives 9, which
        // resets to 0.
        if(directionIndex >= directions.Length)
        {
            directionIndex = 0;
        }else if(directionIndex < 0)
        {
            directionIndex = directions.Length - 1;
        }

    }

}
