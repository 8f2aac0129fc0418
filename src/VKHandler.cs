/*
 * Wraps the VKontakte plugin for the game: manual login, fetching the player's id, fetching
 * picture URLs for the non-bot entries in GlobalManager.bufferDataSocial, posting to the player's
 * wall and logging out. Plugin responses arrive as objects and are turned back into JSON with
 * JsonFx's JsonWriter. That JSON goes to GameSerialization on the game controller for parsing.
 * Login and share outcomes go to GameController as status callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using com.telrevik.vk;

using JsonFx.Json;

public class VKHandler : MonoBehaviour
{
    private GlobalManager globalManager;

    private GameController gameController;
    private GameObject gameControllerObj;

    private void Start()
    {
        globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();

        gameControllerObj = GameObject.Find("game_controller");

        if (gameControllerObj != null)
        {
            gameController = gameControllerObj.GetComponent<GameController>();
        }
    }

    public void LoginManual()
    {
        Debug.Log("LoginManual");

        VKontakte.login(LoginResponse);
    }

    private void LoginResponse(string response)
    {
        string status = string.Empty;

        // Only the exact string AUTH_SUCCESSFUL counts as success, and any other response reports
        // "fail".
        if (response == "AUTH_SUCCESSFUL")
        {
            status = "good";

            // The "good" status is sent before requesting the player's id, whose result reaches
            // VKLoginParse in getMyDataCallBack.
            gameController.IAuthCallback("vk", status);

            Debug.Log("UNITY AUTH_SUCCESSFUL");

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("fields", "id");

            VKontakte.Api("users.get", parameters, getMyDataCallBack);
        }
        else
        {
            Debug.Log("UNITY FAILED");

            status = "fail";

            gameController.IAuthCallback("vk", status);
        }
    }

    private void getMyDataCallBack(object obj)
    {
        gameController.GetComponent<GameSerialization>().VKLoginParse(JsonWriter.Serialize(obj));
    }

    public void VKGetUrlPic()
    {
        string usersId = string.Empty;

        Log.LogOutCustom("profiles_get_url_pic_VK");

        // Bots are skipped. For example, ids 5, a bot and 9 give user_ids "5,9".
        for (int i = 0; i < globalManager.bufferDataSocial.Length; i++)
        {
            if (globalManager.bufferDataSocial[i].isBot == false)
            {
                if (usersId != string.Empty)
                {
                    usersId += ",";
                }

                usersId += globalManager.bufferDataSocial[i].userId;
            }
        }

        Log.LogOutCustom("VKGetUrlPic: " + usersId);

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("user_ids", usersId);
        // photo_50 asks for the small profile picture URL of each user.
        parameters.Add("fields", "photo_50");

        VKontakte.Api("users.get", parameters, getUsersDataCallBack);
    }

    private void getUsersDataCallBack(object obj)
    {
        string json = JsonWriter.Serialize(obj);

        Log.LogOutCustom("JSON-callback: " + json);

        gameController.GetComponent<GameSerialization>().VKUsersDataParse(json);
    }

    public bool IsLogin()
    {
        return VKontakte.isLoggedIn();
    }

    //-------------------------------------------------------------------------------//
    public void SharePost(string message)
    {
        Debug.Log("SharePost " + message);

        string profileId = globalManager.GetProfileId();

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // Posts to the player's own wall, with the profile id from GlobalManager as owner and a
        // fixed photo attachment.
        parameters.Add("owner_id", profileId);
        parameters.Add("message", message);
        parameters.Add("attachments", "photo-117890607_426549126");

        VKontakte.Api("wall.post", parameters, SharePostCallBack);
    }

    private void SharePostCallBack(object obj)
    {
        Debug.Log("SharePostCallBack " + obj);

        bool isSuccess = false;
        Dictionary<string, object> dict = obj as Dictionary<string, object>;
        string shareCode = string.Empty;

        // Success means a response key is present. A message key carries the text passed on as
        // shareCode, which stays empty otherwise.
        foreach (KeyValuePair<string,object> item in dict)
        {
            Log.LogOutCustom("SHARE_STATUS: item.Key " + item.Key);

            if (item.Key == "response")
            {
                isSuccess = true;
            }
            else if (item.Key == "message")
            {
                shareCode = item.Value.ToString();
            }
        }

        Log.LogOutCustom("SHARE_STATUS: " + isSuccess);

        gameController.SharePostCallBack(isSuccess, shareCode);
    }

    public void LogOut()
    {
        VKontakte.logout();
    }
}
