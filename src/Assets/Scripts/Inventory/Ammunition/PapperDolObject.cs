using UnityEngine;

/// <summary>
/// Базовый класс предметов которые можно надеть
/// </summary>
public class PapperDolObject : MonoBehaviour
{

   

    /// <summary>
    /// Во что превращается при разборке
    /// </summary>
    public ResourceType RefuseType;

    /// <summary>
    /// Прочность
    /// </summary>
    public float Durability = 1;

    /// <summary>
    /// Ко-во во что превращается при разборке
    /// </summary>
    public int RefuseCount = 1;
}
