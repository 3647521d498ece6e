using UnityEngine;

public class ColoredItem : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
        // Darkens each channel independently by up to 0.5, so copies of one sprite differ. The
        // three-argument Color resets alpha to 1.
        Vector3 colorShift = new Vector3(-Random.Range(0F, 0.5F), -Random.Range(0F, 0.5F), -Random.Range(0F, 0.5F));

        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.color = new Color(spriteRenderer.color.r + colorShift.x, spriteRenderer.color.g + colorShift.y, spriteRenderer.color.b + colorShift.z);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
