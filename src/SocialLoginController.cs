/*
 * Signs the player in with Facebook, Google Play Games or as a guest, and syncs progress with a
 * remote save service. A successful sign-in stores the account id in the static _myFile, writes
 * the login mode to the PlayerPrefs key login, shows the loading dialog and starts GetDataUser.
 * That coroutine asks the server for the user's record. A reply of 0 means none exists, so the
 * current GameStatic state is packed into UserSaveData and uploaded by CreateUser; any other reply
 * is parsed and copied into GameStatic. Both success paths load the map scene, and a network error
 * resets login to 0 and shows a failure popup.
 */
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using TMPro;
using Facebook.Unity;
using static MNPopup;
using CodeStage.AntiCheat.ObscuredTypes;
using ArabicSupport;

public class SocialLoginController : MonoBehaviour
{
    /// <summary>
    /// Account id of the signed-in user. SceneMenu treats an empty value as not logged in, and
    /// GetDataUser clears it again on a download error.
    /// </summary>
    public static string _myFile = string.Empty;
    /// <summary>
    /// Avatar location built from the provider's data at sign-in; guests never set it.
    /// </summary>
    public static string _avatar = string.Empty;

    public GameObject _loadingDialog;


    public Image logoGoogle;
    public TextMeshProUGUI titleGoogle;
    public TextMeshProUGUI desGoogle;


    public Image GoogleBtn;

    public Sprite[] logoGoogleSprites;
    public Sprite[] btnGoogleSprites;

    /// <summary>
    /// Each time the dialog is enabled, the Google card is reset to its first sprites and fixed
    /// texts, and both images take their sprites' native sizes.
    /// </summary>
    private void OnEnable()
    {
        logoGoogle.sprite = logoGoogleSprites[0];
        GoogleBtn.sprite = btnGoogleSprites[0];
        titleGoogle.text = "Google";
        GoogleBtn.SetNativeSize();
        logoGoogle.SetNativeSize();
        desGoogle.text = "Use Google Sign-in to safeguard your progress and to play on multiple devices";
    }
    public void LoginWithFacebook()
    {
        // Requests read permissions; the outcome arrives in AuthCallback.
        var perms = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(perms, AuthCallback);
    }

    public void LoginWithGoogle()
    {
        // The callback casts Social.localUser to PlayGamesLocalUser, so Play Games must be the
        // active social platform for the id and avatar reads to succeed.
        Social.localUser.Authenticate((bool success) => {
            if (success)
            {
                // The loading dialog is hidden again only on a failure path; on success the scene
                // change replaces it.
                _loadingDialog.SetActive(true);

                _myFile = ((PlayGamesLocalUser)Social.localUser).id;
                // Mode 2 marks a Google login.
                PlayerPrefs.SetInt("login", 2);
                _avatar = ((PlayGamesLocalUser)Social.localUser).AvatarURL;
                DownloadDataFromServer(_myFile);
            }
            else
            {
                MNPopup pop = new MNPopup("Login Failed", "Please check your connection and try again!");
                pop.AddAction("Ok", () => { });
                pop.AddDismissListener(() => { });
                pop.Show();
            }
        });
    }

    void AuthCallback(ILoginResult result)
    {
        // Success is judged by FB.IsLoggedIn, not by the result object, so a cancelled or failed
        // login ends in the popup branch.
        if (FB.IsLoggedIn)
        {
            _loadingDialog.SetActive(true);
            var aToken = AccessToken.CurrentAccessToken;
            _myFile = aToken.UserId;
            // The avatar is a picture path built from the user id, and mode 1 marks a Facebook
            // login.
            _avatar = "graph.facebook.com/" + _myFile + "/picture?type=normal";
            PlayerPrefs.SetInt("login", 1);
            DownloadDataFromServer(_myFile);
        }
        else
        {
            MNPopup pop = new MNPopup("Login Failed", "Please login to sync other devices!");
            pop.AddAction("Ok", () => { });
            pop.AddDismissListener(() => { });
            pop.Show();
        }
    }

    /// <summary>
    /// Guest mode 3 skips the server entirely and loads the map with local data, leaving _myFile
    /// empty.
    /// </summary>
    public void LoginWithGuest()
    {
        PlayerPrefs.SetInt("login", 3);
        SceneManager.LoadScene("map");
    }

    private void DownloadDataFromServer(string userID)
    {
        StartCoroutine(GetDataUser(userID));
    }

