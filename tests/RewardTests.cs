/*
 * Checks the stage reward dialog's four cards: what each draws, which picks are granted and what
 * the paid claim-all gives. Open sets the stage number before it loads the battle scene and opens
 * the dialog, so the draw follows that stage. Card reads a card's spawned children, the prize
 * prefab clone and the reward text. It returns the prize name, the amount and a closure that reads
 * the live GameStatic figure for that prize, so a test can sample the figure before and after a
 * tap. Each tap names the card, its handler and the card's zero-based index.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stage reward cards.
public class RewardTests
{
    /// <summary>Card n (1-4): the prize it showed, its amount, and the player's figure for that prize.</summary>
    static (string prize, int amount, Func<int> figure) Card(int n)
    {
        Transform card = Game.Find("Card" + n).transform;
        string prize = null;
        int amount = 0;
        for (int i = 0; i < card.childCount; i++)
        {
            GameObject child = card.GetChild(i).gameObject;
            if (child.name == "TxtReward(Clone)")
            {
                // The reward text carries one leading character before the number, "x" as the
                // screen check in TheFirstPickedCardGrantsItsPrize shows, so "x5" parses to 5.
                amount = int.Parse(child.GetComponent<Text>().text.Substring(1));
            }
            else if (child.name.EndsWith("(Clone)"))
            {
                // Any other clone is the prize prefab, and its name without the suffix is the
                // prize, for example "HeroSoul90003".
                prize = child.name.Replace("(Clone)", "");
            }
        }
        // Trailing digits are the prize's id: "HeroSoul90003" splits into kind "HeroSoul" and id
        // 90003, while a name with no digits, such as "Diamond", gets id 0.
        string kind = prize.TrimEnd("0123456789".ToCharArray());
        int id = kind.Length < prize.Length ? int.Parse(prize.Substring(kind.Length)) : 0;
        // Any kind not listed is read as a hero soul, whose array index is the id less 90001, so
        // 90003 reads HeroPrefs[2].
        Func<int> figure = kind switch
        {
            "Diamond" => () => GameStatic.Diamond,
            "Potion" => () => GameStatic.Potion,
            "Prop" => () => GameStatic.ItemBagPrefs[id].Quantity,
            "Jewel" => () => GameStatic.SeedPrefs[id].seed,
            "SummonSoul" => () => GameStatic.SoldierPrefs[id].Soul,
            _ => () => GameStatic.HeroPrefs[id - 90001].Soul,
        };
        return (prize, amount, figure);
    }

    static Commands Open(int stage)
    {
        Commands game = Game.Start();
        // The stage is set before the scene loads so that the dialog draws for it.
        GameStatic.curStageNum = stage;
        game.Run("scene battle", "open Dialog_Reward", "wait 0.1");
        return game;
    }

    [Fact]
    public void TheFirstPickedCardGrantsItsPrize()
    {
        Commands game = Open(3);
        var card = Card(2);
        int before = card.figure();
        game.Run("wait 8", "tap Card2 OnClickCardOpen 1", "wait 1");
        // After the pick the four cards stand at four distinct x positions.
        Assert.Equal(4, Enumerable.Range(1, 4).Select(n => Game.Find("Card" + n).transform.localPosition.x).Distinct().Count());
        Assert.Equal(before + card.amount, card.figure());
        Assert.Contains("text=\"x" + card.amount + "\"", Game.Screen());
        // Claim-all is present after a pick; AStageDrawsFourDifferentPrizesIncludingAHeroSoul
        // shows it absent before one.
        Assert.NotNull(Game.Find("BtnClaimAll"));
    }

    [Fact]
    public void AStageDrawsFourDifferentPrizesIncludingAHeroSoul()
    {
        Open(3);
        string[] kinds = Enumerable.Range(1, 4).Select(n => Card(n).prize.TrimEnd("0123456789".ToCharArray())).ToArray();
        // An ordinary stage draws four different kinds, one of which is a hero soul.
        Assert.Equal(4, kinds.Distinct().Count());
        Assert.Contains("HeroSoul", kinds);
        Assert.Null(Game.Find("BtnClaimAll"));
    }

    [Fact]
    public void AnUnclearedBossStageDrawsFourSoulsOfItsHero()
    {
        Commands game = Open(20);
        for (int n = 1; n <= 4; n++)
        {
            // Stage 20 draws hero 90003's soul on all four cards, two each. Picking the fourth
            // card raises HeroPrefs[2].Soul to 2, which shows it started at zero in the fresh
            // game.
            Assert.Equal(("HeroSoul90003", 2), (Card(n).prize, Card(n).amount));
        }
        game.Run("wait 8", "tap Card4 OnClickCardOpen 3", "wait 1");
        Assert.Equal(2, GameStatic.HeroPrefs[2].Soul);
    }

    [Fact]
    public void BossStagesWhoseFormulaGivesNoHeroDrawOneAtRandom()
    {
        // On stages 5 and 45 all four cards show the same hero soul, and picking one still grants
        // its amount.
        foreach (int stage in new[] { 5, 45 })
        {
            Commands game = Open(stage);
            var card = Card(1);
            Assert.Equal(4, Enumerable.Range(1, 4).Count(n => Card(n).prize == card.prize));
            Assert.StartsWith("HeroSoul", card.prize);
            int before = card.figure();
            game.Run("wait 8", "tap Card1 OnClickCardOpen 0", "wait 1");
            Assert.Equal(before + card.amount, card.figure());
        }
    }

    [Fact]
    public void WithoutAVideoOnlyTheFirstPickIsGranted()
    {
        Commands game = Open(3);
        var others = new[] { Card(2), Card(3), Card(4) };
        int[] before = others.Select(c => c.figure()).ToArray();
        string output = game.Run("wait 8", "tap Card1 OnClickCardOpen 0", "wait 1", "tap Card3 OnClickCardOpen 2", "wait 1");
        // Without a rewarded video a second card refuses the tap and grants nothing, and no
        // watch-video marker appears on it.
        Assert.Contains("Card3 is not interactable", output);
        Assert.Equal(before, others.Select(c => c.figure()).ToArray());
        Assert.Null(Game.Find("WatchVideo3"));
    }

    [Fact]
    public void ARewardedVideoOpensOneMoreCard()
    {
        // Setting the variable makes a rewarded video available; the finally block clears it so
        // later tests run without one.
        Environment.SetEnvironmentVariable("REWARDED_VIDEO", "1");
        try
        {
            Commands game = Open(3);
            var third = Card(3);
            var fourth = Card(4);
            int before3 = third.figure(), before4 = fourth.figure();
            game.Run("wait 8", "tap Card1 OnClickCardOpen 0", "wait 1");
            Assert.NotNull(Game.Find("WatchVideo3"));
            // The video opens exactly one more card: the third is granted, the fourth is refused,
            // and one watched video is counted for the day.
            string output = game.Run("tap Card3 OnClickCardOpen 2", "wait 1", "tap Card4 OnClickCardOpen 3", "wait 1");
            Assert.Equal(before3 + third.amount, third.figure());
            Assert.Equal(before4, fourth.figure());
            Assert.Equal(1, GameStatic.TrackingDailyVideoWatched);
            Assert.Contains("Card4 is not interactable", output);
            Assert.Null(Game.Find("WatchVideo4"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("REWARDED_VIDEO", null);
        }
    }

    [Fact]
    public void ClaimAllCostsAHundredDiamondsAndGrantsTheCardsNotKept()
    {
        Commands game = Open(3);
        var cards = Enumerable.Range(1, 4).Select(Card).ToArray();
        game.Run("wait 8", "tap Card1 OnClickCardOpen 0", "wait 1");
        // 99 diamonds is one short of the price of 100, so this first claim changes no figure.
        GameStatic.Diamond = 99;
        int[] before = cards.Select(c => c.figure()).ToArray();
        game.Run("tap BtnClaimAll OnClickClaimAll");
        Assert.Equal(before, cards.Select(c => c.figure()).ToArray());

        // With 150 diamonds the claim pays 100. Each of cards 2 to 4 gains its amount, a diamond
        // card net of the price, so the balance ends at 50 plus the diamonds won, for example 70
        // with a 20-diamond card.
        GameStatic.Diamond += 51;
        before = cards.Select(c => c.figure()).ToArray();
        game.Run("tap BtnClaimAll OnClickClaimAll", "wait 1");
        for (int i = 1; i < 4; i++)
        {
            int paid = cards[i].prize == "Diamond" ? 100 : 0;
            Assert.Equal(before[i] + cards[i].amount - paid, cards[i].figure());
        }
        int diamondsWon = cards.Skip(1).Where(c => c.prize == "Diamond").Sum(c => c.amount);
        Assert.Equal(150 - 100 + diamondsWon, (int)GameStatic.Diamond);
        Assert.Null(Game.Find("BtnClaimAll"));
    }

    [Fact]
    public void TheDialogClosesOnlyAfterAPickAndClosingSavesThePrize()
    {
        Commands game = Open(3);
        var card = Card(1);
        // An exit before any pick is ignored. After a pick the exit closes the dialog within 1.1
        // seconds.
        game.Run("tap BtnRewardExit OnClickExit", "wait 8");
        Assert.NotNull(Game.Find("Dialog_Reward"));
        game.Run("tap Card1 OnClickCardOpen 0", "wait 1", "tap BtnRewardExit OnClickExit", "wait 1.1");
        Assert.Null(Game.Find("Dialog_Reward"));
        int granted = card.figure();

        // A relaunch that keeps the save still shows the granted figure, so closing the dialog
        // wrote the prize to the save.
        Game.Start(keepSave: true);
        Assert.Equal(granted, card.figure());
        Assert.True(card.amount > 0);
    }

    [Fact]
    public void ClaimAllIsBoughtOnceAndLocksTheVideoCards()
    {
        Environment.SetEnvironmentVariable("REWARDED_VIDEO", "1");
        try
        {
            Commands game = Open(3);
            var third = Card(3);
            game.Run("wait 8", "tap Card1 OnClickCardOpen 0", "wait 1");
            GameStatic.Diamond = 250;
            game.Run("tap BtnClaimAll OnClickClaimAll", "wait 1");
            int diamonds = GameStatic.Diamond, granted = third.figure();
            // Once claim-all is bought, the video cards stay locked and a tap on one costs no
            // diamonds and grants nothing.
            string output = game.Run("tap Card3 OnClickCardOpen 2", "wait 1");
            Assert.Contains("Card3 is not interactable", output);
            Assert.Equal(granted, third.figure());
            Assert.Null(Game.Find("BtnClaimAll"));
            Assert.Equal(diamonds, (int)GameStatic.Diamond);
        }
        finally
        {
            Environment.SetEnvironmentVariable("REWARDED_VIDEO", null);
        }
    }

    [Fact]
    public void TheDialogShownAgainDrawsAFreshSetWhoseFirstPickIsGranted()
    {
        Commands game = Open(3);
        game.Run("wait 8", "tap Card1 OnClickCardOpen 0", "wait 1");
        GameStatic.Diamond = 100;
        game.Run("tap BtnClaimAll OnClickClaimAll", "wait 1", "tap BtnRewardExit OnClickExit", "wait 1.1");
        // Reopening the dialog draws a fresh set: each card holds exactly two clones, its prize
        // and its text. The first pick and claim-all then work as on a new dialog.
        game.Run("open Dialog_Reward", "wait 0.1");
        for (int n = 1; n <= 4; n++)
        {
            Transform card = Game.Find("Card" + n).transform;
            Assert.Equal(2, Enumerable.Range(0, card.childCount).Count(i => card.GetChild(i).name.EndsWith("(Clone)")));
        }
        var second = Card(2);
        int before = second.figure();
        game.Run("wait 8", "tap Card2 OnClickCardOpen 1", "wait 1");
        Assert.Equal(before + second.amount, second.figure());

        var third = Card(3);
        GameStatic.Diamond = 100;
        before = third.figure();
        game.Run("tap BtnClaimAll OnClickClaimAll", "wait 1");
        Assert.Equal(before + third.amount - (third.prize == "Diamond" ? 100 : 0), third.figure());
    }
}

