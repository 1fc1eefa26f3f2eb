/*
 * A soldier's straight-flying bullet moved by coroutine, facing its direction of travel. On
 * arrival it damages targets within radiusAoe, then fades over 3 s before it deactivates. The tags
 * it hits depend on PVP mode and on whether its soldier is an enemy. Every hit triggers the
 * explode animation and deactivates the bullet 0.5 s later.
 */
using DG.Tweening;
using UnityEngine;

public class LightBullet : BulletBase, IReusable
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private BoxCollider2D boxCollider;
    public SoldierController _soldier;
    private Vector2 from;
    private Vector2 to;
    /// <summary>
    /// Handle of the flight coroutine, kept so that Destroy and DestroyExplode can stop it.
    /// </summary>
    private Coroutine ctLaunch;

    public void Destroy()
    {
        if (ctLaunch != null)
        {
            StopCoroutine(ctLaunch);
            ctLaunch = null;
        }
        gameObject.SetActive(false);
    }

    public void DestroyExplode()
    {
        animator.SetTrigger("play");
        if (ctLaunch != null)
        {
            StopCoroutine(ctLaunch);
            ctLaunch = null;
        }
        // Each target hit fires the trigger again and schedules one more 0.5 s deactivation.
        StartCoroutine(CoroutineUtils.WaitSeconds(.5f, () =>
        {
            gameObject.SetActive(false);
        }));
    }

    public void OnObjectReuse()
    {
    }

    public override void LinearLaunch(Vector3 from, Vector3 to, float speed)
    {
        base.LinearLaunch(from, to, speed);

        this.from = from;
        this.to = to;

        ctLaunch = StartCoroutine(MotionUtils.Linear(from, to, value =>
        {
            // The heading runs from the current position to the next one and is taken before
            // moving. Setting the position first would make both points equal, and Atan2(0,0)
            // would snap the angle to 0.
            transform.rotation = Quaternion.AngleAxis(AngelRotate(transform.position, value), Vector3.forward);
            transform.position = value;
        }, () =>
        {
            CheckCollisionObject();
            // Deactivation comes 0.3 s after the 3 s fade ends.
            FadeColor(() => { Invoke("Destroy", 0.3f); }, 3);
        }, speed));
    }

    void CheckCollisionObject()
    {
        // chieu tia la du
        Collider2D[] hit = Physics2D.OverlapCircleAll(transform.position, radiusAoe);
        for (int i = 0; i < hit.Length; i++)
        {
            //Quai vat                
            if (GameStatic.isPVPMode)
            {
                // PVP Solider
                if (_soldier.isEnemy)
                {
                    // Reached only in PVP mode, so _soldier is read only there. Bullets of an
                    // enemy soldier hit Soldier tags, and the others hit Monster tags.
                    if (hit[i].CompareTag("Soldier"))
                    {
                        IHealth health = hit[i].gameObject.GetComponent<IHealth>();
                        if (health != null)
                        {
                            DestroyExplode();
                            health.ApplyDamage(id, damage);
                        }
                    }
                }
                else
                {
                    if (hit[i].CompareTag("Monster"))
                    {
                        IHealth health = hit[i].gameObject.GetComponent<IHealth>();
                        if (health != null)
                        {
                            DestroyExplode();
                            health.ApplyDamage(id, damage);
                        }
                    }
                }
            }
            else
            {
                if (hit[i].CompareTag("Monster"))
                {
                    IHealth health = hit[i].gameObject.GetComponent<IHealth>();
                    if (health != null)
                    {
                        DestroyExplode();
                        health.ApplyDamage(id, damage);
                    }
                }

                //Nha chinh kẻ địch
                if (hit[i].CompareTag("CampB"))
                {
                    IHealth health = hit[i].gameObject.GetComponent<IHealth>();
                    if (health != null)
                    {
                        DestroyExplode();
                        // Camp damage goes through the overload that takes no id.
                        health.ApplyDamage(damage);
                    }
                }
            }

        }
    }
}
