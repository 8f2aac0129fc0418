/*
 * Bridges the server-facing User object and the scene. It registers itself with User on Awake and
 * forwards game start and save calls to User. Server data about tables, players, league rises and
 * rewards goes to the GameSerialization component on the object named game_controller.
 */
using Discord;
using UnityDI;
using UnityEngine;

namespace ClientUnit.Game
{
    public class UserBehaviour : BaseMonoBehaviour
    {
        [Dependency]
        private User user = null;

        private GameObject gameController = null;

        /// <summary>
        /// BuildUp has to run before SetUserBehaviour, because user is only filled by injection and
        /// starts null.
        /// </summary>
        private void Awake()
        {
            BuildUp();
            user.SetUserBehaviour(this);
        }

        public void StartGame(string typeAuth, string socialId, string league, int bestHeight, bool isFirstRun)
        {
            UnityEngine.Debug.Log("UserBehaviour.cs: call StartGame");
            user.StartGame(typeAuth, socialId, league, bestHeight, isFirstRun);
        }

        public void SaveData(int bestHeight)
        {
            UnityEngine.Debug.Log("UserBehaviour.cs: call SaveData");
            user.SaveData(bestHeight);
        }

        public void GetTableHandler(TableParticipantArguments data)
        {
            // The object is found once and cached, and Unity's null check also turns true for a
            // destroyed object, so a new search follows. GameObject.Find only sees active objects;
            // if none is found, the next line throws and the next call searches again.
            if( gameController == null )
            {
                gameController = GameObject.Find("game_controller");
            }
            gameController.GetComponent<GameSerialization>().ServerTableParse(data);
        }

        public void GetPlayerHandler(SendInfoParticipantArguments data)
        {
            if (gameController == null)
            {
                gameController = GameObject.Find("game_controller");
            }
            gameController.GetComponent<GameSerialization>().ServerPlayerParse(data);
        }

        public void LeagueUpHandler(SendLeagueUpArguments data )
        {
            if (gameController == null)
            {
                gameController = GameObject.Find("game_controller");
            }
            gameController.GetComponent<GameSerialization>().ServerLeagueUp(data);
        }

        public void RewardsHandler(SendRewardsArguments data)
        {
            if (gameController == null)
            {
                gameController = GameObject.Find("game_controller");
            }
            gameController.GetComponent<GameSerialization>().ServerRewards(data);
        }
    }
}
