// Replacement for GoKit, the tweening library (outside code): only what the scripts call.
public class GoTweenConfig
{
    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) { return this; }
    public GoTweenConfig startPaused() { return this; }
}

public class GoTween
{
    public bool autoRemoveOnComplete;
    public void play() { }
}

public static class Go
{
    public static GoTween to(object target, float duration, GoTweenConfig config) { return new GoTween(); }
}
