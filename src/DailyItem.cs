/*
 * Draws one day of the daily bonus strip by comparing its day index with today's index, and later
 * plays the collected mark's scale tween.
 */
using UnityEngine;

public class DailyItem : MonoBehaviour {

	public UILabel lbAmount;
	public UILabel lbDay;
	public GameObject mask;
	public GameObject masktoday;
	public TweenScale tscale;

	public void SetItem(int amount, int day, int today)
	{
		tscale = mask.transform.GetChild(0).GetComponent<TweenScale>();
		lbAmount.text = string.Empty + amount;
		// Past days show the mask and today shows the highlight. Today's tween child is shrunk to
		// zero so that showCollect can grow it.
		if (day < today)
		{
			lbDay.text = GameData.instance.usingLanguage["day"].Value + " " + (day + 1);
			masktoday.SetActive(false);
			mask.SetActive(true);
		}
		else if (day == today)
		{
			lbDay.text = GameData.instance.usingLanguage["today"].Value;
			masktoday.SetActive(true);
			mask.SetActive(false);
			tscale.transform.localScale = Vector3.zero;
		}
		else
		{
			lbDay.text = GameData.instance.usingLanguage["day"].Value + " " + (day + 1);
			masktoday.SetActive(false);
			mask.SetActive(false);
		}
	}

	public void showCollect()
	{
		mask.SetActive(true);
		tscale.PlayForward();
	}

}
