/*
 * Drives the map scene through command strings after seeding GameStatic fields, then checks the
 * objects found, the on-screen text and the saved values. Most tests set their state before "scene
 * map" and assert on what the map shows once it opens. WithPvpServer runs a separate server
 * process on a free port and points WWW_BASE_URL at it for the body only. Some tests relaunch with
 * keepSave to check that a daily payout is not paid a second time on the same day.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The world map and its stage buttons: flag and boss states, VIP days and rewards, the daily reset, PVP entry.
public class MapTests
{
    /// <summary>Runs body with the game talking to its own server stand-in that reports this PVP version and state.</summary>
    static void WithPvpServer(string version, string open, Action body)
    {
        // The port is passed to the server as its first argument and is also used in the base URL
        // set below.
        int port = Game.FreePort();
        string dll = Path.Combine(AppContext.BaseDirectory, "GameServer.dll");
        using Process server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port + " " + version + " " + open)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
        });
        // Blocks until the server writes its first line, so the game is pointed at it only after
        // that point.
        server.StandardOutput.ReadLine();
        Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:" + port);
        try
        {
            body();
        }
        finally
        {
            // The finally block restores the default URL and stops the process even when an
            // assertion in body throws, so later tests go back to Game.ServerUrl.
            Environment.SetEnvironmentVariable("WWW_BASE_URL", Game.ServerUrl);
            server.Kill();
        }
    }

    static float CameraX => Camera.main.transform.position.x;

    [Fact]
    public void MapOpensBehindTheOverlayWithItsHeaderAndPansWithinItsEdges()
    {
        Commands game = Game.Start();
        GameStatic.Star = 12;
        GameStatic.Diamond = 40;
        // Marking sale package 1 removes BtnSale1 from the map, while BtnSale0 stays because index
        // 0 is left unset.
        GameStatic._packageSale[1] = 1;
        game.Run("scene map");
        Assert.NotNull(Game.Find("BtnSale0"));
        Assert.Null(Game.Find("BtnSale1"));
        // Right after the scene loads, the loading overlay is still almost opaque, so the map
        // opens behind it.
        Assert.True(Game.Find("LoadingPanel").GetComponent<Image>().color.a > 0.9f);
        Assert.Equal("12", Game.Find("TxtStar").GetComponent<Text>().text);
        Assert.Equal("40", Game.Find("TxtDiamond").GetComponent<Text>().text);
        // With no stage cleared, the flag effect sits on stage 0's boss pivot.
        Assert.Equal(Game.Find("Boss0/Pivot").transform.position, Game.Find("EffectFlag(Clone)").transform.position);

        game.Run("wait 0.6");
        Assert.Null(Game.Find("Dialog_Loading(Clone)"));
        // The camera starts at the map's left edge. -20 plus half of 17.78 gives -11.11.
        Assert.Equal(-20f + 17.78f / 2f, CameraX, 1);
        game.Run("drag 900 360 300 360");
        // A 600-pixel drag to the left moves the camera right by 600 × 10 / 720 ≈ 8.33 units,
        // which takes it to about -2.78.
        Assert.Equal(-20f + 17.78f / 2f + 600f * 10f / 720f, CameraX, 1);
        // Two 1000-pixel drags to the right would carry the camera past the left edge, so it stops
        // again at -11.11.
        game.Run("drag 200 360 1200 360", "drag 200 360 1200 360");
        Assert.Equal(-20f + 17.78f / 2f, CameraX, 1);
    }

    [Fact]
    public void TappingStageZerosTutorialOpensTheBattleViewInItsFirstModeOnce()
    {
        Commands game = Game.Start();
        game.Run("scene map");
        Tutorial tutorial = SceneWidget.Instance.tutorials.GetTutorial(0);
        Assert.True(tutorial.isShowing);
        game.Run("tutorial 0");
        Assert.False(tutorial.isShowing);
        // Finishing tutorial 0 records it as done and opens the battle view on stage 0. The mode
        // is 1 because stage 0 has level 0.
        Assert.Equal(1, GameStatic.Tutorials[0]);
        Assert.NotNull(Game.Find("BattleView"));
        Assert.Equal(0, (int)GameStatic.curStageNum);
        Assert.Equal(1, GameStatic.curStageMode);
    }

    [Fact]
    public void AClearedStagePicksTheModeOfItsLevelAndTapsWaitWhileTheViewIsOpen()
    {
        Commands game = Game.Start();
        // Stage 1 is unlocked at level 2. Tapping Flag1 opens the view in mode 3, one more than
        // the level.
        GameStatic.StagePrefs[0].level = 1;
        GameStatic.StagePrefs[1].unlock = 1;
        GameStatic.StagePrefs[1].level = 2;
        // Boss0 is tapped while the view is already open. The test expects stage 1 to stay
        // selected, so the second tap changes nothing.
        game.Run("scene map", "tap Flag1 OnClickFlag", "tap Boss0 OnClickBoss");
        Assert.NotNull(Game.Find("BattleView"));
        Assert.Equal(1, (int)GameStatic.curStageNum);
        Assert.Equal(3, GameStatic.curStageMode);
    }

    [Fact]
    public void LockedStagesAreHiddenAndStarLockedOnesAskForStars()
    {
        Commands game = Game.Start();
        // Five stars are too few for stages 10 and 11. Stage 2 is never unlocked, so its flag is
        // not shown at all.
        GameStatic.Star = 5;
        GameStatic.StagePrefs[0].level = 1;
        GameStatic.StagePrefs[10].unlock = 1;
        GameStatic.StagePrefs[11].unlock = 1;
        game.Run("scene map");
        Assert.Null(Game.Find("Flag2"));
        Assert.Equal("flag_lock", Game.Find("Flag11").GetComponent<Image>().sprite.name);
        Assert.Null(Game.Find("Flag11/Star2"));
        // A boss that needs more stars is tinted, with its red channel at 0.5.
        Assert.Equal(0.5f, Game.Find("Boss10").GetComponent<Image>().color.r, 2);

        game.Run("tap Flag11 OnClickFlag", "tap Boss10 OnClickBoss", "wait 0.1");
        // Splitting the screen text on the message and subtracting one counts how often it
        // appears. Both taps show the toast, so the count is 2.
        Assert.Equal(2, Game.Screen().Split("text=\"Requirement 20 star to unlock this stage\"").Length - 1);
        Assert.Null(Game.Find("BattleView"));
    }

    [Fact]
    public void StarsAndDotsShowTheClearedLevel()
    {
        Commands game = Game.Start();
        GameStatic.Star = 100;
        GameStatic.StagePrefs[0].level = 1;
        foreach (int i in new[] { 1, 3, 4, 12 })
        {
            GameStatic.StagePrefs[i].unlock = 1;
        }
        GameStatic.StagePrefs[1].level = 1;
        GameStatic.StagePrefs[3].level = 3;
        GameStatic.StagePrefs[4].level = 2;
        GameStatic.StagePrefs[12].level = 1;
        game.Run("scene map");
        // Returns null when that star object does not exist, so the arrays below can tell a
        // missing star from an unlit one.
        string Star(string flag, int n) => Game.Find(flag + "/Star" + n)?.GetComponent<Image>().sprite.name;

        // At level 1, Flag1 and Boss0 show only their middle star, while Flag12 at the same level
        // shows all three with the first one lit.
        Assert.Equal(new[] { null, "star_on", null }, new[] { Star("Flag1", 1), Star("Flag1", 2), Star("Flag1", 3) });
        Assert.Equal(new[] { null, "star_on", null }, new[] { Star("Boss0", 1), Star("Boss0", 2), Star("Boss0", 3) });
        Assert.Equal(new[] { "star_on", "star_off", "star_off" }, new[] { Star("Flag12", 1), Star("Flag12", 2), Star("Flag12", 3) });
        Assert.Equal(new[] { "star_on", "star_on", "star_on" }, new[] { Star("Flag3", 1), Star("Flag3", 2), Star("Flag3", 3) });
        Assert.Equal(new[] { "star_on", "star_on", "star_off" }, new[] { Star("Flag4", 1), Star("Flag4", 2), Star("Flag4", 3) });
        // A level-3 stage gets all three stars lit and the flag_3 sprite.
        Assert.Equal("flag_3", Game.Find("Flag3").GetComponent<Image>().sprite.name);
        Assert.NotNull(Game.Find("Flag1/Dot1"));
    }

    [Fact]
    public void TheNextStageGetsTheFlagEffectAndTheCamera()
    {
        Commands game = Game.Start();
        // Stage 31 is unlocked at level 0, which makes it the next stage to play. It shows flag_0
        // and no dot.
        GameStatic.Star = 60;
        GameStatic.StagePrefs[0].level = 1;
        GameStatic.StagePrefs[31].unlock = 1;
        game.Run("scene map");
        Vector3 flag = Game.Find("Flag31").transform.position;
        Assert.Equal("flag_0", Game.Find("Flag31").GetComponent<Image>().sprite.name);
        Assert.Null(Game.Find("Flag31/Dot1"));
        Assert.Equal(flag - new Vector3(0, 0.25f, 0), Game.Find("EffectFlag(Clone)").transform.position);
        // The flag effect sits 0.25 units below that flag, and the camera centres 1.25 units to
        // its left.
        Assert.Equal(flag.x - 1.25f, CameraX, 2);
    }

    [Fact]
    public void StagesBeyondTheLastAreComingSoon()
    {
        Commands game = Game.Start();
        GameStatic.Star = 200;
        GameStatic.StagePrefs[0].level = 1;
        GameStatic.StagePrefs[60].unlock = 1;
        // Stage 60 is unlocked, but tapping its boss only shows "Coming soon" and opens no battle.
        game.Run("scene map", "tap Boss60 OnClickBoss", "wait 0.1");
        Assert.Contains("text=\"Coming soon\"", Game.Screen());
        Assert.Null(Game.Find("BattleView"));
    }

    [Fact]
    public void TheVipCardTakesOffWholeDaysAndPaysItsDiamondsOncePerDay()
    {
        Commands game = Game.Start();
        GameStatic.vipExpire = 30;
        // The last VIP day was 3 days ago, so 30 days drop to 27. The card pays 300 diamonds and
        // shows them as "x300".
        GameStatic.DayVipPurchase = GameStatic.DayVIP = DateTime.Today.AddDays(-3);
        game.Run("scene map", "wait 0.1");
        Assert.Equal(27, (int)GameStatic.vipExpire);
        Assert.Equal(300, (int)GameStatic.Diamond);
        Assert.Contains("text=\"x300\"", Game.Screen());

        game.Run("quit");
        // After a relaunch on the same day, neither the days nor the diamonds change again.
        game = Game.Start(keepSave: true);
        game.Run("scene map", "wait 0.1");
        Assert.Equal(27, (int)GameStatic.vipExpire);
        Assert.Equal(300, (int)GameStatic.Diamond);
    }

    [Fact]
    public void AnExpiredCardPaysNothing()
    {
        Commands game = Game.Start();
        GameStatic.vipExpire = 2;
        // With 2 days left and 5 days gone by, the count goes on to -3. Nothing is paid and no
        // dialog opens.
        GameStatic.DayVipPurchase = GameStatic.DayVIP = DateTime.Today.AddDays(-5);
        game.Run("scene map", "wait 0.1");
        Assert.Equal(-3, (int)GameStatic.vipExpire);
        Assert.Equal(0, (int)GameStatic.Diamond);
        Assert.Null(Game.Find("Dialog_View(Clone)"));
    }

    [Fact]
    public void AVipLevelPaysItsDailyRewards()
    {
        Commands game = Game.Start();
        // VIP level 1 pays 30 diamonds, 5 potions and one soul spread over the heroes.
        GameStatic.Vip = 1;
        game.Run("scene map", "wait 0.1");
        Assert.Equal(30, (int)GameStatic.Diamond);
        Assert.Equal(5, (int)GameStatic.Potion);
        Assert.Equal(1, GameStatic.HeroPrefs.Sum(h => (int)h.Soul));
    }

    [Fact]
    public void ANewDayResetsTheDailyQuestsAndUnlocksTheThirdHero()
    {
        Commands game = Game.Start();
        // Day % 28 + 1 is a value from 1 to 28 that never equals today's stored form. That form is
        // year × 1000 plus day of year, so this always counts as a new day.
        GameStatic.DayViking = DateTime.Now.Day % 28 + 1;
        GameStatic.DailyAchievementPrefs[3].earned = GameStatic.DailyAchievementPrefs[3].locked = 1;
        GameStatic.TrackingDailyWined = 2;
        game.Run("scene map", "wait 0.1");
        Assert.Equal(0, GameStatic.DailyAchievementPrefs[3].earned + GameStatic.DailyAchievementPrefs[3].locked);
        Assert.Equal(0, GameStatic.TrackingDailyWined);
        Assert.Equal(1, GameStatic.HeroPrefs[2].Unlock);
        // The reset stores today in that same year × 1000 + day-of-year form.
        Assert.Equal(DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear, (int)GameStatic.DayViking);
    }

    [Fact]
    public void ATimeServerErrorOrAnAnswerThatIsNoDateChangesNoDay()
    {
        // The first answer is a server error and the second is a success with an empty body.
        // Neither may move the day: the VIP days stay at 30, DayViking stays at 5 and isGotTime
        // stays false.
        foreach ((int, string) answer in new[] { (500, "busy"), (200, "") })
        {
            Commands game = Game.Start();
            GameStatic.vipExpire = 30;
            GameStatic.DayVipPurchase = GameStatic.DayVIP = DateTime.Today.AddDays(-3);
            GameStatic.DayViking = 5;
            // Every request gets the same status and body for the duration of the map run.
            Game.WithServer(request => answer, () => game.Run("scene map", "wait 0.1"));
            Assert.Equal(30, (int)GameStatic.vipExpire);
            Assert.Equal(5, (int)GameStatic.DayViking);
            Assert.False(SceneWidget.isGotTime);
        }
    }

    [Fact]
    public void BannedPlayersAreRefusedPvp()
    {
        Commands game = Game.Start();
        game.Run("scene map");
        // The hero level is set after the map opens and before the PVP tap. With level 61, the PVP
        // check bans the player and saves blockUser as 1.
        GameStatic.HeroPrefs[1].m_level = 61;
        game.Run("tap BtnPVP OnClickPVP", "wait 0.1");
        Assert.Contains("text=\"You are banned because use hacking tools or mod version!\"", Game.Screen());
        Assert.Equal(1, (int)GameStatic.blockUser);
    }

    [Fact]
    public void GuestsAndPlayersWithoutAnIdAreAskedToSignInForPvp()
    {
        Commands game = Game.Start();
        // The first PVP tap comes as a guest. The second uses login 2 with no id file set, and
        // both taps show the sign-in toast.
        game.Run("tap BtnGuest LoginWithGuest", "tap BtnPVP OnClickPVP");
        PlayerPrefs.SetInt("login", 2);
        game.Run("tap BtnPVP OnClickPVP", "wait 0.1");
        Assert.Equal(2, Game.Screen().Split("text=\"Please login with Facebook or Google to join PVP!\"").Length - 1);
    }

    [Fact]
    public void SignedInPlayersNeedStageTwentyForPvp()
    {
        Commands game = Game.Start();
        PlayerPrefs.SetInt("login", 2);
        // The player is signed in with an id, but only stages 0 to 18 are cleared, so PVP asks for
        // stage 20.
        SocialLoginController._myFile = "ui-pvp-early";
        for (int i = 0; i < 19; i++)
        {
            GameStatic.StagePrefs[i].level = 1;
        }
        game.Run("scene map", "tap BtnPVP OnClickPVP", "wait 0.1");
        Assert.Contains("text=\"Please complete stage 20 to join PVP mode\"", Game.Screen());
    }

    [Fact]
    public void AnOtherVersionOrAClosedPvpIsRefused()
    {
        // Each case passes the server a version and an open flag: a different version first, then
        // the right version with PVP closed. After the toast, neither the busy indicator nor the
        // PVP dialog may remain.
        foreach (var (version, open, toast) in new[]
        {
            ("0.9", "1", "Please update new version to join PVP! New version is: 0.9"),
            (Application.version, "0", "PVP is closed for maintenance, please come back later!"),
        })
        {
            WithPvpServer(version, open, () =>
            {
                Commands game = Game.Start();
                PlayerPrefs.SetInt("login", 1);
                SocialLoginController._myFile = "ui-pvp-refused";
                for (int i = 0; i < 20; i++)
                {
                    GameStatic.StagePrefs[i].level = 1;
                }
                game.Run("scene map", "wait 0.1", "tap BtnPVP OnClickPVP", "wait 0.2");
                Assert.Contains("text=\"" + toast + "\"", Game.Screen());
                Assert.Null(Game.Find("Busy(Clone)"));
                Assert.Null(Game.Find("Dialog_PVP"));
            });
        }
    }

    [Fact]
    public void PvpAsksANewPlayerForANameAndOpensForAPlayerWithAFormation()
    {
        WithPvpServer(Application.version, "1", () =>
        {
            Commands game = Game.Start();
            PlayerPrefs.SetInt("login", 2);
            SocialLoginController._myFile = "ui-pvp-player";
            for (int i = 0; i < 20; i++)
            {
                GameStatic.StagePrefs[i].level = 1;
            }
            game.Run("scene map", "wait 0.1", "tap BtnPVP OnClickPVP", "wait 0.2");
            // A player who is signed in and has no formation saved on the server is asked for a
            // name instead of entering PVP.
            Assert.NotNull(Game.Find("Dialog_EnterName"));
            Assert.Null(Game.Find("Dialog_PVP"));

            // Once a formation is saved under the same id and this app's version, the next tap
            // opens the PVP dialog.
            DataManager.Instance.SetFormationTeam("{}", 900, "ui-pvp-player", Application.version);
            game.Run("wait 0.2", "tap BtnPVP OnClickPVP", "wait 0.2");
            Assert.NotNull(Game.Find("Dialog_PVP"));
            Assert.Null(Game.Find("Busy(Clone)"));
        });
    }
}
