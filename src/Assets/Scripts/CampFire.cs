/*
 * Campfire crafting station built on Factory. Start defines its recipe list and grabs a child
 * Light, hidden until cooking begins. Use defers to the base class, then switches the light and
 * the child particle system on or off to match IsInProcess. While in process, Update makes the
 * light wander around its starting spot for a flicker, then runs the base update.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampFire : Factory
{

    private Vector3 lightPosition;
    private Light light;
    


    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        light = GetComponentInChildren<Light>();
        // Stored so flicker offsets are applied relative to the original spot instead of piling
        // up.
        lightPosition = light.gameObject.transform.localPosition;
        light.gameObject.SetActive(false);

        // Each Recept maps input resource types to required counts and yields a Result item.
        // SpentTime is set here only on the bandage and infusion recipes; the others keep its
        // default.
        Receptes = new List<Recept>
        {
            new Recept
            {
                Components = new SerializableDictionary<ResourceType, int>{{ResourceType.Wood, 1}},
                Result = new InvenotryItem{ResourceType = ResourceType.Coal, Count = 1, MaxCount = 30},
            },

            new Recept
            {
                Components = new SerializableDictionary<ResourceType, int>{{ResourceType.Meat, 1}},
                Result = new FoodItem
                {
                    ResourceType = ResourceType.RoastedMeat, Count = 1, MaxCount = 30, HungerRestore = 0.7F, HpRestore = 10F,
                },
            },
            
            new Recept
            {
                Components = new SerializableDictionary<ResourceType, int>{{ResourceType.Grain, 3}},
                Result = new FoodItem
                {
                    ResourceType = ResourceType.Porridge, Count = 1, MaxCount = 30, HungerRestore = 0.3F, HpRestore = 5F,
                },
            },

            new Recept
            {
                Components = new SerializableDictionary<ResourceType, int>{{ResourceType.Meat, 1}, {ResourceType.Leaf, 5}, {ResourceType.Apple, 3}},
                Result = new FoodItem
                {
                    ResourceType = ResourceType.Soup, Count = 3, MaxCount = 10, HungerRestore = 0.4F, HpRestore = 7F,
                },
            },

            new Recept
            {
                Components = new SerializableDictionary<ResourceType, int>{{ResourceType.Cloth, 1}, {ResourceType.Cord, 1}},
                Result = new MedicalItem
                {
                     Count = 2,
                    MaxCount = 10,
                    ResourceType = ResourceType.Bandage,
                    HpRestore = 0F,
                    MedicalItemEffects = new [] {new MedicalItemEffect { Restore = 0.05F, Type = AggressiveEffectType.Bleeding}},
                },
                 SpentTime = 2
            },

            new Recept
            {
                Components = new SerializableDictionary<ResourceType, int>{{ResourceType.Leaf, 5}, {ResourceType.Cloth, 1}},
                Result = new MedicalItem
                {
                    Count = 1,
                    MaxCount = 10,
                    ResourceType = ResourceType.Infusion,
                    HpRestore = 5F,
                    MedicalItemEffects = new []
                    {
                        new MedicalItemEffect { Restore = 0.05F, Type = AggressiveEffectType.Radiation},
                        new MedicalItemEffect { Restore = 0.05F, Type = AggressiveEffectType.Biological},
                    },
                },
                SpentTime = 2
            },
        };
    }


    #region IUseble Members
    

    public override void Use()
    {	
        // Base call comes first, so the branch below reads IsInProcess as the base class leaves
        // it.
        base.Use();
		if (IsInProcess)
		{
			light.gameObject.SetActive(true);
			GetComponentInChildren<ParticleSystem>().Play();
		}
		else
		{
			GetComponentInChildren<ParticleSystem>().Stop();
			light.gameObject.SetActive(false);
		}
    }

    #endregion


    private float glowTime;
    protected override void Update() 
    {
        if (IsInProcess)
        {
            // Time advances by frame time plus up to 0.003 of jitter. x swings fast (sine of 40
            // times glowTime) and y slowly; both are divided by 10, so the offset stays within 0.1
            // units.
            glowTime += Time.deltaTime + Random.Range(0F, 0.003F);
            light.gameObject.transform.localPosition = lightPosition + new Vector3(-Mathf.Sin(glowTime * 40), Mathf.Cos(glowTime), 0) /  10;
        }
        // Base update runs after the light is moved on every frame.
        base.Update();
    }

}
