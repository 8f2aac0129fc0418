using UnityEngine;

/// <summary>
/// Base of the behaviours that exist once per scene (EveryplayController, FBHandler). Instance is
/// the one of the current scene.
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
        instance = this as T;
    }
}
