/*
 * Runs one fighting unit on a 2D nav mesh. OnObjectReuse rebuilds the unit's stats from its data,
 * the stage or level, and the selected seed, then resets navigation, flags and effects. Each
 * frame, Update runs a three-state loop: find a target, chase it with the PolyNavAgent, then stand
 * and fire animator triggers. The animation events of those triggers call back into the Trigger
 * and Event methods, which deal damage through IAttack. In the campaign the unit marches on the
 * opposing camp and fights MonsterBase targets; in PVP each side is told apart by tag, layer and
 * membership in two GameManager lists, which Dead and the hypnotize methods edit. Timed buffs and
 * debuffs each keep a coroutine handle that blocks stacking, and ResetAllEffect stops them and
 * releases their effect objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoldierController : SoldierBase
{
    /// <summary>
    /// Update dispatches on this value every frame. Standing looks for a target, Chasing moves
    /// toward it until it is within atkRange, and Attacking holds position and fires attacks on a
    /// timer. NullTarget, FindNewTarget and OnTargetDeath all return the unit to Standing.
    /// </summary>
    protected enum State
    {
        Standing,
        Chasing,
        Attacking
    }

    /// <summary>
    /// When true, Update returns before doing anything. OnObjectReuse and ResetAllEffect both clear
    /// it.
    /// </summary>
    [SerializeField]
    private bool isStop;

    [Header("___Components___")]
    public Animator animator;

    public PolyNavAgent navAgent;
    public BoxCollider2D boxCollider;
    public Transform rootMotion;
    /// <summary>
    /// Supplies the base HP, attack, armor, ranges, speeds and skill cooldown that OnObjectReuse
    /// scales into the live stats below.
    /// </summary>
    public SoldierItemBase datable;
    public LayerMask layerMask;
    public LayerMask selfLayerMask;
    /// <summary>
    /// Name of the layer this unit attacks. RaycastChecking and ChasingState turn it into a one-bit
    /// mask with 1 &lt;&lt; LayerMask.NameToLayer, so a layer at index 9 gives mask 512.
    /// SetUpTagPVP and RemoveHypnotize switch it between the two side layers.
    /// </summary>
    public string _nameLayerMask;
    /// <summary>
    /// Set to 1 when heading for the camp and to 0 when CheckTarget picks a unit.
    /// </summary>
    protected int typeTarget;
    /// <summary>
    /// Point the unit walks toward when no opponent is inside the 3-unit chase scan. TargetFinding
    /// sets it to the camp or to the first PVP opponent, and CheckTarget moves it near a camp
    /// target.
    /// </summary>
    protected Vector2 goal;

    [SerializeField]
    protected State currentState;

    /// <summary>
    /// target is the GameObject being chased or hit. Its MonsterBase (campaign) or SoldierBase
    /// (PVP) is cached alongside, and OnTargetDeath is subscribed to that component's OnKilled so
    /// the unit drops a target that dies.
    /// </summary>
    public GameObject target;
    public MonsterBase monsterBase;
    public SoldierBase _soldierBase;

    [HideInInspector]
    public bool isFacing;

    /// <summary>
    /// EventAttack truncates this to an int to choose which IAttack method to call, so 0 maps to
    /// Attack1 and 3 to Skill1. OnObjectReuse resets it to 0.
    /// </summary>
    [HideInInspector]
    public float probIndex;

    /// <summary>
    /// Set to this in Start. SpecialAttack reads the target fields through it.
    /// </summary>
    [HideInInspector]
    public SoldierController soldier;

    [HideInInspector]
    public string selfTag;

    [Header("___Properties___")]
    public EnumID.SoldierID selfID;

    /// <summary>
    /// currentHp is the remaining health and hp the maximum. OnObjectReuse sets both to the same
    /// value, and the PVP health totals are built from hp.
    /// </summary>
    public float currentHp;
    public float hp;
    public int atk;
    public int atkMin;
    public int atkMax;
    public int armor;
    /// <summary>
    /// Overwritten every frame by Update, with rangeSkill while the skill is ready and rangeNormal
    /// otherwise. RaycastChecking and the chase offsets read it.
    /// </summary>
    public float atkRange;
    public float atkSpeed;
    public float moveSpeed;
    /// <summary>
    /// Seconds between special attacks. A value of 0 or less means the unit never takes the
    /// special-attack branch of AttackingState.
    /// </summary>
    public float cdSkill;
    public float rangeSkill;
    public float rangeNormal;
    /// <summary>
    /// While set, Update keeps atkRange at rangeSkill regardless of cooldown, and ManualAttack
    /// makes ID_61005 use atk3.
    /// </summary>
    public bool isGodFire;
    public LayerMask _enemyLayer;

    [Header("___PVP___")]
    public bool isEnemy;

    public PVPController _pvpController;

    /// <summary>
    /// Set by AttackingState just before it starts an attack. OnAnimationEnd reads it to decide
    /// whether to restart the skill cooldown.
    /// </summary>
    [Header("___Others___")]
    public bool isSpecialAtk;

    /// <summary>
    /// Raised and cleared by animation events. While it is true, AttackingState and TargetFinding
    /// do nothing, so an attack or skill animation is never cut short by a retarget.
    /// </summary>
    public bool isAnimationRunning;
    /// <summary>
    /// True once the target is inside atkRange. It stops ChasingState from retrying the range check
    /// and the refresh timer.
    /// </summary>
    public bool hasTarget;
    /// <summary>
    /// Seconds since the last special attack ended. The skill is ready when this reaches cdSkill,
    /// and OnAnimationEnd zeroes it after a special attack.
    /// </summary>
    public float timeElapsed;
    /// <summary>
    /// Counts seconds spent chasing without reaching range. Once it passes 3, ChasingState drops
    /// the target and searches again.
    /// </summary>
    private float timeRefreshFinding;
    private RaycastHit2D raycastHit;
    private SoldierPrefs soldierPref;

    /// <summary>
    /// Effect objects taken from the pool and parented to this unit, one per timed effect. Each is
    /// released when its coroutine ends or in ResetAllEffect, and nulled so it is never released
    /// twice.
    /// </summary>
    private GameObject objPoison;
    private GameObject objSpeedUp;
    private GameObject objBuffDragon;
    private GameObject objWrath;
    private GameObject objLifeSteal;
    private GameObject objSilent;
    private GameObject objSlow;
    private GameObject objRecoverHp;
    private GameObject objArmorBreaking;
    private GameObject objSnare;

    /// <summary>
    /// Level used for non-unit soldiers in PVP in place of the saved level.
    /// </summary>
    public int levelPVP;
    /// <summary>
    /// Set by Lock. While true, Update skips timers and state logic entirely.
    /// </summary>
    private bool isLock;

    /// <summary>
    /// One handle per timed effect. Each handle is non-null while its effect runs, and the matching
    /// method returns early when it is set, so a second call during the effect neither stacks nor
    /// extends it. Completion callbacks and ResetAllEffect set them back to null.
    /// </summary>
    private Coroutine ctPoison;
    private Coroutine ctStun;
    private Coroutine ctSilent;
    private Coroutine ctSlow;
    private Coroutine ctRecoverHp;
    private Coroutine ctMist;
    private Coroutine ctPushAndStun;
    private Coroutine ctPushAndSlow;
    private Coroutine ctLifeSteal;
    private Coroutine ctArmorBreaking;
    private Coroutine ctWrath;
    private Coroutine ctSpeedUp;
    private Coroutine ctBuffDragon;
    private Coroutine ctImportal;
    private Coroutine ctRope;
    private Coroutine ctLock;
    public Coroutine ctHypnotize;
    /// <summary>
    /// Objects tied to this unit that switch sides with it under Hypnotize and return with it
    /// afterwards. The list is cleared on reuse outside PVP.
    /// </summary>
    [HideInInspector]
    public List<GameObject> summoners = new List<GameObject>();

    #region _proCacul_
    /// <summary>
    /// Number of rays the collider height is split for; five rays leave four gaps in
    /// calculateDistanceBetweenRays.
    /// </summary>
    private int totalVerticalRays = 5;
    /// <summary>
    /// Attack timer for AttackingState. Starting at 3 lets a unit whose atkSpeed is below 3 attack
    /// on its first Attacking frame.
    /// </summary>
    private float timeUpdate = 3;
    /// <summary>
    /// Replaced by calculateDistanceBetweenRays in Start. centerPoint adds it to the y position.
    /// </summary>
    private float verticalDistanceBetweenRays = 3f;
    /// <summary>
    /// Default nav look-ahead and avoidance radius. They are restored whenever the unit loses its
    /// target and zeroed while it closes on an enemy.
    /// </summary>
    private float _lookAheadDistance = 0.5f;
    private float _avoidRadius = 0.1f;

    /// <summary>
    /// Raised in Dead so every unit subscribed through TargetableObject or CheckTarget drops this
    /// one as its target.
    /// </summary>
    public override event Action OnKilled;

    #endregion _proCacul_

    /// <summary>
    /// Puts the unit in the state of a fresh life: stats recomputed, nav agent reconfigured, flags
    /// and facing reset, and leftover effects stopped. Start calls it on first spawn. The stats
    /// must be set before navAgent.maxSpeed, which copies moveSpeed.
    /// </summary>
    public override void OnObjectReuse()
    {
        // FindWithTag returns null when no object carries the tag, and the GetComponent call would
        // then throw, so a tagged GameManager must exist before any unit spawns.
        gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();

        if (isUnit)
        {
            // Units scale with the current stage number rather than a saved level.
            currentHp = hp = Formula.CalcHpUnit(datable.baseHp, (int)GameStatic.curStageNum);
            atk = Formula.CalcAtkUnit(datable.baseAtk, (int)GameStatic.curStageNum);
            atkMin = Formula.CalcAtkMinUnit(datable.baseAtk, (int)GameStatic.curStageNum);
            atkMax = Formula.CalcAtkMaxUnit(datable.baseAtk, (int)GameStatic.curStageNum);
            armor = Formula.CalcArmorUnit(datable.baseArmor, (int)GameStatic.curStageNum);
            // Each range gets its own random factor between 0.8 and 1.3, so a datable.atkRange of
            // 2 yields anywhere from 1.6 to 2.6, and atkRange and rangeNormal usually differ until
            // Update overwrites atkRange.
            atkRange = datable.atkRange * UnityEngine.Random.Range(0.8f, 1.3f);
            rangeSkill = datable.rangeSkill * UnityEngine.Random.Range(0.8f, 1.3f);
            rangeNormal = datable.atkRange * UnityEngine.Random.Range(0.8f, 1.3f);
            atkSpeed = datable.atkSpeed;
            moveSpeed = datable.moveSpeed;
            cdSkill = datable.cdSkill;
        }
        else
        {
            // Soldiers start from their saved level in the stored prefs for this ID.
            soldierPref = GameStatic.getSoldierPref((int)selfID);

            var lvl = soldierPref.Level;

            // PVP always uses levelPVP. Elsewhere, until mission 20 reports complete, levels under
            // 30 are raised to 30, so a level 12 soldier fights as 30 while a level 40 soldier
            // stays 40.
            if (GameStatic.isPVPMode)
            {
                lvl = levelPVP;
            }
            else
            {
                if (!gameManager.GetMissionStatus(20))
                {
                    if (soldierPref.Level < 30)
                    {
                        lvl = 30;
                    }
                }
            }

            // These two IDs take their stats from the selected hero's level and the hero formulas
            // instead of their own level. Both get 1.3 times the hero HP. ID_61020 divides attack
            // by 1.5 and halves armor, while ID_61016 divides attack by 2 and keeps full armor. A
            // hero attack of 300 becomes 200 and 150 respectively, with the int cast dropping any
            // fraction.
            if (selfID == EnumID.SoldierID.ID_61020)
            {
                HeroPrefs heroPref = GameStatic.HeroPrefs[(int)GameStatic.heroSelected];

                currentHp = hp = Formula.CalcHpHero(datable.baseHp, 1.054f, heroPref.Level) * 1.3f;
                atk = (int)(Formula.CalcAtkHero(datable.baseAtk, 1.055f, heroPref.Level) / 1.5f);
                atkMin = (int)(Formula.CalcAtkMinHero(datable.baseAtk, 1.055f, heroPref.Level) / 1.5f);
                atkMax = (int)(Formula.CalcAtkMaxHero(datable.baseAtk, 1.055f, heroPref.Level) / 1.5f);
                armor = Formula.CalcArmorHero(datable.baseArmor, heroPref.Level) / 2;
            } else if (selfID == EnumID.SoldierID.ID_61016)
            {
                HeroPrefs heroPref = GameStatic.HeroPrefs[(int)GameStatic.heroSelected];

                currentHp = hp = Formula.CalcHpHero(datable.baseHp, 1.054f, heroPref.Level) * 1.3f;
                atk = (int)(Formula.CalcAtkHero(datable.baseAtk, 1.055f, heroPref.Level) / 2f);
                atkMin = (int)(Formula.CalcAtkMinHero(datable.baseAtk, 1.055f, heroPref.Level) / 2f);
                atkMax = (int)(Formula.CalcAtkMaxHero(datable.baseAtk, 1.055f, heroPref.Level) / 2f);
                armor = Formula.CalcArmorHero(datable.baseArmor, heroPref.Level);
            }
            else
            {
                currentHp = hp = Formula.CalcHpSoldier(datable.baseHp, lvl);
                atk = Formula.CalcAtkSoldier(datable.baseAtk, lvl);
                atkMin = Formula.CalcMinAtkSoldier(datable.baseAtk, lvl);
                atkMax = Formula.CalcMaxAtkSoldier(datable.baseAtk, lvl);
                armor = Formula.CalcArmorSoldier(datable.baseArmor, lvl);
            }

            // Outside the unit branch, ranges and speeds are taken from data without random
            // factors.
            atkRange = datable.atkRange;
            rangeSkill = datable.rangeSkill;
            rangeNormal = datable.atkRange;
            atkSpeed = datable.atkSpeed;
            moveSpeed = datable.moveSpeed;
            cdSkill = datable.cdSkill;
        }

        // Jitters the cooldown by a factor of 0.7 to 1.5, so 10 seconds becomes 7 to 15. A value
        // of 0 or less is left alone, so a unit without a skill stays without one.
        if (cdSkill > 0)
        {
            cdSkill *= UnityEngine.Random.Range(.7f, 1.5f);
        }

        // With no seed selected, no bonus applies.
        SeedPrefs seedPref = GameStatic.GetSeedPrefSelected();

        if (seedPref != null)
        {
            switch (seedPref.type)
            {
                case (int)EnumID.SeedID.ATK:
                    // Seed bonuses apply after the base stats in both branches. An ATK seed of
                    // level 5 adds 10 to atk, atkMin and atkMax, and an HP seed of level 5 adds
                    // 120 to hp and current hp.
                    atk += seedPref.level * 2;
                    atkMin += seedPref.level * 2;
                    atkMax += seedPref.level * 2;
                    break;
                case (int)EnumID.SeedID.ARMOR:
                    armor += seedPref.level;
                    break;
                case (int)EnumID.SeedID.HP:
                    currentHp = hp += seedPref.level * 24;
                    break;
            }
        }

        // Restores nav settings that effects and chasing change. Speed effects later restore
        // maxSpeed from moveSpeed, so moveSpeed must hold the base speed.
        navAgent.maxSpeed = moveSpeed;
        navAgent.mass = 20;
        navAgent.stoppingDistance = 0.01f;
        navAgent.slowingDistance = 0;
        navAgent.accelerationRate = 2;
        navAgent.decelerationRate = 0;
        navAgent.avoidRadius = _avoidRadius;
        navAgent.lookAheadDistance = _lookAheadDistance;
        navAgent.repath = false;
        navAgent.restrict = false;
        navAgent.closerPointOnInvalid = true;
        navAgent.debugPath = false;
        // Lock and Stun set the animator speed to 0 and SpeedUp doubles it, so a reused unit must
        // start back at 1.
        animator.speed = 1;
        probIndex = 0;
        isStop = false;
        isDead = false;
        isFacing = false;
        hasTarget = false;
        isAnimationRunning = false;
        boxCollider.enabled = true;
        // Scale x of 1 matches isFacing false, keeping Flip's toggle in step with the sprite.
        rootMotion.localScale = Vector3.one;
        currentState = State.Standing;

        isRope = false;
        isHypnotize = false;
        isReflect = false;
        isRecoverHp = false;

        // Starting the timer at cdSkill makes the skill ready as soon as the unit reaches its
        // first target.
        timeElapsed = cdSkill;

        // Outside PVP the summoner list is emptied and the unit is registered on the minimap. Dead
        // removes it from the minimap again.
        if (!GameStatic.isPVPMode)
        {
            summoners.Clear();

            gameManager.minimapController.AddObjectAToMap(gameObject);
        }

        // Runs after the stats are recomputed, so the values changed by stopped effects have
        // already been overwritten.
        ResetAllEffect();
    }

    /// <summary>
    /// The steps run in order. The tag and layer come first so the targeting layer is known, then
    /// the interface components are fetched and the stats rebuilt. The PVP health total is added
    /// only after hp exists, and selfTransform is set last, before the first Update reads it.
    /// </summary>
    private void Start()
    {
        soldier = this;

        SetUpTagPVP();

        iAttack = GetComponent<IAttack>();
        iHealth = GetComponent<IHealth>();
        iReusable = GetComponent<IReusable>();
        iEffect = GetComponent<IEffect>();
        iDeath = GetComponent<IDeath>();

        OnObjectReuse();

        // Must follow OnObjectReuse because it adds hp, which is zero until the stats are
        // computed.
        CaclulateHealthPVP();

        selfTransform = transform;
        selfTag = gameObject.tag;

        // Sets the ray spacing that centerPoint and the effect positions use.
        calculateDistanceBetweenRays();
    }

    /// <summary>
    /// In PVP, adds this unit's maximum hp to both the total and the current health of its side.
    /// Two player units of 500 and 800 give healthPlayer 1300. Outside PVP it does nothing.
    /// </summary>
    private void CaclulateHealthPVP()
    {
        if (GameStatic.isPVPMode)
        {
            // Looks the controller up once and keeps it for later damage and end-of-match calls in
            // Dead.
            if (_pvpController == null)
            {
                _pvpController = FindObjectOfType<PVPController>().GetComponent<PVPController>();
            }

            // The side is fixed by isEnemy at spawn time; later hypnosis does not move health
            // between the totals.
            if (isEnemy)
            {
                _pvpController.healthEnemy += hp;
                _pvpController.healthCurrentEnemy += hp;
            }
            else
            {
                _pvpController.healthPlayer += hp;
                _pvpController.healthCurrentPlayer += hp;
            }
        }
    }

    /// <summary>
    /// In PVP, an enemy-side unit takes the Monster tag and layer and targets Soldier_Layer. A
    /// player-side unit, and every unit outside PVP, keeps its own tag and layer and targets
    /// Monster_Layer. selfLayerMask always holds the bit of the unit's own side.
    /// </summary>
    public virtual void SetUpTagPVP()
    {
        if (GameStatic.isPVPMode)
        {
            if (isEnemy)
            {
                gameObject.tag = "Monster";
                gameObject.layer = LayerMask.NameToLayer("Monster_Layer");
                _nameLayerMask = "Soldier_Layer";
                selfLayerMask = 1 << LayerMask.NameToLayer("Monster_Layer");
            } else
            {
                _nameLayerMask = "Monster_Layer";
                selfLayerMask = 1 << LayerMask.NameToLayer("Soldier_Layer");
            }
        }
        else
        {
            _nameLayerMask = "Monster_Layer";
            selfLayerMask = 1 << LayerMask.NameToLayer("Soldier_Layer");
        }
    }

    #region _LISTENER_EVENT_

    /// <summary>
    /// Subscribes while enabled and unsubscribes on disable, so a pooled unit never gets callbacks
    /// while inactive and is never subscribed twice after reactivation.
    /// </summary>
    private void OnEnable()
    {
        navAgent.OnDestinationInvalid += OnDestinationInvalid;
        navAgent.OnDestinationReached += OnDestinationReached;
    }

    private void OnDisable()
    {
        navAgent.OnDestinationInvalid -= OnDestinationInvalid;
        navAgent.OnDestinationReached -= OnDestinationReached;
    }

    #endregion _LISTENER_EVENT_

    #region _EVENT_FOR_EACH_ANIMATION_

    /// <summary>
    /// Called by animation events on attack and skill clips. Between start and end, AttackingState
    /// and TargetFinding stand still.
    /// </summary>
    private void OnAnimationStart()
    {
        isAnimationRunning = true;
    }

    private void OnAnimationEnd()
    {
        isAnimationRunning = false;

        // Only the end of a special attack restarts the skill cooldown; normal attacks leave
        // timeElapsed counting.
        if (isSpecialAtk)
        {
            timeElapsed = 0;
        }
    }

    #endregion _EVENT_FOR_EACH_ANIMATION_

    /// <summary>
    /// Guards run in order: a stopped unit does nothing; once a campaign match is decided it stops
    /// running and holds its position; dead or locked units skip all logic. Only then does the
    /// skill timer advance and the state method run.
    /// </summary>
    private void Update()
    {
        if (isStop)
        {
            return;
        }

        // IsWinOrLose is -1 while a match is undecided. PVP matches ignore this check and end
        // through PVPController.
        if (GameStatic.IsWinOrLose != -1 && !GameStatic.isPVPMode)
        {
            animator.SetBool("run", false);
            navAgent.SetDestination(selfTransform.position);

            return;
        }

        if (isDead || isLock)
            return;

        timeElapsed += Time.deltaTime;

        // With cdSkill 8, rangeSkill 4 and rangeNormal 1.5, the unit engages from 4 once 8 seconds
        // have passed. It keeps that range until a special attack ends and zeroes timeElapsed,
        // then drops back to 1.5. With rangeSkill 0 the normal range is always used unless
        // isGodFire is set.
        if ((timeElapsed >= cdSkill && rangeSkill > 0) || isGodFire)
        {
            atkRange = rangeSkill;
        }
        else
        {
            atkRange = rangeNormal;
        }

        switch (currentState)
        {
            case State.Standing:
                StandingState();
                break;

            case State.Chasing:
                ChasingState();
                break;

            case State.Attacking:
                AttackingState();
                break;
        }
    }

    /// <summary>
    /// Stops the agent, drops the target and its component references, and restores default
    /// avoidance so the next search starts clean. Unlike FindNewTarget and OnTargetDeath, it halts
    /// movement at once.
    /// </summary>
    private void NullTarget()
    {
        navAgent.Stop();
        hasTarget = false;
        target = null;
        monsterBase = null;

        if (GameStatic.isPVPMode)
        {
            _soldierBase = null;
        }
        navAgent.avoidRadius = _avoidRadius;
        navAgent.lookAheadDistance = _lookAheadDistance;
        currentState = State.Standing;
    }

    /// <summary>
    /// Triggered when PolyNavAgent determines that it can't reach the destination.
    /// </summary>
    private void OnDestinationInvalid()
    {
    }

    /// <summary>
    /// Triggered when navAgent reaches the destination.
    /// </summary>
    private void OnDestinationReached()
    {
        // On arrival, a target that is still outside atkRange is dropped. A destroyed target
        // counts as false under Unity's object comparison and is skipped.
        if (target && !RaycastChecking())
        {
            NullTarget();
        }
    }

    /// <summary>
    /// Flip To Left or Right
    /// </summary>
    public void Flip()
    {
        // Mirrors the visual root on x and records the direction. isFacing true means a scale x of
        // -1, which ChasingState and AttackingState choose when movement points left.
        isFacing = !isFacing;

        Vector3 localScale = rootMotion.localScale;
        localScale.x *= -1;
        rootMotion.localScale = localScale;
    }

    /// <summary>
    /// Method target if it makes a valid target object
    /// </summary>
    /// <param name="obj"></param>
    public void TargetableObject(GameObject obj)
    {
        // Assigns a target from outside the state loop. OnTargetDeath is removed before being
        // added so repeated calls never subscribe twice. In PVP before the match starts, the
        // target is set without a SoldierBase or subscription. The target must carry the expected
        // component, or the subscription throws.
        target = obj;

        if (GameStatic.isPVPMode)
        {
            if (PVPController.isStart)
            {
                _soldierBase = target.GetComponent<SoldierBase>();
                _soldierBase.OnKilled -= OnTargetDeath;
                _soldierBase.OnKilled += OnTargetDeath;
            }
        } else
        {
            monsterBase = target.GetComponent<MonsterBase>();
            monsterBase.OnKilled -= OnTargetDeath;
            monsterBase.OnKilled += OnTargetDeath;
        }
    }

    /// <summary>
    /// Drops the target and returns to Standing without stopping the agent or restoring avoidance,
    /// so the unit keeps moving until the next search sets a destination.
    /// </summary>
    public void FindNewTarget()
    {
        target = null;
        monsterBase = null;
        if (GameStatic.isPVPMode)
        {
            _soldierBase = null;
        }
        hasTarget = false;
        currentState = State.Standing;
    }

    #region _HANDLE_STATE_ACTION_

    /// <summary>
    /// Marks the unit dead, disables its collider so opponents' overlap scans stop finding it,
    /// plays the death animation and pins its destination to where it stands. It then updates the
    /// side lists and end-of-match checks, raises OnKilled, and stops effects. The death
    /// animation's event later calls EventDeadComplete.
    /// </summary>
    public virtual void Dead()
    {
        SoundManager.Play("DeadSFX");

        isDead = true;

        target = null;
        monsterBase = null;
        if (GameStatic.isPVPMode)
        {
            _soldierBase = null;
        }
        boxCollider.enabled = false;

        animator.SetTrigger("dead");

        navAgent.SetDestination(selfTransform.position);

        if (!GameStatic.isPVPMode)
        {
            gameManager.listCampA.Remove(gameObject);
            gameManager.minimapController.RemoveObjectInMap(gameObject);
        }
        else
        {
            // Health left at death still counts as damage to this unit's side, so a unit dying
            // with 300 hp removes 300 from that side's current health.
            if(currentHp > 0)
            {
                if (isEnemy)
                {
                    _pvpController.MakeDamageEnemy(currentHp);
                } else
                {
                    _pvpController.MakeDamagePlayer(currentHp);
                }
            }

            // A hypnotized unit sits on the other side's list, so it is removed from that list
            // instead of its home list.
            if (isEnemy)
            {
                if (!isHypnotize)
                {
                    gameManager.listPVPEnemy.Remove(gameObject);
                }
                else
                {
                    gameManager.listPVPPlayer.Remove(gameObject);
                }
            }
            else
            {
                if (!isHypnotize)
                {
                    gameManager.listPVPPlayer.Remove(gameObject);
                }
                else
                {
                    gameManager.listPVPEnemy.Remove(gameObject);
                }
            }

            // An empty enemy list is checked first, so if both lists are empty the match ends as a
            // win.
            if (gameManager.listPVPEnemy.Count <= 0)
            {
                //EndPVPMode: Win
                _pvpController.EndMatch(true);
            }
            else if (gameManager.listPVPPlayer.Count <= 0)
            {
                //EndPVPMode: Lose
                _pvpController.EndMatch(false);
            } else
            {
                _pvpController.CheckEndPVP();
            }

            // Switching back puts the unit on its own side's list again, so it is taken off.
            if (isHypnotize)
            {
                RemoveSummonerHyp();
                (isEnemy ? gameManager.listPVPEnemy : gameManager.listPVPPlayer).Remove(gameObject);
            }
        }

        // Raised after the list updates, so every attacker subscribed through OnTargetDeath drops
        // this unit.
        if (OnKilled != null)
            OnKilled();

        // Also stops ctHypnotize, so the timed switch-back of a hypnotized unit never runs after
        // death.
        ResetAllEffect();

        // Each listed ID raises an event keyed by its own ID; any other ID raises none.
        switch (selfID)
        {
            case EnumID.SoldierID.ID_61001:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_61001);
                break;
            case EnumID.SoldierID.ID_61002:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_61002);
                break;
            case EnumID.SoldierID.ID_61003:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_61003);
                break;
            case EnumID.SoldierID.ID_61004:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_61004);
                break;
            case EnumID.SoldierID.ID_61005:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_61005);
                break;
            case EnumID.SoldierID.ID_62001:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_62001);
                break;
            case EnumID.SoldierID.ID_62002:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_62002);
                break;
            case EnumID.SoldierID.ID_62003:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_62003);
                break;
            case EnumID.SoldierID.ID_62004:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_62004);
                break;
            case EnumID.SoldierID.ID_62005:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_62005);
                break;
            case EnumID.SoldierID.ID_63001:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_63001);
                break;
            case EnumID.SoldierID.ID_63002:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_63002);
                break;
            case EnumID.SoldierID.ID_63003:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_63003);
                break;
            case EnumID.SoldierID.ID_63004:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_63004);
                break;
            case EnumID.SoldierID.ID_63005:
                EventManager.TriggerEvent(EnumID.SoldierID.ID_63005);
                break;
        }
    }

    #endregion _HANDLE_STATE_ACTION_

    /// <summary>
    /// Checking right target and attack target
    /// </summary>
    public bool RaycastChecking()
    {
        // Returns true only when the current target's collider lies inside a circle of atkRange on
        // the opponent layer. An empty scan or a null target gives false. The scan builds a new
        // array on each call.
        bool targetInRange = false;

        // Uses the unit's own transform rather than selfTransform, so it also works before Start
        // finishes.
        Collider2D[] hitObjects = Physics2D.OverlapCircleAll(transform.position, atkRange, 1 << LayerMask.NameToLayer(_nameLayerMask));

        for (int i = 0; i < hitObjects.Length; i++)
        {
            if (hitObjects[i].gameObject == target)
            {
                targetInRange = true;
                break;
            }
        }

        return targetInRange;
    }

    /// <summary>
    /// Find the target to destroy.
    /// </summary>
    public virtual void TargetFinding()
    {
        // Runs only while the unit has no target and no animation is playing. In the campaign it
        // heads for the enemy camp; in PVP after the match starts it takes the first object on the
        // opposing list. It always switches to Chasing; if nothing was assigned and target is
        // null, ChasingState sends the unit back to Standing on the next frame.
        if (!hasTarget && !isAnimationRunning)
        {
            if (!GameStatic.isPVPMode)
            {
                target = gameManager._campB;
                goal = gameManager.campBPos;
            }
            else
            {
                // Before the match starts in PVP, target and goal keep their previous values.
                if (PVPController.isStart)
                {
                    if (isEnemy)
                    {
                        if (gameManager.listPVPPlayer != null)
                        {
                            if (gameManager.listPVPPlayer.Count > 0)
                            {
                                if (gameManager.listPVPPlayer[0] != null)
                                {
                                    target = gameManager.listPVPPlayer[0];
                                    goal = gameManager.listPVPPlayer[0].transform.position;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (gameManager.listPVPEnemy != null)
                        {
                            if (gameManager.listPVPEnemy.Count > 0)
                            {
                                if (gameManager.listPVPEnemy[0] != null)
                                {
                                    target = gameManager.listPVPEnemy[0];
                                    goal = gameManager.listPVPEnemy[0].transform.position;
                                }
                            }
                        }
                    }
                }
            }

            // The chosen object is only a destination. ChasingState may replace it with any nearer
            // opponent found by its scan.
            typeTarget = 1;
            currentState = State.Chasing;
        }
    }

    /// <summary>
    /// States:
    /// - Standing: The charactar is stand
    /// </summary>
    private void StandingState()
    {
        // Stops and idles, then tries to pick a target. Standing calls this on every frame until
        // TargetFinding moves the unit to Chasing.
        navAgent.Stop();

        animator.SetBool("run", false);

        ///Find enemy in list => set the target game object if any possible
        TargetFinding();
    }

    #region _CHASING_STATE_

    #region _CHASING_CALLBACK_FEATURES_

    /// <summary>
    /// Check for nearby targets based on priority
    /// </summary>
    /// <param name="listTarget"></param>
    private void CheckTarget(Collider2D[] listTarget)
    {
        // Picks the collider nearest to the unit, keeping the earliest one on ties; index 0 seeds
        // the minimum and the loop recompares it harmlessly. It then moves the OnTargetDeath
        // subscription from the old target component to the new one, so only one target at a time
        // can reset this unit. In the campaign the chosen object must carry a MonsterBase.
        target = listTarget[0].gameObject;
        float minDistance = Vector2.Distance(transform.position, listTarget[0].transform.position);

        for (int i = 0; i < listTarget.Length; i++)
        {
            if (Vector2.Distance(transform.position, listTarget[i].transform.position) < minDistance)
            {
                target = listTarget[i].gameObject;
                minDistance = Vector2.Distance(transform.position, listTarget[i].transform.position);
            }
        }

        // A camp target gets a goal one unit left of it with a random vertical offset between -1
        // and 0.4, so a camp at (20, 3) gives a goal between (19, 2) and (19, 3.4).
        if (target.CompareTag("CampB"))
        {
            typeTarget = 1;
            goal = target.transform.position + new Vector3(-1, UnityEngine.Random.Range(-1f, 0.4f));
        }
        else
        {
            typeTarget = 0;
        }

        if (!GameStatic.isPVPMode)
        {
            if (monsterBase != null) monsterBase.OnKilled -= OnTargetDeath;
            monsterBase = target.GetComponent<MonsterBase>();

            monsterBase.OnKilled -= OnTargetDeath;
            monsterBase.OnKilled += OnTargetDeath;
        } else
        {
            if (PVPController.isStart)
            {
                // In PVP the old subscription is removed first and the new one added only when the
                // new object has a SoldierBase.
                if (_soldierBase != null) _soldierBase.OnKilled -= OnTargetDeath;
                _soldierBase = target.GetComponent<SoldierBase>();

                if(_soldierBase != null)
                {
                    _soldierBase.OnKilled -= OnTargetDeath;
                    _soldierBase.OnKilled += OnTargetDeath;
                }
            }
        }
    }

    #endregion _CHASING_CALLBACK_FEATURES_

    /// <summary>
    /// States:
    /// - Chasing: Run towards the target
    /// - Attacking: Attack the enemy
    /// </summary>
    private void ChasingState()
    {
        // Each frame it scans a fixed 3-unit circle, independent of atkRange, for opponents. If
        // any are found it retargets to the nearest and walks beside it; otherwise it walks toward
        // goal. It then faces the direction of motion and, if the target is now in range, switches
        // to Attacking.
        if (target == null)
        {
            currentState = State.Standing;
            return;
        }

        animator.SetBool("run", true);

        //Find the enemy units or soldier to battle.
        Collider2D[] hitObjects = Physics2D.OverlapCircleAll(transform.position, 3f, 1 << LayerMask.NameToLayer(_nameLayerMask));

        //Checking list right target and move to attack, if it's have not => back to continue moving
        if (hitObjects.Length > 0)
        {
            // Any opponent inside the scan replaces the target chosen by TargetFinding.
            CheckTarget(hitObjects);

            // The destination sits atkRange/1.5 along x from the target, past it when the target
            // lies to the left. With atkRange 3, a target at x 10 left of a unit at x 12 gives
            // destination x 8.
            if(target.transform.position.x < transform.position.x)
            {
                navAgent.SetDestination(new Vector2(target.transform.position.x - (atkRange / 1.5f), target.transform.position.y));
            }
            else
            {
                navAgent.SetDestination(new Vector2(target.transform.position.x + (atkRange / 1.5f), target.transform.position.y));
            }

            // Avoidance is turned off while closing on an enemy so neighbours do not push the unit
            // off its spot.
            navAgent.lookAheadDistance = 0;
            navAgent.avoidRadius = 0;
        }
        else
        {
            // A new path is set only when the agent has none, so the walk toward goal is not
            // re-planned every frame. Random look-ahead and avoidance between 0.05 and 0.25 spread
            // a group of units apart.
            if (!navAgent.hasPath)
            {
                if (goal.x < transform.position.x)
                {
                    navAgent.SetDestination(new Vector2(goal.x - (atkRange / 1.5f), goal.y));
                }
                else
                {
                    navAgent.SetDestination(new Vector2(goal.x + (atkRange / 1.5f), goal.y));
                }

                navAgent.lookAheadDistance = UnityEngine.Random.Range(0.05f, 0.25f);
                navAgent.avoidRadius = UnityEngine.Random.Range(0.05f, 0.25f);
            }
        }

        //Rotation for troop.
        if (navAgent.movingDirection.x < 0 && !isFacing)
        {
            // Moving left while facing right, or right while facing left, flips the sprite. A zero
            // x component leaves the facing unchanged.
            Flip();
        }
        else if (navAgent.movingDirection.x > 0 && isFacing)
        {
            Flip();
        }

        // (Re)-Calculate the path if needed
        if (!hasTarget)
        {
            // Once the target is in range the unit stops, zeroes avoidance and attacks from the
            // next frame.
            if (RaycastChecking())
            {
                hasTarget = true;
                navAgent.Stop();
                navAgent.avoidRadius = 0;
                navAgent.lookAheadDistance = 0;
                currentState = State.Attacking;
            }
            else
            {
                timeRefreshFinding += Time.deltaTime;

                // After more than 3 seconds without reaching range, the timer restarts and a fresh
                // search runs. Because the timer is zeroed inside the loop, it runs at most once
                // per frame.
                while (timeRefreshFinding > 3f)
                {
                    timeRefreshFinding = 0f;

                    target = null;
                    monsterBase = null;

                    if (GameStatic.isPVPMode)
                    {
                        _soldierBase = null;
                    }

                    TargetFinding();
                }
            }
        }
    }

    #endregion _CHASING_STATE_

    #region _ATTACKING_STATE_

    /// <summary>
    /// States:
    /// - Attack: Attack the enemy
    /// </summary>
    private void AttackingState()
    {
        // While an animation plays, the unit keeps its target and timer untouched. Otherwise it
        // holds position, keeps facing, drops a target that left range, and on every atkSpeed
        // interval chooses a normal or special attack.
        if (isAnimationRunning)
            return;

        if (target == null)
        {
            currentState = State.Standing;
            return;
        }

        // Setting the destination to its own position halts the agent without clearing the target.
        animator.SetBool("run", false);

        navAgent.SetDestination(selfTransform.position);

        if (target != null)
        {
            if (navAgent.movingDirection.x < 0 && !isFacing)
            {
                Flip();
            }
            else if (navAgent.movingDirection.x > 0 && isFacing)
            {
                Flip();
            }

            // Leaving range calls NullTarget. target is then null, so every attack branch below is
            // skipped for the rest of the frame.
            if (!RaycastChecking())
            {
                NullTarget();
            }
        }

        // With atkSpeed 1.2, an attack is chosen on the first frame the timer passes 1.2. The
        // timer then restarts at 0 and any overshoot is dropped.
        timeUpdate += Time.deltaTime;

        if (timeUpdate > atkSpeed)
        {
            timeUpdate = 0;

            // Three cases. Units without a skill always attack normally, units whose skill is
            // cooling down attack normally, and units whose skill is ready use the special attack.
            // In PVP each case first requires the target to carry a tag different from the unit's
            // own; a same-tag target, such as one switched by hypnosis, is dropped instead.
            if (cdSkill <= 0)
            {
                if (target != null)
                {
                    if (GameStatic.isPVPMode)
                    {
                        if (PVPController.isStart)
                        {
                            if (_soldierBase != null)
                            {
                                if (_soldierBase.tag != selfTag)
                                {
                                    isSpecialAtk = false;
                                    ManualAttack();
                                }
                                else
                                {
                                    NullTarget();
                                }
                            }
                        }
                    }
                    else
                    {
                        isSpecialAtk = false;
                        ManualAttack();
                    }
                }
            }
            else
            {
                if (timeElapsed < cdSkill)
                {
                    if (target != null)
                    {
                        if (GameStatic.isPVPMode)
                        {
                            if (PVPController.isStart)
                            {
                                if (_soldierBase != null)
                                {
                                    if (_soldierBase.tag != selfTag)
                                    {
                                        isSpecialAtk = false;
                                        ManualAttack();
                                    }
                                    else
                                    {
                                        NullTarget();
                                    }
                                }
                            }
                        }
                        else
                        {
                            isSpecialAtk = false;
                            ManualAttack();
                        }
                    }
                }
                else
                {
                    if (target != null)
                    {
                        // Set before the tower check, so a normal attack chosen against a tower
                        // also restarts the skill cooldown when its animation ends.
                        isSpecialAtk = true;

                        if (GameStatic.isPVPMode)
                        {
                            if (PVPController.isStart)
                            {
                                if (_soldierBase != null)
                                {
                                    if (_soldierBase.tag != selfTag)
                                    {
                                        SpecialAttack();
                                    }
                                    else
                                    {
                                        NullTarget();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // In the campaign, a special attack is used only against a MonsterBase
                            // that is not a tower; towers and targets without a MonsterBase get a
                            // normal attack.
                            if (monsterBase != null && !monsterBase.isTower)
                            {
                                SpecialAttack();
                            }
                            else
                            {
                                ManualAttack();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses an animator trigger by ID, and the clip's events then deliver the hit. Three
    /// patterns occur: a fixed atk1; a coin flip, where a RandomUtils.Choose(50, 50) result of 0 or
    /// a roll under 50 picks atk1; and a distance test against one fifth of atkRange. IDs without a
    /// case set no trigger. The distance cases read target.transform, so they rely on target being
    /// non-null, which AttackingState checks before calling.
    /// </summary>
    private void ManualAttack()
    {
        switch (selfID)
        {
            case EnumID.SoldierID.ID_50001:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_51001:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_51002:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_51003:
                // A Choose result of 0 selects atk1 and any other result selects atk2.
                if (RandomUtils.Choose(50, 50) == 0)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_51004:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_51005:
                // With atkRange 5 the threshold is 1. For this group a target farther than 1 gets
                // atk1 and a closer one gets atk2.
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_51006:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_51007:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_51008:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_52001:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_52002:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_52003:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_52004:
                // This group maps the other way round: a distant target gets atk2 and a close one
                // atk1.
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk2");
                }
                else
                {
                    animator.SetTrigger("atk1");
                }
                break;
            case EnumID.SoldierID.ID_52005:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk2");
                }
                else
                {
                    animator.SetTrigger("atk1");
                }
                break;
            case EnumID.SoldierID.ID_52006:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk2");
                }
                else
                {
                    animator.SetTrigger("atk1");
                }
                break;
            case EnumID.SoldierID.ID_52007:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk2");
                }
                else
                {
                    animator.SetTrigger("atk1");
                }
                break;
            case EnumID.SoldierID.ID_52008:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk2");
                }
                else
                {
                    animator.SetTrigger("atk1");
                }
                break;
            case EnumID.SoldierID.ID_53001:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_53002:
                if (RandomUtils.Choose(50, 50) == 0)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_53003:
                if (RandomUtils.Choose(50, 50) == 0)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_53004:
                if (RandomUtils.Choose(50, 50) == 0)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_53005:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk2");
                }
                else
                {
                    animator.SetTrigger("atk1");
                }
                break;
            case EnumID.SoldierID.ID_53006:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk2");
                }
                else
                {
                    animator.SetTrigger("atk1");
                }
                break;
            case EnumID.SoldierID.ID_53007:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk2");
                }
                else
                {
                    animator.SetTrigger("atk1");
                }
                break;
            case EnumID.SoldierID.ID_53008:
                if (RandomUtils.Choose(50, 50) == 0)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_61001:
                if (RandomUtils.Choose(50, 50) == 0)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_61002:
                if (RandomUtils.Choose(50, 50) == 0)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_61003:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_61004:
                // Range(0, 100) returns 0 to 99, so the 50 values below 50 choose atk1 and the
                // other 50 choose atk2.
                if (UnityEngine.Random.Range(0,100) < 50)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_61005:
                // With isGodFire set, this ID always uses atk3.
                if (!isGodFire)
                {
                    if (UnityEngine.Random.Range(0, 100) < 50)
                    {
                        animator.SetTrigger("atk1");
                    }
                    else
                    {
                        animator.SetTrigger("atk2");
                    }
                }
                else
                {
                    animator.SetTrigger("atk3");
                }
                break;
            case EnumID.SoldierID.ID_61016:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_61020:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_62001:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_62002:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk2");
                }
                else
                {
                    animator.SetTrigger("atk1");
                }
                break;
            case EnumID.SoldierID.ID_62003:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_62004:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk2");
                }
                else
                {
                    animator.SetTrigger("atk1");
                }
                break;
            case EnumID.SoldierID.ID_62005:
                if (RandomUtils.Choose(50, 50) == 0)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_62006:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_62007:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_62008:
                animator.SetTrigger("atk1");
                break;
            case EnumID.SoldierID.ID_63001:
                if (RandomUtils.Choose(50, 50) == 0)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_63002:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk2");
                }
                else
                {
                    animator.SetTrigger("atk1");
                }
                break;
            case EnumID.SoldierID.ID_63003:
                if (RandomUtils.Choose(50, 50) == 0)
                {
                    animator.SetTrigger("atk1");
                }
                else
                {
                    animator.SetTrigger("atk2");
                }
                break;
            case EnumID.SoldierID.ID_63004:
                if (Vector2.Distance(selfTransform.position, target.transform.position) > atkRange * 0.2f)
                {
                    animator.SetTrigger("atk2");
                }
                else
                {
                    animator.SetTrigger("atk1");
                }
                break;
            case EnumID.SoldierID.ID_63005:
                animator.SetTrigger("atk1");
                break;
        }
    }

    /// <summary>
    /// Sets the skill1 trigger for the IDs that have one. IDs with an empty case, and IDs not
    /// listed, start no animation, so isAnimationRunning stays false and AttackingState can try
    /// again on its next interval.
    /// </summary>
    private void SpecialAttack()
    {
        switch (selfID)
        {
            case EnumID.SoldierID.ID_50001:
                break;
            case EnumID.SoldierID.ID_51001:
                break;
            case EnumID.SoldierID.ID_51002:
                break;
            case EnumID.SoldierID.ID_51003:
                break;
            case EnumID.SoldierID.ID_51004:
                break;
            case EnumID.SoldierID.ID_51005:
                break;
            case EnumID.SoldierID.ID_51006:
                break;
            case EnumID.SoldierID.ID_51007:
                break;
            case EnumID.SoldierID.ID_51008:
                break;
            case EnumID.SoldierID.ID_52001:
                break;
            case EnumID.SoldierID.ID_52002:
                break;
            case EnumID.SoldierID.ID_52003:
                break;
            case EnumID.SoldierID.ID_52004:
                break;
            case EnumID.SoldierID.ID_52005:
                break;
            case EnumID.SoldierID.ID_52006:
                break;
            case EnumID.SoldierID.ID_52007:
                break;
            case EnumID.SoldierID.ID_52008:
                break;
            case EnumID.SoldierID.ID_53001:
                break;
            case EnumID.SoldierID.ID_53002:
                break;
            case EnumID.SoldierID.ID_53003:
                break;
            case EnumID.SoldierID.ID_53004:
                break;
            case EnumID.SoldierID.ID_53005:
                break;
            case EnumID.SoldierID.ID_53006:
                break;
            case EnumID.SoldierID.ID_53007:
                break;
            case EnumID.SoldierID.ID_53008:
                break;
            case EnumID.SoldierID.ID_61001:
                animator.SetTrigger("skill1");
                break;
            case EnumID.SoldierID.ID_61003:
                animator.SetTrigger("skill1");
                break;
            case EnumID.SoldierID.ID_61004:
                // && binds tighter than ||, so the skill plays when the campaign target and its
                // MonsterBase are both set, or in PVP when a SoldierBase target is set.
                if (soldier.target != null && soldier.monsterBase != null || (GameStatic.isPVPMode && soldier._soldierBase != null))
                {
                    animator.SetTrigger("skill1");
                }
                break;
            case EnumID.SoldierID.ID_61005:
                animator.SetTrigger("skill1");
                break;
            case EnumID.SoldierID.ID_62001:
                animator.SetTrigger("skill1");
                break;
            case EnumID.SoldierID.ID_62002:
                animator.SetTrigger("skill1");
                break;
            case EnumID.SoldierID.ID_62004:
                animator.SetTrigger("skill1");
                break;
            case EnumID.SoldierID.ID_62005:
                animator.SetTrigger("skill1");
                break;
            case EnumID.SoldierID.ID_63001:
                animator.SetTrigger("skill1");
                break;
            case EnumID.SoldierID.ID_63002:
                animator.SetTrigger("skill1");
                break;
            case EnumID.SoldierID.ID_63003:
                animator.SetTrigger("skill1");
                break;
            case EnumID.SoldierID.ID_63004:
                animator.SetTrigger("skill1");
                break;
            case EnumID.SoldierID.ID_63005:
                animator.SetTrigger("skill1");
                break;
        }
    }

    /// <summary>
    /// Triggle functions
    /// </summary>
    private void TriggerAttack1()
    {
        // Animation event for the atk1 clip; the five methods after it share the same order. Life
        // steal first heals half of atk, rounded to the nearest int with halves going to the even
        // neighbour, so atk 45 heals 22. A reflecting PVP target is then told to reflect atkMax
        // back at this unit, and only after that does the hit go through IAttack, followed by the
        // sound.
        if (isLifeSteal)
        {
            iHealth.AdditionHealth(Mathf.RoundToInt(atk * .5f));
        }

        if(_soldierBase != null)
        {
            if (_soldierBase.isReflect)
            {
                _soldierBase.ReflectDamage(gameObject, atkMax);
            }
        }

        iAttack.Attack1();
        SoundManager.Play("MeleeAttackSFX");
    }

    /// <summary>
    /// Same sequence as TriggerAttack1, ending in IAttack.Attack2.
    /// </summary>
    private void TriggerAttack2()
    {
        if (isLifeSteal)
        {
            iHealth.AdditionHealth(Mathf.RoundToInt(atk * .5f));
        }

        if (_soldierBase != null)
        {
            if (_soldierBase.isReflect)
            {
                _soldierBase.ReflectDamage(gameObject, atkMax);
            }
        }

        iAttack.Attack2();
        SoundManager.Play("MeleeAttackSFX");
    }

    /// <summary>
    /// Same sequence as TriggerAttack1, ending in IAttack.Attack3.
    /// </summary>
    private void TriggerAttack3()
    {
        if (isLifeSteal)
        {
            iHealth.AdditionHealth(Mathf.RoundToInt(atk * .5f));
        }

        if (_soldierBase != null)
        {
            if (_soldierBase.isReflect)
            {
                _soldierBase.ReflectDamage(gameObject, atkMax);
            }
        }

        iAttack.Attack3();
        SoundManager.Play("MeleeAttackSFX");
    }

    /// <summary>
    /// Same sequence, ending in IAttack.Skill1; the sound played is the melee one here too.
    /// </summary>
    private void TriggerSkill1()
    {
        if (isLifeSteal)
        {
            iHealth.AdditionHealth(Mathf.RoundToInt(atk * .5f));
        }

        if (_soldierBase != null)
        {
            if (_soldierBase.isReflect)
            {
                _soldierBase.ReflectDamage(gameObject, atkMax);
            }
        }

        iAttack.Skill1();
        SoundManager.Play("MeleeAttackSFX");
    }

    /// <summary>
    /// Same sequence, ending in IAttack.Skill2.
    /// </summary>
    private void TriggerSkill2()
    {
        if (isLifeSteal)
        {
            iHealth.AdditionHealth(Mathf.RoundToInt(atk * .5f));
        }

        if (_soldierBase != null)
        {
            if (_soldierBase.isReflect)
            {
                _soldierBase.ReflectDamage(gameObject, atkMax);
            }
        }

        iAttack.Skill2();
        SoundManager.Play("MeleeAttackSFX");
    }

    /// <summary>
    /// Same sequence, ending in IAttack.Skill3.
    /// </summary>
    private void TriggerSkill3()
    {
        if (isLifeSteal)
        {
            iHealth.AdditionHealth(Mathf.RoundToInt(atk * .5f));
        }

        if (_soldierBase != null)
        {
            if (_soldierBase.isReflect)
            {
                _soldierBase.ReflectDamage(gameObject, atkMax);
            }
        }

        iAttack.Skill3();
        SoundManager.Play("MeleeAttackSFX");
    }

    /// <summary>
    /// Event Attack: This is the event of attack.
    /// </summary>
    private void EventAttack()
    {
        // Alternative animation event that picks the hit from probIndex. It returns without doing
        // anything unless the target and the component for the current mode are both set.
        // probIndex 2.7 truncates to 2 and calls Attack3; values outside 0 to 5 call no attack,
        // but the heal and reflect steps still run.
        if (GameStatic.isPVPMode)
        {
            if (target == null || _soldierBase == null)
            {
                return;
            }
        }
        else
        {
            if (target == null || monsterBase == null)
            {
                return;
            }
        }

        switch ((int)probIndex)
        {
            case 0:
                iAttack.Attack1();
                break;

            case 1:
                iAttack.Attack2();
                break;

            case 2:
                iAttack.Attack3();
                break;

            case 3:
                iAttack.Skill1();
                break;

            case 4:
                iAttack.Skill2();
                break;

            case 5:
                iAttack.Skill3();
                break;
        }

        // While RecoverHp() is active, each hit from this event shows a 100 HP text and heals 100.
        if (isRecoverHp)
        {
            GameManager.Instance.CreateTextHP(centerPoint, 100);
            iHealth.AdditionHealth(100);
        }

        if(_soldierBase != null)
        {
            if (_soldierBase.isReflect)
            {
                _soldierBase.ReflectDamage(gameObject, atkMax);
            }
        }
    }

    #endregion _ATTACKING_STATE_

    /// <summary>
    /// Event Dead Complete: This is a event when dead animation finish. The game will harder this object after complete the animation.
    /// </summary>
    protected virtual void EventDeadComplete(int destroyGameObject)
    {
        // Receives an int from the death animation event. A value of 0 calls the class's own
        // parameterless Destroy, and any other value removes the GameObject with Unity's
        // Object.Destroy.
        if (destroyGameObject == 0)
        {
            Destroy();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The event execute when the target is dead, so it make system update new target.
    /// </summary>
    private void OnTargetDeath()
    {
        // Subscribed to the target's OnKilled. It clears the target and restores avoidance like
        // NullTarget, but leaves the agent running until StandingState stops it on the next frame.
        target = null;
        monsterBase = null;
        if (GameStatic.isPVPMode)
        {
            _soldierBase = null;
        }
        hasTarget = false;
        navAgent.avoidRadius = _avoidRadius;
        navAgent.lookAheadDistance = _lookAheadDistance;
        currentState = State.Standing;
    }

    /// <summary>
    /// Calculate distance beetween rays to checking hit object.
    /// </summary>
    public void calculateDistanceBetweenRays()
    {
        // Uses the absolute local scale, so a flipped transform still gives positive sizes. A
        // collider height of 1.2 gives useableHeight 2.4 and a ray spacing of 1.2 / 4 = 0.3.
        // useableHeight also sizes the poison, life steal and armor break effects and places the
        // silence marker.
        float boxColliderHeight = boxCollider.size.y * Mathf.Abs(transform.localScale.y);
        float boxColliderWidth = boxCollider.size.x * Mathf.Abs(transform.localScale.x);

        useableHeight = (boxColliderHeight) * 2;
        useableWidth = (boxColliderWidth) * 2;

        verticalDistanceBetweenRays = (boxColliderHeight) / (this.totalVerticalRays - 1);
    }

    /// <summary>
    /// Before Start sets selfTransform, this falls back to the plain transform position without the
    /// vertical offset.
    /// </summary>
    public override Vector2 centerPoint  //this point is base on usable height, not really center point
    {
        get
        {
            if (selfTransform != null)
            {
                return new Vector2(selfTransform.position.x, selfTransform.position.y + verticalDistanceBetweenRays);
            }
            else
            {
                return transform.position;
            }
        }
    } 

    /// <summary>
    /// Because of the Conditional attribute, calls to this method are compiled out unless
    /// DEBUG_RAYS is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_RAYS")]
    void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
        Debug.DrawRay(start, dir, color);
    }

    #region _SUPPORT_SKILL_SPELL_

    /// <summary>
    /// For 8 seconds it doubles animation speed, look-ahead and top speed, and halves the attack
    /// interval, so atkSpeed 1.2 becomes 0.6. When it ends, maxSpeed is set back to moveSpeed
    /// rather than halved, and the effect object is released.
    /// </summary>
    public override void SpeedUp()
    {
        if (isDead || ctSpeedUp != null)
            return;

        animator.speed *= 2;
        navAgent.lookAheadDistance *= 2;
        navAgent.maxSpeed *= 2;
        atkSpeed /= 2;

        objSpeedUp = PoolManager.instance.ReuseObject(gameManager.effectSpeedUp, selfTransform.position, Quaternion.identity);
        objSpeedUp.transform.parent = selfTransform;

        ctSpeedUp = StartCoroutine(CoroutineUtils.WaitSeconds(8f, () => {
            animator.speed /= 2;
            navAgent.lookAheadDistance /= 2;
            navAgent.maxSpeed = moveSpeed;
            atkSpeed *= 2;
            ctSpeedUp = null;
            if (objSpeedUp != null)
            {
                objSpeedUp.GetComponent<IReusable>().Destroy();
                objSpeedUp = null;
            }
        }));
    }

    /// <summary>
    /// Doubles animation speed and armor and halves the attack interval for the given time. Armor
    /// is restored by integer halving, so 7 becomes 14 and then 7 again. It shows the same effect
    /// prefab as SpeedUp.
    /// </summary>
    public override void BuffDragon(float time)
    {
        if (isDead || ctBuffDragon != null)
            return;

        animator.speed *= 2;
        atkSpeed /= 2;
        armor *= 2;

        objBuffDragon = PoolManager.instance.ReuseObject(gameManager.effectSpeedUp, selfTransform.position, Quaternion.identity);
        objBuffDragon.transform.parent = selfTransform;

        ctBuffDragon = StartCoroutine(CoroutineUtils.WaitSeconds(time, () => {
            animator.speed /= 2;
            atkSpeed *= 2;
            armor = armor / 2;
            ctBuffDragon = null;
            if (objBuffDragon != null)
            {
                objBuffDragon.GetComponent<IReusable>().Destroy();
                objBuffDragon = null;
            }
        }));
    }

    /// <summary>
    /// Doubles atkMin and atkMax for 8 seconds and halves them afterwards, so 15 goes to 30 and
    /// back to 15. atk itself, which life steal uses, is unchanged.
    /// </summary>
    public override void Wrath()
    {
        if (isDead || ctWrath != null)
            return;

        objWrath = PoolManager.instance.ReuseObject(gameManager.effectWrath, centerPoint, Quaternion.identity);
        objWrath.transform.parent = selfTransform;

        atkMin *= 2;
        atkMax *= 2;

        ctWrath = StartCoroutine(CoroutineUtils.WaitSeconds(8f, () => {
            atkMin /= 2;
            atkMax /= 2;
            ctWrath = null;
            if (objWrath != null)
            {
                objWrath.GetComponent<IReusable>().Destroy();
                objWrath = null;
            }
        }));
    }

    #endregion _SUPPORT_SKILL_SPELL_

    /// <summary>
    /// Sets the flag EventAttack checks for 10 seconds. It shares ctRecoverHp with the
    /// three-argument overload, so either one blocks the other while running.
    /// </summary>
    public override void RecoverHp()
    {
        if (isDead || ctRecoverHp != null)
            return;

        isRecoverHp = true;

        ctRecoverHp = StartCoroutine(CoroutineUtils.WaitSeconds(10f, () => {
            ctRecoverHp = null;
            isRecoverHp = false;
        }));
    }

    /// <summary>
    /// Freezes animation and movement, and Update skips the state loop while isLock is set. Block
    /// and unblock events bracket the duration, and on expiry the animator speed returns to 1 and
    /// maxSpeed to moveSpeed.
    /// </summary>
    public override void Lock(float time)
    {
        if (isDead || ctLock != null)
            return;

        isLock = true;

        animator.speed = 0;
        navAgent.maxSpeed = 0;

        EventManager.TriggerEvent(EventID.Player.SKILL_BLOCK);

        ctLock = StartCoroutine(CoroutineUtils.WaitSeconds(time, () => {
            isLock = false;

            EventManager.TriggerEvent(EventID.Player.SKILL_UNBLOCK);

            if (ctLock != null)
            {
                StopCoroutine(ctLock);
                animator.speed = 1;
                navAgent.maxSpeed = moveSpeed;
                ctLock = null;
            }
        }));
    }

    /// <summary>
    /// Halves animation speed, look-ahead and top speed for 3 seconds. The effect is scaled to face
    /// the unit's direction and parented to the visual root so it flips with the sprite.
    /// </summary>
    public override void Slow()
    {
        if (isDead || ctSlow != null)
            return;

        Vector2 direction = isFacing ? Vector2.right : -Vector2.right;

        objSlow = gameManager.addSlowEffect(selfTransform);
        objSlow.transform.localScale = new Vector3(direction.x, 1f, 1f);
        objSlow.transform.parent = rootMotion.transform;

        animator.speed /= 2;
        navAgent.lookAheadDistance /= 2;
        navAgent.maxSpeed /= 2;

        ctSlow = StartCoroutine(CoroutineUtils.WaitSeconds(3f, () =>
        {
            animator.speed *= 2;
            navAgent.lookAheadDistance *= 2;
            navAgent.maxSpeed = moveSpeed;
            ctSlow = null;

            objSlow.GetComponent<IReusable>().Destroy();
            objSlow = null;
        }));
    }

    /// <summary>
    /// Halves armor with integer division for the given time, so 9 becomes 4, then restores the
    /// saved 9 rather than doubling. Restoring the saved value also discards any armor change made
    /// while it lasts. Armor of 0 or less skips the effect.
    /// </summary>
    public override void ArmorBreaking(float time)
    {
        if (isDead || ctArmorBreaking != null)
            return;

        if (armor <= 0)
            return;

        objArmorBreaking = gameManager.addArmorBreakingEffect(selfTransform.position);
        objArmorBreaking.transform.localScale = new Vector3(useableHeight, useableHeight, 1);

        int _armor = armor;

        armor /= 2;

        ctArmorBreaking = StartCoroutine(CoroutineUtils.WaitSeconds(time, () =>
        {
            armor = _armor;
            ctArmorBreaking = null;
            objArmorBreaking = null;
        }));
    }

    /// <summary>
    /// On each tick of CoroutineUtils.Blink, applies health as damage while the unit lives, then
    /// releases the poison effect when the blink finishes.
    /// </summary>
    public override void Poison(float health)
    {
        if (isDead || ctPoison != null)
            return;

        objPoison = PoolManager.instance.ReuseObject(gameManager.effectPoison, selfTransform.position, Quaternion.identity);
        objPoison.transform.parent = selfTransform;
        objPoison.transform.localScale = new Vector3(useableHeight, useableHeight, 1);

        ctPoison = StartCoroutine(CoroutineUtils.Blink(3, 0.5f, result =>
        {
            if (!isDead)
            {
                iHealth.ApplyDamage(health);
            }
        }, () => {
            ctPoison = null;
            objPoison.GetComponent<IReusable>().Destroy();
            objPoison = null;
        }));
    }

    /// <summary>
    /// Stops animation and movement for the given time, then restores the animator speed to 1, the
    /// default look-ahead and moveSpeed. The stun marker is held only by the callback and is
    /// released there.
    /// </summary>
    public override void Stun(float time)
    {
        if (isDead || ctStun != null)
            return;

        GameObject stun = gameManager.addStunEffect(new Vector3(0, .5f, 0f), selfTransform);

        animator.speed = 0;
        navAgent.lookAheadDistance = 0;
        navAgent.maxSpeed = 0;

        ctStun = StartCoroutine(CoroutineUtils.WaitSeconds(time, () =>
        {
            animator.speed = 1;
            navAgent.lookAheadDistance = _lookAheadDistance;
            navAgent.maxSpeed = moveSpeed;
            stun.GetComponent<IReusable>().Destroy();
            ctStun = null;
        }));
    }

    /// <summary>
    /// For 15 seconds, each Trigger method heals half of atk before hitting.
    /// </summary>
    public override void LifeSteal()
    {
        if (isDead || ctLifeSteal != null)
            return;

        objLifeSteal = PoolManager.instance.ReuseObject(gameManager.effectLifeSteal, selfTransform.position, Quaternion.identity);
        objLifeSteal.transform.parent = selfTransform;
        objLifeSteal.transform.localScale = new Vector3(useableHeight, useableHeight, 1);

        isLifeSteal = true;

        ctLifeSteal = StartCoroutine(CoroutineUtils.WaitSeconds(15f, () => {
            isLifeSteal = false;
            ctLifeSteal = null;
            if (objLifeSteal != null)
            {
                objLifeSteal.GetComponent<IReusable>().Destroy();
                objLifeSteal = null;
            }
        }));
    }

    /// <summary>
    /// Moves this unit and its summoners to the opposing side for 10 seconds. It clears the target,
    /// switches tag, layer, target layer and PVP list membership through RemoveHypnotize, and on
    /// expiry sends everyone back through RemoveSummonerHyp. Dead stops the coroutine and does the
    /// switch-back itself.
    /// </summary>
    public override void Hypnotize()
    {
        if (ctHypnotize != null)
            return;

        if (isDead)
            return;

        isHypnotize = true;

        target = null;
        _soldierBase = null;
        hasTarget = false;
        currentState = State.Standing;

        // A player unit becomes a Monster-side unit (type 0); an enemy unit becomes a Soldier-side
        // unit (type 1).
        if (!isEnemy)
        {
            RemoveHypnotize(0, false);

            for(int i = 0; i < summoners.Count; i++)
            {
                if(summoners[i] != null && summoners[i].GetComponent<SoldierController>() != null)
                {
                    summoners[i].GetComponent<SoldierController>().RemoveHypnotize(0, false);
                }
            }
        }
        else
        {
            RemoveHypnotize(1, false);

            for (int i = 0; i < summoners.Count; i++)
            {
                if (summoners[i] != null && summoners[i].GetComponent<SoldierController>() != null)
                {
                    summoners[i].GetComponent<SoldierController>().RemoveHypnotize(1, false);
                }
            }
        }

        ctHypnotize = StartCoroutine(CoroutineUtils.WaitSeconds(10f, () => {
            isHypnotize = false;

            target = null;
            _soldierBase = null;
            hasTarget = false;
            currentState = State.Standing;

            RemoveSummonerHyp();

            ctHypnotize = null;
        }));
    }

    /// <summary>
    /// Returns this unit and its summoners to their home side: an enemy goes back to the Monster
    /// side (type 0), a player unit to the Soldier side (type 1).
    /// </summary>
    protected void RemoveSummonerHyp()
    {
        if (isEnemy)
        {
            RemoveHypnotize(0, true);

            for (int i = 0; i < summoners.Count; i++)
            {
                if (summoners[i] != null && summoners[i].GetComponent<SoldierController>() != null)
                {
                    summoners[i].GetComponent<SoldierController>().RemoveHypnotize(0, true);
                }
            }
        }
        else
        {
            RemoveHypnotize(1, true);

            for (int i = 0; i < summoners.Count; i++)
            {
                if (summoners[i] != null && summoners[i].GetComponent<SoldierController>() != null)
                {
                    summoners[i].GetComponent<SoldierController>().RemoveHypnotize(1, true);
                }
            }
        }
    }

    /// <summary>
    /// Type 0 gives the object the Monster tag and layer, points it at Soldier_Layer and moves it
    /// from the player list to the enemy list; type 1 does the reverse. List.Remove leaves the list
    /// unchanged when the object is absent, while Add always appends.
    /// </summary>
    public void RemoveHypnotize(int type, bool isBack)
    {
        if (type == 0)
        {
            gameObject.tag = "Monster";
            selfTag = "Monster";
            gameObject.layer = LayerMask.NameToLayer("Monster_Layer");
            GetComponent<SoldierController>()._nameLayerMask = "Soldier_Layer";
            GetComponent<SoldierController>().selfLayerMask = 1 << LayerMask.NameToLayer("Monster_Layer");

            if (isBack)
            {
                gameManager.listPVPPlayer.Remove(gameObject);
                gameManager.listPVPEnemy.Add(gameObject);
            } else
            {
                gameManager.listPVPPlayer.Remove(gameObject);
                gameManager.listPVPEnemy.Add(gameObject);
            }
        }
        else
        {
            gameObject.tag = "Soldier";
            selfTag = "Soldier";
            gameObject.layer = LayerMask.NameToLayer("Soldier_Layer");
            GetComponent<SoldierController>()._nameLayerMask = "Monster_Layer";
            GetComponent<SoldierController>().selfLayerMask = 1 << LayerMask.NameToLayer("Soldier_Layer");

            if (isBack)
            {
                gameManager.listPVPEnemy.Remove(gameObject);
                gameManager.listPVPPlayer.Add(gameObject);
            }
            else
            {
                gameManager.listPVPEnemy.Remove(gameObject);
                gameManager.listPVPPlayer.Add(gameObject);
            }
        }
    }

    /// <summary>
    /// Units flagged isUnit are immune. Otherwise it shows the silence marker above the unit for
    /// the given time and releases it afterwards.
    /// </summary>
    public override void Silent(float time)
    {
        if (isUnit)
            return;

        if (isDead || ctSilent != null)
            return;

        objSilent = gameManager.addSilentEffect(new Vector3(0, useableHeight, 0), selfTransform);

        ctSilent = StartCoroutine(CoroutineUtils.WaitSeconds(time, () =>
        {
            if (ctSilent != null)
            {
                StopCoroutine(ctSilent);
                ctSilent = null;
            }

            if (objSilent != null)
            {
                objSilent.GetComponent<IReusable>().Destroy();
                objSilent = null;
            }
        }));
    }

    /// <summary>
    /// Applies a stun for the same time, then moves the unit 0.02 along x on every Lerp step,
    /// toward +x when isDir is true.
    /// </summary>
    public override void PushAndStun(float time, bool isDir)
    {
        if (isDead || ctPushAndStun != null)
            return;

        Stun(time);

        ctPushAndStun = StartCoroutine(CoroutineUtils.Lerp(2f, 0, 0.25f, value =>
        {
            transform.position += new Vector3(isDir ? 0.02f : -0.02f, 0f, 0f);
        }, () => {
            ctPushAndStun = null;
        }));
    }

    /// <summary>
    /// Moves the unit along x from its starting position by the lerped value, toward +x when isDir
    /// is true, then applies Slow when the push finishes.
    /// </summary>
    public override void PushAndSlow(bool isDir)
    {
        if (ctPushAndSlow != null)
            return;

        if (isDead)
            return;

        Vector3 init = transform.position;

        ctPushAndSlow = StartCoroutine(CoroutineUtils.Lerp(0.5f, 0, 1f, value =>
        {
            transform.position = init + new Vector3(isDir ? value : - value, 0f, 0f);
        }, () => {
            Slow();
            ctPushAndSlow = null;
        }));
    }

    /// <summary>
    /// Heals hpPerTick on each Blink tick, then releases the effect. It is blocked while either
    /// RecoverHp overload is running.
    /// </summary>
    public override void RecoverHp(float time, float rate, int hpPerTick)
    {
        if (isDead || ctRecoverHp != null)
            return;

        objRecoverHp = PoolManager.instance.ReuseObject(gameManager.supportHpEffect, selfTransform.position, Quaternion.identity);
        objRecoverHp.transform.parent = selfTransform;

        ctRecoverHp = StartCoroutine(CoroutineUtils.Blink(time, rate, bValue =>
        {
            iHealth.AdditionHealth(hpPerTick);
        }, () => {
            if (objRecoverHp != null)
            {
                objRecoverHp.GetComponent<IReusable>().Destroy();
                objRecoverHp = null;
            }
            if (ctRecoverHp != null)
            {
                ctRecoverHp = null;
            }
        }));
    }

    /// <summary>
    /// Blocked while an earlier Mist is still running, so only one bonus is ever applied at a time.
    /// </summary>
    public override void Mist(int armorBonus, float time)
    {
        if (isDead || ctMist != null)
            return;

        // The same amount is removed again at the end.
        armor += armorBonus;

        ctMist = StartCoroutine(CoroutineUtils.WaitSeconds(time, () => {
            armor -= armorBonus;
            if (ctMist != null)
            {
                ctMist = null;
            }
        }));
    }

    /// <summary>
    /// Sets isImportal for the given time; ResetAllEffect clears it early.
    /// </summary>
    public override void Importal(float time)
    {
        if (isDead || ctImportal != null)
            return;

        isImportal = true;

        ctImportal = StartCoroutine(CoroutineUtils.WaitSeconds(time, () => {
            isImportal = false;
            ctImportal = null;
        }));
    }

    /// <summary>
    /// Roots the unit in place for the given time and deals damagePer on each tick while alive,
    /// when damagePer is positive. When it ends, moveSpeed is restored; the rope effect is released
    /// in ResetAllEffect.
    /// </summary>
    public override void Rope(float _time, float damagePer, GameObject effectRope)
    {
        if (ctRope != null)
            return;

        if (isDead)
            return;

        isRope = true;

        navAgent.maxSpeed = 0;

        objSnare = gameManager.AddRopeEffect(effectRope, Vector3.zero, selfTransform, _time);

        ctRope = StartCoroutine(CoroutineUtils.Blink(_time, 0.5f, result =>
        {
            if (!isDead && damagePer > 0)
            {
                iHealth.ApplyDamage(damagePer);
            }
        }, () => {
            isRope = false;
            navAgent.maxSpeed = moveSpeed;
            ctRope = null;
        }));
    }

    /// <summary>
    /// Releases every pooled effect object and stops every effect coroutine. Stopped coroutines
    /// never run their completion callbacks, so only the flags and animator speeds reset here
    /// return to normal. OnObjectReuse recomputes the remaining stats before calling it.
    /// </summary>
    protected void ResetAllEffect()
    {
        isStop = false;

        if (objPoison != null)
        {
            objPoison.GetComponent<IReusable>().Destroy();
            objPoison = null;
        }
        if (objSlow != null)
        {
            objSlow.GetComponent<IReusable>().Destroy();
            objSlow = null;
        }
        if (objSpeedUp != null)
        {
            objSpeedUp.GetComponent<IReusable>().Destroy();
            objSpeedUp = null;
        }
        if (objBuffDragon != null)
        {
            objBuffDragon.GetComponent<IReusable>().Destroy();
            objBuffDragon = null;
        }
        if (objWrath != null)
        {
            objWrath.GetComponent<IReusable>().Destroy();
            objWrath = null;
        }
        if (objRecoverHp != null)
        {
            objRecoverHp.GetComponent<IReusable>().Destroy();
            objRecoverHp = null;
        }
        if (objSnare != null)
        {
            objSnare.GetComponent<IReusable>().Destroy();
            objSnare = null;
        }
        if (objArmorBreaking != null)
        {
            objArmorBreaking = null;
        }

        #region _RESET_CORUTINE_

        if (ctRope != null)
        {
            StopCoroutine(ctRope);
            ctRope = null;
        }
        if (ctPoison != null)
        {
            StopCoroutine(ctPoison);
            ctPoison = null;
        }
        // Stun, push and lock leave the animator frozen or altered, and their callbacks will no
        // longer run, so the speed is set back to 1 here.
        if (ctStun != null)
        {
            StopCoroutine(ctStun);
            ctStun = null;
            animator.speed = 1;
        }
        if (ctPushAndStun != null)
        {
            StopCoroutine(ctPushAndStun);
            ctPushAndStun = null;
            animator.speed = 1;
        }
        if (ctPushAndSlow != null)
        {
            StopCoroutine(ctPushAndSlow);
            ctPushAndSlow = null;
            animator.speed = 1;
        }
        if (ctLock != null)
        {
            StopCoroutine(ctLock);
            ctLock = null;
            isLock = false;
            animator.speed = 1;
        }
        if (ctLifeSteal != null)
        {
            StopCoroutine(ctLifeSteal);
            ctLifeSteal = null;
            isLifeSteal = false;
        }
        if (ctArmorBreaking != null)
        {
            StopCoroutine(ctArmorBreaking);
            ctArmorBreaking = null;
        }
        if (ctWrath != null)
        {
            StopCoroutine(ctWrath);
            ctWrath = null;
        }
        if (ctSpeedUp != null)
        {
            StopCoroutine(ctSpeedUp);
            ctSpeedUp = null;
        }
        if (ctBuffDragon != null)
        {
            StopCoroutine(ctBuffDragon);
            ctBuffDragon = null;
        }
        if (ctImportal != null)
        {
            StopCoroutine(ctImportal);
            ctImportal = null;
            isImportal = false;
        }
        if (objLifeSteal != null)
        {
            objLifeSteal.GetComponent<IReusable>().Destroy();
            objLifeSteal = null;
        }
        if (objSilent != null)
        {
            objSilent.GetComponent<IReusable>().Destroy();
            objSilent = null;
        }
        if (ctSilent != null)
        {
            StopCoroutine(ctSilent);
            ctSilent = null;
        }
        if (ctSlow != null)
        {
            StopCoroutine(ctSlow);
            ctSlow = null;
        }
        if (ctRecoverHp != null)
        {
            StopCoroutine(ctRecoverHp);
            ctRecoverHp = null;
        }
        if (ctMist != null)
        {
            StopCoroutine(ctMist);
            ctMist = null;
        }
        if (ctHypnotize != null)
        {
            StopCoroutine(ctHypnotize);
            ctHypnotize = null;
        }

        #endregion
    }
}
