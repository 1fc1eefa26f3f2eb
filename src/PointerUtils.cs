using UnityEngine;

public static class PointerUtils
{
    /// <summary>
    /// True when the pointer is over a UI element: a 2D collider on the "UI" layer under the
    /// pointer's world point.
    /// </summary>
    public static bool IsPointerOverGameObject()
    {
        Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return Physics2D.OverlapCircle(point, 0f, 1 << LayerMask.NameToLayer("UI")) != null;
    }
}
