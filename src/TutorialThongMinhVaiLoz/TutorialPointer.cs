/*
 * Plays a position tween after delay seconds, and again 1.1 seconds after OnClickDone turns on the
 * particle object.
 */
using UnityEngine;

namespace TutorialThongMinhVaiLoz
{
public class TutorialPointer : MonoBehaviour {

	public TweenPosition starter;

	public GameObject paticle;

	public float delay;

	// Use this for initialization
	void Start () {
		Invoke ("StartTween", delay);
	}
	
	void StartTween () {
		starter.ResetToBeginning ();
		starter.PlayForward ();
	}

	public void OnClickDone(){
		paticle.SetActive (true);
		Invoke ("StartTween", 1.1f);
	}
}
}
