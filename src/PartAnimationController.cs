using UnityEngine;
/// <summary>
/// Switches every PartAnimation of the fighter between idle and run.
/// </summary>
public class PartAnimationController : MonoBehaviour {
    PartAnimation[] parts;

    void Awake () {
        parts = GetComponentsInChildren<PartAnimation>();
    }
    public void IDLE(){
        foreach (var p in parts){
            p.Play(false);
        }
    }
    public void RUN(){
        foreach (var p in parts){
            p.Play(true);
        }
    }
}
