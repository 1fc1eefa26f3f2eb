/*
 * Drives the map and battle dialogs through host commands: each tap line names a button and its
 * click handler, wait advances time, and scene loads a scene. Results are checked through objects
 * found by name, their Text, Image and RectTransform values, GameStatic fields and the screen
 * dump. Some tests restart with keepSave to prove that a purchase or a claim was stored in
 * PlayerPrefs.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Settings, the VIP card, achievements, the soldier icon, the PVP opponent card and the toast.
public class DialogTests
{
    /// <summary>
    /// Reads the Text component of the object that Game.Find returns; a missing object makes this
    /// throw instead of returning null.
    /// </summary>
    static string TextOf(string name) => Game.Find(name).GetComponent<Text>().text;

    [Fact]
    public void SettingsSlideInMirrorTheSoundStateAndToggleMusic()
    {
        Commands game = Game.Start();
        // Sound is muted once on the start screen before the map loads. The settings dialog must
        // therefore open with the sound mute mark on and the music mark off.
        game.Run("tap BtnSound OnClickSound", "scene map", "tap BtnSetting OnClickSetting");
        Assert.NotNull(Game.Find("MuteSound"));
        Assert.Null(Game.Find("MuteMusic"));
        // After the 1.1 s slide, the root sits at the camera's x with y 0, and the backdrop has
        // faded to half alpha.
        game.Run("wait 1.1");
        Assert.Equal(new Vector3(Camera.main.transform.position.x, 0, 0), Game.Find("Dialog_SettingRoot").transform.position);
        Assert.Equal(0.5f, Game.Find("Dialog_SettingPanel").GetComponent<Image>().color.a, 2);

        game.Run("tap BtnSettingMusic OnClickMusic");
        Assert.NotNull(Game.Find("MuteMusic"));
        Assert.False(SoundManager.IsMusic);
        // Two sound taps toggle the mute mark off and then back on.
        game.Run("tap BtnSettingSound OnClickSound");
        Assert.Null(Game.Find("MuteSound"));
        game.Run("tap BtnSettingSound OnClickSound");
        Assert.NotNull(Game.Find("MuteSound"));
        game.Run("tap BtnSettingClose OnClickClose", "wait 1.1");
        Assert.Null(Game.Find("Dialog_Setting"));
    }

    [Fact]
    public void SettingsOpenAndCloseWhileTheGameIsPaused()
    {
        Commands game = Game.Start();
        game.Run("scene map");
        // With time stopped, the dialog must still open, close and reopen, so its slide cannot
        // depend on scaled game time.
        Time.timeScale = 0;
        game.Run("tap BtnSetting OnClickSetting", "wait 1.1");
        Assert.Equal(new Vector3(Camera.main.transform.position.x, 0, 0), Game.Find("Dialog_SettingRoot").transform.position);
        game.Run("tap BtnSettingClose OnClickClose", "wait 1.1");
        Assert.Null(Game.Find("Dialog_Setting"));
        game.Run("tap BtnSetting OnClickSetting", "wait 1.1");
        Assert.NotNull(Game.Find("Dialog_SettingRoot"));
    }

    [Fact]
    public void BuyingTheVipCardGivesThirtyDaysAndThreeHundredDiamonds()
    {
        Commands game = Game.Start();
        // A fresh save has no VIP days, so the card shows 0 days and offers the buy button.
        game.Run("scene map", "tap BtnVipCard OnClickVIPCard", "wait 0.6");
        Assert.Equal("Your VIP expires in: <color=green>0 days</color>.", TextOf("TxtVipExpire"));
        game.Run("tap BtnVipBuy OnClickBuy");
        // Buying adds 30 days and 300 diamonds. The screen shows the x300 reward popup, and the
        // buy button is removed at once.
        Assert.Equal(30, (int)GameStatic.vipExpire);
        Assert.Equal(300, (int)GameStatic.Diamond);
        Assert.Contains("text=\"x300\"", Game.Screen());
        Assert.Null(Game.Find("BtnVipBuy"));
        game.Run("wait 1.1");
        Assert.Null(Game.Find("Dialog_VipCard"));

        // A restart that keeps the save must read both values back from PlayerPrefs.
        Game.Start(keepSave: true);
        Assert.Equal(30, (int)GameStatic.vipExpire);
        Assert.Equal(300, (int)GameStatic.Diamond);
    }

    [Fact]
    public void TheVipCardHidesBuyWhileDaysRemain()
    {
        Commands game = Game.Start();
        GameStatic.vipExpire = 5;
        // Both VIP dates are set to now, so the card shows the 5 days exactly as set and hides
        // buying.
        GameStatic.DayVIP = GameStatic.DayVipPurchase = DateTime.Now;
        game.Run("scene map", "tap BtnVipCard OnClickVIPCard");
        Assert.Equal("Your VIP expires in: <color=green>5 days</color>.", TextOf("TxtVipExpire"));
        Assert.Null(Game.Find("BtnVipBuy"));
    }

    [Fact]
    public void MissionsListTheQuestsAndACompletedOneIsClaimedOnce()
    {
        Commands game = Game.Start();
        // 100 kills complete Slayer I (100/100, reward 20) and fill the second slayer item to a
        // tenth.
        GameStatic.TrackingEnemiesDestroyed = 100;
        game.Run("scene map", "tap BtnMission OnClickMission");
        // Counts only active clones: 24 achievements and 16 dailies.
        Assert.Equal(24, EngineHost.AllObjects.Count(g => g.activeInHierarchy && g.name == "AchievementItem(Clone)"));
        Assert.Equal(16, EngineHost.AllObjects.Count(g => g.activeInHierarchy && g.name == "DailyAchievementItem(Clone)"));
        Assert.Equal("Slayer I", TextOf("AchievementItem(Clone)/TxtName#1"));
        Assert.Equal("100/100", Game.Find("AchievementItem(Clone)/TxtProgress#1").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("X20", Game.Find("AchievementItem(Clone)/TxtNumReward#1").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("RECEIVE", TextOf("AchievementItem(Clone)/BtnReceive/TxtButton#1"));
        Assert.Equal(0.1f, Game.Find("AchievementItem(Clone)/Progress#2").GetComponent<Image>().fillAmount, 3);

        // Claiming the unfinished second item pays nothing and shows the disabled button sprite.
        game.Run("tap AchievementItem(Clone)/BtnReceive#2 OnClickEarnAchievement");
        Assert.Equal(0, (int)GameStatic.Diamond);
        Assert.Equal("btn_disable", Game.Find("AchievementItem(Clone)/BtnReceive#2").GetComponent<Image>().sprite.name);

        // The first claim pays 20 and marks the item RECEIVED; tapping it again pays nothing more.
        game.Run("tap AchievementItem(Clone)/BtnReceive#1 OnClickEarnAchievement");
        Assert.Equal(20, (int)GameStatic.Diamond);
        Assert.Equal("RECEIVED", TextOf("AchievementItem(Clone)/BtnReceive/TxtButton#1"));
        Assert.Contains("text=\"x20\"", Game.Screen());
        game.Run("tap AchievementItem(Clone)/BtnReceive#1 OnClickEarnAchievement", "quit");

        // After a restart the claim is still recorded, so tapping again leaves the balance at 20
        // diamonds.
        game = Game.Start(keepSave: true);
        game.Run("scene map", "tap BtnMission OnClickMission", "tap AchievementItem(Clone)/BtnReceive#1 OnClickEarnAchievement");
        Assert.Equal("RECEIVED", TextOf("AchievementItem(Clone)/BtnReceive/TxtButton#1"));
        Assert.Equal(20, (int)GameStatic.Diamond);
    }

    [Fact]
    public void ADailyClaimCountsTowardTheAllDailiesQuest()
    {
        Commands game = Game.Start();
        // One watched video completes Viewer I, item 11 of the dailies, which is worth 10
        // diamonds.
        GameStatic.TrackingDailyVideoWatched = 1;
        game.Run("scene map", "tap BtnMission OnClickMission");
        Assert.Equal("RECEIVE", TextOf("DailyAchievementItem(Clone)/BtnReceive/TxtButton#11"));
        Assert.Equal("Viewer I", TextOf("DailyAchievementItem(Clone)/TxtName#11"));
        game.Run("tap DailyAchievementItem(Clone)/BtnReceive#11 OnClickEarnAchievement");
        Assert.Equal(10, (int)GameStatic.Diamond);
        Assert.Equal("RECEIVED", TextOf("DailyAchievementItem(Clone)/BtnReceive/TxtButton#11"));

        // Reopening the dialog shows the claim counted by item 16, the quest for all dailies, at 1
        // of 10.
        game.Run("tap BtnAchievementClose OnClickClose", "tap BtnMission OnClickMission", "wait 0.1");
        Assert.Equal("1/10", TextOf("DailyAchievementItem(Clone)/TxtProgress#16"));
    }

    [Fact]
    public void TheSoldierIconShowsItsCostAndLockState()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        // A soldier that is unlocked shows cost 75, no lock and an untinted icon.
        Assert.Equal("75", TextOf("IconCost"));
        Assert.Null(Game.Find("IconLock"));
        Assert.Equal(1f, Game.Find("IconSoldier").GetComponent<Image>().color.r);

        // Setting Unlock to 0 and reloading the scene shows the lock and the star and tints the
        // icon to 0.4.
        GameStatic.SoldierPrefs[0].Unlock = 0;
        game.Run("scene battle");
        Assert.NotNull(Game.Find("IconLock"));
        Assert.NotNull(Game.Find("IconStar"));
        Assert.Equal(0.4f, Game.Find("IconSoldier").GetComponent<Image>().color.r, 3);
    }

    [Fact]
    public void ChoosingAnOpponentShowsItsCardOnlyWhileEnergyLasts()
    {
        Commands game = Game.Start();
        // With no energy, choosing an opponent opens no info card.
        GameStatic.PVPEnergy = 0;
        game.Run("scene map", "open Dialog_PVP", "tap OpponentCard ClickChoiceOpponent");
        Assert.Null(Game.Find("OpponentInfo"));

        GameStatic.PVPEnergy = 5;
        // With 5 energy, the card fills from the chosen opponent's data, and its avatar becomes a
        // 64-wide sprite.
        game.Run("tap OpponentCard ClickChoiceOpponent", "wait 0.1");
        Assert.Equal("Opponent", TextOf("OpponentInfoName"));
        Assert.Equal("1", TextOf("OpponentInfoRank"));
        Assert.Equal("Power: <color=green>1200</color>", Game.Find("OpponentInfoPower").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(64f, Game.Find("OpponentInfoAvatar").GetComponent<Image>().sprite.rect.width);
    }

    [Fact]
    public void AFacebookAvatarIsFetchedOverHttps()
    {
        Commands game = Game.Start();
        game.Run("scene map", "open Dialog_PVP");
        // The avatar is set to an address with no scheme, yet the card must still end up with a
        // 64-wide sprite.
        Game.Find("OpponentCard").GetComponent<InforPlayerPVP>()._playerPVPInfo.avatar = "graph.facebook.com/ui-rival/picture?type=normal";
        game.Run("tap OpponentCard ClickChoiceOpponent", "wait 0.1");
        Assert.Equal(64f, Game.Find("OpponentInfoAvatar").GetComponent<Image>().sprite.rect.width);
    }

    [Fact]
    public void AToastFadesInWithItsMessageThenGoesAway()
    {
        Commands game = Game.Start();
        // The arena button is not ready yet and shows a toast instead.
        game.Run("scene map", "tap BtnArena OnClickArena", "wait 0.05");
        Assert.Equal("Coming soon....", TextOf("ToastText"));
        // At 0.05 s the 480 by 50 toast is still fading in. By 1.1 s its text is nearly opaque,
        // and by 2.4 s the clone has been destroyed.
        Assert.Equal(new Vector2(480, 50), Game.Find("ToastCanvas").GetComponent<RectTransform>().sizeDelta);
        Assert.True(Game.Find("ToastBG").GetComponent<Image>().color.a < 0.2f);
        game.Run("wait 1.05");
        Assert.True(Game.Find("ToastText").GetComponent<Text>().color.a > 0.95f);
        game.Run("wait 1.3");
        Assert.Null(Game.Find("Toast(Clone)"));
    }
}
