using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Slam;

/// <summary>
/// The game's root, kept through scene loads: the settings, the user's data, the match and the
/// errors that server requests report. It logs the local user in on Start.
/// </summary>
public class SlamGame : SingletonMonoBehaviour<SlamGame>
{
    public delegate IEnumerator RemoteCoroutine();

    public SlamSettings Settings { get; private set; }

    public SlamData Data { get; private set; }

    public SlamMatch Match { get; private set; }

    public List<string> Errors = new List<string>();

    protected override bool IsPersistent()
    {
        return true;
    }

    protected override void Awake()
    {
        base.Awake();
        Settings = SlamSettings.Load();
        Data = new SlamData();
        Data.VirtualItemTable = SlamVirtualItemTable.Load();
    }

    /// <summary>
    /// Logs in a frame after Start, so that every Start of the scene has subscribed to
    /// PM_LOGIN_COMPLETE.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;
        Login();
    }

    private void Login()
    {
        Data.User = SaveData.LoadFromFile<SlamUser>(SlamUser.FileName);
        Match = new SlamMatch(Data.User);

        if (IAPManager.Instance != null)
        {
            foreach (SlamVirtualItemTable.VirtualItemEntry entry in Data.VirtualItemTable.Entries)
            {
                string productID = IAPManager.Instance.Prefix + entry.StoreID;
                if (!IAPManager.Products.Contains(productID))
                {
                    IAPManager.Products.Add(productID);
                }
            }
        }

        VSave.UserPrefs.SetBool("HasLoggedInOnce", true);
        CustomUtility.Log("Logged in: " + Data.User.UserID);
        Postmaster.GetInstance().SendMessage(PMMessageType.PM_LOGIN_COMPLETE);
    }

    /// <summary>
    /// Loads the scene, then delivers the messages queued with EventMessage.SendOnLoad.
    /// </summary>
    public void LoadScene(string aSceneName)
    {
        SceneManager.LoadScene(aSceneName);
        Postmaster.GetInstance().SendLoadMessages();
    }

    public Coroutine LaunchCoroutine(RemoteCoroutine aCoroutine)
    {
        return StartCoroutine(aCoroutine());
    }
}
