/*
 * Applies hits to the player: damage is divided by a quarter of Armor, bleeding is added only when
 * the attack reaches that quarter, equipped armor wears down, and the sprite flashes before fading
 * back to white.
 */
using UnityEngine;
using System.Linq;

public class PlayerDammage : Dammage
{
    private PlayerControl playerControl;

    private Survive _survive;

    private PapperDoll _papperDoll;

    protected override void Start()
    {
        base.Start();
        playerControl = GetComponent<PlayerControl>();

        _survive = GetComponent<Survive>();


    }

    protected override void Injured(float dammage, float inject)
    {
        if (playerControl.HitPoints > 0f)
        {
            playerControl.HitPoints -= dammage;
            _survive.Effects.First(c => c.Type == AggressiveEffectType.Bleeding).AddEffect(inject,_survive);
            SummaryDammage += dammage;

            
        }
    }

    public override void TakeDammage(float dammage, float injectDammage, float attack, Vector2 energy)
    {


        // Example: Armor 8 gives a threshold of 2, so attack 3 injures by dammage/2 with bleeding
        // and costs each armor piece 1 durability; attack 1 gives the same injury without bleeding
        // and costs half the wear.
        if (attack >= Armor / 4)
        {

            Injured(dammage/(Armor/4), injectDammage);
            DammageArmor(1);
            SetColor(Color.red);

        }
        else
        {
            Injured(dammage / (Armor / 4), 0);
            SetColor(Color.black);
            DammageArmor(0.5f);
        }

        StartCoroutine(SetColorRoutine(Color.white));


    }

    private void DammageArmor(float dammage)
    {
        var armors = GetComponentsInChildren<Armor>();

        foreach (var armor in armors)
        {
            armor.Durability -= dammage;
        }
    }




}
