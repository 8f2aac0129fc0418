using UnityEngine;

namespace ClientUnit
{
    /// <summary>
    /// A behaviour whose [Dependency] fields come from the network core.
    /// </summary>
    public class BaseMonoBehaviour : MonoBehaviour
    {
        protected void BuildUp()
        {
            Discord.Core.BuildUp(this);
        }

        /// <summary>
        /// Stops the core and removes it with everything it holds; the next BuildUp starts a new one.
        /// </summary>
        protected void RemoveCoreObject()
        {
            Discord.Core.RemoveCore();
        }
    }
}
