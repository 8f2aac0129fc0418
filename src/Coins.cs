/*
 * A collectible crystal. When the ball of the loaded skin touches it, it plays a sound, turns off
 * its collider and particle-free state, moves under the HUD crystal object and slides to that
 * object's origin each frame. On arrival it adds one to the saved coin count, updates the counter
 * text, destroys itself and reports an analytics event. Its pickup effect is created at start with
 * emission off.
 */
using UnityEngine;
using UnityEngine.UI;

public class Coins : MonoBehaviour {
  public GameObject fxPrefabeGetCoin;
  [HideInInspector]
  public Vector3 sourcePosition;

  private GameController gameController;
  private GameObject coinsCount;
  private int countCoins;
  private bool isAnimPlay;
  private GameObject fxGetCoin;
  private GameObject coinsFlyCrystal;
  private GlobalManager globalManager;

  private AudioController audioController;

  void Awake () {
    // Recorded in Awake, before Start runs or any pickup moves the coin.
    sourcePosition = this.transform.localPosition;
  }

  void Start () {
    globalManager = GameObject.Find ("global_manager").GetComponent<GlobalManager> ();
    gameController = GameObject.Find ("game_controller").GetComponent<GameController> ();
    audioController = GameObject.Find("audio_controller").GetComponent<AudioController>();
    coinsCount = GameObject.Find ("coins_count");
    coinsFlyCrystal = GameObject.Find ("coins_fly_crystal");

    isAnimPlay = false;

    //Create fx get coin
    Quaternion qua = new Quaternion (0, 0, 0, 0);
    Vector3 position = Vector3.zero;
    fxGetCoin = Instantiate (fxPrefabeGetCoin, position, qua) as GameObject;
    fxGetCoin.transform.SetParent (this.gameObject.transform);
    fxGetCoin.transform.localPosition = Vector3.zero;
    ParticleSystem partical = fxGetCoin.GetComponent<ParticleSystem>();
    var emmision = partical.emission;
    emmision.enabled = false;
  }

  void Update () {
    if (isAnimPlay) {
      AnimPlay ();
    }
  }

  void OnTriggerEnter2D (Collider2D collider) {
    if (collider.name.Contains ("ball_") && globalManager != null && gameController != null) {
      string skinNameLoaded = gameController.currentSkinLoad;
      // Only the ball named after the currently loaded skin counts; other ball_ objects are
      // ignored.
      if (collider.name == "ball_" + skinNameLoaded) {
          audioController.PlayAudio("getCoin", "sfx", false, null);

          // Disabling the collider keeps a second contact from collecting the same coin.
          GetComponent<PolygonCollider2D> ().enabled = false;

          // After reparenting, Vector3.zero in AnimPlay means the crystal object's origin.
          this.gameObject.transform.SetParent (coinsFlyCrystal.transform);
          isAnimPlay = true;
          ParticleSystem partical = fxGetCoin.GetComponent<ParticleSystem>();
          var emmision = partical.emission;
          emmision.enabled = true;
      }
    }
  }

  void AnimPlay () {
    // The speed is 9 times the x scale in units per second. MoveTowards never overshoots, so the
    // exact equality check below is reached.
    this.gameObject.transform.localPosition = Vector3.MoveTowards (this.gameObject.transform.localPosition, Vector3.zero, Time.deltaTime * this.gameObject.transform.localScale.x * 9);
    if (this.gameObject.transform.localPosition == Vector3.zero) {
      isAnimPlay = false;

      countCoins = globalManager.GetCoinsCount ();
      countCoins += 1;
      globalManager.SetCoinsCount(countCoins);

      coinsCount.GetComponent<Text> ().text = countCoins.ToString ();
      Destroy (this.gameObject);
      gameController.AnalyticsDataGetCrystal("get_by_level", 1);
    }
  }

    /// <summary>
    /// Hides the coin and all its child sprites, stops its particles and disables the collider; the
    /// object itself is not destroyed.
    /// </summary>
    public void CoinCrystalDisable (int countCoins) {
      this.gameObject.GetComponent<SpriteRenderer>().enabled = false;
      GetComponent<PolygonCollider2D>().enabled = false;

      ParticleSystem[] particles = this.gameObject.GetComponentsInChildren<ParticleSystem>();
      for (int i = 0; i < particles.Length; i++)
      {
        particles[i].Stop();
      }

      SpriteRenderer[] rends = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
      for (int i = 0; i < rends.Length; i++)
      {
        rends[i].enabled = false;
      }
  }

}
