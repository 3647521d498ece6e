/*
 * Subtracts raw damage from the vehicle's own hit points with no armor; at zero or below it stays
 * a fixed dull colour instead of fading back to white.
 */
using UnityEngine;

public class TransportDammage : Dammage
{

    private DriveController _driveController;
    public float HitPoints = 20f;

    public override void TakeDammage(float dammage, float injectDammage, float attack, Vector2 energy)
    {
        HitPoints -= dammage;
        SetColor(Color.black);
        if (HitPoints <= 0)
        {
            SetColor(new Color(0.5f,0.4f,0.4f));
            return;
        }

        StartCoroutine(SetColorRoutine(Color.white));

        
    }
}
