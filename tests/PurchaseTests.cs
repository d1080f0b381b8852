/*
 * Drives IAPManager through the store flow. The store becomes ready only after login, and
 * purchases are declined unless PayNextPurchase paid them. Paid purchases are validated by the
 * game server and then closed. Restores resend only the packs. A failed validation still closes
 * the purchase and shows the error popup. The tests compare the server log, the store's log lines
 * and the result and failure lists filled by the Buy callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests : TestWorld
{
    /// <summary>
    /// Store product IDs are the table's short IDs with this prefix.
    /// </summary>
    private const string Prefix = "com.privarel.slamdunk.";

    private readonly List<string> myLog = new List<string>();
    private readonly List<EServerResult> myResults = new List<EServerResult>();
    private readonly List<PurchaseFailureReason> myFailures = new List<PurchaseFailureReason>();
    private IAPManager myIAP;

    public PurchaseTests()
    {
        // Products is static and cleared so each test starts with an empty list.
        IAPManager.Products.Clear();
        Application.logMessageReceived += (aText, aStack, aType) => myLog.Add(aText);
        new GameObject("SlamPopupManager").AddComponent<SlamPopupManager>();
        myIAP = new GameObject("IAPManager").AddComponent<IAPManager>();
    }

    private void Buy(string aProductID, bool aPaid)
    {
        if (aPaid)
        {
            // PayNextPurchase lets the next purchase go through, and without it the purchase is
            // declined.
            StoreStandIn.PayNextPurchase();
        }
        myIAP.PurchaseProduct(aProductID, myResults.Add, myFailures.Add);
    }

    [Fact]
    public void TheStoreInitializesAfterLoginWithTheTablesProducts()
    {
        StartGame();

        Assert.True(myIAP.ReceivedProductList);
        foreach (string id in new[] { "coins1", "coins2", "starterpack1", "icepack1" })
        {
            // Short IDs resolve to products whose store ID carries the prefix, and an unknown ID
            // gives null.
            Assert.Equal(Prefix + id, myIAP.GetProductData(id).definition.id);
        }
        Assert.Null(myIAP.GetProductData("coins9"));
    }

    [Fact]
    public void AnUnpaidPurchaseIsDeclined()
    {
        StartGame();

        Buy("coins1", false);

        // Exactly one failure is reported, and there is no server result because nothing was sent.
        Assert.Equal(PurchaseFailureReason.PaymentDeclined, Assert.Single(myFailures));
        Assert.Empty(myResults);
    }

    [Fact]
    public void APaidPurchaseIsValidatedByTheServerAndConfirmed()
    {
        GameServerStandIn server = StartServer();
        StartGame();

        Buy("coins1", true);

        // RunUntil returns true once a result has arrived.
        Assert.True(RunUntil(() => myResults.Count > 0));
        Assert.Equal(EServerResult.OK, myResults[0]);
        // The server saw item 101 with a receipt naming the product and answered OK, and the
        // pending purchase was closed.
        Assert.Contains(server.Log, line => line.Contains("VirtualItemId=101, Receipt={\"ProductId\":\"" + Prefix + "coins1\"") && line.EndsWith("-> OK"));
        Assert.Contains("Store: " + Prefix + "coins1 closed", myLog);
        Assert.Empty(myFailures);
    }

    [Fact]
    public void TheCurrencySymbolsComeFromTheRegionsOfDotNet()
    {
        myIAP.CurrencySymbols = ScriptableObject.CreateInstance<CurrencySymbols>();
        // The symbols are built from the regions that .NET knows.
        myIAP.CurrencySymbols.GenerateSymbolsList();

        Frames(1);

        Assert.Equal("€", myIAP.GetCurrencySymbol("EUR"));
        Assert.DoesNotContain(myLog, line => line.Contains("Exception"));
    }

    [Fact]
    public void AnUnpaidUserRestoresNothing()
    {
        GameServerStandIn server = StartServer();
        StartGame();

        myIAP.RestorePurchases();
        // Restore finishes without naming any product and without calling the server.
        Frames(2);

        Assert.Contains("\nRestore purchases finished", myLog);
        Assert.DoesNotContain(myLog, line => line.Contains("restored"));
        Assert.Empty(server.Log);
    }

    [Fact]
    public void OnlyThePacksAreRestored()
    {
        GameServerStandIn server = StartServer();
        StartGame();
        Buy("starterpack1", true);
        Assert.True(RunUntil(() => myResults.Count == 1));
        Buy("coins1", true);
        Assert.True(RunUntil(() => myResults.Count == 2));

        myIAP.RestorePurchases();

        Assert.True(RunUntil(() => myResults.Count == 3));
        Assert.Equal(new[] { "Store: " + Prefix + "starterpack1 restored" }, myLog.FindAll(line => line.Contains("restored")));
        // The third server request is the restore of the pack, item 201.
        Assert.Contains("VirtualItemId=201", server.Log[2]);
        Assert.Equal(EServerResult.OK, myResults[2]);
    }

    [Fact]
    public void APurchaseBeforeTheStoreIsReadyIsUnavailable()
    {
        Frames(1);
        // Before any initialization the purchase is unavailable.
        Buy("coins1", false);

        // Initializing without a logged-in game finds no products, so the purchase stays
        // unavailable.
        myIAP.Initialize();
        Buy("coins1", false);

        Assert.Contains("Initialization Error: NoProductsAvailable", myLog);
        Assert.Equal(new[] { PurchaseFailureReason.ProductUnavailable, PurchaseFailureReason.ProductUnavailable }, myFailures);
    }

    [Fact]
    public void AFailedValidationIsConfirmedShownAndItsErrorsCleared()
    {
        // The server is started and stopped at once, so validation gets no connection.
        StartServer().Stop();
        StartGame();
        int errorsShown = 0;

        StoreStandIn.PayNextPurchase();
        // The callback counts the errors held when the result comes in.
        myIAP.PurchaseProduct("coins1", aResult => errorsShown = SlamGame.Instance.Errors.Count, myFailures.Add);

        Assert.True(RunUntil(() => errorsShown > 0));
        Assert.Contains("\nReceipt validation failed: " + Prefix + "coins1", myLog);
        Assert.Contains("Store: " + Prefix + "coins1 closed", myLog);
        // The errors are cleared after the callback, yet the purchase is still closed and the
        // popup shows the NO_CONNECTION message with a ReceiptValidation line.
        Assert.Empty(SlamGame.Instance.Errors);
        Frames(1);
        Assert.Contains(GUI.Shown, control => control.StartsWith("Label:" + string.Format(Language.Get("POPUP_REQUEST_FAILED"), EServerResult.NO_CONNECTION) + "\nReceiptValidation: "));
    }
}
