/*
 * Runs the stage-end card-pick dialog. Each time it is enabled it slides in and draws four prize
 * cards based on the current stage. It shows the cards face up for three seconds, then closes
 * them, gathers them and shuffles their positions before the player can pick. The first pick is
 * free. After it, the other cards can be opened by watching a rewarded video, or all remaining
 * ones can be bought for 100 diamonds. Grants go straight into GameStatic through SetReward. The
 * click handlers share the drawn IDs and the per-card arrays _rewards, _keeps, _cardRewards,
 * _rewardObjs and _txtObjs, all indexed 0 to 3 by card.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Heyzap;

public class Dialog_Reward : MonoBehaviour {
    [SerializeField] private Transform canvas;
    [SerializeField] private Image panel;
    [SerializeField] private Transform root;
    /// <summary>
    /// Slide target for the dialog root; its x is replaced with the camera's x on every open, so
    /// only the y set in the inspector is kept.
    /// </summary>
    [SerializeField] private Vector2 end;
    [SerializeField] private Color color;

    [SerializeField] private GameObject btnClaimAll;

    [SerializeField] private Button btnCard1;
    [SerializeField] private Button btnCard2;
    [SerializeField] private Button btnCard3;
    [SerializeField] private Button btnCard4;

    [SerializeField] private Transform parent;
    /// <summary>
    /// World anchors for the four cards' prize icons and count labels, matched by index to btnCard1
    /// to btnCard4, so at least four entries are needed.
    /// </summary>
    [SerializeField] private Transform[] cardsTranform;

    [SerializeField] private GameObject diamond;
    /// <summary>
    /// Prefab lists indexed by the IDs drawn in Init; the random draws need props to reach index 5,
    /// jewels 2, heroSouls 6 and summonSouls 14.
    /// </summary>
    [SerializeField] private GameObject[] props;
    [SerializeField] private GameObject[] jewels;
    [SerializeField] private GameObject potion;
    [SerializeField] private GameObject[] heroSouls;
    [SerializeField] private GameObject[] summonSouls;
    [SerializeField] private GameObject txtReward;

    

    private Animator _CardAnimator;
    /// <summary>
    /// Per-card prize icon and count label instances; Init destroys and rebuilds them on each
    /// enable.
    /// </summary>
    private GameObject[] _rewardObjs;
    private GameObject[] _txtObjs;

    private int _heroSoulID;
    private int _summonSoulID;
    private int _propID;
    private int _jewelID;

    private int _diamondNum;
    private int _propNum;
    private int _jewelNum;
    private int _potionNum;
    private int _summonSoulNum;
    private int _heroSoulNum;

    /// <summary>
    /// _slots marks which of types 0 to 4 were already drawn, so Init picks them without repeats.
    /// _keeps marks cards granted by a pick or a video. _rewards holds each card's type, 0 to 5,
    /// and is -1 before drawing.
    /// </summary>
    private bool[] _slots;
    private bool[] _keeps;
    private int[] _rewards;

    private GameStruct.CardRerward[] _cardRewards;

    /// <summary>
    /// _canExit turns true once the first picked card finishes opening; it gates both exit and the
    /// claim-all button. _canClaimAll is set true once the claim-all purchase is made, which blocks
    /// a second one.
    /// </summary>
    private bool _canExit;
    private bool _canClaimAll;

    /// <summary>
    /// isReward turns true after the first granted card is revealed, and from then on card clicks
    /// take the video path. isRewardVideo is set while a video is requested or after one completed,
    /// and is cleared when a video is incomplete or unavailable.
    /// </summary>
    private bool isReward;
    private bool isRewardVideo;

    /// <summary>
    /// Card-back sprite and overlays shown on the unpicked cards when a rewarded video can be
    /// watched; watchVideoAds and cardBack are indexed by card, like the buttons.
    /// </summary>
    public Sprite watchVideoCard;
    public GameObject[] watchVideoAds;
    public Image[] cardBack;

    /// <summary>
    /// Root is placed at the camera's x with its own y, and From() makes it slide from end to that
    /// spot. After a close, root sits at the origin, so later opens land at y 0. The panel takes
    /// the set color, then fades to half alpha once the slide ends.
    /// </summary>
    void OpenDialog() {
        // Cards stay locked until SplitCard's shuffle has finished.
        LockClickable();

        end = new Vector2(Camera.main.transform.position.x, end.y);

        root.position = new Vector2(end.x, root.position.y);
        root.gameObject.SetActive(true);
        panel.color = color;

        root.DOMove(end, 0.5f).From().SetEase(Ease.InOutBack).OnComplete(() => {
            panel.DOFade(0.5f, 0.5f);
        });
    }

    /// <summary>
    /// Slides root back to end, hides it and resets it to the origin, then fades the panel out
    /// before deactivating the whole dialog. SaveGame runs at once, not after the tweens.
    /// </summary>
    void CloseDialog() {
        root.DOMove(end, 0.5f).SetEase(Ease.InBack).OnComplete(() => {
            root.gameObject.SetActive(false);
            root.position = Vector2.zero;
            panel.DOFade(0, 0.5f).OnComplete(() => {
                gameObject.SetActive(false);
            });
        });

        DataManager.Instance.SaveGame();
    }

    void OnEnable() {
        // OpenDialog runs before Init, so every enable replays the slide-in and draws a fresh
        // prize set.
        OpenDialog();
        Init();
    }

    public void OnClickExit() {
        // _canExit is false until a card has been revealed, so exit clicks before the first pick
        // are ignored.
        if(_canExit)
            CloseDialog();
    }

    void Init()
    {
        // Init draws a new prize set each time the dialog is enabled, and drops the last one's
        // prize objects and picks.
        _canExit = false;
        isReward = false;
        isRewardVideo = false;
        _canClaimAll = false;
        // Skipped on the first enable, when the arrays are still null.
        if (_rewardObjs != null)
        {
            for (int i = 0; i < _rewardObjs.Length; i++)
            {
                Destroy(_rewardObjs[i]);
                Destroy(_txtObjs[i]);
            }
        }
        _rewardObjs = new GameObject[4];
        _txtObjs = new GameObject[4];
        _rewards = new int[4];
        _rewards[0] = -1;
        _rewards[1] = -1;
        _rewards[2] = -1;
        _rewards[3] = -1;
        _slots = new bool[5];
        _slots[0] = false;
        _slots[1] = false;
        _slots[2] = false;
        _slots[3] = false;
        _slots[4] = false;
        _keeps = new bool[4];
        _keeps[0] = false;
        _keeps[1] = false;
        _keeps[2] = false;
        _keeps[3] = false;
        _cardRewards = new GameStruct.CardRerward[4];

        // Amounts scale with the stage. At stage 10, 1.05^10 is about 1.63, so runes are
        // round(8.14 × 0.9 to 1.1), giving 7 to 9, and soldier souls are round(14.66 × 0.9 to
        // 1.1), giving 13 to 16. Potions are 14 to 20 at any stage.
        _diamondNum = 5;
        _propNum = 1;
        _jewelNum = Mathf.RoundToInt(5 * Mathf.Pow(1.05f, (int) GameStatic.curStageNum) * Random.Range(0.9f, 1.1f));
        _potionNum = Mathf.RoundToInt(17 * Random.Range(0.8f, 1.2f));
        // Integer division: stage 45 gives 45 / 20 = 2, plus 1, so 3 hero souls.
        _heroSoulNum = Mathf.RoundToInt((int) GameStatic.curStageNum/ 20) + 1;
        _summonSoulNum = Mathf.RoundToInt(9 * Mathf.Pow(1.05f, (int)GameStatic.curStageNum) * Random.Range(0.9f, 1.1f));

        // A multiple-of-5 stage whose saved level is 0, stage 0 included, gives four hero soul
        // cards; curStageNum must be a valid index into StagePrefs.
        if ((int)GameStatic.curStageNum % 5 == 0 && GameStatic.StagePrefs[(int)GameStatic.curStageNum].level == 0)
        {
            for (int i = 0; i < _rewards.Length; i++) _rewards[i] = 5;
        }
        else
        {
            // Draws four distinct types from 0 to 4, retrying until an unused one comes up; this
            // always ends because there are five types. One random card is then overwritten with
            // type 5, so the set holds exactly one hero soul card and three other distinct types.
            int j = 0;
            while (j < 4)
            {
                int rewardType = Random.Range(0, 5);
                if (_slots[rewardType] != true)
                {
                    _slots[rewardType] = true;
                    _rewards[j] = rewardType;
                    j += 1;
                }
            }
            _rewards[Random.Range(0, 4)] = 5;
        }

        // On multiples of 5 the hero is derived from the stage. For round5 from 2 to 8 this is
        // round5 - 2; for example, stage 20 gives round5 = 4 and ID 2. Stages 5 and 45 (round5 1
        // and 9) give -1, no hero: they draw one at random, as stage 0 does.
        if ((int)GameStatic.curStageNum > 0 && (int)GameStatic.curStageNum % 5 == 0)
        {
            int round5 = (int)GameStatic.curStageNum / 5;
            // Past round5 9 the subtracted term grows. Stage 60 gives round5 12, with 12 / 9 = 1
            // and 12 / 7 = 1, so 12 - (2 + 8) = 2. Negative results fall back to a random hero.
            _heroSoulID = round5 - (2 + Mathf.FloorToInt(round5 / 9) * (7 + round5 / 7));
            if (_heroSoulID < 0) _heroSoulID = UnityEngine.Random.Range(0, 7);
        }
        else _heroSoulID = UnityEngine.Random.Range(0, 7);

        // One ID per type is drawn per dialog and shared by every card of that type and by
        // SetReward, so the shown item is the one granted. The int overload of Range excludes its
        // upper bound.
        _summonSoulID = UnityEngine.Random.Range(0, 15);
        _propID = UnityEngine.Random.Range(0, 6);
        _jewelID = UnityEngine.Random.Range(0, 3);

        // Each card's type picks the name, prefab and amount it shows. SetReward adds from the
        // amount fields, not from this struct.
        for (int i = 0; i < _rewards.Length; i++)
        {
            switch (_rewards[i])
            {
                case 0:
                    _cardRewards[i] = new GameStruct.CardRerward(0, "Diamond", diamond, _diamondNum);
                    break;
                case 1:
                    _cardRewards[i] = new GameStruct.CardRerward(1, "Map Item", props[_propID], _propNum);
                    break;
                case 2:
                    _cardRewards[i] = new GameStruct.CardRerward(2, "Runes", jewels[_jewelID], _jewelNum);
                    break;
                case 3:
                    _cardRewards[i] = new GameStruct.CardRerward(3, "Skill Potion", potion, _potionNum);
                    break;
                case 4:
                    _cardRewards[i] = new GameStruct.CardRerward(4, "Soldier Soul", summonSouls[_summonSoulID], _summonSoulNum);
                    break;
                case 5:
                    _cardRewards[i] = new GameStruct.CardRerward(5, "Hero Soul", heroSouls[_heroSoulID], _heroSoulNum);
                    break;
            }
        }

        // CreateRewarded starts the timed reveal chain. ActiveClaimAll then hides claim-all, since
        // _canExit was just cleared.
        CreateRewarded();
        ActiveClaimAll();
    }

    /// <summary>
    /// Linear search that returns true at the first element equal to the value, and false for an
    /// empty array or no match.
    /// </summary>
    bool IsInArray(int element, int[] arr)
    {
        for (int i = 0; i < arr.Length; i++) if (element == arr[i]) return true;
        return false;
    }

    /// <summary>
    /// Shows claim-all exactly when exit is allowed, that is, after the first card has been
    /// revealed.
    /// </summary>
    void ActiveClaimAll() {
        if (!_canExit)
            btnClaimAll.SetActive(false);
        else
            btnClaimAll.SetActive(true);
    }

    /// <summary>
    /// Instantiates each card's prize icon and an "x"-prefixed count label as children of its
    /// button, so both move with the card, and shows them face up.
    /// </summary>
    void CreateRewarded()
    {
        Button[] btnCard = new Button[] { btnCard1, btnCard2, btnCard3, btnCard4 };

        for (int i = 0; i < _cardRewards.Length; i++)
        {
            _rewardObjs[i] = Instantiate(_cardRewards[i].gameObject);
            // SetParent with false keeps local values; the world position and scale are then set
            // explicitly, with the icon 0.25 above its anchor and the label 0.5 below.
            _rewardObjs[i].transform.SetParent(btnCard[i].transform, false);
            _rewardObjs[i].transform.position = cardsTranform[i].position + new Vector3(0, 0.25f, 0);
            _rewardObjs[i].transform.localScale = Vector3.one;
            _rewardObjs[i].SetActive(true);

            _txtObjs[i] = GameObject.Instantiate(txtReward);
            _txtObjs[i].transform.parent = btnCard[i].transform;
            _txtObjs[i].transform.position = cardsTranform[i].position - new Vector3(0,0.5f,0);
            _txtObjs[i].transform.localScale = Vector3.one;
            _txtObjs[i].GetComponent<Text>().text = "x" + _cardRewards[i].num;
            _txtObjs[i].SetActive(true);
        }

        // Invoke finds the method by its name string, so MergeCard must keep that name; it runs
        // three seconds later.
        Invoke("MergeCard", 3f);
    }

    /// <summary>
    /// Hides the prizes, fires each card's close trigger, and after a two-second delay gathers all
    /// four at local (0, 15, 0). The tweens share delay and duration, so the last one's completion
    /// starts SplitCard once all have arrived.
    /// </summary>
    void MergeCard()
    {
        for (int i = 0; i < _cardRewards.Length; i++)
        {
            _rewardObjs[i].SetActive(false);
            _txtObjs[i].SetActive(false);
        }

        btnCard1.animator.SetTrigger("close");
        btnCard2.animator.SetTrigger("close");
        btnCard3.animator.SetTrigger("close");
        btnCard4.animator.SetTrigger("close");

        btnCard1.transform.DOLocalMove(new Vector3(0, 15, 0), 0.5f).SetDelay(2);
        btnCard2.transform.DOLocalMove(new Vector3(0, 15, 0), 0.5f).SetDelay(2);
        btnCard3.transform.DOLocalMove(new Vector3(0, 15, 0), 0.5f).SetDelay(2);
        btnCard4.transform.DOLocalMove(new Vector3(0, 15, 0), 0.5f).SetDelay(2).OnComplete(()=> {
            SplitCard();
        });
    }

    /// <summary>
    /// Deals the local x slots -300, -100, 100 and 300 to the cards in random order. Each card
    /// takes a random remaining slot, which is then removed, so no two cards share one. Moves start
    /// after one second and last half a second, and the cards unlock two seconds after the call,
    /// once they have landed.
    /// </summary>
    void SplitCard()
    {
        List<Vector3> posCard = new List<Vector3>();
        posCard.Add(new Vector3(-300, 15, 0));
        posCard.Add(new Vector3(300, 15, 0));
        posCard.Add(new Vector3(100, 15, 0));
        posCard.Add(new Vector3(-100, 15, 0));

        Button[] btnCard = new Button[] { btnCard1, btnCard2, btnCard3, btnCard4 };

        for(int i = 0; i < 4; i++)
        {
            int rand = UnityEngine.Random.Range(0, posCard.Count);
            btnCard[i].transform.DOLocalMove(posCard[rand], 0.5f).SetDelay(1);
            posCard.RemoveAt(rand);
        }

        Invoke("OpenClickable", 2);
    }

    /// <summary>
    /// Adds the amount fields to the matching GameStatic store, using the IDs drawn in Init. A type
    /// outside 0 to 5, such as the unset -1, grants nothing.
    /// </summary>
    void SetReward(int typeReward)
    {
        switch (typeReward)
        {
            case 0:
                GameStatic.Diamond += _diamondNum;
                break;
            case 1:
                GameStatic.ItemBagPrefs[_propID].Quantity += _propNum;
                break;
            case 2:
                GameStatic.SeedPrefs[_jewelID].seed += _jewelNum;
                break;
            case 3:
                GameStatic.Potion += _potionNum;
                break;
            case 4:
                GameStatic.SoldierPrefs[_summonSoulID].Soul += _summonSoulNum;
                break;
            case 5:
                GameStatic.HeroPrefs[_heroSoulID].Soul += _heroSoulNum;
                break;
        }
    }

    /// <summary>
    /// The first pick grants directly; afterwards, a card click starts a video, and no other can
    /// start unless that one is unavailable or not watched to the end.
    /// </summary>
    public void OnClickCardOpen(int idxCard)
    {
        SoundManager.Play("ButtonClickSFX");
        if (isReward)
        {
            // While a video is pending, or after one has completed, isRewardVideo blocks further
            // video requests.
            if (!isRewardVideo)
            {
                isRewardVideo = true;
                ShowAds(idxCard);
            }
        }
        else
        {
            Button[] btnCard = new Button[] { btnCard1, btnCard2, btnCard3, btnCard4 };

            // The index picks both the button whose animator opens and the drawn type that is
            // granted.
            if (idxCard == 0)
            {
                _CardAnimator = btnCard1.GetComponent<Animator>();
                SetReward(_rewards[0]);
            }
            else if (idxCard == 1)
            {
                _CardAnimator = btnCard2.GetComponent<Animator>();
                SetReward(_rewards[1]);
            }
            else if (idxCard == 2)
            {
                _CardAnimator = btnCard3.GetComponent<Animator>();
                SetReward(_rewards[2]);
            }
            else if (idxCard == 3)
            {
                _CardAnimator = btnCard4.GetComponent<Animator>();
                SetReward(_rewards[3]);
            }

            _CardAnimator.SetTrigger("open");
            // Locks all cards while the open animation plays.
            LockClickable();

            // After 0.6 s, once the open animation is done, the card counts as kept, its prize is
            // shown again, and a Dialog_View created under the canvas displays it.
            StartCoroutine(CoroutineUtils.WaitSeconds(0.6f, () =>
            {
                _canExit = true;
                _keeps[idxCard] = true;
                _rewardObjs[idxCard].SetActive(true);
                _txtObjs[idxCard].SetActive(true);

                GameObject rewardPanel = Instantiate(Resources.Load<GameObject>("ui/Dialog_View"));
                rewardPanel.transform.SetParent(canvas, false);
                rewardPanel.GetComponent<Dialog_View>().InitReward(_cardRewards[idxCard]);

                // On the free pick, if a video can be shown, every other card gets the video back
                // and overlay and is unlocked; otherwise the cards stay locked. If isReward is
                // already true, the cards are locked and the overlays hidden.
                if (!isReward)
                {
                    if (HZIncentivizedAd.IsAvailable())
                    {
                        for (int i = 0; i < watchVideoAds.Length; i++)
                        {
                            if (i != idxCard)
                            {
                                watchVideoAds[i].SetActive(true);
                                btnCard[i].interactable = true;
                                cardBack[i].sprite = watchVideoCard;
                            }
                        }
                    }
                }
                else
                {
                    LockClickable();
                    for (int i = 0; i < watchVideoAds.Length; i++)
                    {
                       watchVideoAds[i].SetActive(false);
                    }
                }

                isReward = true;

                // _canExit is now true, so this shows claim-all.
                ActiveClaimAll();
            }));
        }
    }

    /// <summary>
    /// When an incentivized ad is available, this sets a display listener and shows the ad; the
    /// listener acts only on the complete and incomplete result states.
    /// </summary>
    void ShowAds(int idxCard)
    {
        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
            {
                // A completed view shows a popup in Vietnamese or English by system language,
                // counts the watched video, then grants and reveals the card the same way as the
                // free pick. isRewardVideo stays true afterwards, so at most one card per dialog
                // is opened by video.
                if (adState.Equals("incentivized_result_complete"))
                {
                    if (Application.systemLanguage == SystemLanguage.Vietnamese)
                    {
                        MNPopup p = new MNPopup("Chúc mừng", "Bạn có cơ hội nhận thêm phần thuưởng từ một thẻ bài mớ!");
                        // The Ok action and the dismiss listener are empty, so the popup only
                        // informs.
                        p.AddAction("Ok", () =>
                        {

                        });

                        p.AddDismissListener(() =>
                        {

                        });

                        p.Show();
                    }
                    else
                    {
                        MNPopup p = new MNPopup("Congratulations", "Open new card successfully!");
                        p.AddAction("Ok", () =>
                        {

                        });

                        p.AddDismissListener(() =>
                        {

                        });

                        p.Show();
                    }
                    
                    GameStatic.TrackingDailyVideoWatched++;

                    Button[] btnCard = new Button[] { btnCard1, btnCard2, btnCard3, btnCard4 };

                    if (idxCard == 0)
                    {
                        _CardAnimator = btnCard1.GetComponent<Animator>();
                        SetReward(_rewards[0]);
                    }
                    else if (idxCard == 1)
                    {
                        _CardAnimator = btnCard2.GetComponent<Animator>();
                        SetReward(_rewards[1]);
                    }
                    else if (idxCard == 2)
                    {
                        _CardAnimator = btnCard3.GetComponent<Animator>();
                        SetReward(_rewards[2]);
                    }
                    else if (idxCard == 3)
                    {
                        _CardAnimator = btnCard4.GetComponent<Animator>();
                        SetReward(_rewards[3]);
                    }

                    _CardAnimator.SetTrigger("open");
                    LockClickable();

                    StartCoroutine(CoroutineUtils.WaitSeconds(0.6f, () =>
                    {
                        _canExit = true;
                        _keeps[idxCard] = true;
                        _rewardObjs[idxCard].SetActive(true);
                        _txtObjs[idxCard].SetActive(true);

                        GameObject rewardPanel = Instantiate(Resources.Load<GameObject>("ui/Dialog_View"));
                        rewardPanel.transform.SetParent(canvas, false);
                        rewardPanel.GetComponent<Dialog_View>().InitReward(_cardRewards[idxCard]);
                        LockClickable();

                        for (int i = 0; i < watchVideoAds.Length; i++)
                        {
                            watchVideoAds[i].SetActive(false);
                        }

                        isReward = true;

                        ActiveClaimAll();
                    }));
                }
                else if (adState.Equals("incentivized_result_incomplete"))
                {
                    isRewardVideo = false;
                    if (Application.systemLanguage == SystemLanguage.Vietnamese)
                    {
                        MNPopup p = new MNPopup("Lỗi", "Không hoàn thành Video! Xin thử lại!");
                        p.AddAction("Ok", () =>
                        {

                        });

                        p.AddDismissListener(() =>
                        {

                        });

                        p.Show();
                    }
                    else
                    {
                        MNPopup p = new MNPopup("Opps", "Not completed Ads! Please try again!");
                        p.AddAction("Ok", () =>
                        {

                        });

                        p.AddDismissListener(() =>
                        {

                        });

                        p.Show();
                    }
                }
            };

            HZIncentivizedAd.SetDisplayListener(listener);
            HZIncentivizedAd.Show();
        }
        else
        {
            // No ad is available, so the flag is cleared and the card stays unopened.
            isRewardVideo = false;
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                MNPopup p = new MNPopup("Lỗi", "Không thể nhận video. Xin quay lại sau!");
                p.AddAction("Ok", () =>
                {

                });

                p.AddDismissListener(() =>
                {

                });

                p.Show();
            }
            else
            {
                MNPopup p = new MNPopup("Opps", "Faild to load ads! Please try again later!");
                p.AddAction("Ok", () =>
                {

                });

                p.AddDismissListener(() =>
                {

                });

                p.Show();
            }
        }
    }

    /// <summary>
    /// For 100 diamonds, once per dialog, grants and opens every card not yet kept, including any
    /// the player never clicked. With fewer than 100 diamonds nothing happens.
    /// </summary>
    public void OnClickClaimAll()
    {
        SoundManager.Play("ButtonClickSFX");

        if (GameStatic.Diamond >= 100)
        {
            if (!_canClaimAll)
            {
                GameStatic.Diamond -= 100;
                _canClaimAll = true;

                // Hiding the button and locking the cards limit the purchase to one per dialog.
                btnClaimAll.SetActive(false);
                LockClickable();
                // Kept cards leave their entries in objReward unset, so the single Dialog_View
                // gets all four slots with only the newly granted ones set.
                GameStruct.CardRerward[] objReward = new GameStruct.CardRerward[4];

                for (int i = 0; i < _cardRewards.Length; i++)
                {
                    if (!_keeps[i])
                    {
                        objReward[i] = _cardRewards[i];

                        if (i == 0)
                        {
                            _CardAnimator = btnCard1.GetComponent<Animator>();
                            SetReward(_rewards[0]);
                        }
                        else if (i == 1)
                        {
                            _CardAnimator = btnCard2.GetComponent<Animator>();
                            SetReward(_rewards[1]);
                        }

                        else if (i == 2)
                        {
                            _CardAnimator = btnCard3.GetComponent<Animator>();
                            SetReward(_rewards[2]);
                        }

                        else if (i == 3)
                        {
                            _CardAnimator = btnCard4.GetComponent<Animator>();
                            SetReward(_rewards[3]);
                        }

                        _CardAnimator.SetTrigger("open");
                        // _keeps is not updated here; WaitToOpen shows the prize after the same
                        // 0.6 s the open animation takes.
                        StartCoroutine(WaitToOpen(i));
                    }
                }

                GameObject rewardPanel = Instantiate(Resources.Load<GameObject>("ui/Dialog_View"));
                rewardPanel.transform.SetParent(canvas, false);
                rewardPanel.GetComponent<Dialog_View>().InitReward(objReward);
            }
        }
    }

    /// <summary>
    /// Shows one card's prize icon and count after 0.6 s, the same delay used after a single pick.
    /// </summary>
    IEnumerator WaitToOpen(int cardIndex)
    {
        yield return new WaitForSeconds(0.6f);

        _rewardObjs[cardIndex].SetActive(true);
        _txtObjs[cardIndex].SetActive(true);
    }

    /// <summary>
    /// Turns off all four card buttons; used during the intro, during each open animation and after
    /// the last allowed pick.
    /// </summary>
    void LockClickable()
    {
        btnCard1.interactable = false;
        btnCard2.interactable = false;
        btnCard3.interactable = false;
        btnCard4.interactable = false;
    }

    /// <summary>
    /// Called by its name string through Invoke from SplitCard, so renaming it stops the cards from
    /// unlocking.
    /// </summary>
    void OpenClickable()
    {
        btnCard1.interactable = true;
        btnCard2.interactable = true;
        btnCard3.interactable = true;
        btnCard4.interactable = true;
    }
}
