/*
 * Shared bullet base with empty virtual launch methods that subclasses override. It also has angle
 * helpers for turning a sprite toward its travel direction, and a fade that runs a callback and
 * then restores full opacity.
 */
using System;
using UnityEngine;

public class BulletBase : BulletBaseClass
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    public bool isHypnotize;

    public virtual void LinearLaunch(Vector3 from, Vector3 to, float speed)
    {
    }

    public virtual void LinearLaunchObject(Vector3 from, GameObject to, float speed)
    {
    }

    public virtual void CurveLaunch(Vector2 from, Vector2 to, float speed)
    {
    }

    public virtual void CurveLaunch(Vector2 from, Vector2 to, float speed, float gravity, Action<Vector3> OnFinish = null)
    {
    }

    public virtual void CurveLaunchObject(Vector2 from, GameObject to, float speed)
    {
    }

    public float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
    {
        Vector2 diference = vec2 - vec1;
        // Vector2.Angle is unsigned (0–180), so the sign comes from whether vec2 lies below vec1:
        // (0,0) to (0,-1) gives 90 × -1 = -90.
        float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
        return Vector2.Angle(Vector2.right, diference) * sign;
    }

    public float AngelRotate(Vector2 a, Vector2 b)
    {
        Vector2 c = b - a;
        return Mathf.Atan2(c.y, c.x) * Mathf.Rad2Deg;
    }

    public void FadeColor(Action OnFinish, float time = 3)
    {
        // Alpha runs from 1 to 0 over time seconds. Afterwards the sprite is reset to opaque
        // white, so a pooled bullet reappears visible.
        StartCoroutine(CoroutineUtils.Lerp(time, 1, 0, fValue =>
        {
            spriteRenderer.color = new Color(1, 1, 1, fValue);
        }, () =>
        {
            if (OnFinish != null)
                OnFinish();
            spriteRenderer.color = new Color(1, 1, 1, 1);
        }));
    }
}
