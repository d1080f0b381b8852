/*
 * Lets the Unity inspector fire test popups: ticking one of the public flags makes Update handle
 * it on the next frame, clear it and stop. Flags are checked in a fixed order, so when several are
 * ticked only the first one runs per frame and the rest wait for later frames. Modal dialogs are
 * built as lists of PopupData pages and sent through Postmaster with the show message, while the
 * purchase popups go through SlamPopupManager. The button callbacks log a line, and some of them
 * also send the hide message.
 */
using System.Collections.Generic;
using UnityEngine;

public class Test_ModalDialog : MonoBehaviour
{
	/// <summary>
	/// Each flag is a one-shot trigger; Update sets it back to false once it has been handled.
	/// </summary>
	public bool HideModal;

	public bool ShowOnePage;

	public bool ShowTwoPages;

	public bool ShowThreePages;

	public bool ShowPurchaseError;

	public bool ShowPurchaseConfirmation;

	/// <summary>
	/// The order of the checks sets priority: hide, then one, two and three pages, then the
	/// purchase error and the purchase confirmation.
	/// </summary>
	private void Update()
	{
		if (HideModal)
		{
			HideModal = false;
			Postmaster.GetInstance().SendMessage(PMMessageType.PM_UI_HIDE_MODAL);
			return;
		}
		if (ShowOnePage)
		{
			// PopupData is a ScriptableObject, so it is made through CreateInstance rather than a
			// constructor.
			PopupData popupData = ScriptableObject.CreateInstance<PopupData>();
			popupData.SetText("Single Page Modal", "This is a single page modal dialog");
			// The exit button gets an empty label and closes the modal through CloseModal.
			popupData.AddExitButton(new ModalButtonData(string.Empty, CloseModal));
			popupData.AddButton(new ModalButtonData("BUTTON_CANCEL", ButtonCallbackThree));
			popupData.AddButton(new ModalButtonData("BUTTON_OKAY", ButtonCallbackTwo));
			// The list order gives the page order; this case sends a single page.
			List<PopupData> list = new List<PopupData>();
			list.Add(popupData);
			Postmaster.GetInstance().SendMessage(PMMessageType.PM_UI_SHOW_MODAL, list);
			ShowOnePage = false;
			return;
		}
		if (ShowTwoPages)
		{
			PopupData pageOne = ScriptableObject.CreateInstance<PopupData>();
			pageOne.SetText("Two Page Modal A", "This is page one of a double page modal dialog");
			pageOne.AddExitButton(new ModalButtonData(string.Empty, CloseModal));
			pageOne.AddButton(new ModalButtonData("BUTTON_CANCEL", ButtonCallbackOne));
			pageOne.AddButton(new ModalButtonData("BUTTON_OKAY", ButtonCallbackTwo));
			PopupData pageTwo = ScriptableObject.CreateInstance<PopupData>();
			pageTwo.SetText("Two Page Modal B", "This is page two of a double page modal dialog");
			pageTwo.AddExitButton(new ModalButtonData(string.Empty, CloseModal));
			pageTwo.AddButton(new ModalButtonData("BUTTON_OKAY", ButtonCallbackOne));
			List<PopupData> list = new List<PopupData>();
			list.Add(pageOne);
			list.Add(pageTwo);
			Postmaster.GetInstance().SendMessage(PMMessageType.PM_UI_SHOW_MODAL, list);
			ShowTwoPages = false;
			return;
		}
		if (ShowThreePages)
		{
			PopupData pageOne = ScriptableObject.CreateInstance<PopupData>();
			pageOne.SetText("Three Page Modal A", "This is page one of a triple page modal dialog");
			pageOne.AddExitButton(new ModalButtonData(string.Empty, CloseModal));
			pageOne.AddButton(new ModalButtonData("BUTTON_CANCEL", ButtonCallbackOne));
			pageOne.AddButton(new ModalButtonData("BUTTON_OKAY", ButtonCallbackTwo));
			PopupData pageTwo = ScriptableObject.CreateInstance<PopupData>();
			pageTwo.SetText("Three Page Modal B", "This is page two of a triple page modal dialog");
			pageTwo.AddExitButton(new ModalButtonData(string.Empty, CloseModal));
			pageTwo.AddButton(new ModalButtonData("BUTTON_OKAY", ButtonCallbackOne));
			PopupData pageThree = ScriptableObject.CreateInstance<PopupData>();
			pageThree.SetText("Three Page Modal C", "This is page three of a triple page modal dialog");
			pageThree.AddExitButton(new ModalButtonData(string.Empty, CloseModal));
			pageThree.AddButton(new ModalButtonData("Yes", ButtonCallbackOne));
			pageThree.AddButton(new ModalButtonData("No", ButtonCallbackTwo));
			pageThree.AddButton(new ModalButtonData("Mabye", ButtonCallbackThree));
			List<PopupData> list = new List<PopupData>();
			list.Add(pageOne);
			list.Add(pageTwo);
			list.Add(pageThree);
			Postmaster.GetInstance().SendMessage(PMMessageType.PM_UI_SHOW_MODAL, list);
			ShowThreePages = false;
			return;
		}
		if (ShowPurchaseError)
		{
			// The string is handed to the manager as given; ShowPurchaseError is then cleared.
			SlamPopupManager.Instance.ShowGenericPurchaseError("POPUP_PRODUCT_NOT_FOUND");
			ShowPurchaseError = false;
			return;
		}
		// As the last check, this branch needs no early return.
		if (ShowPurchaseConfirmation)
		{
			// PurchaseConfirmed is the callback, which logs and then hides the modal.
			SlamPopupManager.Instance.ShowPurchaseConfirmation(PurchaseConfirmed, "BALL_FLAG_USA", "Fans", 1000);
			ShowPurchaseConfirmation = false;
		}
	}

	private void ButtonCallbackOne(object result)
	{
		Debug.Log("Button 1 pressed");
	}

	private void ButtonCallbackTwo(object result)
	{
		Debug.Log("Button 2 pressed");
	}

	/// <summary>
	/// Unlike the first two callbacks, this one also closes the modal.
	/// </summary>
	private void ButtonCallbackThree(object result)
	{
		Debug.Log("Button 3 pressed");
		CloseModal(result);
	}

	/// <summary>
	/// The result is ignored; closing always sends the same hide message.
	/// </summary>
	private void CloseModal(object result)
	{
		Postmaster.GetInstance().SendMessage(PMMessageType.PM_UI_HIDE_MODAL);
	}

	private void PurchaseConfirmed(object result)
	{
		Debug.Log("Purchase confirmation pressed");
		CloseModal(result);
	}
}
