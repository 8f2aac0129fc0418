using UnityEngine;

/// <summary>
/// A behaviour kept across scenes: the first instance stays (DontDestroyOnLoad) and later
/// duplicates destroy their object. A subclass that declares its own Awake hides this one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get { return instance; }
    }

    protected void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}
