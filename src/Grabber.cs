using UnityEngine;
/// <summary>
/// Holds the joint of a grab; nothing starts one, the fighter only lets go.
/// </summary>
public class Grabber : MonoBehaviour {
    public FixedJoint joint;

    public void DisJoint(){
        if (joint != null){
            Destroy(joint);
        }
        joint = null;
    }
}
