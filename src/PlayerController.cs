/*
 * Drives one hero unit: it works out the hero's stats, moves it with a PolyNav agent, picks
 * targets, attacks, casts skills and applies timed status effects. Awake caches components,
 * OnEnable subscribes to navigation and skill events, and Start builds the skill queue and calls
 * Initialize, which sets stats from the hero data, the level and a seed bonus. Each frame Update
 * handles game over, PVP auto-casting, regeneration and campaign clicks, then runs either
 * click-following or a Standing → Chasing → Attacking state machine. Attacks and skills are
 * started through animator triggers and bools, and their effects land in the animation events
 * EventAttack and EventSkill. Each status effect runs in a coroutine whose stored handle blocks a
 * second copy until it ends, and ResetAllEffect stops them on Initialize and on death.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Uses members that are not declared in this class but inherited from SoldierBase: selfTransform,
/// gameManager, isDead, the iAttack/iHealth/iEffect/iDeath references and the effect flags. It
/// overrides the base class's effect methods so each one also drives this hero's animator and nav
/// agent.
/// </summary>
public class PlayerController : SoldierBase
{
    /// <summary>
    /// While true, Update returns on its first line, so regeneration, input, the state machine and
    /// facing all freeze.
    /// </summary>
    [SerializeField] private bool isStop = false;
    [Header("___Components___")] public Animator animator;
    public BoxCollider2D boxCollider2D;
    public PolyNavAgent navAgent;
    public Transform RootMotion;
    public LayerMask selfLayerMask;
    public LayerMask layerMask;
    public LayerMask targetLayerMask;

    /// <summary>
    /// Chooses which of StandState, ChaseState or AttackState Update runs when the hero is not
    /// following a click.
    /// </summary>
    [SerializeField] protected State currentState = State.Standing;
    /// <summary>
    /// Source of base stats, ranges and attack weights. Initialize and Start read it, and so does
    /// every line that resets atkRange.
    /// </summary>
    [SerializeField] private HeroItemBase datable;
    /// <summary>
    /// Index i holds skill number i + 1; after a cast, its cooldown is fed back through the skill
    /// callback. Its length also bounds the PVP auto-cast loop, which indexes coutdownSkill, an
    /// array of four entries.
    /// </summary>
    public SkillItemBase[] skillable;
    public EnumID.PlayerID selfID;

    /// <summary>
    /// Changed only by Flip. False means facing right, which is the direction RaycastChecking
    /// treats as forward when this is false; true means facing left.
    /// </summary>
    [HideInInspector] public bool isFacing;
    /// <summary>
    /// Set once in Start from the collider height, and used as the upward offset in centerPoint.
    /// </summary>
    [HideInInspector] public float verticalDistanceBetweenRays;
    [HideInInspector] public string selfTag;
    /// <summary>
    /// Counts up every frame in Update, and regeneration only starts once it reaches 5 seconds. No
    /// code in this class lowers it.
    /// </summary>
    [HideInInspector] public float timeWaitAutoHP = 0;
    /// <summary>
    /// Backing field for CurrentHp. Writing it directly changes health without raising HP_CHANGED.
    /// </summary>
    public float currentHp;

    /// <summary>
    /// Every assignment raises HP_CHANGED with the new value and the maximum hp, so listeners see
    /// current and maximum together.
    /// </summary>
    public float CurrentHp
    {
        get { return currentHp; }
        set
        {
            currentHp = value;
            EventManager.TriggerEvent(EventID.Player.HP_CHANGED, currentHp, hp);
        }
    }

    public Transform centerPivot;
    /// <summary>
    /// The GameObject currently chased or attacked. monsterBase (campaign) or _soldierBase (PVP and
    /// arena) holds its component, whose OnKilled is subscribed in TargetableObject.
    /// </summary>
    [SerializeField] public GameObject target;
    [SerializeField] public MonsterBase monsterBase;
    [SerializeField] public SoldierBase _soldierBase;
    /// <summary>
    /// Units spawned by this hero. In PVP, Dead kills or destroys each one.
    /// </summary>
    [HideInInspector] public List<GameObject> summoners = new List<GameObject>();
    /// <summary>
    /// 0 means chase and measure against the target's own position; 1 means use the fixed goal
    /// point, which TargetFinding sets for campaign targets tagged CampB.
    /// </summary>
    protected int typeTarget = 0;
    /// <summary>
    /// Point beside a CampB target, chosen once per TargetFinding with a random vertical offset.
    /// </summary>
    protected Vector2 goal;
    /// <summary>
    /// World point the hero walks to after a ground click, or the clicked target's position.
    /// </summary>
    protected Vector2 mouseTargetPosition;
    /// <summary>
    /// Set true by the OnAnimationStart animation event and false by OnAnimationEnd. While it is
    /// true, Update skips movement and the state machine.
    /// </summary>
    public bool isAnimationRunning = false;
    /// <summary>
    /// True from the moment AttackSkill starts a skill until OnAnimationEnd. OnAttackSkill ignores
    /// every request while it is set.
    /// </summary>
    private bool isUseSkill = false;
    /// <summary>
    /// While true, Update follows the click instead of the state machine. Reaching the destination
    /// or firing a queued skill clears it.
    /// </summary>
    protected bool isMouseTarget = false;
    /// <summary>
    /// Set by InvokeQueue and cleared by OnAnimationEnd. StandState and ChaseState do nothing while
    /// it is set, so an instant cast is not interrupted by target searching.
    /// </summary>
    protected bool isInvokeQueue = false;
    /// <summary>
    /// 1-based skill number chosen by AttackSkill. EventSkill uses it to pick the Skill method and,
    /// in PVP, the cooldown slot.
    /// </summary>
    protected int indexSkill = 0;

    /// <summary>
    /// 0, 1 or 2, set when an attack animation is chosen; EventAttack maps it to Attack1, Attack2
    /// or Attack3.
    /// </summary>
    protected int atkIndex = 0;
    /// <summary>
    /// Three weights built in Start from the hero data; RandomUtils.Choose returns the chosen
    /// index.
    /// </summary>
    protected float[] probsAtk;
    /// <summary>
    /// Time since the last regeneration pulse. It is reset to 0 at every pulse, so pulses come 2
    /// seconds apart.
    /// </summary>
    protected float timeAutoHP = 0;
    /// <summary>
    /// Holds at most one pending cast, since every enqueue in OnAttackSkill clears it first.
    /// ChaseState and AttackState dequeue it once the target is in range.
    /// </summary>
    protected Queue<Action> queueSkillAction;

    protected Collider2D overlapCircle2D;
    /// <summary>
    /// With 3 rays there are two gaps, so the spacing is half the usable collider height.
    /// </summary>
    protected int totalVerticalRays = 3;
    /// <summary>
    /// Time since the last basic attack, compared with atkSpeed. Starting at 3 lets the first
    /// attack fire on the first Attacking frame whenever atkSpeed is under 3 seconds.
    /// </summary>
    protected float timeAtkWaiting = 3f;

    /// <summary>
    /// Final stats written by Initialize. Effects such as Wrath, BuffDragon and ArmorBreaking
    /// change them for a while and then restore them.
    /// </summary>
    public int hp;
    public int def;
    public int atk;
    public int atkMin;
    public int atkMax;
    /// <summary>
    /// Seconds between basic attacks, the inverse of the data rate, so a smaller value means faster
    /// attacks. For example, a data rate of 2 gives 0.5 seconds.
    /// </summary>
    public float atkSpeed;
    public float moveSpeed;
    public float atkRange;
    public float rangeSkill;
    public float lookRange;
    /// <summary>
    /// Level used for the stat formulas in PVP; outside PVP the saved hero level is used instead.
    /// </summary>
    public int levelPVP;
    /// <summary>
    /// In PVP and arena this marks the opposing side. SetUpTagPVP moves such a hero to the monster
    /// tag and layer, and Initialize adds its hp to the enemy health pool.
    /// </summary>
    [Header("___PVP___")] public bool isEnemy = false;

    public PVPController _pvpController;
    protected HeroPrefs heroPref;
    protected CameraManager cameraManager;

    protected GameObject objSpeedUp;
    protected GameObject objBuffDragon;
    protected GameObject objWrath;
    protected GameObject objSilent;
    protected GameObject objRecoverHp;
    protected GameObject objPoison;
    protected GameObject objLifeSteal;
    protected GameObject objSlow;
    protected GameObject objArmorBreaking;
    protected GameObject objSnare;
    /// <summary>
    /// Set by Lock for its duration; Update returns early while it is true.
    /// </summary>
    protected bool isLock;
    /// <summary>
    /// Each handle is non-null only while its effect coroutine runs. Every effect method returns at
    /// once if its own handle is set, so the same effect never stacks.
    /// </summary>
    protected Coroutine ctPushAndStun;
    protected Coroutine ctPushAndSlow;
    protected Coroutine ctStun;
    protected Coroutine ctSlow;
    protected Coroutine ctSilent;
    protected Coroutine ctLock;
    protected Coroutine ctLifeSteal;
    protected Coroutine ctRecoverHp;
    protected Coroutine ctPoison;
    protected Coroutine ctArmorBreaking;
    protected Coroutine ctSpeedUp;
    protected Coroutine ctBuffDragon;
    protected Coroutine ctWrath;
    protected Coroutine ctRecoverHp2;
    protected Coroutine ctIncreaseDefense;
    protected Coroutine ctRope;
    /// <summary>
    /// Per-skill remaining cooldown in PVP; a value below zero means the skill is ready. The
    /// entries start at 0, so on the first PVP frame skill 1 goes negative and is requested at
    /// once.
    /// </summary>
    private int skillAvaiable;
    private float[] coutdownSkill = new float[4];

    /// <summary>
    /// Raised from Dead after the death animation, removal from the campaign list, the DEAD event
    /// and the sound, and before the PVP bookkeeping.
    /// </summary>
    public override event Action OnKilled;

    /// <summary>
    /// Caches the transform and the attack, health, effect and death components before any Start or
    /// Update runs. Every later call goes through these references.
    /// </summary>
    private void Awake()
    {
        selfTransform = this.transform;
        summoners.Clear();
        iAttack = GetComponent<IAttack>();
        iHealth = GetComponent<IHealth>();
        iEffect = GetComponent<IEffect>();
        iDeath = GetComponent<IDeath>();
    }

    /// <summary>
    /// Computes stats from the hero data with the formulas. PVP uses levelPVP; the campaign uses
    /// the saved level of the selected hero. A seed bonus is then added in either mode; for
    /// example, an ATK seed at level 3 adds 6 to atk, atkMin and atkMax, and an HP seed at level 3
    /// adds 72 hp. Last, it fills health, configures the nav agent, clears flags and leftover
    /// effects, and fires ACTIVE. Start must have set gameManager first, and PVP needs
    /// _pvpController assigned.
    /// </summary>
    private void Initialize()
    {
        if (GameStatic.isPVPMode)
        {
            hp = Formula.CalcHpHero(datable.baseHp, datable.baseHpRatio, levelPVP);
            def = Formula.CalcArmorHero(datable.baseArmor, levelPVP);
            atk = Formula.CalcAtkHero(datable.baseAtk, datable.baseAtkRatio, levelPVP);
            atkMin = Formula.CalcAtkMinHero(datable.baseAtk, datable.baseAtkRatio, levelPVP);
            atkMax = Formula.CalcAtkMaxHero(datable.baseAtk, datable.baseAtkRatio, levelPVP);
        }
        else
        {
            // HeroPrefs is indexed by the selected hero's enum value, so the enum order must match
            // the array order.
            heroPref = GameStatic.HeroPrefs[(int)GameStatic.heroSelected];
            hp = Formula.CalcHpHero(datable.baseHp, datable.baseHpRatio, heroPref.Level);
            def = Formula.CalcArmorHero(datable.baseArmor, heroPref.Level);
            atk = Formula.CalcAtkHero(datable.baseAtk, datable.baseAtkRatio, heroPref.Level);
            atkMin = Formula.CalcAtkMinHero(datable.baseAtk, datable.baseAtkRatio, heroPref.Level);
            atkMax = Formula.CalcAtkMaxHero(datable.baseAtk, datable.baseAtkRatio, heroPref.Level);
        }

        atkSpeed = 1f / datable.atkSpeed;
        moveSpeed = datable.moveSpeed;
        atkRange = datable.atkRange;
        // A zero skill range in the data means the skill reaches as far as a normal attack.
        if (datable.rangeSkill != 0)
        {
            rangeSkill = datable.rangeSkill;
        }
        else
        {
            rangeSkill = atkRange;
        }

        lookRange = datable.lookRange;

        // A null result means no seed is selected and no bonus is applied.
        SeedPrefs seedPrefs = GameStatic.GetSeedPrefSelected();
        if (seedPrefs != null)
        {
            switch (seedPrefs.type)
            {
                case (int)EnumID.SeedID.ATK:
                    atk += seedPrefs.level * 2;
                    atkMin += seedPrefs.level * 2;
                    atkMax += seedPrefs.level * 2;
                    break;
                case (int)EnumID.SeedID.ARMOR:
                    def += seedPrefs.level;
                    break;
                case (int)EnumID.SeedID.HP:
                    hp += seedPrefs.level * 24;
                    break;
            }
        }

        // In PVP the hero's hp, rune included, joins its team's health pool.
        if (GameStatic.isPVPMode)
        {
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

        // Goes through the property so the HP_CHANGED event fires. It must come after every hp
        // addition above, or the hero starts below its maximum.
        CurrentHp = hp;
        navAgent.maxSpeed = moveSpeed;
        // Update and ChaseState call SetDestination directly. In Update's click-following code, a
        // false return makes it retry at a point beside the target.
        navAgent.closerPointOnInvalid = false;

        isDead = false;
        isReflect = false;
        isRecoverHp = false;
        isLifeSteal = false;
        isMouseTarget = false;
        isAnimationRunning = false;
        EventManager.TriggerEvent(EventID.Player.ACTIVE);
        // SetUpTagPVP may change the tag, layer and masks, so it runs before any target search in
        // Update.
        SetUpTagPVP();
        // Clears effects and visuals that may be left over from an earlier life of this object.
        ResetAllEffect();
    }

    /// <summary>
    /// In PVP or arena, an enemy hero takes the monster tag and layer, and its three masks are
    /// rebuilt as single-bit masks (1 shifted left by the layer index). Its searches then hit
    /// soldiers, and it searches its own kind on the monster layer. A hero that is not an enemy
    /// keeps the tag, layer and masks set in the inspector.
    /// </summary>
    public void SetUpTagPVP()
    {
        if (GameStatic.isPVPMode || GameStatic.isArenaMode)
        {
            if (isEnemy)
            {
                this.gameObject.tag = "Monster";
                this.gameObject.layer = LayerMask.NameToLayer("Monster_Layer");
                targetLayerMask = 1 << LayerMask.NameToLayer("Soldier_Layer");
                layerMask = 1 << LayerMask.NameToLayer("Soldier_Layer");
                selfLayerMask = 1 << LayerMask.NameToLayer("Monster_Layer");
            }
            else
            {
            }
        }
    }

    /// <summary>
    /// Runs after OnEnable. selfTag is read here before Initialize calls SetUpTagPVP, so it holds
    /// the tag the object had before any PVP retagging.
    /// </summary>
    private void Start()
    {
        selfTag = gameObject.tag;
        queueSkillAction = new Queue<Action>();
        // Needs the collider and scale, and must run before centerPoint or any effect that reads
        // useableHeight.
        calculateDistanceBetweenRays();
        gameManager = GameManager.Instance;
        // Update reads this camera component's touch, drag and click flags to tell camera gestures
        // apart from unit orders.
        cameraManager = Camera.main.GetComponent<CameraManager>();
        Initialize();

        // Built after Initialize from the hero data; AttackState passes it to RandomUtils.Choose.
        probsAtk = new float[]
        {
            datable.chanceOfAtk1,
            datable.chanceOfAtk2,
            datable.chanceOfAtk3
        };
    }

    /// <summary>
    /// Hooks the nav callbacks that drive the run animation and click completion. In PVP it listens
    /// on the SKILL key joined with selfID, so each hero receives only its own skill requests; in
    /// the campaign every hero listens on the shared key. OnDisable must remove the same key, or
    /// the listener stays registered.
    /// </summary>
    protected void OnEnable()
    {
        isAnimationRunning = false;
        navAgent.OnNavigationStarted += OnNavigationStarted;
        navAgent.OnDestinationInvalid += OnDestinationInvalid;
        navAgent.OnDestinationReached += OnDestinationReached;
        if (GameStatic.isPVPMode)
        {
            EventManager.RegisterListener(EventID.Player.SKILL + string.Empty + selfID, OnAttackSkill);
        }
        else
        {
            EventManager.RegisterListener(EventID.Player.SKILL, OnAttackSkill);
        }
    }

    /// <summary>
    /// Mirrors OnEnable exactly, using the same event keys chosen from the current mode.
    /// </summary>
    protected void OnDisable()
    {
        navAgent.OnNavigationStarted -= OnNavigationStarted;
        navAgent.OnDestinationInvalid -= OnDestinationInvalid;
        navAgent.OnDestinationReached -= OnDestinationReached;
        if (GameStatic.isPVPMode)
        {
            EventManager.RemoveListener(EventID.Player.SKILL + string.Empty + selfID, OnAttackSkill);
        }
        else
        {
            EventManager.RemoveListener(EventID.Player.SKILL, OnAttackSkill);
        }
    }

    /// <summary>
    /// Animation event at the start of an attack or skill clip; it pauses movement and the state
    /// machine until the clip ends.
    /// </summary>
    private void OnAnimationStart()
    {
        isAnimationRunning = true;
    }

    /// <summary>
    /// Animation event at the end of a clip. It clears the animation, skill and instant-cast flags,
    /// then sets false whichever skill bool matches the state now playing, so the animator can
    /// leave that state. When the finished state is dead_1, the hero is removed through
    /// DeadEventComplete.
    /// </summary>
    private void OnAnimationEnd()
    {
        isAnimationRunning = false;
        isUseSkill = false;
        isInvokeQueue = false;

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("skill1"))
        {
            animator.SetBool("skill1bool", false);
        }

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("skill2"))
        {
            animator.SetBool("skill2bool", false);
        }

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("skill3"))
        {
            animator.SetBool("skill3bool", false);
        }

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("skill4"))
        {
            animator.SetBool("skill4bool", false);
        }

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("dead_1"))
        {
            DeadEventComplete();
        }
    }

    /// <summary>
    /// Order matters: the stop flag, game over, death and lock checks come first. PVP auto-casting
    /// and regeneration run even during animations, campaign clicks are read next, and movement or
    /// the state machine runs only when no clip is playing. Facing follows the nav direction last.
    /// </summary>
    protected virtual void Update()
    {
        if (isStop) return;
        // Any value other than -1 stops the hero. It halts the run animation and sets its own
        // position as the destination, which holds it in place.
        if (GameStatic.IsWinOrLose != -1)
        {
            animator.SetBool("run", false);
            navAgent.SetDestination(this.selfTransform.position);
            return;
        }

        if (isDead || isLock) return;
        // PVP heroes cast on their own: each frame the first skill whose counter is below zero,
        // and whose clip is not already playing, is requested through the hero's own SKILL event,
        // and then the loop stops.
        if (GameStatic.isPVPMode && PVPController.isStart)
        {
            // Being in the stand state forces isAnimationRunning false, so movement resumes even
            // if no end event cleared it.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("stand"))
            {
                isAnimationRunning = false;
            }

            for (int i = 0; i < skillable.Length; i++)
            {
                if (coutdownSkill[i] >= 0)
                {
                    coutdownSkill[i] -= Time.deltaTime;
                }

                if (coutdownSkill[i] < 0)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill" + (i + 1)))
                    {
                        Dictionary<string, object> data = new Dictionary<string, object>();
                        data.Add("int", i + 1);
                        // The callback sets this skill's counter back to its full cooldown. It
                        // captures the loop variable i, which keeps the right index because the
                        // loop breaks straight after the request. Until a callback or EventSkill
                        // resets the counter, it stays below zero and the request repeats every
                        // frame.
                        data.Add("action", new Action<int>(cooldown => { coutdownSkill[i] = skillable[i].cooldown; }));
                        EventManager.TriggerEvent(EventID.Player.SKILL + string.Empty + selfID, data);
                        break;
                    }
                }
            }
        }

        // Regeneration: after 5 seconds of counting, a pulse every 2 seconds heals 10% of max hp
        // scaled by PercentRecoverOfHero, and a smaller gap to full is healed exactly. For
        // example, with hp 1000 and a factor of 1 the pulse is 100: at 950 hp the hero heals 50,
        // at 800 hp it heals 100.
        timeWaitAutoHP += Time.deltaTime;
        if (timeWaitAutoHP >= 5)
        {
            timeAutoHP += Time.deltaTime;
            if (timeAutoHP >= 2)
            {
                timeAutoHP = 0;
                if (currentHp < hp)
                {
                    int recoverHP = Mathf.RoundToInt(hp * 0.1f * gameManager.PercentRecoverOfHero);

                    int distanceToHP = hp - Mathf.RoundToInt(currentHp);
                    if (distanceToHP > 0 && distanceToHP < recoverHP)
                    {
                        iHealth.AdditionHealth(distanceToHP);
                    }
                    else
                    {
                        iHealth.AdditionHealth(recoverHP);
                    }
                }
            }
        }

        // Only a campaign hero on the player's side obeys clicks. Releases over UI, or during
        // camera touch, drag or click, are ignored so that panning does not send the hero walking.
        if (Input.GetMouseButtonUp(0) && !GameStatic.isPVPMode && !isEnemy)
        {
            if (PointerUtils.IsPointerOverGameObject()) return;
            if (cameraManager.hasTouch || cameraManager.hasDrag || cameraManager.hasClick) return;

            Vector2 touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A zero-length ray tests only the clicked point against the layers in layerMask.
            RaycastHit2D hit = Physics2D.Raycast(touchPoint, Vector2.zero, 0, layerMask);
            // Nothing hit at the point: unless a clip is playing, the hero drops its target and
            // walks there, and the navYes marker is spawned.
            if (hit.collider == null)
            {
                if (!isAnimationRunning)
                {
                    isMouseTarget = true;
                    target = null;
                    monsterBase = null;
                    if (GameStatic.isPVPMode)
                    {
                        _soldierBase = null;
                    }

                    navAgent.Stop();
                    mouseTargetPosition = touchPoint;
                }

                PoolManager.instance.ReuseObject(gameManager.navYesPrefab, mouseTargetPosition, Quaternion.identity);
            }
            else
            {
                // A hit on a Monster or CampB collider makes that object the target, spawns the
                // target marker and subscribes to its death. A hit on anything else only spawns
                // the navNo marker.
                if (hit.collider.gameObject.CompareTag("Monster") || hit.collider.gameObject.CompareTag("CampB"))
                {
                    isMouseTarget = true;
                    mouseTargetPosition = hit.collider.gameObject.transform.position;
                    target = hit.collider.gameObject;
                    PoolManager.instance.ReuseObject(gameManager.navTargetPrefab, touchPoint, Quaternion.identity);

                    if (target != null)
                    {
                        TargetableObject(target);
                    }
                }
                else
                {
                    PoolManager.instance.ReuseObject(gameManager.navNoPrefab, touchPoint, Quaternion.identity);
                }
            }
        }

        // Nothing below runs during an attack or skill clip, so clips are never cut short by
        // movement.
        if (isAnimationRunning) return;
        if (isMouseTarget)
        {
            // Follows a clicked target. If its position cannot be a destination, the hero aims at
            // the target's near edge, half the target's box width toward the hero, and turns to
            // face it. Example: a target at x = 10 with width 2 and the hero at x = 4 gives a
            // destination of x = 9.
            if (target != null)
            {
                bool isNavTargetSuccess = navAgent.SetDestination(target.transform.position);
                if (!isNavTargetSuccess)
                {
                    if (target.transform.position.x > transform.position.x)
                    {
                        navAgent.SetDestination(new Vector2(target.transform.position.x - target.GetComponent<BoxCollider2D>().bounds.size.x / 2, target.transform.position.y));

                        if (isFacing)
                        {
                            Flip();
                        }
                    }
                    else
                    {
                        navAgent.SetDestination(new Vector2(target.transform.position.x + target.GetComponent<BoxCollider2D>().bounds.size.x / 2, target.transform.position.y));
                        if (!isFacing)
                        {
                            Flip();
                        }
                    }
                }
            }
            else
            {
                // Ground click: walks to the stored point. OnDestinationReached later hands
                // control back to the state machine.
                bool isNavMouseTarget = navAgent.SetDestination(mouseTargetPosition);
                if (!isNavMouseTarget)
                {
                    if (mouseTargetPosition.x > transform.position.x)
                    {
                        if (target != null)
                        {
                            navAgent.SetDestination(new Vector2(mouseTargetPosition.x - target.GetComponent<BoxCollider2D>().bounds.size.x / 2, mouseTargetPosition.y));
                            if (isFacing)
                            {
                                Flip();
                            }
                        }
                    }
                    else
                    {
                        if (target != null)
                        {
                            navAgent.SetDestination(new Vector2(mouseTargetPosition.x + target.GetComponent<BoxCollider2D>().bounds.size.x / 2, mouseTargetPosition.y));
                            if (!isFacing)
                            {
                                Flip();
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Automatic behaviour when no click is being followed. Only one state method runs per
            // frame.
            if (currentState == State.Standing) StandState();
            else if (currentState == State.Chasing) ChaseState();
            else if (currentState == State.Attacking) AttackState();
        }

        // Faces the direction of travel: moving left while facing right flips, and moving right
        // while facing left flips.
        if (navAgent.movingDirection.x < 0f && !isFacing)
        {
            Flip();
        }
        else if (navAgent.movingDirection.x > 0f && isFacing)
        {
            Flip();
        }
    }

    /// <summary>
    /// Marks the hero dead, drops the target and its death subscription, and disables the collider.
    /// It stops in place, plays the death animation (hero 90007 in dragon form also triggers
    /// dead_1, whose end destroys the object), leaves the campaign list, fires DEAD, plays the
    /// death sound and raises OnKilled. In PVP it also settles the health pool and summoners and
    /// checks for the end of the match. Effects are cleared last.
    /// </summary>
    public void Dead()
    {
        isDead = true;
        if (monsterBase != null)
        {
            monsterBase.OnKilled -= OnTargetDeath;
        }
        if (_soldierBase != null)
        {
            _soldierBase.OnKilled -= OnTargetDeath;
        }

        target = null;
        monsterBase = null;
        if (GameStatic.isPVPMode)
        {
            _soldierBase = null;
        }

        // With the collider off, physics checks such as the click raycast and other units' overlap
        // searches no longer find the hero.
        boxCollider2D.enabled = false;

        navAgent.SetDestination(this.selfTransform.position);
        if (selfID == EnumID.PlayerID.ID_90007)
        {
            if (this.GetComponent<Attack90007>().isDragon)
            {
                animator.SetTrigger("dead_1");
                animator.SetBool("deadbool", true);
            }
            else
            {
                animator.SetBool("deadbool", true);
            }
        }
        else
        {
            animator.SetBool("deadbool", true);
        }

        gameManager.listCampA.Remove(this.gameObject);
        EventManager.TriggerEvent(EventID.Player.DEAD);

        switch (selfID)
        {
            case EnumID.PlayerID.ID_90001:
                SoundManager.Play("90001DeadSFX");
                break;
            case EnumID.PlayerID.ID_90002:
                SoundManager.Play("90002DeadSFX");
                break;
            case EnumID.PlayerID.ID_90003:
                SoundManager.Play("90003DeadSFX");
                break;
            case EnumID.PlayerID.ID_90004:
                SoundManager.Play("90004DeadSFX");
                break;
            case EnumID.PlayerID.ID_90005:
                SoundManager.Play("90005DeadSFX");
                break;
            case EnumID.PlayerID.ID_90006:
                SoundManager.Play("90006DeadSFX");
                break;
            case EnumID.PlayerID.ID_90007:
                SoundManager.Play("90007DeadSFX");
                break;
        }

        if (OnKilled != null) OnKilled();

        if (GameStatic.isPVPMode)
        {
            // Initialize added full hp to the team pool, so any health left at death is taken off
            // here. For example, a hero dying with 300 hp left removes 300 from its side's pool.
            if (CurrentHp > 0)
            {
                Debug.Log(selfID + " va " + CurrentHp);
                if (isEnemy)
                {
                    _pvpController.MakeDamageEnemy(CurrentHp);
                }
                else
                {
                    _pvpController.MakeDamagePlayer(CurrentHp);
                }
            }

            // Summoned soldiers that are still alive and active die normally; dead, inactive or
            // non-soldier summons are destroyed outright.
            for (int i = 0; i < summoners.Count; i++)
            {
                if (summoners[i].GetComponent<SoldierController>() != null)
                {
                    if (!summoners[i].GetComponent<SoldierController>().isDead && summoners[i].activeSelf)
                    {
                        summoners[i].GetComponent<SoldierController>().Dead();
                    }
                    else
                    {
                        Destroy(summoners[i]);
                    }
                }
                else
                {
                    Destroy(summoners[i]);
                }
            }

            // A hypnotized hero is removed from the other side's list, since hypnosis had it
            // counted there.
            if (isEnemy)
            {
                if (!isHypnotize)
                {
                    gameManager.listPVPEnemy.Remove(this.gameObject);
                }
                else
                {
                    gameManager.listPVPPlayer.Remove(this.gameObject);
                }
            }
            else
            {
                if (!isHypnotize)
                {
                    gameManager.listPVPPlayer.Remove(this.gameObject);
                }
                else
                {
                    gameManager.listPVPEnemy.Remove(this.gameObject);
                }
            }


            // The enemy list is checked first, so if both lists are empty the match ends as a win
            // (true). If both sides still have units, CheckEndPVP decides.
            if (gameManager.listPVPEnemy.Count <= 0)
            {
                _pvpController.EndMatch(true);
            }
            else if (gameManager.listPVPPlayer.Count <= 0)
            {
                _pvpController.EndMatch(false);
            }
            else
            {
                _pvpController.CheckEndPVP();
            }
        }

        ResetAllEffect();
    }

    /// <summary>
    /// Despite its name, it casts no ray; it searches a circle of 1.1 × atkRange (2.2 for a range
    /// of 2) on the target layers. If the current target is inside, it returns true, flipping first
    /// when the target is behind. Otherwise it switches target to the last collider the query
    /// returned, if any, and returns false, so that target is tested on the next call.
    /// </summary>
    public bool RaycastChecking()
    {
        bool targetInRange = false;
        // Forward is right when not facing, left when facing.
        Vector2 rayDirection = !isFacing ? Vector2.right : -Vector2.right;

        GameObject lastFound = null;
        var cols = Physics2D.OverlapCircleAll(this.transform.position, atkRange * 1.1f, targetLayerMask);
        foreach (var col in cols)
        {
            lastFound = col.gameObject;
            if (col.gameObject == target)
            {
                if (rayDirection == Vector2.right && col.gameObject.transform.position.x >= transform.position.x ||
                    rayDirection == -Vector2.right && col.gameObject.transform.position.x <= transform.position.x)
                {
                    targetInRange = true;
                    break;
                }
                else
                {
                    Flip();
                    targetInRange = true;
                    break;
                }
            }
        }

        if (!targetInRange)
        {
            if (lastFound != null)
            {
                target = lastFound;
            }
        }

        return targetInRange;
    }

    /// <summary>
    /// True when any collider on the target layers lies within atkRange of centerPivot. It uses the
    /// plain range, not RaycastChecking's 1.1 factor.
    /// </summary>
    bool CircleRaycastChecking
    {
        get
        {
            Collider2D col = Physics2D.OverlapCircle(centerPivot.position, atkRange, targetLayerMask);

            if (col)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Called when the nav agent starts a path; it starts the run animation.
    /// </summary>
    private void OnNavigationStarted()
    {
        animator.SetBool("run", true);
    }

    private void OnDestinationInvalid()
    {
    }

    /// <summary>
    /// Arriving ends click-following and returns control to the state machine in Standing, where
    /// the next target search begins.
    /// </summary>
    private void OnDestinationReached()
    {
        animator.SetBool("run", false);
        if (isMouseTarget)
        {
            isMouseTarget = false;
            currentState = State.Standing;
        }
    }

    /// <summary>
    /// Turns the sprite toward the given transform. An equal x leaves the facing unchanged.
    /// </summary>
    private void LookTarget(Transform target)
    {
        if (target.transform.position.x < this.selfTransform.position.x && !isFacing)
        {
            Flip();
        }
        else if (target.transform.position.x > this.selfTransform.position.x && isFacing)
        {
            Flip();
        }
    }

    /// <summary>
    /// Mirrors the visual root by negating its x scale. isFacing must change only here, or the flag
    /// and the sprite disagree.
    /// </summary>
    public void Flip()
    {
        isFacing = !isFacing;

        Vector3 theScale = RootMotion.localScale;
        theScale.x *= -1;
        RootMotion.localScale = theScale;
    }

    /// <summary>
    /// Skips while a clip plays. In PVP it takes the closest enemy at any range, but only after the
    /// match starts, and otherwise leaves target as it was. In the campaign it searches within
    /// lookRange. A found target is subscribed; a CampB target gets a goal point 1 unit to its left
    /// with a random vertical offset between -1 and 0.4. The state then becomes Chasing.
    /// </summary>
    public virtual void TargetFinding()
    {
        if (isAnimationRunning) return;
        if (GameStatic.isPVPMode)
        {
            if (PVPController.isStart)
            {
                target = gameManager.FindClosestEnemy(this.gameObject, isEnemy);
            }
        }
        else
        {
            target = gameManager.FindClosesEnemyWithRange(this.gameObject, lookRange, isEnemy);
        }


        if (target != null)
        {
            TargetableObject(target);
            if (GameStatic.isPVPMode)
            {
                if (PVPController.isStart)
                {
                    typeTarget = 0;
                }
            }
            else
            {
                if (target.CompareTag("CampB"))
                {
                    typeTarget = 1;
                    goal = target.transform.position + new Vector3(-1, UnityEngine.Random.Range(-1f, 0.4f));
                }
                else
                {
                    typeTarget = 0;
                }
            }

            currentState = State.Chasing;
        }
    }

    /// <summary>
    /// Stores the target and subscribes to its death. Removing the handler before adding it keeps
    /// the subscription single when the same target is chosen again. PVP and arena use SoldierBase,
    /// and only after the match starts; the campaign uses MonsterBase.
    /// </summary>
    public void TargetableObject(GameObject obj)
    {
        target = obj;
        if (GameStatic.isPVPMode || GameStatic.isArenaMode)
        {
            if (PVPController.isStart)
            {
                _soldierBase = obj.GetComponent<SoldierBase>();

                if (_soldierBase != null)
                {
                    _soldierBase.OnKilled -= OnTargetDeath;
                    _soldierBase.OnKilled += OnTargetDeath;
                }
            }
        }
        else
        {
            monsterBase = obj.GetComponent<MonsterBase>();
            if (monsterBase != null)
            {
                monsterBase.OnKilled -= OnTargetDeath;
                monsterBase.OnKilled += OnTargetDeath;
            }
        }
    }

    /// <summary>
    /// Every Standing frame holds position and stops running, then searches for a target unless a
    /// clip or an instant cast is in progress.
    /// </summary>
    private void StandState()
    {
        navAgent.SetDestination(this.selfTransform.position);
        animator.SetBool("run", false);

        if (isAnimationRunning || isInvokeQueue) return;


        TargetFinding();
    }

    /// <summary>
    /// Drops to Standing when the target is gone or inactive. When the target is in range, it fires
    /// any queued skill, stops, turns off avoidance and look-ahead, and switches to Attacking.
    /// Otherwise it walks toward the target and stops short of it.
    /// </summary>
    private void ChaseState()
    {
        if (isAnimationRunning || isInvokeQueue) return;

        if (target == null)
        {
            currentState = State.Standing;
            return;
        }

        if (target != null && target.activeSelf)
        {
            if (RaycastChecking())
            {
                // A queued skill fires here only once the target is in range, so queued casts wait
                // until the hero reaches its target.
                lock (queueSkillAction)
                {
                    if (queueSkillAction.Count > 0)
                    {
                        if (GameStatic.isPVPMode)
                        {
                            if (PVPController.isStart)
                            {
                                isMouseTarget = false;
                                navAgent.Stop();
                                currentState = State.Standing;
                                queueSkillAction.Dequeue().Invoke();
                                LookTarget(target.transform);
                                // Restores the base range after hero 90003's first skill widened
                                // it to rangeSkill.
                                atkRange = datable.atkRange;
                            }
                        }
                        else
                        {
                            // In campaign, queued skills are not spent on towers, so they stay
                            // queued for the next target that isn't one. A target without a
                            // MonsterBase (arena mode sets none) is no tower.
                            if (monsterBase == null || !monsterBase.isTower)
                            {
                                isMouseTarget = false;
                                navAgent.Stop();
                                currentState = State.Standing;
                                queueSkillAction.Dequeue().Invoke();
                                LookTarget(target.transform);
                                atkRange = datable.atkRange;
                            }
                        }
                    }
                }

                // Control still ends in Attacking: the state set here replaces the Standing chosen
                // by a fired skill. Zero avoidance and look-ahead keep the agent still while it
                // attacks; OnTargetDeath and AttackState restore them.
                navAgent.Stop();
                navAgent.avoidRadius = 0;
                navAgent.lookAheadDistance = 0;
                currentState = State.Attacking;
                return;
            }

            // Stops two thirds of the attack range from the goal, on the hero's side. Example:
            // goal x = 10, atkRange 3, hero at x = 14 gives a destination of x = 12.
            if (typeTarget == 1)
            {
                if (goal.x < transform.position.x)
                {
                    navAgent.SetDestination(new Vector2(goal.x + atkRange * 2f / 3f, goal.y));
                }
                else
                {
                    navAgent.SetDestination(new Vector2(goal.x - atkRange * 2f / 3f, goal.y));
                }
            }
            else
            {
                // Approaching from the right stops at two thirds of the range; from the left it
                // stops at the full range. With the target at x = 10 and a range of 3, that is x =
                // 12 or x = 7.
                if (target.transform.position.x < transform.position.x)
                {
                    navAgent.SetDestination(new Vector2(target.transform.position.x + atkRange * 2f / 3f, target.transform.position.y));
                }
                else
                {
                    navAgent.SetDestination(new Vector2(target.transform.position.x - atkRange, target.transform.position.y));
                }
            }
        }
        else
        {
            target = null;
            monsterBase = null;
            if (GameStatic.isPVPMode)
            {
                _soldierBase = null;
            }

            currentState = State.Standing;
        }
    }

    /// <summary>
    /// Keeps attacking the target while it stays in range. It fires queued skills, drops the target
    /// when it leaves the range, and starts a basic attack each time the attack timer passes
    /// atkSpeed.
    /// </summary>
    private void AttackState()
    {
        // In PVP, a soldier on the same side as this hero is not a valid target and is dropped.
        if (GameStatic.isPVPMode)
        {
            if (target != null)
            {
                if (target.GetComponent<SoldierController>() != null)
                {
                    if (PVPController.isStart)
                    {
                        if ((isEnemy && target.GetComponent<SoldierController>().isEnemy) || (!isEnemy && !target.GetComponent<SoldierController>().isEnemy))
                        {
                            target = null;
                        }
                    }
                }
            }
        }


        if (isAnimationRunning) return;

        if (target == null)
        {
            currentState = State.Standing;
            return;
        }


        if (target != null)
        {
            // RaycastChecking may also switch to another target in range when it returns false;
            // this branch then clears target and the next search starts fresh.
            if (RaycastChecking())
            {
                lock (queueSkillAction)
                {
                    if (queueSkillAction.Count > 0)
                    {
                        if (GameStatic.isPVPMode)
                        {
                            if (PVPController.isStart)
                            {
                                isMouseTarget = false;
                                navAgent.Stop();
                                currentState = State.Standing;
                                queueSkillAction.Dequeue().Invoke();
                                LookTarget(target.transform);
                                atkRange = datable.atkRange;
                            }
                        }
                        else
                        {
                            if (monsterBase == null || !monsterBase.isTower)
                            {
                                isMouseTarget = false;
                                navAgent.Stop();
                                currentState = State.Standing;
                                queueSkillAction.Dequeue().Invoke();
                                LookTarget(target.transform);
                                atkRange = datable.atkRange;
                            }
                        }
                    }
                }
            }
            else
            {
                // target out vision
                target = null;
                currentState = State.Standing;
                return;
            }
        }

        // Holds position while attacking, since ChaseState only stopped the agent.
        navAgent.SetDestination(this.selfTransform.position);
        animator.SetBool("run", false);

        // Distance is measured along x only, to the target or to the goal point. Past 1.3 ×
        // atkRange (2.6 for a range of 2), avoidance is restored and the state returns to
        // Standing, but this frame's attack timing still runs.
        float distance = typeTarget == 0 ? MathUtils.GetDistanceX(selfTransform.position, target.transform.position) : MathUtils.GetDistanceX(selfTransform.position, goal);
        if (distance > atkRange * 1.3f)
        {
            navAgent.avoidRadius = 0.1f;
            navAgent.lookAheadDistance = 0.5f;
            currentState = State.Standing;
        }

        // The timer resets to 0 after each attack. With atkSpeed 0.5, attacks start about every
        // half second of Attacking frames.
        timeAtkWaiting += Time.deltaTime;
        if (timeAtkWaiting > atkSpeed)
        {
            timeAtkWaiting = 0;
            LookTarget(target.transform);

            switch (selfID)
            {
                case EnumID.PlayerID.ID_90001:
                {
                    // A choice of 0 or 1 sets the matching trigger. The chosen index is stored so
                    // EventAttack later runs the matching attack.
                    atkIndex = (int)RandomUtils.Choose(probsAtk);
                    switch (atkIndex)
                    {
                        case 0:
                            animator.SetTrigger("atk1");
                            break;
                        case 1:
                            animator.SetTrigger("atk2");
                            break;
                    }

                    break;
                }
                case EnumID.PlayerID.ID_90002:
                {
                    // Hero 90002 uses its first attack when farther than 20% of lookRange from the
                    // target (2 units for a look range of 10) and its second when closer.
                    if (Vector2.Distance(this.selfTransform.position, target.transform.position) > lookRange * 0.2f)
                    {
                        atkIndex = 0;
                        animator.SetTrigger("atk1");
                    }
                    else
                    {
                        atkIndex = 1;
                        animator.SetTrigger("atk2");
                    }

                    break;
                }
                case EnumID.PlayerID.ID_90003:
                {
                    atkIndex = (int)RandomUtils.Choose(probsAtk);
                    // Puts back the base range each attack, undoing any skill range still in
                    // effect.
                    atkRange = datable.atkRange;
                    switch (atkIndex)
                    {
                        case 0:
                            animator.SetTrigger("atk1");
                            break;
                        case 1:
                            animator.SetTrigger("atk2");
                            break;
                    }

                    break;
                }
                case EnumID.PlayerID.ID_90004:
                {
                    atkIndex = (int)RandomUtils.Choose(probsAtk);
                    switch (atkIndex)
                    {
                        case 0:
                            animator.SetTrigger("atk1");
                            break;
                        case 1:
                            animator.SetTrigger("atk2");
                            break;
                    }

                    break;
                }
                case EnumID.PlayerID.ID_90005:
                {
                    atkIndex = (int)RandomUtils.Choose(probsAtk);
                    switch (atkIndex)
                    {
                        case 0:
                            animator.SetTrigger("atk1");
                            break;
                        case 1:
                            animator.SetTrigger("atk2");
                            break;
                    }

                    break;
                }
                case EnumID.PlayerID.ID_90006:
                {
                    atkIndex = (int)RandomUtils.Choose(probsAtk);
                    switch (atkIndex)
                    {
                        case 0:
                            animator.SetTrigger("atk1");
                            break;
                        case 1:
                            animator.SetTrigger("atk2");
                            break;
                    }

                    break;
                }
                case EnumID.PlayerID.ID_90007:
                {
                    // In dragon form, hero 90007 always uses the third attack.
                    if (this.GetComponent<Attack90007>().isDragon)
                    {
                        atkIndex = 2;
                        animator.SetTrigger("atk3");
                    }
                    else
                    {
                        atkIndex = (int)RandomUtils.Choose(probsAtk);
                        switch (atkIndex)
                        {
                            case 0:
                                animator.SetTrigger("atk1");
                                break;
                            case 1:
                                animator.SetTrigger("atk2");
                                break;
                        }
                    }

                    break;
                }
            }
        }
    }

    //ANIMATION_EVENT
    private void EventAttack()
    {
        // Animation event fired inside the attack clip. It applies the attack chosen when the clip
        // began, and adds a flat 100 hp with a floating number while RecoverHp's flag is set.
        switch (atkIndex)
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
        }

        if (isRecoverHp)
        {
            GameManager.Instance.CreateTextHP(centerPivot.position, 100);
            iHealth.AdditionHealth(100);
        }
    }

    /// <summary>
    /// Campaign path for skills that are not queued: the hero stops, drops click-following and
    /// casts at once. isInvokeQueue keeps StandState and ChaseState idle until OnAnimationEnd.
    /// </summary>
    void InvokeQueue(int skill, Dictionary<string, object> data)
    {
        Debug.Log("use Skill" + skill);
        isMouseTarget = false;
        isInvokeQueue = true;
        navAgent.Stop();
        currentState = State.Standing;
        AttackSkill(skill, data);
    }

    /// <summary>
    /// Ignored while dead or while a push is already running. It stuns first, then each Lerp
    /// callback moves the hero 0.04 along x, right when isDir is true and left otherwise. The
    /// completion callback clears the handle so a later push can run.
    /// </summary>
    public override void PushAndStun(float time, bool isDir)
    {
        if (isDead) return;
        if (ctPushAndStun != null) return;
        Stun(time);
        ctPushAndStun = StartCoroutine(CoroutineUtils.Lerp(1.5f, 0, 0.25f, (value) => { this.transform.position += new Vector3(isDir ? 0.04f : -0.04f, 0, 0); },
            () => { ctPushAndStun = null; }));
    }

    /// <summary>
    /// Same push as PushAndStun, but it slows instead of stunning.
    /// </summary>
    public override void PushAndSlow(bool isDir)
    {
        if (ctPushAndSlow != null) return;
        if (isDead) return;
        Slow();
        ctPushAndSlow = StartCoroutine(CoroutineUtils.Lerp(1.5f, 0, 0.25f, (value) => { this.transform.position += new Vector3(isDir ? 0.04f : -0.04f, 0, 0); },
            () => { ctPushAndSlow = null; }));
    }

    /// <summary>
    /// Freezes the animator and the nav agent for the given time and shows a stun marker above the
    /// hero. When the time ends, animator speed returns to 1, movement to moveSpeed, and the marker
    /// goes back to the pool.
    /// </summary>
    public override void Stun(float time)
    {
        if (isDead || ctStun != null) return;
        GameObject stun = gameManager.addStunEffect(new Vector3(0, 0.5f, 0), selfTransform);
        animator.speed = 0f;
        navAgent.maxSpeed = 0f;
        ctStun = this.StartCoroutine(CoroutineUtils.WaitSeconds(time, () =>
        {
            animator.speed = 1f;
            navAgent.maxSpeed = moveSpeed;
            stun.GetComponent<IReusable>().Destroy();
            ctStun = null;
        }));
    }

    /// <summary>
    /// Handles a skill request. The data must hold "int" (the 1-based skill) and "action" (the
    /// cooldown callback). While isUseSkill is set, requests are ignored. Depending on the hero,
    /// some skills are queued until the target is in range, with the cooldown callback run at the
    /// cast; the others cast at once in the campaign or are queued in PVP, with the callback run
    /// immediately. A request outside PVP without data only clears the queue.
    /// </summary>
    void OnAttackSkill(EventParam param)
    {
        if (GameStatic.isPVPMode || param.data != null)
        {
            if (PVPController.isStart || param.data != null)
            {
                Dictionary<string, object> data = (Dictionary<string, object>)param.data;
                int typeSkill = (int)data["int"];
                Action<int> action = (Action<int>)data["action"];
                switch (selfID)
                {
                    case EnumID.PlayerID.ID_90001:
                        // Hero 90001 queues skill 1 unless its bool is already set; every other
                        // request goes down the immediate path. Hero 90002 below works the same
                        // way.
                        if (!isUseSkill)
                        {
                            if (typeSkill == 1 && !animator.GetBool("skill1bool"))
                            {
                                queueSkillAction.Clear();
                                queueSkillAction.Enqueue(() =>
                                {
                                    AttackSkill(typeSkill, data);
                                    if (action != null)
                                    {
                                        action.Invoke(skillable[typeSkill - 1].cooldown);
                                    }
                                });
                            }
                            else
                            {
                                if (!GameStatic.isPVPMode)
                                {
                                    InvokeQueue(typeSkill, data);
                                }
                                else
                                {
                                    queueSkillAction.Clear();
                                    queueSkillAction.Enqueue(() => { AttackSkill(typeSkill, data); });
                                }

                                if (action != null)
                                {
                                    action.Invoke(skillable[typeSkill - 1].cooldown);
                                }
                            }
                        }

                        break;
                    case EnumID.PlayerID.ID_90002:
                        if (!isUseSkill)
                        {
                            if (typeSkill == 1 && !animator.GetBool("skill1bool"))
                            {
                                queueSkillAction.Clear();
                                queueSkillAction.Enqueue(() =>
                                {
                                    AttackSkill(typeSkill, data);
                                    if (action != null)
                                    {
                                        action.Invoke(skillable[typeSkill - 1].cooldown);
                                    }
                                });
                            }
                            else
                            {
                                if (!GameStatic.isPVPMode)
                                {
                                    InvokeQueue(typeSkill, data);
                                }
                                else
                                {
                                    queueSkillAction.Clear();
                                    queueSkillAction.Enqueue(() => { AttackSkill(typeSkill, data); });
                                }

                                if (action != null)
                                {
                                    action.Invoke(skillable[typeSkill - 1].cooldown);
                                }
                            }
                        }

                        break;
                    case EnumID.PlayerID.ID_90003:
                        if (!isUseSkill)
                        {
                            if (typeSkill == 1 && !animator.GetBool("skill1bool"))
                            {
                                // Hero 90003's first skill has its own reach: widening atkRange
                                // lets the in-range check, which fires the queued cast, succeed
                                // from rangeSkill. ChaseState and AttackState restore the range
                                // after the cast.
                                atkRange = rangeSkill;
                            }

                            if (typeSkill == 1 && !animator.GetBool("skill1bool") ||
                                typeSkill == 2 && !animator.GetBool("skill2bool"))
                            {
                                queueSkillAction.Clear();
                                queueSkillAction.Enqueue(() =>
                                {
                                    AttackSkill(typeSkill, data);
                                    if (action != null)
                                    {
                                        action.Invoke(skillable[typeSkill - 1].cooldown);
                                    }
                                });
                            }
                            else
                            {
                                if (!GameStatic.isPVPMode)
                                {
                                    InvokeQueue(typeSkill, data);
                                }
                                else
                                {
                                    queueSkillAction.Clear();
                                    queueSkillAction.Enqueue(() => { AttackSkill(typeSkill, data); });
                                }

                                if (action != null)
                                {
                                    action.Invoke(skillable[typeSkill - 1].cooldown);
                                }
                            }
                        }

                        break;
                    case EnumID.PlayerID.ID_90004:
                        // Hero 90004 queues no skill; every request goes down the immediate path.
                        if (!isUseSkill)
                        {
                            if (!GameStatic.isPVPMode)
                            {
                                InvokeQueue(typeSkill, data);
                            }
                            else
                            {
                                queueSkillAction.Clear();
                                queueSkillAction.Enqueue(() => { AttackSkill(typeSkill, data); });
                            }

                            if (action != null)
                            {
                                action.Invoke(skillable[typeSkill - 1].cooldown);
                            }
                        }

                        break;
                    case EnumID.PlayerID.ID_90005:
                        if (!isUseSkill)
                        {
                            // Hero 90005 queues skills 1 to 3; any other number is cast at once.
                            if (typeSkill == 1 || typeSkill == 2 || typeSkill == 3)
                            {
                                queueSkillAction.Clear();
                                queueSkillAction.Enqueue(() =>
                                {
                                    AttackSkill(typeSkill, data);
                                    if (action != null)
                                    {
                                        action.Invoke(skillable[typeSkill - 1].cooldown);
                                    }
                                });
                            }
                            else
                            {
                                if (!GameStatic.isPVPMode)
                                {
                                    InvokeQueue(typeSkill, data);
                                }
                                else
                                {
                                    queueSkillAction.Clear();
                                    queueSkillAction.Enqueue(() => { AttackSkill(typeSkill, data); });
                                }

                                if (action != null)
                                {
                                    action.Invoke(skillable[typeSkill - 1].cooldown);
                                }
                            }
                        }

                        break;
                    case EnumID.PlayerID.ID_90006:
                        if (!isUseSkill)
                        {
                            // Hero 90006 queues only skill 3.
                            if (typeSkill == 3)
                            {
                                queueSkillAction.Clear();
                                queueSkillAction.Enqueue(() =>
                                {
                                    AttackSkill(typeSkill, data);
                                    if (action != null)
                                    {
                                        action.Invoke(skillable[typeSkill - 1].cooldown);
                                    }
                                });
                            }
                            else
                            {
                                if (!GameStatic.isPVPMode)
                                {
                                    InvokeQueue(typeSkill, data);
                                }
                                else
                                {
                                    queueSkillAction.Clear();
                                    queueSkillAction.Enqueue(() => { AttackSkill(typeSkill, data); });
                                }

                                if (action != null)
                                {
                                    action.Invoke(skillable[typeSkill - 1].cooldown);
                                }
                            }
                        }

                        break;
                    case EnumID.PlayerID.ID_90007:
                        if (!isUseSkill)
                        {
                            // Hero 90007 queues skills 1 and 2.
                            if (typeSkill == 1 || typeSkill == 2)
                            {
                                queueSkillAction.Clear();
                                queueSkillAction.Enqueue(() =>
                                {
                                    AttackSkill(typeSkill, data);
                                    if (action != null)
                                    {
                                        action.Invoke(skillable[typeSkill - 1].cooldown);
                                    }
                                });
                            }
                            else
                            {
                                if (!GameStatic.isPVPMode)
                                {
                                    InvokeQueue(typeSkill, data);
                                }
                                else
                                {
                                    queueSkillAction.Clear();
                                    queueSkillAction.Enqueue(() => { AttackSkill(typeSkill, data); });
                                }

                                if (action != null)
                                {
                                    action.Invoke(skillable[typeSkill - 1].cooldown);
                                }
                            }
                        }

                        break;
                }
            }
        }
        else
        {
            queueSkillAction.Clear();
        }
    }

    /// <summary>
    /// True when any skill bool other than the requested one is set, so a new skill cannot start
    /// over another. Bools that the animator lacks are skipped, which avoids reading missing
    /// parameters. For type 2, it checks skill1bool, skill3bool and skill4bool.
    /// </summary>
    private bool CheckSkillBool(int type)
    {
        bool result = false;
        for (int i = 0; i < 4; i++)
        {
            if ((i + 1 != type) && HasParameter("skill" + (i + 1) + "bool", animator))
            {
                if (animator.GetBool("skill" + (i + 1) + "bool"))
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Linear search of the animator's parameters by exact name.
    /// </summary>
    public static bool HasParameter(string paramName, Animator animator)
    {
        foreach (AnimatorControllerParameter param in animator.parameters)
        {
            if (param.name == paramName)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Maps a skill number to the animator parameter of the hero in use and starts it, unless that
    /// state is already playing or, in most branches, another skill bool is set. Several numbers
    /// share one bool; for example, 90001 plays skill2 for skills 2 to 4. indexSkill records the
    /// number so EventSkill runs the right effect. Hero 90004's skill 4 uses a trigger instead.
    /// </summary>
    void AttackSkill(int typeSkill, Dictionary<string, object> data)
    {
        switch (selfID)
        {
            case EnumID.PlayerID.ID_90001:
                if (typeSkill == 1)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill1") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill1bool", true);
                        isUseSkill = true;
                    }
                }
                else if (typeSkill == 2)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill2") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill2bool", true);
                        isUseSkill = true;
                    }
                }
                else if (typeSkill == 3)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill2") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill2bool", true);
                        isUseSkill = true;
                    }
                }
                else if (typeSkill == 4)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill2") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill2bool", true);
                        isUseSkill = true;
                    }
                }

                break;
            case EnumID.PlayerID.ID_90002:
                if (typeSkill == 1)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill1") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill1bool", true);
                        isUseSkill = true;
                    }
                }
                else if (typeSkill == 2)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill2") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill2bool", true);
                        isUseSkill = true;
                    }
                }
                else if (typeSkill == 3)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill1") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill1bool", true);
                        isUseSkill = true;
                    }
                }
                else if (typeSkill == 4)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill3") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill3bool", true);
                        isUseSkill = true;
                    }
                }

                break;
            case EnumID.PlayerID.ID_90003:
                if (typeSkill == 1)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill1") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill1bool", true);
                        isUseSkill = true;
                    }
                }
                else if (typeSkill == 2)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill2") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill2bool", true);
                        isUseSkill = true;
                    }
                }
                else if (typeSkill == 3)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill3") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill3bool", true);
                        isUseSkill = true;
                    }
                }
                else if (typeSkill == 4)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill4") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill4bool", true);
                        isUseSkill = true;
                    }
                }

                break;
            case EnumID.PlayerID.ID_90004:
                if (typeSkill == 4)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill4"))
                    {
                        indexSkill = typeSkill;
                        animator.SetTrigger("skill4");
                        isUseSkill = true;
                    }
                }
                else
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill1") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill1bool", true);
                        isUseSkill = true;
                    }
                }

                break;
            case EnumID.PlayerID.ID_90005:
                if (typeSkill == 1 || typeSkill == 3)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill1"))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill1bool", true);
                        isUseSkill = true;
                    }
                }
                else
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill2") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill2bool", true);
                        isUseSkill = true;
                    }
                }

                break;
            case EnumID.PlayerID.ID_90006:
                if (typeSkill == 1 || typeSkill == 4)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill1"))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill1bool", true);
                        isUseSkill = true;
                    }
                }
                else if (typeSkill == 2)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill3") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill3bool", true);
                        isUseSkill = true;
                    }
                }
                else
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill2") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill2bool", true);
                        isUseSkill = true;
                    }
                }

                break;
            case EnumID.PlayerID.ID_90007:
                if (typeSkill == 1)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill1"))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill1bool", true);
                        isUseSkill = true;
                    }
                }
                else if (typeSkill == 2)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill2") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill2bool", true);
                        isUseSkill = true;
                    }
                }
                else if (typeSkill == 3)
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill3") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill3bool", true);
                        isUseSkill = true;
                    }
                }
                else
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("skill4") && !CheckSkillBool(typeSkill))
                    {
                        indexSkill = typeSkill;
                        animator.SetBool("skill4bool", true);
                        isUseSkill = true;
                    }
                }

                break;
        }
    }

    //ANIMATION_EVENT
    private void EventSkill()
    {
        if (GameStatic.isPVPMode)
        {
            if (PVPController.isStart)
            {
                coutdownSkill[indexSkill - 1] = skillable[indexSkill - 1].cooldown;
            }
        }

        switch (indexSkill)
        {
            case 1:
                iAttack.Skill1();
                break;
            case 2:
                iAttack.Skill2();
                break;
            case 3:
                iAttack.Skill3();
                break;
            case 4:
                iAttack.Skill4();
                break;
        }

        if (isRecoverHp)
        {
            GameManager.Instance.CreateTextHP(centerPivot.position, 100);
            iHealth.AdditionHealth(100);
        }
    }

    /// <summary>
    /// Reached from OnAnimationEnd once the dead_1 clip finishes.
    /// </summary>
    public void DeadEventComplete()
    {
        Destroy();
    }

    /// <summary>
    /// Handler for the target's OnKilled event. It forgets the target, restores the avoidance and
    /// look-ahead that ChaseState zeroed, and returns to Standing so the next frame searches again.
    /// </summary>
    void OnTargetDeath()
    {
        target = null;
        monsterBase = null;
        if (GameStatic.isPVPMode)
        {
            _soldierBase = null;
        }

        navAgent.avoidRadius = 0.1f;
        navAgent.lookAheadDistance = 0.5f;
        currentState = State.Standing;
    }

    /// <summary>
    /// Example: a collider 1 tall at y scale 2 gives a usable height of 2, useableHeight 4, and a
    /// ray spacing of 2 / (3 - 1) = 1. Effects use useableHeight for their scale and offset.
    /// </summary>
    void calculateDistanceBetweenRays() //khoan cach cac tia
    {
        // Calculate ray space within our character
        float colliderUseableHeight = boxCollider2D.size.y * Mathf.Abs(transform.localScale.y);
        float colliderUseableWidth = boxCollider2D.size.x * Mathf.Abs(transform.localScale.x);

        useableHeight = colliderUseableHeight * 2f;
        useableWidth = colliderUseableWidth * 2f;

        // Calculate the distance between rays
        verticalDistanceBetweenRays = (colliderUseableHeight) / (totalVerticalRays - 1);
    }

    /// <summary>
    /// The hero's position raised by one ray spacing; the spacing is 0 until Start has run.
    /// </summary>
    public override Vector2 centerPoint
    {
        get
        {
            return new Vector2(
                selfTransform.position.x, selfTransform.position.y + verticalDistanceBetweenRays);
        }
    }

    /// <summary>
    /// Halves animator speed, look-ahead and move speed for 3 seconds. The slow visual is mirrored
    /// to the facing and parented to the visual root, so it flips with the sprite. When the time
    /// ends, move speed is set back to moveSpeed rather than doubled.
    /// </summary>
    public override void Slow()
    {
        if (isDead || ctSlow != null) return;
        Vector3 dir = isFacing ? Vector3.right : -Vector3.right;
        objSlow = gameManager.addSlowEffect(selfTransform);
        objSlow.transform.localScale = new Vector3(dir.x, 1, 1);
        objSlow.transform.parent = RootMotion;
        animator.speed /= 2;
        navAgent.lookAheadDistance /= 2;
        navAgent.maxSpeed /= 2;
        ctSlow = this.StartCoroutine(CoroutineUtils.WaitSeconds(3, () =>
        {
            animator.speed *= 2;
            navAgent.lookAheadDistance *= 2;
            navAgent.maxSpeed = moveSpeed;
            ctSlow = null;
            objSlow.GetComponent<IReusable>().Destroy();
        }));
    }

    /// <summary>
    /// For 8 seconds, animation, look-ahead and movement run 1.5 times faster, and the attack
    /// interval is divided by 1.5 (0.6 seconds becomes 0.4). The end callback reverses each change.
    /// </summary>
    public override void SpeedUp()
    {
        if (isDead || ctSpeedUp != null) return;
        animator.speed *= 1.5f;
        navAgent.lookAheadDistance *= 1.5f;
        navAgent.maxSpeed *= 1.5f;
        atkSpeed /= 1.5f;
        objSpeedUp = PoolManager.instance.ReuseObject(gameManager.effectSpeedUp, selfTransform.position, Quaternion.identity);
        objSpeedUp.transform.parent = this.selfTransform;
        ctSpeedUp = this.StartCoroutine(CoroutineUtils.WaitSeconds(8, () =>
        {
            animator.speed /= 1.5f;
            navAgent.lookAheadDistance /= 1.5f;
            navAgent.maxSpeed = moveSpeed;
            atkSpeed *= 1.5f;
            ctSpeedUp = null;
            if (objSpeedUp != null)
            {
                objSpeedUp.GetComponent<IReusable>().Destroy();
                objSpeedUp = null;
            }
        }));
    }

    /// <summary>
    /// For the given time the animator runs twice as fast, the attack interval halves and defense
    /// doubles, using the speed-up visual. Integer division restores defense, so 15 becomes 30 and
    /// then 15 again.
    /// </summary>
    public override void BuffDragon(float time)
    {
        if (isDead || ctBuffDragon != null) return;
        animator.speed *= 2f;
        atkSpeed /= 2f;
        def = def * 2;
        objBuffDragon =
            PoolManager.instance.ReuseObject(gameManager.effectSpeedUp, selfTransform.position, Quaternion.identity);
        objBuffDragon.transform.parent = this.selfTransform;
        ctBuffDragon = this.StartCoroutine(CoroutineUtils.WaitSeconds(time, () =>
        {
            animator.speed /= 2f;
            atkSpeed *= 2f;
            def = def / 2;
            ctBuffDragon = null;

            if (objBuffDragon != null)
            {
                objBuffDragon.GetComponent<IReusable>().Destroy();
                objBuffDragon = null;
            }
        }));
    }

    /// <summary>
    /// Doubles the minimum and maximum attack for 8 seconds; halving restores them exactly, for
    /// example 7 to 14 and back to 7.
    /// </summary>
    public override void Wrath()
    {
        if (isDead || ctWrath != null) return;
        objWrath = PoolManager.instance.ReuseObject(gameManager.effectWrath, centerPivot.position, Quaternion.identity);
        objWrath.transform.parent = this.selfTransform;
        atkMin *= 2;
        atkMax *= 2;
        ctWrath = this.StartCoroutine(CoroutineUtils.WaitSeconds(8, () =>
        {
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

    /// <summary>
    /// For 10 seconds, every EventAttack and EventSkill also heals 100 hp.
    /// </summary>
    public override void RecoverHp()
    {
        if (isDead || ctRecoverHp2 != null) return;
        isRecoverHp = true;

        ctRecoverHp2 = this.StartCoroutine(CoroutineUtils.WaitSeconds(10, () => { isRecoverHp = false; ctRecoverHp2 = null; }));
    }

    /// <summary>
    /// Doubles defense for 10 seconds. Rounding keeps it whole, so 7 becomes 14 and then 7 again.
    /// </summary>
    public void IncreaseDefense()
    {
        if (isDead || ctIncreaseDefense != null) return;
        def = Mathf.RoundToInt(def * 2f);
        ctIncreaseDefense = this.StartCoroutine(CoroutineUtils.WaitSeconds(10, () => { def = Mathf.RoundToInt(def / 2f); ctIncreaseDefense = null;}));
    }

    /// <summary>
    /// Hero 90001 also spawns a ghost within 0.7 units of the attacker, facing it: x scale -1 when
    /// it spawns right of the attacker. Every hero then sends 70% of its atk to the attacker's
    /// health component (70 for an atk of 100).
    /// </summary>
    public override void ReflectDamage(GameObject attacker, float damage)
    {
        if (selfID == EnumID.PlayerID.ID_90001)
        {
            var prefab = this.GetComponent<Attack90001>().ghostPrefab;
            Vector3 hitPoint = attacker.transform.position + (Vector3)UnityEngine.Random.insideUnitCircle * 0.7f;
            GameObject ghost = PoolManager.instance.ReuseObject(prefab, hitPoint, Quaternion.identity);
            if (hitPoint.x > attacker.transform.position.x)
            {
                ghost.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                ghost.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        attacker.GetComponent<IHealth>().ApplyDamageToNeighbourOject(atk * 0.7f, 0.1f);
    }

    /// <summary>
    /// Halves defense for the given time and then restores the saved value; for example, 9 becomes
    /// 4 and then 9 again. It does nothing when defense is already zero or below. The visual is
    /// scaled by useableHeight.
    /// </summary>
    public override void ArmorBreaking(float time)
    {
        if (isDead||ctArmorBreaking != null) return;
        if (def <= 0) return;
        objArmorBreaking = gameManager.addArmorBreakingEffect(selfTransform.position);
        objArmorBreaking.transform.localScale = new Vector3(useableHeight, useableHeight, 1);

        int _armor = def;
        def = _armor / 2;
        ctArmorBreaking = StartCoroutine(CoroutineUtils.WaitSeconds(time, () =>
        {
            this.def = _armor;
            ctArmorBreaking = null;
            objArmorBreaking = null;
        }));
    }

    /// <summary>
    /// Raises SKILL_BLOCK now and SKILL_UNBLOCK after the given time, with a marker at
    /// useableHeight above the hero. Stopping its own handle inside the callback ends the coroutine
    /// that runs this callback.
    /// </summary>
    public override void Silent(float time)
    {
        if (isDead || ctSilent != null) return;
        EventManager.TriggerEvent(EventID.Player.SKILL_BLOCK);
        objSilent = gameManager.addSilentEffect(new Vector3(0, useableHeight, 0), selfTransform);
        ctSilent = this.StartCoroutine(CoroutineUtils.WaitSeconds(time, () =>
        {
            EventManager.TriggerEvent(EventID.Player.SKILL_UNBLOCK);
            if (ctSilent != null)
            {
                StopCoroutine(ctSilent);
                ctSilent = null
;            }

            if (objSilent != null)
            {
                objSilent.GetComponent<IReusable>().Destroy();
                objSilent = null;
            }
        }));
    }

    /// <summary>
    /// Freezes the hero for the given time: isLock makes Update return early, the animator and the
    /// agent stop, and skills are blocked. When it ends, skills unblock, the marker returns to the
    /// pool, and animator speed and moveSpeed are restored.
    /// </summary>
    public override void Lock(float time)
    {
        if (isDead || ctLock != null) return;
        isLock = true;
        animator.speed = 0f;
        navAgent.maxSpeed = 0f;
        EventManager.TriggerEvent(EventID.Player.SKILL_BLOCK);
        GameObject cry = gameManager.addCryEffect(new Vector3(0, 0.3f, 0), selfTransform);
        ctLock = this.StartCoroutine(CoroutineUtils.WaitSeconds(time, () =>
        {
            isLock = false;
            EventManager.TriggerEvent(EventID.Player.SKILL_UNBLOCK);
            if (cry != null)
            {
                cry.GetComponent<IReusable>().Destroy();
            }

            if (ctLock != null)
            {
                StopCoroutine(ctLock);
                animator.speed = 1f;
                navAgent.maxSpeed = moveSpeed;
                ctLock = null;
            }
        }));
    }

    /// <summary>
    /// Sets isLifeSteal for 15 seconds with a visual sized to the hero.
    /// </summary>
    public override void LifeSteal()
    {
        if (isDead || ctLifeSteal != null) return;
        objLifeSteal = PoolManager.instance.ReuseObject(gameManager.effectLifeSteal, selfTransform.position, Quaternion.identity);
        objLifeSteal.transform.parent = this.selfTransform;
        objLifeSteal.transform.localScale = new Vector3(useableHeight, useableHeight, 1);
        isLifeSteal = true;

        ctLifeSteal = this.StartCoroutine(CoroutineUtils.WaitSeconds(15, () =>
        {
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
    /// Blink runs the tick callback at the given rate over the given time, and each tick heals
    /// hpPerTick. The completion callback removes the visual and clears the handle.
    /// </summary>
    public override void RecoverHp(float time, float rate, int hpPerTick)
    {
        if (isDead || ctRecoverHp != null) return;
        objRecoverHp = PoolManager.instance.ReuseObject(gameManager.supportHpEffect, selfTransform.position, Quaternion.identity);
        objRecoverHp.transform.parent = this.selfTransform;

        ctRecoverHp = StartCoroutine(CoroutineUtils.Blink(time, rate, boolValue => this.iHealth.AdditionHealth(hpPerTick), () =>
        {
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
    /// For 3 seconds, each Blink tick 0.5 seconds apart applies the given damage, skipped once the
    /// hero is dead. Completion returns the visual to the pool.
    /// </summary>
    public override void Poison(float health)
    {
        if (isDead || ctPoison != null) return;
        objPoison = PoolManager.instance.ReuseObject(gameManager.effectPoison, selfTransform.position, Quaternion.identity);
        objPoison.transform.parent = this.selfTransform;
        objPoison.transform.localScale = new Vector3(useableHeight, useableHeight, 1);

        ctPoison = StartCoroutine(CoroutineUtils.Blink(3, .5f, (result) =>
        {
            if (!isDead)
            {
                this.iHealth.ApplyDamage(health);
            }
        }, () =>
        {
            ctPoison = null;
            objPoison.GetComponent<IReusable>().Destroy();
            objPoison = null;
        }));
    }

    /// <summary>
    /// Roots the hero, with move speed and look-ahead at 0, and sets isRope. While the Blink runs,
    /// each 0.5-second tick deals damagePer if it is positive. The look-ahead saved at the start
    /// and moveSpeed are restored at the end.
    /// </summary>
    public override void Rope(float _time, float damagePer, GameObject effect)
    {
        if (ctRope != null) return;
        if (isDead) return;
        float lookAhead = navAgent.lookAheadDistance;
        isRope = true;
        navAgent.lookAheadDistance = 0f;
        navAgent.maxSpeed = 0f;
        objSnare = gameManager.AddRopeEffect(effect, Vector3.zero, selfTransform, _time);

        ctRope = StartCoroutine(CoroutineUtils.Blink(_time, .5f, (result) =>
        {
            if (!isDead && damagePer > 0)
            {
                this.iHealth.ApplyDamage(damagePer);
            }
        }, () =>
        {
            isRope = false;
            navAgent.lookAheadDistance = lookAhead;
            navAgent.maxSpeed = moveSpeed;
            ctRope = null;
        }));
    }

    /// <summary>
    /// Returns the pooled effect visuals, then stops every effect coroutine and clears its handle.
    /// A stopped coroutine never runs its end callback, so only animator speed is put back here
    /// (for lock, stun and pushes). Initialize and Dead call this.
    /// </summary>
    void ResetAllEffect()
    {
        if (objSnare != null)
        {
            objSnare.GetComponent<IReusable>().Destroy();
            objSnare = null;
        }

        if (objRecoverHp != null)
        {
            objRecoverHp.GetComponent<IReusable>().Destroy();
            objRecoverHp = null;
        }

        if (objSilent != null)
        {
            objSilent.GetComponent<IReusable>().Destroy();
            objSilent = null;
        }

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

        if (objArmorBreaking != null)
        {
            objArmorBreaking = null;
        }

        if (ctRope != null)
        {
            StopCoroutine(ctRope);
            ctRope = null;
        }

        if (ctSilent != null)
        {
            StopCoroutine(ctSilent);
            ctSilent = null;
        }

        if (ctPoison != null)
        {
            StopCoroutine(ctPoison);
            ctPoison = null;
        }

        if (ctLock != null)
        {
            StopCoroutine(ctLock);
            animator.speed = 1f;
            ctLock = null;
        }

        if (ctRecoverHp != null)
        {
            StopCoroutine(ctRecoverHp);
            ctRecoverHp = null;
        }

        if (ctSlow != null)
        {
            StopCoroutine(ctSlow);
            ctSlow = null;
        }

        if (ctStun != null)
        {
            StopCoroutine(ctStun);
            animator.speed = 1f;
            ctStun = null;
        }

        if (ctPushAndStun != null)
        {
            StopCoroutine(ctPushAndStun);
            animator.speed = 1f;
            ctPushAndStun = null;
        }

        if (ctPushAndSlow != null)
        {
            StopCoroutine(ctPushAndSlow);
            animator.speed = 1f;
            ctPushAndSlow = null;
        }

        if (ctArmorBreaking != null)
        {
            StopCoroutine(ctArmorBreaking);
            ctArmorBreaking = null;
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

        if (ctWrath != null)
        {
            StopCoroutine(ctWrath);
            ctWrath = null;
        }

        if (ctRecoverHp2 != null)
        {
            StopCoroutine(ctRecoverHp2);
            ctRecoverHp2 = null;
        }

        if (ctIncreaseDefense != null)
        {
            StopCoroutine(ctIncreaseDefense);
            ctIncreaseDefense = null;
        }
    }


    /// <summary>
    /// The Conditional attribute removes every call to this method unless the DEBUG_RAYS symbol is
    /// defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_RAYS")]
    void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
        Debug.DrawRay(start, dir, color);
    }

    /// <summary>
    /// In the editor, draws the attack range around centerPivot while the object is selected.
    /// </summary>
    protected void OnDrawGizmosSelected()
    {
        if (centerPivot)
        {
            if (datable != null)
            {
                Gizmos.DrawWireSphere(centerPivot.position, atkRange);
            }
        }
    }

    /// <summary>
    /// States of the automatic behaviour. Standing searches, Chasing walks into range, and
    /// Attacking holds position and attacks.
    /// </summary>
    protected enum State
    {
        Standing = 0,
        Chasing = 1,
        Attacking = 2,
    }
}
