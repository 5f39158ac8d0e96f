using UnityEngine;
/// <summary>
/// Swings one limb about its built position while running (a sine on its local position and
/// angle); idle holds it still at that position. An attack pauses it while the limb is aimed.
/// </summary>
public class PartAnimation : MonoBehaviour {
    public Vector3 swing = new Vector3(0.3f, 0.1f, 0f);
    public float swingAngle = 30f;
    public float speed = 12f;
    public float phase;
    bool running;
    bool paused;
    float timeRun;
    Vector3 restLocalPosition;
    Quaternion restLocalRotation;

    void Awake () {
        restLocalPosition = transform.localPosition;
        restLocalRotation = transform.localRotation;
    }
    public void Play(bool run){
        if (run == running){
            return;
        }
        running = run;
        timeRun = 0;
        if (!run && !paused){
            Rest();
        }
    }
    void Update () {
        if (!running || paused){
            return;
        }
        timeRun += Time.deltaTime * speed;
        var s = Mathf.Sin(timeRun + phase);
        transform.localPosition = restLocalPosition + swing * s;
        transform.localRotation = restLocalRotation * Quaternion.Euler(0, 0, swingAngle * s);
    }
    void Rest(){
        transform.localPosition = restLocalPosition;
        transform.localRotation = restLocalRotation;
    }
    public void pauseAnimation(){
        paused = true;
    }
    public void resumeAnimation(){
        paused = false;
        if (!running){
            Rest();
        }
    }
}
