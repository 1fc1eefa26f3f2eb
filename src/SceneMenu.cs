/*
 * Defines the save record that is exchanged as JSON with the remote save service, and runs the
 * main menu scene. UserSaveData mirrors GameStatic field by field, and SocialLoginController fills
 * it or reads it back. On Awake, SceneMenu initializes sound, sets the two toggle markers, seeds
 * two timestamps in PlayerPrefs, starts the menu music and decides from the stored login mode
 * whether the login dialog and button appear. Its click handlers flip music and sound, and start
 * the map load through a loading dialog.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// JsonUtility serializes the public fields of this class. A field added here has to be copied both
/// ways in SocialLoginController.GetDataUser to take part in sync.
/// </summary>
[Serializable]
public class UserSaveData
{
    public ObscuredInt DaySaved;
    public ObscuredInt heroSelected;
    public ObscuredInt Vip;
    public ObscuredInt Diamond;
    public ObscuredInt diamondIAPCount;
    /// <summary>
    /// BtnBoss and BtnFlag compare GameStatic.Star with each stage's starCondition, so this value
    /// decides which stages open after a download.
    /// </summary>
    public int Star;
    public ObscuredInt Potion;

    public StagePrefs[] StagePrefs;
    public HeroPrefs[] HeroPrefs;
    public SoldierPrefs[] SoldierPrefs;
    public SkillPrefs[] SkillPrefs;
    public ItemBagPrefs[] ItemBagPrefs;
    public SeedPrefs[] SeedPrefs;
    public AchievementPrefs[] AchievementPrefs;
    public DailyAchievementPrefs[] DailyAchievementPrefs;
    public int TrackingEnemiesDestroyed;
    public int TrackingEnemiesDestroyedBySoldier;
    public int TrackingEnemiesDestroyedByTower;
    public int TrackingEnemiesDestroyedByHero;
    public int TrackingTowerDestroyed;
    public int TrackingHeroUpgrade;
    public int TrackingStarEarned;
    public int TrackingBossDestroyed;
    public int TrackingGoldEarned;
    public int TrackingCastleUpgrade;
    public int TrackingWined;
    public int TrackingLosed;
    public int TrackingDailySoldierCalled;
    public int TrackingDailyUsedItemMap;
    public int TrackingDailyUsedSkillMap;
    public int TrackingDailyVideoWatched;
    public int TrackingDailyWined;
    public ObscuredInt vipExpire;
    public ObscuredInt DayViking;
    public int[] Tutorials;
    public ObscuredInt blockUser;
    public float countInappMoney = 0;
    public int isLoginPVP = 0;
   
}

public class SceneMenu : MonoBehaviour
{
    [SerializeField] GameObject musicX;
    [SerializeField] GameObject soundX;


    public GameObject _loginDialog;
    public GameObject _loginButton;
    /// <summary>
    /// The frame rate is capped at 60. SoundManager.Init runs before IsMusic and IsSound are read,
    /// and musicX or soundX is shown when its channel is off.
    /// </summary>
    private void Awake()
    {
        Application.targetFrameRate = 60;

        SoundManager.Init();
        if (!SoundManager.IsMusic)
        {
            musicX.SetActive(true);
        }
        else
        {
            musicX.SetActive(false);
        }
        if (!SoundManager.IsSound)
        {
            soundX.SetActive(true);
        }
        else
        {
            soundX.SetActive(false);
        }

        // Each timestamp key is written only when it is missing, so values from the first launch
        // survive later menu loads. They hold the UTC time as DateTime.ToString text.
        if (!PlayerPrefs.HasKey("_lastDateTime1"))
        {
            PlayerPrefs.SetString("_lastDateTime1", DateTime.UtcNow.ToString());
        }
        if (!PlayerPrefs.HasKey("_lastDateTime2"))
        {
            PlayerPrefs.SetString("_lastDateTime2", DateTime.UtcNow.ToString());
        }

        SoundManager.PlayMusic("menu");

        // login holds the mode SocialLoginController writes: 0 after a failure or none yet, 1
        // Facebook, 2 Google, 3 guest. _myFile is static and stays empty until a login succeeds in
        // the current run, so on a fresh start this first branch shows both the dialog and the
        // button. Guest mode keeps only the button, and the remaining modes hide both.
        if (PlayerPrefs.GetInt("login", 0) == 0 || SocialLoginController._myFile == string.Empty || SocialLoginController._myFile == string.Empty)
        {
            _loginDialog.SetActive(true);
            _loginButton.SetActive(true);
        }else if(PlayerPrefs.GetInt("login", 0) == 3)
        {
            _loginButton.SetActive(true);
            _loginDialog.SetActive(false);
        }
        else
        {
            _loginButton.SetActive(false);
            _loginDialog.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles from the current state: music that is off gets volume 1 and its marker hidden, and
    /// music that is on gets volume 0 and its marker shown.
    /// </summary>
    public void OnClickMusic()
    {
        SoundManager.Play("ButtonClickSFX2");
        if (!SoundManager.IsMusic)
        {
            SoundManager.SetPlayerPrefsMusicVolume(1);
            musicX.SetActive(false);
        }
        else
        {
            SoundManager.SetPlayerPrefsMusicVolume(0);
            musicX.SetActive(true);
        }
    }

    public void ShowLoginDialog()
    {
        _loginDialog.SetActive(true);
    }

    public void OnClickSound()
    {
        SoundManager.Play("ButtonClickSFX2");

        // Same toggle as OnClickMusic, applied to the effects volume and soundX.
        if (!SoundManager.IsSound)
        {
            SoundManager.SetPlayerPrefsSFXVolume(1);
            soundX.SetActive(false);
        }
        else
        {
            SoundManager.SetPlayerPrefsSFXVolume(0);
            soundX.SetActive(true);
        }
    }

    public void OnClickStart()
    {
        SoundManager.Play("ButtonClickSFX");
        // Loads the loading dialog prefab from Resources and instantiates it. PrepareLoad(1) is
        // called before DoLoadIn, which loads the map scene.
        GameObject loadingDialog = Resources.Load<GameObject>("ui/loading");

        GameObject _loadingDialog = GameObject.Instantiate(loadingDialog);
        _loadingDialog.GetComponent<Dialog_Loading>().PrepareLoad(1);
        _loadingDialog.GetComponent<Dialog_Loading>().DoLoadIn("map", null);
    }
}
