/*
 * Runs each scene's game flow from one MonoBehaviour: Start reads the active scene's name to
 * decide which objects to look up, whether to spawn a ball, restore sound settings and show ads.
 * In level scenes the ball goes through spawn, flight, burst, continue or restart, and finish;
 * Update moves the camera and the water each frame from flags the other methods set. Most state is
 * shared through GlobalManager, which holds the lock flag, the ten-slot window queue, coins,
 * league and saved progress. SettingsSerialization stores the music, sound, record and session
 * switches. The remaining methods handle social login and sharing, rewarded-video results, league
 * rewards, network-error windows and the back key, each picking its window by scene name.
 */
using DevToDev;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using SceneManagement = UnityEngine.SceneManagement.SceneManager;

/// <summary>
/// Several private methods here are only reached through Unity's Invoke with their name as a string
/// (UpdatePlayersProfile, ClickFadeDisable, DelayRewardedVideoCompleted), so renaming one stops its
/// delayed call without any compile error.
/// </summary>
public class GameController : MonoBehaviour
{
    public GameObject gameRootObject;
    public Camera cameraObject;
    public GameObject fxExplosionGroup;
    [HideInInspector]
    public bool isBallStatic = true;
    [HideInInspector]
    public bool isGameActive;
    /// <summary>
    /// While true, UpdateCameraPosition stops following the ball, so the secret-room animations can
    /// move it without moving the camera.
    /// </summary>
    [HideInInspector]
    public bool isGameInSecretroom;
    [HideInInspector]
    public bool cameraReset;
    /// <summary>
    /// Distance the camera moves per frame during a restart, fixed once by RestartLevel from that
    /// frame's deltaTime and the camera height.
    /// </summary>
    private float timeReset;
    [HideInInspector]
    public bool waterReset;
    [HideInInspector]
    public bool waterContinue;
    [HideInInspector]
    public bool isStartClick;
    [HideInInspector]
    public bool isGamePause;
    [HideInInspector]
    public bool isRestartGameAfterPause;
    [HideInInspector]
    public bool isStartGameAfterPause;
    [HideInInspector]
    public bool isScrollAnimation;
    [HideInInspector]
    public bool isInSpiderWeb;
    [HideInInspector]
    public bool isBallBoom;
    [HideInInspector]
    public bool isFinishZone;
    [HideInInspector]
    public bool isContinue;
    [HideInInspector]
    public bool isShowWindowBonus;
    [HideInInspector]
    public bool isShowWindowBonusRange;
    [HideInInspector]
    public bool isButtonSettingDown;
    [HideInInspector]
    public bool isExistVideoStream;
    /// <summary>
    /// The live ball instance. AnimCameraReset destroys it and InitBall puts a new one here, so a
    /// reference kept by another component goes stale after every restart.
    /// </summary>
    [HideInInspector]
    public GameObject ball;
    [HideInInspector]
    public string priceContinue = "free";
    /// <summary>
    /// Skin id used both in the prefab path and in the ball's object name; many methods find the
    /// ball by "ball_" plus this value, so it must match the ball that was spawned.
    /// </summary>
    [HideInInspector]
    public string currentSkinLoad = "1";
    [HideInInspector]
    public bool isBallAreaClickEnable;
    [HideInInspector]
    public bool isButtonDailyClick;
    [HideInInspector]
    public bool isCloseButtonSettings = true;
    [HideInInspector]
    public bool isRevivalProcess;
    [HideInInspector]
    public bool isAfterContinue;
    /// <summary>
    /// Three slots that InitVariable fills with "empty" at the start of each level scene.
    /// </summary>
    [HideInInspector]
    public string[] stackBlocks;
    [HideInInspector]
    public string currentBlock;
    /// <summary>
    /// Marker objects for other players on the height scale; ProcessRangeList fills them in order
    /// and needs at least as many as there are other players in the social data.
    /// </summary>
    [HideInInspector]
    public List<GameObject> arrayRangePlayers;

    private GlobalManager globalManager;
    private SettingsSerialization settings;
    private GameInterface gameInterface;
    private GameObject waterGroup;
    private Vector3 resetWaterPos;
    private FBHandler fbHandler;
    private VKHandler vkHandler;
    private AudioController audioController;
    private GameObject boardFinalBall;
    /// <summary>
    /// Set true when the ad waiting window closes with an ad ready and false on a loading error;
    /// read through GetIsRewardsAdsAvailable.
    /// </summary>
    private bool isRewardsAdsAvailable;

    /// <summary>
    /// Amounts for the rewarded-video crystal bonus. SelectRewardsEarnValue moves the stored value
    /// one step along this list before each payout, and the last entry, 5, then repeats.
    /// </summary>
    public int[] rewardsEarnValueArray = new int[9]
    {
        100,
        40,
        35,
        30,
        25,
        20,
        15,
        10,
        5
    };

    /// <summary>
    /// Lookup table that SelectRewardsValue walks; a stored value is replaced by the entry after
    /// its first match in this order.
    /// </summary>
    private int[] rewardsValueArray = new int[13]
    {
        100,
        30,
        75,
        35,
        5,
        25,
        25,
        35,
        30,
        25,
        15,
        35,
        5
    };

    /// <summary>
    /// Steps for SelectTimeLock; a stored value moves to the next entry, and the last entry repeats
    /// once reached.
    /// </summary>
    private int[] timeLockArray = new int[4]
    {
        600,
        3600,
        21600,
        82800
    };

    /// <summary>
    /// Box price sent to GlobalManager by SetPriceBox whenever a level scene restores its settings.
    /// </summary>
    private int priceBox = 100;
    [HideInInspector]
    public Vector3 continueWaterPos;

    [HideInInspector]
    public TutorialStruct eventsTutorial;

    [HideInInspector]
    public float cameraCorrectionPosY;

    [HideInInspector]
    public int currentHeight;

    [HideInInspector]
    public string typeWaiting = string.Empty;

    [HideInInspector]
    public string changeProfile = string.Empty;
    
    /// <summary>
    /// Four times the ball's velocity at the moment play was frozen; GamePauseOffEnd applies it as
    /// a force when play resumes.
    /// </summary>
    private Vector2 ballSaveState;
    /// <summary>
    /// Result of the last share, written by SharePostCallBack and read by SharePostStatus.
    /// </summary>
    private bool isShareMsgDone;
    /// <summary>
    /// Error text from the last failed share; when not empty it replaces the standard failure text.
    /// </summary>
    private string errorMessagePost = string.Empty;
    /// <summary>
    /// Seconds left in the eased camera follow after leaving a secret room; counts down from 2 and
    /// is put back to 2 when done.
    /// </summary>
    private float times = 2f;
    /// <summary>
    /// Rounded burst height kept unclamped for the recording metadata, unlike currentHeight, which
    /// is never below 0.
    /// </summary>
    private float valueScoreMetaEveryplay;
    private GameObject fishSmall;
    private GameObject fishCollider;
    /// <summary>
    /// The entry board, exit board and carrier board of the current secret room, stored by
    /// BallMoveToSecretRoom and used by the three later steps of the room sequence.
    /// </summary>
    private GameObject boardInputRoom;
    private GameObject boardOutputRoom;
    private GameObject boardBallMove;
    /// <summary>
    /// True while a secret-room move animation runs; returning to the app does not open the pause
    /// window during it.
    /// </summary>
    private bool isAnimSecretroomRun;
    /// <summary>
    /// Set by BallMoveToGameEnd so the camera eases back to the ball for two seconds instead of
    /// jumping to it.
    /// </summary>
    private bool isSecretRoomOut;
    /// <summary>
    /// Burst effect chosen by BoomBall from the explosion group by the ball's name.
    /// </summary>
    private GameObject fxExplosion;
    /// <summary>
    /// Blocks the back key for two seconds after each press, because Input.GetKey stays true on
    /// every frame the key is held.
    /// </summary>
    private bool clickFade;

    /// <summary>
    /// Runs once per scene and branches on substrings of the scene name, so a scene whose name
    /// holds several keys takes every branch that matches.
    /// </summary>
    private void Start()
    {
        // Every scene needs an object named global_manager; GameObject.Find returns null otherwise
        // and the GetComponent call throws.
        globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();
        if (!SceneManagement.GetActiveScene().name.Contains("loading") && !SceneManagement.GetActiveScene().name.Contains("logo"))
        {
            // Loading and logo scenes skip this, so audioController stays null there and every
            // sound call would fail in those scenes.
            audioController = GameObject.Find("audio_controller").GetComponent<AudioController>();
        }
        if (SceneManagement.GetActiveScene().name.Contains("level"))
        {
            // InitVariable has to come before SettingsRestore in level scenes, because
            // SettingsRestore updates the windows through gameInterface, which InitVariable
            // assigns.
            InitVariable();
        }
        if (!SceneManagement.GetActiveScene().name.Contains("loading"))
        {
            // This is where settings is assigned; the banner and interstitial checks below read
            // it, and the loading scene, which skips this call, also skips those checks.
            SettingsRestore();
        }
        if (SceneManagement.GetActiveScene().name.Contains("level") || SceneManagement.GetActiveScene().name.Contains("leagues") || SceneManagement.GetActiveScene().name.Contains("settings") || SceneManagement.GetActiveScene().name.Contains("loading"))
        {
            fbHandler = GameObject.Find("social_controller").GetComponent<FBHandler>();
            vkHandler = GameObject.Find("social_controller").GetComponent<VKHandler>();
            if (!SceneManagement.GetActiveScene().name.Contains("loading"))
            {
                // The first profile refresh runs one second after the scene starts;
                // UpdatePlayersProfile then schedules itself again.
                Invoke("UpdatePlayersProfile", 1f);
            }
        }
        if (!SceneManagement.GetActiveScene().name.Contains("loading") && !SceneManagement.GetActiveScene().name.Contains("logo") && !SceneManagement.GetActiveScene().name.Contains("login"))
        {
            // The banner shows in menu-type scenes only, and only while the ads-disabled flag is
            // 0.
            if (!SceneManagement.GetActiveScene().name.Contains("level") && settings.GetIsAdsDisable() == 0)
            {
                globalManager.GetComponent<RewardsAds>().ShowBanner();
            }
        }
        // One interstitial at level start, shown only after tutorial field 1 is done; the
        // GlobalManager flag set first keeps it from showing again while that flag stays set.
        if (SceneManagement.GetActiveScene().name.Contains("level") && globalManager.GetTutorialField(1) == 1 && !globalManager.GetIsRewardsShowOne() && settings.GetIsAdsDisable() == 0)
        {
            globalManager.SetIsRewardsShowOne(true);
            globalManager.GetComponent<RewardsAds>().ShowInterstitial();
        }
    }

    /// <summary>
    /// Brings mute states and the on/off buttons in line with the stored settings; a stored value
    /// of 1 means on.
    /// </summary>
    private void SettingsRestore()
    {
        settings = globalManager.GetComponent<SettingsSerialization>();
        // Music on the global manager's own AudioSource follows the music switch; the check skips
        // scenes where that component is missing.
        AudioSource musicSource = globalManager.GetComponent<AudioSource>();
        if (musicSource != null)
        {
            if (settings.GetIsMusicOn() == 1)
            {
                musicSource.mute = false;
            }
            else
            {
                musicSource.mute = true;
            }
        }
        // Sources under the game root are sorted by clip name: "mus" follows the music switch and
        // "sfx" follows the sound switch; a source with no clip, or a clip with neither substring,
        // is left as it is.
        AudioSource[] componentsInChildren = gameRootObject.GetComponentsInChildren<AudioSource>();
        foreach (AudioSource audioSource in componentsInChildren)
        {
            if (audioSource.clip != null)
            {
                if (audioSource.clip.name.Contains("mus"))
                {
                    if (settings.GetIsMusicOn() == 1)
                    {
                        audioSource.mute = false;
                    }
                    else
                    {
                        audioSource.mute = true;
                    }
                }
                else if (audioSource.clip.name.Contains("sfx"))
                {
                    if (settings.GetIsSoundfxOn() == 1)
                    {
                        audioSource.mute = false;
                    }
                    else
                    {
                        audioSource.mute = true;
                    }
                }
            }
        }
        // Each switch has an On and an Off button on three panels (losing window, interface
        // buttons, pause window), and exactly one of each pair is shown; MusicChangeState,
        // SoundChangeState and RecordChangeState keep the same pairs in step later.
        if (SceneManagement.GetActiveScene().name.Contains("level"))
        {
            if (settings.GetIsMusicOn() == 1)
            {
                gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsMusicOn.SetActive(value: true);
                gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsMusicOff.SetActive(value: false);
                gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsMusicOn.SetActive(value: true);
                gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsMusicOff.SetActive(value: false);
                gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsMusicOn.SetActive(value: true);
                gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsMusicOff.SetActive(value: false);
            }
            else
            {
                gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsMusicOn.SetActive(value: false);
                gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsMusicOff.SetActive(value: true);
                gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsMusicOn.SetActive(value: false);
                gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsMusicOff.SetActive(value: true);
                gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsMusicOn.SetActive(value: false);
                gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsMusicOff.SetActive(value: true);
            }
            if (settings.GetIsSoundfxOn() == 1)
            {
                gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsSoundOn.SetActive(value: true);
                gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsSoundOff.SetActive(value: false);
                gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsSoundOn.SetActive(value: true);
                gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsSoundOff.SetActive(value: false);
                gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsSoundOn.SetActive(value: true);
                gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsSoundOff.SetActive(value: false);
            }
            else
            {
                gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsSoundOn.SetActive(value: false);
                gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsSoundOff.SetActive(value: true);
                gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsSoundOn.SetActive(value: false);
                gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsSoundOff.SetActive(value: true);
                gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsSoundOn.SetActive(value: false);
                gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsSoundOff.SetActive(value: true);
            }
            if (settings.GetIsRecordOn() == 1)
            {
                gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsRecordOn.SetActive(value: true);
                gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsRecordOff.SetActive(value: false);
                gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsRecordOn.SetActive(value: true);
                gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsRecordOff.SetActive(value: false);
                gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsRecordOn.SetActive(value: true);
                gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsRecordOff.SetActive(value: false);
            }
            else
            {
                gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsRecordOn.SetActive(value: false);
                gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsRecordOff.SetActive(value: true);
                gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsRecordOn.SetActive(value: false);
                gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsRecordOff.SetActive(value: true);
                gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsRecordOn.SetActive(value: false);
                gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsRecordOff.SetActive(value: true);
            }
            // Level scenes also send the fixed box price to GlobalManager here.
            SetPriceBox();
        }
    }

