using UnityEngine;

public class ColoredItem : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
        Vector3 theScale = new Vector3(-Random.Range(0F, 0.5F), -Random.Range(0F, 0.5F), -Random.Range(0F, 0.5F));

        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.color = new Color(spriteRenderer.color.r + theScale.x, spriteRenderer.color.g + theScale.y, spriteRenderer.color.b + theScale.z);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
