using System;
using UnityEngine;

/// <summary>
/// One tutorial step, flagged in GameStatic.Tutorials[index]. While the flag is unset, Show makes
/// it point at a place (position and size of the target); Click is the player's tap on it.
/// </summary>
public class Tutorial
{
    public readonly int index;
    public bool isShowing;
    public Vector3 position;
    public Vector2 size;

    private Action onClick;

    public Tutorial(int index)
    {
        this.index = index;
    }

    public void Show(Action onClick, Vector3 position, Vector2 size)
    {
        if (GameStatic.Tutorials[index] != 0)
        {
            return;
        }
        this.onClick = onClick;
        this.position = position;
        this.size = size;
        isShowing = true;
    }

    /// <summary>
    /// The tap: sets the flag, hides the pointer and runs the action of the place pointed at.
    /// </summary>
    public void Click()
    {
        if (!isShowing)
        {
            return;
        }
        isShowing = false;
        GameStatic.Tutorials[index] = 1;
        if (onClick != null)
        {
            onClick();
        }
    }
}
