/*
 * Lazily creates a single T on the first Instance or GetInstance call; afterwards _inited blocks
 * re-creation, so a nulled _instance logs an error and returns null.
 */
using UnityEngine;

public class Singleton<T> where T : new() {

    protected static T _instance = default(T);
    protected static bool _inited = false;
    public static T Instance { get { return GetInstance(); } private set { } }

    public static T GetInstance() {
        if (null == _instance) {
            if (!_inited) {
                _instance = new T();
                _inited = true;
            } else {
                Debug.LogError("Singleton cannot be created after it has been destroyed");
            }
        }

        return _instance;
    }

}
