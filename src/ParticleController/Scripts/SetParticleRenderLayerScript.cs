/*
 * Draws the particles just above a sprite by copying the sorting layer of the SpriteRenderer found
 * by GetComponentInParent and setting the order one higher.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(ParticleSystem))]
[RequireComponent(typeof(SpriteRenderer))]
public class SetParticleRenderLayerScript : MonoBehaviour {
	// Use this for initialization
	void Start()
	{
		var spriteRenderer = GetComponentInParent<SpriteRenderer>();
		GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerID = spriteRenderer.sortingLayerID;
        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = spriteRenderer.sortingOrder + 1;

	}
}
