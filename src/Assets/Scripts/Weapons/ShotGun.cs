/*
 * Replaces a single hit with six pellet hits, each offset around the aim point in a random
 * direction by 2 divided by Dispersion, so a larger Dispersion pulls the pellets closer together.
 */
using UnityEngine;

public class ShotGun : RangedWeapon {

    public float Dispersion = 1f;

    
    protected override void DoDammage(Vector3 point,Vector2 position)
    {
        for (int i = 0; i < 6;i++ )
        {
            float angle = Random.Range(0,i*60);
            Vector2 dis = new Vector2(-Mathf.Cos(angle),Mathf.Sin(angle));
             base.DoDammage(point + 2*new Vector3(dis.x,dis.y,0)/Dispersion,position+dis/20);
        }
       
        
    }
}
