using UnityEngine;

/// <summary>
/// Base of the game's single components: Instance is the live one, null while none lives.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    private static T myInstance;

    public static T Instance
    {
        get
        {
            return myInstance;
        }
    }

    /// <summary>
    /// True keeps the object through scene loads.
    /// </summary>
    protected virtual bool IsPersistent()
    {
        return false;
    }

    protected virtual void Awake()
    {
        myInstance = (T)this;
        if (IsPersistent())
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    protected virtual void OnDestroy()
    {
        if (myInstance == this)
        {
            myInstance = null;
        }
    }
}
