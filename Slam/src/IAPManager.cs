/*
 * Wraps Unity IAP. A login-complete message from the Postmaster triggers Initialize, which
 * registers each ID in the static Products list and starts UnityPurchasing with this object as the
 * store listener. PurchaseProduct keeps the caller's success and failure callbacks in shared
 * fields, so only the latest purchase's callbacks are held. When the store reports a purchase,
 * ProcessPurchase starts a coroutine that sends the receipt payload to the game server. The
 * server's reply confirms the pending purchase with the store and is then passed to the caller's
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;
using Slam;
using System;

public class IAPManager : SingletonMonoBehaviour<IAPManager>, IStoreListener
{
    /// <summary>
    /// Receives the server's receipt-validation result for a purchase.
    /// </summary>
    public delegate void ValidationComplete(EServerResult result);
    public delegate void PurchaseFailed(PurchaseFailureReason reason);

    /// <summary>
    /// Must hold the full store IDs, prefix included, before Initialize runs, because that method
    /// registers exactly these.
    /// </summary>
    public static List<string> Products = new List<string>();

    /// <summary>
    /// When assigned, log text is appended here instead of going to CustomUtility.Log.
    /// </summary>
    public Text debugText;
    public CurrencySymbols CurrencySymbols;
    
    /// <summary>
    /// Blocks RestorePurchases from starting a second restore until OnTransactionsRestored fires.
    /// </summary>
    private bool isRestoringPurchase = false;
    /// <summary>
    /// Set in OnInitialized; purchases and product lookups are refused until then.
    /// </summary>
    private bool receivedProductList = false;

    public string lorleTecPrefix = "com.dordato.slamdunkrm.";
    public string privaRelPrefix = "com.privarel.slamdunk.";

    private StandardPurchasingModule unityPurchasingModule;
    private ConfigurationBuilder unityPurchasingBuilder;
    private IStoreController controller;
    private IExtensionProvider extensions;

    private ValidationComplete validationCallback;
    private PurchaseFailed purchaseFailedCallback;
    /// <summary>
    /// Only ever set to Pending here and in PurchaseProduct. So ProcessPurchase starts validation
    /// and returns Pending, which leaves the store transaction open until ConfirmPendingPurchase is
    /// called.
    /// </summary>
    private PurchaseProcessingResult purchaseResult = PurchaseProcessingResult.Pending;

    public bool ReceivedProductList
    {
        get
        {
            return receivedProductList;
        }
    }

    /// <summary>
    /// Read from the Apple configuration in Initialize, and false until then.
    /// </summary>
    public bool CanMakePurchases
    {
        get;
        private set;
    }

    /// <summary>
    /// The purchase event under validation, set by ReceiptValidation and read back when the server
    /// replies; it holds only the latest one.
    /// </summary>
    public PurchaseEventArgs Args
    {
        get;
        private set;
    }

    /// <summary>
    /// Store IDs are formed as Prefix plus the short product name, for example Prefix + "icepack1".
    /// </summary>
    public string Prefix
    {
        get
        {
            return privaRelPrefix;
        }
    }

    protected override bool IsPersistent()
    {
        return true;
    }

    // Use this for initialization
    void Start()
    {
        if(CurrencySymbols != null)
        {
            CurrencySymbols.Initialize();
        }
        // Store setup waits for login: ReceiveMessage calls Initialize on PM_LOGIN_COMPLETE, so
        // each such message runs it again.
        Postmaster.GetInstance().AddSubsriber(ReceiveMessage, PMMessageType.PM_LOGIN_COMPLETE);
    }

    protected override void OnDestroy()
    {
        Postmaster.GetInstance().RemoveSubscriber(ReceiveMessage, PMMessageType.PM_LOGIN_COMPLETE);
        base.OnDestroy();
    }

    public void Initialize()
    {
        unityPurchasingModule = StandardPurchasingModule.Instance();
        unityPurchasingBuilder = ConfigurationBuilder.Instance(unityPurchasingModule);
        // Asks the Apple configuration whether this device may make payments.
        CanMakePurchases = unityPurchasingBuilder.Configure<IAppleConfiguration>().canMakePayments;
       

        foreach (string productID in Products)
        {
            ProductType productType = ProductType.Consumable;
            
            // These seven packs are non-consumable, so the store keeps their ownership. For
            // example, Prefix + "sharkpack1" is non-consumable, while any ID not listed here stays
            // consumable.
            if (productID.Equals(Prefix + "starterpack1") || productID.Equals(Prefix + "icepack1") || productID.Equals(Prefix + "firepack1") ||
                productID.Equals(Prefix + "alienpack1") || productID.Equals(Prefix + "thunderpack1") || productID.Equals(Prefix + "galaxypack1") ||
                productID.Equals(Prefix + "sharkpack1"))
            {
                productType = ProductType.NonConsumable;
            }
            

            unityPurchasingBuilder.AddProduct(productID, productType);
        }

        // This is asynchronous: the store answers through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, unityPurchasingBuilder);
    }

    /// <summary>
    /// Returns null before initialization succeeds, or when the store has no product with the ID
    /// Prefix + productID.
    /// </summary>
    public Product GetProductData(string productID)
    {
         Product loadedProduct = null;

         if (controller != null && ReceivedProductList)
            loadedProduct = controller.products.WithStoreSpecificID(Prefix + productID);

         return loadedProduct;
    }

    public string GetCurrencySymbol(string ISOCurrencyCode)
    {
        return CurrencySymbols.CurrencyMap[ISOCurrencyCode];
    }

    /// <summary>
    /// productID is the short name and Prefix is prepended to it. Before initialization, the
    /// failure callback fires at once with ProductUnavailable and nothing is sent to the store.
    /// </summary>
    public void PurchaseProduct(string productID, ValidationComplete callback, PurchaseFailed failure)
    {
        if (controller != null && receivedProductList)
        {
            LogEvent("\nPurchasing product: " + productID);
            // Replaces the callbacks left by any earlier purchase.
            this.validationCallback = callback;
            purchaseFailedCallback = failure;
            purchaseResult = PurchaseProcessingResult.Pending;
            
            controller.InitiatePurchase(Prefix + productID);
        }
        else
        {
            if (failure != null)
            {
                failure(PurchaseFailureReason.ProductUnavailable);
            }
        }
    }
    
    /// <summary>
    /// Apple restore; it is ignored before initialization and while a restore is already running.
    /// </summary>
    public void RestorePurchases()
    {
        if (extensions != null && !isRestoringPurchase)
        {
            isRestoringPurchase = true;
            extensions.GetExtension<IAppleExtensions>().RestoreTransactions(OnTransactionsRestored);
        }
    }

    private void OnTransactionsRestored(bool aSuccess)
    {
        isRestoringPurchase = false;
        LogEvent("\nRestore purchases " + (aSuccess ? "finished" : "failed"));
    }

    /// <summary>
    /// Stores the controller and extensions that later calls depend on and registers a logger for
    /// deferred purchases. It then sets receivedProductList, which opens purchasing and product
    /// lookups.
    /// </summary>
    public void OnInitialized(IStoreController storeController, IExtensionProvider extensionProvider)
    {
        controller = storeController;
        extensions = extensionProvider;
        
        extensions.GetExtension<IAppleExtensions>().RegisterPurchaseDeferredListener((product) => OnRegisterPurchaseDeferredListener(product));
        
        receivedProductList = true;
        LogEvent("Initialization Success");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        switch(error)
        {
            case InitializationFailureReason.AppNotKnown:
                break;
            case InitializationFailureReason.NoProductsAvailable:
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                break;
        }

        LogEvent("Initialization Error: " + error.ToString());
    }

    /// <summary>
    /// Passes the reason to the failure callback from the latest PurchaseProduct call, then logs
    /// it.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason error)
    {
        switch (error)
        {
            case PurchaseFailureReason.DuplicateTransaction: break;
            case PurchaseFailureReason.ExistingPurchasePending: break;
            case PurchaseFailureReason.PaymentDeclined: break;
            case PurchaseFailureReason.ProductUnavailable: break;
            case PurchaseFailureReason.PurchasingUnavailable: break;
            case PurchaseFailureReason.SignatureInvalid: break;
            case PurchaseFailureReason.UserCancelled: break;
        }
        
        if (purchaseFailedCallback != null)
        {
            purchaseFailedCallback(error);
        }
        LogEvent("\nProduct purchase failed: " + product.definition.id + error.ToString());
    }

    /// <summary>
    /// The store calls this for each completed purchase. Returning Pending keeps the transaction
    /// open until OnReceiptValidationSucceeded or OnReceiptValidationFailed confirms it after the
    /// server replies.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Product product = args.purchasedProduct;

        LogEvent("\nProduct purchase success: " + product.definition.id);
        
        if (purchaseResult == PurchaseProcessingResult.Pending)
        {
            StartCoroutine(ReceiptValidation(args));
        }

        return purchaseResult;
    }

    private void OnRegisterPurchaseDeferredListener(Product product)
    {
        LogEvent("Deferred listener: " + product.definition.id);
    }
    
    private void OnReceiptValidationSucceeded(PurchaseEventArgs args, bool validityChecked)
    {
        controller.ConfirmPendingPurchase(args.purchasedProduct);

        LogEvent("\nReceipt validation success: " + args.purchasedProduct.definition.id);
    }

    /// <summary>
    /// A failed validation also confirms the purchase, so the store transaction is closed either
    /// way. The caller learns of the failure through validationCallback.
    /// </summary>
    private void OnReceiptValidationFailed(PurchaseEventArgs args)
    {
        controller.ConfirmPendingPurchase(args.purchasedProduct);

        LogEvent("\nReceipt validation failed: " + args.purchasedProduct.definition.id);
    }

    private void ReceiveMessage(EventMessage message)
    {
        switch (message.PMMessageType)
        {
            case PMMessageType.PM_LOGIN_COMPLETE:
                {
                    Initialize();
                    break;
                }
        }
    }

    /// <summary>
    /// Builds the server request from the virtual item ID matched to the store ID and from the
    /// receipt payload. The item ID is left unset when no table entry matches.
    /// </summary>
    IEnumerator ReceiptValidation(PurchaseEventArgs args)
    {
        this.Args = args;

        SlamServerRequest_ReceiptValidation validationRequest = new SlamServerRequest_ReceiptValidation(SlamGame.Instance.Data.User, OnValidationRequestComplete);
        string storeID = args.purchasedProduct.definition.storeSpecificId;
        
        SlamVirtualItemTable.VirtualItemEntry itemEntry = SlamGame.Instance.Data.VirtualItemTable.GetVirtualItemEntryWithStoreID(storeID);
        if (itemEntry != null)
        {
            validationRequest.VirtualItemId = itemEntry.VirtualItemID;
        }

        LogEvent("***STORE VIRTUAL ITEM ID*** " + storeID);
        LogEvent("***STORE VIRTUAL ITEM ID*** " + validationRequest.VirtualItemId);

        string receipt = args.purchasedProduct.receipt;
        LogEvent("***RECEIPT RECEIVED FROM STORE***" + receipt);
        // The store receipt is JSON, and only its Payload field goes to the server. A receipt that
        // does not parse, or that lacks Payload, sends a fixed marker string instead.
        var receiptDict = VDMiniJsonNewExtensions.dictionaryFromJson(receipt) as Dictionary<string, object>;
        if(receiptDict != null && receiptDict.ContainsKey("Payload"))
        {
            validationRequest.Receipt = Convert.ToString(receiptDict["Payload"]);
        }
        else
        {
            validationRequest.Receipt = "InvalidReceiptPayload_Google";
        }
        LogEvent("***RECEIPT TO VALIDATE*** " + validationRequest.Receipt);

        // The request is always marked as production, never sandbox.
        validationRequest.IsSandbox = false;

        // Waits for the request to finish; the reply arrives in OnValidationRequestComplete.
        yield return validationRequest.SendRequestCoroutine();
    }

    /// <summary>
    /// Confirms the purchase held in Args whatever the result, and shows error popups on failure.
    /// It then reports the result to the caller and clears the game's error list.
    /// </summary>
    void OnValidationRequestComplete(EServerResult result)
    {
        if (result == EServerResult.OK)
        {
            OnReceiptValidationSucceeded(Args, true);
        }
        else
        {
            SlamPopupManager.Instance.HandleRequestErrors(result, null);
            OnReceiptValidationFailed(Args);
        }
        
        if (validationCallback != null)
        {
            validationCallback(result);
        }
    
        SlamGame.Instance.Errors.Clear();
    }

    private void LogEvent(string data)
    {
        if (debugText != null)
            debugText.text += data;
        else
            CustomUtility.Log(data);
    }
}
