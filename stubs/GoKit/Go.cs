// Replacement for GoKit, the tweening library (outside code): only what the scripts call. A tween
// moves a named float property or field of its target, from the value it has when the tween starts
// to the end value, over the duration, frame by frame (a hidden object's Update drives it).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GoTweenConfig
{
    internal string myProperty;
    internal float myEnd;
    internal bool myRelative;
    internal bool myPaused;

    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        myProperty = propertyName;
        myEnd = endValue;
        myRelative = isRelative;
        return this;
    }

    public GoTweenConfig startPaused()
    {
        myPaused = true;
        return this;
    }
}

public class GoTween
{
    private readonly object myTarget;
    private readonly float myDuration;
    private readonly GoTweenConfig myConfig;
    private readonly PropertyInfo myProperty;
    private readonly FieldInfo myField;
    private bool myPlaying;
    private bool myStarted;
    private float myElapsed;
    private float myStart;

    public bool autoRemoveOnComplete;

    internal GoTween(object aTarget, float aDuration, GoTweenConfig aConfig)
    {
        myTarget = aTarget;
        myDuration = aDuration;
        myConfig = aConfig;
        myPlaying = !aConfig.myPaused;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        myProperty = aTarget.GetType().GetProperty(aConfig.myProperty, flags);
        myField = aTarget.GetType().GetField(aConfig.myProperty, flags);
    }

    public void play()
    {
        myPlaying = true;
    }

    /// <summary>Moves the property on by the frame's time; true once the end value is set.</summary>
    internal bool Step(float aDeltaTime)
    {
        if (!myPlaying) return false;
        if (!myStarted)
        {
            myStarted = true;
            myStart = Get();
        }
        myElapsed += aDeltaTime;
        float end = myConfig.myRelative ? myStart + myConfig.myEnd : myConfig.myEnd;
        bool complete = myElapsed >= myDuration;
        Set(complete ? end : Mathf.Lerp(myStart, end, myElapsed / myDuration));
        if (complete) myPlaying = false;
        return complete;
    }

    private float Get()
    {
        return System.Convert.ToSingle(myProperty != null ? myProperty.GetValue(myTarget) : myField.GetValue(myTarget));
    }

    private void Set(float aValue)
    {
        if (myProperty != null) myProperty.SetValue(myTarget, aValue);
        else myField.SetValue(myTarget, aValue);
    }
}

public static class Go
{
    /// <summary>Runs the tweens in its Update, on a hidden object kept through scene loads.</summary>
    private class Runner : MonoBehaviour
    {
        internal readonly List<GoTween> myTweens = new List<GoTween>();

        void Update()
        {
            foreach (GoTween tween in new List<GoTween>(myTweens))
            {
                if (tween.Step(Time.deltaTime) && tween.autoRemoveOnComplete) myTweens.Remove(tween);
            }
        }
    }

    private static Runner myRunner;

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        if (myRunner == null)
        {
            myRunner = new GameObject("GoKit").AddComponent<Runner>();
            Object.DontDestroyOnLoad(myRunner);
        }
        GoTween tween = new GoTween(target, duration, config);
        myRunner.myTweens.Add(tween);
        return tween;
    }
}
