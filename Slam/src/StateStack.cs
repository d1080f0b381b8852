/*
 * Keeps a stack of typed values whose top is the last list element, each tagged with a handle from
 * a counter starting at 1. Push and Pop notify OnChanged with the old and new tops. A Pop of any
 * item other than the top removes it silently.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StateStack
{
    public class StateStackBase
    {
        public uint Handle;
        public StateStackBase(uint h) { Handle = h; }
    }

    public class StateStackItem<T> : StateStackBase
    {
        public T Data;
        public StateStackItem(uint h, T value) : base(h) { Data = value; }
    }

    private uint m_nextHandle = 1;
    private List<StateStackBase> Stack = new List<StateStackBase>();

    public delegate void OnChangedDelegate(StateStackBase oldValue, StateStackBase newValue);
    public OnChangedDelegate OnChanged;

    public StateStack()
    {
    }

    public StateStackBase Push<T>(T value)
    {

        StateStackItem<T> newItem = new StateStackItem<T>(m_nextHandle++, value);
        StateStackBase oldTop = (Stack.Count == 0) ? null : Stack[Stack.Count - 1];
        Stack.Add(newItem);

        if (OnChanged != null)
        {
            OnChanged(oldTop, newItem);
        }

        return newItem;
    }

    public void Pop(StateStackBase h)
    {
        if (Stack.Count > 0)
        {
            // Only popping the current top raises OnChanged, passing the item being removed and
            // the item below it, or null if none. It fires before removal.
            if (h == Stack[Stack.Count - 1])
                if (OnChanged != null)
                    OnChanged(((Stack.Count - 1) < 0) ? null : Stack[Stack.Count - 1], ((Stack.Count - 2) < 0) ? null : Stack[Stack.Count - 2]);

            // List.Remove compares by reference here, so only the exact object returned by Push is
            // removed.
            Stack.Remove(h);
        }
    }
}
