/*
 * A soldier's bullet that flies along a ProjectileUtils curve or a straight MotionUtils path,
 * turning to face each step. On arrival it damages targets inside radiusAoe. Normally those are
 * monsters and CampB; when it belongs to an enemy soldier in PVP, they are Soldier-tagged units. A
 * curve launch with OnFinish hands over the landing point and deactivates at once, while one
 * without it fades for 3 s first. A straight launch deactivates right after the check. Passing
 * OnFinish also makes each hit spawn an explosion.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class SoldierBullet : BulletBase, IReusable
{
    [SerializeField]
    private BoxCollider2D boxCollider;
    public SoldierController _soldier;
    private Vector2 from;
    private Vector2 to;
    /// <summary>
    /// Holds only curve flights; Destroy stops it if it is set.
    /// </summary>
    private Coroutine ctLaunch;
    private Action<Vector3> callback;
    public void OnObjectReuse()
    {
        // A reused bullet drops the last launch's callback, so only a launch that passes one
        // makes explosions.
        callback = null;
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

    public override void CurveLaunch(Vector2 from, Vector2 to, float speed, float gravity = 1, Action<Vector3> OnFinish = null)
    {
        base.CurveLaunch(from, to, speed, gravity, OnFinish);

        this.from = from;
        this.to = to;

        if (OnFinish != null)
        {
            callback = OnFinish;
        }
        ctLaunch = StartCoroutine(ProjectileUtils.Curve(this.from, this.to, value =>
        {
            // The heading is measured from the current position to the next before moving, so the
            // sprite points along its path.
            transform.rotation = Quaternion.AngleAxis(AngelRotate(transform.position, value), Vector3.forward);
            transform.position = value;
        }, () =>
        {
            CheckCollisionObject();
            if (OnFinish == null)
                FadeColor(() => { Destroy(); }, 3);
            else
            {
                // OnFinish runs after damage and before deactivation, and receives the landing
                // point.
                OnFinish(transform.position);
                Destroy();
            }
        }, speed, gravity));
    }

    public override void LinearLaunch(Vector3 from, Vector3 to, float speed)
    {
        base.LinearLaunch(from, to, speed);

        this.from = from;
        this.to = to;

        StartCoroutine(MotionUtils.Linear(from, to, value =>
        {
            transform.rotation = Quaternion.AngleAxis(AngelRotate(transform.position, value), Vector3.forward);
            transform.position = value;
        }, () =>
        {
            CheckCollisionObject();
            Destroy();
        }, speed));
    }

    void CheckCollisionObject()
    {
        // chieu tia la du
        Collider2D[] hit = Physics2D.OverlapCircleAll(transform.position, radiusAoe);
        for (int i = 0; i < hit.Length; i++)
        {
            // The && keeps _soldier from being read outside PVP mode, so it may be unset in other
            // modes.
            if (GameStatic.isPVPMode && _soldier.isEnemy)
            {
                //Lính địch
                if (hit[i].CompareTag("Soldier"))
                {
                    IHealth health = hit[i].gameObject.GetComponent<IHealth>();
                    if (health != null)
                    {
                        if (callback != null)
                        {
                            GameManager.Instance.addExplosive(hit[i].gameObject.transform.position);
                        }
                        // Unit hits pass the bullet id; the CampB hit below uses the overload
                        // without an id.
                        health.ApplyDamage(id, damage);
                    }
                }
            }
            //Soldier
            else
            {
                //Quai vat
                if (hit[i].CompareTag("Monster"))
                {
                    IHealth health = hit[i].gameObject.GetComponent<IHealth>();
                    if (health != null)
                    {
                        if (callback != null)
                        {
                            GameManager.Instance.addExplosive(hit[i].gameObject.transform.position);
                        }
                        health.ApplyDamage(id, damage);
                    }
                }

                //Nha chinh kẻ địch
                if (hit[i].CompareTag("CampB"))
                {
                    // CampB health is taken from the tagged object itself.
                    IHealth health = hit[i].gameObject.GetComponent<IHealth>();
                    if (health != null)
                    {
                        if (callback != null)
                        {
                            GameManager.Instance.addExplosive(hit[i].gameObject.transform.position);
                        }
                        health.ApplyDamage(damage);
                    }
                }
            }

        }
    }
}
