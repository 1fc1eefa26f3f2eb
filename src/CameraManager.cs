using UnityEngine;

/// <summary>
/// On the main camera: tells whether the pointer is busy with a camera gesture, so a tap that
/// ends one does not also command the hero. A touch is a press in progress, a drag a press that
/// moved more than dragThreshold pixels, a click-hold a press held still for holdTime or more.
/// A quick tap with little movement sets none of them when it is released.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public float dragThreshold = 10f;
    public float holdTime = 0.5f;

    private Vector3 pressPosition;
    private float pressTime;
    private bool moved;

    public bool hasTouch
    {
        get { return Input.GetMouseButton(0); }
    }

    public bool hasDrag
    {
        get { return IsPressing && (moved || Vector3.Distance(pressPosition, Input.mousePosition) > dragThreshold); }
    }

    public bool hasClick
    {
        get { return IsPressing && !hasDrag && Time.time - pressTime >= holdTime; }
    }

    /// <summary>
    /// Pressed now, or released this frame (the gesture still counts on its release frame).
    /// </summary>
    private bool IsPressing
    {
        get { return Input.GetMouseButton(0) || Input.GetMouseButtonUp(0); }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            pressPosition = Input.mousePosition;
            pressTime = Time.time;
            moved = false;
        }
        else if (IsPressing && Vector3.Distance(pressPosition, Input.mousePosition) > dragThreshold)
        {
            moved = true;
        }
    }
}
