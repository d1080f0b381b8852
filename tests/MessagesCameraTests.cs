/*
 * Checks how Postmaster messages reach their receivers and what the camera components do with
 * them. Messages come from SendPM, from the SendOnLoad queue and from button clicks. Subscribers
 * may also leave while a message is still being delivered. The camera tests cover queued effects
 * and clearing them, shake recovery, FOV tweening, billboard facing and panning. Each camera test
 * sends a message or sets input, runs a counted number of frames and then compares transforms or
 * fields against exact or near values.
 */
using System.Collections.Generic;
using Slam;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MessagesCameraTests : TestWorld
{
    public MessagesCameraTests()
    {
        // MasterAudio.Playing is static, so it is emptied before each test.
        MasterAudio.Playing.Clear();
    }

    /// <summary>
    /// Sends a camera-effect message that switches the effect on or off after aWait seconds.
    /// </summary>
    private static void Effect(CameraEffect aEffect, bool aActivate, float aWait)
    {
        CameraEffectMsg message = new CameraEffectMsg { myCameraEffect = aEffect, myActivate = aActivate, myWaittime = aWait };
        Postmaster.GetInstance().SendMessage(PMMessageType.PM_CAMERA_EFFECTS, message);
    }

    private static CameraEffects MakeEffects()
    {
        GameObject vignette = new GameObject("Vignette");
        // The vignette and speed objects start inactive so the tests can see an effect switch them
        // on.
        vignette.SetActive(false);
        // Both vignette clips last 0.5 s.
        vignette.AddComponent<Animation>().AddClip("Ingame_Vignette_Start", 0.5f);
        vignette.GetComponent<Animation>().AddClip("Ingame_Vignette_End", 0.5f);
        CameraEffects effects = new GameObject("Main Camera").AddComponent<CameraEffects>();
        effects.myVignette = vignette;
        effects.mySpeedParticle = new GameObject("Speed");
        effects.mySpeedParticle.SetActive(false);
        return effects;
    }

    [Fact]
    public void MessagesReachSubscribersFromSendPMOnLoadAndButtonClicks()
    {
        new GameObject("SlamGame").AddComponent<SlamGame>();
        EngineHost.RegisterScene("Court", () => { });
        // Heard collects the user data of each camera-shake message.
        List<object> shakes = Heard(PMMessageType.PM_CAMERA_SHAKE);
        SendPM sender = new GameObject("Sender").AddComponent<SendPM>();
        sender.PMEvent = PMMessageType.PM_CAMERA_SHAKE;
        Button button = new GameObject("Button").AddComponent<Button>();
        button.onClick.AddListener(button.gameObject.AddComponent<UIButtonClickAudio>().OnButtonClick);
        ReceivePMMessageButtonClick receiver = new GameObject("Receiver").AddComponent<ReceivePMMessageButtonClick>();
        // The receiver clicks TargetButton when PM_GAME_ON_FIRE arrives.
        receiver.Message = PMMessageType.PM_GAME_ON_FIRE;
        receiver.TargetButton = button;
        // Two frames let the new components subscribe before any message is sent.
        Frames(2);

        sender.SendPMEvent();
        new EventMessage { PMMessageType = PMMessageType.PM_CAMERA_SHAKE, UserData = "later" }.SendOnLoad();
        // The queued message waits, so only the shake from SendPM, with null data, has arrived.
        Assert.Single(shakes);
        SlamGame.Instance.LoadScene("Court");
        // LoadScene releases the queued message after the first one.
        Assert.Equal(new object[] { null, "later" }, shakes);

        Postmaster.GetInstance().SendMessage(PMMessageType.PM_GAME_ON_FIRE);
        // The fire message leads to exactly one sound, FeverScore.
        Assert.Equal(new[] { "FeverScore" }, MasterAudio.Playing);
    }

    [Fact]
    public void PostmasterDeliversOnceToEachWhileSubscribersLeaveDuringDelivery()
    {
        Postmaster postmaster = Postmaster.GetInstance();
        PMMessageType type = PMMessageType.PM_GAME_STREAKY;
        List<string> calls = new List<string>();
        System.Action<EventMessage> a = null, b = null, c = null, d = null;
        a = m => { calls.Add("a"); postmaster.RemoveSubscriber(c, type); };
        b = m => { calls.Add("b"); postmaster.RemoveSubscriber(b, type); };
        c = m => calls.Add("c");
        d = m => { calls.Add("d"); postmaster.RemoveSubscriber(a, type); };
        // Subscribers a to d are added in order, and each removal takes effect during the delivery
        // already in progress.
        foreach (System.Action<EventMessage> s in new[] { a, b, c, d }) postmaster.AddSubsriber(s, type);

        // On the first send, a runs and removes c, b removes itself, c is skipped and d removes a.
        // On the second send only d is left.
        postmaster.SendMessage(type);
        postmaster.SendMessage(type);

        Assert.Equal(new[] { "a", "b", "d", "d" }, calls);
    }

    [Fact]
    public void ACameraEffectWithAWaitTimeAppliesOnlyOnceItHasPassed()
    {
        CameraEffects effects = MakeEffects();

        Effect(CameraEffect.CE_VIGNETTE, true, 0.5f);
        // The assertions expect 24 frames to fall short of the 0.5 s wait and 12 more to pass it.
        Frames(24);
        Assert.False(effects.myVignette.activeSelf);
        Frames(12);

        Assert.True(effects.myVignette.activeSelf);
        // Once applied, the vignette is active and its animation is playing.
        Assert.True(effects.myVignette.GetComponent<Animation>().isPlaying);
    }

    [Fact]
    public void CameraEffectsWithoutWaitApplyAtOnceAndClearAllDropsTheQueued()
    {
        CameraEffects effects = MakeEffects();

        Effect(CameraEffect.CE_SPEED_PARTICLE, true, 0f);
        // A zero wait applies during SendMessage itself, without needing a frame.
        Assert.True(effects.mySpeedParticle.activeSelf);
        Effect(CameraEffect.CE_VIGNETTE, true, 0.5f);
        Effect(CameraEffect.CE_SPEED_PARTICLE, true, 0.5f);
        // CLEAR_ALL empties the queue and switches both effects off, and the 60 frames show the
        // queued ones never fire.
        Effect(CameraEffect.CE_CLEAR_ALL, true, 0f);
        Frames(60);

        Assert.Empty(effects.myQueuedEffects);
        Assert.False(effects.myVignette.activeSelf);
        Assert.False(effects.mySpeedParticle.activeSelf);
    }

    [Fact]
    public void CameraShakeMovesTheCameraAndReturnsItEvenWhenShakenAgain()
    {
        CameraShake shake = new GameObject("Main Camera").AddComponent<CameraShake>();
        Vector3 start = new Vector3(0f, 2f, -10f);
        shake.transform.position = start;

        Postmaster.GetInstance().SendMessage(PMMessageType.PM_CAMERA_SHAKE);
        Frames(5);
        Assert.NotEqual(start, shake.transform.position);
        // The second shake arrives while the camera is still displaced.
        Postmaster.GetInstance().SendMessage(PMMessageType.PM_CAMERA_SHAKE);
        Frames(60);

        Assert.False(shake.myShaking);
        // After 60 frames the camera rests within 0.003 of where it began, not where the second
        // shake found it.
        Assert.True(Vector3.Distance(start, shake.transform.position) < 0.003f);
    }

    [Fact]
    public void CameraFOVTweensTheFieldOfViewToTheTargetOverTheDuration()
    {
        GameObject camera = new GameObject("Main Camera");
        // The camera stays inactive while fields are set, so myOriginalFOV is in place before the
        // components run their start-up.
        camera.SetActive(false);
        Camera lens = camera.AddComponent<Camera>();
        CameraFOV fov = camera.AddComponent<CameraFOV>();
        fov.myOriginalFOV = 60f;
        camera.SetActive(true);

        // Tweens from 60 to 40 over 0.5 s.
        Postmaster.GetInstance().SendMessage(PMMessageType.PM_CAMERA_FOV, new CameraFOVMessage { myTargetFOV = 40f, myDuration = 0.5f });
        Frames(15);
        // The assertion expects 15 frames to reach about halfway: 60 − 20 × 0.5 = 50.
        Assert.Equal(50f, lens.fieldOfView, 1f);
        Frames(17);
        // By 32 frames the tween has ended exactly on 40.
        Assert.Equal(40f, lens.fieldOfView);

        // After the tween, the lens follows myCurrentFOV.
        fov.myCurrentFOV = 70f;
        Frames(2);
        Assert.Equal(70f, lens.fieldOfView);
    }

    [Fact]
    public void BillboardTurnsToTheMainCameraAroundItsBoundsCentre()
    {
        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 1f, -10f);
        GameObject board = new GameObject("Board");
        // The bounds centre at (0,1,0) is where the billboard's pivot goes.
        board.AddComponent<Renderer>().bounds = new Bounds(new Vector3(0f, 1f, 0f), Vector3.one);
        board.AddComponent<CameraFacingBillboard>();

        Frames(1);

        // The billboard puts itself under a new parent named after it and placed at that centre.
        Assert.Equal("rot_Board", board.transform.parent.name);
        Assert.Equal(new Vector3(0f, 1f, 0f), board.transform.parent.position);
        // A dot product above 0.999 means its forward points at the camera to within about 2.6
        // degrees.
        Assert.True(Vector3.Dot(board.transform.forward, (camera.transform.position - board.transform.position).normalized) > 0.999f);
    }

    [Fact]
    public void CameraPanFollowsTheKeysAndTheMouseDrag()
    {
        CameraPan pan = new GameObject("Main Camera").AddComponent<CameraPan>();

        Input.SetKey(KeyCode.D, true);
        // Holding D for 30 frames moves x to 5.
        Frames(30);
        Assert.Equal(5f, pan.transform.position.x, 0.01f);
        Input.SetKey(KeyCode.D, false);
        Input.SetMouseButton(0, true);
        Input.mousePosition = new Vector3(100f, 0f, 0f);
        Frames(1);
        // Dragging 60 pixels right moves the camera left from 5 to 4, which is one unit per 60
        // pixels.
        Input.mousePosition = new Vector3(160f, 0f, 0f);
        Frames(1);

        Assert.Equal(4f, pan.transform.position.x, 0.01f);
    }
}
