/*
 * Builds a random menu background and an AI duel between two demo stickmen. On Start, CreateNen
 * picks one ground group, shows only that group with the matching background sprite, then calls
 * StartStick. StartStick gives each stickman a different color from listColors and a runtime
 * StickmanAI that targets the other one.
 */
using AIThongMinhVaiCaLoz;
using System.Collections.Generic;
using UnityEngine;

public class VisualMenu : MonoBehaviour
{
	public GameObject[] visualGroundGroup;
	public Sprite[] sprNen;
	public UI2DSprite nenSprite;

	public Stickman stick1;
	public Stickman stick2;

	public Color[] listColors = new Color[]
	{
		new Color32(150, 175, 150, 255),
		new Color32(166, 68, 53, 255),
		new Color32(0, 13, 29, 255),
		new Color32(149, 149, 222, 255),
		new Color32(140, 153, 137, 255),
		new Color32(255, 106, 12, 255),
		new Color32(0, 130, 255, 255),
		new Color32(3, 174, 128, 255),
		new Color32(60, 222, 50, 255),
		new Color32(255, 225, 139, 255),
		new Color32(99, 114, 255, 255),
		new Color32(251, 53, 53, 255),
		new Color32(250, 255, 0, 255),
	};

	private void Start()
	{
		CreateNen();
	}
	void CreateNen()
	{
		// The same index picks from sprNen, so sprNen needs at least as many entries as
		// visualGroundGroup.
		int id = Random.Range(0, visualGroundGroup.Length);
		nenSprite.sprite2D = sprNen[id];
		foreach(GameObject obj in visualGroundGroup)
		{
			obj.SetActive(false);
		}
		visualGroundGroup[id].SetActive(true);
		StartStick();
	}

	void StartStick()
	{
		// Picks are removed from this copy, which leaves listColors unchanged and keeps the second
		// color from repeating the first.
		List<Color> listColor = new List<Color>();
		foreach(Color c in listColors)
		{
			listColor.Add(c);
		}
		//Bot 1
		int diff1 = Random.Range(1, 3);
		int diff2 = 3 - diff1;
		StickmanAI tSAI = null;
		Color getColor = listColor[Random.Range(0, listColor.Count)];
		listColor.Remove(getColor);
		stick1.startColor = getColor;
		stick1.SetColor(getColor, getColor);
		stick1.dai.gameObject.SetActive(false);
		stick1.name = "Bot1";
		stick1.allyFlag = 0;
		stick1.maxHealth = 100;
		tSAI = stick1.gameObject.AddComponent<StickmanAI>();
		tSAI.head = stick1.head;
		tSAI.TargetStickman = stick2;
		tSAI.listTarget = new List<Stickman>();
		tSAI.listTarget.Add(stick2);
		tSAI.readyAttack = true;
		tSAI.SetDifficulty(diff1);
		tSAI.enabled = true;
		// Float Random.Range includes both ends, so each bot gets a slightly different rate and
		// reach.
		tSAI.attackRate = Random.Range(0.08f, 0.12f);
		tSAI.weaponAttackRange = Random.Range(4.5f, 5f);
		stick1.demo = true;


		getColor = listColor[Random.Range(0, listColor.Count)];
		listColor.Remove(getColor);
		stick2.startColor = getColor;
		stick2.SetColor(getColor, getColor);
		stick2.dai.gameObject.SetActive(false);
		stick2.name = "Bot2";
		stick2.allyFlag = 1;
		stick2.maxHealth = 100;
		tSAI = stick2.gameObject.AddComponent<StickmanAI>();
		tSAI.head = stick2.head;
		tSAI.TargetStickman = stick1;
		tSAI.listTarget = new List<Stickman>();
		tSAI.listTarget.Add(stick1);
		tSAI.readyAttack = true;
		tSAI.SetDifficulty(diff2);
		tSAI.enabled = true;
		tSAI.attackRate = Random.Range(0.08f, 0.12f);
		tSAI.weaponAttackRange = Random.Range(4.5f, 5f);
		stick2.demo = true;
	}
}
