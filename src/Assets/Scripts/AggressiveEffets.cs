/*
 * Holds one harmful effect on the player: AddEffect divides incoming amounts by the Restore value
 * of the matching Protection entry, and Update subtracts Amount from hit points each time
 * DammagePeriod elapses, then decays it.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Xml.Serialization;

[Serializable]
public class AggressiveEffets
{
    [XmlIgnore]
    public PlayerControl PlayerControl;

    private float _timeToDammage;

    public AggressiveEffectType Type;

    public float Amount;

    private float _amount;

    public float DammagePeriod = 2f;

    public float ReduceStep = 0.001f;

    public void AddEffect(float amount, Survive survive)
    {
        Amount += amount / survive.Protection.First(c => c.Type == Type).Restore;
    }

    public void Update(float delta, bool restPlace)
    {
        if (Amount > 0f)
        {
            _timeToDammage += delta;
            if (_timeToDammage > DammagePeriod)
            {
                _timeToDammage = 0f;

                PlayerControl.HitPoints -= Amount;

                // Near a burning camp fire the decay is 2.5 times ReduceStep, e.g. 0.001 becomes
                // 0.0025.
                Amount -= ReduceStep + (restPlace ? Mathf.Abs(ReduceStep * 1.5f) : 0f);

                if (Amount < 0f)
                    Amount = 0f;
            }
        }
    }
}
