using UnityEngine;

/// <summary>
/// Оружие, при перезарядке которого требуется магазин
/// </summary>
public class MagazinedRifle : RangedWeapon
{
    /// <summary>
    /// Тип рабочего магазина
    /// </summary>
    public ResourceType MagazineType;


    /// <summary>
    /// Перезарядка оружия
    /// </summary>
    protected override void PintchBullet()
    {



        // A reload consumes one whole magazine item and refills cartriges to MagazineCapacity.
        // With no magazine, cartriges stays unchanged. GetAmmo reports MagazineType for the same
        // reason.
        ResourceBundle magazine = inventory.Take(MagazineType, 1);

        if (magazine.Count > 0)
        {
            cartriges = MagazineCapacity;
        }
    }

    /// <summary>
    /// Наносит повреждения себе при неудачном выстреле
    /// </summary>
    /// <param name="point"></param>
    /// <param name="position"></param>
    protected override void DoDammage(Vector3 point, Vector2 position)
    {
        base.DoDammage(point, position);
    }

    /// <summary>
    /// Получить боезапас оружия
    /// </summary>
    /// <returns></returns>
    public override ResourceType GetAmmo()
    {
        return MagazineType;
    }
}
