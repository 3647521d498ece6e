using UnityEngine;

/// <summary>
/// Дверь: открытая не задерживает
/// </summary>
public class Gate : MonoBehaviour
{
    public bool IsOpen;

    public void Open()
    {
        IsOpen = !IsOpen;
        foreach (var collider in GetComponents<Collider2D>())
        {
            collider.isTrigger = IsOpen;
        }
    }
}
