using System.Collections;
using UnityEngine;

/// <summary>
/// A request to the game's server.
/// </summary>
public abstract class SlamServerRequest
{
    public delegate void RequestCallback(EServerResult result);

    protected SlamUser myUser;
    protected RequestCallback myCallback;

    protected SlamServerRequest(SlamUser aUser, RequestCallback aCallback)
    {
        myUser = aUser;
        myCallback = aCallback;
    }

    public void SendRequest()
    {
        SlamGame.Instance.LaunchCoroutine(SendRequestCoroutine);
    }

    public IEnumerator SendRequestCoroutine()
    {
        yield break;
    }
}

public class SlamServerRequest_ReceiptValidation : SlamServerRequest
{
    public int VirtualItemId;
    public string Receipt;
    public bool IsSandbox;

    public SlamServerRequest_ReceiptValidation(SlamUser aUser, RequestCallback aCallback) : base(aUser, aCallback)
    {
    }
}

public class SlamServerRequest_AddNotification : SlamServerRequest
{
    public string AppId;
    public string PlayerId;
    public string TemplateId;
    public string NotificationType;

    public SlamServerRequest_AddNotification(SlamUser aUser, RequestCallback aCallback) : base(aUser, aCallback)
    {
    }
}

public class SlamServerRequest_CancelNotification : SlamServerRequest
{
    public string AppId;
    public string NotificationType;

    public SlamServerRequest_CancelNotification(SlamUser aUser, RequestCallback aCallback) : base(aUser, aCallback)
    {
    }
}
