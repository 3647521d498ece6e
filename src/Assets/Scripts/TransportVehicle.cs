/*
 * After the base Use, the exhaust particles and lights are switched on or off to match
 * IsInProcess.
 */
using UnityEngine;

public class TransportVehicle : Factory
{
    public ParticleSystem BackDrop;

    public Light Lights;

    public override void Use()
    {
        base.Use();
        
        if (IsInProcess)
        {
            BackDrop.Play();

            Lights.enabled = true;
        }
        else
        {
            BackDrop.Stop();

            Lights.enabled = false;
        }
    }
}
