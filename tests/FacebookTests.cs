/*
 * Runs the Facebook manager, picture manager, share post and user name after starting a game.
 * Graph answers come from a JSON file named by the SLAM_FACEBOOK_GRAPH_FILE variable, and pictures
 * from a small PNG on disk. Callbacks are awaited by running frames until they answer.
 */
using System;
using System.IO;
using Slam;
using UnityEngine;
using Xunit;

public class FacebookTests : TestWorld
{
    private readonly string myGraphFile;
    private readonly string myPng;

    public FacebookTests()
    {
        Directory.CreateDirectory(DataPath);
        myGraphFile = Path.Combine(DataPath, "graph.json");
        myPng = Path.Combine(DataPath, "face.png");
        // A PNG's signature and IHDR header: 3 pixels wide, 2 high.
        File.WriteAllBytes(myPng, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 3, 0, 0, 0, 2, 8, 6, 0, 0, 0 });
        // The variable is set before StartGame, so whatever the game starts can find the graph
        // file.
        Environment.SetEnvironmentVariable("SLAM_FACEBOOK_GRAPH_FILE", myGraphFile);
        StartGame();
    }

    public override void Dispose()
    {
        // Cleared so later tests don't read this test's graph file.
        Environment.SetEnvironmentVariable("SLAM_FACEBOOK_GRAPH_FILE", null);
        base.Dispose();
    }

    private void Graph(string aJson)
    {
        // Each PNG becomes the file URI of the written image, and each MISSING becomes the URI of
        // a file that doesn't exist.
        File.WriteAllText(myGraphFile, aJson.Replace("PNG", new Uri(myPng).AbsoluteUri).Replace("MISSING", new Uri(myPng + ".gone").AbsoluteUri));
    }

    private static bool? FetchFriends(SlamFacebookManager aManager)
    {
        // The value stays null until the task calls back. If RunUntil gives up, null is returned
        // and the Assert.True or Assert.False on it fails.
        bool? success = null;
        aManager.AddTask(new SlamFacebookTask_GetFriends(aManager, ok => success = ok));
        RunUntil(() => success != null);
        return success;
    }

    private static Sprite LoadPicture(SlamFacebookPictureManager aPictures, string aUserID, string aURL = null)
    {
        Sprite sprite = null;
        // A separate flag is needed, because null is a real answer when the picture fails.
        bool answered = false;
        aPictures.GetPicture(aUserID, aURL, s => { sprite = s; answered = true; });
        Assert.True(RunUntil(() => answered));
        return sprite;
    }

    [Fact]
    public void TheManagerFetchesTheFriendsFromTheGraph()
    {
        Graph("{ \"/me/friends\": { \"data\": [ { \"name\": \"Ann\", \"id\": \"101\" }, { \"name\": \"Bob\", \"id\": \"102\" } ] } }");
        SlamFacebookManager manager = new GameObject("Facebook").AddComponent<SlamFacebookManager>();

        Assert.True(FetchFriends(manager));
        Assert.Equal(new[] { "101:Ann", "102:Bob" }, manager.Friends.ConvertAll(f => f.UserID + ":" + f.DisplayName));
    }

    [Fact]
    public void AGraphErrorFailsTheFriendsTask()
    {
        // The graph has no /me/friends entry, so the friends request fails and the list stays
        // empty.
        Graph("{ \"/me\": { \"id\": \"100\" } }");
        SlamFacebookManager manager = new GameObject("Facebook").AddComponent<SlamFacebookManager>();

        Assert.False(FetchFriends(manager));
        Assert.Empty(manager.Friends);
    }

    [Fact]
    public void APictureFromTheGraphURLBecomesASpriteOfItsSize()
    {
        Graph("{ \"/101/picture\": { \"data\": { \"url\": \"PNG\" } } }");
        SlamFacebookPictureManager pictures = new GameObject("Facebook").AddComponent<SlamFacebookPictureManager>();

        Sprite sprite = LoadPicture(pictures, "101");

        // 3 by 2 are the width and height written into the PNG header.
        Assert.Equal((3f, 2f), (sprite.rect.width, sprite.rect.height));
    }

    [Fact]
    public void APictureWhoseURLFailsAnswersNoSprite()
    {
        Graph("{ \"/101/picture\": { \"data\": { \"url\": \"MISSING\" } } }");
        SlamFacebookPictureManager pictures = new GameObject("Facebook").AddComponent<SlamFacebookPictureManager>();

        Assert.Null(LoadPicture(pictures, "101"));
    }

    [Fact]
    public void ClearPicturesKeepsOnlyThePlayersOwn()
    {
        SlamFacebookPictureManager pictures = new GameObject("Facebook").AddComponent<SlamFacebookPictureManager>();
        // Both pictures load from the given URL; the player's is keyed by the user's own ID.
        Sprite own = LoadPicture(pictures, SlamGame.Instance.Data.User.UserID, new Uri(myPng).AbsoluteUri);
        Sprite friend = LoadPicture(pictures, "101", new Uri(myPng).AbsoluteUri);

        // Clearing drops the friend's texture but keeps the player's. The later request for the
        // friend, now made without a URL, still gets a 3-pixel-wide texture.
        pictures.ClearPictures();
        Sprite again = LoadPicture(pictures, "101");

        Assert.True(own.texture != null);
        Assert.True(friend.texture == null);
        Assert.True(again.texture != null);
        Assert.Equal(3, again.texture.width);
    }

    [Fact]
    public void ASharedLinkCallsBackTrue()
    {
        bool shared = false;
        new SlamFacebookPost_Share("Caption", "Description").ShareLink(ok => shared = ok);

        Assert.True(shared);
    }

    [Fact]
    public void AGuestsDisplayNameComesFromTheStrings()
    {
        // The EDITPROFILE_GUEST key is looked up in the strings and comes back as Guest.
        Assert.Equal("Guest", new SlamFacebookUser { DisplayName = "EDITPROFILE_GUEST" }.GetDisplayName());
    }
}
