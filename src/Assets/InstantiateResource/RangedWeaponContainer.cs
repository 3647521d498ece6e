using UnityEngine;

public class RangedWeaponContainer : MonoBehaviour
{

    public RangedWeapon Weapon;
    public string WeaponName = "HandMadeGun";
    // Use this for initialization
    void Start()
    {
        // Loads the RangedWeapon prefab named by WeaponName from Resources and parents it here.
        Weapon = Instantiate(Resources.Load<RangedWeapon>(WeaponName), transform);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
