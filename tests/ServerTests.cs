/*
 * Checks cloud save, PVP formation upload, battle counting and sign-in against the test server at
 * Game.ServerUrl. Stored reads a route back over HTTP, so a test can compare what the game
 * uploaded with its GameStatic values. The sign-in tests choose the account through environment
 * variables, which finally blocks clear, and read the login kind from PlayerPrefs: 2 after Google,
 * 1 after Facebook and 0 when none succeeded. Game.WithServer replaces the server's answers while
 * a block of commands runs, which lets a test fail one kind of request.
 */
using System;
using System.Net.Http;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Cloud save, PVP formation, battles and sign-in against the game's server stand-in.
public class ServerTests
{
    /// <summary>What the server stand-in answers on a route.</summary>
    static string Stored(string route)
    {
        using HttpClient http = new HttpClient();
        // Result blocks until the reply arrives; a non-success status makes GetStringAsync throw,
        // which fails the test.
        return http.GetStringAsync(Game.ServerUrl + route).Result;
    }

    [Fact]
    public void EnteringTheMapUploadsTheSignedInPlayersSave()
    {
        Commands game = Game.Start();
        SocialLoginController._myFile = "ui-cloud";
        GameStatic.Diamond = 77;
        GameStatic.StagePrefs[4].level = 3;
        // Entering the map while a file name is signed in uploads the save under that id.
        game.Run("scene map", "wait 0.2");

        UserSaveData data = JsonUtility.FromJson<UserSaveData>(Stored("/FrontierWar/SaveDataUser.php?GetUserData&userID=ui-cloud"));
        Assert.Equal(77, (int)data.Diamond);
        Assert.Equal(3, data.StagePrefs[4].level);
    }

    [Fact]
    public void TheFormationUploadCarriesThePvpSaveAndBattlesAreCounted()
    {
        Commands game = Game.Start();
        SocialLoginController._myFile = "ui-formation";
        GameStatic.HeroPrefs[0].m_level = 9;
        game.Run("scene map", "wait 0.2");
        DataManager.Instance.SetFormationTeam("{\"slots\":[1,2]}", 1500, "ui-formation", Application.version);
        // A Busy overlay shows while the formation upload is pending and is gone within 0.2
        // seconds.
        Assert.NotNull(Game.Find("Busy(Clone)"));
        game.Run("wait 0.2");
        Assert.Null(Game.Find("Busy(Clone)"));

        string route = "/FrontierWar/PVPController.php?GetUserPVP&userID=ui-formation";
        PlayerInfomation profile = JsonUtility.FromJson<PlayerInfomation>(Stored(route));
        Assert.Equal("1500", profile.power);
        Assert.Equal("{\"slots\":[1,2]}", profile.teamFormation);
        Assert.Equal("0", profile.isBlock);
        // infoPlayer holds the PVP save as nested JSON, so it is parsed a second time.
        Assert.Equal(9, JsonUtility.FromJson<UserSavePVPData>(profile.infoPlayer).HeroPrefs[0].m_level);

        DataManager.Instance.MakeBattleUser("ui-formation");
        game.Run("wait 0.2");
        // After one battle the user's pvpHistory reads "1".
        Assert.Equal("1", JsonUtility.FromJson<PlayerInfomation>(Stored(route)).pvpHistory);
    }

    [Fact]
    public void ABlockedPlayerIsReportedInsteadOfUploadingPvpData()
    {
        Commands game = Game.Start();
        SocialLoginController._myFile = "ui-blocked";
        GameStatic.blockUser = 1;
        game.Run("scene map", "wait 0.2");
        DataManager.Instance.SetFormationTeam("{}", 10, "ui-blocked", Application.version);
        game.Run("wait 0.2");

        PlayerInfomation profile = JsonUtility.FromJson<PlayerInfomation>(Stored("/FrontierWar/PVPController.php?GetUserPVP&userID=ui-blocked"));
        // A blocked player's upload stores isBlock "1" and an empty infoPlayer, and the save route
        // then answers something other than "0".
        Assert.Equal("1", profile.isBlock);
        Assert.Equal("", profile.infoPlayer);
        Assert.NotEqual("0", Stored("/FrontierWar/SaveDataUser.php?GetUserData&userID=ui-blocked"));
    }