    /// <summary>
    /// Prepares a level scene: finds the interface, spawns the ball with the stored skin, loads
    /// tutorial progress and resets height, water and block state.
    /// </summary>
    private void InitVariable()
    {
        gameInterface = GameObject.Find("game_interface").GetComponent<GameInterface>();
        // The skin has to be read before InitBall, which builds the prefab path and the ball's
        // name from it.
        currentSkinLoad = globalManager.GetCurrentSkin();
        InitBall();
        InitTutorialBody();
        currentHeight = 0;
        // Both water targets start at y -16, where AnimWaterReset later returns the water after a
        // restart.
        resetWaterPos = new Vector3(0f, -16f, 0f);
        continueWaterPos = new Vector3(0f, -16f, 0f);
        cameraCorrectionPosY = 0f;
        waterGroup = GameObject.Find("water_group");
        stackBlocks = new string[3]
        {
      "empty",
      "empty",
      "empty"
        };
        // Starts the menu music once; the GlobalManager flag stops a second chain from starting
        // while it is set.
        if (!globalManager.isEnableMainMusic)
        {
            // Both delegates are declared as null first so each one can refer to the other; each
            // theme is passed the other's starter as its callback, so the two themes take turns.
            AudioController.AudioCallback audTheme1Start = null;
            AudioController.AudioCallback audTheme2Start = null;
            audTheme1Start = delegate
            {
                audioController.PlayAudio("audTheme1", "mus", false, audTheme2Start);
            };
            audTheme2Start = delegate
            {
                audioController.PlayAudio("audTheme2", "mus", false, audTheme1Start);
            };
            audioController.PlayAudio("audTheme1", "mus", false, audTheme2Start);
            globalManager.isEnableMainMusic = true;
        }
    }

    /// <summary>
    /// Builds the tutorial record with eight named events; entry i of both arrays reads tutorial
    /// field i, so the names must keep the same order as the field indices used elsewhere, such as
    /// field 1 in Start.
    /// </summary>
    private void InitTutorialBody()
    {
        eventsTutorial = default(TutorialStruct);
        eventsTutorial.name_event = new string[8];
        eventsTutorial.isCompleted = new int[8];
        eventsTutorial.isGlobalCompleted = globalManager.GetIsGlobalTutorial();
        eventsTutorial.current_event = string.Empty;
        eventsTutorial.is_anim_active = false;
        eventsTutorial.name_event[0] = "start";
        eventsTutorial.isCompleted[0] = globalManager.GetTutorialField(0);
        eventsTutorial.name_event[1] = "click_proportion";
        eventsTutorial.isCompleted[1] = globalManager.GetTutorialField(1);
        eventsTutorial.name_event[2] = "touch_normal_pipe";
        eventsTutorial.isCompleted[2] = globalManager.GetTutorialField(2);
        eventsTutorial.name_event[3] = "touch_red_pipe";
        eventsTutorial.isCompleted[3] = globalManager.GetTutorialField(3);
        eventsTutorial.name_event[4] = "leagues_open";
        eventsTutorial.isCompleted[4] = globalManager.GetTutorialField(4);
        eventsTutorial.name_event[5] = "leagues_rewards";
        eventsTutorial.isCompleted[5] = globalManager.GetTutorialField(5);
        eventsTutorial.name_event[6] = "leagues_top";
        eventsTutorial.isCompleted[6] = globalManager.GetTutorialField(6);
        eventsTutorial.name_event[7] = "btn_everyplay";
        eventsTutorial.isCompleted[7] = globalManager.GetTutorialField(7);
    }

