/*
 * Each request object sends one form POST to the server address followed by the subclass's Name.
 * The POST carries the user's ID and the fields the subclass adds, and the parsed outcome goes to
 * the callback. SendRequest hands SendRequestCoroutine to SlamGame.Instance.LaunchCoroutine. The
 * coroutine calls AddFields when it starts, so a subclass's public fields must be set before
 * sending. Subclasses differ only in Name and the fields they add.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A request to the game's server: it posts the user's ID and the request's fields to the server
/// address from the game's settings, and reads the answer, {"Result":"OK"} or a refusal with its
/// "Error", into an EServerResult. A failure adds an error to SlamGame.Errors.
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

    /// <summary>
    /// The request's name, the last part of its address.
    /// </summary>
    protected abstract string Name { get; }

    protected abstract void AddFields(Dictionary<string, string> aFields);

    public void SendRequest()
    {
        SlamGame.Instance.LaunchCoroutine(SendRequestCoroutine);
    }

    public IEnumerator SendRequestCoroutine()
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        // UserID goes in first, so a subclass that added the same key would replace it.
        fields["UserID"] = myUser.UserID;
        AddFields(fields);

        // ServerURL and Name are joined with nothing between them, so any separator must already
        // end ServerURL.
        using (UnityWebRequest request = UnityWebRequest.Post(SlamGame.Instance.Settings.Data.ServerURL + Name, fields))
        {
            yield return request.Send();

            // Stays NO_CONNECTION, with the request's own error text, when the request itself
            // fails.
            EServerResult result = EServerResult.NO_CONNECTION;
            string error = request.error;
            if (!request.isError)
            {
                Dictionary<string, object> answer = request.downloadHandler.text.dictionaryFromJson() as Dictionary<string, object>;
                // Counted as unreadable until the body parses as a JSON object that holds Result.
                result = EServerResult.BAD_ANSWER;
                error = "Unreadable answer: " + request.downloadHandler.text;
                if (answer != null && answer.ContainsKey("Result"))
                {
                    // Only the exact string OK counts as success and any other Result is REFUSED;
                    // for example {"Result":"REFUSED","Error":"No user"} gives REFUSED with the
                    // error No user.
                    result = "OK".Equals(answer["Result"]) ? EServerResult.OK : EServerResult.REFUSED;
                    error = answer.ContainsKey("Error") ? (string)answer["Error"] : string.Empty;
                }
            }

            // Only failures are recorded and logged, but the callback below runs for every
            // outcome.
            if (result != EServerResult.OK)
            {
                SlamGame.Instance.Errors.Add(Name + ": " + error);
                CustomUtility.Log("Server request " + Name + " failed: " + result + " " + error);
            }
            if (myCallback != null)
            {
                myCallback(result);
            }
        }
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

    protected override string Name
    {
        get
        {
            return "ReceiptValidation";
        }
    }

    protected override void AddFields(Dictionary<string, string> aFields)
    {
        // All values travel as text; bool.ToString gives True or False.
        aFields["VirtualItemId"] = VirtualItemId.ToString();
        aFields["Receipt"] = Receipt;
        aFields["IsSandbox"] = IsSandbox.ToString();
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

    protected override string Name
    {
        get
        {
            return "AddNotification";
        }
    }

    protected override void AddFields(Dictionary<string, string> aFields)
    {
        aFields["AppId"] = AppId;
        aFields["PlayerId"] = PlayerId;
        aFields["TemplateId"] = TemplateId;
        aFields["NotificationType"] = NotificationType;
    }
}

public class SlamServerRequest_CancelNotification : SlamServerRequest
{
    public string AppId;
    public string NotificationType;

    public SlamServerRequest_CancelNotification(SlamUser aUser, RequestCallback aCallback) : base(aUser, aCallback)
    {
    }

    protected override string Name
    {
        get
        {
            return "CancelNotification";
        }
    }

    protected override void AddFields(Dictionary<string, string> aFields)
    {
        aFields["AppId"] = AppId;
        aFields["NotificationType"] = NotificationType;
    }
}
