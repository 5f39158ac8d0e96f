/*
 * Converts a pointer event's screen position into a world point at z 0 through the main camera and
 * passes it to the Controller's Attack. It looks up the Controller on first use.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchToAttack : MonoBehaviour {
	Controller c;
	void Start () {
		
	}

	public void Attack (BaseEventData bed) {
		if (c == null)
			c = FindObjectOfType<Controller> ();
		PointerEventData ped = (PointerEventData) bed;
		Vector3 v = Camera.main.ScreenToWorldPoint (ped.position);
		v.z = 0f;
		c.Attack (v);
	}
}
