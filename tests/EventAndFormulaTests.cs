/*
 * Checks that a GameStatic change reaches the UI through EventManager, and that listeners can be
 * removed and only hear their own event key. It also checks the stat formulas against fixed inputs
 * and Canvas.WorldToCanvas against a known point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The event bus, the stat formulas and world-to-canvas.
public class EventAndFormulaTests
{
    [Fact]
    public void DiamondChangesReachTheMapHeaderThroughTheEventBus()
    {
        Commands game = Game.Start();
        game.Run("scene map");
        // Assigning Diamond updates the header text with no wait in between.
        GameStatic.Diamond = 42;
        Assert.Equal("42", Game.Find("TxtDiamond").GetComponent<Text>().text);
        int heard = 0;
        UnityEngine.Events.UnityAction<EventParam> count = p => heard++;
        // A listener removed before the trigger must not be called.
        EventManager.RegisterListener(7, count);
        EventManager.RemoveListener(7, count);
        EventManager.TriggerEvent(7);
        Assert.Equal(0, heard);
    }

    [Fact]
    public void HeroHpChangeSendsCurrentAndMaxHpOnlyToItsOwnKey()
    {
        Commands game = Game.Start();
        game.Run("scene battle", "wait 0.1");
        List<object> heard = new List<object>();
        bool campHeard = false;
        EventManager.RegisterListener(EventID.Player.HP_CHANGED, p => heard.Add(p.data));
        EventManager.RegisterListener(EventID.CampA.HP_CHANGED, p => campHeard = true);
        PlayerController hero = Game.Find("Hero90001").GetComponent<PlayerController>();

        hero.GetComponent<PlayerHealth>().ApplyDamage(500f);

        // The last HP_CHANGED payload is an object array holding current hp first and max hp
        // second. Convert.ToSingle accepts max hp whatever numeric type it is stored as.
        object[] last = Assert.IsType<object[]>(heard[heard.Count - 1]);
        Assert.Equal(hero.currentHp, (float)last[0]);
        Assert.Equal(hero.hp, System.Convert.ToSingle(last[1]));
        Assert.True(hero.currentHp < hero.hp);
        Assert.False(campHeard);
    }

    [Fact]
    public void FormulasScaleWithLevelAndWorldPointsMapToTheCanvas()
    {
        // Level 1 keeps the base value of 1000, while level 11 gives 1708. Attack spreads 10%
        // either side, so 100 gives 90 and 110.
        Assert.Equal(1000, Formula.CalcHpSoldier(1000, 1));
        Assert.Equal(1708, Formula.CalcHpSoldier(1000, 11));
        Assert.Equal(90, Formula.CalcMinAtkSoldier(100, 1));
        Assert.Equal(110, Formula.CalcMaxAtkSoldier(100, 1));
        Assert.Equal(326, Formula.CalcHpMonster(200, 10));
        Assert.Equal(4177, Formula.CalcHpTowerA(5));
        Assert.Equal(5000, Formula.CalcMaxGoldInGame(4));

        Game.Start();
        Canvas canvas = Game.Find("Canvas").GetComponent<Canvas>();
        // x is 5 * 16 / 9 / 2, about 4.44, and y is 2.5; together they map to canvas point (320,
        // 180).
        Vector2 p = canvas.WorldToCanvas(new Vector3(5f * 16f / 9f / 2f, 2.5f, 0f));
        Assert.Equal(320f, p.x, 1);
        Assert.Equal(180f, p.y, 1);
    }
}
