/*
 * Scrolls the renderer's main texture sideways, for example offset 2 after four seconds.
 */
using UnityEngine;

public class WaterUpDown : MonoBehaviour
{
	public Renderer rend;
	public float scrollSpeed = 0.5f;

	void Start()
	{
		rend = GetComponent<Renderer>();
	}

	void Update()
	{
		float offset = Time.time * scrollSpeed;
		rend.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
	}
}
