using UnityEngine;

/// <summary>
/// Фонарик: прочность сгорает со временем
/// </summary>
public class HandLight : PapperDolObject
{
    public float BurnSpeed = 1f;

    protected virtual void Update()
    {
        Durability -= BurnSpeed * Time.deltaTime;
    }
}