    /// <summary>
    /// Spawns the ball prefab for currentSkinLoad under the game root at the spawn point, hidden,
    /// and stores it in ball.
    /// </summary>
    public void InitBall()
    {
        // With random skins on, a random owned skin is chosen and stored; if the draw matches the
        // current skin, the next skin in the list is taken, wrapping to the first.
        if (globalManager.GetIsRandomSkin() == 1)
        {
            List<string> skins = globalManager.GetSkins();
            // Range with int bounds excludes the upper bound, so index runs 0..Count-1. For
            // example, skins ["1","2","3"] with current "2" and a draw of 1 step to index 2,
            // giving "3"; a draw of 2 for current "3" wraps to index 0.
            int index = Convert.ToInt16(UnityEngine.Random.Range(0, skins.Count));
            if (skins[index] == currentSkinLoad)
            {
                index++;
                if (index > skins.Count - 1)
                {
                    index = 0;
                }
            }
            currentSkinLoad = skins[index];
            globalManager.SetCurrentSkin(currentSkinLoad);
        }
        Quaternion rotation = new Quaternion(0f, 0f, 0f, 0f);
        Vector3 spawnPosition = new Vector3(3.5f, -5.5f, -3.6f);
        // The prefab must exist under Resources at main_prefabs/ball/ball_<skin>; if it is
        // missing, the cast gives null and the next line throws.
        string path = "main_prefabs/ball/ball_" + currentSkinLoad;
        string name = "ball_" + currentSkinLoad;
        GameObject newBall = Instantiate(Resources.Load(path)) as GameObject;
        newBall.transform.SetParent(gameRootObject.transform);
        newBall.transform.localPosition = spawnPosition;
        newBall.transform.localRotation = rotation;
        // Other methods find the ball by this exact name, so a spawned ball must keep it.
        newBall.name = name;
        SpriteRenderer[] componentsInChildren = newBall.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spriteRenderer in componentsInChildren)
        {
            // All sprites start hidden; ContinueLevel or AnimCameraReset turns them on when the
            // ball is shown.
            spriteRenderer.enabled = false;
        }
        ball = newBall;
    }

    /// <summary>
    /// Refreshes the logged-in player's social profile: the picture for vk sessions, the name for
    /// fb sessions, and nothing for any other session type.
    /// </summary>
    private void UpdatePlayersProfile()
    {
        if (settings.GetTypeSession() == "vk")
        {
            if (vkHandler.IsLogin())
            {
                vkHandler.VKGetUrlPic();
            }
        }
        else if (settings.GetTypeSession() == "fb" && fbHandler.IsLogin())
        {
            fbHandler.FBGetName();
        }
        // Schedules itself again every 20 seconds whether or not a login was found, so it keeps
        // running for as long as this component is active.
        Invoke("UpdatePlayersProfile", 20f);
    }

    /// <summary>
    /// Camera and water movement runs before the back-key check on each frame.
    /// </summary>
    private void Update()
    {
        UpdateCameraPosition();
        CheckClickButtonBack();
    }

    /// <summary>
    /// Only acts in level scenes. When the app comes back (pauseStatus false), the pause window
    /// opens if the ball was flying and no tutorial step, exit dialog or secret-room animation is
    /// running; when the app is paused, a running recording is paused too.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (SceneManagement.GetActiveScene().name.Contains("level"))
        {
            if (!pauseStatus)
            {
                if (isGameActive && !isBallStatic && eventsTutorial.current_event == string.Empty && globalManager.exitPlayState == string.Empty && !isAnimSecretroomRun)
                {
                    gameInterface.windowPause.GetComponent<WindowPause>().WindowPauseShow();
                }
            }
            else if (globalManager.GetComponent<EveryplayController>().IsEveryplayRecording())
            {
                globalManager.GetComponent<EveryplayController>().EveryplayPauseRecording();
            }
        }
    }

    /// <summary>
    /// Stops every particle system under game_root_object; the systems stay attached and can be
    /// played again.
    /// </summary>
    private void DisableFx()
    {
        GameObject rootObject = GameObject.Find("game_root_object");
        ParticleSystem[] particleSystems = rootObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Stop();
        }
    }

    /// <summary>
    /// Runs each frame: either returns the camera to the start during a restart, or follows the
    /// ball's height while playing outside a secret room; the water animations run after that in
    /// either case.
    /// </summary>
    private void UpdateCameraPosition()
    {
        if (cameraReset)
        {
            AnimCameraReset();
        }
        else if (isGameActive && !isGameInSecretroom)
        {
            // The camera never follows below y 2; the ball's height is used only once it goes
            // above that.
            float cameraY = 2f;
            // The ball is found by name on every frame; a currentSkinLoad that does not match the
            // spawned ball makes Find return null and this throws.
            GameObject ballObject = GameObject.Find("ball_" + currentSkinLoad);
            if (ballObject.transform.position.y > 2f)
            {
                cameraY = ballObject.transform.position.y;
            }
            if (isSecretRoomOut)
            {
                Vector3 from = cameraObject.transform.position;
                Vector3 to = new Vector3(cameraObject.transform.position.x, cameraY, cameraObject.transform.position.z);
                // Just after leaving a secret room the camera moves toward the ball at 10 units
                // per second instead of snapping to it.
                cameraObject.transform.position = Vector3.MoveTowards(from, to, 10f * Time.deltaTime);
                // Two-second window: times drops by deltaTime, is clamped at 0, and at 0 the eased
                // mode ends and times goes back to 2 for the next room.
                if (times > 0f)
                {
                    times -= Time.deltaTime;
                }
                if (times < 0f)
                {
                    times = 0f;
                }
                if (times == 0f)
                {
                    isSecretRoomOut = false;
                    times = 2f;
                }
            }
            else
            {
                // Normal following copies only the height and keeps the camera's x and z.
                Vector3 position = new Vector3(cameraObject.transform.position.x, cameraY, cameraObject.transform.position.z);
                cameraObject.transform.position = position;
            }
        }
        // Water movement is checked whatever the camera did this frame, so it also runs while the
        // game is inactive.
        if (waterReset)
        {
            AnimWaterReset();
        }
        if (waterContinue)
        {
            AnimWaterContinue();
        }
    }

    /// <summary>
    /// Handles reaching the finish: locks input, freezes the ball, plays the finish animations and
    /// moves the league forward through SetNextLeague.
    /// </summary>
    public void FinishLevel()
    {
        globalManager.Lock(true);
        isFinishZone = true;
        gameInterface.EnableButtonPause(false);
        if (globalManager.GetCurrentQuest() != string.Empty)
        {
            gameInterface.EnableButtonDaily(false);
        }
        GameObject waterGlow = GameObject.Find("water_glow_main");
        // Requires an object named water_glow_main with an Animator in the level; Find returns
        // null otherwise.
        waterGlow.GetComponent<Animator>().SetTrigger("hide");
        GameObject ballObject = GameObject.Find("ball_" + currentSkinLoad);
        // Both ball bodies become kinematic and both colliders are turned off, so physics and
        // collisions cannot move the ball while the animations carry it.
        ballObject.GetComponent<Rigidbody2D>().isKinematic = true;
        ballObject.GetComponent<Ball>().ballBottomRigidbody.isKinematic = true;
        ballObject.GetComponent<PolygonCollider2D>().enabled = false;
        ballObject.GetComponentInChildren<PolygonCollider2D>().enabled = false;
        cameraObject.GetComponent<Animator>().SetBool("isSize", true);
        cameraObject.GetComponent<Animator>().SetBool("isStatic", false);
        // The finish board is optional; without one the ball just stays frozen in place. With one,
        // the ball becomes its child so the board's "isFly" animation carries it, and the board's
        // parent plays its parallax and leaf animations.
        boardFinalBall = GameObject.Find("board_final_ball");
        if (boardFinalBall != null)
        {
            ballObject.transform.SetParent(boardFinalBall.transform);
            boardFinalBall.GetComponent<Animator>().SetBool("isFly", true);
            boardFinalBall.GetComponent<Animator>().SetBool("isStatic", false);
            boardFinalBall.transform.parent.gameObject.GetComponent<Animator>().SetBool("parallax", true);
            boardFinalBall.transform.parent.gameObject.GetComponent<Animator>().SetBool("static", false);
            boardFinalBall.transform.parent.gameObject.GetComponent<BlockEnd>().boardBackLeafLeft.GetComponent<Animator>().SetTrigger("show");
            boardFinalBall.transform.parent.gameObject.GetComponent<BlockEnd>().boardBackLeafRight.GetComponent<Animator>().SetTrigger("show");
        }
        gameInterface.SetStateTopPanel(state: false);
        // SetNextLeague also clears best height and retries, so a finish always starts the next
        // league from zero.
        SetNextLeague();
    }

    /// <summary>
    /// Hides the ball and parks it in the tutorial's ball shell.
    /// </summary>
    public void FinishLevelResetBall()
    {
        ball.GetComponentInChildren<SpriteRenderer>().enabled = false;
        ball.GetComponent<Animator>().SetTrigger("static");
        // Local position is zeroed first; reparenting with worldPositionStays false keeps that
        // local zero, which puts the ball at the shell's origin.
        ball.transform.localPosition = Vector3.zero;
        ball.transform.SetParent(GetComponent<Tutorial>().tutorialBallShell.transform, worldPositionStays: false);
        SpriteRenderer[] componentsInChildren = ball.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spriteRenderer in componentsInChildren)
        {
            spriteRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Starts a restart: fixes the camera's return speed, returns the ball to its spawn point and
    /// lets AnimCameraReset finish the job over the next frames.
    /// </summary>
    public void RestartLevel()
    {
        // The step grows with the camera height, so the trip back takes about the same number of
        // frames from any height up to 300. For example, at 60 fps (deltaTime about 0.0167) a
        // height of 120 gives a step of about 2 per frame, so roughly 60 frames; heights above 300
        // use the step for 300 and take longer.
        float cameraHeight = cameraObject.transform.localPosition.y;
        if (cameraHeight > 300f)
        {
            cameraHeight = 300f;
        }
        timeReset = Time.deltaTime * cameraHeight;
        isBallStatic = true;
        // The new flight waits for its first tap (a win restarts with no burst to clear this).
        isStartClick = false;
        LoadSkin();
        // Once set, Update stops following the ball and runs AnimCameraReset instead, and the back
        // key is ignored until it ends.
        cameraReset = true;
    }

    /// <summary>
    /// Shows the burst ball again after a continue: sprites and colliders back on, the "show"
    /// animation, and the continue effect attached to the ball.
    /// </summary>
    public void ContinueLevel()
    {
        GameObject ballObject = GameObject.Find("ball_" + currentSkinLoad);
        SpriteRenderer[] componentsInChildren = ballObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spriteRenderer in componentsInChildren)
        {
            spriteRenderer.enabled = true;
        }
        ballObject.GetComponent<PolygonCollider2D>().enabled = true;
        ballObject.GetComponentInChildren<PolygonCollider2D>().enabled = true;
        ballObject.GetComponent<Animator>().SetTrigger("show");
        // The continue effect is reparented to the ball so it follows it, with its rotation reset
        // to zero and scale set to 1.4.
        fxExplosionGroup.GetComponent<FxExplosionGroup>().fxContinue.transform.SetParent(ballObject.transform);
        fxExplosionGroup.GetComponent<FxExplosionGroup>().fxContinue.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        fxExplosionGroup.GetComponent<FxExplosionGroup>().fxContinue.transform.localScale = new Vector2(1.4f, 1.4f);
        componentsInChildren = fxExplosionGroup.GetComponent<FxExplosionGroup>().fxContinue.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spriteRenderer in componentsInChildren)
        {
            spriteRenderer.enabled = true;
        }
        fxExplosionGroup.GetComponent<FxExplosionGroup>().fxContinue.SetActive(value: true);
        fxExplosionGroup.GetComponent<FxExplosionGroup>().fxContinue.GetComponent<Animator>().SetTrigger("show");
    }

    /// <summary>
    /// First of four secret-room steps, always in this order: into the room, arrival, back to the
    /// game, arrival. It stores the three boards that the later steps use, locks input and hands
    /// the ball to the carrier board's animation.
    /// </summary>
    public void BallMoveToSecretRoom(string direction, GameObject boardInputRoom, GameObject boardOutputRoom, GameObject boardBallMove)
    {
        this.boardInputRoom = boardInputRoom;
        this.boardOutputRoom = boardOutputRoom;
        this.boardBallMove = boardBallMove;
        globalManager.Lock(true);
        // The entry board's collider stays off until BallMoveToGameEnd, so the ball cannot trigger
        // the entry again while it is inside or on its way out.
        boardInputRoom.GetComponent<BoxCollider2D>().enabled = false;
        isGameInSecretroom = true;
        isAnimSecretroomRun = true;
        GameObject ballObject = GameObject.Find("ball_" + currentSkinLoad);
        ballObject.GetComponent<Rigidbody2D>().isKinematic = true;
        ballObject.GetComponent<Ball>().ballBottomRigidbody.isKinematic = true;
        ballObject.transform.SetParent(boardBallMove.transform);
        // Trigger names are built from the direction, for example "left_input" for direction
        // "left"; the carrier's Animator needs a trigger with that name.
        boardBallMove.GetComponent<Animator>().SetTrigger(direction + "_input");
        // The top info panel is hidden while the ball is in the room and shown again by
        // BallMoveToGameEnd.
        gameInterface.topPanelGroup.GetComponent<TopPanelGroup>().topPanelInfo.SetActive(value: false);
    }

    /// <summary>
    /// Arrival in the room: physics back on, the exit board's collider armed and input unlocked.
    /// The ball stays parented to the carrier board.
    /// </summary>
    public void BallMoveToSecretRoomEnd(string direction)
    {
        GameObject ballObject = GameObject.Find("ball_" + currentSkinLoad);
        ballObject.GetComponent<Rigidbody2D>().isKinematic = false;
        ballObject.GetComponent<Ball>().ballBottomRigidbody.isKinematic = false;
        boardOutputRoom.GetComponent<BoxCollider2D>().enabled = true;
        globalManager.Lock(false);
        isAnimSecretroomRun = false;
    }

    /// <summary>
    /// Starts the way out: locks input, freezes the ball and turns the exit collider off before the
    /// "_input_game" animation, so it only fires once.
    /// </summary>
    public void BallMoveToGame(string direction)
    {
        globalManager.Lock(true);
        GameObject ballObject = GameObject.Find("ball_" + currentSkinLoad);
        ballObject.GetComponent<Rigidbody2D>().isKinematic = true;
        ballObject.GetComponent<Ball>().ballBottomRigidbody.isKinematic = true;
        boardOutputRoom.GetComponent<BoxCollider2D>().enabled = false;
        boardBallMove.GetComponent<Animator>().SetTrigger(direction + "_input_game");
        isAnimSecretroomRun = true;
    }

    /// <summary>
    /// Arrival back in the game: the ball returns under game_root_object with physics on, the
    /// camera starts its two-second eased follow, the entry board is armed again and input is
    /// unlocked.
    /// </summary>
    public void BallMoveToGameEnd(string direction)
    {
        GameObject ballObject = GameObject.Find("ball_" + currentSkinLoad);
        ballObject.GetComponent<Rigidbody2D>().isKinematic = false;
        ballObject.GetComponent<Ball>().ballBottomRigidbody.isKinematic = false;
        ballObject.transform.SetParent(GameObject.Find("game_root_object").transform);
        isGameInSecretroom = false;
        isSecretRoomOut = true;
        boardInputRoom.GetComponent<BoxCollider2D>().enabled = true;
        gameInterface.topPanelGroup.GetComponent<TopPanelGroup>().topPanelInfo.SetActive(value: true);
        globalManager.Lock(false);
        isAnimSecretroomRun = false;
    }

    /// <summary>
    /// Ball height measured from the spawn level: adding 5.5 cancels the spawn point's y of -5.5,
    /// so a ball at the spawn height of a root at the origin reads 0.
    /// </summary>
    public float GetBallHeight()
    {
        return GameObject.Find("ball_" + currentSkinLoad).transform.position.y + 5.5f;
    }

    /// <summary>
    /// Handles a burst: records height, analytics and retries, freezes and hides the ball, plays
    /// the effect, sound and vibration, and updates death counters. BoomBallAnimEnd then builds the
    /// window queue.
    /// </summary>
    public void BoomBall(string typeCollider)
    {
        float ballHeight = GetBallHeight();
        // Convert.ToInt16 rounds to the nearest integer, with halves going to the even one, and
        // throws if the height is outside the short range; for example 12.6 gives 13, and a height
        // below 0 is stored as 0.
        currentHeight = Convert.ToInt16(ballHeight);
        if (currentHeight < 0)
        {
            currentHeight = 0;
        }
        // The unclamped rounded height is kept separately for the recording metadata;
        // BoomBallAnimEnd replaces a negative value with 1.
        valueScoreMetaEveryplay = Mathf.RoundToInt(ballHeight);
        string league = globalManager.GetLeague();
        // The block the ball was in when it burst is stored before the analytics event, which
        // reports the same block name.
        globalManager.SetFailBlock(currentBlock);
        AnalyticsDataFail(typeCollider, league, currentHeight, currentBlock);
        UnityEngine.Debug.Log("[BoomBall] typeCollider " + typeCollider);
        isBallBoom = true;
        isGameActive = false;
        isStartClick = false;
        // From here, input stays locked until whichever window follows unlocks it.
        globalManager.Lock(true);
        ball.GetComponent<Rigidbody2D>().isKinematic = true;
        ball.GetComponent<Ball>().ballBottomRigidbody.isKinematic = true;
        ball.GetComponent<PolygonCollider2D>().enabled = false;
        ball.GetComponentInChildren<PolygonCollider2D>().enabled = false;
        ball.GetComponentInChildren<SpriteRenderer>().enabled = false;
        ball.GetComponent<Animator>().SetTrigger("static");
        UnityEngine.Debug.Log("[BoomBall] 1");
        SpriteRenderer[] componentsInChildren = ball.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spriteRenderer in componentsInChildren)
        {
            spriteRenderer.enabled = false;
        }
        UnityEngine.Debug.Log("[BoomBall] 2");
        // The effect is the first entry whose name contains the ball's object name, so each skin
        // needs its own entry named that way; empty slots are skipped.
        GameObject[] fxGroup = fxExplosionGroup.GetComponent<FxExplosionGroup>().fxGroup;
        for (int j = 0; j < fxGroup.Length; j++)
        {
            if (fxGroup[j] != null && fxGroup[j].name.Contains(ball.name))
            {
                fxExplosion = fxGroup[j];
                UnityEngine.Debug.Log("[BoomBall] fxExplosion " + fxExplosion.name);
                break;
            }
        }
        // A missing effect only logs a warning; the rest of the burst still runs.
        if (fxExplosion != null)
        {
            UnityEngine.Debug.Log("[BoomBall] 4");
            fxExplosion.transform.position = ball.transform.position;
            fxExplosion.transform.eulerAngles = ball.transform.eulerAngles;
            UnityEngine.Debug.Log("[BoomBall] 5");
            fxExplosion.GetComponent<Animator>().SetTrigger("start");
        }
        else
        {
            UnityEngine.Debug.LogWarning("fx explosion not found");
        }
        UnityEngine.Debug.Log("[BoomBall] 6");
        audioController.PlayAudio("clipBallBoom", "sfx", false, null);
        Handheld.Vibrate();
        gameInterface.EnableButtonPause(value: false);
        if (globalManager.GetCurrentQuest() != string.Empty)
        {
            gameInterface.EnableButtonDaily(value: false);
        }
        // Retries grow by one on every burst, including guest sessions.
        int retries = globalManager.GetRetries() + 1;
        globalManager.SetRetries(retries);
        // A new best height is stored and sent to the server only outside guest sessions, and only
        // when it is strictly higher than the stored best.
        if (settings.GetTypeSession() != "guest" && currentHeight > globalManager.GetBestHeight())
        {
            globalManager.SetBestHeight(currentHeight);
            globalManager.GetComponent<RequestsController>().ServerSaveData();
        }
        gameInterface.SaveResult();
        // The fish objects are optional in a level; when present, the small fish stops springing
        // and the fish collider is turned off.
        fishSmall = GameObject.Find("fish_small_group");
        if (fishSmall != null)
        {
            fishSmall = GameObject.Find("fish_small_group");
            fishSmall.GetComponent<Animator>().SetBool("isSpring", false);
        }
        fishCollider = GameObject.Find("fish_collider");
        if (fishCollider != null)
        {
            fishCollider = GameObject.Find("fish_collider");
            fishCollider.GetComponent<BoxCollider2D>().enabled = false;
        }
        // The tutorial death counter is saved, while deathSession counts bursts in GlobalManager;
        // BoomBallAnimEnd uses deathSession to time interstitials.
        int countDeath = globalManager.GetTutorialCountDeath();
        countDeath++;
        globalManager.SetTutorialCountDeath(countDeath);
        UnityEngine.Debug.Log("tempDeath = " + countDeath);
        globalManager.deathSession++;
    }

    /// <summary>
    /// Runs after the burst animation: ends any recording, puts the follow-up windows in the
    /// ten-slot queue in order, opens the first one and sometimes shows an interstitial.
    /// </summary>
    public void BoomBallAnimEnd()
    {
        if (settings.GetIsRecordOn() == 1)
        {
            // A negative height is stored as 1 so the metadata value is never below zero.
            if (valueScoreMetaEveryplay < 0f)
            {
                valueScoreMetaEveryplay = 1f;
            }
            isExistVideoStream = true;
            Everyplay.SetMetadata("height", valueScoreMetaEveryplay);
            globalManager.GetComponent<EveryplayController>().EveryplayStopRecording();
        }
        // A just-completed daily quest puts window_daily first: into an empty head slot directly,
        // otherwise ahead of the windows already queued.
        if (gameInterface.windowDaily.GetComponent<WindowDaily>().CheckDailyQuestCompleted())
        {
            if (globalManager.queueWindowName[0] == string.Empty)
            {
                globalManager.queueWindowName[0] = "window_daily";
                globalManager.queueLastActiveWindowName = "window_daily";
            }
            else
            {
                string shifted = globalManager.queueWindowName[0];
                globalManager.queueWindowName[0] = "window_daily";
                // Puts window_daily at the head of the ten-slot queue and pushes the others back
                // one slot, each read before it is overwritten. Slot 9 receives the former slot 8.
                for (int i = 1; i < 9; i++)
                {
                    string next = globalManager.queueWindowName[i];
                    globalManager.queueWindowName[i] = shifted;
                    shifted = next;
                }
                globalManager.queueWindowName[9] = shifted;
            }
            gameInterface.windowDaily.GetComponent<WindowDaily>().SetParametersDoneDailyQuestWindow();
        }
        // The continue offer goes into the first empty slot only while the single continue has not
        // been used; with no empty slot it is not queued.
        if (!globalManager.GetIsContinueOneUse())
        {
            for (int j = 0; j < 10; j++)
            {
                if (globalManager.queueWindowName[j] == string.Empty)
                {
                    globalManager.queueWindowName[j] = "window_continue";
                    break;
                }
            }
        }
        // When slot 0 holds a league-up window, the losing window is not added. Otherwise it goes
        // into the first empty slot, unless window_losing already appears before that slot.
        if (!globalManager.queueWindowName[0].Contains("league_up"))
        {
            for (int k = 0; k < 10; k++)
            {
                if (globalManager.queueWindowName[k] == "window_losing")
                {
                    break;
                }
                if (globalManager.queueWindowName[k] == string.Empty)
                {
                    globalManager.queueWindowName[k] = "window_losing";
                    break;
                }
            }
        }
        // The interface opens windows from the queue that was just built.
        gameInterface.CheckQueueWindows();
        // deathSession is raised once per burst in BoomBall, so every third burst (3, 6, 9, ...)
        // brings an interstitial.
        if (globalManager.deathSession % 3 == 0)
        {
            UnityEngine.Debug.Log("show_fullscreen_ads");
            globalManager.GetComponent<RewardsAds>().ShowInterstitial();
        }
    }

    /// <summary>
    /// Hides the burst effect that BoomBall last chose; fxExplosion is null until a burst has found
    /// one.
    /// </summary>
    private void DelayFxExplosionDisable()
    {
        fxExplosion.SetActive(value: false);
    }

    /// <summary>
    /// Sends one DevToDev custom event per burst with its cause, league, clamped height and block
    /// name.
    /// </summary>
    private void AnalyticsDataFail(string cause_fail, string league_name, int height, string name_block)
    {
        CustomEventParams eventParams = new CustomEventParams();
        eventParams.AddParam("cause_fail", cause_fail);
        eventParams.AddParam("league_name", league_name);
        eventParams.AddParam("height", height);
        eventParams.AddParam("block_name", name_block);
        DevToDev.Analytics.CustomEvent("CustomEventBalloonBurst", eventParams);
        UnityEngine.Debug.Log("CUSTOM DEBUG CustomEventBalloonBurst height " + height);
    }

    /// <summary>
    /// Crystal gain event; type_get labels the source, such as "dailyquest_completed" or
    /// "earn_ads".
    /// </summary>
    public void AnalyticsDataGetCrystal(string type_get, int get_count)
    {
        CustomEventParams eventParams = new CustomEventParams();
        eventParams.AddParam("type_get", type_get);
        eventParams.AddParam("get_count", get_count);
        DevToDev.Analytics.CustomEvent("CustomEventGetCrystal", eventParams);
    }

    /// <summary>
    /// Crystal spending event, labelled the same way by type_use.
    /// </summary>
    public void AnalyticsDataUseCrystal(string type_use, int use_count)
    {
        CustomEventParams eventParams = new CustomEventParams();
        eventParams.AddParam("type_use", type_use);
        eventParams.AddParam("use_count", use_count);
        DevToDev.Analytics.CustomEvent("CustomEventUseCrystal", eventParams);
    }

    /// <summary>
    /// Freezes and hides the ball like a burst, but records no height, retries or effects.
    /// </summary>
    public void BallStateRestart()
    {
        ball.GetComponent<Rigidbody2D>().isKinematic = true;
        ball.GetComponent<Ball>().ballBottomRigidbody.isKinematic = true;
        ball.GetComponent<PolygonCollider2D>().enabled = false;
        ball.GetComponentInChildren<PolygonCollider2D>().enabled = false;
        ball.GetComponentInChildren<SpriteRenderer>().enabled = false;
        ball.GetComponent<Animator>().SetTrigger("static");
        SpriteRenderer[] componentsInChildren = ball.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spriteRenderer in componentsInChildren)
        {
            spriteRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Freezes play for the pause window, keeping four times the current velocity in ballSaveState
    /// for GamePauseOffEnd.
    /// </summary>
    public void GamePauseOn()
    {
        isGameActive = false;
        isBallStatic = true;
        ballSaveState = 4f * ball.GetComponent<Rigidbody2D>().velocity;
        ball.GetComponent<Rigidbody2D>().isKinematic = true;
        ball.GetComponent<Ball>().ballBottomRigidbody.isKinematic = true;
    }

    /// <summary>
    /// Only locks input and marks the pause window as resuming; GamePauseOffEnd, not this method,
    /// turns physics back on and unlocks.
    /// </summary>
    public void GamePauseOff()
    {
        globalManager.Lock(true);
        gameInterface.windowPause.GetComponent<WindowPause>().isStartPause = true;
    }

    /// <summary>
    /// Resumes the flight after a pause or the exit dialog: clears the pause flags, unlocks input
    /// and pushes the ball with the stored vector as a one-frame force.
    /// </summary>
    public void GamePauseOffEnd()
    {
        UnityEngine.Debug.Log("[GamePauseOffEnd]");
        isGamePause = false;
        isGameActive = true;
        isBallStatic = false;
        globalManager.Lock(false);
        ball.GetComponent<Rigidbody2D>().isKinematic = false;
        ball.GetComponent<Ball>().ballBottomRigidbody.isKinematic = false;
        // ballSaveState is not cleared here, so this line reapplies whatever was stored when play
        // was last frozen.
        ball.GetComponent<Rigidbody2D>().AddForce(ballSaveState);
    }

    /// <summary>
    /// Resumes play after the daily window without touching physics or isBallStatic, so the ball
    /// keeps the state it already had.
    /// </summary>
    public void GamePauseOffEndForDailyWindow()
    {
        isGamePause = false;
        isGameActive = true;
        globalManager.Lock(false);
        UnityEngine.Debug.Log("[GamePauseOffEndForDailyWindow]");
    }

    /// <summary>
    /// Despite the name, keeps the same ball object: it moves it back under the root at the spawn
    /// point and scales it to zero, which hides it until AnimCameraReset replaces it.
    /// </summary>
    public void LoadSkin()
    {
        Quaternion rotation = new Quaternion(0f, 0f, 0f, 0f);
        Vector3 spawnPosition = new Vector3(3.5f, -5.5f, -3.6f);

        ball.transform.SetParent(GameObject.Find("game_root_object").transform);

        ball.transform.localPosition = spawnPosition;
        ball.transform.localRotation = rotation;
        ball.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Moves the camera a fixed step toward the origin each frame; on arrival it replaces the ball
    /// with a fresh one and restarts the level blocks.
    /// </summary>
    private void AnimCameraReset()
    {
        cameraObject.transform.localPosition = Vector3.MoveTowards(cameraObject.transform.localPosition, Vector3.zero, timeReset);
        // MoveTowards lands exactly on its target once the distance is within one step, so this
        // exact comparison is reached; a timeReset of 0 would never move the camera.
        if (cameraObject.transform.localPosition.y == 0f)
        {
            cameraReset = false;
            cameraObject.transform.localPosition = Vector3.zero;
            isGameActive = true;
            // The old ball is destroyed and InitBall spawns a new one, which may have a different
            // random skin, so anything that held the old ball must find it again.
            Destroy(ball);
            InitBall();
            SpriteRenderer[] componentsInChildren = ball.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer spriteRenderer in componentsInChildren)
            {
                spriteRenderer.enabled = true;
            }
            ball.GetComponent<PolygonCollider2D>().enabled = true;
            ball.GetComponentInChildren<PolygonCollider2D>().enabled = true;
            ball.GetComponent<Animator>().SetTrigger("show");
            if (boardFinalBall != null)
            {
                boardFinalBall.transform.parent.gameObject.GetComponent<Animator>().SetBool("static", true);
                boardFinalBall.transform.parent.gameObject.GetComponent<Animator>().SetBool("parallax", false);
            }
            // The Block component on this same object rebuilds the level for the restart.
            GetComponent<Block>().EnableBlock(isRestart: true);
        }
    }

    /// <summary>
    /// Eases the water back to resetWaterPos each frame by 2·deltaTime of the remaining distance,
    /// about 3% per frame at 60 fps.
    /// </summary>
    private void AnimWaterReset()
    {
        if (waterGroup.transform.localPosition.y > 1f)
        {
            waterGroup.transform.localPosition = Vector3.Lerp(waterGroup.transform.localPosition, resetWaterPos, 2f * Time.deltaTime);
        }
        else
        {
            waterGroup.transform.localPosition = Vector3.Lerp(waterGroup.transform.localPosition, resetWaterPos, 2f * Time.deltaTime);
        }
        // Lerp never lands exactly on the target, so this ends once y rounds to -16, that is
        // within about half a unit, and then snaps the water into place.
        if (Mathf.Round(waterGroup.transform.localPosition.y) == resetWaterPos.y)
        {
            waterReset = false;
            waterGroup.transform.localPosition = resetWaterPos;
        }
    }

    /// <summary>
    /// Moves the water toward continueWaterPos at 2 units per second.
    /// </summary>
    private void AnimWaterContinue()
    {
        waterGroup.transform.localPosition = Vector3.MoveTowards(waterGroup.transform.localPosition, continueWaterPos, 2f * Time.deltaTime);
        // Both sides are rounded, so this ends once the water is within about half a unit of the
        // target's rounded y, then snaps it exactly.
        if (Mathf.Round(waterGroup.transform.localPosition.y) == Mathf.Round(continueWaterPos.y))
        {
            waterContinue = false;
            waterGroup.transform.localPosition = continueWaterPos;
        }
    }

    /// <summary>
    /// Moves the stored rewards value one step through rewardsValueArray. 0 means unset and becomes
    /// the first entry; any other value is replaced by the entry after its first match, and the
    /// last entry stays. For example 0 → 100, then 100 → 30, then 30 → 75. A value not in the table
    /// is left as it is.
    /// </summary>
    public void SelectRewardsValue()
    {
        int currentRewardsValue = globalManager.GetCurrentRewardsValue();
        for (int i = 0; i < rewardsValueArray.Length; i++)
        {
            if (currentRewardsValue != 0)
            {
                if (currentRewardsValue == rewardsValueArray[i])
                {
                    int nextValue = ((i != rewardsValueArray.Length - 1) ? rewardsValueArray[i + 1] : rewardsValueArray[i]);
                    globalManager.SetCurrentRewardsValue(nextValue);
                    break;
                }
                continue;
            }
            currentRewardsValue = rewardsValueArray[0];
            globalManager.SetCurrentRewardsValue(currentRewardsValue);
            break;
        }
    }

    /// <summary>
    /// Same stepping over rewardsEarnValueArray: 0 → 100, 100 → 40, ... 10 → 5, and 5 stays 5.
    /// DelayRewardedVideoCompleted calls this before reading the value, so the first bonus pays
    /// 100.
    /// </summary>
    private void SelectRewardsEarnValue()
    {
        int currentRewardsEarnValue = globalManager.GetCurrentRewardsEarnValue();
        for (int i = 0; i < rewardsEarnValueArray.Length; i++)
        {
            if (currentRewardsEarnValue != 0)
            {
                if (currentRewardsEarnValue == rewardsEarnValueArray[i])
                {
                    int nextValue = ((i != rewardsEarnValueArray.Length - 1) ? rewardsEarnValueArray[i + 1] : rewardsEarnValueArray[i]);
                    globalManager.SetCurrentRewardsEarnValue(nextValue);
                    break;
                }
                continue;
            }
            currentRewardsEarnValue = rewardsEarnValueArray[0];
            globalManager.SetCurrentRewardsEarnValue(currentRewardsEarnValue);
            break;
        }
    }

    public void SetPriceBox()
    {
        globalManager.SetCurrentPriceBox(priceBox);
    }

    /// <summary>
    /// Same stepping over timeLockArray: 0 becomes 600, each stored entry moves to the next, 82800
    /// stays, and a value not in the table is left as it is.
    /// </summary>
    public void SelectTimeLock()
    {
        int currentTimeLock = globalManager.GetCurrentTimeLock();
        for (int i = 0; i < timeLockArray.Length; i++)
        {
            if (currentTimeLock != 0)
            {
                if (currentTimeLock == timeLockArray[i])
                {
                    int nextValue = ((i != timeLockArray.Length - 1) ? timeLockArray[i + 1] : timeLockArray[i]);
                    globalManager.SetCurrentTimeLock(nextValue);
                    break;
                }
                continue;
            }
            currentTimeLock = timeLockArray[0];
            globalManager.SetCurrentTimeLock(currentTimeLock);
            break;
        }
    }

    /// <summary>
    /// Adds a daily-quest reward to the coin count, updates the coin label, saves with
    /// SaveResult(0) and logs the gain.
    /// </summary>
    public void AddCoinsAfterDailyQuest(int value)
    {
        UnityEngine.Debug.Log("[AddCoinsAfterDailyQuest]");
        int coinsCount = globalManager.GetCoinsCount();
        coinsCount += value;
        gameInterface.coinsCount.GetComponent<Text>().text = coinsCount.ToString();
        globalManager.SetCoinsCount(coinsCount);
        globalManager.SaveResult(0);
        AnalyticsDataGetCrystal("dailyquest_completed", value);
    }

    /// <summary>
    /// Schedules local notification 1 to fire after the given number of seconds, with the product
    /// name as its title. The text comes from the localization table for "crystals" or "quest"; any
    /// other type sends an empty text.
    /// </summary>
    public void SendNotification(string typeNotification, DateTime datetimeWhenyouwantittofire, int seconds)
    {
        string message = string.Empty;
        if (typeNotification == "crystals")
        {
            message = GetComponent<GameXmlParser>().GetRowText("str_notification_crystals");
        }
        else if (typeNotification == "quest")
        {
            message = GetComponent<GameXmlParser>().GetRowText("str_notification_daily_quest");
        }
        LocalNotification.SendNotification(1, seconds, Application.productName, message);
    }

    /// <summary>
    /// Shows the waiting window for a Facebook login in the place named by window. Only the
    /// losing-window branch locks input here; an unknown place or a missing scene object only logs
    /// a warning.
    /// </summary>
    public void IFbLoginManual(string window)
    {
        UnityEngine.Debug.Log("[ImplementFBLoginManual]");
        if (window == "window_auth")
        {
            GameObject windowLeagues = GameObject.Find("window_leagues");
            if (windowLeagues != null)
            {
                windowLeagues.GetComponent<WindowLeagues>().windowAuth.GetComponent<Animator>().SetTrigger("static");
                windowLeagues.GetComponent<WindowLeagues>().windowWaiting.SetActive(value: true);
                // typeWaiting is set before the text lookup because it forms the key, here
                // "str_window_waiting_auth_fb".
                typeWaiting = "auth_fb";
                string rowText = GetComponent<GameXmlParser>().GetRowText("str_window_waiting_" + typeWaiting);
                windowLeagues.GetComponent<WindowLeagues>().windowWaiting.GetComponent<WindowWaiting>().SetParams(rowText);
                windowLeagues.GetComponent<WindowLeagues>().windowWaiting.GetComponent<Animator>().SetTrigger("show");
            }
            else
            {
                UnityEngine.Debug.LogWarning("[ImplementFBLoginManual] Unknown location. CHECK! windowLeagues not initialize!");
            }
        }
        else if (window == "window_losing")
        {
            globalManager.Lock(true);
            gameInterface.windowWaiting.SetActive(value: true);
            typeWaiting = "auth_fb";
            string rowText = GetComponent<GameXmlParser>().GetRowText("str_window_waiting_" + typeWaiting);
            gameInterface.windowWaiting.GetComponent<WindowWaiting>().SetParams(rowText);
            gameInterface.windowWaiting.GetComponent<Animator>().SetTrigger("show");
        }
        else if (window == "window_settings")
        {
            GameObject windowSettings = GameObject.Find("window_settings");
            if (windowSettings != null)
            {
                windowSettings.GetComponent<WindowSettings>().windowWaiting.SetActive(value: true);
                typeWaiting = "auth_fb";
                string rowText = GetComponent<GameXmlParser>().GetRowText("str_window_waiting_" + typeWaiting);
                windowSettings.GetComponent<WindowSettings>().windowWaiting.GetComponent<WindowWaiting>().SetParams(rowText);
                windowSettings.GetComponent<WindowSettings>().windowWaiting.GetComponent<Animator>().SetTrigger("show");
            }
            else
            {
                UnityEngine.Debug.LogWarning("[ImplementFBLoginManual] Unknown location. CHECK! windowSettings not initialize!");
            }
        }
    }

    /// <summary>
    /// Vk version of IFbLoginManual. Unlike the Facebook one, it locks input first, whatever the
    /// place, even when the window is then not found.
    /// </summary>
    public void IVkLoginManual(string window)
    {
        UnityEngine.Debug.Log("[ImplementVKLoginManual]");
        globalManager.Lock(true);
        if (window == "window_auth")
        {
            GameObject windowLeagues = GameObject.Find("window_leagues");
            if (windowLeagues != null)
            {
                windowLeagues.GetComponent<WindowLeagues>().windowAuth.GetComponent<Animator>().SetTrigger("static");
                windowLeagues.GetComponent<WindowLeagues>().windowWaiting.SetActive(value: true);
                typeWaiting = "auth_vk";
                string rowText = GetComponent<GameXmlParser>().GetRowText("str_window_waiting_" + typeWaiting);
                windowLeagues.GetComponent<WindowLeagues>().windowWaiting.GetComponent<WindowWaiting>().SetParams(rowText);
                windowLeagues.GetComponent<WindowLeagues>().windowWaiting.GetComponent<Animator>().SetTrigger("show");
            }
            else
            {
                UnityEngine.Debug.LogWarning("[ImplementFBLoginManual] Unknown location. CHECK! windowLeagues not initialize!");
            }
        }
        else if (window == "window_losing")
        {
            gameInterface.windowWaiting.SetActive(value: true);
            typeWaiting = "auth_vk";
            string rowText = GetComponent<GameXmlParser>().GetRowText("str_window_waiting_" + typeWaiting);
            gameInterface.windowWaiting.GetComponent<WindowWaiting>().SetParams(rowText);
            gameInterface.windowWaiting.GetComponent<Animator>().SetTrigger("show");
        }
        else if (window == "window_settings")
        {
            GameObject windowSettings = GameObject.Find("window_settings");
            if (windowSettings != null)
            {
                windowSettings.GetComponent<WindowSettings>().windowWaiting.SetActive(value: true);
                typeWaiting = "auth_vk";
                string rowText = GetComponent<GameXmlParser>().GetRowText("str_window_waiting_" + typeWaiting);
                windowSettings.GetComponent<WindowSettings>().windowWaiting.GetComponent<WindowWaiting>().SetParams(rowText);
                windowSettings.GetComponent<WindowSettings>().windowWaiting.GetComponent<Animator>().SetTrigger("show");
            }
            else
            {
                UnityEngine.Debug.LogWarning("[ImplementFBLoginManual] Unknown location. CHECK! windowSettings not initialize!");
            }
        }
    }

    /// <summary>
    /// Ends a login wait: locks input, asks the requests controller to reload authorization and
    /// hides the waiting window for the current scene.
    /// </summary>
    public void WindowWaitingAuthHide()
    {
        globalManager.Lock(true);
        globalManager.GetComponent<RequestsController>().AuthReload();
        if (SceneManagement.GetActiveScene().name.Contains("level"))
        {
            gameInterface.windowWaiting.GetComponent<Animator>().SetTrigger("hide");
        }
        else if (SceneManagement.GetActiveScene().name.Contains("settings"))
        {
            GameObject windowSettings = GameObject.Find("window_settings");
            if (windowSettings != null)
            {
                windowSettings.GetComponent<WindowSettings>().WindowWaitingHide();
            }
        }
        else if (SceneManagement.GetActiveScene().name.Contains("leagues"))
        {
            GameObject windowLeagues = GameObject.Find("window_leagues");
            if (windowLeagues != null)
            {
                windowLeagues.GetComponent<WindowLeagues>().HideWindowAuth();
            }
        }
    }

    public void WindowLosingListPlayerEnable()
    {
        gameInterface.WindowLosingListPlayerEnable();
    }

    /// <summary>
    /// Moves the buffered player list into GlobalManager's storage, then has the current scene's
    /// window redraw from it: the leagues top list, the losing window's list, or the settings
    /// player info.
    /// </summary>
    public void ImplementProcessTopList()
    {
        globalManager.SetPlayersStorageFromBuffer();
        if (SceneManagement.GetActiveScene().name.Contains("leagues"))
        {
            GameObject windowLeagues = GameObject.Find("window_leagues");
            if (windowLeagues != null)
            {
                UnityEngine.Debug.Log("[CheckStatusLoadTexture] удачная загрузка текстур");
                windowLeagues.GetComponent<WindowLeagues>().ProcessTopList();
            }
        }
        else if (SceneManagement.GetActiveScene().name.Contains("level"))
        {
            UnityEngine.Debug.Log("[CheckStatusLoadTexture] удачная загрузка текстур");
            gameInterface.windowLosing.GetComponent<WindowLosing>().ProcessTopList();
        }
        else if (SceneManagement.GetActiveScene().name.Contains("settings"))
        {
            GameObject windowSettings = GameObject.Find("window_settings");
            if (windowSettings != null)
            {
                UnityEngine.Debug.Log("[CheckStatusLoadTexture] удачная загрузка текстур");
                windowSettings.GetComponent<WindowSettings>().ProcessInfoPlayer();
            }
        }
    }

    /// <summary>
    /// Result of a login attempt. "good" clears the failure type and changes nothing else; any
    /// other status records typeSession plus "connect" (for example "fbconnect") and closes the
    /// waiting window of the current scene.
    /// </summary>
    public void IAuthCallback(string typeSession, string statusConnect)
    {
        if (statusConnect == "good")
        {
            globalManager.typeConnectionFailed = string.Empty;
            return;
        }
        globalManager.Lock(true);
        globalManager.typeConnectionFailed = typeSession + "connect";
        if (SceneManagement.GetActiveScene().name.Contains("login"))
        {
            GameObject loginInterface = GameObject.Find("login_interface");
            if (loginInterface != null)
            {
                // On the login screen the lock stays on while the waiting window plays its hide
                // animation, and is released at once when no waiting window is open.
                if (loginInterface.GetComponent<Login>().windowWaiting.activeSelf)
                {
                    globalManager.Lock(true);
                    loginInterface.GetComponent<Login>().windowWaiting.GetComponent<Animator>().SetTrigger("hide");
                }
                else
                {
                    globalManager.Lock(false);
                }
            }
            else
            {
                UnityEngine.Debug.LogError("not fount object 'loginInterface' ");
            }
        }
        else if (SceneManagement.GetActiveScene().name.Contains("level"))
        {
            gameInterface.windowWaiting.GetComponent<Animator>().SetTrigger("hide");
        }
        else if (SceneManagement.GetActiveScene().name.Contains("leagues"))
        {
            GameObject windowLeagues = GameObject.Find("window_leagues");
            if (windowLeagues != null)
            {
                windowLeagues.GetComponent<WindowLeagues>().windowWaiting.GetComponent<Animator>().SetTrigger("hide");
            }
        }
        else if (SceneManagement.GetActiveScene().name.Contains("settings"))
        {
            GameObject windowSettings = GameObject.Find("window_settings");
            if (windowSettings != null)
            {
                windowSettings.GetComponent<WindowSettings>().windowWaiting.GetComponent<Animator>().SetTrigger("hide");
            }
        }
    }

    /// <summary>
    /// Places the other players' markers on the height scale at their best heights and shows the
    /// local player's icon in the top panel.
    /// </summary>
    public void ProcessRangeList()
    {
        int playersCount = globalManager.dataSocial.Length;
        int markerIndex = 0;
        for (int i = 0; i < playersCount; i++)
        {
            // Markers are filled in order and only for other players. For example, data [A, self,
            // B] puts A on marker 0 and B on marker 1, while the self entry updates the top panel
            // instead.
            if (globalManager.dataSocial[i].userId != globalManager.GetProfileId())
            {
                arrayRangePlayers[markerIndex].SetActive(value: true);
                float bestHeight = globalManager.dataSocial[i].bestHeight;
                arrayRangePlayers[markerIndex].transform.localPosition = new Vector3(0f, bestHeight, 0f);
                Texture2D texPic = globalManager.dataSocial[i].texPic;
                // A downloaded picture becomes a sprite covering the whole texture with a centred
                // pivot; a bot without one uses the losing window's bot picture at its index, if
                // that index is in range and the picture is set.
                if (texPic != null)
                {
                    Rect rect = new Rect(0f, 0f, texPic.width, texPic.height);
                    Vector2 pivot = new Vector2(0.5f, 0.5f);
                    Sprite sprite = Sprite.Create(texPic, rect, pivot);
                    arrayRangePlayers[markerIndex].GetComponent<Image>().sprite = sprite;
                }
                else if (globalManager.dataSocial[i].isBot && globalManager.dataSocial[i].botNumPicture >= 0)
                {
                    int botNumPicture = globalManager.dataSocial[i].botNumPicture;
                    if (gameInterface.windowLosing.GetComponent<WindowLosing>().botPicture != null && gameInterface.windowLosing.GetComponent<WindowLosing>().botPicture.Length > botNumPicture && gameInterface.windowLosing.GetComponent<WindowLosing>().botPicture[botNumPicture] != null)
                    {
                        arrayRangePlayers[markerIndex].GetComponent<Image>().sprite = gameInterface.windowLosing.GetComponent<WindowLosing>().botPicture[botNumPicture];
                    }
                }
                markerIndex++;
            }
            else
            {
                // Moves the height label to x 50 to make room for the player icon shown next to
                // it.
                gameInterface.hightValue.transform.localPosition = new Vector3(50f, gameInterface.hightValue.transform.localPosition.y);
                gameInterface.topPanelPlayerIcon.SetActive(value: true);
                if (globalManager.dataSocial[i].texPic != null)
                {
                    Texture2D texPic = globalManager.dataSocial[i].texPic;
                    Rect rect = new Rect(0f, 0f, texPic.width, texPic.height);
                    Vector2 pivot = new Vector2(0.5f, 0.5f);
                    Sprite sprite = Sprite.Create(texPic, rect, pivot);
                    gameInterface.topPanelPlayerIcon.GetComponent<Image>().sprite = sprite;
                }
            }
        }
    }

    /// <summary>
    /// Facebook sessions share straight away; any other session first opens the post-message window
    /// with input locked.
    /// </summary>
    public void WindowPostmessageShow()
    {
        if (settings.GetTypeSession() == "fb")
        {
            ImplementShare();
        }
        else
        {
            globalManager.Lock(true);
            gameInterface.windowPostmessage.SetActive(value: true);
            gameInterface.windowPostmessage.GetComponent<WindowPostmessage>().WindowPostmessageShow();
        }
    }

    /// <summary>
    /// Starts the post window's hide with input locked.
    /// </summary>
    public void WindowPostmessageHide()
    {
        globalManager.Lock(true);
        gameInterface.windowPostmessage.GetComponent<WindowPostmessage>().WindowPostmessageHide();
    }

    /// <summary>
    /// Shows the "share" waiting window with input locked; vk sessions also force the post window
    /// shut at once, so only the waiting window stays open.
    /// </summary>
    public void ImplementShare()
    {
        globalManager.Lock(true);
        gameInterface.windowWaiting.SetActive(value: true);
        typeWaiting = "share";
        string rowText = GetComponent<GameXmlParser>().GetRowText("str_window_waiting_" + typeWaiting);
        gameInterface.windowWaiting.GetComponent<WindowWaiting>().SetParams(rowText);
        gameInterface.windowWaiting.GetComponent<Animator>().SetTrigger("show");
        if (settings.GetTypeSession() == "vk")
        {
            gameInterface.windowPostmessage.GetComponent<WindowPostmessage>().WindowPostmessageHideForce();
        }
    }

    /// <summary>
    /// Builds the share text from localized rows, filling &lt;param1&gt; with currentHeight and
    /// &lt;param2&gt; with the localized league name. Vk gets the store link added to the text;
    /// Facebook gets it as a separate argument.
    /// </summary>
    public void SharePost()
    {
        string leagueName = GetComponent<GameXmlParser>().GetRowText("str_league_" + globalManager.GetLeague());
        string title = GetComponent<GameXmlParser>().GetRowText("str_post_message_title");
        string text = GetComponent<GameXmlParser>().GetRowText("str_post_message_body");
        text = text.Replace("<param1>", currentHeight.ToString()).Replace("<param2>", leagueName);
        if (settings.GetTypeSession() == "vk")
        {
            text += " \n https://play.google.com/store/apps/details?id=com.ralmera.balloonupgame";
            vkHandler.SharePost(text);
        }
        else
        {
            string downloadLink = "https://play.google.com/store/apps/details?id=com.ralmera.balloonupgame";
            fbHandler.SharePost(title, text, downloadLink);
        }
    }

    /// <summary>
    /// Stores the share result for SharePostStatus and, if the waiting window is open, starts its
    /// hide with input locked.
    /// </summary>
    public void SharePostCallBack(bool isShareMsgDone, string errorMessagePost = "")
    {
        this.isShareMsgDone = isShareMsgDone;
        this.errorMessagePost = errorMessagePost;
        if (gameInterface.windowWaiting.activeSelf)
        {
            globalManager.Lock(true);
            gameInterface.windowWaiting.GetComponent<Animator>().SetTrigger("hide");
        }
    }

    /// <summary>
    /// Shows the share result in the info window: the "good" or "fail" localized body, with a
    /// non-empty error message from the share taking the place of the fail text.
    /// </summary>
    public void SharePostStatus()
    {
        string status = "fail";
        if (isShareMsgDone)
        {
            status = "good";
        }
        string title = GetComponent<GameXmlParser>().GetRowText("str_window_postmessage_title");
        string body = GetComponent<GameXmlParser>().GetRowText("str_window_postmessage_" + status);
        if (status == "fail" && errorMessagePost != string.Empty)
        {
            body = errorMessagePost;
        }
        gameInterface.windowInfo.GetComponent<WindowInfo>().SetOptions(title, body, string.Empty, string.Empty, "postmessage_status", string.Empty, -1);
        gameInterface.windowInfo.SetActive(value: true);
        gameInterface.windowInfo.GetComponent<Animator>().SetTrigger("show");
    }

    /// <summary>
    /// Flips the stored music switch, swaps all three On/Off button pairs to match and mutes or
    /// unmutes every "mus" clip under the audio controller.
    /// </summary>
    public void MusicChangeState()
    {
        if (settings.GetIsMusicOn() == 1)
        {
            settings.SetIsMusicOn(0);
            gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsMusicOn.SetActive(value: false);
            gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsMusicOff.SetActive(value: true);
            gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsMusicOn.SetActive(value: false);
            gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsMusicOff.SetActive(value: true);
            gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsMusicOn.SetActive(value: false);
            gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsMusicOff.SetActive(value: true);
        }
        else
        {
            settings.SetIsMusicOn(1);
            gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsMusicOn.SetActive(value: true);
            gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsMusicOff.SetActive(value: false);
            gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsMusicOn.SetActive(value: true);
            gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsMusicOff.SetActive(value: false);
            gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsMusicOn.SetActive(value: true);
            gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsMusicOff.SetActive(value: false);
        }
        // Only sources under audioController are changed here, whereas SettingsRestore at scene
        // start also covers the global manager's source and the sources under the game root.
        AudioSource[] componentsInChildren = audioController.GetComponentsInChildren<AudioSource>();
        foreach (AudioSource audioSource in componentsInChildren)
        {
            if (audioSource.clip != null && audioSource.clip.name.Contains("mus"))
            {
                if (settings.GetIsMusicOn() == 1)
                {
                    audioSource.mute = false;
                }
                else
                {
                    audioSource.mute = true;
                }
            }
        }
    }

    /// <summary>
    /// Same as MusicChangeState for the sound switch and the "sfx" clips under the audio
    /// controller.
    /// </summary>
    public void SoundChangeState()
    {
        if (settings.GetIsSoundfxOn() == 1)
        {
            settings.SetIsSoundfxOn(0);
            gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsSoundOn.SetActive(value: false);
            gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsSoundOff.SetActive(value: true);
            gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsSoundOn.SetActive(value: false);
            gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsSoundOff.SetActive(value: true);
            gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsSoundOn.SetActive(value: false);
            gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsSoundOff.SetActive(value: true);
        }
        else
        {
            settings.SetIsSoundfxOn(1);
            gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsSoundOn.SetActive(value: true);
            gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsSoundOff.SetActive(value: false);
            gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsSoundOn.SetActive(value: true);
            gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsSoundOff.SetActive(value: false);
            gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsSoundOn.SetActive(value: true);
            gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsSoundOff.SetActive(value: false);
        }
        AudioSource[] componentsInChildren = audioController.GetComponentsInChildren<AudioSource>();
        foreach (AudioSource audioSource in componentsInChildren)
        {
            if (audioSource.clip != null && audioSource.clip.name.Contains("sfx"))
            {
                if (settings.GetIsSoundfxOn() == 1)
                {
                    audioSource.mute = false;
                }
                else
                {
                    audioSource.mute = true;
                }
            }
        }
    }

    /// <summary>
    /// Flips the stored record switch and its buttons; switching off also stops any recording in
    /// progress, while switching on starts nothing.
    /// </summary>
    public void RecordChangeState()
    {
        if (settings.GetIsRecordOn() == 1)
        {
            settings.SetIsRecordOn(0);
            gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsRecordOn.SetActive(value: false);
            gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsRecordOff.SetActive(value: true);
            gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsRecordOn.SetActive(value: false);
            gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsRecordOff.SetActive(value: true);
            gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsRecordOn.SetActive(value: false);
            gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsRecordOff.SetActive(value: true);
            globalManager.GetComponent<EveryplayController>().EveryplayStopRecording();
        }
        else
        {
            settings.SetIsRecordOn(1);
            gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsRecordOn.SetActive(value: true);
            gameInterface.windowLosing.GetComponent<WindowLosing>().windowLosingButtonSettingsRecordOff.SetActive(value: false);
            gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsRecordOn.SetActive(value: true);
            gameInterface.windowPause.GetComponent<WindowPause>().windowPauseButtonSettingsRecordOff.SetActive(value: false);
            gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsRecordOn.SetActive(value: true);
            gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettingsRecordOff.SetActive(value: false);
        }
    }

    /// <summary>
    /// Opens the network-error window for the current scene with the localized text
    /// "str_network_error_" + type, for example "ads_loading", and locks input. Scenes with none of
    /// these names, or with the window object missing, get nothing.
    /// </summary>
    public void WindowNetworkErrorEventShow(string type)
    {
        if (SceneManagement.GetActiveScene().name.Contains("level"))
        {
            gameInterface.windowNetworkError.GetComponent<WindowNetworkError>().windowNetworkErrorTextBody.GetComponent<Text>().text = GetComponent<GameXmlParser>().GetRowText("str_network_error_" + type);
            globalManager.Lock(true);
            gameInterface.windowNetworkError.SetActive(value: true);
            gameInterface.windowNetworkError.GetComponent<Animator>().SetTrigger("show");
        }
        else if (SceneManagement.GetActiveScene().name.Contains("login"))
        {
            GameObject loginInterface = GameObject.Find("login_interface");
            if (loginInterface != null)
            {
                loginInterface.GetComponent<Login>().windowNetworkError.GetComponent<WindowNetworkError>().windowNetworkErrorTextBody.GetComponent<Text>().text = GetComponent<GameXmlParser>().GetRowText("str_network_error_" + type);
                globalManager.Lock(true);
                loginInterface.GetComponent<Login>().windowNetworkError.SetActive(value: true);
                loginInterface.GetComponent<Login>().windowNetworkError.GetComponent<Animator>().SetTrigger("show");
            }
        }
        else if (SceneManagement.GetActiveScene().name.Contains("leagues"))
        {
            GameObject windowLeagues = GameObject.Find("window_leagues");
            if (windowLeagues != null)
            {
                windowLeagues.GetComponent<WindowLeagues>().windowNetworkError.GetComponent<WindowNetworkError>().windowNetworkErrorTextBody.GetComponent<Text>().text = GetComponent<GameXmlParser>().GetRowText("str_network_error_" + type);
                globalManager.Lock(true);
                windowLeagues.GetComponent<WindowLeagues>().windowNetworkError.SetActive(value: true);
                windowLeagues.GetComponent<WindowLeagues>().windowNetworkError.GetComponent<Animator>().SetTrigger("show");
            }
        }
        else if (SceneManagement.GetActiveScene().name.Contains("settings"))
        {
            GameObject windowSettings = GameObject.Find("window_settings");
            if (windowSettings != null)
            {
                UnityEngine.Debug.Log("[windowNetworkError]");
                windowSettings.GetComponent<WindowSettings>().windowNetworkError.GetComponent<WindowNetworkError>().windowNetworkErrorTextBody.GetComponent<Text>().text = GetComponent<GameXmlParser>().GetRowText("str_network_error_" + type);
                globalManager.Lock(true);
                windowSettings.GetComponent<WindowSettings>().windowNetworkError.SetActive(value: true);
                windowSettings.GetComponent<WindowSettings>().windowNetworkError.GetComponent<Animator>().SetTrigger("show");
            }
        }
        else if (SceneManagement.GetActiveScene().name.Contains("shopskin"))
        {
            GameObject windowShopSkin = GameObject.Find("window_shopskin");
            if (windowShopSkin != null)
            {
                UnityEngine.Debug.Log("[windowNetworkError]");
                windowShopSkin.GetComponent<WindowShopSkin>().windowNetworkError.GetComponent<WindowNetworkError>().windowNetworkErrorTextBody.GetComponent<Text>().text = GetComponent<GameXmlParser>().GetRowText("str_network_error_" + type);
                globalManager.Lock(true);
                windowShopSkin.GetComponent<WindowShopSkin>().windowNetworkError.SetActive(value: true);
                windowShopSkin.GetComponent<WindowShopSkin>().windowNetworkError.GetComponent<Animator>().SetTrigger("show");
            }
        }
    }

    /// <summary>
    /// Handles a failed server request: marks the failure as "host", closes any open waiting window
    /// for the scene and logs out of Facebook if logged in.
    /// </summary>
    public void RequestErrorHandler()
    {
        globalManager.typeConnectionFailed = "host";
        if (SceneManagement.GetActiveScene().name.Contains("level"))
        {
            if (gameInterface.windowWaiting.activeSelf)
            {
                globalManager.Lock(true);
                gameInterface.windowWaiting.GetComponent<Animator>().SetTrigger("hide");
            }
        }
        else if (SceneManagement.GetActiveScene().name.Contains("leagues"))
        {
            GameObject windowLeagues = GameObject.Find("window_leagues");
            if (windowLeagues != null && windowLeagues.GetComponent<WindowLeagues>().windowWaiting.activeSelf)
            {
                globalManager.Lock(true);
                windowLeagues.GetComponent<WindowLeagues>().windowWaiting.GetComponent<Animator>().SetTrigger("hide");
            }
        }
        else if (SceneManagement.GetActiveScene().name.Contains("settings"))
        {
            GameObject windowSettings = GameObject.Find("window_settings");
            if (windowSettings != null)
            {
                globalManager.Lock(true);
                windowSettings.GetComponent<WindowSettings>().windowWaiting.GetComponent<Animator>().SetTrigger("hide");
            }
        }
        // fbHandler is only assigned in level, leagues, settings and loading scenes, so this line
        // throws in any other scene.
        if (fbHandler.IsLogin())
        {
            fbHandler.LogOut();
        }
    }

    /// <summary>
    /// Moves to the next league after a finish, fills in the winning window and resets best height
    /// and retries for the new run.
    /// </summary>
    private void SetNextLeague()
    {
        string league = globalManager.GetLeague();
        // lastDoneLeague keeps the league just completed; its name picks the skin images shown and
        // the skin granted.
        globalManager.lastDoneLeague = league;
        string nextLeague = league;
        string[] leaguesList = globalManager.GetLeaguesList();
        for (int i = 0; i < leaguesList.Length; i++)
        {
            // A league missing from the list, or the last league, leaves nextLeague equal to league, so
            // no promotion happens.
            if (league == leaguesList[i])
            {
                if (i < leaguesList.Length - 1)
                {
                    nextLeague = leaguesList[i + 1];
                }
                break;
            }
        }
        // On a promotion, the localized next-league name is added to the winning text, the league
        // is saved and the completed league's skin is shown and granted.
        if (league != nextLeague)
        {
            string leagueName = GetComponent<GameXmlParser>().GetRowText("str_league_" + nextLeague);
            gameInterface.windowWinning.GetComponent<WindowWinning>().windowWinningTextBody.SetActive(value: true);
            Text textBody = gameInterface.windowWinning.GetComponent<WindowWinning>().windowWinningTextBody.GetComponent<Text>();
            textBody.text = textBody.text + " " + leagueName;
            globalManager.SetLeague(nextLeague);
            gameInterface.windowWinning.GetComponent<WindowWinning>().windowWinningSkin.GetComponent<Image>().sprite = Resources.Load<Sprite>("main_resources/ball/ball_" + globalManager.lastDoneLeague);
            gameInterface.windowWinning.GetComponent<WindowWinning>().windowWinningSkinBackglow.GetComponent<Image>().sprite = Resources.Load<Sprite>("main_resources/ball/ball_" + globalManager.lastDoneLeague + "_backglow");
            gameInterface.windowWinning.GetComponent<WindowWinning>().windowWinningSkinOverglow.GetComponent<Image>().sprite = Resources.Load<Sprite>("main_resources/ball/ball_" + globalManager.lastDoneLeague + "_overglow");
            gameInterface.windowWinning.GetComponent<WindowWinning>().windowWinningSkinGroup.SetActive(value: true);
            globalManager.AddedSkinToArray(globalManager.lastDoneLeague);
        }
        else if (!globalManager.GetSkins().Contains("platinum"))
        {
            // In the last league, the completed league's skin is shown and granted, with the
            // restart text, while the "platinum" skin is not yet owned.
            gameInterface.windowWinning.GetComponent<WindowWinning>().windowWinningSkin.GetComponent<Image>().sprite = Resources.Load<Sprite>("main_resources/ball/ball_" + globalManager.lastDoneLeague);
            gameInterface.windowWinning.GetComponent<WindowWinning>().windowWinningSkinBackglow.GetComponent<Image>().sprite = Resources.Load<Sprite>("main_resources/ball/ball_" + globalManager.lastDoneLeague + "_backglow");
            gameInterface.windowWinning.GetComponent<WindowWinning>().windowWinningSkinOverglow.GetComponent<Image>().sprite = Resources.Load<Sprite>("main_resources/ball/ball_" + globalManager.lastDoneLeague + "_overglow");
            gameInterface.windowWinning.GetComponent<WindowWinning>().windowWinningSkinGroup.SetActive(value: true);
            globalManager.AddedSkinToArray(globalManager.lastDoneLeague);
            gameInterface.windowWinning.GetComponent<WindowWinning>().windowWinningTextBody.GetComponent<Text>().text = GetComponent<GameXmlParser>().GetRowText("str_window_winning_text_restart");
        }
        else
        {
            // Once "platinum" is owned, the last league shows only the big text, with no skin.
            gameInterface.windowWinning.GetComponent<WindowWinning>().windowWinningSkinGroup.SetActive(value: false);
            gameInterface.windowWinning.GetComponent<WindowWinning>().windowWinningTextBody.SetActive(value: false);
            gameInterface.windowWinning.GetComponent<WindowWinning>().windowWinningTextBodyBig.SetActive(value: true);
        }
        // Best height and retries start again from 0 in every case; non-guest sessions also start
        // a new server game.
        globalManager.SetBestHeight(0);
        globalManager.SetRetries(0);
        string typeSession = settings.GetTypeSession();
        if (typeSession != "guest")
        {
            globalManager.isClientFirstRun = false;
            globalManager.GetComponent<RequestsController>().ServerStartGame();
        }
    }

    /// <summary>
    /// Compares the league number from the server with the local one. A higher server league queues
    /// the league-up info window ahead of the others; otherwise a new server game session is
    /// started.
    /// </summary>
    public void LeagueUpHandler()
    {
        int leagueNumber = globalManager.GetLeagueNumber(globalManager.GetLeague());
        int serverLeagueNumber = globalManager.GetLeagueNumber(globalManager.leagueServer);
        if (serverLeagueNumber > leagueNumber)
        {
            // An empty queue simply gets the league-up window as its only and last active window.
            if (globalManager.queueWindowName[0] == string.Empty)
            {
                globalManager.queueWindowName[0] = "window_info_league_up";
                globalManager.queueLastActiveWindowName = "window_info_league_up";
                return;
            }
            // A daily window at the head stays first and the league-up window goes second. Old
            // slots 1 to 7 move down one, with any window_losing among them blanked; old slot 8
            // moves to slot 9 unchanged, and the old slot 9 is dropped.
            if (globalManager.queueWindowName[0] == "window_daily")
            {
                string shiftedEntry = globalManager.queueWindowName[1];
                globalManager.queueWindowName[1] = "window_info_league_up";
                for (int i = 2; i < 9; i++)
                {
                    if (shiftedEntry == "window_losing")
                    {
                        shiftedEntry = string.Empty;
                    }
                    string next = globalManager.queueWindowName[i];
                    globalManager.queueWindowName[i] = shiftedEntry;
                    shiftedEntry = next;
                }
                globalManager.queueWindowName[9] = shiftedEntry;
                return;
            }
            // Otherwise the league-up window takes the head. Old slots 0 to 7 move down one with
            // window_losing entries blanked, old slot 8 moves to slot 9 unchanged, and the old
            // slot 9 is dropped.
            string shifted = globalManager.queueWindowName[0];
            globalManager.queueWindowName[0] = "window_info_league_up";
            for (int j = 1; j < 9; j++)
            {
                if (shifted == "window_losing")
                {
                    shifted = string.Empty;
                }
                string next = globalManager.queueWindowName[j];
                globalManager.queueWindowName[j] = shifted;
                shifted = next;
            }
            globalManager.queueWindowName[9] = shifted;
        }
        else
        {
            UnityEngine.Debug.Log("not up league. Start gamesession again");
            globalManager.GetComponent<RequestsController>().ServerStartGame();
        }
    }

    public int GetRewardsLeague(int numRewards, string league = null)
    {
        // The current league unless another is given (a server reward is paid by its own league).
        league = league ?? globalManager.GetLeague();
        int leagueNumber = globalManager.GetLeagueNumber(league);
        // For example, league number 0 with numRewards 1 gives 1 × 10 × 3 = 30, and a numRewards
        // of 4 gives 0.
        return (leagueNumber + 1) * 10 * (4 - Convert.ToInt16(numRewards));
    }

    /// <summary>
    /// Pays the league reward, shows the crystal window animating from the old count by the added
    /// amount, then stores and saves the new count.
    /// </summary>
    public void AddCoinsAfterUpdateLeagues(int numRewards)
    {
        UnityEngine.Debug.LogWarning("[AddCoinsAfterUpdateLeagues] numRewards = " + numRewards);
        string league = globalManager.GetLeague();
        int leagueNumber = globalManager.GetLeagueNumber(league);
        // This amount uses the league number without adding one: league number 2 with numRewards 1
        // gives 2 × 10 × 3 = 60.
        int addedCoins = leagueNumber * 10 * (4 - Convert.ToInt16(numRewards));
        int coinsCount = globalManager.GetCoinsCount();
        audioController.PlayAudio("openRewardsCrystal", "sfx", false, null);
        globalManager.Lock(true);
        gameInterface.windowRewardsCrystal.SetActive(value: true);
        gameInterface.windowRewardsCrystal.GetComponent<WindowRewardsCrystal>().SetValue(coinsCount, addedCoins);
        gameInterface.windowRewardsCrystal.GetComponent<Animator>().SetTrigger("show");
        coinsCount = globalManager.GetCoinsCount();
        coinsCount += addedCoins;
        gameInterface.coinsCount.GetComponent<Text>().text = coinsCount.ToString();
        globalManager.SetCoinsCount(coinsCount);
        globalManager.SaveResult(0);
    }

    /// <summary>
    /// Pays a reward the server granted for a given league and top place, clears the buffered
    /// reward so it is not paid twice, shows it in the level or leagues scene and saves the new
    /// count.
    /// </summary>
    public void AddCoinsAfterGetServerRewards(string league, int topPlace)
    {
        UnityEngine.Debug.LogWarning("[AddCoinsAfterGetServerRewards] topPlace = " + topPlace);
        int leagueNumber = globalManager.GetLeagueNumber(league);
        UnityEngine.Debug.LogWarning("[AddCoinsAfterGetServerRewards] currentIndexLeague = " + leagueNumber);
        // Same formula as GetRewardsLeague with the rewarded league. For example, league number 1
        // with topPlace 2 gives 2 × 10 × 2 = 40.
        int addedCoins = (leagueNumber + 1) * 10 * (4 - Convert.ToInt16(topPlace));
        int coinsCount = globalManager.GetCoinsCount();
        UnityEngine.Debug.LogWarning("[AddCoinsAfterGetServerRewards] addedCountCoins = " + addedCoins + " currentCountCoins " + coinsCount);
        // The buffered flag, league and place are reset before the reward is shown.
        globalManager.SetIsGetServerReward(0);
        globalManager.SetBufferServerLeague(string.Empty);
        globalManager.SetBufferServerTopPlace(0);
        audioController.PlayAudio("openRewardsCrystal", "sfx", false, null);
        globalManager.Lock(true);
        if (SceneManagement.GetActiveScene().name.Contains("level"))
        {
            gameInterface.windowRewardsCrystal.SetActive(value: true);
            gameInterface.windowRewardsCrystal.GetComponent<WindowRewardsCrystal>().SetValue(coinsCount, addedCoins);
            gameInterface.windowRewardsCrystal.GetComponent<Animator>().SetTrigger("show");
            // The label shows the new total while the stored count is still the old one; the add
            // and save just below bring the two in line.
            gameInterface.coinsCount.GetComponent<Text>().text = (coinsCount + addedCoins).ToString();
        }
        else if (SceneManagement.GetActiveScene().name.Contains("leagues"))
        {
            GameObject windowLeagues = GameObject.Find("window_leagues");
            if (windowLeagues != null)
            {
                windowLeagues.GetComponent<WindowLeagues>().windowRewardsCrystal.SetActive(value: true);
                windowLeagues.GetComponent<WindowLeagues>().windowRewardsCrystal.GetComponent<WindowRewardsCrystal>().SetValue(coinsCount, addedCoins);
                windowLeagues.GetComponent<WindowLeagues>().windowRewardsCrystal.GetComponent<Animator>().SetTrigger("show");
            }
        }
        coinsCount = globalManager.GetCoinsCount();
        coinsCount += addedCoins;
        globalManager.SetCoinsCount(coinsCount);
        globalManager.SaveResult(0);
    }

    /// <summary>
    /// Back key handling, ignored while input is locked, during a restart, or within two seconds of
    /// the last press.
    /// </summary>
    private void CheckClickButtonBack()
    {
        if (Input.GetKey(KeyCode.Escape) && !clickFade && !cameraReset && !globalManager.IsLock())
        {
            clickFade = true;
            if (SceneManagement.GetActiveScene().name.Contains("level"))
            {
                // During play the back key opens the exit dialog, but not over the network-error,
                // waiting or pause windows; exitPlayState records what to undo if the player
                // stays.
                if (!gameInterface.windowNetworkError.activeSelf && !gameInterface.windowWaiting.activeSelf && !gameInterface.windowPause.activeSelf)
                {
                    // A flying ball is frozen like a pause; a ball still waiting only makes the
                    // game inactive; an inactive game just records "game_stop".
                    if (isGameActive && !isBallStatic)
                    {
                        globalManager.exitPlayState = "game_active";
                        isGameActive = false;
                        isBallStatic = true;
                        ballSaveState = 4f * ball.GetComponent<Rigidbody2D>().velocity;
                        ball.GetComponent<Rigidbody2D>().isKinematic = true;
                        ball.GetComponent<Ball>().ballBottomRigidbody.isKinematic = true;
                    }
                    else if (isGameActive && isBallStatic)
                    {
                        globalManager.exitPlayState = "game_start";
                        isGameActive = false;
                    }
                    else if (!isGameActive)
                    {
                        globalManager.exitPlayState = "game_stop";
                    }
                    gameInterface.WindowExitSetPic();
                    gameInterface.windowExit.SetActive(value: true);
                }
                else if (gameInterface.windowPause.activeSelf && !gameInterface.windowPause.GetComponent<WindowPause>().isStartPause)
                {
                    gameInterface.windowPause.GetComponent<WindowPause>().WindowPauseHide();
                }
            }
            else if (SceneManagement.GetActiveScene().name.Contains("boxskin") || SceneManagement.GetActiveScene().name.Contains("leagues") || SceneManagement.GetActiveScene().name.Contains("shopskin"))
            {
                // Menu scenes go back to the level through the loading scene, which loads whatever
                // SetLoadLevel stored.
                globalManager.SetLoadLevel("level");
                SceneManagement.LoadScene("loading");
            }
            else if (SceneManagement.GetActiveScene().name.Contains("settings"))
            {
                GameObject windowSettings = GameObject.Find("window_settings");
                if (windowSettings != null)
                {
                    // In settings, an open credits panel is closed first; a second press leaves
                    // the scene.
                    if (windowSettings.GetComponent<WindowSettings>().windowCredits.activeSelf)
                    {
                        globalManager.Lock(true);
                        windowSettings.GetComponent<WindowSettings>().CreditsHide();
                    }
                    else
                    {
                        globalManager.SetLoadLevel("level");
                        SceneManagement.LoadScene("loading");
                    }
                }
            }
            else if (SceneManagement.GetActiveScene().name.Contains("login"))
            {
                GameObject loginInterface = GameObject.Find("login_interface");
                if (loginInterface != null)
                {
                    loginInterface.GetComponent<Login>().windowExit.SetActive(value: true);
                }
            }
            // Clears the two-second block by name through Invoke.
            Invoke("ClickFadeDisable", 2f);
        }
    }

    private void ClickFadeDisable()
    {
        clickFade = false;
    }

    /// <summary>
    /// "yes" quits the app. Any other button closes the dialog: on the login screen it just hides,
    /// and elsewhere play returns to the state stored in exitPlayState, which is then cleared.
    /// </summary>
    public void WindowExitButtonClick(string idButton)
    {
        if (idButton == "yes")
        {
            Application.Quit();
            return;
        }
        if (SceneManagement.GetActiveScene().name.Contains("login"))
        {
            GameObject loginInterface = GameObject.Find("login_interface");
            if (loginInterface != null)
            {
                loginInterface.GetComponent<Login>().windowExit.SetActive(value: false);
            }
        }
        else
        {
            // A flight is only resumed when no tutorial step is running; with one running, input
            // is unlocked and the ball stays frozen.
            if (globalManager.exitPlayState == "game_active" && eventsTutorial.current_event == string.Empty)
            {
                GamePauseOffEnd();
            }
            else if (globalManager.exitPlayState == "game_start")
            {
                isGameActive = true;
                globalManager.Lock(false);
            }
            else
            {
                globalManager.Lock(false);
            }
            globalManager.exitPlayState = string.Empty;
        }
    }

    /// <summary>
    /// Opens the leagues scene through the loading scene.
    /// </summary>
    public void ChangeSceneToLeagues()
    {
        globalManager.SetLoadLevel("leagues");
        SceneManagement.LoadScene("loading");
    }

    /// <summary>
    /// Called when a rewarded video is ready: clears the failure type, marks ads available and
    /// hides the waiting window.
    /// </summary>
    public void WindowWaitingAdsHide()
    {
        globalManager.typeConnectionFailed = string.Empty;
        isRewardsAdsAvailable = true;
        UnityEngine.Debug.Log("[WindowWaitingAdsHide] isRewardsAdsAvailable " + isRewardsAdsAvailable);
        gameInterface.windowWaiting.GetComponent<Animator>().SetTrigger("hide");
    }

    /// <summary>
    /// Unlocks input and starts the rewarded video.
    /// </summary>
    public void RewardedVideoShown()
    {
        globalManager.Lock(false);
        globalManager.GetComponent<RewardsAds>().ShowRewardedVideoStart();
    }

    /// <summary>
    /// Deactivates the object this controller is attached to.
    /// </summary>
    private void DelayWindowWaitingEventHideEnd()
    {
        gameObject.SetActive(value: false);
    }

    /// <summary>
    /// Locks input and handles the reward one second later in DelayRewardedVideoCompleted.
    /// </summary>
    public void RewardedVideoCompleted()
    {
        globalManager.Lock(true);
        Invoke("DelayRewardedVideoCompleted", 1f);
    }

    /// <summary>
    /// Applies a finished rewarded video: with the continue window open it revives the ball,
    /// otherwise it pays the crystal bonus.
    /// </summary>
    private void DelayRewardedVideoCompleted()
    {
        UnityEngine.Debug.Log("[RewardedVideoCompleted]");
        if (gameInterface.windowContinue.activeSelf)
        {
            // The revived ball goes back under the root at scale 0.4, no lower than y -4 and at z
            // -3.6, with its rotation reset, and waits with isBallStatic set.
            ball.transform.SetParent(GameObject.Find("game_root_object").transform);
            ball.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            isContinue = true;
            gameInterface.isClickRestartButton = false;
            isBallStatic = true;
            float y = ball.transform.localPosition.y;
            if (ball.transform.localPosition.y < -4f)
            {
                y = -4f;
            }
            float x = ball.transform.localPosition.x;
            ball.GetComponent<Rigidbody2D>().transform.position = new Vector3(x, y, -3.6f);
            ball.GetComponent<Rigidbody2D>().transform.eulerAngles = new Vector3(0f, 0f, 0f);
            gameInterface.SetStateTopPanel(state: true);
            gameInterface.topPanelGroup.GetComponentInChildren<Image>().enabled = true;
            Text[] componentsInChildren = gameInterface.topPanelGroup.GetComponentsInChildren<Text>();
            foreach (Text text in componentsInChildren)
            {
                text.enabled = true;
            }
            GameObject.Find("coins_icon_glow").GetComponent<Image>().enabled = true;
            GameObject.Find("fx_coin_object_static_1").GetComponent<ParticleSystem>().Play();
            GameObject water = GameObject.Find("water_group");
            float waterDrop = 0f;
            // When the ball is within 7 units above the water, the water is lowered 2 units by
            // AnimWaterContinue. For example, a ball at y 3 over water at -2 (gap 5) sets the
            // target to -4; with a gap of 8 the target equals the current water level and nothing
            // moves.
            if (ball.transform.localPosition.y - water.transform.localPosition.y <= 7f)
            {
                waterDrop = 2f;
                waterContinue = true;
            }
            continueWaterPos = new Vector3(0f, water.transform.localPosition.y - waterDrop, 0f);
            gameInterface.EnableButtonPause(value: true);
            if (globalManager.GetCurrentQuest() != string.Empty)
            {
                gameInterface.EnableButtonDaily(value: true);
            }
            // Marks the single continue as used, so BoomBallAnimEnd stops queuing the continue
            // window.
            globalManager.SetIsContinueOneUse(isValue: true);
            gameInterface.windowContinue.GetComponent<Animator>().SetTrigger("hide");
        }
        else
        {
            gameInterface.windowLosing.GetComponent<WindowLosing>().bonusAds.SetActive(value: false);
            gameInterface.SetBonusFieldVisible();
            int coinsCount = globalManager.GetCoinsCount();
            // The earn value moves one step first, and the new value is then paid.
            SelectRewardsEarnValue();
            int currentRewardsEarnValue = globalManager.GetCurrentRewardsEarnValue();
            audioController.PlayAudio("openRewardsCrystal", "sfx", false, null);
            gameInterface.windowRewardsCrystal.SetActive(value: true);
            // The crystal window gets the count before the reward and the amount added; the stored
            // count is raised right after.
            gameInterface.windowRewardsCrystal.GetComponent<WindowRewardsCrystal>().SetValue(coinsCount, currentRewardsEarnValue);
            gameInterface.windowRewardsCrystal.GetComponent<Animator>().SetTrigger("show");
            coinsCount = globalManager.GetCoinsCount();
            coinsCount += currentRewardsEarnValue;
            gameInterface.coinsCount.GetComponent<Text>().text = coinsCount.ToString();
            globalManager.SetCoinsCount(coinsCount);
            globalManager.SaveResult(0);
            AnalyticsDataGetCrystal("earn_ads", currentRewardsEarnValue);
        }
    }

    /// <summary>
    /// Marks rewarded ads as unavailable and closes the waiting window.
    /// </summary>
    public void RewardedVideoErrorLoading()
    {
        isRewardsAdsAvailable = false;
        gameInterface.windowWaiting.GetComponent<Animator>().SetTrigger("hide");
    }

    /// <summary>
    /// When a video is skipped no reward is paid: the ad bonus is hidden, and unless
    /// CheckTimerOutPrize is true, the bonus area shows only the waiting item, centred.
    /// </summary>
    public void RewardedVideoSkipped()
    {
        UnityEngine.Debug.Log("[REWARDS][SkipAfterEarn]");
        gameInterface.windowLosing.GetComponent<WindowLosing>().bonusAds.SetActive(value: false);
        if (!gameInterface.CheckTimerOutPrize())
        {
            gameInterface.windowLosing.GetComponent<WindowLosing>().bonusAds.SetActive(value: false);
            gameInterface.windowLosing.GetComponent<WindowLosing>().bonusChest.SetActive(value: false);
            gameInterface.windowLosing.GetComponent<WindowLosing>().bonusBoxskin.SetActive(value: false);
            gameInterface.windowLosing.GetComponent<WindowLosing>().bonusWaiting.transform.localPosition = new Vector3(0f, 0f, 0f);
            gameInterface.windowLosing.GetComponent<WindowLosing>().bonusWaiting.SetActive(value: true);
        }
        else
        {
            gameInterface.windowLosing.GetComponent<WindowLosing>().bonusWaiting.SetActive(value: false);
        }
        globalManager.Lock(false);
    }

    /// <summary>
    /// Same bonus-area handling as a skipped video, then the "ads_loading" network error opens,
    /// which leaves input locked.
    /// </summary>
    public void RewardedVideoFail()
    {
        UnityEngine.Debug.Log("[REWARDS][FailAfterEarn]");
        gameInterface.windowLosing.GetComponent<WindowLosing>().bonusAds.SetActive(value: false);
        if (!gameInterface.CheckTimerOutPrize())
        {
            gameInterface.windowLosing.GetComponent<WindowLosing>().bonusAds.SetActive(value: false);
            gameInterface.windowLosing.GetComponent<WindowLosing>().bonusChest.SetActive(value: false);
            gameInterface.windowLosing.GetComponent<WindowLosing>().bonusBoxskin.SetActive(value: false);
            gameInterface.windowLosing.GetComponent<WindowLosing>().bonusWaiting.transform.localPosition = new Vector3(0f, 0f, 0f);
            gameInterface.windowLosing.GetComponent<WindowLosing>().bonusWaiting.SetActive(value: true);
        }
        else
        {
            gameInterface.windowLosing.GetComponent<WindowLosing>().bonusWaiting.SetActive(value: false);
        }
        globalManager.typeConnectionFailed = "ads_loading";
        WindowNetworkErrorEventShow(globalManager.typeConnectionFailed);
    }

    /// <summary>
    /// A failed continue video shows the same "ads_loading" error without changing the bonus area.
    /// </summary>
    public void RewardedVideoContinueFail()
    {
        UnityEngine.Debug.Log("[REWARDS][RewardedVideoContinueFail]");
        globalManager.typeConnectionFailed = "ads_loading";
        WindowNetworkErrorEventShow(globalManager.typeConnectionFailed);
    }

    /// <summary>
    /// Starts switching to the other social network: a vk session targets fb, and any other
    /// session, guest included, targets vk. The settings scene shows the matching waiting text.
    /// </summary>
    public void IChangeProfile()
    {
        changeProfile = "vk";
        if (settings.GetTypeSession() == "vk")
        {
            changeProfile = "fb";
        }
        Log.LogOutCustom("changeProfile " + changeProfile);
        typeWaiting = "auth_" + changeProfile;
        GameObject windowSettings = GameObject.Find("window_settings");
        if (windowSettings != null)
        {
            windowSettings.GetComponent<WindowSettings>().windowWaiting.SetActive(value: true);
            string rowText = GetComponent<GameXmlParser>().GetRowText("str_window_waiting_" + typeWaiting);
            windowSettings.GetComponent<WindowSettings>().windowWaiting.GetComponent<WindowWaiting>().SetParams(rowText);
            windowSettings.GetComponent<WindowSettings>().windowWaiting.GetComponent<Animator>().SetTrigger("show");
        }
        else
        {
            UnityEngine.Debug.LogWarning("[ImplementFBLoginManual] Unknown location. CHECK! windowSettings not initialize!");
        }
    }

    /// <summary>
    /// Logs out of both networks, turns the session into a guest session with no profile id, loads
    /// guest saves and reloads the level through the loading scene.
    /// </summary>
    public void ISetGuestSession()
    {
        if (fbHandler.IsLogin())
        {
            fbHandler.LogOut();
        }
        if (vkHandler.IsLogin())
        {
            vkHandler.LogOut();
        }
        settings.SetTypeSession("guest");
        settings.SetProfileId(string.Empty);
        globalManager.InitSaves("guest");
        globalManager.SetLoadLevel("level");
        SceneManagement.LoadScene("loading");
    }

    public bool GetIsRewardsAdsAvailable()
    {
        return isRewardsAdsAvailable;
    }

    public void SetIsRewardsAdsAvailable(bool isRewardsAdsAvailable)
    {
        this.isRewardsAdsAvailable = isRewardsAdsAvailable;
    }
}
