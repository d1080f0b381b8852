using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalButtonData
{
    public string Label;
    public Action<object> Callback;

    public ModalButtonData(string aLabel, Action<object> aCallback)
    {
        Label = aLabel;
        Callback = aCallback;
    }
}

public class PopupData : ScriptableObject
{
    public string Title;
    public string Body;
    public ModalButtonData ExitButton;
    public List<ModalButtonData> Buttons = new List<ModalButtonData>();

    public void SetText(string aTitle, string aBody)
    {
        Title = aTitle;
        Body = aBody;
    }

    public void AddExitButton(ModalButtonData aButton)
    {
        ExitButton = aButton;
    }

    public void AddButton(ModalButtonData aButton)
    {
        Buttons.Add(aButton);
    }
}

/// <summary>
/// Shows the modal dialogs: PM_UI_SHOW_MODAL carries a List of PopupData, shown page by page in list
/// order, and PM_UI_HIDE_MODAL closes it. The exit button, whose label is empty, is drawn as "X".
/// </summary>
public class SlamPopupManager : SingletonMonoBehaviour<SlamPopupManager>
{
    private const string ExitLabel = "X";

    private List<PopupData> myPages;
    private int myPage;

    protected override bool IsPersistent()
    {
        return true;
    }

    protected override void Awake()
    {
        base.Awake();
        Postmaster.GetInstance().AddSubsriber(ReceiveMessage, PMMessageType.PM_UI_SHOW_MODAL);
        Postmaster.GetInstance().AddSubsriber(ReceiveMessage, PMMessageType.PM_UI_HIDE_MODAL);
    }

    protected override void OnDestroy()
    {
        Postmaster.GetInstance().RemoveSubscriber(ReceiveMessage, PMMessageType.PM_UI_SHOW_MODAL);
        Postmaster.GetInstance().RemoveSubscriber(ReceiveMessage, PMMessageType.PM_UI_HIDE_MODAL);
        base.OnDestroy();
    }

    private void ReceiveMessage(EventMessage aMessage)
    {
        myPages = aMessage.PMMessageType == PMMessageType.PM_UI_SHOW_MODAL ? aMessage.UserData as List<PopupData> : null;
        myPage = 0;
    }

    void OnGUI()
    {
        if (myPages == null || myPage >= myPages.Count)
        {
            return;
        }
        PopupData page = myPages[myPage];
        GUILayout.Label(Language.Get(page.Title));
        GUILayout.Label(Language.Get(page.Body));
        foreach (ModalButtonData button in page.Buttons)
        {
            if (GUILayout.Button(Language.Get(button.Label)))
            {
                Press(button, page, true);
                return;
            }
        }
        if (page.ExitButton != null && GUILayout.Button(string.IsNullOrEmpty(page.ExitButton.Label) ? ExitLabel : Language.Get(page.ExitButton.Label)))
        {
            Press(page.ExitButton, page, false);
        }
    }

    /// <summary>
    /// Calls the button's callback with its page; a labelled button then shows the next page, unless
    /// the callback closed or replaced the modal, or this is the last page.
    /// </summary>
    private void Press(ModalButtonData aButton, PopupData aPage, bool aShowNext)
    {
        List<PopupData> pages = myPages;
        if (aButton.Callback != null)
        {
            aButton.Callback(aPage);
        }
        if (aShowNext && myPages == pages && myPage + 1 < myPages.Count)
        {
            myPage++;
        }
    }

    private static void Show(PopupData aPage)
    {
        List<PopupData> pages = new List<PopupData>();
        pages.Add(aPage);
        Postmaster.GetInstance().SendMessage(PMMessageType.PM_UI_SHOW_MODAL, pages);
    }

    private static void Hide(object aPage)
    {
        Postmaster.GetInstance().SendMessage(PMMessageType.PM_UI_HIDE_MODAL);
    }

    public void ShowGenericPurchaseError(string aKey)
    {
        PopupData page = ScriptableObject.CreateInstance<PopupData>();
        page.SetText("POPUP_ERROR_TITLE", aKey);
        page.AddButton(new ModalButtonData("BUTTON_OKAY", Hide));
        Show(page);
    }

    /// <summary>
    /// The confirm button only calls aCallback, which closes the modal when it wants; the exit closes.
    /// </summary>
    public void ShowPurchaseConfirmation(Action<object> aCallback, string anItemKey, string aCurrencyKey, int anAmount)
    {
        PopupData page = ScriptableObject.CreateInstance<PopupData>();
        page.SetText("POPUP_PURCHASE_CONFIRM_TITLE", string.Format(Language.Get("POPUP_PURCHASE_CONFIRM_TEXT"), Language.Get(anItemKey), anAmount, Language.Get(aCurrencyKey)));
        page.AddExitButton(new ModalButtonData(string.Empty, Hide));
        page.AddButton(new ModalButtonData("BUTTON_CONFIRM", aCallback));
        Show(page);
    }

    /// <summary>
    /// A failed result shows the errors that SlamGame holds now (callers clear them right after); its
    /// OK calls aCallback, when there is one, and closes. An OK result shows nothing.
    /// </summary>
    public void HandleRequestErrors(EServerResult aResult, Action<object> aCallback)
    {
        if (aResult == EServerResult.OK)
        {
            return;
        }
        string body = string.Format(Language.Get("POPUP_REQUEST_FAILED"), aResult);
        foreach (string error in SlamGame.Instance.Errors)
        {
            body += "\n" + error;
        }
        PopupData page = ScriptableObject.CreateInstance<PopupData>();
        page.SetText("POPUP_ERROR_TITLE", body);
        page.AddButton(new ModalButtonData("BUTTON_OKAY", aPage =>
        {
            if (aCallback != null)
            {
                aCallback(aPage);
            }
            Hide(aPage);
        }));
        Show(page);
    }
}
