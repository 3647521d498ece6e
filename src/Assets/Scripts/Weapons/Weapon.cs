/*
 * Base weapon: Attack accumulates elapsed time and, whenever it passes AttackFrequncy, resets it,
 * calls TakeDammage with Dammage, InjectDammage and Atack, and loses one Durability. The offset
 * from target to weapon is passed as the hit energy.
 */
using UnityEngine;
public class Weapon : PapperDolObject
{
    public float Dammage = 0.2f;
    public float InjectDammage = 0.002f;
    public float Atack = 3f;
    public float AttackFrequncy;
    protected float timeToAttack;
    // Use this for initialization
    void Start()
    {
    
    }
    

    // Update is called once per frame
    void Update()
    {

    }

    public void Attack(Dammage target ,float elapsedTime)
    {
        timeToAttack += elapsedTime;
        if (timeToAttack > AttackFrequncy)
        {
            timeToAttack = 0;
            DoDammage(target);
            Durability--;
        }
    }

    protected virtual void DoDammage(Dammage target)
    {
        if (target)
        {
            target.TakeDammage(Dammage,InjectDammage,Atack,transform.position - target.transform.position);
        }
    }
}
