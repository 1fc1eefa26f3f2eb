// Scenes "battle" and "pvp", and the prefabs the battle code pools: GameManager's markers and effects, the skins'
// skill objects, the bullets, and a summoned soldier.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Every named prefab the host made (markers, effects, skill objects, bullets), for tests to reuse.</summary>
    public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

    static readonly int[] SoldierAttacks = { 50001, 51001, 51002, 51003, 51004 };

    // ---- animator controller data: clips send the events the controllers rely on ----

    static AnimatorClip Act(string name, string hit, float length = 0.6f)
    {
        return Clip(name, length, false, (0f, "OnAnimationStart"), (length * 0.5f, hit), (length * 0.9f, "OnAnimationEnd"));
    }

    static AnimatorController HeroController(int id)
    {
        AnimatorController controller = Controller(
            Clip("stand", 1f, true), Clip("run", 0.6f, true),
            Act("atk1", "EventAttack"), Act("atk2", "EventAttack"), Act("atk3", "EventAttack"),
            Act("skill1", "EventSkill", 0.8f), Act("skill2", "EventSkill", 0.8f), Act("skill3", "EventSkill", 0.8f), Act("skill4", "EventSkill", 0.8f),
            Clip("dead", 1f, false, (0.9f, "DeadEventComplete")),
            // dead_1 is the 90007 dragon's way back (Attack90007.Skill4 after 30 s): it ends the form through
            // AnimationTransition and sends no OnAnimationEnd, which in dead_1 would call DeadEventComplete.
            Clip("dead_1", 1f, false, (0f, "AnimationTransition")));
        if (id == 90004)
        {
            // The wolf: its skill4 clip turns it into a wolf (Attack90004.AnimationTransition), and the "skill4_wolf"
            // clip, which Attack90004.Skill4 triggers after 20 s, turns it back.
            controller.states.Find(c => c.name == "skill4").events.Add(Event(0.7f, "AnimationTransition"));
            controller.states.Add(Clip("skill4_wolf", 0.5f, false, (0f, "AnimationTransition")));
        }
        return controller;
    }

    /// <summary>A soldier's clips (each attack clip calls its Trigger* event); the dead clip ends with EventDeadComplete(pooled ? 0 : 1).</summary>
    static AnimatorController SoldierClips(bool pooled)
    {
        AnimatorClip dead = Clip("dead", 1f, false);
        dead.events.Add(Event(0.9f, "EventDeadComplete", pooled ? 0 : 1));
        return Controller(
            Clip("stand", 1f, true), Clip("run", 0.6f, true),
            Act("atk1", "TriggerAttack1"), Act("atk2", "TriggerAttack2"), Act("atk3", "TriggerAttack3"), Act("skill1", "TriggerSkill1", 0.8f),
            dead);
    }

    static AnimatorController BossAnimator()
    {
        return Controller(Clip("stand", 1f, true), Clip("dead", 1f, false, (0.9f, "EventDeadComplete")));
    }

    static Animator AddAnimator(GameObject go, AnimatorController controller)
    {
        Animator animator = go.AddComponent<Animator>();
        animator.controller = controller;
        return animator;
    }

    static int Mask(string layer)
    {
        return 1 << Layer(layer);
    }

    // ---- prefabs ----

    /// <summary>A pooled effect that deactivates itself after its time (DestroyObject).</summary>
    static GameObject Effect(string name, float delay = 1f)
    {
        GameObject go = Prefab(name);
        go.AddComponent<SpriteRenderer>().sprite = Spr("fx_" + name);
        Add<DestroyObject>(go, "delay", delay);
        Prefabs[name] = go;
        return go;
    }

    /// <summary>A pooled object carrying one game component (a skill object or bullet) with a sprite.</summary>
    static GameObject Pooled<T>(string name) where T : Component
    {
        GameObject go = Prefab(name);
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = Spr("fx_" + name);
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        T c = go.AddComponent<T>();
        if (c is BulletBase)
        {
            Set(c, "spriteRenderer", renderer);
        }
        Prefabs[name] = go;
        return go;
    }

    static void RegisterBattlePrefabs()
    {
        Prefabs.Clear();
        foreach (string name in new[] { "NavYes", "NavTarget", "NavNo", "Explosive", "ArmorBreaking", "Ghost90001", "Skill1_90004", "Skill3_90004", "Skill3_90005" })
        {
            Effect(name);
        }
        foreach (string name in new[] { "SpeedUp", "Wrath", "LifeSteal", "Poison", "SupportHp", "Stun", "Slow", "Silent", "Cry" })
        {
            Effect(name, 30f);
        }
        Pooled<Fire__90005>("Fire90005");
        Pooled<Skill1__90005>("Skill1_90005");
        Pooled<Skill2__90005>("Skill2_90005");
        Pooled<Skill4__90005>("Skill4_90005");
        Pooled<Skill1__90006>("Skill1_90006");
        Pooled<Controller__90006_2>("Skill2_90006");
        Pooled<Skill3__90006>("Skill3_90006");
        Pooled<Controller91006>("Skill4_90006");
        Pooled<Skill1__90007>("Skill1_90007");
        // Outside PVP these skill objects keep their prefab mask (Attack90006/90007 overwrite it only in PVP).
        Set(Prefabs["Skill2_90006"].GetComponent<Controller__90006_2>(), "targetLayerMask", Mask("Monster_Layer"));
        Set(Prefabs["Skill3_90006"].GetComponent<Skill3__90006>(), "targetLayerMask", Mask("Monster_Layer"));
        Set(Prefabs["Skill4_90006"].GetComponent<Controller91006>(), "targetLayerMask", Mask("Monster_Layer"));
        Set(Prefabs["Skill1_90007"].GetComponent<Skill1__90007>(), "targetLayerMask", Mask("Monster_Layer"));
        Effect("Skill3_90007", 20f);
        Pooled<Arrow__90002>("Arrow90002");
        Pooled<SoldierBullet>("SoldierBullet");
        Pooled<MonsterBullet>("MonsterBullet");
        Pooled<TowerBullet>("TowerBullet");
        Pooled<TowerB2Bullet>("TowerB2Bullet");
        Pooled<LightBullet>("LightBullet");
        Pooled<BulletLauncher>("BulletLauncher");
        // A bullet's "play" trigger shows its hit, whose clip ends by deactivating the bullet (Destroy).
        foreach (string name in new[] { "Arrow90002", "SoldierBullet", "MonsterBullet", "TowerBullet", "TowerB2Bullet", "LightBullet", "BulletLauncher" })
        {
            AddAnimator(Prefabs[name], Controller(Clip("stand", 1f, true), Clip("play", 0.5f, false, (0.5f, "Destroy"))));
        }
        Set(Prefabs["BulletLauncher"].GetComponent<BulletLauncher>(), "animator", Prefabs["BulletLauncher"].GetComponent<Animator>(),
            "rigid", Prefabs["BulletLauncher"].AddComponent<Rigidbody2D>(), "boxCollider", Prefabs["BulletLauncher"].GetComponent<BoxCollider2D>());
        Set(Prefabs["MonsterBullet"].GetComponent<MonsterBullet>(), "_anim", Prefabs["MonsterBullet"].GetComponent<Animator>());
        Set(Prefabs["LightBullet"].GetComponent<LightBullet>(), "animator", Prefabs["LightBullet"].GetComponent<Animator>());
        // The tower's bullet hits soldiers (TowerB2Bullet keeps only Soldier tags) and leaves an explosion.
        Set(Prefabs["TowerB2Bullet"].GetComponent<TowerB2Bullet>(), "shadow", Go("Shadow", Prefabs["TowerB2Bullet"]).transform,
            "effectBoom", Prefabs["Explosive"], "targetLayerMask", Mask("Soldier_Layer"));

        // The wolf Attack90004's second skill summons: a pooled soldier.
        GameObject wolf = Prefab("Wolf90004");
        Soldier(wolf, EnumID.SoldierID.ID_50001, typeof(Attack50001), true);
        Prefabs["Wolf90004"] = wolf;
    }

    // ---- units ----

    static HeroItemBase HeroData(int id)
    {
        bool ranged = id == 90002 || id == 90005;
        return new HeroItemBase
        {
            name = "hero_" + id, baseHp = 600, baseAtk = 40, baseArmor = 10, baseHpRatio = 1.054f, baseAtkRatio = 1.055f,
            atkSpeed = 1f, moveSpeed = 2f, atkRange = ranged ? 3f : 1.2f, rangeSkill = 3f, lookRange = 6f,
            chanceOfAtk1 = 50, chanceOfAtk2 = 30, chanceOfAtk3 = 20,
        };
    }

    /// <summary>Soldier data; units below 60000 have no special attack clip, so their data has no skill cooldown.</summary>
    static SoldierItemBase SoldierData(int id)
    {
        return new SoldierItemBase
        {
            name = "soldier_" + id, cost = 50 + id % 10 * 25, baseHp = 300, baseAtk = 20, baseArmor = 5,
            atkRange = 1f, rangeSkill = 1.5f, atkSpeed = 1f, moveSpeed = 1.5f, cdSkill = id < 60000 ? 0f : 8f,
        };
    }

    static void Unit(GameObject go, string tag, string layer, Vector2 size)
    {
        go.tag = tag;
        go.layer = Layer(layer);
        go.AddComponent<SpriteRenderer>().sprite = Spr("unit_" + go.name);
        go.AddComponent<BoxCollider2D>().size = size;
    }

    /// <summary>
    /// A soldier: SoldierController with its animator, agent, collider, health and attack script. A PVP enemy is built
    /// as the player's, with isEnemy set: the game's PVP code retags it.
    /// </summary>
    static SoldierController Soldier(GameObject go, EnumID.SoldierID id, Type attack, bool pooled, bool enemy = false)
    {
        Unit(go, "Soldier", "Soldier_Layer", new Vector2(0.5f, 0.8f));
        Animator animator = AddAnimator(go, SoldierClips(pooled));
        PolyNavAgent agent = go.AddComponent<PolyNavAgent>();
        SoldierController soldier = Add<SoldierController>(go,
            "animator", animator, "navAgent", agent, "boxCollider", go.GetComponent<BoxCollider2D>(),
            "rootMotion", Go("Root", go).transform, "datable", SoldierData((int)id),
            "layerMask", Mask("Monster_Layer"), "selfLayerMask", Mask("Soldier_Layer"), "selfID", id, "isEnemy", enemy, "levelPVP", 10);
        go.AddComponent<SoldierHealth>();
        go.AddComponent(attack);
        return soldier;
    }

    /// <summary>
    /// The hero of a skin (Attack9000x; heroes without a skin script of their own use Attack90001's). A PVP enemy is
    /// built as the player's, with isEnemy set: the game's PVP code retags it.
    /// </summary>
    static PlayerController Hero(string name, int id, float x, float y, bool enemy = false)
    {
        GameObject go = Go(name, null, x, y);
        Unit(go, "Soldier", "Soldier_Layer", new Vector2(0.6f, 1f));
        Animator animator = AddAnimator(go, HeroController(id));
        PolyNavAgent agent = go.AddComponent<PolyNavAgent>();
        PlayerController hero = Add<PlayerController>(go,
            "animator", animator, "boxCollider2D", go.GetComponent<BoxCollider2D>(), "navAgent", agent,
            "RootMotion", Go("Root", go).transform, "centerPivot", Go("Center", go, x, y + 0.5f).transform,
            "selfLayerMask", Mask("Soldier_Layer"), "layerMask", Mask("Monster_Layer"), "targetLayerMask", Mask("Monster_Layer"),
            "datable", HeroData(id),
            "skillable", new[] { 10, 15, 20, 30 }.Select(c => new SkillItemBase { name = "skill_" + id + "_" + c, cooldown = c }).ToArray(),
            "selfID", (EnumID.PlayerID)id, "isEnemy", enemy, "levelPVP", 10);
        go.AddComponent<PlayerHealth>();
        Type skin = typeof(PlayerAttackBase).Assembly.GetType("Attack" + id) ?? typeof(Attack90001);
        Component attack = go.AddComponent(skin);
        switch (attack)
        {
            case Attack90001 a:
                a.ghostPrefab = Prefabs["Ghost90001"];
                break;
            case Attack90004 a:
                Set(a, "skill1Prefab", Prefabs["Skill1_90004"], "skill2Prefab", Prefabs["Wolf90004"], "skill3Prefab", Prefabs["Skill3_90004"]);
                break;
            case Attack90005 a:
                Set(a, "firePrefab", Prefabs["Fire90005"], "atk1Pos", Go("Atk1Pos", go, x + 0.4f, y + 0.5f).transform,
                    "atk2Pos", Go("Atk2Pos", go, x + 0.4f, y + 0.7f).transform, "skill1Prefab", Prefabs["Skill1_90005"],
                    "skill2Prefab", Prefabs["Skill2_90005"], "skill3Prefab", Prefabs["Skill3_90005"], "skill4Prefab", Prefabs["Skill4_90005"]);
                break;
            case Attack90006 a:
                Set(a, "skill1Prefab", Prefabs["Skill1_90006"], "skill2Prefab", Prefabs["Skill2_90006"],
                    "skill3Prefab", Prefabs["Skill3_90006"], "skill4Prefab", Prefabs["Skill4_90006"]);
                break;
            case Attack90007 a:
                Set(a, "skill1Prefab", Prefabs["Skill1_90007"], "skill3Prefab", Prefabs["Skill3_90007"], "selfLayerMask", Mask("Soldier_Layer"));
                break;
        }
        return hero;
    }

    static GameObject Camp(string name, string tag, float x, string layer, GameObject parent)
    {
        GameObject camp = Go(name, parent, x, 0);
        Unit(camp, tag, layer, new Vector2(1.5f, 3f));
        return camp;
    }

    /// <summary>GameManager (tagged), PoolManager, the camera with CameraManager, the walkable area and the battle canvas.</summary>
    static (GameManager manager, GameObject canvas) Battlefield()
    {
        GameObject pool = Go("PoolManager");
        pool.AddComponent<PoolManager>();
        GameObject gm = Go("GameManager");
        gm.tag = "GameManager";
        GameManager manager = Add<GameManager>(gm,
            "navYesPrefab", Prefabs["NavYes"], "navTargetPrefab", Prefabs["NavTarget"], "navNoPrefab", Prefabs["NavNo"],
            "effectSpeedUp", Prefabs["SpeedUp"], "effectWrath", Prefabs["Wrath"], "effectLifeSteal", Prefabs["LifeSteal"],
            "effectPoison", Prefabs["Poison"], "supportHpEffect", Prefabs["SupportHp"], "stunEffect", Prefabs["Stun"],
            "slowEffect", Prefabs["Slow"], "armorBreakingEffect", Prefabs["ArmorBreaking"], "silentEffect", Prefabs["Silent"],
            "cryEffect", Prefabs["Cry"], "explosiveEffect", Prefabs["Explosive"]);
        MainCamera().gameObject.AddComponent<CameraManager>();
        Add<PolyNav2D>(Go("NavMap"), "points", new[] { new Vector2(-10, -4), new Vector2(10, -4), new Vector2(10, 4), new Vector2(-10, 4) });
        return (manager, UiRoot("Canvas"));
    }

    static void BuildBattle()
    {
        var (manager, canvas) = Battlefield();
        // MonsterBullet takes a camp's health from the parent of the CampA/CampB-tagged collider. Camp A's tagged
        // collider is a child of the object carrying its health; camp B keeps its health on the tagged object (the
        // other bullets, the soldiers and taps use it there) and sits under a plain base.
        GameObject campA = Go("CampA", null, -8f, 0f);
        campA.layer = Layer("Soldier_Layer");
        Add<BossController>(campA, "hp", 5000f, "armor", 20f, "isTower", true);
        GameObject healthA = Go("CampAHealth", campA, -8, 2, active: false);
        Add<BossHealth>(campA, "canvasHealth", healthA, "imgFill", Img("CampAHealthFill", healthA));
        Camp("CampAGate", "CampA", -8f, "Soldier_Layer", campA);
        GameObject campB = Camp("CampB", "CampB", 8f, "Monster_Layer", Go("CampBBase", null, 8f, 0f));
        Add<BossController>(campB, "hp", 5000f, "armor", 20f, "isTower", true);
        GameObject healthB = Go("CampBHealth", campB, 8, 2, active: false);
        Add<BossHealth>(campB, "canvasHealth", healthB, "imgFill", Img("CampBHealthFill", healthB));
        manager._campB = campB;
        manager.campBPos = campB.transform.position;

        int hero = 90001 + (int)GameStatic.heroSelected;
        manager.listCampA.Add(Hero("Hero" + hero, hero, -6f, 0f).gameObject);
        for (int i = 0; i < SoldierAttacks.Length; i++)
        {
            int id = SoldierAttacks[i];
            GameObject go = Go("Soldier" + id, null, -7f, -2f + i);
            Soldier(go, (EnumID.SoldierID)id, typeof(PlayerAttackBase).Assembly.GetType("Attack" + id), false);
            manager.listCampA.Add(go);
        }

        GameObject boss = Go("Boss", null, 4f, 0f);
        Unit(boss, "Monster", "Monster_Layer", new Vector2(1.2f, 1.6f));
        Add<BossController>(boss, "hp", 3000f, "armor", 30f, "animator", AddAnimator(boss, BossAnimator()));
        GameObject bar = Go("BossHealthBar", boss, 4f, 1.2f, active: false);
        Add<BossHealth>(boss, "canvasHealth", bar, "imgFill", Img("BossHealthFill", bar));

        GameObject icon = Go("GuiIconSoldier", canvas, -500, -300);
        // A tap on the icon is a tap on the UI (PointerUtils): a collider on the UI layer covers the 100 x 100 pixels
        // where the icon shows through the battle camera (the canvas is the 1280 x 720 screen, centred).
        icon.layer = Layer("UI");
        BoxCollider2D hitArea = icon.AddComponent<BoxCollider2D>();
        hitArea.offset = (Vector2)(Camera.main.ScreenToWorldPoint(new Vector3(640 - 500, 360 - 300, 0)) - icon.transform.position);
        hitArea.size = Vector2.one * (100 * 2 * Camera.main.orthographicSize / 720);
        Add<GuiIconSoldier>(icon, "idx", 0, "summonID", EnumID.SoldierID.ID_61001, "uiLock", Img("IconLock", icon).gameObject,
            "uiStar", Img("IconStar", icon).gameObject, "imgIcon", Img("IconSoldier", icon), "txtCost", Txt("IconCost", icon),
            "soldierBase", SoldierData(61001));
        RewardDialog(canvas);
    }

    /// <summary>The stage reward dialog (inactive until the stage ends): four card buttons with card animators.</summary>
    static void RewardDialog(GameObject canvas)
    {
        var d = SlideDialog("Dialog_Reward", canvas);
        GameObject parent = Go("Cards", d.root);
        AnimatorController cardClips = new AnimatorController
        {
            entryState = "idle",
            states = new List<AnimatorClip> { Clip("idle", 1f, true), Clip("close", 0.5f, false), Clip("open", 0.5f, false) },
        };
        Button[] cards = new Button[4];
        Transform[] anchors = new Transform[4];
        GameObject[] videos = new GameObject[4];
        Image[] backs = new Image[4];
        float[] xs = { -300, -100, 100, 300 };
        for (int i = 0; i < 4; i++)
        {
            GameObject card = Btn("Card" + (i + 1), parent, xs[i], 15);
            AddAnimator(card, cardClips);
            cards[i] = card.GetComponent<Button>();
            anchors[i] = Go("CardAnchor" + (i + 1), d.root, xs[i], 15).transform;
            videos[i] = Img("WatchVideo" + (i + 1), card, active: false).gameObject;
            backs[i] = Img("CardBack" + (i + 1), card);
        }
        GameObject txtReward = Txt("TxtReward", d.root).gameObject;
        txtReward.SetActive(false);
        Add<Dialog_Reward>(d.dialog, "canvas", canvas.transform, "panel", d.panel, "root", d.root.transform, "end", new Vector2(0, 10),
            "color", new Color(0, 0, 0, 0), "btnClaimAll", Btn("BtnClaimAll", d.root, 0, -200), "btnCard1", cards[0], "btnCard2", cards[1],
            "btnCard3", cards[2], "btnCard4", cards[3], "parent", parent.transform, "cardsTranform", anchors,
            "diamond", rewardDiamond, "props", rewardProps, "jewels", rewardJewels, "potion", rewardPotion,
            "heroSouls", rewardHeroSouls, "summonSouls", rewardSummonSouls, "txtReward", txtReward,
            "watchVideoCard", Spr("card_watch_video"), "watchVideoAds", videos, "cardBack", backs);
        Btn("BtnRewardExit", d.root, 300, 200);
    }

    /// <summary>PVP: PVPController first (it sets PVP mode before the units wake), a hero and soldiers on each side.</summary>
    static void BuildPvp()
    {
        GameObject pvp = Go("PVPController");
        PVPController controller = pvp.AddComponent<PVPController>();
        var (manager, canvas) = Battlefield();
        List<GameObject> player = new List<GameObject>();
        List<GameObject> enemy = new List<GameObject>();
        int hero = 90001 + (int)GameStatic.heroSelected;
        player.Add(Hero("Hero" + hero, hero, -6f, 0f).gameObject);
        // Not the player's skin: a hero takes the skill requests sent to its id.
        int foe = hero == 90004 ? 90005 : 90004;
        enemy.Add(Hero("EnemyHero" + foe, foe, 6f, 0f, true).gameObject);
        for (int i = 0; i < 3; i++)
        {
            int id = SoldierAttacks[i + 1];
            GameObject mine = Go("Soldier" + id, null, -7f, -1.5f + i * 1.5f);
            Soldier(mine, (EnumID.SoldierID)id, typeof(PlayerAttackBase).Assembly.GetType("Attack" + id), false);
            player.Add(mine);
            GameObject theirs = Go("EnemySoldier" + id, null, 7f, -1.5f + i * 1.5f);
            Soldier(theirs, (EnumID.SoldierID)id, typeof(PlayerAttackBase).Assembly.GetType("Attack" + id), false, true);
            enemy.Add(theirs);
        }
        foreach (GameObject unit in player.Concat(enemy))
        {
            PlayerController h = unit.GetComponent<PlayerController>();
            if (h != null)
            {
                h._pvpController = controller;
            }
            SoldierController s = unit.GetComponent<SoldierController>();
            if (s != null)
            {
                s._pvpController = controller;
            }
        }
        Set(controller, "teamPlayer", player, "teamEnemy", enemy,
            "healthBarPlayer", Img("HealthPlayer", canvas, -300, 320), "healthBarEnemy", Img("HealthEnemy", canvas, 300, 320),
            "winPanel", Go("WinPanel", canvas, active: false), "losePanel", Go("LosePanel", canvas, active: false));
    }
}
