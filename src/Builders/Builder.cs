/*
 * Base for placeable building previews. Until isPlaced, FixedUpdate keeps the object at the
 * Placer's x and at the terrain height of the biome there. A count of overlapping same-layer
 * colliders tints it red and blocks placement, or green to allow it. Place commits only when
 * canPlace is set; PlaceWithoutCheck restores full colour and sets isPlaced, which freezes
 * position and tint.
 */
using UnityEngine;

public class Builder : MonoBehaviour 
{

    public bool isPlaced;
    public GameObject Placer;
    public ResourceType ResourceType;

    protected bool canPlace;
    private SpriteRenderer renderer;

    protected World _world;

    /// <summary>
    /// Number of same-layer colliders touching the preview; building is allowed again only when it
    /// returns to zero.
    /// </summary>
    private int _overlaps;

    // Use this for initialization
    protected virtual void Start()
    {
        renderer = GetComponent<SpriteRenderer>();

        _world = FindObjectOfType<World>();

        if (!isPlaced)
        {
            SetCanBuild();
        }
    }

    protected virtual void FixedUpdate()
    {
        if (!isPlaced)
        {
            transform.position = new Vector2(Placer.transform.position.x, GetHeight());
        }
    }


    protected virtual float GetHeight()
    {
        // Height comes from the GenerateTerrain of the biome covering the placer's x.
        return _world.GetBiom(Placer.transform.position.x).GetComponent<GenerateTerrain>().GetHeight(Placer.transform.position.x);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (!isPlaced && coll.gameObject.layer == gameObject.layer)
        {
            _overlaps++;
            SetCantBuild();
        }
    }

    void OnCollisionExit2D(Collision2D coll)
    {
        // Two overlaps followed by one exit leave 1, still blocked; the second exit reaches 0 and
        // allows building.
        if (isPlaced || coll.gameObject.layer != gameObject.layer || --_overlaps > 0)
            return;
        SetCanBuild();
    }

    protected void SetCantBuild()
    {
        // Once placed, the tint and canPlace no longer change.
        if (isPlaced)
            return;
        renderer.color = new Color(1f, 0.5f, 0.5f, 0.8f);
        canPlace = false;
    }

    protected void SetCanBuild()
    {
        if (isPlaced)
            return;
        renderer.color = new Color(0.5f, 1f, 0.5f, 0.8f);
        canPlace = true;
    }

    public virtual void Place()
    {
        if (canPlace)
        {
            PlaceWithoutCheck();
        }
    }

    public virtual void PlaceWithoutCheck()
    {
        // Null check covers a call made before Start has fetched the renderer.
        if (renderer)
        {
            renderer.color = new Color(1f, 1f, 1f, 1f);
        }
        isPlaced = true;
    }

}
