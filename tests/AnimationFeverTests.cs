/*
 * Drives animation-event scripts, the Fever meter and prefab instantiation through engine frames.
 * It observes them through the Postmaster messages gathered by Heard, the static
 * MasterAudio.Playing list and object activity. Frame counts are read at the 1/60 s step that the
 * streaky test's bar figure also assumes.
 */
using System.Collections.Generic;
using Slam;
using UnityEngine;
using Xunit;

public class AnimationFeverTests : TestWorld
{
    public AnimationFeverTests()
    {
        // Playing is static, so sounds left from earlier tests are cleared before the Contains and
        // DoesNotContain checks run.
        MasterAudio.Playing.Clear();
    }

    /// <summary>A logged-in SlamGame, with the user's streaky level, and a started Fever.</summary>
    private static Fever StartFever(int aStreaky)
    {
        // The streaky level goes in before the Fever is created and started, so it is already in
        // place whenever the Fever reads it.
        StartGame().Data.User.AbilityLevels[(int)Tricks.ABILITY_STREAKY] = aStreaky;
        Fever fever = new GameObject("Fever").AddComponent<Fever>();
        fever.myFeverScoreLimit = 100f;
        fever.myFeverTimeLimit = 1f;
        Frames(1);
        return fever;
    }

    [Fact]
    public void AnimationEventsCallTheirScriptsAsTheClipPlaysAndDeactivateAtItsEnd()
    {
        SharedGUIObject shared = new GameObject("Shared").AddComponent<SharedGUIObject>();
        GameObject other = new GameObject("Other");
        GameObject intro = new GameObject("Intro");
        Animation animation = intro.AddComponent<Animation>();
        animation.AddClip("Intro", 1f);
        animation.AddEvent("Intro", "OnEvent", PMMessageType.PM_CAMERA_SHAKE, 0.25f);
        animation.AddEvent("Intro", "OnEventDeactivate", shared, 0.5f);
        // The argument 1 picks the second particle object: the asserts expect P1 to be playing and
        // P0 not.
        animation.AddEvent("Intro", "PlayParticle", 1, 0.5f);
        animation.AddEvent("Intro", "EndAnimationCallback", null, 1f);
        intro.AddComponent<Animation_PM_Message>();
        intro.AddComponent<Animation_PM_SGO_Message>();
        Animation_Particles particles = intro.AddComponent<Animation_Particles>();
        particles.myParticles = new[] { new GameObject("P0", typeof(ParticleSystem)), new GameObject("P1", typeof(ParticleSystem)) };
        intro.AddComponent<Animation_Deactivate>().myObjectsToDeactivate = new List<GameObject> { other };
        List<object> shakes = Heard(PMMessageType.PM_CAMERA_SHAKE);
        Frames(1);

        animation.Play("Intro");
        // 24 frames (0.4 s) pass the shake event at 0.25 but not the events at 0.5. The next 12
        // frames (0.6 s in all) pass them, and 25 more pass the clip's end at 1.
        Frames(24);
        Assert.Single(shakes);
        Assert.True(shared.gameObject.activeSelf);
        Frames(12);
        Assert.False(shared.gameObject.activeSelf);
        Assert.False(particles.myParticles[0].GetComponent<ParticleSystem>().isPlaying);
        Assert.True(particles.myParticles[1].GetComponent<ParticleSystem>().isPlaying);
        Assert.True(animation.isPlaying);
        Assert.True(other.activeSelf);
        Frames(25);

        Assert.False(animation.isPlaying);
        Assert.False(other.activeSelf);
        Assert.False(intro.activeSelf);
        Assert.Single(shakes);
    }

    [Fact]
    public void AnimationsDisableTheirObjectAndPlayAtRandomAmongTheirClips()
    {
        GameObject door = new GameObject("Door");
        Animation close = door.AddComponent<Animation>();
        close.AddClip("Close", 0.5f);
        close.AddEvent("Close", "Disable", null, 0.5f);
        door.AddComponent<Animation_Disable>();
        GameObject idle = new GameObject("Idle");
        idle.SetActive(false);
        idle.AddComponent<Animation>().AddClip("Blink", 0.2f);
        RandomizeAnimation randomize = idle.AddComponent<RandomizeAnimation>();
        // The empty list is filled from the Animation's clips, as the later assert on Blink shows.
        // A chance of 100 and equal min and max fix the wait at 0.5 s.
        randomize.animNames = new List<string>();
        randomize.chanceToPlay = 100f;
        randomize.timeToPlayMin = randomize.timeToPlayMax = 0.5f;
        // The object is activated only after the settings are in, so they are in place when it
        // wakes.
        idle.SetActive(true);

        close.Play("Close");
        Frames(20);
        Assert.Equal(new[] { "Blink" }, randomize.animNames);
        // 20 frames are 0.33 s, short of both the 0.5 s wait and the door's 0.5 s clip; the 32
        // frames that follow pass both.
        Assert.False(idle.GetComponent<Animation>().isPlaying);
        Frames(12);

        Assert.False(door.activeSelf);
        Assert.True(idle.GetComponent<Animation>().isPlaying);
    }

