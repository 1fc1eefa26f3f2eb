/*
 * A tower's bullet that flies along a curve or a straight line, facing its path. On arrival it
 * damages every Monster-tagged collider inside radiusAoe, passing its id. A curve launch with
 * OnFinish hands over the landing point and deactivates at once; without it, the bullet fades for
 * 3 s first. Straight launches deactivate right after the check.
 */
using System;
using UnityEngine;

public class TowerBullet : BulletBase, IReusable
{
    [SerializeField]
    private BoxCollider2D boxCollider;
    private Vector2 from;
    private Vector2 to;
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
            // Left unchanged when OnFinish is null; OnObjectReuse is what clears it.
            callback = OnFinish;
        }
        ctLaunch = StartCoroutine(ProjectileUtils.Curve(this.from, this.to, value =>
        {
            // Rotation uses the step from the current to the next position, so it has to come
            // before the position is set.
            transform.rotation = Quaternion.AngleAxis(AngelRotate(transform.position, value), Vector3.forward);
            transform.position = value;
        }, () =>
        {
            CheckCollisionObject();
            if (OnFinish == null)
                FadeColor(() => { Destroy(); }, 3);
            else
            {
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
        // Each Monster collider in range is hit, so a target with several colliders takes the
        // damage once per collider.
        for (int i = 0; i < hit.Length; i++)
        {
            //Tower
            //Quai vat
            if (hit[i].CompareTag("Monster"))
            {
                IHealth health = hit[i].gameObject.GetComponent<IHealth>();
                if (health != null)
                {
                    if (callback != null)
                    {
                        // A launch that passed OnFinish also spawns an explosion at every target
                        // it damages.
                        GameManager.Instance.addExplosive(hit[i].gameObject.transform.position);
                    }
                    health.ApplyDamage(id, damage);
                }
            }
        }
    }
}
