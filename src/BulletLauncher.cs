/*
 * Pooled projectile moved by DOTween along an arc or a straight line. On arrival it damages
 * targetTag colliders within 0.1 units by atkDamage, then fires its animator trigger or, if it has
 * no animator, deactivates itself.
 */
using DG.Tweening;
using UnityEngine;

public class BulletLauncher : MonoBehaviour, IReusable
{
    public Animator animator;
    public Rigidbody2D rigid;
    public BoxCollider2D boxCollider;

    [HideInInspector] public float atkDamage;
    [SerializeField] public string targetTag;

    /// <summary>
    /// Shared by every CurveLaunch, so each launch overwrites the previous path.
    /// </summary>
    private Vector3[] path = new Vector3[3];

    public void OnObjectReuse()
    {
        // With gravityScale at 0, physics does not pull the body down while the tween moves it.
        rigid.gravityScale = 0;
    }

    /// <summary>
    /// The arc passes through a point raised a quarter of the horizontal distance above the
    /// midpoint: (0,0) to (8,0) goes through (4,2).
    /// </summary>
    public void CurveLaunch(Vector3 from, Vector3 to)
    {
        Vector3 peak = (from + to) / 2;
        float distance = Mathf.Abs(to.x - from.x);

        peak = new Vector3(peak.x, peak.y + distance / 4, 0);

        path[0] = from;
        path[1] = peak;
        path[2] = to;

        transform.position = path[0];
        // SetSpeedBased makes 5 a speed in units per second rather than a duration, so longer arcs
        // take longer. SetLookAt turns the bullet toward a point 1% further along the path.
        transform.DOPath(path, 5, PathType.CatmullRom, PathMode.TopDown2D).SetLookAt(0.01f).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() =>
        {
            CheckCollisionObject();
            // With an animator assigned, the object is not deactivated here; only the trigger
            // fires.
            if (animator)
            {
                animator.SetTrigger("play");
            }
            else 
            {
                Destroy();
            }
        });
    }

    public void LinearLaunch(Vector3 to)
    {
        transform.DOMove(to, 5).SetEase(Ease.Linear).SetSpeedBased().OnComplete(() =>
        {
            CheckCollisionObject();
            if (animator)
            {
                animator.SetTrigger("play");
            }
            else
            {
                Destroy();
            }
        });
    }

    void CheckCollisionObject()
    {
        Collider2D[] hit = Physics2D.OverlapCircleAll(transform.position, 0.1f);
        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].gameObject.CompareTag(targetTag))
            {
                IHealth health = hit[i].gameObject.GetComponent<IHealth>();
                if (health != null)
                {
                    health.ApplyDamage(atkDamage);
                    if (animator)
                    {
                        animator.SetTrigger("play");
                    }
                }
            }
        }
    }

    public void Destroy()
    {
        gameObject.SetActive(false);
    }
}