    [Fact]
    public void FeverActivatesAtTheLimitAndEndsAsItsTimeRunsOut()
    {
        Fever fever = StartFever(0);
        fever.myMaxTimeModifier = 1f;
        fever.Init();
        fever.OnFireVFX = new GameObject("OnFire").AddComponent<ParticleSystem>();
        List<object> onFire = Heard(PMMessageType.PM_GAME_ON_FIRE);
        List<object> bar = Heard(PMMessageType.PM_GAME_FOCUSBAR);
        List<object> toggle = Heard(PMMessageType.PM_GUI_FOCUS_TOGGLE);

        fever.AddScore(100);
        Assert.Single(onFire);
        // Reaching the 100 limit fills the bar to 1 and switches the focus display on at once,
        // without waiting for a frame.
        Assert.Equal(1f, bar[bar.Count - 1]);
        Assert.Equal(new object[] { true }, toggle);
        Assert.Contains("FeverActivated", MasterAudio.Playing);
        Assert.True(fever.OnFireVFX.isPlaying);
        Frames(45);
        // The bar falls as the fever's time runs: it is at half after 45 frames, and empty and off
        // after 91.
        Assert.Equal(0.5f, (float)bar[bar.Count - 1], 0.01f);
        Frames(46);

        Assert.False(fever.GetIsActive());
        Assert.Equal(0f, bar[bar.Count - 1]);
        Assert.Equal(new object[] { true, false }, toggle);
        Assert.DoesNotContain("InFeverMode", MasterAudio.Playing);
        Postmaster.GetInstance().SendMessage(PMMessageType.PM_GAME_TIMES_UP);
        Assert.False(fever.OnFireVFX.gameObject.activeSelf);
    }

    [Fact]
    public void FeverMeterHoldsForASecondAfterAScoreThenDrains()
    {
        Fever fever = StartFever(0);
        fever.myMaxScoreModifier = 0.5f;
        fever.myDecreaseSpeedMin = fever.myDecreaseSpeedMax = 20f;
        fever.Init();

        fever.AddScore(40);
        // 54 frames (0.9 s) fall inside the one-second hold, so the meter has not moved. The next
        // 36 frames give half a second of draining at speed 20.
        Frames(54);
        Assert.Equal(0.5f, fever.GetPercent());
        Frames(36);

        Assert.Equal(0.4f, fever.GetPercent(), 0.01f);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void BlocksAndMissesCostTheMeterOrTheFeverByTheStreakyAbility(int aStreaky)
    {
        Fever fever = StartFever(aStreaky);
        List<object> bar = Heard(PMMessageType.PM_GAME_FOCUSBAR);
        List<object> streaky = Heard(PMMessageType.PM_GAME_STREAKY);

        // Worked trace: 50 of 100 is 0.5, a block brings it to 0.25, and a miss takes 0.1 more
        // only with Streaky.
        fever.AddScore(50);
        fever.BlockPenalty();
        Assert.Equal(0.25f, fever.GetPercent());
        fever.MissedShot();
        Assert.Equal(aStreaky > 0 ? 0.15f : 0.25f, fever.GetPercent(), 0.001f);

        fever.AddScore(100);
        // Filling the meter sends one streaky message, and only when the ability is above zero.
        Assert.Equal(aStreaky, streaky.Count);
        fever.BlockPenalty();
        // During fever, a block ends it only with Streaky. Without Streaky the block costs 0.25 of
        // the bar, and the one frame after it drains 1/60 more.
        Assert.Equal(aStreaky == 0, fever.GetIsActive());
        Frames(1);
        if (aStreaky == 0)
        {
            Assert.Equal(1f - (0.25f + 1f / 60f), (float)bar[bar.Count - 1], 0.001f);
            fever.MissedShot();
            Assert.True(fever.GetIsActive());
        }
        else
        {
            // With Streaky a miss ends a fever just as a block did, so the fever is started again
            // first.
            fever.AddScore(100);
            fever.MissedShot();
            Assert.False(fever.GetIsActive());
        }
    }

    [Fact]
    public void PrefabsInstantiateAsClonesWithTheComponentAsked()
    {
        GameObject prefab = new GameObject("Sender");
        EngineHost.RegisterResource("Prefabs/Sender", prefab);
        prefab.AddComponent<SendPM>().PMEvent = PMMessageType.PM_CAMERA_SHAKE;
        GameObject effect = new GameObject("Effect");
        effect.transform.parent = prefab.transform;
        effect.AddComponent<Camera>();
        effect.AddComponent<CameraFOVChanger>().forceFov = true;
        Vector3 at = new Vector3(1f, 2f, 3f);

        SendPM sender = GameObjectHelper.InstantiateComponent<SendPM>("Prefabs/Sender", at, Quaternion.identity);
        // The prefab has no Animation_Disable, so this clone gets one added while the prefab stays
        // without it.
        Animation_Disable added = GameObjectHelper.InstantiateComponent<Animation_Disable>("Prefabs/Sender");
        Camera[] cameras = { effect.GetComponent<Camera>(), sender.GetComponentInChildren<Camera>(), added.GetComponentInChildren<Camera>() };
        foreach (Camera camera in cameras) camera.fieldOfView = 10f;
        Frames(1);

        Assert.NotSame(prefab, sender.gameObject);
        Assert.Equal(PMMessageType.PM_CAMERA_SHAKE, sender.PMEvent);
        Assert.Equal(at, sender.transform.position);
        Assert.NotSame(prefab, added.gameObject);
        Assert.Null(prefab.GetComponent<Animation_Disable>());
        // A path with no registered resource gives null rather than an object.
        Assert.Null(GameObjectHelper.Instantiate("Prefabs/Missing"));
        // Only the clones' children run: their CameraFOVChanger forces the field of view back; and
        // with the prefab's child out of the world, Reset ends.
        Assert.Equal(new[] { 10f, 60f, 60f }, System.Array.ConvertAll(cameras, c => c.fieldOfView));
        EngineHost.Reset();
    }
}
