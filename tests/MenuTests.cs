/*
 * Checks the menu scene: guest sign-in leading to the map, music and sound toggles kept across
 * relaunches, Start fading to the map, and whether the login dialog and button show for each login
 * value. Relaunches with keepSave reuse the saved preferences, so every toggle and login state is
 * checked again after a restart.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The menu's toggles, login dialog and Start; the guest sign-in.
public class MenuTests
{
    [Fact]
    public void GuestLoginReachesTheMap()
    {
        Commands game = Game.Start();
        game.Run("tap BtnGuest LoginWithGuest", "wait 2");
        Assert.Equal("map", SceneManager.GetActiveScene().name);
        Assert.NotNull(Game.Find("BtnSetting"));
        // Guest sign-in saves login value 3.
        Assert.Equal(3, PlayerPrefs.GetInt("login"));
    }

    [Fact]
    public void MusicAndSoundTogglesShowTheirMarksAndAreKept()
    {
        Commands game = Game.Start();
        Assert.Null(Game.Find("MusicX"));
        game.Run("tap BtnMusic OnClickMusic", "tap BtnSound OnClickSound");
        Assert.NotNull(Game.Find("MusicX"));
        Assert.NotNull(Game.Find("SoundX"));
        // With music off, no music is playing.
        Assert.Null(SoundManager.PlayingMusic);

        Game.Start(keepSave: true);
        Assert.NotNull(Game.Find("MusicX"));
        Assert.NotNull(Game.Find("SoundX"));

        game = Game.Start(keepSave: true);
        game.Run("tap BtnMusic OnClickMusic");
        Assert.Null(Game.Find("MusicX"));
        Assert.Equal("menu", SoundManager.PlayingMusic);
        // Sound is still off, so turning music on plays the menu music but no click sound. Once
        // sound is back on, the click sound plays.
        Assert.Null(SoundManager.LastSound);
        game.Run("tap BtnSound OnClickSound", "tap BtnMusic OnClickMusic");
        Assert.Equal("ButtonClickSFX2", SoundManager.LastSound);
    }

    [Fact]
    public void StartFadesInTheLoadingOverlayThenOpensTheMap()
    {
        Commands game = Game.Start();
        // At 0.25 s the loading overlay is up and the menu is still the active scene. By 0.75 s
        // the map is active.
        game.Run("tap BtnStart OnClickStart", "wait 0.25");
        Assert.NotNull(Game.Find("Dialog_Loading(Clone)"));
        Assert.Equal("menu", SceneManager.GetActiveScene().name);

        game.Run("wait 0.5");
        Assert.Equal("map", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LoginDialogAndButtonFollowTheLoginState()
    {
        Commands game = Game.Start();
        Assert.NotNull(Game.Find("LoginDialog"));
        game.Run("tap BtnCloseLogin CloseLoginDialog");
        Assert.Null(Game.Find("LoginDialog"));
        game.Run("tap BtnLogin ShowLoginDialog");
        Assert.NotNull(Game.Find("LoginDialog"));

        // Login 2 with an id file hides both the dialog and the login button after a relaunch.
        PlayerPrefs.SetInt("login", 2);
        SocialLoginController._myFile = "ui-menu";
        game.Run("quit");
        SocialLoginController._myFile = string.Empty;
        Game.Start(keepSave: true);
        Assert.Null(Game.Find("LoginDialog"));
        Assert.Null(Game.Find("BtnLogin"));

        // Login 3 also hides the dialog, but the login button stays.
        PlayerPrefs.SetInt("login", 3);
        Game.Start(keepSave: true);
        SocialLoginController._myFile = string.Empty;
        Assert.Null(Game.Find("LoginDialog"));
        Assert.NotNull(Game.Find("BtnLogin"));
    }
}
