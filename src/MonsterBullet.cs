/*
 * A pooled monster projectile flown along a ProjectileUtils curve or by a DOTween move, with z
 * kept equal to y. On landing it damages every target inside radiusAoe, may spawn explosions and
 * slow non-tower units, then fires its animator trigger or deactivates 0.3 s (curve) or 0.15 s
 * (line) later. isHypnotize swaps sides: normally it hits Soldier and CampA, and when hypnotized
 * it hits Monster and CampB. OnObjectReuse sets a 1.2 s lifetime cap and clears the callback
 * stored by the last launch.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class MonsterBullet : BulletBase, IReusable
{
    [SerializeField]
    private BoxCollider2D boxCollider;
    public Animator _anim;
    private Coroutine ctLaunch;
    /// <summary>
    /// Set only when a launch passes OnFinish. While it is set, each hit also spawns an explosion
    /// at the target through GameManager.
    /// </summary>
    private Action<Vector3> callback;
    /// <summary>
    /// When true, hits also slow targets that are not towers.
    /// </summary>
    public bool timeSlow = false;

    public void OnObjectReuse()
    {
        // Caps the lifetime: the bullet deactivates 1.2 s after reuse whether or not it has
        // landed. The cap of an earlier flight is dropped, and so is its callback.
        CancelInvoke("Destroy");
        callback = null;
        Invoke("Destroy", 1.2f);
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
        if (OnFinish != null)
        {
            // A null OnFinish leaves any earlier callback in place; only OnObjectReuse clears it.
            callback = OnFinish;
        }
        ctLaunch = StartCoroutine(ProjectileUtils.Curve(from, to, value =>
        {
            transform.rotation = Quaternion.AngleAxis(AngelRotate(transform.position, value), Vector3.forward);
            // z copies y, e.g. a point at (3, 2) sits at (3, 2, 2).
            transform.position = new Vector3(value.x, value.y, value.y);
        }, () =>
        {
            CheckCollisionObject();
            if (OnFinish == null)
            {
                // With an animator, nothing here deactivates the bullet; the 1.2 s cap from
                // OnObjectReuse still does.
                if(_anim != null)
                {
                    _anim.SetTrigger("play");
                }
                else
                {
                    Invoke("Destroy", 0.3f);
                }
            }
            else
            {
                // OnFinish receives the landing point after damage has been applied.
                OnFinish(transform.position);
                if (_anim != null)
                {
                    _anim.SetTrigger("play");
                }
                else
                {
                    Invoke("Destroy", 0.3f);
                }
            }
        }, speed, gravity));
    }

    public override void LinearLaunch(Vector3 from, Vector3 to, float speed)
    {
        base.LinearLaunch(from, to, speed);
        // SetSpeedBased makes speed a rate in units per second, not a duration. The tween is not
        // stored in ctLaunch, so Destroy does not stop it.
        transform.DOMove(new Vector3(to.x, to.y, to.y), speed).SetEase(Ease.Linear).SetSpeedBased().OnComplete(() =>
        {
            CheckCollisionObject();
            if (_anim != null)
            {
                _anim.SetTrigger("play");
            }
            else
            {
                Invoke("Destroy", 0.15f);
            }
        });
    }

    void CheckCollisionObject()
    {
        // chieu tia la du
        Collider2D[] hit = Physics2D.OverlapCircleAll(transform.position, radiusAoe);
        for (int i = 0; i < hit.Length; i++)
        {
            if (!isHypnotize)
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
                        health.ApplyDamage(damage);
                        // Slowing needs a SoldierBase to read isTower and an IEffect on the same
                        // object to call Slow.
                        if (timeSlow && hit[i].gameObject.GetComponent<SoldierBase>() != null)
                        {
                            if (!hit[i].gameObject.GetComponent<SoldierBase>().isTower)
                            {
                                hit[i].gameObject.GetComponent<IEffect>().Slow();
                            }
                        }
                    }
                }
                //Nha chinh kẻ địch
                if (hit[i].CompareTag("CampA"))
                {
                    // Camp health is read from the parent of the tagged collider, so a CampA
                    // collider must sit under an object that carries IHealth.
                    IHealth health = hit[i].gameObject.transform.parent.GetComponent<IHealth>();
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
            else
            {
                if (hit[i].CompareTag("Monster"))
                {
                    IHealth health = hit[i].gameObject.GetComponent<IHealth>();
                    if (health != null)
                    {
                        if (callback != null)
                        {
                            GameManager.Instance.addExplosive(hit[i].gameObject.transform.position);
                        }
                        health.ApplyDamage(damage);
                        // Same tower check as above, read from MonsterBase instead.
                        if (timeSlow && hit[i].gameObject.GetComponent<MonsterBase>() != null)
                        {
                            if (!hit[i].gameObject.GetComponent<MonsterBase>().isTower)
                            {
                                hit[i].gameObject.GetComponent<IEffect>().Slow();
                            }
                        }
                    }
                }
                //Nha chinh kẻ địch
                if (hit[i].CompareTag("CampB"))
                {
                    // As with CampA, health comes from the collider's parent.
                    IHealth health = hit[i].gameObject.transform.parent.GetComponent<IHealth>();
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