    [Fact]
    public void GoogleSignInCreatesANewUserThenOpensTheMap()
    {
        Environment.SetEnvironmentVariable("PLAY_GAMES_USER", "ui-google");
        try
        {
            Commands game = Game.Start();
            GameStatic.Star = 4;
            game.Run("tap BtnGoogle LoginWithGoogle");
            // Google sign-in shows a loading panel; within 0.3 seconds the new user is created
            // with the local save (4 stars) and the map opens.
            Assert.NotNull(Game.Find("LoginLoading"));
            game.Run("wait 0.3");
            Assert.Equal("map", SceneManager.GetActiveScene().name);
            Assert.Equal(2, PlayerPrefs.GetInt("login"));
            Assert.Equal(4, JsonUtility.FromJson<UserSaveData>(Stored("/FrontierWar/SaveDataUser.php?GetUserData&userID=ui-google")).Star);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PLAY_GAMES_USER", null);
        }
    }

    [Fact]
    public void FacebookSignInOnAnotherDeviceLoadsTheKnownSave()
    {
        Environment.SetEnvironmentVariable("FACEBOOK_USER", "ui-facebook");
        try
        {
            Commands game = Game.Start();
            game.Run("tap BtnFacebook LoginWithFacebook", "wait 0.3");
            GameStatic.Diamond = 555;
            game.Run("scene map", "wait 0.2");

            // A second fresh launch acts as another device: the Facebook sign-in loads the 555
            // diamonds uploaded from the map.
            game = Game.Start();
            game.Run("tap BtnFacebook LoginWithFacebook", "wait 0.3");
            Assert.Equal("map", SceneManager.GetActiveScene().name);
            Assert.Equal("555", Game.Find("TxtDiamond").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(1, PlayerPrefs.GetInt("login"));
            Assert.Equal("graph.facebook.com/ui-facebook/picture?type=normal", SocialLoginController._avatar);
        }
        finally
        {
            Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
        }
    }

    [Fact]
    public void AFailedSignInShowsAPopupAndStaysOnTheMenu()
    {
        Commands game = Game.Start();
        // With no account configured both sign-ins fail, each with its own popup, and the game
        // stays on the menu.
        string output = Game.Printed(() => game.Run("tap BtnGoogle LoginWithGoogle", "tap BtnFacebook LoginWithFacebook", "wait 0.2"));
        Assert.Contains("[Popup] Login Failed: Please check your connection and try again!", output);
        Assert.Contains("[Popup] Login Failed: Please login to sync other devices!", output);
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.Equal(0, PlayerPrefs.GetInt("login"));
        Assert.Null(Game.Find("LoginLoading"));
    }

    [Fact]
    public void ASignInWhoseServerRequestFailsHidesTheLoadingAndSaysSo()
    {
        Environment.SetEnvironmentVariable("PLAY_GAMES_USER", "ui-offline");
        try
        {
            // The download of the user's data fails, then the creation of a new user does.
            foreach (string answered in new[] { "", "GET" })
            {
                Commands game = Game.Start();
                string output = null;
                // With "" no method matches, so every request gets 503. With "GET", GET requests
                // get 200 and "0" while all other requests get 503.
                Game.WithServer(request => (request.HttpMethod == answered ? 200 : 503, "0"),
                    () => output = Game.Printed(() => game.Run("tap BtnGoogle LoginWithGoogle", "wait 0.3")));
                Assert.Contains("[Popup] Login Failed: Please check your connection and try again!", output);
                Assert.Null(Game.Find("LoginLoading"));
                Assert.Equal("menu", SceneManager.GetActiveScene().name);
                Assert.Equal(0, PlayerPrefs.GetInt("login"));
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("PLAY_GAMES_USER", null);
        }
    }
}
