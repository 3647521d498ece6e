/*
 * Adds up damage and bleeding for an object and flashes its sprites. TakeDammage compares attack
 * with Armor: a hit that meets the armor adds damage divided by Armor plus the injected bleeding
 * and flashes red. A weaker hit adds only the divided damage and flashes black. A coroutine resets
 * the tint to white 0.08 seconds later.
 */
using UnityEngine;
using System.Collections;

public class Dammage : MonoBehaviour
{

    public float SummaryDammage;

    public float Bleeding;

    // Use this for initialization
    protected virtual void Start() 
    {
        
    }

    // Update is called once per frame
    void Update() 
    {
   
    }

    public float Armor = 1;

    public virtual void TakeDammage(float dammage, float injectDammage, float attack, Vector2 energy)
    {
        // Armor 2, attack 3, damage 10, inject 0.1: SummaryDammage gains 5 and Bleeding gains 0.1.
        // With attack 1, only the 5 is added.
        if (attack >= Armor)
        {
            Injured(Mathf.Abs(dammage / Armor), injectDammage);
            SetColor(Color.red);
        }
        else
        {
            Injured(System.Math.Abs(dammage / Armor), 0);
            SetColor(Color.black);
        }

        StartCoroutine(SetColorRoutine(Color.white));
        Debug.Log("inj " + injectDammage + ";  Ar" + Armor + ";  At" + attack + "; dm" + dammage);
    }

    protected IEnumerator SetColorRoutine(Color color)
    {
        yield return new WaitForSeconds(0.08f);
        SetColor(color);
    }

    protected void SetColor(Color color)
    {
        // Only renderers tinted pure white, black or red are recoloured, so parts with custom
        // colours keep them.
        foreach (var spriteRenderer in GetComponents<SpriteRenderer>())
        {
            if (spriteRenderer.color == Color.white || spriteRenderer.color == Color.black 
                || spriteRenderer.color == Color.red)
            {
                spriteRenderer.color = color;
            }
        }

        // GetComponentsInChildren also returns this object's own renderers along with its
        // children's.
        foreach (var spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
        {
            if (spriteRenderer.color == Color.white || spriteRenderer.color == Color.black
                || spriteRenderer.color == Color.red)
            {
                spriteRenderer.color = color;
            }
        }
    }

    /// <summary>
    /// Virtual, so subclasses can change where the computed damage and bleeding go.
    /// </summary>
    protected virtual void Injured(float dammage, float injectDammage)
    {
        SummaryDammage += dammage;
        Bleeding += injectDammage;
    }

}
