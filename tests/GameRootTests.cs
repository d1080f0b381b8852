using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameRootTests : TestWorld
{
    [Fact]
    public void StartingTheGameLogsInAndFillsTheStoreProducts()
    {
        bool loggedIn = false;
        Postmaster.GetInstance().AddSubsriber(m => loggedIn = SlamGame.Instance.Data.User != null, PMMessageType.PM_LOGIN_COMPLETE);
        IAPManager.Products.Clear();
        new GameObject("IAPManager").AddComponent<IAPManager>();
        new GameObject("SlamGame").AddComponent<SlamGame>();

        Frames(2);

        Assert.True(loggedIn);
        Assert.Contains("com.privarel.slamdunk.coins1", IAPManager.Products);
        Assert.True(VSave.UserPrefs.GetBool("HasLoggedInOnce", false));
    }
}
