/*
 * A paper-doll piece carrying defence, which LeveledMonster reads, and per-effect protection
 * values.
 */
using UnityEngine;

public class Armor :  PapperDolObject
{
    public MedicalItemEffect[] Protection;
    public float Deffence = 1;
    void Start()
    {

    }
    void Update()
    {

    }
}
