/*
 * Runs the player's survival state each frame: hunger rises toward MaxHunger and, once full,
 * removes HungerDammage hit points whenever DammagePeriod is exceeded; each harmful effect is
 * ticked, decaying faster while a camp fire found by Gather is burning. Eat and Heal, called from
 * PlayerControl.Use, change hunger, effects and hit points directly. Effects and Protection each
 * need an entry for every type looked up in them, or First throws.
 */
using UnityEngine;
using System.Linq;

public class Survive : MonoBehaviour
{

    public AggressiveEffets[] Effects;
    public float Hunger;

    public float MaxHunger = 1;


    /// <summary>
    /// At this rate, reaching MaxHunger 1 takes 100 million seconds.
    /// </summary>
    public float HungerSpeed = 0.00000001f;
    public float HungerDammage = 1f;
    public float DammagePeriod = 5f;
    private float timeToDammage;

    private Dammage dammage;

    private PlayerControl _control;

    public MedicalItemEffect[] Protection = new[]{new MedicalItemEffect()
             {
                 Restore = 1,Type = AggressiveEffectType.Bleeding
             },new MedicalItemEffect()
                 {
                     Restore = 1,Type = AggressiveEffectType.Biological
                 }
                 ,new MedicalItemEffect()
                 {
                     Restore = 1,Type = AggressiveEffectType.Radiation
                 }
         
         };

    private Gather _gather;


    // Use this for initialization
    void Start()
    {
        _control = GetComponent<PlayerControl>();

        dammage = GetComponent<Dammage>();

        _gather = GetComponent<Gather>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Hunger < MaxHunger)
        {
            Hunger += HungerSpeed * Time.deltaTime;
            

        }

        if (Hunger >= MaxHunger)
        {
            timeToDammage += Time.deltaTime;
            if (timeToDammage > DammagePeriod)
            {
                // The timer resets only when damage is applied, so at zero hit points it keeps
                // counting.
                if (_control.HitPoints > 0)
                {
                    _control.HitPoints -= HungerDammage;
                    timeToDammage = 0f;
                }
            }
        }

        for(int i = 0;i<Effects.Length;i++)
            Effects[i].Update(Time.deltaTime,(_gather.IsFoundFactory && _gather.FoundetFactory is CampFire && _gather.FoundetFactory.IsInProcess));
    }

    void FixedUpdate()
    {

    }

    public void Eat(FoodItem food)
    {
        Hunger -= food.HungerRestore;

        // Hunger is clamped at zero and hit points at MaxHitPoints, e.g. 45 of 50 plus 10 gives
        // 50.
        if (Hunger < 0)
            Hunger = 0;

        _control.HitPoints += food.HpRestore;

        if (_control.HitPoints > _control.MaxHitPoints)
            _control.HitPoints = _control.MaxHitPoints;

    }



    public void Heal(MedicalItem medicine)
    {

         // Each medicine effect lowers the matching effect's Amount, clamped at zero.
         for (int i = 0 ;i <medicine.MedicalItemEffects.Length;i++)
        {
             Effects.First(c => c.Type == medicine.MedicalItemEffects[i].Type).Amount -= medicine.MedicalItemEffects[i].Restore;

             if (Effects.First(c => c.Type == medicine.MedicalItemEffects[i].Type).Amount < 0)
                 Effects.First(c => c.Type == medicine.MedicalItemEffects[i].Type).Amount = 0;
         }

        
            
        if (dammage.Bleeding < 0)
            dammage.Bleeding = 0;


        _control.HitPoints += medicine.HpRestore;

        // Medicine may raise hit points to 120 percent of the maximum, e.g. 60 for a maximum of
        // 50.
        if (_control.HitPoints > (1+0.2f) * _control.MaxHitPoints)
            _control.HitPoints = (1 + 0.2f) * _control.MaxHitPoints;
    }
}
