using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Box of skins window: the box costs the current box price in crystals and opens on a skin the
/// player does not own yet; the player then takes that ball into the level or goes back.
/// </summary>
public class WindowBoxskin : MonoBehaviour
{
    public GameObject coinsCount;
    public GameObject boxAnimSkinController;
    public GameObject boxAnimShow;
    public GameObject boxAnimStatic;
    public GameObject boxAnimOpen;
    public GameObject boxAnimFinStatic;

    public GameObject windowBoxskinPrice;
    public GameObject windowBoxskinButtonOpen;
    public GameObject windowBoxskinButtonGet;
    public GameObject windowBoxskinButtonGetball;

    private string skinId = string.Empty;

    private GameController gameController;
    private GlobalManager globalManager;
    private AudioController audioController;

    void Start()
    {
        gameController = GameObject.Find("game_controller").GetComponent<GameController>();
        globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();
        audioController = GameObject.Find("audio_controller").GetComponent<AudioController>();

        coinsCount.GetComponent<Text>().text = globalManager.GetCoinsCount().ToString();

        // Delayed by 0.1 s, so the Animator starts after every Start in the scene has run.
        Invoke("StartAnimation", 0.1f);
    }

    private void StartAnimation()
    {
        globalManager.Lock(true);
        boxAnimSkinController.GetComponent<Animator>().SetTrigger("show");
        audioController.PlayAudio("chestStart", "sfx");
    }

    /// <summary>
    /// Pays the price and grants a random skin among those not owned (value 0 in the skins list).
    /// </summary>
    public void OpenBox()
    {
        int price = globalManager.GetCurrentPriceBox();
        int coins = globalManager.GetCoinsCount();
        List<string> gotSkins = globalManager.GetSkins();
        List<string> nextSkins = new List<string>();
        foreach (KeyValuePair<string, int> skin in globalManager.GetSkinsList())
        {
            if (skin.Value == 0 && !gotSkins.Contains(skin.Key))
            {
                nextSkins.Add(skin.Key);
            }
        }
        globalManager.Lock(true);

        skinId = nextSkins[Random.Range(0, nextSkins.Count)];
        coins -= price;
        globalManager.SetCoinsCount(coins);
        globalManager.AddedSkinToArray(skinId);
        coinsCount.GetComponent<Text>().text = coins.ToString();
        gameController.AnalyticsDataUseCrystal("boxskin", price);

        windowBoxskinButtonOpen.SetActive(false);
        boxAnimStatic.SetActive(false);
        boxAnimOpen.SetActive(true);
        boxAnimSkinController.GetComponent<Animator>().SetTrigger("open");
        audioController.PlayAudio("chestOpen", "sfx");
    }

    // Plays the level with the skin from the box.
    public void GetBall()
    {
        globalManager.SetCurrentSkin(skinId);
        globalManager.SetLoadLevel("level");
        SceneManager.LoadScene("loading");
    }

    public void ReturnGotoGame()
    {
        globalManager.SetLastWindowScene("boxskin");
        globalManager.SetLoadLevel("level");
        SceneManager.LoadScene("loading");
    }
}
