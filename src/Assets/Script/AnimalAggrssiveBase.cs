/*
 * Drives a hostile creature: Start takes the player from a GenerateTerrain parent. Each Update,
 * while the player is set and hit points are above zero, the creature marks the player found when
 * in sight. When MeeleAtack is on a target, it strikes the player with its weapon or passes a
 * closed door to DoorFound for subclasses.
 */
using UnityEngine;

/// <summary>
/// Агрессивный моб: ищет игрока, бьёт то, что в досягаемости (MeeleAtack)
/// </summary>
public class AnimalAggrssiveBase : MonoBehaviour
{
    public BotControl control;
    public GameObject Player;
    public GameObject weapon;
    public float SightDistance = 8;
    public bool playerIsFound;

    protected MeeleAtack meeleAtack;

    protected virtual void Start()
    {
        control = GetComponent<BotControl>();
        meeleAtack = GetComponent<MeeleAtack>();
        var terrain = GetComponentInParent<GenerateTerrain>();
        if (terrain)
            Player = terrain.Player;
    }

    protected virtual void Update()
    {
        if (!Player || control.HitPoints <= 0)
            return;

        // Only the horizontal gap counts, so a player 3 units away in x is seen however far above.
        if (Mathf.Abs(Player.transform.position.x - transform.position.x) <= SightDistance)
            PlayerFound();

        if (meeleAtack && meeleAtack.IsOnTarget && meeleAtack.Target)
        {
            if (meeleAtack.Target.gameObject == Player)
                Attack(Time.deltaTime, meeleAtack.Target);
            else if (meeleAtack.Target.tag == "door" && !meeleAtack.Target.GetComponent<Gate>().IsOpen)
                DoorFound(meeleAtack.Target.gameObject);
        }
    }

    protected virtual void PlayerFound()
    {
        playerIsFound = true;
    }

    protected virtual void DoorFound(GameObject door)
    {
    }

    protected virtual void Attack(float time, Dammage target)
    {
        weapon.GetComponent<Weapon>().Attack(target, time);
    }
}
