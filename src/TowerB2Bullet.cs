/*
 * A tower shell that flies along a curve or a straight line. On landing it damages Soldier-tagged
 * colliders within 0.5 units on targetLayerMask. Destroy spawns the pooled effectBoom at the
 * bullet's position before deactivating, so every landing shows the effect. During a curve flight,
 * a shadow follows 0.5 units below the bullet at z 0.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class TowerB2Bullet : BulletBase, IReusable
{
    [SerializeField]
    private BoxCollider2D boxCollider;
    [SerializeField]
    private Transform shadow;
    [SerializeField]
    private GameObject effectBoom;
    [SerializeField]
    private LayerMask targetLayerMask;
    private Coroutine ctLaunch;
    private Action<Vector3> callback;
    public void OnObjectReuse()
    {
    }

    public void Destroy()
    {
        if (ctLaunch != null)
        {
            StopCoroutine(ctLaunch);
            ctLaunch = null;
        }
        PoolManager.instance.ReuseObject(effectBoom, transform.position, Quaternion.identity);
        gameObject.SetActive(false);
    }

    public override void CurveLaunch(Vector2 from, Vector2 to, float speed, float gravity = 1, Action<Vector3> OnFinish = null)
    {
        base.CurveLaunch(from, to, speed, gravity, OnFinish);
        if (OnFinish != null)
        {
            callback = OnFinish;
        }
        ctLaunch = StartCoroutine(ProjectileUtils.Curve(from, to, value =>
        {
            transform.rotation = Quaternion.AngleAxis(AngelRotate(transform.position, value), Vector3.forward);
            transform.position = value;
            // The shadow keeps the bullet's x but sits 0.5 below its y, e.g. a bullet at (2, 3)
            // puts it at (2, 2.5, 0).
            shadow.position = new Vector3(transform.position.x, transform.position.y - 0.5f, 0);
        }, () =>
        {
            // chieu tia la du
            Collider2D[] hit = Physics2D.OverlapCircleAll(transform.position, 0.5f, targetLayerMask);
            // Destroy runs before the damage loop. The hits are already gathered, and the loop
            // still runs in this same call, so targets take damage even though the bullet is
            // already inactive.
            if(OnFinish == null)
                Destroy();
            else
            {
                OnFinish(transform.position);
                Destroy();
            }
            for (int i = 0; i < hit.Length; i++)
            {                    
                //Lính địch
                if (hit[i].CompareTag("Soldier"))
                {
                    IHealth health = hit[i].gameObject.GetComponent<IHealth>();
                    if (health != null)
                    {
                        health.ApplyDamage(damage);
                    }
                }
            }
        }, speed, gravity));
    }

    public override void LinearLaunch(Vector3 from, Vector3 to, float speed)
    {
        base.LinearLaunch(from, to, speed);
        // Straight flights neither rotate the bullet nor move the shadow.
        StartCoroutine(MotionUtils.Linear(from, to, value =>
        {
            transform.position = value;
        }, () =>
        {
            Collider2D[] hit = Physics2D.OverlapCircleAll(transform.position, 0.5f, targetLayerMask);

            for (int i = 0; i < hit.Length; i++)
            {                    
                //Lính địch
                if (hit[i].CompareTag("Soldier"))
                {
                    IHealth health = hit[i].gameObject.GetComponent<IHealth>();
                    if (health != null)
                    {
                        health.ApplyDamage(damage);
                    }
                }
            }
            Destroy();
        }, speed));
    }
}
