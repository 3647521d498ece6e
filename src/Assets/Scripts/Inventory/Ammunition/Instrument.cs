/*
 * Equippable gathering tool that also works as a weapon. At Start it fills Power, a gathering
 * amount per ResourceType, from the three collect fields, but only when Power is still empty.
 * Resource types with no case, or with an empty case, keep 0.
 */
using UnityEngine;
using System;

/// Инструмент для добывания ресурсов, в данном случае сделан на базе мечей и также является оружием 
public class Instrument : PapperDolObject
{

    public string Name;
    public SerializableDictionary<ResourceType, int> Power;
    /// <summary>
    /// Has no initializer, so it is 0 unless set, and every type mapped to it below then gets 0
    /// power.
    /// </summary>
    public int MeatCollect;

    public int WoodCollect = 1;

    public int StoneCollect = 1;

    public float Dammage = 1;

    public float InjectDammage = 0.001f;

    /// <summary>
    /// The constructor only makes sure Power exists; Start fills it.
    /// </summary>
    public Instrument()
    {
        Power = new SerializableDictionary<ResourceType, int>();
    }

    void Start()
    {
        // Entries already present, for example from serialized data, are kept and nothing is
        // rebuilt.
        if(Power.Count >0)
            return;
        var enums = System.Enum.GetValues(typeof(ResourceType));
        foreach (ResourceType type in enums)
        {
            // Every type first gets 0, so the switch only overwrites the types it assigns. For
            // example, Stone, IronOre and Sulfur take StoneCollect (1 by default), while Arrow
            // stays 0.
            Power.Add(type,0);
            switch (type)
            {

                // Cloth, Lether, Cord, Infusion and Gum share MeatCollect with Meat; Apple and
                // Grain share WoodCollect with Wood.
                case ResourceType.Cloth:
                    Power[type] = MeatCollect;
                    break;
                case ResourceType.Wood:
                    Power[type] = WoodCollect;
                    break;
                case ResourceType.Meat:
                    Power[type] = MeatCollect;
                    break;
                case ResourceType.Apple:
                    Power[type] = WoodCollect;
                    break;
                case ResourceType.Stone:
                    Power[type] = StoneCollect;
                    break;
                case ResourceType.Lether:
                    Power[type] = MeatCollect;
                    break;
                case ResourceType.Cord:
                    Power[type] = MeatCollect;
                    break;
                case ResourceType.IronOre:
                    Power[type] = StoneCollect;
                    break;
                case ResourceType.Sulfur:
                    Power[type] = StoneCollect;
                    break;
                case ResourceType.Arrow:
                    break;
                case ResourceType.HandMadeCartrige:
                    break;
                case ResourceType.HandMadeMagazine:
                    break;
                case ResourceType.StoneHatchet:
                    break;
                case ResourceType.Infusion:
                    Power[type] = MeatCollect;
                    break;
                case ResourceType.Gum:
                    Power[type] = MeatCollect;
                    break;
                case ResourceType.HandMadeGun:
                    break;
                case ResourceType.HandMadeSMG:
                    break;
                case ResourceType.Grain:
                    Power[type] = WoodCollect;
                    break;
            }
        }


    }

}
