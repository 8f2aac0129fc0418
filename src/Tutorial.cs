/*
 * Runs a chain of one-time tutorial hints. CheckTutorialShow checks a per-step completion field in
 * GlobalManager, stores the step tag in gameController.eventsTutorial.current_event and calls
 * TutorialShowFixed. That call locks input, fills and places the shared tutorial window and starts
 * board animations. Update polls for a mouse press and passes the stored tag to TutorialHideFixed,
 * which plays hide animations and writes 1 to that step's field so the hint is not offered again.
 * Show and hide both set eventsTutorial.is_anim_active to true, and clicks are ignored while it
 * stays true. Start must run before any other method, because all of them read the cached
 * references.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour {

    /// <summary>
    /// Assigned only in the "level" scene and null in every other scene, so only the level-scene
    /// click path (CheckMouseClick) may touch it.
    /// </summary>
    private GameInterface gameInterface;
    private GameController gameController;
    private GlobalManager globalManager;

    // Board tutorial.
    public GameObject tutorialRoot;
    public GameObject tutorialArrowWay;
    public GameObject tutorialAreaClick;
    public GameObject tutorialHandTemp;
    public GameObject tutorialBallShell;

    // Window tutorial.
    public GameObject windowTutorial;

    /// <summary>
    /// Filled in Start from the active scene. Update uses it every frame to choose which click
    /// handler runs.
    /// </summary>
    private string loadedScene = string.Empty;

    private void Start() {
        // Get current scene.
        loadedScene = SceneManager.GetActiveScene().name;
        // GameObject.Find matches by name. If an object is missing, GetComponent is called on null
        // and Start throws, leaving every later reference unset.
        if(loadedScene == "level") {
            gameInterface = GameObject.Find("game_interface").GetComponent<GameInterface>();
        }
        gameController = GameObject.Find("game_controller").GetComponent<GameController>();
        globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();
    }

    /// <summary>
    /// The level scene dismisses the start, click_proportion, pipe, leagues_open and field 7 hints.
    /// Any other scene dismisses only leagues_rewards and leagues_top.
    /// </summary>
    private void Update() {
        if(loadedScene == "level") {
            CheckMouseClick();
        }
        else {
            CheckMouseClickNotLevelScene();
        }
    }

    // ======================================================================================

    // Show fixed tutorial (alert with explanation).
    // Position for mask and text (+arrow) can using for current tutorial.
    public void TutorialShowFixed(string tag, Vector2 maskPosition, Vector2 textPosition, bool isArrowShow = false, Vector2 arrowPosition = new Vector2(), Vector3 arrowEuler = new Vector3()) {
        // Lock actions.
        globalManager.Lock(true, "default");
        // Anim start.
        gameController.eventsTutorial.is_anim_active = true;
        // Set text.
        windowTutorial.GetComponent<WindowTutorial>().tutorialText.GetComponent<Text>().text = gameController.GetComponent<GameXmlParser>().GetRowText("str_tutorial_" + tag);
        // Set mask position/size.
        windowTutorial.GetComponent<WindowTutorial>().tutorialMask.GetComponent<RectTransform>().anchoredPosition = maskPosition;
        // Set text position.
        windowTutorial.GetComponent<WindowTutorial>().tutorialText.GetComponent<RectTransform>().anchoredPosition = textPosition;
        // Current tutorial.
        switch(tag) {
            // The text key is "str_tutorial_" plus the tag, so "start" reads "str_tutorial_start".
            // Tags with no case below get only text, mask, arrow and window. For "start", the
            // click-area animator is switched off so the area stays where it is placed, and the
            // hand is shown beside it.
            case "start":
                tutorialAreaClick.GetComponent<Animator>().enabled = false;
                tutorialAreaClick.transform.localPosition = new Vector3(4.18f, -7.15f, 0.0f);
                tutorialHandTemp.transform.localPosition = new Vector3(3.39f, -8.18f, 0.0f);
                tutorialHandTemp.GetComponent<Animator>().SetTrigger("show");
                break;

            // The board arrow is turned 180 degrees about z and animated toward the click area.
            // The whole tutorial root is then shown.
            case "click_proportion":
                tutorialArrowWay.transform.localPosition = new Vector3(0.82f, 1.08f, 0.0f);
                tutorialArrowWay.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
                tutorialArrowWay.GetComponent<Animator>().SetTrigger("tutorial_click_proportion");
                tutorialAreaClick.transform.localPosition = new Vector3(0.91f, -2.28f, 0.0f);
                // Turns back on the animator that the "start" case switched off, so the click area
                // can play its own trigger.
                tutorialAreaClick.GetComponent<Animator>().enabled = true;
                tutorialAreaClick.GetComponent<Animator>().SetTrigger("tutorial_click_proportion");
                tutorialRoot.GetComponent<Animator>().SetTrigger("tutorial_show");
                break;

            case "touch_normal_pipe":
                // The ball is frozen while the pipe hint is on screen; the hint's close
                // (WindowsEvent.WindowTutorialEventHideEnd) releases it.
                gameController.isBallStatic = true;
                gameController.ball.GetComponent<Rigidbody2D>().isKinematic = true;
                gameController.ball.GetComponent<Ball>().ballBottomRigidbody.isKinematic = true;
                break;

            // Freezes the ball in the same way as the normal-pipe hint: the flag plus both
            // rigidbodies set to kinematic.
            case "touch_red_pipe":
                gameController.isBallStatic = true;
                gameController.ball.GetComponent<Rigidbody2D>().isKinematic = true;
                gameController.ball.GetComponent<Ball>().ballBottomRigidbody.isKinematic = true;
                break;
        }
        // Text arrow.
        if(isArrowShow) {
            // The window object is shared by every hint, so the arrow is switched on and off
            // explicitly. Without the else branch, an arrow from an earlier hint would stay
            // visible.
            windowTutorial.GetComponent<WindowTutorial>().tutorialArrow.SetActive(true);
            windowTutorial.GetComponent<WindowTutorial>().tutorialArrow.GetComponent<RectTransform>().anchoredPosition = arrowPosition;
            windowTutorial.GetComponent<WindowTutorial>().tutorialArrow.GetComponent<RectTransform>().eulerAngles = arrowEuler;
        }
        else {
            windowTutorial.GetComponent<WindowTutorial>().tutorialArrow.SetActive(false);
        }
        // Start animation.
        windowTutorial.SetActive(true);
        // The window is activated first so that its animator is running when the "show" trigger is
        // set.
        windowTutorial.GetComponent<Animator>().SetTrigger("show");
    }

    /// <summary>
    /// Each tag plays its own hide animations and, apart from "start", writes its completion field.
    /// current_event is not changed here.
    /// </summary>
    public void TutorialHideFixed(string tag) {
        // Set current anim status.
        gameController.eventsTutorial.is_anim_active = true;
        // Hide anim.
        switch(tag) {
            // "start" writes no field. Field 0 stays 0 until click_proportion is dismissed, which
            // is also the condition CheckMouseClick uses to let "start" be dismissed.
            case "start":
                windowTutorial.GetComponent<Animator>().SetTrigger("hide");
                tutorialHandTemp.GetComponent<Animator>().SetTrigger("hide");
                tutorialBallShell.GetComponent<Animator>().SetTrigger("tutorial_start");
                break;

            case "click_proportion":
                windowTutorial.GetComponent<Animator>().SetTrigger("hide");
                tutorialAreaClick.GetComponent<Animator>().SetTrigger("static");
                tutorialRoot.GetComponent<Animator>().SetTrigger("tutorial_hide");
                // Fields 0 and 1 are set together and the global tutorial is marked complete. This
                // is what opens the normal-pipe hint, which needs both fields at 1 and field 2 at
                // 0.
                globalManager.SetTutorialField(0, 1);
                globalManager.SetTutorialField(1, 1);
                globalManager.SetGlobalTutorialCompleted();
                break;

            // Each remaining tag hides the window and marks one field: normal pipe 2, red pipe 3,
            // leagues_open 4, leagues_rewards 5, leagues_top 6, and the last tag 7.
            case "touch_normal_pipe":
                windowTutorial.GetComponent<Animator>().SetTrigger("hide");
                globalManager.SetTutorialField(2, 1);
                break;

            case "touch_red_pipe":
                windowTutorial.GetComponent<Animator>().SetTrigger("hide");
                globalManager.SetTutorialField(3, 1);
                break;

            case "leagues_open":
                windowTutorial.GetComponent<Animator>().SetTrigger("hide");
                globalManager.SetTutorialField(4, 1);
                break;

            case "leagues_rewards":
                windowTutorial.GetComponent<Animator>().SetTrigger("hide");
                globalManager.SetTutorialField(5, 1);
                break;

            case "leagues_top":
                windowTutorial.GetComponent<Animator>().SetTrigger("hide");
                globalManager.SetTutorialField(6, 1);
                break;

            case "btn_everyplay":
                windowTutorial.GetComponent<Animator>().SetTrigger("hide");
                globalManager.SetTutorialField(7, 1);
                break;
        }
    }

    /// <summary>
    /// Sets "hide" on tutorialRoot, a different trigger from the "tutorial_hide" that
    /// click_proportion uses. It writes no field and leaves eventsTutorial unchanged.
    /// </summary>
    public void TutorialHide() {
        tutorialRoot.GetComponent<Animator>().SetTrigger("hide");
    }

    // Check tutorial before show.
    public void CheckTutorialShow(string tag) {
        // A case shows its hint only while its field is 0. An unknown tag does nothing. "start"
        // and "click_proportion" have no case here, so they reach TutorialShowFixed by some other
        // route.
        switch(tag) {
            case "pipe_normal":
                // This hint waits until the first two steps are done (fields 0 and 1 at 1) and has
                // not been seen yet (field 2 at 0).
                if(globalManager.GetTutorialField(0) == 1 && globalManager.GetTutorialField(1) == 1 && globalManager.GetTutorialField(2) == 0) {
                    // Set event info.
                    gameController.eventsTutorial.current_event = "touch_normal_pipe";
                    // Set position for window "tutorial".
                    Vector2 maskPosition = new Vector2(gameController.ball.transform.position.x, gameController.ball.transform.position.y);
                    TutorialShowFixed("touch_normal_pipe", maskPosition, new Vector2(0.0f, 77.0f));
                }
                break;

            case "pipe_red":
                // Only field 3 is checked here. The level-scene click handler, however, dismisses
                // this hint only once fields 0 and 1 are also 1.
                if(globalManager.GetTutorialField(3) == 0) {
                    // Set event info.
                    gameController.eventsTutorial.current_event = "touch_red_pipe";
                    // Set position for window "tutorial".
                    Vector2 maskPosition = GameObject.Find("check_tutorial_0").transform.position;
                    TutorialShowFixed("touch_red_pipe", maskPosition, new Vector2(0.0f, 77.0f));
                }
                break;

            case "leagues_open":
                if(globalManager.GetTutorialField(4) == 0) {
                    // Set event info.
                    gameController.eventsTutorial.current_event = "leagues_open";
                    // Fixed UI coordinates. The text sits above at y 77 and the arrow is rotated
                    // 338 degrees about z.
                    TutorialShowFixed("leagues_open", new Vector2(-76, -106), new Vector2(0.0f, 77.0f), true, new Vector2(-59, -82), new Vector3(0.0f, 0.0f, 338.0f));
                }
                break;

            case "leagues_rewards":
                if(globalManager.GetTutorialField(5) == 0) {
                    // Set event info.
                    gameController.eventsTutorial.current_event = "leagues_rewards";
                    // Here the text sits below the mask at y -69.4, and the arrow is turned 150
                    // degrees to point back up at it.
                    TutorialShowFixed("leagues_rewards", new Vector2(34.9f, 74.2f), new Vector2(0.0f, -69.4f), true, new Vector2(11, 11), new Vector3(0.0f, 0.0f, 150.0f));
                }
                break;

            case "leagues_top":
                if(globalManager.GetTutorialField(6) == 0) {
                    // Set event info.
                    gameController.eventsTutorial.current_event = "leagues_top";
                    // No arrow for this hint, so the defaults apply and TutorialShowFixed hides
                    // any arrow left from before.
                    TutorialShowFixed("leagues_top", new Vector2(-39.4f, 101.5f), new Vector2(0.0f, -14.2f));
                }
                break;

            case "btn_everyplay":
                if(globalManager.GetTutorialField(7) == 0) {
                    // Set event info.
                    gameController.eventsTutorial.current_event = "btn_everyplay";
                    TutorialShowFixed("btn_everyplay", new Vector2(-43.2f, -108.2f), new Vector2(0.0f, 77.0f), true, new Vector2(-21.4f, -83.3f), new Vector3(0.0f, 0.0f, 338.0f));
                }
                break;
        }
    }

    // Check mouse touch on window-tutorial: hide current tutorial.
    private void CheckMouseClick() {
        // Reacts only on the frame the left button goes down, so a held button does not fire
        // again.
        if(Input.GetMouseButtonDown(0)) {
            // Check exist window "exit" (if open block actions bellow).
            bool isExitWindowExist = false;
            // GameObject.Find returns only active objects, so an exit window that exists but is
            // inactive does not block the click.
            GameObject windowExit = GameObject.Find("window_exit");
            if(windowExit != null) {
                isExitWindowExist = true;
            }
            // Check current tutorial status.
            if(!gameController.eventsTutorial.is_anim_active && gameController.eventsTutorial.current_event != string.Empty && !isExitWindowExist) {
                // TUTORIAL START.
                if(gameController.eventsTutorial.current_event == "start") {
                    // Dismissed only while the global tutorial is unfinished and field 0 is still
                    // 0.
                    if(globalManager.GetIsGlobalTutorial() == 0 && globalManager.GetTutorialField(0) == 0) {
                        gameController.GetComponent<Tutorial>().TutorialHideFixed("start");
                    }
                }
                // TUTORIAL STEP 1. Click on proportions board.
                else if(gameController.eventsTutorial.current_event == "click_proportion") {
                    // If tutorial 0 and tutorial 1 is completed - do not active tutorial (click proportion).
                    if(globalManager.GetTutorialField(1) == 0 && globalManager.GetTutorialField(2) == 0 && !globalManager.IsLock()) {
                        // Only when game was started for the first time (not daily).
                        if(!gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonPause.activeSelf) {
                            gameInterface.EnableButtonSettings(false);
                            gameInterface.EnableButtonPause(true);
                            if(globalManager.GetCurrentQuest() != string.Empty) {
                                gameInterface.EnableButtonDaily(true);
                            }
                        }
                        gameController.GetComponent<Tutorial>().TutorialHideFixed("click_proportion");
                    }
                }
                // TUTORIAL STEP 2. Touch on normal pipe.
                else if(gameController.eventsTutorial.current_event == "touch_normal_pipe") {
                    if(globalManager.GetTutorialField(0) == 1 && globalManager.GetTutorialField(1) == 1 && globalManager.GetTutorialField(2) == 0) {
                        // Hide button settings in top.
                        gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettings.SetActive(false);
                        gameController.GetComponent<Tutorial>().TutorialHideFixed("touch_normal_pipe");
                    }
                }
                // TUTORIAL STEP 3. Touch on dangerous pipe.
                else if(gameController.eventsTutorial.current_event == "touch_red_pipe") {
                    if(globalManager.GetTutorialField(0) == 1 && globalManager.GetTutorialField(1) == 1 && globalManager.GetTutorialField(3) == 0) {
                        // Hide button settings in top.
                        gameInterface.interfaceButtons.GetComponent<InterfaceButtons>().interfaceButtonSettings.SetActive(false);
                        gameController.GetComponent<Tutorial>().TutorialHideFixed("touch_red_pipe");
                    }
                }
                // TUTORIAL STEP 4.
                else if(gameController.eventsTutorial.current_event == "leagues_open") {
                    // Of the leagues hints, only leagues_open is dismissed in the level scene.
                    // Rewards and top are handled by CheckMouseClickNotLevelScene.
                    if(globalManager.GetTutorialField(4) == 0) {
                        gameController.GetComponent<Tutorial>().TutorialHideFixed("leagues_open");
                    }
                }
                // TUTORIAL STEP 7.
                else if(gameController.eventsTutorial.current_event == "btn_everyplay") {
                    if(globalManager.GetTutorialField(7) == 0) {
                        gameController.GetComponent<Tutorial>().TutorialHideFixed("btn_everyplay");
                    }
                }
            }
        }
    }

    private void CheckMouseClickNotLevelScene() {
        // Unlike the level handler, a held lock here blocks every step, not just click_proportion.
        if(Input.GetMouseButtonDown(0) && !globalManager.IsLock()) {
            // Check exist window "exit" (if open block actions bellow).
            bool isExitWindowExist = false;
            GameObject windowExit = GameObject.Find("window_exit");
            if(windowExit != null) {
                isExitWindowExist = true;
            }
            // Check current tutorial status.
            if(!gameController.eventsTutorial.is_anim_active && gameController.eventsTutorial.current_event != string.Empty && !isExitWindowExist) {
                // TUTORIAL STEP 5.
                if(globalManager.GetTutorialField(5) == 0 && gameController.eventsTutorial.current_event == "leagues_rewards") {
                    gameController.GetComponent<Tutorial>().TutorialHideFixed("leagues_rewards");
                }
                // TUTORIAL STEP 6.
                else if(globalManager.GetTutorialField(6) == 0 && gameController.eventsTutorial.current_event == "leagues_top") {
                    gameController.GetComponent<Tutorial>().TutorialHideFixed("leagues_top");
                }
            }
        }
    }
}
