/*
 * Deactivates the whole fighter whose body part enters this trigger.
 */
using UnityEngine;
public class StopVisual : MonoBehaviour {
	void OnTriggerEnter(Collider other) {
		var s = other.gameObject.GetComponent<StickmanPart>(); 
		if (s != null){
			s.stickman.gameObject.SetActive(false);
		}
	}
}
