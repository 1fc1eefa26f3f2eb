/*
 * Moves a projectile toward a target one frame at a time in a coroutine, then damages the target
 * or, failing that, something nearby, and finally deactivates itself. LinearLaunchObject starts
 * the flight, Fly moves and rotates it, Hit applies the damage and Destroy ends it. ctLaunch holds
 * the single running flight, which both LinearLaunchObject and Destroy stop.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Fire projectile of hero 90005. It flies straight at its target, following it while it moves,
/// and on arrival deals damage credited to id. If the target vanished on the way, it hits the
/// first IHealth on the player's targetLayerMask at the landing point instead.
/// </summary>
public class Fire__90005 : BulletBase, IReusable
{
    [HideInInspector] public PlayerController _player;
    private Coroutine ctLaunch;

    public void OnObjectReuse()
    {
    }

    public override void LinearLaunchObject(Vector3 from, GameObject to, float speed)
    {
        base.LinearLaunchObject(from, to, speed);
        transform.position = from;
        // A reused projectile may still be flying; stopping the old coroutine keeps two Fly loops
        // from moving it at once.
        if (ctLaunch != null)
            StopCoroutine(ctLaunch);
        ctLaunch = StartCoroutine(Fly(to, speed));
    }

    IEnumerator Fly(GameObject to, float speed)
    {
        // With no target the end is the current position, so the first frame arrives and hits at
        // once.
        Vector3 end = to != null ? to.transform.position : transform.position;
        while (true)
        {
            // Once the target is gone or inactive, end keeps the target's last known position and
            // the projectile lands there.
            if (to != null && to.activeSelf)
                end = to.transform.position;
            Vector3 position = transform.position;
            float distance = Vector3.Distance(position, end);
            float step = speed * Time.deltaTime;
            // Snapping to end when this frame's step reaches it avoids overshooting and also
            // avoids dividing by a zero distance below.
            if (step >= distance)
            {
                transform.position = end;
                break;
            }
            // Moves step units along the line: at speed 10 and a 0.02 s frame the step is 0.2, so
            // a projectile 1 unit away ends the frame 0.8 units short.
            Vector3 next = position + (end - position) * (step / distance);
            transform.rotation = Quaternion.AngleAxis(AngelRotate(position, next), Vector3.forward);
            transform.position = next;
            yield return null;
        }

        // Cleared before Destroy is called, so Destroy does not stop the coroutine that is calling
        // it.
        ctLaunch = null;
        Hit(to);
        Destroy();
    }

    void Hit(GameObject to)
    {
        // An inactive target, or one without IHealth, falls through to the area search.
        if (to != null && to.activeSelf)
        {
            IHealth health = to.GetComponent<IHealth>();
            if (health != null)
            {
                health.ApplyDamage(id, damage);
                return;
            }
        }

        if (_player == null)
            return;
        // Uses radiusAoe when it is positive and 0.1 otherwise, and damages only the first object
        // found that has IHealth.
        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, radiusAoe > 0 ? radiusAoe : 0.1f, _player.targetLayerMask);
        for (int i = 0; i < hits.Length; i++)
        {
            IHealth health = hits[i].gameObject.GetComponent<IHealth>();
            if (health != null)
            {
                health.ApplyDamage(id, damage);
                return;
            }
        }
    }

    public void Destroy()
    {
        if (ctLaunch != null)
        {
            StopCoroutine(ctLaunch);
            ctLaunch = null;
        }
        gameObject.SetActive(false);
    }
}
