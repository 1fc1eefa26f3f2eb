/*
 * Each reuse cancels any pending Destroy and schedules deactivation after delay seconds.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour, IReusable
{
    public float delay;

    public void Destroy()
    {
        gameObject.SetActive(false);
    }

    public void OnObjectReuse()
    {
        CancelInvoke("Destroy");
        Invoke("Destroy", delay);
    }
}
