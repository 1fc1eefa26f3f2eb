/*
 * Checks when the local save is written and what a later launch reads back. Each test changes
 * GameStatic values, then either passes or avoids a save point: a stage scene, a pause or a quit.
 * It then calls Game.Start with keepSave, so the new launch loads whatever was last written. A
 * value back at its starting figure shows that no save happened.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

// The local save, written on a first launch, on entering a stage scene, on pause and on quit.
public class SaveTests
{
    [Fact]
    public void ProgressSavedOnEnteringABattleLoadsOnTheNextLaunch()
    {
        Commands game = Game.Start();
        GameStatic.Diamond = 120;
        GameStatic.StagePrefs[3].level = 2;
        GameStatic.Tutorials[5] = 1;
        GameStatic.vipExpire = 7;
        GameStatic._valuesSale[1] = 1;
        // The signed-in file name is saved as well. It is cleared after the scene so the reload
        // has to restore it, and cleared again so later tests start signed out.
        SocialLoginController._myFile = "ui-saved";
        game.Run("scene battle");
        SocialLoginController._myFile = string.Empty;

        Game.Start(keepSave: true);
        Assert.Equal(120, (int)GameStatic.Diamond);
        Assert.Equal(2, GameStatic.StagePrefs[3].level);
        Assert.Equal(1, GameStatic.Tutorials[5]);
        Assert.Equal(7, (int)GameStatic.vipExpire);
        Assert.Equal(1, GameStatic._valuesSale[1]);
        Assert.Equal("ui-saved", SocialLoginController._myFile);
        SocialLoginController._myFile = string.Empty;
    }

    [Fact]
    public void FirstLaunchWritesTheStartingSaveThatTheNextLaunchLoads()
    {
        Game.Start();
        GameStatic.Diamond = 999;
        // These edits come after the first launch has written its save, so the reload discards
        // them and returns the starting save: no diamonds, every stage present, the first stage
        // and hero unlocked, and no block.
        GameStatic.StagePrefs = new StagePrefs[0];

        Game.Start(keepSave: true);
        Assert.Equal(0, (int)GameStatic.Diamond);
        Assert.Equal(GameStatic.StageCount, GameStatic.StagePrefs.Length);
        Assert.Equal(1, GameStatic.StagePrefs[0].unlock);
        Assert.Equal(1, GameStatic.HeroPrefs[0].Unlock);
        Assert.Equal(0, (int)GameStatic.blockUser);
    }

    [Fact]
    public void TheMenuNeitherSavesOnEntryNorOnPause()
    {
        Commands game = Game.Start();
        GameStatic.Diamond = 50;
        game.Run("scene menu");
        // Neither entering the menu nor pausing there writes, so the reload shows the starting 0
        // diamonds.
        EngineHost.Pause(true);

        Game.Start(keepSave: true);
        Assert.Equal(0, (int)GameStatic.Diamond);
    }

    [Fact]
    public void PauseOutsideTheMenuSaves()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        GameStatic.Potion = 70;
        game.Run("pause");

        Game.Start(keepSave: true);
        Assert.Equal(70, (int)GameStatic.Potion);
    }

    [Fact]
    public void QuitSavesEvenFromTheMenu()
    {
        Commands game = Game.Start();
        GameStatic.Diamond = 33;
        GameStatic.Tutorials[0] = 1;
        game.Run("quit");

        Game.Start(keepSave: true);
        Assert.Equal(33, (int)GameStatic.Diamond);
        Assert.Equal(1, GameStatic.Tutorials[0]);
    }

    [Fact]
    public void LoadingTheFirstSceneAgainKeepsProgressNotYetSaved()
    {
        Commands game = Game.Start();
        GameStatic.Diamond = 45;
        // Loading the first scene again keeps the values in memory instead of reading them back
        // from the save.
        game.Run("scene loadingFirst");
        Assert.Equal(45, (int)GameStatic.Diamond);
    }

    [Fact]
    public void VipDaysSavedInOneLanguageLoadInAnother()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // The VIP day is written under one culture and read under another; the reload keeps
            // the day and drops the time of day. The finally block restores the culture.
            CultureInfo.CurrentCulture = new CultureInfo("vi-VN");
            Commands game = Game.Start();
            DataManager.Instance.SaveDayVIP(new DateTime(2026, 3, 5, 18, 30, 0));
            game.Run("quit");

            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Game.Start(keepSave: true);
            Assert.Equal(new DateTime(2026, 3, 5), GameStatic.DayVipPurchase);
            Assert.Equal(new DateTime(2026, 3, 5), GameStatic.DayVIP);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}

