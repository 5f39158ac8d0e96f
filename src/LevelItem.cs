/*
 * A level button. SetItem shows the one-based number, lights the first starCount stars and locks
 * the button when the level is not owned. SelectItem loads normal mode only when the button is
 * unlocked.
 */
using UnityEngine;

public class LevelItem : MonoBehaviour
{

	public int world;
	public int id;
	public UILabel lbName;
	public GameObject[] stars;
	private MenuUI mUI;
	public GameObject locker;

	public void SetItem(int world, int id, int starCount, MenuUI mUI)
	{
		this.world = world;
		this.id = id;
		lbName.text = (id + 1) + string.Empty;
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(i < starCount);
		}
		locker.SetActive(!GameData.instance.CheckHasLevel(this.world, this.id));
		this.mUI = mUI;
	}

	public void SelectItem()
	{
		if (!locker.activeSelf)
		{
			mUI.LoadGame(GAME_MODE.NORMAL, world, id);
		}
	}

}
