/*
 * A melee weapon that uses the base Weapon behaviour unchanged.
 */
using UnityEngine;

public class WeaponMelee : Weapon {

    
}
