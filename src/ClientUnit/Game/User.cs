/*
 * Sends the player's start-of-game and save requests to the server's "user" component and passes
 * the server's replies on to a UserBehaviour. StartGame and SaveData each build a payload object
 * and send it at once through the injected RPC client. Each then re-subscribes _onRpcError to the
 * RPC system's error event, so this instance is subscribed once no matter how often either is
 * called. Replies land in the RPCHandler methods, which only forward their payload to the
 * behaviour given to SetUserBehaviour, so that call must come before any reply arrives.
 */
using System.Collections.Generic;
using Discord;
using UnityDI;

namespace ClientUnit.Game
{
    /// <summary>
    /// Plain argument and payload classes; their public field names are the message keys exchanged
    /// with the "user" component.
    /// </summary>
    public class SaveDataArguments
    {
        /// <summary>
        /// The only value saveData carries; this class sends it as given, with no comparison to an
        /// earlier best.
        /// </summary>
        public int bestHeight;
    }

    public class StartGameArguments
    {
        public string typeAuth;
        public string socialId;
        public string league;
        public int bestHeight;
        /// <summary>
        /// Sent as 0 or 1 rather than as a bool.
        /// </summary>
        public int isFirstRun;
        /// <summary>
        /// Each callback pairs the "user" component with one of the RPCHandler names below, so
        /// replies to startGame are routed to GetPlayer, GetTable and GetRewards.
        /// </summary>
        public Callback sendPlayerCallback;
        public Callback sendTableCallback;
        public Callback sendRewardsCallback;
    }

    public class SendInfoParticipantArguments
    {
        public string userId;
        public string socialId;
        public int bestHeight;
        public string botId;
        /// <summary>
        /// An int, like StartGameArguments.isFirstRun, not a bool.
        /// </summary>
        public int isFirstRun;
    }

    public class TableParticipantArguments
    {
        /// <summary>
        /// Passed to GetTableHandler exactly as received; this class neither sorts nor filters the
        /// rows.
        /// </summary>
        public List<EntryRow> listPlayers;
        public string league;
        public int isFirstRun;
    }

    public class EntryRow
    {
        public string userId;
        public string socialId;
        public int bestHeight;
        /// <summary>
        /// Rows carry botName, where SendInfoParticipantArguments carries botId.
        /// </summary>
        public string botName;
    }

    public class SendLeagueUpArguments
    {
        public string league;
        public int prevTopPlace;
    }

    public class SendRewardsArguments
    {
        public string league;
        public int topPlace;
    }

    [InjectableObject]
    [RPCComponent("user")]
    public class User : IDependent
    {
        /// <summary>
        /// Both dependencies are assigned only by injection; nothing in this class sets them.
        /// </summary>
        [Dependency]
        private IRpcClient rpc = null; //Get RPC cliend component

        [Dependency]
        private RpcSystem system = null;

        /// <summary>
        /// Stays null until SetUserBehaviour is called, and every handler dereferences it.
        /// </summary>
        private UserBehaviour userBehaviour = null;

        /// <summary>
        /// Left empty: the error handler is subscribed in StartGame and SaveData rather than on
        /// injection.
        /// </summary>
        public void OnInjected()
        {

        }

        public void SetUserBehaviour(UserBehaviour userBehaviour)
        {
            this.userBehaviour = userBehaviour;
        }

        /// <summary>
        /// Logs only; no retry happens here.
        /// </summary>
        private void _onRpcError(ErrorArguments error)
        {
            UnityEngine.Debug.LogError("_onRpcError ERROR_NAME " + error.errorName +
                            " ERROR_MESSAGE " + error.errorMessage +
                            " ERROR_INVOCATION " + error.invocation);
        }

        /// <summary>
        /// The server answers through the named "GetPlayer", "GetTable" and "GetRewards" handlers;
        /// "LeagueUp" is registered without being requested here.
        /// </summary>
        public void StartGame(string typeAuth, string socialId, string league, int bestHeight, bool isFirstRun)
        {
            UnityEngine.Debug.Log("User.cs: call StartGame");
            // Example: isFirstRun true sends 1, and false keeps the 0 set here.
            int isFirstRunInt = 0;
            if (isFirstRun)
            {
                isFirstRunInt = 1;
            }

            // Nothing is returned from this call; results come back only through the three
            // callbacks in the payload.
            rpc.SendImmediately(new Invocation("user", "startGame",
                new StartGameArguments()
                {
                    typeAuth = typeAuth,
                    socialId = socialId,
                    league = league,
                    bestHeight = bestHeight,
                    isFirstRun = isFirstRunInt,
                    sendPlayerCallback = new Callback("user", "GetPlayer"),
                    sendTableCallback = new Callback("user", "GetTable"),
                    sendRewardsCallback = new Callback("user", "GetRewards")

                }));
            // Subscribes once: a subscription left by an earlier call is taken off first.
            system.onRpcError -= _onRpcError;
            system.onRpcError += _onRpcError;
        }

        public void SaveData(int bestHeight)
        {
            rpc.SendImmediately(new Invocation("user", "saveData",
                new SaveDataArguments()
                {
                    bestHeight = bestHeight

                }));
            // Same remove-then-add as in StartGame, so calling StartGame and then SaveData
            // repeatedly still leaves a single subscription.
            system.onRpcError -= _onRpcError;
            system.onRpcError += _onRpcError;
        }

        /// <summary>
        /// Every handler needs SetUserBehaviour to have been called first, or it throws
        /// NullReferenceException.
        /// </summary>
        [RPCHandler("GetPlayer")]
        private void GetPlayer(SendInfoParticipantArguments data)
        {
            userBehaviour.GetPlayerHandler(data);
        }

        [RPCHandler("GetTable")]
        private void GetTable(TableParticipantArguments table)
        {
            userBehaviour.GetTableHandler(table);
        }

        [RPCHandler("LeagueUp")]
        private void LeagueUp(SendLeagueUpArguments data)
        {
            userBehaviour.LeagueUpHandler(data);
        }

        [RPCHandler("GetRewards")]
        private void GetRewards(SendRewardsArguments data)
        {
            userBehaviour.RewardsHandler(data);
        }

    }
}
