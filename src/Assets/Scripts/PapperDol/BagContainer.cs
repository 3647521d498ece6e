/*
 * A paper-doll piece that adds only a Capacity value, zero by default.
 */
using UnityEngine;

public class BagContainer :PapperDolObject
{
    public int Capacity=0;
    
}
