// The player that stands in for Unity's player and scenes: one builder per scene the scripts
// load. Each makes the objects the scripts find by name, with the components they take from them,
// and sets the inspector fields they read; the fill rule (Placeholders.cs) then covers the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        private static Options options;

        public static void Register(Options o)
        {
            options = o;
            Add("login", BuildLogin);
            Add("loading", BuildLoading);
            Add("level", BuildLevel);
            Add("leagues", BuildLeagues);
            Add("shopskin", BuildShopskin);
            Add("settings", BuildSettings);
            Add("chest", BuildChest);
            Add("boxskin", BuildBoxskin);
        }

        private static void Add(string name, Action build)
        {
            // In Unity, a scene's objects come from its saved scene asset. Here the builder makes
            // them in code instead. Only the roots that did not exist before this build get the
            // fill rule, so objects kept from earlier scenes are left as they are.
            Engine.RegisterScene(name, () =>
            {
                HashSet<GameObject> before = new HashSet<GameObject>(Engine.Roots);
                GlobalManager globalManager = Global;
                if (globalManager != null)
                {
                    Prefabs.RegisterBalls(SkinIds(globalManager));
                }
                build();
                foreach (GameObject root in Engine.Roots)
                {
                    if (!before.Contains(root))
                    {
                        Placeholders.Fill(root);
                    }
                }
            });
        }

        private static GlobalManager Global
        {
            get
            {
                GameObject go = GameObject.Find("global_manager");
                return go != null ? go.GetComponent<GlobalManager>() : null;
            }
        }

        // ------------------------------------------------------------ kept across scenes

        private static void BuildKeptObjects()
        {
            GameObject gm = Make.Obj("global_manager");
            GlobalManager globalManager = gm.AddComponent<GlobalManager>();
            gm.AddComponent<SettingsSerialization>();
            gm.AddComponent<RequestsController>();
            gm.AddComponent<RewardsAds>();
            gm.AddComponent<EveryplayController>();
            if (options.LevelKey != null)
            {
                globalManager.keyCryptBlockBases = options.LevelKey;
            }
            if (options.LevelData != null)
            {
                globalManager.levelDataFolder = options.LevelData;
            }

            // Kept across scenes by their own scripts (GlobalManager, AudioController).
            Make.Obj("audio_controller").AddComponent<AudioController>();
        }

        // ------------------------------------------------------------ shared scene parts

        /// <summary>
        /// game_root_object with main_camera, game_controller with the scripts every scene uses, and
        /// the scene's social_controller (its handlers keep the scene's game_controller).
        /// </summary>
        private static GameController BuildRoot(bool tutorial)
        {
            GameObject social = Make.Obj("social_controller");
            social.AddComponent<FBHandler>();
            social.AddComponent<VKHandler>();
            social.AddComponent<PicLoader>();

            GameObject root = Make.Obj("game_root_object");
            GameObject cameraObject = Make.Obj("main_camera", root);
            Camera camera = cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<Animator>();

            GameObject gc = Make.Obj("game_controller");
            GameController controller = gc.AddComponent<GameController>();
            gc.AddComponent<GameXmlParser>();
            gc.AddComponent<GameSerialization>();
            gc.AddComponent<WaitingTimer>();
            if (tutorial)
            {
                gc.AddComponent<Tutorial>();
            }
            controller.gameRootObject = root;
            controller.cameraObject = camera;
            controller.fxExplosionGroup = Make.Obj("fx_explosion_group", root);
            controller.fxExplosionGroup.AddComponent<FxExplosionGroup>().fxGroup = new GameObject[0];
            return controller;
        }

        private static GameObject Button(string name, GameObject parent, string label = null, bool active = true)
        {
            GameObject go = Make.Obj(name, parent, active);
            Make.ClickParts(go);
            if (label != null)
            {
                Make.Label(name + "_text", go, label);
            }
            return go;
        }

        private static GameObject WaitingWindow(GameObject parent)
        {
            GameObject w = Make.Window("window_waiting", parent, typeof(WindowWaiting));
            w.GetComponent<WindowWaiting>().windowWaitingTextBody = Make.Label("window_waiting_text_body", w, string.Empty).gameObject;
            return w;
        }

        private static GameObject NetworkErrorWindow(GameObject parent)
        {
            GameObject w = Make.Window("window_network_error", parent, typeof(WindowNetworkError));
            Make.Label("window_network_error_title", w, "str_network_error_title");
            w.GetComponent<WindowNetworkError>().windowNetworkErrorTextBody = Make.Label("window_network_error_text_body", w, string.Empty).gameObject;
            Button("window_network_error_button_ok", w);
            return w;
        }

        private static GameObject ExitWindow(GameObject parent)
        {
            // Starts hidden: the back key opens it, and Tutorial ignores taps while it is open.
            GameObject w = Make.Window("window_exit", parent, typeof(WindowExit));
            w.GetComponent<WindowExit>().windowExitPic = Make.Obj("window_exit_pic", w);
            Make.Get<Image>(w.GetComponent<WindowExit>().windowExitPic);
            Make.Label("window_exit_text", w, "str_window_exit_title");
            Button("window_exit_button_yes", w);
            Button("window_exit_button_no", w);
            w.SetActive(false);
            return w;
        }

        private static GameObject InfoWindow(GameObject parent)
        {
            GameObject w = Make.Window("window_info", parent, typeof(WindowInfo));
            WindowInfo info = w.GetComponent<WindowInfo>();
            info.windowInfoTextTitle = Make.Label("window_info_text_title", w, string.Empty).gameObject;
            info.windowInfoTextBody = Make.Label("window_info_text_body", w, string.Empty).gameObject;
            info.windowLosingButtonOk = Button("window_info_button_ok", w);
            info.windowLosingButtonCancel = Button("window_info_button_cancel", w);
            info.windowLosingButtonOkCenter = Button("window_info_button_ok_center", w);
            info.windowInfoCrystalReward = Make.Obj("window_info_crystal_reward", w);
            info.windowInfoCrystalRewardText = Make.Label("window_info_crystal_reward_text", w, string.Empty).gameObject;
            info.windowInfoServerReward = Make.Obj("window_info_server_reward", w);
            info.windowInfoServerRewardText = Make.Label("window_info_server_reward_text", w, string.Empty).gameObject;
            return w;
        }

        private static GameObject RewardsCrystalWindow(GameObject parent)
        {
            GameObject w = Make.Window("window_rewards_crystal", parent, typeof(WindowRewardsCrystal));
            WindowRewardsCrystal rewards = w.GetComponent<WindowRewardsCrystal>();
            rewards.windowRewardsCrystalCoinsCount = Make.Label("window_rewards_crystal_coins_count", w, "0").gameObject;
            rewards.windowRewardsCrystalCountCrystal = Make.Label("window_rewards_crystal_count_crystal", w, "0").gameObject;
            Button("window_rewards_crystal_click", w);
            Make.Obj("window_rewards_crystal_fly_crystal", w);
            return w;
        }

        private static GameObject TutorialWindow(GameObject parent, Tutorial tutorial)
        {
            GameObject w = Make.Window("window_tutorial", parent, typeof(WindowTutorial));
            WindowTutorial wt = w.GetComponent<WindowTutorial>();
            wt.tutorialRoot = w;
            wt.tutorialMask = Make.Obj("tutorial_mask", w);
            wt.tutorialText = Make.Label("tutorial_text", w, string.Empty).gameObject;
            wt.tutorialArrow = Make.Obj("tutorial_arrow", w);
            if (tutorial != null)
            {
                tutorial.windowTutorial = w;
            }
            return w;
        }

        private static void SettingsToggle(string name, GameObject parent, out GameObject on, out GameObject off)
        {
            GameObject button = Button(name, parent);
            on = Make.Obj(name + "_on", button);
            Make.Get<Image>(on);
            off = Make.Obj(name + "_off", button, false);
            Make.Get<Image>(off);
        }

        // ------------------------------------------------------------ login

        private static void BuildLogin()
        {
            BuildKeptObjects();
            GameObject root = BuildRoot(false).gameRootObject;

            GameObject ui = Make.Obj("login_interface", root);
            Login login = ui.AddComponent<Login>();
            Make.Label("login_title", ui, "str_login_title");
            login.buttonPlay = Button("button_play", ui, "str_login_button_play");
            login.buttonVk = Button("button_vk", ui, "str_login_button_vk");
            login.buttonFb = Button("button_fb", ui, "str_login_button_fb");
            login.windowWaiting = WaitingWindow(ui);
            login.windowNetworkError = NetworkErrorWindow(ui);
            login.windowExit = ExitWindow(ui);
        }

        // ------------------------------------------------------------ loading

        private static void BuildLoading()
        {
            GameObject root = BuildRoot(false).gameRootObject;
            GameObject group = Make.Obj("loading_scene_group", root);
            Loading loading = group.AddComponent<Loading>();
            loading.loadingSceneGroup = group;
            loading.progressCanvas = Make.Obj("progress_canvas", group);
            loading.progressBack = Make.Obj("progress_back", loading.progressCanvas);
            loading.progressLoadingBack = Make.Obj("progress_loading_back", loading.progressCanvas);
            loading.progressFill = Make.Obj("progress_fill", loading.progressCanvas);
            Make.Get<Image>(loading.progressFill).fillAmount = 0f;
            Make.Label("progress_text", loading.progressCanvas, "str_loading");
            loading.messageFail = Make.Obj("message_fail", group, false);
        }
    }
}
