/*
 * Gate variant of Dammage: a hit subtracts raw damage from its own pool, with no armor or
 * bleeding. At zero or below it opens the Gate component and resets the pool to 60.
 */
using UnityEngine;

public class DammageGate : Dammage
{
    Gate _gate;

    public float HitPoints = 60;

    protected override void Start()
    {
        // Base Start is not called; it does nothing.
        _gate = GetComponent<Gate>();
    }

    public override void TakeDammage(float dammage, float injectDammage, float attack, Vector2 energy)
    {
        HitPoints -= dammage;

        SetColor(Color.black);

        if (HitPoints <= 0)
        {
            _gate.Open();
            HitPoints = 60;
        }

        StartCoroutine(SetColorRoutine(Color.white));
    }
}