    public void CloseLoginDialog()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Posts a form with an empty CreateUserData field, the user id, the JSON save and the app
    /// version.
    /// </summary>
    private IEnumerator CreateUser(string jsonData, string userID, string version)
    {
        WWWForm form = new WWWForm();
        form.AddField("CreateUserData", string.Empty);
        form.AddField("userID", userID);
        form.AddField("DataJson", jsonData);
        form.AddField("VersionData", version);

        string uploadUrl = "https://save-server.example/FrontierWar/SaveDataUser.php";
        WWW w = new WWW(uploadUrl, form);
        yield return w;
        // An error sets the mode back to 0, so the next menu load shows the login dialog again.
        // _myFile keeps the id that was set at sign-in.
        if (w.error != null)
        {
            PlayerPrefs.SetInt("login", 0);
            _loadingDialog.SetActive(false);
            MNPopup pop = new MNPopup("Login Failed", "Please check your connection and try again!");
            pop.AddAction("Ok", () => { });
            pop.AddDismissListener(() => { });
            pop.Show();
        }
        else
        {
            // On success the map scene loads; the response text is only logged.
            SceneManager.LoadScene("map");
            Debug.Log("Tao user thanh cong" + w.text);
        }
    }

    private IEnumerator GetDataUser(string userID)
    {
        // Fetches the stored record with a GET request whose query carries the user id.
        string uploadUrl = "https://save-server.example/FrontierWar/SaveDataUser.php?GetUserData&userID=" + userID;
        WWW w = new WWW(uploadUrl);
        yield return w;

        // On error the mode, the stored id and the loading dialog are all reset, so SceneMenu will
        // offer login again.
        if (w.error != null)
        {
            Debug.Log(w.error);
            PlayerPrefs.SetInt("login", 0);
            _myFile = string.Empty;
            _loadingDialog.SetActive(false);
            MNPopup pop = new MNPopup("Login Failed", "Please check your connection and try again!");
            pop.AddAction("Ok", () => { });
            pop.AddDismissListener(() => { });
            pop.Show();
        }
        else
        {
            // The server replies with the text 0 when it holds no record for this id. On that
            // first login the local progress is uploaded instead of being replaced.
            if (w.text == "0")
            {
                
                UserSaveData data = new UserSaveData();
                data.DaySaved = GameStatic.DaySaved;
                data.heroSelected = GameStatic.heroSelected;
                data.Vip = GameStatic.Vip;
                data.Diamond = GameStatic.Diamond;
                data.diamondIAPCount = GameStatic.diamondIAPCount;
                data.Star = GameStatic.Star;
                data.Potion = GameStatic.Potion;
                // Arrays are assigned by reference, so the record points at the same arrays as
                // GameStatic until ToJson serializes them.
                data.StagePrefs = GameStatic.StagePrefs;
                data.HeroPrefs = GameStatic.HeroPrefs;
                data.SoldierPrefs = GameStatic.SoldierPrefs;
                data.SkillPrefs = GameStatic.SkillPrefs;
                data.ItemBagPrefs = GameStatic.ItemBagPrefs;
                data.SeedPrefs = GameStatic.SeedPrefs;
                data.AchievementPrefs = GameStatic.AchievementPrefs;

                data.DailyAchievementPrefs = GameStatic.DailyAchievementPrefs;

                data.TrackingEnemiesDestroyed = GameStatic.TrackingEnemiesDestroyed;
                data.TrackingEnemiesDestroyedBySoldier = GameStatic.TrackingEnemiesDestroyedBySoldier;
                data.TrackingEnemiesDestroyedByTower = GameStatic.TrackingEnemiesDestroyedByTower;
                data.TrackingEnemiesDestroyedByHero = GameStatic.TrackingEnemiesDestroyedByHero;
                data.TrackingTowerDestroyed = GameStatic.TrackingTowerDestroyed;
                data.TrackingHeroUpgrade = GameStatic.TrackingHeroUpgrade;
                data.TrackingStarEarned = GameStatic.TrackingStarEarned;
                data.TrackingBossDestroyed = GameStatic.TrackingBossDestroyed;
                data.TrackingGoldEarned = GameStatic.TrackingGoldEarned;
                data.TrackingCastleUpgrade = GameStatic.TrackingCastleUpgrade;
                data.TrackingWined = GameStatic.TrackingWined;
                data.TrackingLosed = GameStatic.TrackingLosed;
                data.TrackingDailySoldierCalled = GameStatic.TrackingDailySoldierCalled;
                data.TrackingDailyUsedItemMap = GameStatic.TrackingDailyUsedItemMap;
                data.TrackingDailyUsedSkillMap = GameStatic.TrackingDailyUsedSkillMap;
                data.TrackingDailyVideoWatched = GameStatic.TrackingDailyVideoWatched;
                data.TrackingDailyWined = GameStatic.TrackingDailyWined;

                data.vipExpire = GameStatic.vipExpire;
                data.DayViking = GameStatic.DayViking;
                data.Tutorials = GameStatic.Tutorials;
                data.blockUser = GameStatic.blockUser;
                data.countInappMoney = GameStatic.countInappMoney;
                data.isLoginPVP = GameStatic.isLoginPVP;

                // Serializing here means the upload carries GameStatic as it stands now. Version
                // is taken from Application.version.
                string jsonData = JsonUtility.ToJson(data);
                StartCoroutine(CreateUser(jsonData, userID, Application.version));
            }
            else
            {
                Debug.Log("Lay du lieu thanh cong" + w.text);
                // Any reply other than 0 is parsed as a full save, and every listed field
                // overwrites local progress. Fields absent from the JSON keep the values a new
                // UserSaveData has, and GameStatic receives those values.
                UserSaveData data = JsonUtility.FromJson<UserSaveData>(w.text);
                GameStatic.DaySaved = data.DaySaved;
                GameStatic.heroSelected = data.heroSelected;
                GameStatic.Vip = data.Vip;
                GameStatic.Diamond = data.Diamond;
                GameStatic.diamondIAPCount = data.diamondIAPCount;
                GameStatic.Star = data.Star;
                GameStatic.Potion = data.Potion;
                GameStatic.StagePrefs = data.StagePrefs;
                GameStatic.HeroPrefs = data.HeroPrefs;
                GameStatic.SoldierPrefs = data.SoldierPrefs;
                GameStatic.SkillPrefs = data.SkillPrefs;
                GameStatic.ItemBagPrefs = data.ItemBagPrefs;
                GameStatic.SeedPrefs = data.SeedPrefs;
                GameStatic.AchievementPrefs = data.AchievementPrefs;

                GameStatic.DailyAchievementPrefs = data.DailyAchievementPrefs;

                GameStatic.TrackingEnemiesDestroyed = data.TrackingEnemiesDestroyed;
                GameStatic.TrackingEnemiesDestroyedBySoldier = data.TrackingEnemiesDestroyedBySoldier;
                GameStatic.TrackingEnemiesDestroyedByTower = data.TrackingEnemiesDestroyedByTower;
                GameStatic.TrackingEnemiesDestroyedByHero = data.TrackingEnemiesDestroyedByHero;
                GameStatic.TrackingTowerDestroyed = data.TrackingTowerDestroyed;
                GameStatic.TrackingHeroUpgrade = data.TrackingHeroUpgrade;
                GameStatic.TrackingStarEarned = data.TrackingStarEarned;
                GameStatic.TrackingBossDestroyed = data.TrackingBossDestroyed;
                GameStatic.TrackingGoldEarned = data.TrackingGoldEarned;
                GameStatic.TrackingCastleUpgrade = data.TrackingCastleUpgrade;
                GameStatic.TrackingWined = data.TrackingWined;
                GameStatic.TrackingLosed = data.TrackingLosed;
                GameStatic.TrackingDailySoldierCalled = data.TrackingDailySoldierCalled;
                GameStatic.TrackingDailyUsedItemMap = data.TrackingDailyUsedItemMap;
                GameStatic.TrackingDailyUsedSkillMap = data.TrackingDailyUsedSkillMap;
                GameStatic.TrackingDailyVideoWatched = data.TrackingDailyVideoWatched;
                GameStatic.TrackingDailyWined = data.TrackingDailyWined;

                GameStatic.vipExpire = data.vipExpire;
                GameStatic.DayViking = data.DayViking;
                GameStatic.Tutorials = data.Tutorials;
                GameStatic.blockUser = data.blockUser;
                GameStatic.countInappMoney = data.countInappMoney;
                GameStatic.isLoginPVP = data.isLoginPVP;
                // The map loads only after GameStatic holds the downloaded data, so stage markers
                // such as BtnFlag read the synced records in their Start.
                SceneManager.LoadScene("map");
            }
        }
    }
}
