/*
 * Wraps the Facebook SDK for the game. It initializes the SDK on Start, runs the
 * publish-permission login, fetches the player's id and other players' names and picture URLs
 * through Graph API queries, and shares a link post. Results are not kept here but handed to
 * GameController and its GameSerialization component, which parse the raw responses. Most
 * callbacks look up game_controller again, because Start caches it only if that object existed at
 * the time. FBGetName must run before FBGetUrlPic, since the picture query reuses the id list that
 * FBGetName stores in usersString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using LitJson;
using JsonFx.Json;

public class FBHandler : Singleton<FBHandler>
{
    private GameController gameController;
    private GameObject gameControllerObj;
    private GlobalManager globalManager;
    [HideInInspector]
    public PlayerEntry[] dataSocial;
    private Dictionary<string, Texture> loadBufferEntry;

    /// <summary>
    /// Comma-separated ids of the non-bot entries. FBGetName builds it and FBGetUrlPic reuses it,
    /// and it stays empty until FBGetName runs.
    /// </summary>
    private string usersString = string.Empty;

    // Use this for initialization
    private void Start()
    {
        gameControllerObj = GameObject.Find("game_controller");

        if (gameControllerObj != null)
        {
            gameController = gameControllerObj.GetComponent<GameController>();
        }

        globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();

        // Runs after both lookups. global_manager must exist here, while game_controller may be
        // absent.
        FBStart() ;
    }

    public void LoginManual()
    {
        CallFBLogin();
    }

    public void FBStart()
    {
        // On the first call the SDK reports back through InitCallback. On later calls only an app
        // activation event is sent.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        // Covers a session restored from an earlier login. Otherwise the player must log in
        // through LoginManual.
        if (FB.IsLoggedIn)
        {
            OnLoggedIn();
        }
        else
        {
            Debug.Log("[FACEBOOK][InitCallback] not login");
        }
    }

    private void OnHideUnity(bool isGameShow)
    {
        Debug.Log("[OnHideUnity]");
    }

    private void OnLoggedIn()
    {
        Debug.Log("[OnLoggedIn]");
    }

    void RefreshCallback(IAccessTokenRefreshResult result)
    {
        if (FB.IsLoggedIn)
        {
            Debug.Log(result.AccessToken.ExpirationTime.ToString());
        }
    }

    private void CallFBLogin()
    {
        Debug.Log("[CallFBLogin]");

        // Login asks for publish permission only, and the outcome comes back in AuthCallback.
        List<string> permissions = new List<string> { "publish_actions" };

        FB.LogInWithPublishPermissions(permissions, AuthCallback);
    }

    private void AuthCallback(ILoginResult result)
    {
        string status = string.Empty;

        if (gameControllerObj == null)
        {
            gameControllerObj = GameObject.Find("game_controller");
            gameController = gameControllerObj.GetComponent<GameController>();
        }

        // Network state is checked through the RequestsController on global_manager. Without a
        // connection the login is reported as "fail", even if the SDK says the player is logged
        // in.
        if (globalManager.GetComponent<RequestsController>().IsNetworkAvailable())
        {
            if (FB.IsLoggedIn)
            {
                status = "good";

                // The "good" status is sent before the id request, so the controller learns of the
                // login before FBLoginParse runs in LoginResponse.
                gameController.IAuthCallback("fb", status);

                LoginRequest();
            }
            else
            {
                Log.LogOutCustom("[FB] User cancelled login");

                status = "fail";

                gameController.IAuthCallback("fb", status);
            }
        }
        else
        {
            Log.LogOutCustom("[FB] not inet connection");

            status = "fail";

            gameController.IAuthCallback("fb", status);
        }
    }

    public bool IsLogin()
    {
        return FB.IsLoggedIn;
    }

    public void LogOut()
    {
        FB.LogOut();
    }

    private void LoginRequest()
    {
        // Asks the Graph API only for the player's own id, and the raw JSON is parsed by
        // GameSerialization.
        string query = "/me?fields=id";

        FB.API(query, HttpMethod.GET, LoginResponse);
    }

    private void LoginResponse(IResult result)
    {
        Debug.Log("[FB][LoginResponse]");

        // On error nothing is passed on, so the login flow stops after the "good" status has
        // already been sent.
        if (result.Error != null)
        {
            Debug.LogError("[GetFBDataCallback] result.Error " + result.Error);
        }
        else
        {
            if (gameControllerObj == null)
            {
                gameControllerObj = GameObject.Find("game_controller");
                gameController = gameControllerObj.GetComponent<GameController>();
            }

            gameController.GetComponent<GameSerialization>().FBLoginParse(result.RawResult);
        }
    }

    //------------------------------------------------------------------------------------------//
    public void FBGetName()
    {
        usersString = string.Empty;

        Log.LogOutCustom("profiles_get_name_FB");
        // Bots are skipped. For example, entries with ids 11, a bot and 22 give "11,22" and the
        // query "/?ids=11,22".
        for (int i = 0; i < globalManager.bufferDataSocial.Length; i++)
        {
            if (globalManager.bufferDataSocial[i].isBot == false)
            {
                if (usersString != string.Empty)
                {
                    usersString += ",";
                }

                usersString += globalManager.bufferDataSocial[i].userId;
            }
        }

        string query = "/?ids=" + usersString;

        Log.LogOutCustom("FBGetName: " + query);

        FB.API(query, HttpMethod.GET, GetUsersNamesCallBack);
    }

    private void GetUsersNamesCallBack(IGraphResult result)
    {
        if (result.Error != null)
        {
            Log.LogOutCustom("[GetUsersNamesCallBack] result.Error " + result.Error);

            if (gameControllerObj == null)
            {
                gameControllerObj = GameObject.Find("game_controller");
                gameController = gameControllerObj.GetComponent<GameController>();
            }

            // On failure the top list is still built, without names.
            gameController.ImplementProcessTopList();
        }
        else
        {
            Debug.Log("GetUsersNamesCallBack->" + result.RawResult);

            IDictionary<string, object> dict = result.ResultDictionary;

            if (gameControllerObj == null)
            {
                gameControllerObj = GameObject.Find("game_controller");
                gameController = gameControllerObj.GetComponent<GameController>();
            }

            // The "names" tag tells the shared parser which kind of response this dictionary
            // holds.
            gameController.GetComponent<GameSerialization>().FBUsersDataParse(dict, "names");
        }
    }

    //------------------------------------------------------------------------------------------//
    public void FBGetUrlPic()
    {
        // Reuses usersString from FBGetName. With redirect=false the API returns the picture URLs
        // as data instead of the image itself.
        string query = "/picture?ids=" + usersString + "&redirect=false&type=square";

        Log.LogOutCustom("FBGetUrlPic: " + query);

        FB.API(query, HttpMethod.GET, GetUsersDataCallBack);
    }

    private void GetUsersDataCallBack(IGraphResult result)
    {
        if (result.Error != null)
        {
            // Unlike the names callback, an error here does not trigger the top list.
            Log.LogOutCustom("[GetUsersDataCallBack] result.Error " + result.Error);
        }
        else
        {
            Debug.Log("GetUrlPicCallBack->" + result.RawResult);
            IDictionary<string, object> dict = result.ResultDictionary;

            if (gameControllerObj == null)
            {
                gameControllerObj = GameObject.Find("game_controller");
                gameController = gameControllerObj.GetComponent<GameController>();
            }

            // Uses the same parser as for names, tagged "url_pic".
            gameController.GetComponent<GameSerialization>().FBUsersDataParse(dict, "url_pic");
        }
    }

    //------------------------------------------------------------------------------------------//
    public void SharePost(string title, string message, string link)
    {
        // The preview picture is fixed, and only the link, title and message vary. An invalid link
        // string makes the Uri constructor throw before the share starts.
        Uri pictureLink = new Uri("http://studio.example/wp-content/uploads/2016/07/just_bones_sn.png");

        Uri linkObj = new Uri(link);

        FB.ShareLink(linkObj, title, message, pictureLink, HandleResult);
    }

    private void HandleResult(IResult result)
    {
        if (gameControllerObj == null)
        {
            gameControllerObj = GameObject.Find("game_controller");
            gameController = gameControllerObj.GetComponent<GameController>();
        }

        // A null result is reported as a failed share.
        if (result == null)
        {
            Debug.Log("[FB HandleResult] SHARE FAIL");

            gameController.SharePostCallBack(false, string.Empty);

            return;
        }
        else
        {
            Debug.Log("[FB HandleResult] SHARE DONE " + result.ToString());
        }

        // The text form of the result is searched first for "cancelled", then for "posted", and
        // the matching flag is read from the raw JSON.
        if (result.ToString().Contains("cancelled"))
        {
            JsonData obj = JsonMapper.ToObject(result.RawResult);

            bool isCancel = Convert.ToBoolean(obj["cancelled"].ToString());

            if (isCancel)
            {
                gameController.SharePostCallBack(false, string.Empty);

                return;
            }
        }
        else if (result.ToString().Contains("posted"))
        {
            JsonData obj = JsonMapper.ToObject(result.RawResult);

            bool isPosted = Convert.ToBoolean(obj["posted"].ToString());

            if (isPosted)
            {
                gameController.SharePostCallBack(true, string.Empty);

                return;
            }
        }

        // Any other outcome, including a flag that reads false, is reported as not shared.
        gameController.SharePostCallBack(false, string.Empty);
    }
}
