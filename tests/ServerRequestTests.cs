using System.Collections.Generic;
using Xunit;

public class ServerRequestTests : TestWorld
{
    private readonly List<EServerResult> myResults = new List<EServerResult>();

    private void Validate(string aReceipt)
    {
        // Results arrive through this callback, so the wait below ends as soon as the first result
        // is added.
        SlamServerRequest_ReceiptValidation request = new SlamServerRequest_ReceiptValidation(SlamGame.Instance.Data.User, myResults.Add);
        request.VirtualItemId = 101;
        request.Receipt = aReceipt;
        SlamGame.Instance.LaunchCoroutine(request.SendRequestCoroutine);
        Assert.True(RunUntil(() => myResults.Count > 0));
    }

    [Fact]
    public void ReceiptValidationWithAJsonReceiptIsOk()
    {
        GameServerStandIn server = StartServer();
        StartGame();

        Validate("{\"Store\":\"Test\"}");

        Assert.Equal(EServerResult.OK, myResults[0]);
        Assert.Contains(server.Log, line => line.Contains("ReceiptValidation") && line.Contains("VirtualItemId=101") && line.Contains("-> OK"));
        Assert.Empty(SlamGame.Instance.Errors);
    }

    [Fact]
    public void NotificationRequestsReachTheServerWithTheirFields()
    {
        GameServerStandIn server = StartServer();
        SlamGame game = StartGame();
        SlamServerRequest_AddNotification add = new SlamServerRequest_AddNotification(game.Data.User, myResults.Add);
        add.AppId = "app";
        add.PlayerId = "player";
        add.TemplateId = "template";
        add.NotificationType = "DailyReward";
        add.SendRequest();
        // Cancel gets a null callback, so only the add reports; the wait therefore expects two log
        // lines but one result.
        SlamServerRequest_CancelNotification cancel = new SlamServerRequest_CancelNotification(game.Data.User, null);
        cancel.AppId = "app";
        cancel.NotificationType = "DailyReward";
        cancel.SendRequest();

        Assert.True(RunUntil(() => server.Log.Count == 2 && myResults.Count == 1));

        Assert.Equal(EServerResult.OK, myResults[0]);
        Assert.Contains(server.Log, line => line.StartsWith("GameServer: AddNotification UserID=" + game.Data.User.UserID + ", AppId=app, PlayerId=player, TemplateId=template, NotificationType=DailyReward"));
        Assert.Contains(server.Log, line => line.Contains("CancelNotification") && line.Contains("-> OK"));
    }

    [Fact]
    public void ARefusedRequestIsAFailureAndAnError()
    {
        StartServer();
        StartGame();

        Validate("InvalidReceiptPayload_Google");

        Assert.Equal(EServerResult.REFUSED, myResults[0]);
        Assert.Equal("ReceiptValidation: Receipt is not valid", Assert.Single(SlamGame.Instance.Errors));
    }

    [Fact]
    public void AServerThatIsDownIsANoConnectionAndAnError()
    {
        // The server is started and then stopped, so the request fails to connect; the result is
        // NO_CONNECTION and one error is recorded.
        StartServer().Stop();
        StartGame();

        Validate("{}");

        Assert.Equal(EServerResult.NO_CONNECTION, myResults[0]);
        Assert.StartsWith("ReceiptValidation: ", Assert.Single(SlamGame.Instance.Errors));
    }
}
