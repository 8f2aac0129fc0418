/*
 * Sits on the global_manager object and drives the server connection. On Start it creates a
 * NetClient from the net_client prefab under GlobalManager. Each public request then copies the
 * current profile data from GlobalManager and SettingsSerialization into the client before calling
 * it. It also reports network reachability to other handlers and polls the server time.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequestsController : MonoBehaviour
{
    private GlobalManager globalManager;
    private SettingsSerialization settings;
    private NetClient netClient;
    private GameObject netClientObj;


    private void Start()
    {
        Debug.Log("Start RequestsController");

        globalManager = GetComponent<GlobalManager>();
        settings = GetComponent<SettingsSerialization>();

        InitNetClient();
    }

    private void InitNetClient()
    {
        // The prefab is loaded from Resources, and the instance is renamed so it does not carry
        // Unity's "(Clone)" suffix.
        netClientObj = Instantiate(Resources.Load("net_client")) as GameObject;
        netClientObj.transform.SetParent(globalManager.transform);
        netClientObj.name = "net_client";

        netClient = netClientObj.GetComponent<NetClient>();
    }

    public bool IsNetworkAvailable()
    {
        // Only carrier data and the local network count as available, and any other value returns
        // false.
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return false;

        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            Debug.Log("internetReachability ReachableViaCarrierDataNetwork");
            return true;
        }

        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            Debug.Log("internetReachability ReachableViaLocalAreaNetwork");
            return true;
        }

        return false;
    }

    public void ServerAuth()
    {
        netClient.SetBestHeight(globalManager.GetBestHeight());
        netClient.SetGuid(globalManager.GetProfileId());
        netClient.SetIsFirstRun(globalManager.isClientFirstRun);
        netClient.SetLeague(globalManager.GetLeague());

        // The auth type is the session type from settings with the "auth_" prefix.
        netClient.SetTypeAuth("auth_" + settings.GetTypeSession());

        netClient.ServerAuth();
    }

    public void ServerStartGame()
    {
        netClient.SetBestHeight(globalManager.GetBestHeight());
        netClient.SetGuid(globalManager.GetProfileId());
        netClient.SetIsFirstRun(globalManager.isClientFirstRun);
        netClient.SetLeague(globalManager.GetLeague());

        netClient.SetTypeAuth("auth_" + settings.GetTypeSession());

        netClient.ServerStartGame();
    }

    public void ServerSaveData()
    {
        // Saving sets only the best height here, while guid, league and auth type are not set.
        netClient.SetBestHeight(globalManager.GetBestHeight());

        netClient.ServerSaveData();
    }

    public void GetServerTime()
    {
        globalManager.serverTime = netClient.GetServerTime();

        // -1 marks an unknown value. The waiting-rewards time is seeded from the first valid
        // server time while it is still unset.
        if (globalManager.GetWaitingRewardsTime() == -1 && globalManager.serverTime != -1)
        {
            Debug.Log("[GetServerTime]");

            globalManager.SetWaitingRewardsTime(globalManager.serverTime);
        }

        // Reschedules itself, so after the first call it repeats every 5 seconds.
        Invoke("GetServerTime", 5.0f);
    }

    public void AuthReload()
    {
        // The old client gets its AuthReload call before its object is destroyed and replaced by a
        // fresh instance.
        netClient.AuthReload();
        
        Destroy(netClientObj);

        InitNetClient();
    }
}
