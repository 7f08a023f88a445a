using UnityEngine;

/// <summary>
/// Singleton Pattern
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    private static readonly object _lock = new object();
    /// <summary>
    /// The static is per closed type T. It is set when the application quits; after that, Instance
    /// returns null. An instance destroyed by a scene change is found or made again.
    /// </summary>
    public static bool _applicationIsQuitting = false;

    public static T Instance
    {
        get
        {
            if (_applicationIsQuitting)
            {
                Debug.LogWarning("[Singleton] Instance '" + typeof(T) +
                    "' already destroyed on application quit." +
                    " Won't create again - returning null.");
                return null;
            }

            // The lock stops two threads both creating an instance, although the Unity calls
            // inside are meant for the main thread.
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // With duplicates present, the first one found is returned and the rest stay
                    // alive.
                    if (FindObjectsOfType<T>().Length > 1)
                    {
                        Debug.LogError("[Singleton] Something went really wrong " +
                            " - there should never be more than 1 singleton!" +
                            " Reopenning the scene might fix it.");
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        // Only auto-created instances survive scene loads. Instances placed in a
                        // scene do not.
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(Singleton) " + typeof(T).ToString();

                        //生成的管理器脚本不会被销毁，可以跨场景。
                        DontDestroyOnLoad(singleton);
                    }
                }
                return _instance;
            }
        }
    }

    public void OnApplicationQuit()
    {
        _applicationIsQuitting = true;
    }
}
