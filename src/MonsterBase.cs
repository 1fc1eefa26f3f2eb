using System;
using UnityEngine;

/// <summary>
/// Marks a unit of the opposing side (monster, tower, camp B) that the hero and soldiers can
/// target. Its health is on the object itself or, for a camp collider, on its parent.
/// </summary>
public class MonsterBase : MonoBehaviour
{
    public bool isTower;
    [HideInInspector] public IHealth iHealth;

    public event Action OnKilled;

    protected virtual void Start()
    {
        if (iHealth == null)
        {
            iHealth = GetComponent<IHealth>();
        }

        if (iHealth == null && transform.parent != null)
        {
            iHealth = transform.parent.GetComponent<IHealth>();
        }
    }

    /// <summary>
    /// Tells every unit that targets this one that it is gone.
    /// </summary>
    protected void RaiseKilled()
    {
        if (OnKilled != null) OnKilled();
    }
}
