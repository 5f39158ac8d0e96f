using UnityEngine;
/// <summary>
/// Switches every PartAnimation of the fighter between idle and run.
/// </summary>
public class PartAnimationController : MonoBehaviour {
    public PartAnimation[] parts;

    void Awake () {
        if (parts == null || parts.Length == 0){
            parts = GetComponentsInChildren<PartAnimation>();
        }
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
