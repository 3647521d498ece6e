/*
 * Enumerates three kinds of aggressive effect: bleeding, biological and radiation.
 */
using UnityEngine;

public enum AggressiveEffectType
{
    Bleeding,
    Biological,
    Radiation
}
