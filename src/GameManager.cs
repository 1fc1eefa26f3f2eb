using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle's manager (tag "GameManager"): the effect prefabs and their pooled placement, the
/// sides' unit lists, camp B, and the search for the closest opponent.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    [Header("___Hero___")]
    public float PercentRecoverOfHero = 1f;
    public GameObject navYesPrefab;
    public GameObject navTargetPrefab;
    public GameObject navNoPrefab;

    [Header("___Effects___")]
    public GameObject effectSpeedUp;
    public GameObject effectWrath;
    public GameObject effectLifeSteal;
    public GameObject effectPoison;
    public GameObject supportHpEffect;
    public GameObject stunEffect;
    public GameObject slowEffect;
    public GameObject armorBreakingEffect;
    public GameObject silentEffect;
    public GameObject cryEffect;
    public GameObject explosiveEffect;

    [Header("___Sides___")]
    public List<GameObject> listCampA = new List<GameObject>();
    public List<GameObject> listPVPPlayer = new List<GameObject>();
    public List<GameObject> listPVPEnemy = new List<GameObject>();
    public GameObject _campB;
    public Vector2 campBPos;
    public MinimapController minimapController;

    private void Awake()
    {
        Instance = this;
        if (minimapController == null)
        {
            minimapController = FindObjectOfType<MinimapController>();
        }

        if (minimapController == null)
        {
            minimapController = gameObject.AddComponent<MinimapController>();
        }

        if (_campB != null && campBPos.x == 0 && campBPos.y == 0)
        {
            campBPos = _campB.transform.position;
        }
    }

    /// <summary>
    /// Whether stage number mission (1-based) has been completed.
    /// </summary>
    public bool GetMissionStatus(int mission)
    {
        StagePrefs[] stages = GameStatic.StagePrefs;
        if (stages == null || mission < 1 || mission > stages.Length || stages[mission - 1] == null)
        {
            return false;
        }

        return stages[mission - 1].level > 0;
    }

    /// <summary>
    /// Spawns a soldier from the pool on the owner's side: same side flags and PVP data, tagged
    /// for that side, listed with it and among the owner's summoners.
    /// </summary>
    public GameObject PoolSpawnSoldier(GameObject prefab, Vector3 position, Quaternion rotation, PlayerController owner)
    {
        GameObject go = PoolManager.instance.ReuseObject(prefab, position, rotation);
        if (go == null || owner == null) return go;

        SoldierController soldier = go.GetComponent<SoldierController>();
        if (soldier != null)
        {
            soldier.isEnemy = owner.isEnemy;
            soldier._pvpController = owner._pvpController;
            soldier.levelPVP = owner.levelPVP;
            go.tag = "Soldier";
            go.layer = LayerMask.NameToLayer("Soldier_Layer");
            soldier.SetUpTagPVP();
        }

        if (!owner.summoners.Contains(go))
        {
            owner.summoners.Add(go);
        }

        List<GameObject> list = !GameStatic.isPVPMode ? listCampA : (owner.isEnemy ? listPVPEnemy : listPVPPlayer);
        if (!list.Contains(go))
        {
            list.Add(go);
        }

        return go;
    }

    /// <summary>
    /// The closest live opponent of self at any distance, or null.
    /// </summary>
    public GameObject FindClosestEnemy(GameObject self, bool isEnemy)
    {
        return FindClosesEnemyWithRange(self, float.PositiveInfinity, isEnemy);
    }

    /// <summary>
    /// The closest live opponent of self within range, or null. In PVP the opponents are the other
    /// side's list; in a campaign the player side (isEnemy false) fights what is tagged Monster or
    /// CampB, and the enemy side fights camp A's units (listCampA).
    /// </summary>
    public GameObject FindClosesEnemyWithRange(GameObject self, float range, bool isEnemy)
    {
        List<GameObject> candidates = new List<GameObject>();
        if (GameStatic.isPVPMode || isEnemy)
        {
            candidates.AddRange(!GameStatic.isPVPMode ? listCampA : (isEnemy ? listPVPPlayer : listPVPEnemy));
        }
        else
        {
            foreach (Collider2D col in Physics2D.OverlapCircleAll(self.transform.position, Mathf.Min(range, 1000f)))
            {
                if (col.gameObject.CompareTag("Monster") || col.gameObject.CompareTag("CampB"))
                {
                    candidates.Add(col.gameObject);
                }
            }
        }

        GameObject closest = null;
        float minDistance = range;
        foreach (GameObject obj in candidates)
        {
            if (obj == null || obj == self || !obj.activeInHierarchy || IsDead(obj)) continue;
            float distance = Vector2.Distance(self.transform.position, obj.transform.position);
            if (distance <= minDistance)
            {
                minDistance = distance;
                closest = obj;
            }
        }

        return closest;
    }

    private static bool IsDead(GameObject obj)
    {
        SoldierBase soldier = obj.GetComponent<SoldierBase>();
        if (soldier != null) return soldier.isDead;
        BossController boss = obj.GetComponent<BossController>();
        return boss != null && boss.isDead;
    }

    /// <summary>
    /// A floating text "+value" that rises for 0.8 s, then goes.
    /// </summary>
    public void CreateTextHP(Vector3 position, int value)
    {
        GameObject obj = new GameObject("TextHP");
        obj.transform.position = position;
        Text text = obj.AddComponent<Text>();
        text.text = "+" + value;
        StartCoroutine(RiseAndDestroy(obj.transform, 0.8f));
    }

    private IEnumerator RiseAndDestroy(Transform target, float time)
    {
        float elapsed = 0;
        while (elapsed < time && target != null)
        {
            elapsed += Time.deltaTime;
            target.position += Vector3.up * Time.deltaTime;
            yield return null;
        }

        if (target != null)
        {
            Destroy(target.gameObject);
        }
    }

    public void addExplosive(Vector3 position)
    {
        PoolManager.instance.ReuseObject(explosiveEffect, position, Quaternion.identity);
    }

    public GameObject addStunEffect(Vector3 offset, Transform parent)
    {
        return AddEffect(stunEffect, offset, parent);
    }

    public GameObject addSlowEffect(Transform parent)
    {
        return AddEffect(slowEffect, Vector3.zero, parent);
    }

    public GameObject addArmorBreakingEffect(Vector3 position)
    {
        return PoolManager.instance.ReuseObject(armorBreakingEffect, position, Quaternion.identity);
    }

    public GameObject addSilentEffect(Vector3 offset, Transform parent)
    {
        return AddEffect(silentEffect, offset, parent);
    }

    public GameObject addCryEffect(Vector3 offset, Transform parent)
    {
        return AddEffect(cryEffect, offset, parent);
    }

    /// <summary>
    /// The rope effect stays on parent for time seconds.
    /// </summary>
    public GameObject AddRopeEffect(GameObject effect, Vector3 offset, Transform parent, float time)
    {
        GameObject obj = AddEffect(effect, offset, parent);
        if (obj != null)
        {
            StartCoroutine(RemoveEffect(obj, parent, time));
        }

        return obj;
    }

    private IEnumerator RemoveEffect(GameObject obj, Transform parent, float time)
    {
        yield return new WaitForSeconds(time);
        // Skipped when the effect was removed already, or reused elsewhere since.
        if (obj != null && obj.activeSelf && obj.transform.parent == parent)
        {
            IReusable reusable = obj.GetComponent<IReusable>();
            if (reusable != null)
            {
                reusable.Destroy();
            }
            else
            {
                obj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A pooled effect at parent's position plus offset, following parent.
    /// </summary>
    private GameObject AddEffect(GameObject prefab, Vector3 offset, Transform parent)
    {
        GameObject obj = PoolManager.instance.ReuseObject(prefab, parent.position + offset, Quaternion.identity);
        if (obj != null)
        {
            obj.transform.parent = parent;
        }

        return obj;
    }
}
