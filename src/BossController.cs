using UnityEngine;

/// <summary>
/// A boss (or any opposing unit with a BossHealth): its stats, and its death.
/// </summary>
public class BossController : MonsterBase
{
    public float hp;
    public float armor;
    public float currentHp;
    public bool isDead;
    public LayerMask selfLayerMask;
    public string selfTag;
    public Animator animator;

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
    /// Animation event at the end of the death animation.
    /// </summary>
    private void EventDeadComplete()
    {
        gameObject.SetActive(false);
    }
}
