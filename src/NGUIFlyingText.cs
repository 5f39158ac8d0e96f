/*
 * A coin label that restarts its position and alpha tweens on SetItem. KillSelf destroys its game
 * object.
 */
using UnityEngine;

public class NGUIFlyingText : MonoBehaviour {

	public TweenPosition tweenpos;
	public TweenAlpha tweenalpha;
	public UILabel lbcoin;

	public void SetItem(int coin)
	{
		lbcoin.text = coin + string.Empty;
		tweenpos.ResetToBeginning ();
		tweenpos.PlayForward ();
        tweenalpha.ResetToBeginning();
        tweenalpha.PlayForward ();
	}

	public void KillSelf()
	{
		Destroy (this.gameObject);
	}

}
