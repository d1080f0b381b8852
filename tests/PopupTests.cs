/*
 * Opens dialogs through Test_ModalDialog flags or SlamPopupManager.HandleRequestErrors, then
 * clicks buttons by their text. After each step it checks what GUI.Shown lists and which button
 * presses reached the log. Multi-page dialogs must advance page by page and close only on their
 * closing buttons. Request errors must show the errors held at the call and call back before
 * closing.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PopupTests : TestWorld
{
    private readonly List<string> myLog = new List<string>();
    private readonly Test_ModalDialog myDialog;

    public PopupTests()
    {
        // Plain log lines are kept as written, while warnings, errors and exceptions get their
        // type as a prefix, which the last test relies on.
        Application.logMessageReceived += (text, stack, type) => myLog.Add(type == LogType.Log ? text : type + ": " + text);
        new GameObject("SlamPopupManager").AddComponent<SlamPopupManager>();
        myDialog = new GameObject("Test_ModalDialog").AddComponent<Test_ModalDialog>();
    }

    /// <summary>
    /// Clicks the button with that text, then runs frames so the dialog can react, two by default.
    /// </summary>
    private static void ClickThenFrames(string aText, int aFrames = 2)
    {
        GUI.Click(aText);
        Frames(aFrames);
    }

    [Fact]
    public void TwoPagesShowInOrderAndTheExitHides()
    {
        myDialog.ShowTwoPages = true;
        Frames(1);
        // GUI.Shown lists the drawn controls in order as kind and text.
        Assert.Equal(new[] { "Label:Two Page Modal A", "Label:This is page one of a double page modal dialog", "Button:Cancel", "Button:OK", "Button:X" }, GUI.Shown);

        // OK is logged as button 2 and moves to the second page.
        ClickThenFrames("OK");
        Assert.Contains("Button 2 pressed", myLog);
        Assert.Equal(new[] { "Label:Two Page Modal B", "Label:This is page two of a double page modal dialog", "Button:OK", "Button:X" }, GUI.Shown);

        ClickThenFrames("X");
        Assert.Empty(GUI.Shown);
    }

    [Fact]
    public void PurchaseErrorShowsTheKeysTextAndItsOkCloses()
    {
        myDialog.ShowPurchaseError = true;
        Frames(1);
        Assert.Equal(new[] { "Label:Error", "Label:This product could not be found in the store.", "Button:OK" }, GUI.Shown);

        ClickThenFrames("OK");
        Assert.Empty(GUI.Shown);
    }

    [Fact]
    public void PurchaseConfirmationsConfirmCallsTheCallerWhichCloses()
    {
        myDialog.ShowPurchaseConfirmation = true;
        Frames(1);
        Assert.Equal(new[] { "Label:Confirm purchase", "Label:Buy USA Flag Ball for 1000 Fans?", "Button:Buy", "Button:X" }, GUI.Shown);

        ClickThenFrames("Buy");
        Assert.Contains("Purchase confirmation pressed", myLog);
        Assert.Empty(GUI.Shown);
    }

    [Fact]
    public void PurchaseConfirmationsExitClosesWithoutConfirming()
    {
        myDialog.ShowPurchaseConfirmation = true;
        Frames(1);

        ClickThenFrames("X");
        Assert.DoesNotContain("Purchase confirmation pressed", myLog);
        Assert.Empty(GUI.Shown);
    }

    [Fact]
    public void RequestErrorsListTheErrorsHeldWhenCalledAndOkCallsBackThenCloses()
    {
        new GameObject("SlamGame").AddComponent<SlamGame>();
        SlamGame.Instance.Errors.Add("Receipt rejected");
        object calledWith = null;

        // The popup must show the errors held at the time of the call, because they are cleared
        // before it is drawn.
        SlamPopupManager.Instance.HandleRequestErrors(EServerResult.REFUSED, aPage => calledWith = aPage);
        SlamGame.Instance.Errors.Clear();
        Frames(1);
        // The result name appears in brackets, then each held error on its own line.
        Assert.Contains("Label:The request to the server failed (REFUSED).\nReceipt rejected", GUI.Shown);

        ClickThenFrames("OK");
        // OK calls back with the popup's PopupData before closing.
        Assert.IsType<PopupData>(calledWith);
        Assert.Empty(GUI.Shown);
    }

    [Fact]
    public void RequestErrorsWithoutCallbackStillCloseAndAnOkResultShowsNothing()
    {
        new GameObject("SlamGame").AddComponent<SlamGame>();

        // An OK result shows no popup.
        SlamPopupManager.Instance.HandleRequestErrors(EServerResult.OK, null);
        Frames(1);
        Assert.Empty(GUI.Shown);

        // Without a callback, OK still closes the popup.
        SlamPopupManager.Instance.HandleRequestErrors(EServerResult.NO_CONNECTION, null);
        Frames(1);
        ClickThenFrames("OK");
        Assert.Empty(GUI.Shown);
    }

    [Fact]
    public void TheLastPageStaysAndItsClosingButtonCloses()
    {
        myDialog.ShowThreePages = true;
        Frames(1);
        // Page one's OK logs button 2 and page two's OK logs button 1. Yes on the last page logs
        // button 1 but keeps the page open.
        ClickThenFrames("OK");
        ClickThenFrames("OK");
        ClickThenFrames("Yes");
        Assert.Equal(new[] { "Button 2 pressed", "Button 1 pressed", "Button 1 pressed" }, myLog.FindAll(l => l.StartsWith("Button")));
        Assert.Contains("Label:Three Page Modal C", GUI.Shown);

        // Mabye closes the last page, and no exception is logged along the way.
        ClickThenFrames("Mabye");
        Assert.Empty(GUI.Shown);
        Assert.DoesNotContain(myLog, l => l.StartsWith("Exception"));
    }
}
