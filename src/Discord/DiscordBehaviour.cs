using UnityEngine;

namespace Discord
{
    /// <summary>
    /// The base behaviour of the framework's helper components.
    /// </summary>
    public class DiscordBehaviour : MonoBehaviour
    {
    }
}
