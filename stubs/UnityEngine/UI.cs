// Stand-in for the Unity engine's UI and event parts that the game's scripts use.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in new List<UnityAction>(listeners)) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Only here so that the namespace a script imports exists.</summary>
    public class EventSystem : MonoBehaviour { }
}
