/*
 * Flies an arrow along a curved path to a target and damages whatever it lands on.
 * CurveLaunchObject runs the base launch, then starts a ProjectileUtils.CurveObject coroutine with
 * gravity 9.81. That coroutine moves and turns the arrow on each step and calls CheckCollision
 * when the path ends. CheckCollision picks targets by tag, depending on whether PVP mode is on. It
 * hides the arrow at once after a hit, or fades it over 3 seconds and then hides it.
 */
using DG.Tweening;
using UnityEngine;

public class Arrow__90002 : BulletBase, IReusable
{
    public string targetTag;

    public LayerMask _layerMask;
    public void OnObjectReuse()
    {

    }

    public override void CurveLaunchObject(Vector2 from, GameObject to, float speed)
    {
        base.CurveLaunchObject(from, to, speed);

        StartCoroutine(ProjectileUtils.CurveObject(from, to, (value) =>
        {
            // Rotation is set before position, so AngelRotate measures from the current position
            // to the next point, which is the direction of travel.
            transform.rotation = Quaternion.AngleAxis(AngelRotate(transform.position, value), Vector3.forward);
            transform.position = value;
        },
        () =>
        {
            CheckCollision();
        }, speed, 9.81f));
    }
    void CheckCollision()
    {
        // The radius of 0.01 makes this close to a point test at the landing spot.
        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, 0.01f, _layerMask);
        bool isDestroy = false;
        for (int i = 0; i < hits.Length; i++)
        {
            // In PVP only colliders tagged targetTag count; otherwise "Monster" and "CampB"
            // colliders are the targets.
            if (GameStatic.isPVPMode)
            {
                if (hits[i].gameObject.CompareTag(targetTag))
                {
                    IHealth health = hits[i].gameObject.GetComponent<IHealth>();
                    if (health != null)
                    {
                        health.ApplyDamage(damage);
                        isDestroy = true;
                    }
                }
            }
            else
            {
                if (hits[i].gameObject.CompareTag("Monster"))
                {
                    IHealth health = hits[i].gameObject.GetComponent<IHealth>();
                    if (health != null)
                    {
                        health.ApplyDamage(damage);
                        isDestroy = true;
                    }
                }
                if (hits[i].CompareTag("CampB"))
                {
                    IHealth health = hits[i].gameObject.GetComponent<IHealth>();
                    if (health != null)
                    {
                        health.ApplyDamage(damage);
                        isDestroy = true;
                    }
                }
            }

        }
        // isDestroy is true only if at least one hit collider had an IHealth that took damage.
        if (isDestroy)
        {
            Destroy();
        }
        else
        {
            FadeColor(() =>
            {
                Destroy();
            }, 3f);
        }
    }
    public void Destroy()
    {
        // Destroy only deactivates the GameObject; Object.Destroy is not called.
        gameObject.SetActive(false);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
    }
}
