/*
 * Reports this trigger's stage and checkpoint to the tutorial controller each time a fighter body
 * part enters it.
 */
using UnityEngine;
namespace TutorialThongMinhVaiLoz{
    public class TutorialCheckpoint : MonoBehaviour {
        public TutorialController tController;
        public int stage;
        public int checkpoint;
        void OnTriggerEnter(Collider other) {
            if (other.gameObject.GetComponent<StickmanPart>() != null){
                tController.CompleteCheckPoint(stage,checkpoint);
            }
        } 
    }
}
