/*
 * Passes purchases to InappController through the store's ProcessPurchase callback and checks what
 * each product credits to GameStatic. Purchase builds a consumable product with a receipt and
 * requires the Complete result. It can make the receipt check accept, and it captures console
 * output so that refusals and failures can be checked by their messages. The finally block
 * restores the receipt hook and the console, so a failed assertion does not affect later tests.
 */
using System;
using System.IO;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Xunit;

// In-app purchases through the store's callbacks.
public class PurchaseTests
{
    /// <summary>The store reports a purchase of the product with its receipt accepted or refused; returns the console output.</summary>
    static string Purchase(string product, bool accept = true)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        if (accept)
        {
            // Without accept, the hook stays null and the receipt is refused, as the refusal test
            // shows.
            CrossPlatformValidator.TestAcceptReceipt = receipt => new IPurchaseReceipt[0];
        }
        try
        {
            InappController store = Game.Find("InappController").GetComponent<InappController>();
            Product bought = new Product(new ProductDefinition(product, ProductType.Consumable), "receipt-" + product);
            Assert.Equal(PurchaseProcessingResult.Complete, store.ProcessPurchase(new PurchaseEventArgs(bought)));
        }
        finally
        {
            CrossPlatformValidator.TestAcceptReceipt = null;
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void ADiamondPackGivesItsFirstPurchaseBonusOnceEvenAfterARelaunch()
    {
        Game.Start();
        // The first 1000 pack gives 1500 diamonds and the first 150 pack adds 250, for 1750.
        // diamondIAPCount adds only the base amounts: 1000 + 150 = 1150.
        Purchase(InappController.diamond_1000);
        Assert.Equal(1500, (int)GameStatic.Diamond);
        Purchase(InappController.diamond_150);
        Assert.Equal(1750, (int)GameStatic.Diamond);
        Assert.Equal(1150, (int)GameStatic.diamondIAPCount);

        Game.Start(keepSave: true);
        Assert.Equal(1750, (int)GameStatic.Diamond);
        // After a relaunch, a second 1000 pack gives only 1000, so the first-purchase bonus is
        // saved.
        Purchase(InappController.diamond_1000);
        Assert.Equal(2750, (int)GameStatic.Diamond);
        Assert.Equal(4.99f + 0.99f + 4.99f, GameStatic.countInappMoney, 3);
        // The first buys of the 2200, 3500 and 4500 packs add 3200, 5000 and 7000.
        Array.ForEach(new[] { InappController.diamond_2200, InappController.diamond_3500, InappController.diamond_4500 }, p => Purchase(p));
        Assert.Equal(2750 + 3200 + 5000 + 7000, (int)GameStatic.Diamond);
    }

    [Fact]
    public void PacksCreditTheirItemsSoulsHeroesAndVipDays()
    {
        Game.Start();
        Purchase(InappController.propPackage);
        // The prop package fills the first bag slot to 3 and the other five to 8.
        Assert.Equal(new[] { 3, 8, 8, 8, 8, 8 }, Array.ConvertAll(GameStatic.ItemBagPrefs, b => (int)b.Quantity));

        Purchase(InappController.propPAVIA);
        Assert.Equal(1, GameStatic.HeroPrefs[4].Unlock);
        Assert.Equal(50, (int)GameStatic.SeedPrefs[0].seed);
        Assert.Equal(250, (int)GameStatic.getSoldierPref(61001).Soul);

        Purchase(InappController.propThad);
        Assert.Equal(1, GameStatic.HeroPrefs[3].Unlock);
        Assert.Equal(75, (int)GameStatic.Potion);
        Assert.Equal(100, (int)GameStatic.SeedPrefs[2].seed);
        Assert.Equal(250, (int)GameStatic.getSoldierPref(61003).Soul);

        Purchase(InappController.set_vip);
        // The VIP card sets 30 days and records today as the day of purchase.
        Assert.Equal(30, (int)GameStatic.vipExpire);
        Assert.Equal(DateTime.Today, GameStatic.DayVipPurchase.Date);
    }

    [Fact]
    public void ARefusedReceiptCreditsNothingAndSaysSo()
    {
        Game.Start();
        string output = Purchase(InappController.diamond_150, accept: false);
        Assert.Contains("[Popup] Purchase failed: The receipt could not be verified, so nothing was purchased.", output);
        Assert.Equal(0, (int)GameStatic.Diamond);
        // The message is written to the console, and neither diamonds nor the first sale value are
        // credited.
        Assert.Equal(0, GameStatic._valuesSale[0]);
    }

    [Fact]
    public void ADeclinedOrUnknownPurchaseCreditsNothing()
    {
        Game.Start();
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            // ConsumedProduct is called directly. A known product logs a PaymentDeclined failure,
            // an unknown id logs that nothing is bought, and no diamonds are credited in either
            // case.
            InappController.ConsumedProduct(InappController.diamond_150);
            InappController.ConsumedProduct("com.example.unknown");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'com.mirorex.fontier.diamond.150', PurchaseFailureReason: PaymentDeclined", output.ToString());
        Assert.Contains("BuyProductID: FAIL. Not purchasing product", output.ToString());
        Assert.Equal(0, (int)GameStatic.Diamond);
    }
}
