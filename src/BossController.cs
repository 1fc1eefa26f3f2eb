using UnityEngine;

/// <summary>
/// A boss (or any opposing unit with a BossHealth): its stats, its stun, and its death.
/// </summary>
public class BossController : MonsterBase, IEffect
{
    public float hp;
    public float armor;
    public float currentHp;
    public bool isDead;
    public LayerMask selfLayerMask;
    public string selfTag;
    public Animator animator;
    private Coroutine ctStun;

    protected override void Start()
    {
        base.Start();
        if (string.IsNullOrEmpty(selfTag))
        {
            selfTag = gameObject.tag;
        }

        if ((int)selfLayerMask == 0)
        {
            selfLayerMask = 1 << gameObject.layer;
        }

        if (currentHp <= 0)
        {
            currentHp = hp;
        }
    }

    public Vector2 centerPoint
    {
        get { return transform.position; }
    }

    /// <summary>
    /// Ends the boss: no more hits or targeting (its collider is off), the death animation plays,
    /// it leaves the enemy lists and the minimap, and the units aiming at it are told.
    /// </summary>
    public void Dead()
    {
        if (isDead) return;
        isDead = true;
        currentHp = 0;

        Collider2D col = GetComponent<Collider2D>();
        if (col != null)
        {
            col.enabled = false;
        }

        if (animator != null)
        {
            animator.SetBool("deadbool", true);
        }
        else
        {
            Invoke("EventDeadComplete", 1f);
        }

        GameManager gameManager = GameManager.Instance;
        if (gameManager != null)
        {
            gameManager.listPVPEnemy.Remove(gameObject);
            if (gameManager.minimapController != null)
            {
                gameManager.minimapController.RemoveObjectInMap(gameObject);
            }
        }

        RaiseKilled();
    }

    /// <summary>
    /// Holds the boss's animation for time seconds under the stun effect, as a soldier's stun
    /// does; a stun while stunned or dead, or on a camp (no animator), is ignored.
    /// </summary>
    public void Stun(float time)
    {
        if (isDead || ctStun != null || animator == null)
            return;

        GameObject stun = GameManager.Instance.addStunEffect(new Vector3(0, .5f, 0f), transform);
        animator.speed = 0;
        ctStun = StartCoroutine(CoroutineUtils.WaitSeconds(time, () =>
        {
            animator.speed = 1;
            stun.GetComponent<IReusable>().Destroy();
            ctStun = null;
        }));
    }

    // Nothing sends these to a boss, and a boss has no move speed, buff or life steal for them to change.
    public void Slow() { }

    public void BuffDragon(float time) { }

    public void LifeSteal() { }

    /// <summary>
    /// Animation event at the end of the death animation.
    /// </summary>
    private void EventDeadComplete()
    {
        gameObject.SetActive(false);
    }
}
