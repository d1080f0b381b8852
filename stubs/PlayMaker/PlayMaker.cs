// Replacement for the PlayMaker visual-scripting plug-in's action classes: only what the actions use.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// Finish only sets the Finished flag, Reset and OnEnter do nothing unless overridden, and the
    /// attributes discard their arguments.
    /// </summary>
    public abstract class FsmStateAction
    {
        public bool Finished { get; private set; }
        public virtual void Reset() { }
        public virtual void OnEnter() { }
        public void Finish() { Finished = true; }
    }

    public class FsmString
    {
        public string Value;
        public bool IsNone;
    }

    public class FsmBool
    {
        public bool Value;
        public bool IsNone;
    }

    public enum UIHint { Variable }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute { public ActionCategoryAttribute(string category) { } }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string text) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CompoundArrayAttribute : Attribute { public CompoundArrayAttribute(string name, string firstArrayName, string secondArrayName) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute { public UIHintAttribute(UIHint hint) { } }
}
