/*
 * Dims and locks menu widgets for a first-time tutorial. StartTutorial lowers their alpha,
 * disables their colliders and the scroll view collider, shows the masks and fades the coin
 * display. StopTutorial restores the widgets, masks and coins.
 */
using UnityEngine;

namespace TutorialThongMinhVaiLoz
{
public class TutorialMenu : MonoBehaviour {

	public UIWidget[] tutWidget;

	public GameObject[] masks;

	public BoxCollider scrview;

	// Use this for initialization
	void Start () {

		if (!GameData.instance.DoneTutorialFirstTime)
		{
			StartTutorial();
		}
        else
        {
            GameData.instance.Tutorial = -1;
        }
	}

	public void StartTutorial ()
    {
		foreach (UIWidget wgt in tutWidget)
        {
			// An alpha of 80 out of 255 leaves the widgets faint while their colliders are off.
			wgt.color = new Color32 (255, 255, 255, 80);
			wgt.GetComponent<Collider> ().enabled = false;
		}
		foreach (GameObject mask in masks)
        {
			mask.SetActive(true);
		}
		scrview.enabled = false;
		ShopAllUI.instance.coinUI.FadeCoin ();
	}

	public void StopTutorial()
    {
		foreach (UIWidget wgt in tutWidget)
        {
			wgt.color = new Color32 (255, 255, 255, 255);
			wgt.GetComponent<Collider> ().enabled = true;
		}
		foreach (GameObject mask in masks)
        {
			mask.SetActive(false);
		}
		ShopAllUI.instance.coinUI.UnFadeCoin ();
	}
}
}
