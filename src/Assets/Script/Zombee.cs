/*
 * Aggressive mob that walks toward a found player and attacks doors.
 */
using UnityEngine;

public class Zombee : AnimalAggrssiveBase
{
    public float AttackRadius = 5;


    protected override void PlayerFound()
    {
        playerIsFound = true;
        // A player to the left gives -5, otherwise +5.
        control.MoveForward(5 * (transform.position.x > Player.transform.position.x ? -1 : 1));
    }



    protected override void DoorFound(GameObject door)
    {
        // A base call skips overrides, so MeleeWeaponEnemy's weapon stays hidden.
        base.Attack(0.001f, door.GetComponent<Dammage>());
    }
}
