/*
 * Each OnObjectReuse call restarts a timer that deactivates this GameObject after delay seconds.
 */
using UnityEngine;

public class DestroyGameObject : MonoBehaviour, IReusable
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
