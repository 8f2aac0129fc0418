/*
 * Class with only a private constructor taking a connection type and configuration.
 */
using UnityEngine;

namespace Discord
{
    class WebSocketConnection
    {
        private WebSocketConnection(string connectionType, DataTable config)
        {
        }
    }
}
