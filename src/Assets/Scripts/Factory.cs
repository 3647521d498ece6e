/*
 * A container that crafts while switched on: each Update picks the first recipe whose components
 * are all in stock and adds frame time toward its SpentTime. It then takes the components and adds
 * a clone of the result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Контейнер, который при включении делает вещи по своим рецептам
/// </summary>
public class Factory : Container
{
    public List<Recept> Receptes;

    public bool IsInProcess;

    private float _processTime;

    private Recept _recept;

    public virtual void Use()
    {
        IsInProcess = !IsInProcess;
        _processTime = 0;
    }

    protected virtual void Update()
    {
        if (!IsInProcess || Receptes == null)
            return;

        var recept = Receptes.FirstOrDefault(r => r.Components.All(c => Count(c.Key) >= c.Value));
        // Any change of recipe, or running out of stock, restarts the timer from zero.
        if (recept != _recept)
        {
            _recept = recept;
            _processTime = 0;
        }
        if (recept == null)
            return;

        _processTime += Time.deltaTime;
        if (_processTime < recept.SpentTime)
            return;

        _processTime = 0;
        foreach (var component in recept.Components)
        {
            Take(component.Key, component.Value);
        }
        Add(recept.Result.Clone());
    }
}
