/*
 * Holds session values set from outside through its setters and logs in with the stored guid as
 * the access token. Once core reports ready, it starts the game through the UserBehaviour on the
 * same object, unless the auth type is guest. The setters need to run before ServerAuth and before
 * core becomes ready, or null and default values are sent.
 */
using UnityEngine;
using UnityDI;
using ClientUnit.Game;
using Discord;

public class NetClient : ClientUnit.BaseMonoBehaviour
{
    [Dependency]
    private Core core;
    [Dependency]
    private Auth auth;
    [Dependency]
    private Storage storage;
    [Dependency]
    private Discord.Time time;
    private string typeAuth;
    private string guid;
    private string league;
    private int bestHeight;
    private bool isFirstRun;

	private void Start()
	{
        UnityEngine.Debug.Log("Start NetClient");
        this.BuildUp();
        // Subscribed after BuildUp, because core is only set by injection.
        core.onReady += ServerStartGame;
    }

    public void ServerAuth()
    {
        Log.LogOutCustom("call ServerAuth guid " + guid + " globalManager.typeAuth " + typeAuth);
        auth.Login(guid);
    }

    public void ServerStartGame()
    {
        Log.LogOutCustom("call ServerStartGame typeAuth " + typeAuth);
        // Only the exact value "auth_guest" skips the start; a null type still starts the game.
        if (typeAuth != "auth_guest")
        {
			GetComponent<UserBehaviour> ().StartGame (typeAuth, guid, league, bestHeight, isFirstRun);

        }
    }

    public void ServerSaveData()
    {
        Log.LogOutCustom("call ServerSaveData");
        GetComponent<UserBehaviour>().SaveData(bestHeight);
    }

    public long GetServerTime()
    {
        return time.TimestampCustom;
    }

    public  void AuthReload()
    {
        this.RemoveCoreObject ();
    }

    public void SetTypeAuth(string typeAuth)
    {
        this.typeAuth = typeAuth;
    }

    public void SetGuid(string guid)
    {
        this.guid = guid;
    }

    public void SetLeague(string league)
    {
        this.league = league;
    }

    public void SetBestHeight(int bestHeight)
    {
        this.bestHeight = bestHeight;
    }

    public void SetIsFirstRun(bool isFirstRun)
    {
        this.isFirstRun = isFirstRun;
    }

}
