/*
 * Serializable pair of a resource type and the extraction power applied to it.
 */
using System;
using UnityEngine;

[Serializable]
public class ExtractionPower
{
    public ResourceType ResourceType;
    public int Power;
    public ExtractionPower()
    {
        
    }
    public ExtractionPower(ResourceType type, int power)
    {
        this.ResourceType = type;
        Power = power;
    }
}
