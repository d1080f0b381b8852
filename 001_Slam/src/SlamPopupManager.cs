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

public class SlamPopupManager : SingletonMonoBehaviour<SlamPopupManager>
{
    public void ShowGenericPurchaseError(string aKey)
    {
    }

    public void ShowPurchaseConfirmation(Action<object> aCallback, string anItemKey, string aCurrencyKey, int anAmount)
    {
    }

    public void HandleRequestErrors(EServerResult aResult, Action<object> aCallback)
    {
    }
}
