/*
 * Applies one type of environmental effect to the player every frame while the player's x lies
 * inside this terrain segment's tile span.
 */
using UnityEngine;
using System.Linq;

public class DangerZone : MonoBehaviour 
{
    public AggressiveEffectType Type;

    public float Amount;

    GenerateTerrain terrain;

    // Use this for initialization
	void Start () 
    {
        terrain = GetComponent<GenerateTerrain>();

        // First throws if the player's Survive component has no effect of this Type.
        _effect = terrain.Player.GetComponent<Survive>().Effects.First(c => c.Type == Type);

        _survive = terrain.Player.GetComponent<Survive>();
	}

    AggressiveEffets _effect;

    Survive _survive;
	
	// Update is called once per frame
	void Update () 
    {
        // StartIndex 10, Width 20 and TileWidth 1 keep the zone active for 10 ≤ x ≤ 30.
        if (terrain.Player.transform.position.x > (terrain.StartIndex + terrain.Width) * World.TileWidth ||
            terrain.Player.transform.position.x < terrain.StartIndex * World.TileWidth)
        {
            return;
        }

        // Amount is given in hundredths and applied once per frame, so exposure grows with frame
        // rate.
        _effect.AddEffect(Amount / 100, _survive);
	}
}
