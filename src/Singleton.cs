using UnityEngine;

/// <summary>
/// One instance per manager type, reached by Singleton&lt;T&gt;.Instance or T.Instance; null when there is none.
/// A manager on a root object survives scene loads, and the copy a reloaded scene brings removes itself.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        if (transform.parent == null)
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
        }
        Instance = (T)this;
    }

    protected virtual void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }
}
