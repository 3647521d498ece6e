using UnityEngine;

/// <summary>
/// Экранный интерфейс игрока
/// </summary>
public class UIInterractor : MonoBehaviour
{
    public bool isPaused;
}
