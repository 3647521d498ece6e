using UnityEngine;

public class MeleeWeaponEnemy : Zombee  //Этот класс предназначен конкретно для конфликра с игроком
{
    private SpriteRenderer weaponRenderer;
    protected override void Start()
    {
        base.Start();
        // Attack depends on this; if weapon has no SpriteRenderer, this is null and Attack throws.
        weaponRenderer = weapon.GetComponent<SpriteRenderer>();//Тут мы получаем компонент рендера оружия
    }

    /// <summary>
    /// Zombee.DoorFound calls base.Attack directly, which skips this override, so door attacks
    /// leave the weapon hidden.
    /// </summary>
    protected override void Attack(float time, Dammage dammage) //тут мы перезаписшем метод аттак, в котором записываем, что при атаке, рендер оружия становится включеным. Метод помогает исключить оружие, которое не требуется для простого атакующего действия, например для атаки двери
    {

        weaponRenderer.enabled = true;
        base.Attack(time, dammage);
    }
}
