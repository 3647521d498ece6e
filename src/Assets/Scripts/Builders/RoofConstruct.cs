/*
 * Places a roof preview snapped like a wall but 1.11 higher. It allows building only when the cell
 * directly below in ConstructMatrix holds a WoodWall.
 */
using UnityEngine;

public class RoofConstruct : WallConstruct
{
    // Use this for initialization
    protected override void Start() 
    {
        base.Start();
    }

    protected override void FixedUpdate()
    {
        // Base step sets the position and a column-based verdict first, and the check below
        // overrides that verdict on each step.
        base.FixedUpdate();

        if (!isPlaced)
        {
            if (ConstructMatrix[GetX(), GetY() - 1] == (int)ResourceType.WoodWall)
            {
                SetCanBuild();
            }
            else
            {
                SetCantBuild();
            }

        }
    }

    public override int GetY()
    {
        return base.GetY();
    }

    protected override float GetHeight()
    {
        return base.GetHeight() + 1.11f;
    }
}
