/*
 * Runs the world-map screen: the Instance singleton, buttons that open feature dialogs, and camera
 * panning kept between the outer edges of two tiled maps. Awake shows a loading overlay and sets
 * the sale buttons. Start computes the camera's clamp range, places the camera near the last flag,
 * shows tutorials, saves, and starts VIPCoroutine. That coroutine reads the time from a server,
 * resets daily tracking on a new day and hands VIP rewards to VIPReward. Flag events from
 * EventManager move the camera or open a stage's battle dialog, and the PVP button chains local
 * checks with two server requests.
 */
using GooglePlayGames;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneWidget : MonoBehaviour
{
    [SerializeField]
    private Transform canvas;

    /// <summary>
    /// Assigned in Awake. Each new widget overwrites it, so it refers to the most recently awakened
    /// one.
    /// </summary>
    public static SceneWidget Instance { get; private set; }

    [SerializeField]
    private GameObject dialogBattleView;
    [SerializeField]
    private GameObject Dialog_Heroes;
    [SerializeField]
    private GameObject Dialog_Soldier;
    [SerializeField]
    private GameObject Dialog_Skill;
    [SerializeField]
    private GameObject Dialog_Store;
    [SerializeField]
    private GameObject Dialog_Achievement;
    [SerializeField]
    private GameObject Dialog_Setting;
    [SerializeField]
    private GameObject Dialog_Treasure;
    [SerializeField]
    private GameObject Dialog_DailyLogin;
    [SerializeField]
    private GameObject Dialog_VIPCard;
    [SerializeField]
    private GameObject Dialog_Items;
    [SerializeField]
    private GameObject Dialog_Lina;
    [SerializeField]
    private GameObject Dialog_Thad;
    [SerializeField]
    private GameObject Dialog_Gift;
    [SerializeField]
    private GameObject Dialog_PVP;
    [SerializeField]
    private GameObject btnGift;
    [SerializeField]
    private Transform tfSoldierButton;
    [SerializeField]
    private BtnFlag tfFlagButton2;
    [SerializeField]
    private Transform tfTreasureButton;
    [SerializeField]
    private BtnFlag tfFlagButton3;
    [SerializeField]
    private BtnFlag tfFlagButton4;
    [SerializeField]
    private Transform tfHeroButton;
    [SerializeField]
    private Transform tfSkillButton;

    public Tutorials tutorials = new Tutorials();

    [SerializeField]
    private Camera mainCamera;

    /// <summary>
    /// The scroll range runs from the left edge of tiledMap1 to the right edge of tiledMap2.
    /// </summary>
    [SerializeField]
    private Tiled2Unity.TiledMap tiledMap1;
    [SerializeField]
    private Tiled2Unity.TiledMap tiledMap2;

    [SerializeField]
    private Text txt_diamond;
    [SerializeField]
    private Text txt_star;
    [SerializeField]
    private Image imgHeader;
    [SerializeField]
    private Sprite[] spriteHeaders;
    [SerializeField]
    private GameObject effectFlag;
    [SerializeField]
    private GameObject diamond;
    [SerializeField]
    private GameObject[] props;
    [SerializeField]
    private GameObject[] jewels;
    [SerializeField]
    private GameObject potion;
    [SerializeField]
    private GameObject[] heroSouls;
    [SerializeField]
    private GameObject[] summonSouls;
    [SerializeField]
    private GameObject dragon;
    /// <summary>
    /// TrackBtnSale shows or hides each of these from the _packageSale entry with the same index.
    /// </summary>
    [SerializeField]
    private GameObject[] packageBtn;

    /// <summary>
    /// Full world-space size of the orthographic view, set in Start.
    /// </summary>
    private float mainCameraWidth;
    private float mainCameraHeight;

    /// <summary>
    /// Drag state for Update. origin is the world point under the pointer when the drag began, and
    /// diference is the pointer's offset from the camera in the latest frame.
    /// </summary>
    private bool isDrag;
    private Vector3 origin;
    private Vector3 diference;

    /// <summary>
    /// Clamp range for the camera's x position, computed in Start so the view never passes the map
    /// edges.
    /// </summary>
    private float minValue;
    private float maxValue;
    private float stepValue;
    private int _idxLevel;
    /// <summary>
    /// Last flag position received by OnFlag. The camera centre is placed 1.25 units to its left.
    /// </summary>
    private Vector3 _curFlagPos;

    /// <summary>
    /// Static, so it keeps its value across scene loads. VIPCoroutine sets it after reading a
    /// server time, and while it is true that coroutine ends at once.
    /// </summary>
    public static bool isGotTime;

    public GameObject Loading;

    public GameObject _dialogEnterName;
    /// <summary>
    /// Index of the first stage whose level is 0, found by OnClickPVP. It is 21 when no such stage
    /// exists.
    /// </summary>
    private int maxStage;

    private void Awake()
    {
        Instance = this;

        GameObject loading = Resources.Load<GameObject>("ui/loading");
        GameObject go_load = Instantiate(loading);
        go_load.GetComponent<Dialog_Loading>().PrepareLoad(0);
        go_load.GetComponent<Dialog_Loading>().DoLoadOut(null);
        // The sale buttons are set only here and are not updated when _packageSale later changes,
        // unless TrackBtnSale is called again.
        this.TrackBtnSale();
    }

    private void Start()
    {
        // Orthographic size is half the view height. For example, size 5 with aspect 16:9 gives
        // height 10 and width about 17.78.
        mainCameraHeight = 2f * mainCamera.orthographicSize;
        mainCameraWidth = mainCameraHeight * mainCamera.aspect;

        // Half a view width is added at the left and taken off at the right, so the view never
        // shows past the map edges. For example, edges at 0 and 40 with width 17.78 give a range
        // of 8.89 to 31.11.
        minValue = tiledMap1.GetAnchorTiledMap(Tiled2Unity.TiledMap.Anchor_TiledMap.MiddleLeft).x + mainCameraWidth / 2f;
        maxValue = tiledMap2.GetAnchorTiledMap(Tiled2Unity.TiledMap.Anchor_TiledMap.MiddleRight).x - mainCameraWidth / 2f;

        // OnEnable registers listeners before Start runs, so _curFlagPos holds any position OnFlag
        // stored by then, or the zero vector if no flag event came.
        mainCamera.transform.position = new Vector3(Mathf.Clamp(this._curFlagPos.x - 1.25f, this.minValue, this.maxValue), 0f, -10f);

        // Tutorials 12 and 23 both point at the treasure button and open the treasure dialog
        // through OnClickTreasure.
        tutorials.GetTutorial(4).Show(OnClickSoldier, tfSoldierButton.position, new Vector2(110f, 180f));
        tutorials.GetTutorial(12).Show(OnClickTreasure, tfTreasureButton.position, new Vector2(110, 100));
        tutorials.GetTutorial(23).Show(OnClickTreasure, tfTreasureButton.position, new Vector2(110, 100));

        SetPlayerHeader();

        // The game is saved on every entry to this scene, before the currency values below are
        // written back.
        DataManager.Instance.SaveGame();

        // Diamond is written back as an integer and Star is written back as is. PVP mode is
        // switched off whenever the map scene starts.
        GameStatic.Diamond = (int)GameStatic.Diamond;
        GameStatic.Star = GameStatic.Star;
        GameStatic.isPVPMode = false;

        // The star text is filled here. The diamond text changes only through the Currency.diamond
        // event that UpdateDiamond handles.
        this.UpdateStar();
        StartCoroutine(this.VIPCoroutine());
    }

    /// <summary>
    /// Sets blockUser to 1 when any hero, soldier, skill or seed level is above 60, diamonds exceed
    /// 900000, or stars exceed 600. It stops at the first match, does nothing once blockUser is
    /// non-zero, and never sets it back to 0.
    /// </summary>
    void CheckBlockUser()
    {
        if(GameStatic.blockUser == 0)
        {
            for (int i = 0; i < GameStatic.HeroPrefs.Length; i++)
            {
                if (GameStatic.HeroPrefs[i].m_level > 60)
                {
                    GameStatic.blockUser = 1;
                    return;
                }
            }
            for (int i = 0; i < GameStatic.SoldierPrefs.Length; i++)
            {
                if (GameStatic.SoldierPrefs[i].m_level > 60)
                {
                    GameStatic.blockUser = 1;
                    return;
                }
            }
            for (int i = 0; i < GameStatic.SkillPrefs.Length; i++)
            {
                if (GameStatic.SkillPrefs[i].level > 60)
                {
                    GameStatic.blockUser = 1;
                    return;
                }
            }
            for (int i = 0; i < GameStatic.SeedPrefs.Length; i++)
            {
                if (GameStatic.SeedPrefs[i].level > 60)
                {
                    GameStatic.blockUser = 1;
                    return;
                }
            }
            if (GameStatic.Diamond > 900000)
            {
                GameStatic.blockUser = 1;
                return;
            }
            if (GameStatic.Star > 600)
                GameStatic.blockUser = 1;
        }
    }

    /// <summary>
    /// Reads the current time from a server and applies the day-change work: it resets daily
    /// achievements and counters and grants VIP rewards. Every failure path stops with no changes,
    /// and after one success isGotTime stops later runs from repeating the work.
    /// </summary>
    private System.Collections.IEnumerator VIPCoroutine()
    {
        if (!SceneWidget.isGotTime)
        {
            // TryParse below replaces this value. If parsing fails the coroutine stops, so the
            // local clock reading is never used.
            DateTime time = DateTime.Now;
            WWW www = new WWW("https://time-server.example/now");
            yield return www;
            // A request that fails, or a body that is not a date, counts as no answer.
            if (string.IsNullOrEmpty(www.error) && DateTime.TryParse(www.text, out time))
            {
                SceneWidget.isGotTime = true;
            }
            else
            {
                yield break;
            }
            // DayViking 0 means no day is stored yet, so the first run only records today. A
            // stored day (year * 1000 + day of the year) that differs from today resets daily
            // achievements and unlocks hero 2.
            if (GameStatic.DayViking != 0 && GameStatic.DayViking != time.Year * 1000 + time.DayOfYear)
            {
                if (GameStatic.HeroPrefs[2].Unlock == 0)
                {
                    GameStatic.HeroPrefs[2].Unlock = 1;
                }
                for (int j = 0; j < GameStatic.DailyAchievementPrefs.Length; j++)
                {
                    GameStatic.DailyAchievementPrefs[j].earned = 0;
                    GameStatic.DailyAchievementPrefs[j].locked = 0;
                }
                // All daily tracking counters are zeroed together with the achievement flags
                // before the new day is stored.
                GameStatic.TrackingDailySoldierCalled = GameStatic.TrackingDailyUsedItemMap = GameStatic.TrackingDailyUsedSkillMap = GameStatic.TrackingDailyVideoWatched = GameStatic.TrackingDailyWined = GameStatic.TrackingEnemiesDailyDestroyed = 0;
                GameStatic.DayViking = time.Year * 1000 + time.DayOfYear;
                // Both branches store today's key in GameStatic and PlayerPrefs, so the next day
                // change is measured from today.
                PlayerPrefs.SetInt("DayViking", GameStatic.DayViking);
            }
            else
            {
                GameStatic.DayViking = time.Year * 1000 + time.DayOfYear;
                PlayerPrefs.SetInt("DayViking", GameStatic.DayViking);
            }
            // VIP work needs a VIP level or a remaining card duration. It runs only when today
            // differs from either stored date, DayVIP or DayVipPurchase, in day, month or year.
            if (GameStatic.Vip > 0 || GameStatic.vipExpire > 0)
            {
                if (time.Day != GameStatic.DayVIP.Day || time.Month != GameStatic.DayVIP.Month || time.Year != GameStatic.DayVIP.Year || time.Day != GameStatic.DayVipPurchase.Day || time.Month != GameStatic.DayVipPurchase.Month || time.Year != GameStatic.DayVipPurchase.Year)
                {
                    // TimeSpan.Days counts whole days only. A purchase 3 days and 5 hours earlier
                    // takes 3 from vipExpire and grants the card reward. A purchase 20 hours
                    // earlier on the previous calendar day gives 0, so vipExpire stays the same
                    // and VIPReward skips the card.
                    TimeSpan sp = time - GameStatic.DayVipPurchase;
                    GameStatic.vipExpire -= sp.Days;
                    this.VIPReward(sp.Days > 0);
                    DataManager.Instance.SaveDayVIP(time);
                }
                else
                {
                    yield break;
                }
            }
            yield break;
        }
        else
        {
            yield break;
        }
    }

    /// <summary>
    /// Shows packageBtn[i] only while _packageSale[i] is 0, so _packageSale needs at least as many
    /// entries as packageBtn.
    /// </summary>
    public void TrackBtnSale()
    {
        for (int i = 0; i < packageBtn.Length; i++)
        {
            if (GameStatic._packageSale[i] == 0)
            {
                packageBtn[i].SetActive(true);
            }
            else
            {
                packageBtn[i].SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
        // OnDisable removes each of these listeners with the same ID and handler, so a disabled
        // widget handles no flag or diamond events.
        EventManager.RegisterListener(EventID.SceneWidget.OnClickFlag, OnClickFlag);
        EventManager.RegisterListener(EventID.SceneWidget.OnFlag, OnFlag);
        EventManager.RegisterListener(EventID.Currency.diamond, UpdateDiamond);
        // The gift button follows rewarded-ad availability at each enable. While the widget stays
        // enabled, only OnClickShowGift changes it.
        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            btnGift.SetActive(true);
        }
        else
        {
            btnGift.SetActive(false);
        }
    }

    public void OpenFaceBook()
    {
        SoundManager.Play("ButtonClickSFX");
        // Asks the operating system to open a fixed page URI.
        Application.OpenURL("fb://page/100000000000001");
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EventID.SceneWidget.OnClickFlag, OnClickFlag);
        EventManager.RemoveListener(EventID.SceneWidget.OnFlag, OnFlag);
        EventManager.RemoveListener(EventID.Currency.diamond, UpdateDiamond);
    }

    #region Tutorials
    /// <summary>
    /// The tutorial hooks hand off to the flag buttons, the treasure dialog or the local Tutorials
    /// list. The treasure hooks do nothing when Dialog_Treasure is unassigned.
    /// </summary>
    public void ShowTutorial7()
    {
        tfFlagButton2.Tutorial7();
    }

    public void ShowTutorial15()
    {
        if (Dialog_Treasure != null)
        {
            Dialog_Treasure.GetComponent<Dialog_Treasure>().Tutorial15();
        }
    }

    public void ShowTutorial16()
    {
        tutorials.GetTutorial(16).Show(OnClickHeroes, tfHeroButton.position, new Vector2(110f, 180f));
    }

    public void ShowTutorial19()
    {
        tfFlagButton3.Tutorial19();
    }

    public void ShowTutorial26()
    {
        if (Dialog_Treasure != null)
        {
            Dialog_Treasure.GetComponent<Dialog_Treasure>().Tutorial26();
        }
    }

    public void ShowTutorial27()
    {
        tutorials.GetTutorial(27).Show(OnClickSkill, tfSkillButton.position, new Vector2(110f, 180f));
    }

    public void ShowTutorial31()
    {
        tfFlagButton4.Tutorial31();
    }

    /// <summary>
    /// spriteHeaders is indexed by the selected hero's enum value, so it needs one sprite per hero
    /// ID, in the same order.
    /// </summary>
    public void SetPlayerHeader()
    {
        imgHeader.sprite = spriteHeaders[(int)GameStatic.heroSelected];
    }
    #endregion

    private void OnFlag(EventParam param)
    {
        // param.data must hold a boxed Vector3, and the cast throws for any other type. For
        // example, a flag at x 3 with a range of 0 to 10 puts the camera at x 1.75.
        if (param.data != null)
        {
            _curFlagPos = (Vector3)param.data;
            Instantiate(effectFlag,_curFlagPos, Quaternion.identity);
            mainCamera.transform.position = new Vector3(Mathf.Clamp(_curFlagPos.x - 1.25f, minValue, maxValue), 0, -10);

        }
    }

    private void OnClickFlag(EventParam param)
    {
        if (param.data != null)
        {
            // Clicks are ignored while the battle dialog is open, so the selected stage can't
            // change under it.
            if (!dialogBattleView.activeSelf)
            {
                // param.data must be a boxed int, which is used directly as an index into
                // StagePrefs.
                GameStatic.curStageNum = (int)param.data;
                // Maps the stage's stored level to a mode: 0 gives 1, 1 gives 2, and 2 or 3 gives
                // 3. Any other level leaves curStageMode at its previous value.
                switch (GameStatic.StagePrefs[GameStatic.curStageNum].level)
                {
                    case 0:
                        GameStatic.curStageMode = 1;
                        break;
                    case 1:
                        GameStatic.curStageMode = 2;
                        break;
                    case 2:
                        GameStatic.curStageMode = 3;
                        break;
                    case 3:
                        GameStatic.curStageMode = 3;
                        break;
                }
                dialogBattleView.SetActive(true);
            }
        }
    }

    public void OnClickHummerStar()
    {
    }

    /// <summary>
    /// Adds 300 diamonds to GameStatic straight away and shows them as a single card in a popup
    /// under canvas.
    /// </summary>
    public void ReceiveFirstVip()
    {
        GameStruct.CardRerward[] _rewards = new GameStruct.CardRerward[1];
        _rewards[0] = new GameStruct.CardRerward(0, "VIP Card", this.diamond, 300);
        GameStatic.Diamond += 300;

        GameObject viewPopup = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("ui/Dialog_View"));
        // With worldPositionStays false, the popup keeps the prefab's own local layout inside the
        // canvas.
        viewPopup.transform.SetParent(this.canvas, false);
        viewPopup.GetComponent<Dialog_View>().InitReward(_rewards);
    }

    /// <summary>
    /// Builds the daily VIP reward list, writes each reward into GameStatic as it is chosen, and
    /// shows the list in a popup. The card part applies only when isCard is true and vipExpire is
    /// positive.
    /// </summary>
    public void VIPReward(bool isCard)
    {
        // Returns without a popup only when there is no VIP level and the card part does not
        // apply.
        if (GameStatic.Vip <= 0)
        {
            if (GameStatic.vipExpire <= 0 || !isCard)
            {
                return;
            }
        }
        int _firstSlot = 0;
        // A VIP level uses four slots. An active card adds one slot at the front and _firstSlot
        // shifts the others by one. Example: VIP 3 with a card gives 5 slots, with the card at 0
        // and diamonds at 1.
        int _count = 4;
        if (GameStatic.Vip <= 0)
        {
            _count = 0;
        }
        if (GameStatic.vipExpire > 0 && isCard)
        {
            _firstSlot = 1;
            _count++;
        }
        GameStruct.CardRerward[] _rewards = new GameStruct.CardRerward[_count];
        if (GameStatic.vipExpire > 0 && isCard)
        {
            _rewards[0] = new GameStruct.CardRerward(0, "VIP Card", this.diamond, 300);
            GameStatic.Diamond += 300;
        }
        // For example, VIP 4 with no card gives four slots: 150 diamonds at 0, two souls of a
        // random hero at 1, 40 souls of a random soldier at 2, and 20 runes of a random kind at 3.
        switch (GameStatic.Vip)
        {
            case 1:
                _rewards[_firstSlot] = new GameStruct.CardRerward(0, "Diamond", this.diamond, 30);
                GameStatic.Diamond += 30;
                // Hero indexes are drawn from the length of heroSouls but used on HeroPrefs, so
                // HeroPrefs must be at least as long. The same holds for summonSouls with
                // SoldierPrefs and jewels with SeedPrefs.
                int _indexHero = UnityEngine.Random.Range(0, this.heroSouls.Length);
                _rewards[1+_firstSlot] = new GameStruct.CardRerward(5, "Hero Soul", this.heroSouls[_indexHero], 1);
                GameStatic.HeroPrefs[_indexHero].Soul++;
                _rewards[2+_firstSlot] = new GameStruct.CardRerward(3, "Skill Potion", this.potion, 5);
                GameStatic.Potion += 5;
                break;
            case 2:
                _rewards[_firstSlot] = new GameStruct.CardRerward(0, "Diamond", this.diamond, 50);
                GameStatic.Diamond += 50;
                int _indexHero2 = UnityEngine.Random.Range(0, this.heroSouls.Length);
                _rewards[1+_firstSlot] = new GameStruct.CardRerward(5, "Hero Soul", this.heroSouls[_indexHero2], 1);
                GameStatic.HeroPrefs[_indexHero2].Soul++;
                _rewards[2+_firstSlot] = new GameStruct.CardRerward(3, "Skill Potion", this.potion, 10);
                GameStatic.Potion += 10;
                break;
            case 3:
                _rewards[_firstSlot] = new GameStruct.CardRerward(0, "Diamond", this.diamond, 80);
                GameStatic.Diamond += 80;
                int _indexHero3 = UnityEngine.Random.Range(0, this.heroSouls.Length);
                _rewards[1+_firstSlot] = new GameStruct.CardRerward(5, "Hero Soul", this.heroSouls[_indexHero3], 1);
                GameStatic.HeroPrefs[_indexHero3].Soul++;
                int _indexSoldier = UnityEngine.Random.Range(0, this.summonSouls.Length);
                _rewards[2+_firstSlot] = new GameStruct.CardRerward(4, "Soldier Soul", this.summonSouls[_indexSoldier], 20);
                GameStatic.SoldierPrefs[_indexSoldier].Soul += 20;
                // Besides showing it as a reward, VIP 3 sets the dragon hero's Unlock to 1
                // directly.
                _rewards[3+_firstSlot] = new GameStruct.CardRerward(6, "Zereg", this.dragon, 1);
                GameStatic.HeroPrefs[(int)EnumID.HeroID.DRAGON].Unlock = 1;
                break;
            case 4:
                _rewards[_firstSlot] = new GameStruct.CardRerward(0, "Diamond", this.diamond, 150);
                GameStatic.Diamond += 150;
                int _indexHero4 = UnityEngine.Random.Range(0, heroSouls.Length);
                _rewards[1+_firstSlot] = new GameStruct.CardRerward(5, "Hero Soul", this.heroSouls[_indexHero4], 2);
                GameStatic.HeroPrefs[_indexHero4].Soul += 2;
                int _indexSoldier2 = UnityEngine.Random.Range(0, this.summonSouls.Length);
                _rewards[2+_firstSlot] = new GameStruct.CardRerward(4, "Soldier Soul", this.summonSouls[_indexSoldier2], 40);
                GameStatic.SoldierPrefs[_indexSoldier2].Soul += 40;
                int _indexJewels = UnityEngine.Random.Range(0, this.jewels.Length);
                _rewards[3+_firstSlot] = new GameStruct.CardRerward(2, "Runes", this.jewels[_indexJewels], 20);
                GameStatic.SeedPrefs[_indexJewels].seed += 20;
                break;
            case 5:
                _rewards[_firstSlot] = new GameStruct.CardRerward(0, "Diamond", this.diamond, 250);
                GameStatic.Diamond += 250;
                int _indexHero5 = UnityEngine.Random.Range(0, this.heroSouls.Length);
                _rewards[1+_firstSlot] = new GameStruct.CardRerward(5, "Hero Soul", this.heroSouls[_indexHero5], 3);
                GameStatic.HeroPrefs[_indexHero5].Soul += 3;
                int _indexSoldier3 = UnityEngine.Random.Range(0, summonSouls.Length);
                _rewards[2+_firstSlot] = new GameStruct.CardRerward(4, "Soldier Soul", this.summonSouls[_indexSoldier3], 60);
                GameStatic.SoldierPrefs[_indexSoldier3].Soul += 60;
                int _indexJewels2 = UnityEngine.Random.Range(0, this.jewels.Length);
                _rewards[3+_firstSlot] = new GameStruct.CardRerward(2, "Runes", this.jewels[_indexJewels2], 50);
                GameStatic.SeedPrefs[_indexJewels2].seed += 50;
                break;
        }
        // The popup only displays _rewards, because every amount was already added to GameStatic
        // above.
        GameObject viewPopup = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("ui/Dialog_View"));
        viewPopup.transform.SetParent(this.canvas, false);
        viewPopup.GetComponent<Dialog_View>().InitReward(_rewards);
    }

    private void Update()
    {
        // While the button is held over world space, the camera follows the pointer horizontally.
        // Holding over UI returns before the drag state is touched, so the camera keeps its last
        // position.
        if (Input.GetMouseButton(0))
        {
            if (PointerUtils.IsPointerOverGameObject())
            {
                return;
            }
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Drag values update only when the ray hits no 3D collider. While a collider is under
            // the pointer, a drag already started keeps its last offset.
            if (!Physics.Raycast(ray, out hit))
            {
                // The camera's x is set to origin.x minus diference.x, which keeps the grabbed
                // point under the pointer. For example, a camera at 2 and a grab at 5 give an
                // offset of 3. If the offset then drops to 2, the camera moves to 3, and 3 + 2 = 5
                // is under the pointer again.
                diference = Camera.main.ScreenToWorldPoint(Input.mousePosition) - mainCamera.transform.position;
                if (!isDrag)
                {
                    isDrag = true;
                    origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                }
            }
        }
        else
        {
            isDrag = false;
        }
        if (isDrag)
        {
            mainCamera.transform.position = new Vector3(Mathf.Clamp(origin.x - diference.x, minValue, maxValue), 0, -10);
        }
    }

    #region OnClick
    /// <summary>
    /// Each OnClick handler plays the click sound and then opens its dialog by activating it.
    /// </summary>
    public void OnClickTreasure()
    {
        SoundManager.Play("ButtonClickSFX");
        Dialog_Treasure.SetActive(true);
    }

    public void OnClickSetting()
    {
        SoundManager.Play("ButtonClickSFX");
        Dialog_Setting.SetActive(true);
    }

    public void OnClickMission()
    {
        SoundManager.Play("ButtonClickSFX");
        Dialog_Achievement.SetActive(true);
    }

    public void OnClickHeroes()
    {
        SoundManager.Play("ButtonClickSFX");
        Dialog_Heroes.SetActive(true);
    }

    public void OnClickSoldier()
    {
        SoundManager.Play("ButtonClickSFX");
        Dialog_Soldier.SetActive(true);
    }

    public void OnClickSkill()
    {
        SoundManager.Play("ButtonClickSFX");
        Dialog_Skill.SetActive(true);
    }

    public void OnClickStore()
    {
        SoundManager.Play("ButtonClickSFX");
        Dialog_Store.SetActive(true);
    }

    public void OnClickDaily()
    {
        SoundManager.Play("ButtonClickSFX");
        Dialog_DailyLogin.SetActive(true);
    }

    public void OnClickVIPCard()
    {
        SoundManager.Play("ButtonClickSFX");
        Dialog_VIPCard.SetActive(true);
    }

    /// <summary>
    /// CheckBlockUser runs first, so a blocked state stops PVP before any other check. The click
    /// sound plays at the end on every path.
    /// </summary>
    public void OnClickPVP()
    {
        CheckBlockUser();
        if(GameStatic.blockUser == 0)
        {
            maxStage = 21;
            // For example, levels above 0 for stages 0 to 19 and 0 for stage 20 give a maxStage of
            // 20, which passes the stage check. A list with no level-0 stage gives 21.
            for (int i = 0; i < GameStatic.StagePrefs.Length; i++)
            {
                if (GameStatic.StagePrefs[i].level == 0)
                {
                    maxStage = i;
                    break;
                }
            }
            // PVP needs a login value of 1 or 2 in PlayerPrefs and a non-empty _myFile, which is
            // later sent as the user ID.
            if ((PlayerPrefs.GetInt("login") == 1 || PlayerPrefs.GetInt("login") == 2) && SocialLoginController._myFile != string.Empty)
            {
                if (maxStage < 20)
                {
                    Utils.ShowToast("Please complete stage 20 to join PVP mode", 480, 50);
                }
                else
                {
                    StartCoroutine(GetVersion());
                }
            }
            else
            {
                Utils.ShowToast("Please login with Facebook or Google to join PVP!", 700, 50);
            }
        }
        else
        {
            Utils.ShowToast("You are banned because use hacking tools or mod version!", 900, 50);
        }
        SoundManager.Play("ButtonClickSFX");
    }

    private IEnumerator GetVersion()
    {
        // The loading object stays up until the server replies and is destroyed after each reply
        // handled below.
        GameObject _loading = Instantiate(Loading);
        string uploadUrl = "https://game-server.example/FrontierWar/PVPController.php?GetVersion";
        WWW w = new WWW(uploadUrl);
        yield return w;
        if (w.error != null)
        {
            Utils.ShowToast("Have an error occurred please check your network connection and restart game", 780, 50);
            Debug.Log(w.error);
        }
        else if (w.text == "0")
        {
            // A body of "0" is treated as a server-side error and is not parsed.
            Utils.ShowToast("Have an error occurred please check your network connection and restart game", 780, 50);
        }
        else
        {
            // Any other body is read as VersionPVP JSON. PVP continues only if isOpen is 1 and
            // AndroidVersion exactly equals Application.version. When PVP is closed, the server's
            // Message is shown.
            VersionPVP version = JsonUtility.FromJson<VersionPVP>(w.text);
            if (version.isOpen == 1)
            {
                if (version.AndroidVersion == Application.version)
                {
                    StartCoroutine(GetPlayerPVPInfor(SocialLoginController._myFile));
                }
                else
                {
                    Utils.ShowToast("Please update new version to join PVP! New version is: " + version.AndroidVersion, 780, 50);
                }
            }
            else
            {
                Utils.ShowToast(version.Message, 880, 50);
            }
        }
        Destroy(_loading);
    }

    private IEnumerator GetPlayerPVPInfor(string userID)
    {
        GameObject _loading = Instantiate(Loading);
        // The user ID is URL-escaped so characters such as & or spaces can't break the query
        // string.
        string uploadUrl = "https://game-server.example/FrontierWar/PVPController.php?GetUserPVP"+"&userID="+WWW.EscapeURL(userID);
        WWW w = new WWW(uploadUrl);
        yield return w;
        if (w.error != null)
        {
            Utils.ShowToast("Have an error occurred please check your network connection and restart game", 780, 50);
        }
        else if (w.text == "0")
        {
            // A reply of "0" opens the name entry dialog, and any other reply opens the PVP
            // dialog. The body is not read in any other way.
            _dialogEnterName.SetActive(true);
        }
        else
        {
            Dialog_PVP.SetActive(true);
        }
        Destroy(_loading);
    }

    public void OnClickArena()
    {
        SoundManager.Play("ButtonClickSFX");
        Utils.ShowToast("Coming soon....", 480, 50);
    }

    public void OnClickItems()
    {
        SoundManager.Play("ButtonClickSFX");
        Dialog_Items.SetActive(true);
    }

    public void OnClickRate()
    {
        SoundManager.Play("ButtonClickSFX");
        // rate is set to 1 right after the request, whether or not a rating prompt was shown.
        UniRate.Instance.RateIfNetworkAvailable();
        GameStatic.rate = 1;
    }

    public void OnClickRank()
    {
        // Social.Active must be a PlayGamesPlatform, or the cast below throws InvalidCastException
        // before the leaderboard opens.
        SoundManager.Play("ButtonClickSFX");
        ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID");
    }

    public void OnClickLina()
    {
        SoundManager.Play("ButtonClickSFX");
        Dialog_Lina.SetActive(true);
    }

    public void OnClickThad()
    {
        SoundManager.Play("ButtonClickSFX");
        Dialog_Thad.SetActive(true);
    }

    /// <summary>
    /// The event parameter is ignored, and the text always shows the current GameStatic.Diamond.
    /// </summary>
    public void UpdateDiamond(EventParam param)
    {
        txt_diamond.text = GameStatic.Diamond.ToString();
    }

    public void UpdateStar()
    {
        txt_star.text = GameStatic.Star.ToString();
    }

    /// <summary>
    /// These getters return the stored prefab and arrays themselves, not copies, so writing into a
    /// returned array changes this widget's arrays.
    /// </summary>
    public GameObject GetDiamondObject
    {
        get
        {
            return this.diamond;
        }
    }

    public GameObject GetPotionObject
    {
        get
        {
            return this.potion;
        }
    }

    public GameObject[] GetHeroSoulObjects
    {
        get
        {
            return this.heroSouls;
        }
    }

     public GameObject[] GetSummonSoulObjects
    {
        get
        {
            return this.summonSouls;
        }
    }

    public GameObject[] GetJewelObjects
    {
        get
        {
            return this.jewels;
        }
    }

    public GameObject[] GetPropObjects
    {
        get
        {
            return this.props;
        }
    }

    public void OnClickShowGift()
    {
        SoundManager.Play("ButtonClickSFX");
        // The gift button is hidden after use. Only the next OnEnable can show it again, and only
        // if a rewarded ad is available then.
        Dialog_Gift.SetActive(true);
        btnGift.SetActive(false);
    }

    #endregion
}

/// <summary>
/// JsonUtility fills these fields by name from the GetVersion reply. Fields missing from the JSON
/// keep null or 0, so a reply without isOpen counts as closed.
/// </summary>
[System.Serializable]
public class VersionPVP
{
    public string IOSVersion;

    public string AndroidVersion;

    public int isOpen;

    public string Message;
}
