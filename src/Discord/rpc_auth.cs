/*
 * Logs the client in over RPC and keeps its user id, access token and device id. Login stores the
 * token and sends the login call. The server answers through the setUserId callback, which also
 * marks the object ready, and core waits on that through IsReady. RPC errors lead to a fresh login
 * or an empty user id. ReplaceAccessToken swaps the token, and the server then either restarts the
 * core or runs the continue handlers.
 */
using System;
using UnityDI;

namespace Discord
{
    class SetUserIdArguments
    {
        public string userId
        {
            set;
            get;
        }
    }

    /// <summary>
    /// LoginImmediately and Login fill this the same way; each Callback names the component and
    /// handler to run on reply.
    /// </summary>
    public class LoginArguments
    {
        public string accessToken
        {
            set;
            get;
        }

        public string deviceId
        {
            set;
            get;
        }

        public string clientVersion
        {
            set;
            get;
        }

        public Callback setServerVersion
        {
            set;
            get;
        }

        public Callback setUserId
        {
            set;
            get;
        }
    }

    class ReplaceAccessTokenArguments
    {
        public string oldAccessToken
        {
            set;
            get;
        }

        public string newAccessToken
        {
            set;
            get;
        }

        public Callback restartGame
        {
            set;
            get;
        }

        public Callback continueGame
        {
            set;
            get;
        }
    }

    /// <summary>
    /// The component name matches the "auth" used in the Callbacks built below, which route the
    /// replies to the RPCHandler methods of this class.
    /// </summary>
    [InjectableObject(Scope = InjectableScope.Singleton)]
    [RPCComponent("auth")]
    public class Auth : UnityDI.IDependent
    {
        /// <summary>
        /// Raised from the "continueGame" handler, which then drops the handlers added through
        /// ReplaceAccessToken, so each runs for one reply.
        /// </summary>
        public delegate void ContinueDelegate();
        public event ContinueDelegate onContinueGame;

        [Dependency]
        protected Core core;

        [Dependency]
        protected IRpcClient _rpc;

        [Dependency]
        protected RpcSystem _system;

        [Dependency]
        protected Version _version;

        /// <summary>
        /// Null until the first setUserId call; the error path sets it to an empty string instead.
        /// </summary>
        string _userId;
        string _accessToken;
        string _deviceId;

        bool _isReady;

        /// <summary>
        /// Registers with core and with the error event once per injection. Readiness starts false,
        /// so core waits until a user id, even an empty one, is set.
        /// </summary>
        public void OnInjected()
        {
            _userId = null;
            _isReady = false;

            _deviceId = UnityEngine.SystemInfo.deviceUniqueIdentifier;

            core.WatchForReadiness(IsReady);

            _system.onRpcError += onRpcError;
        }

        public string UserId
        {
            get { return _userId; }
        }

        public string AccessToken
        {
            get { return _accessToken; }
        }

        public string DeviceId
        {
            get { return _deviceId; }
        }

        /// <summary>
        /// A null continueDel adds nothing to the event. The request is built before the token is
        /// overwritten, so oldAccessToken carries the previous token.
        /// </summary>
        public void ReplaceAccessToken(string newAccessToken, ContinueDelegate continueDel = null)
        {
            onContinueGame += continueDel;

            _rpc.SendImmediately("playerAuth", "replaceAccessToken", new ReplaceAccessTokenArguments
            {
                oldAccessToken = AccessToken,
                newAccessToken = newAccessToken,

                restartGame = new Callback("auth", "restartGame"),
                continueGame = new Callback("auth", "continueGame")
            });
            // Kept for a later re-login and replacement, as Login keeps its token.
            _accessToken = newAccessToken;
        }

        public void Login(string accessToken)
        {
            _accessToken = accessToken;
            this.LoginImmediately();
        }

        private void LoginImmediately()
        {
            _rpc.SendImmediately("auth", "login", new LoginArguments
            {
                accessToken = AccessToken,
                deviceId = DeviceId,
                clientVersion = _version.CurrentVersion,

                setServerVersion = new Callback("version", "setServerVersion"),
                setUserId = new Callback("auth", "setUserId")
            });
        }

        /// <summary>
        /// Sends the same arguments as LoginImmediately but through Send; only the error retry path
        /// calls it.
        /// </summary>
        private void Login()
        {
            _rpc.Send("auth", "login", new LoginArguments
            {
                accessToken = AccessToken,
                deviceId = DeviceId,
                clientVersion = _version.CurrentVersion,

                setServerVersion = new Callback("version", "setServerVersion"),
                setUserId = new Callback("auth", "setUserId")
            });
        }

        private bool IsReady()
        {
            return _isReady;
        }

        /// <summary>
        /// An outdated session clears the user id and logs in again at once. Unavailable or
        /// internal server errors, or a failed login call, mark auth as ready with an empty user id
        /// and queue a new login, so readiness never waits on the server coming back. Another
        /// call's error queues one only while the user has an id, so one retry is pending at a time.
        /// </summary>
        private void onRpcError(ErrorArguments error)
        {
            string errorName = error.errorName;
            if (errorName == RPCError.SessionOutdated)
            {
                _userId = null;
                this.LoginImmediately();
            }
            else if (errorName == RPCError.ServerUnavalable ||
                     errorName == RPCError.ServerInternalError ||
                     RPCError.IsErrorInvocation(error, "auth", "login"))
            {
                // Example: with user id "42", a ServerInternalError gives retry true, the id
                // becomes empty and Login runs. A second such error then finds an empty id and,
                // since it did not come from auth.login, queues nothing.
                bool retry = !string.IsNullOrEmpty(_userId) || RPCError.IsErrorInvocation(error, "auth", "login");
                this.setUserId(string.Empty);
                if (retry)
                {
                    this.Login();
                }
            }
        }

        [RPCHandler("setUserId")]
        private void setUserIdHandler(SetUserIdArguments arguments)
        {
            this.setUserId(arguments.userId);
        }

        /// <summary>
        /// Marks ready whatever the id, so an empty id from the error path still releases core.
        /// </summary>
        private void setUserId(string userId)
        {
            _userId = userId;
            _isReady = true;
        }

        [RPCHandler("restartGame")]
        private void restartGame(object arguments)
        {
            this.core.RestartCore();
        }

        [RPCHandler("continueGame")]
        private void continueGame(object arguments)
        {
            // The event is cleared before the call, so a handler that calls ReplaceAccessToken
            // again keeps its newly added handler for the next reply.
            ContinueDelegate continueGame = this.onContinueGame;
            this.onContinueGame = null;
            if (continueGame != null)
            {
                continueGame();
            }
        }
    }
}
