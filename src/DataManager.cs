/*
 * Keeps the player's progress in local preferences and sends it to a remote server. A single
 * persistent instance loads everything into the static GameStatic fields at launch, or on the very
 * first run writes the current in-memory values instead. SaveGame writes those fields back
 * whenever a gameplay scene loads, when the app pauses outside the menu and loading scenes, and
 * when it quits. Most scalars are stored as Xxtea-encrypted strings under Xxtea-encrypted keys,
 * and object arrays as one encrypted JSON string per element, so every key in SaveGame must match
 * its twin in LoadGame. Entering the map scene also posts a snapshot, and the PVP requests are
 * started through small public wrappers around private coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake and never cleared here, so other code reaches the
    /// loaded data through this one object.
    /// </summary>
    public static DataManager Instance { get; private set; }

    /// <summary>
    /// Prefab shown while a PVP request is in flight; UploadFormationPVP and MakeBattle instantiate
    /// it and destroy their copy when the request ends, so it must be assigned before those
    /// wrappers are called.
    /// </summary>
    public GameObject _dialogLoading;

    /// <summary>
    /// Singleton guard that runs before Start; only the instance that becomes Instance goes on to
    /// GameLaunch, so saved data is read once per app run.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Keeps the manager alive across scene loads, which the sceneLoaded hook and the
            // running upload coroutines depend on.
            DontDestroyOnLoad(this);
        }
        else if (this != Instance)
        {
            // A duplicate arriving with a later scene removes its whole GameObject and returns
            // early, so it neither reloads nor overwrites GameStatic.
            Destroy(this.gameObject);
            return;
        }

        GameLaunch();
    }


    /// <summary>
    /// Picks the language from the device, defaulting to English and switching to Vietnamese only
    /// when the two-letter code is exactly "VI"; any other code stays EN.
    /// </summary>
    void Start()
    {
        GameStatic.language = EnumID.Language.EN;
        if (LanguageUtils.Get2LetterISOCodeFromSystemLanguage() == "VI")
        {
            GameStatic.language = EnumID.Language.VN;
        }
    }

    /// <summary>
    /// The subscription is paired with the removal in OnDisable so a disabled or destroyed manager
    /// stops receiving scene callbacks.
    /// </summary>
    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }


    /// <summary>
    /// Load du lieu
    /// </summary>
    private void GameLaunch()
    {
        // The FirstGame marker decides the path: when it is absent nothing is read, and the
        // current in-memory GameStatic values are written out as the first save. LoadTutorial and
        // LoadDayVIP are then skipped on that run, since they are only reached through LoadGame.
        if (ObscuredPrefs.HasKey(Xxtea.Encrypt("FirstGame")) == false)
        {
            SaveGame();
            SaveTutorial();
            // On first launch a nonzero Diamond already held in memory marks the user as blocked,
            // and SaveGame has already run by then, so the flag is only persisted by a later save.
            if (GameStatic.Diamond != 0)
            {
                GameStatic.blockUser = 1;
            }
            // The marker is written last, so if anything above throws, the next launch treats the
            // game as new again.
            ObscuredPrefs.SetInt(Xxtea.Encrypt("FirstGame"), 1);
        }
        else
            LoadGame();
    }

    /// <summary>
    /// Luu du lieu
    /// </summary>
    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // Any scene except loadingFirst and menu triggers a full save; the map scene is not
        // excluded, so it is saved before it is uploaded below.
        if (scene.name != "loadingFirst" && scene.name != "menu")
        {
            SaveGame();
            SaveTutorial();
        }


        // neu vao map thi up du lieu
        if (scene.name == "map")
        {
            // The upload uses the stored user id as is; UploadData sends whatever
            // SocialLoginController._myFile holds at this moment.
            UploadData(SocialLoginController._myFile);
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Only the transition into pause saves; resuming passes false and does nothing.
        if (pauseStatus)
        {
            if (SceneManager.GetActiveScene().name != "menu")
            {
                if (SceneManager.GetActiveScene().name != "loadingFirst")
                {
                    SaveGame();
                    SaveTutorial();
                }
            }
        }
    }

    private void OnApplicationQuit()
    {
        // Unlike the pause and scene hooks, quitting saves even from the menu or loading scene.
        SaveGame();
        SaveTutorial();
    }

    /// <summary>
    /// Mirror of SaveGame: each scalar is read as an encrypted string, decrypted and parsed with
    /// Convert.ToInt32, so a stored value that is not a whole-number string throws here and stops
    /// the rest of the load.
    /// </summary>
    public void LoadGame()
    {
        GameStatic.DaySaved = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("DaySaved"))));
        GameStatic.heroSelected = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("HeroSelected"))));
        GameStatic.Vip = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("VIP"))));
        GameStatic.Diamond = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("Diamond"))));
        GameStatic.diamondIAPCount = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("diamondIAPCount"))));
        GameStatic.Star = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("Star"))));
        GameStatic.Potion = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("Potion"))));

        // Each array is stored as one encrypted JSON string per element, and JsonToObjectsArray
        // rebuilds the elements in the same order and count.
        GameStatic.StagePrefs = JsonToObjectsArray<StagePrefs>(PlayerPrefsX.GetStringArray(Xxtea.Encrypt("StagePrefs")));
        GameStatic.HeroPrefs = JsonToObjectsArray<HeroPrefs>(PlayerPrefsX.GetStringArray(Xxtea.Encrypt("HeroPrefs")));
        GameStatic.SoldierPrefs = JsonToObjectsArray<SoldierPrefs>(PlayerPrefsX.GetStringArray(Xxtea.Encrypt("SoldierPrefs")));
        GameStatic.SkillPrefs = JsonToObjectsArray<SkillPrefs>(PlayerPrefsX.GetStringArray(Xxtea.Encrypt("SkillPrefs")));
        GameStatic.ItemBagPrefs = JsonToObjectsArray<ItemBagPrefs>(PlayerPrefsX.GetStringArray(Xxtea.Encrypt("ItemBagPrefs")));
        GameStatic.SeedPrefs = JsonToObjectsArray<SeedPrefs>(PlayerPrefsX.GetStringArray(Xxtea.Encrypt("SeedPrefs")));
        GameStatic.AchievementPrefs = JsonToObjectsArray<AchievementPrefs>(PlayerPrefsX.GetStringArray(Xxtea.Encrypt("AchievementPrefs")));
        GameStatic.DailyAchievementPrefs = JsonToObjectsArray<DailyAchievementPrefs>(PlayerPrefsX.GetStringArray(Xxtea.Encrypt("DailyAchievementPrefs")));
        // The sale arrays use plain keys and no encryption, unlike the hero, stage and other
        // object arrays above.
        GameStatic._packageSale = PlayerPrefsX.GetIntArray("_packageSale");
        GameStatic._valuesSale = PlayerPrefsX.GetIntArray("_valuesSale");

        GameStatic.TrackingEnemiesDestroyed = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingEnemiesDestroyed"))));
        GameStatic.TrackingEnemiesDestroyedBySoldier = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingEnemiesDestroyedBySoldier"))));
        GameStatic.TrackingEnemiesDestroyedByTower = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingEnemiesDestroyedByTower"))));
        GameStatic.TrackingEnemiesDestroyedByHero = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingEnemiesDestroyedByHero"))));
        GameStatic.TrackingTowerDestroyed = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingTowerDestroyed"))));
        GameStatic.TrackingHeroUpgrade = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingHeroUpgrade"))));
        GameStatic.TrackingStarEarned = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingStarEarned"))));
        GameStatic.TrackingBossDestroyed = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingBossDestroyed"))));
        GameStatic.TrackingGoldEarned = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingGoldEarned"))));
        GameStatic.TrackingCastleUpgrade = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingCastleUpgrade"))));
        GameStatic.TrackingWined = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingWined"))));
        GameStatic.TrackingLosed = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingLosed"))));
        GameStatic.rate = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("rate"))));
        GameStatic.coutAds = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("coutAds"))));

        GameStatic.TrackingDailySoldierCalled = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingDailySoldierCalled"))));
        GameStatic.TrackingDailyUsedItemMap = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingDailyUsedItemMap"))));
        GameStatic.TrackingDailyUsedSkillMap = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingDailyUsedSkillMap"))));
        GameStatic.TrackingDailyVideoWatched = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingDailyVideoWatched"))));
        GameStatic.TrackingDailyWined = Convert.ToInt32(Xxtea.Decrypt(ObscuredPrefs.GetString(Xxtea.Encrypt("TrackingDailyWined"))));
        // The user id and avatar are stored as ordinary ObscuredPrefs strings under plain keys,
        // without the Xxtea layer used for the counters.
        SocialLoginController._myFile = ObscuredPrefs.GetString("userID");
        SocialLoginController._avatar = ObscuredPrefs.GetString("_avatar");

        GameStatic.vipExpire = ObscuredPrefs.GetInt("VIPExpire");
        GameStatic.DayViking = ObscuredPrefs.GetInt("DayViking");

        GameStatic.blockUser = ObscuredPrefs.GetInt("blockUser");
        GameStatic.refreshPVP = ObscuredPrefs.GetInt("refreshPVP");
        // countInappMoney is the only float here; it must keep using GetFloat to match the
        // SetFloat in SaveGame.
        GameStatic.countInappMoney = ObscuredPrefs.GetFloat("countInappMoney");
        GameStatic.isLoginPVP = ObscuredPrefs.GetInt("isLoginPVP");
        GameStatic.PVPCoin = ObscuredPrefs.GetInt("PVPCoin");
        GameStatic.isRefresh = ObscuredPrefs.GetInt("isRefresh");
        // The shop arrays are stored as int arrays and turned into Lists, because DialogShopPVP
        // holds them as Lists; SaveGame converts them back with ToArray.
        DialogShopPVP.arrItemShop = PlayerPrefsX.GetIntArray("arrItemShop").ToList();
        DialogShopPVP.arrPriceItemShop = PlayerPrefsX.GetIntArray("arrPriceItemShop").ToList();
        DialogShopPVP.arrOutOf = PlayerPrefsX.GetIntArray("arrOutOf").ToList();

        // Tutorials and the VIP dates are read last; LoadDayVIP leaves the GameStatic dates
        // unchanged when their keys are absent.
        LoadTutorial();
        LoadDayVIP();
    }


    /// <summary>
    /// Writes every field LoadGame reads, using the same keys and the same encryption on each, so
    /// adding a field means adding the write here and the read in LoadGame together. Tutorials are
    /// saved separately by SaveTutorial, which is why every caller runs both methods.
    /// </summary>
    public void SaveGame()
    {
        ObscuredPrefs.SetString(Xxtea.Encrypt("DaySaved"), Xxtea.Encrypt(GameStatic.DaySaved.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("HeroSelected"), Xxtea.Encrypt(GameStatic.heroSelected.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("VIP"), Xxtea.Encrypt(GameStatic.Vip.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("Diamond"), Xxtea.Encrypt(GameStatic.Diamond.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("diamondIAPCount"), Xxtea.Encrypt(GameStatic.diamondIAPCount.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("Star"), Xxtea.Encrypt(GameStatic.Star.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("Potion"), Xxtea.Encrypt(GameStatic.Potion.ToString()));

        // ObjectsToJsonArray reads the Length of each array, so a null array in GameStatic throws
        // at this point and skips every later write.
        PlayerPrefsX.SetStringArray(Xxtea.Encrypt("StagePrefs"), ObjectsToJsonArray(GameStatic.StagePrefs));
        PlayerPrefsX.SetStringArray(Xxtea.Encrypt("HeroPrefs"), ObjectsToJsonArray(GameStatic.HeroPrefs));
        PlayerPrefsX.SetStringArray(Xxtea.Encrypt("SoldierPrefs"), ObjectsToJsonArray(GameStatic.SoldierPrefs));
        PlayerPrefsX.SetStringArray(Xxtea.Encrypt("SkillPrefs"), ObjectsToJsonArray(GameStatic.SkillPrefs));
        PlayerPrefsX.SetStringArray(Xxtea.Encrypt("ItemBagPrefs"), ObjectsToJsonArray(GameStatic.ItemBagPrefs));
        PlayerPrefsX.SetStringArray(Xxtea.Encrypt("SeedPrefs"), ObjectsToJsonArray(GameStatic.SeedPrefs));
        PlayerPrefsX.SetStringArray(Xxtea.Encrypt("AchievementPrefs"), ObjectsToJsonArray(GameStatic.AchievementPrefs));
        PlayerPrefsX.SetStringArray(Xxtea.Encrypt("DailyAchievementPrefs"), ObjectsToJsonArray(GameStatic.DailyAchievementPrefs));
        PlayerPrefsX.SetIntArray("_packageSale", GameStatic._packageSale);
        PlayerPrefsX.SetIntArray("_valuesSale", GameStatic._valuesSale);

        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingEnemiesDestroyed"), Xxtea.Encrypt(GameStatic.TrackingEnemiesDestroyed.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingEnemiesDestroyedBySoldier"), Xxtea.Encrypt(GameStatic.TrackingEnemiesDestroyedBySoldier.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingEnemiesDestroyedByTower"), Xxtea.Encrypt(GameStatic.TrackingEnemiesDestroyedByTower.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingEnemiesDestroyedByHero"), Xxtea.Encrypt(GameStatic.TrackingEnemiesDestroyedByHero.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingTowerDestroyed"), Xxtea.Encrypt(GameStatic.TrackingTowerDestroyed.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingHeroUpgrade"), Xxtea.Encrypt(GameStatic.TrackingHeroUpgrade.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingStarEarned"), Xxtea.Encrypt(GameStatic.TrackingStarEarned.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingBossDestroyed"), Xxtea.Encrypt(GameStatic.TrackingBossDestroyed.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingGoldEarned"), Xxtea.Encrypt(GameStatic.TrackingGoldEarned.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingCastleUpgrade"), Xxtea.Encrypt(GameStatic.TrackingCastleUpgrade.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingWined"), Xxtea.Encrypt(GameStatic.TrackingWined.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingLosed"), Xxtea.Encrypt(GameStatic.TrackingLosed.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("rate"), Xxtea.Encrypt(GameStatic.rate.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("coutAds"), Xxtea.Encrypt(GameStatic.coutAds.ToString()));

        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingDailySoldierCalled"), Xxtea.Encrypt(GameStatic.TrackingDailySoldierCalled.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingDailyUsedItemMap"), Xxtea.Encrypt(GameStatic.TrackingDailyUsedItemMap.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingDailyUsedSkillMap"), Xxtea.Encrypt(GameStatic.TrackingDailyUsedSkillMap.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingDailyVideoWatched"), Xxtea.Encrypt(GameStatic.TrackingDailyVideoWatched.ToString()));
        ObscuredPrefs.SetString(Xxtea.Encrypt("TrackingDailyWined"), Xxtea.Encrypt(GameStatic.TrackingDailyWined.ToString()));
        ObscuredPrefs.SetString("userID", SocialLoginController._myFile);
        ObscuredPrefs.SetString("_avatar", SocialLoginController._avatar);

        ObscuredPrefs.SetInt("VIPExpire", GameStatic.vipExpire);
        ObscuredPrefs.SetInt("DayViking", GameStatic.DayViking);

        ObscuredPrefs.SetInt("blockUser", GameStatic.blockUser);
        ObscuredPrefs.SetInt("refreshPVP", GameStatic.refreshPVP);
        // Kept as a float to match GetFloat in LoadGame; changing either side alone would make the
        // load read the wrong type.
        ObscuredPrefs.SetFloat("countInappMoney", GameStatic.countInappMoney);
        ObscuredPrefs.SetInt("isLoginPVP", GameStatic.isLoginPVP);
        ObscuredPrefs.SetInt("PVPCoin", GameStatic.PVPCoin);
        ObscuredPrefs.SetInt("isRefresh", GameStatic.isRefresh);
        // The shop Lists are copied to arrays because PlayerPrefsX stores int arrays.
        PlayerPrefsX.SetIntArray("arrItemShop", DialogShopPVP.arrItemShop.ToArray());
        PlayerPrefsX.SetIntArray("arrPriceItemShop", DialogShopPVP.arrPriceItemShop.ToArray());
        PlayerPrefsX.SetIntArray("arrOutOf", DialogShopPVP.arrOutOf.ToArray());
    }

    /// <summary>
    /// Builds a snapshot of GameStatic and starts the uploads without waiting for them. The full
    /// save is always sent, and then either the PVP subset or a block request, depending on
    /// blockUser. Both coroutines run on this object, so they run at the same time with no set
    /// order of arrival. The sale arrays, rate, coutAds, PVPCoin, refreshPVP, isRefresh, the shop
    /// lists and the VIP dates are not part of the snapshot and stay local.
    /// </summary>
    private void UploadData(string userId)
    {
        var saveData = new UserSaveData()
        {
            DaySaved = GameStatic.DaySaved,
            heroSelected = GameStatic.heroSelected,
            Vip = GameStatic.Vip,
            Diamond = GameStatic.Diamond,
            diamondIAPCount = GameStatic.diamondIAPCount,
            Star = GameStatic.Star,
            Potion = GameStatic.Potion,
            StagePrefs = GameStatic.StagePrefs,
            HeroPrefs = GameStatic.HeroPrefs,
            SoldierPrefs = GameStatic.SoldierPrefs,
            SkillPrefs = GameStatic.SkillPrefs,
            ItemBagPrefs = GameStatic.ItemBagPrefs,
            SeedPrefs = GameStatic.SeedPrefs,
            AchievementPrefs = GameStatic.AchievementPrefs,
            DailyAchievementPrefs = GameStatic.DailyAchievementPrefs,
            TrackingEnemiesDestroyed = GameStatic.TrackingEnemiesDestroyed,
            TrackingEnemiesDestroyedBySoldier = GameStatic.TrackingEnemiesDestroyedBySoldier,
            TrackingEnemiesDestroyedByTower = GameStatic.TrackingEnemiesDestroyedByTower,
            TrackingEnemiesDestroyedByHero = GameStatic.TrackingEnemiesDestroyedByHero,
            TrackingTowerDestroyed = GameStatic.TrackingTowerDestroyed,
            TrackingHeroUpgrade = GameStatic.TrackingHeroUpgrade,
            TrackingStarEarned = GameStatic.TrackingStarEarned,
            TrackingBossDestroyed = GameStatic.TrackingBossDestroyed,
            TrackingGoldEarned = GameStatic.TrackingGoldEarned,
            TrackingCastleUpgrade = GameStatic.TrackingCastleUpgrade,
            TrackingWined = GameStatic.TrackingWined,
            TrackingLosed = GameStatic.TrackingLosed,
            TrackingDailySoldierCalled = GameStatic.TrackingDailySoldierCalled,
            TrackingDailyUsedItemMap = GameStatic.TrackingDailyUsedItemMap,
            TrackingDailyUsedSkillMap = GameStatic.TrackingDailyUsedSkillMap,
            TrackingDailyVideoWatched = GameStatic.TrackingDailyVideoWatched,
            TrackingDailyWined = GameStatic.TrackingDailyWined,
            vipExpire = GameStatic.vipExpire,
            DayViking = GameStatic.DayViking,
            Tutorials = GameStatic.Tutorials,
            blockUser = GameStatic.blockUser,
            countInappMoney = GameStatic.countInappMoney,
            isLoginPVP = GameStatic.isLoginPVP
        };

        // JsonUtility serializes only fields that UserSaveData exposes to Unity's serializer, so a
        // member it cannot serialize is dropped from the JSON.
        String saveDataStr = JsonUtility.ToJson(saveData);
        StartCoroutine(UploadDataUser(saveDataStr, userId, Application.version));

        // A user with blockUser 0 gets the PVP upload; any other value, including the 1 set in
        // GameLaunch, sends BlockUser instead.
        if (GameStatic.blockUser == 0)
        {
            // The PVP payload carries only the hero, soldier, skill, item and seed arrays;
            // currencies and counters are left out.
            var saveDataPVP = new UserSavePVPData()
            {
                HeroPrefs = GameStatic.HeroPrefs,
                SoldierPrefs = GameStatic.SoldierPrefs,
                SkillPrefs = GameStatic.SkillPrefs,
                ItemBagPrefs = GameStatic.ItemBagPrefs,
                SeedPrefs = GameStatic.SeedPrefs
            };

            String saveDataPVPStr = JsonUtility.ToJson(saveDataPVP);
            StartCoroutine(UploadDataUserPVP(saveDataPVPStr, userId, Application.version));
        }
        else
        {
            StartCoroutine(BlockUser(userId));
        }
    }

    /// <summary>
    /// Posts the full save as form fields, with an action field whose name and value are the same,
    /// plus the user id, the JSON and the app version. The coroutine waits for the response and
    /// only logs it; neither an error nor the response text changes any local state.
    /// </summary>
    IEnumerator UploadDataUser(string jsonData, string userID, string version)
    {
        WWWForm form = new WWWForm();
        form.AddField("SetUserData", "SetUserData");
        form.AddField("userID", userID);
        form.AddField("DataJson", jsonData);
        form.AddField("VersionData", version);

        string uploadUrl = "https://zenrovia.example/FrontierWar/SaveDataUser.php";

        var w = new WWW(uploadUrl, form);
        yield return w;

        if (w.error != null)
        {
            Debug.Log(w.error);
        }
        else
        {
            Debug.Log("Upload data thanh cong" + w.text);
        }
    }

    /// <summary>
    /// Sends only the action field and the user id to the same script as the full save, without any
    /// save data.
    /// </summary>
    IEnumerator BlockUser(string userID)
    {
        WWWForm form = new WWWForm();
        form.AddField("BlockUser", "BlockUser");
        form.AddField("userID", userID);

        string uploadUrl = "https://zenrovia.example/FrontierWar/SaveDataUser.php";

        var w = new WWW(uploadUrl, form);
        yield return w;

        if (w.error != null)
        {
            Debug.Log(w.error);
        }
        else
        {
            Debug.Log("Upload data thanh cong" + w.text);
        }
    }

    /// <summary>
    /// Same shape as UploadDataUser with a different action field; the JSON here is the PVP subset
    /// built in UploadData.
    /// </summary>
    IEnumerator UploadDataUserPVP(string jsonData, string userID, string version)
    {
        WWWForm form = new WWWForm();
        form.AddField("SetUserDataPVP", "SetUserDataPVP");
        form.AddField("userID", userID);
        form.AddField("DataJson", jsonData);
        form.AddField("VersionData", version);

        string uploadUrl = "https://zenrovia.example/FrontierWar/SaveDataUser.php";

        var w = new WWW(uploadUrl, form);
        yield return w;

        if (w.error != null)
        {
            Debug.Log(w.error);
        }
        else
        {
            Debug.Log("Upload data thanh cong" + w.text);
        }
    }

    /// <summary>
    /// Shows the loading dialog for the whole request and destroys it once the request ends,
    /// whether or not it failed. The power value is posted as a separate field next to the
    /// formation JSON.
    /// </summary>
    IEnumerator UploadFormationPVP(string jsonData, int power, string userID, string version)
    {
        GameObject _dialogLoadingIns = Instantiate(_dialogLoading);

        WWWForm form = new WWWForm();
        form.AddField("SetFormationPVP", "SetFormationPVP");
        form.AddField("userID", userID);
        form.AddField("power", power);
        form.AddField("DataJson", jsonData);
        form.AddField("VersionData", version);

        string uploadUrl = "https://zenrovia.example/FrontierWar/PVPController.php";

        var w = new WWW(uploadUrl, form);
        yield return w;

        if (w.error != null)
        {
            Debug.Log(w.error);
        }
        else
        {
            Debug.Log("Upload data thanh cong" + w.text);
        }

        Destroy(_dialogLoadingIns);
    }

    /// <summary>
    /// Requests a battle for the given user id and only logs the result; like UploadFormationPVP it
    /// covers the wait with the loading dialog.
    /// </summary>
    IEnumerator MakeBattle(string userID)
    {
        GameObject _dialogLoadingIns = Instantiate(_dialogLoading);

        WWWForm form = new WWWForm();
        form.AddField("MakeBattle", "MakeBattle");
        form.AddField("userID", userID);

        string uploadUrl = "https://zenrovia.example/FrontierWar/PVPController.php";

        var w = new WWW(uploadUrl, form);
        yield return w;

        if (w.error != null)
        {
            Debug.Log(w.error);
        }
        else
        {
            Debug.Log("Make Batlle Success" + w.text);
        }

        Destroy(_dialogLoadingIns);
    }

    /// <summary>
    /// Public entry point, since the coroutine is private; the manager must be active for
    /// StartCoroutine to run it.
    /// </summary>
    public void SetFormationTeam(String jsonData, int power, string userID, string version)
    {
        StartCoroutine(UploadFormationPVP(jsonData, power, userID, version));
    }

    /// <summary>
    /// Kept apart from SaveGame, and every save path calls it right after SaveGame so the two stay
    /// in step.
    /// </summary>
    public void SaveTutorial()
    {
        PlayerPrefsX.SetIntArray(Xxtea.Encrypt("Tutorials"), GameStatic.Tutorials);
    }

    /// <summary>
    /// Public wrapper that starts MakeBattle on this persistent object.
    /// </summary>
    public void MakeBattleUser(string userID)
    {
        StartCoroutine(MakeBattle(userID));
    }

    private void LoadTutorial()
    {
        GameStatic.Tutorials = PlayerPrefsX.GetIntArray(Xxtea.Encrypt("Tutorials"));
    }

    /// <summary>
    /// Sets both VIP dates to the same moment and writes them at once, without waiting for
    /// SaveGame. The "D" format with the invariant culture keeps only the long date, so a value
    /// saved in the afternoon loads back as midnight of that day.
    /// </summary>
    public void SaveDayVIP(DateTime now)
    {
        GameStatic.DayVIP = now;
        GameStatic.DayVipPurchase = now;
        ObscuredPrefs.SetString("DayVIP", GameStatic.DayVIP.ToString("D", CultureInfo.InvariantCulture));
        ObscuredPrefs.SetString("DayVipPurchase", GameStatic.DayVipPurchase.ToString("D", CultureInfo.InvariantCulture));
    }

    void LoadDayVIP()
    {
        if (ObscuredPrefs.HasKey("DayVIP"))
        {
            // The invariant culture matches the one used by SaveDayVIP, so the text written there
            // parses here regardless of the device locale.
            GameStatic.DayVIP = DateTime.Parse(ObscuredPrefs.GetString("DayVIP"), CultureInfo.InvariantCulture);
        }

        if (ObscuredPrefs.HasKey("DayVipPurchase"))
        {
            GameStatic.DayVipPurchase = DateTime.Parse(ObscuredPrefs.GetString("DayVipPurchase"), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Serializes one object to JSON and encrypts the whole string, giving one element of a stored
    /// string array.
    /// </summary>
    private string ObjectToJson(System.Object serializableObject)
    {
        string obj2Json = JsonUtility.ToJson(serializableObject);
        return Xxtea.Encrypt(obj2Json);
    }

    /// <summary>
    /// Reverse of ObjectToJson: decrypts first, then lets JsonUtility build a T from the text.
    /// </summary>
    T JsonToObject<T>(string serialized)
    {
        return JsonUtility.FromJson<T>(Xxtea.Decrypt(serialized));
    }

    /// <summary>
    /// Keeps order and count: three stage entries become three encrypted strings, where index i
    /// holds element i. An empty array gives an empty result.
    /// </summary>
    private string[] ObjectsToJsonArray(System.Object[] serializableObjects)
    {
        string[] jsonArray = new string[serializableObjects.Length];
        for (int i = 0; i < jsonArray.Length; i++)
        {
            jsonArray[i] = ObjectToJson(serializableObjects[i]);
        }
        return jsonArray;
    }

    /// <summary>
    /// Rebuilds one object per stored string in the same order; an empty string array gives an
    /// empty T array, and any element that fails to decrypt or parse fails the whole call.
    /// </summary>
    T[] JsonToObjectsArray<T>(string[] serialized)
    {
        T[] objects = new T[serialized.Length];
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i] = JsonToObject<T>(serialized[i]);
        }
        return objects;
    }
}
