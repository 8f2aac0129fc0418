/*
 * Downloads profile pictures for the social top list. LoadPictureHandler counts the entries in
 * GlobalManager.bufferDataSocial that have a URL but no texture, then starts one WWW coroutine per
 * such entry. Each texture is collected in loadBufferEntry, keyed by user id. When the last
 * download reports back, the textures are copied into the matching non-bot entries and
 * GameController rebuilds the top list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class PicLoader : MonoBehaviour
{
    private delegate void LoadPictureCallback(string profileId, Texture texture);

    private GlobalManager globalManager;

    private GameController gameController;
    private GameObject gameControllerObj;

    private int countLoadTex;

    private int countNeedLoadTex;

    private Dictionary<string, Texture> loadBufferEntry;

    private void Start()
    {
        globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();

        gameControllerObj = GameObject.Find("game_controller");

        if (gameControllerObj != null)
        {
            gameController = gameControllerObj.GetComponent<GameController>();
        }
    }

    private void Update()
    {
    }

    public void LoadPictureHandler()
    {
        // Counters and buffer are reset on each pass. The first loop only counts, so the total is
        // known before any callback can arrive.
        countLoadTex = 0;
        countNeedLoadTex = 0;

        loadBufferEntry = new Dictionary<string, Texture>();

        for (int i = 0; i < globalManager.bufferDataSocial.Length; i++)
        {
            if (globalManager.bufferDataSocial[i].urlPic != string.Empty)
            {
                if (globalManager.bufferDataSocial[i].texPic == null)
                {
                    ++countNeedLoadTex;
                }
            }
        }

        for (int i = 0; i < globalManager.bufferDataSocial.Length; i++)
        {
            if (globalManager.bufferDataSocial[i].urlPic != string.Empty)
            {
                if (globalManager.bufferDataSocial[i].texPic == null)
                {
                    LoadPictureURL(globalManager.bufferDataSocial[i].userId, globalManager.bufferDataSocial[i].urlPic, LoadPictureCallbackAfterDataSocial);
                }
            }
        }
    }

    private IEnumerator LoadPictureEnumerator(string profileId, string url, LoadPictureCallback callback)
    {
        WWW www = new WWW(url);
        yield return www;
        // The callback runs before the counter is incremented, and the completion check in
        // LoadPictureCallbackAfterDataSocial relies on that order.
        callback(profileId, www.texture);
        www.Dispose();
        ++countLoadTex;
    }

    private void LoadPictureURL(string profileId, string url, LoadPictureCallback callback)
    {
        StartCoroutine(LoadPictureEnumerator(profileId, url, callback));
    }

    private void LoadPictureCallbackAfterDataSocial(string profileId, Texture texture)
    {
        Log.LogOutCustom("LoadPictureCallbackAfterDataSocial countLoadTex " + countLoadTex + " id_profile " + profileId);

        // A pass started while another is still loading brings the same profileId again.
        loadBufferEntry[profileId] = texture;

        // countLoadTex still excludes the current download, so the last of N callbacks sees N-1.
        // For example, with 3 pictures the check passes when countLoadTex is 2. When no entry
        // needs a picture, no download starts and this point is never reached.
        if (countLoadTex + 1 == countNeedLoadTex)
        {
            CheckStatusLoadTexture();
        }
    }

    private void CheckStatusLoadTexture()
    {
        Log.LogOutCustom("[CheckStatusLoadTexture]");

        for (int i = 0; i < globalManager.bufferDataSocial.Length; i++)
        {
            if (globalManager.bufferDataSocial[i].isBot == false)
            {
                foreach (KeyValuePair<string, Texture> pair in loadBufferEntry)
                {
                    // Textures are assigned by id match, and entries with no downloaded texture
                    // keep their current value.
                    if (globalManager.bufferDataSocial[i].userId == pair.Key)
                    {
                        globalManager.bufferDataSocial[i].texPic = (Texture2D)pair.Value;

                        break;
                    }
                }
            }
        }

        gameController.ImplementProcessTopList();
    }
}
