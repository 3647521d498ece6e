/*
 * Snaps a wall preview like HouseConstruct, 0.19 above terrain. It allows building only when
 * ConstructMatrix shows a column at the wall's left or right edge.
 */
using UnityEngine;

public class WallConstruct : HouseConstruct
{
    // Use this for initialization
    protected override void Start() 
    {
        base.Start();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (!isPlaced)
        {
            if (CheckLeftColumn() || CheckRightColumn())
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
        // One row above the plain ceiling, the same row ColumnConstruct records, so wall checks
        // find placed columns.
        return Mathf.CeilToInt(transform.position.y / World.TileHeight) + 1;
    }

    protected bool CheckRightColumn()
    {
        // Right edge is the next cell to the right, holding either column code.
        return ConstructMatrix[GetX() + 1, GetY()] == (int)ResourceType.WoodColumn ||
            ConstructMatrix[GetX() + 1, GetY()] == (int)ResourceType.Undeterminet_column;
    }

    protected bool CheckLeftColumn()
    {
        // Left edge accepts either column code in the wall's own cell, or a WoodColumn in the cell
        // before it.
        return ConstructMatrix[GetX(), GetY()] == (int)ResourceType.Undeterminet_column ||
            ConstructMatrix[GetX(), GetY()] == (int)ResourceType.WoodColumn ||
            ConstructMatrix[GetX() - 1, GetY()] == (int)ResourceType.WoodColumn;
    }

    protected override float GetHeight()
    {
        return base.GetHeight() + 0.19f;
    }
}
