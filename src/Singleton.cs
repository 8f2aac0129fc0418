using UnityEngine;

/// <summary>
/// Base of the behaviours that exist once per scene (EveryplayController, FBHandler).
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
}
