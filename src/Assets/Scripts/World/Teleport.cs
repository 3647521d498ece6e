using System;

/// <summary>
/// Телепорт биома, сохраняется вместе с игрой
/// </summary>
[Serializable]
public class Teleport
{
}
