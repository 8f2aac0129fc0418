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
    public static class Scenes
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
        private static GameObject BuildRoot(out GameController controller, bool tutorial)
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
            controller = gc.AddComponent<GameController>();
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
            return root;
        }

        private static GameObject Button(string name, GameObject parent, string label = null, bool active = true)
        {
            GameObject go = Make.Obj(name, parent, active);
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
            GameController controller;
            GameObject root = BuildRoot(out controller, false);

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
            GameController controller;
            GameObject root = BuildRoot(out controller, false);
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

        // ------------------------------------------------------------ level

        private static void BuildLevel()
        {
            GameController controller;
            GameObject root = BuildRoot(out controller, true);
            GameObject gc = controller.gameObject;
            Tutorial tutorial = gc.GetComponent<Tutorial>();
            GlobalManager globalManager = Global;

            // The world: water, level groups, explosions, tutorial board objects.
            GameObject water = Make.Obj("water_group", root, new Vector3(0f, -16f, 0f));
            Make.Get<Animator>(water);
            Make.Get<BoxCollider2D>(water);
            GameObject waterCollider = Make.Obj("water_collider", water);
            waterCollider.AddComponent<BoxCollider2D>();
            waterCollider.AddComponent<WaterCollider>();
            Make.Sprite("water_glow_main", water).gameObject.AddComponent<Animator>();
            Make.Obj("level_metr_group", root);
            GameObject pipeRoot = Make.Obj("board_pipe_group_root", root);

            GameObject camera = controller.cameraObject.gameObject;
            Make.Get<Animator>(Make.Obj("camera_target_small", camera));
            GameObject cullTop = Make.Obj("collider_culling_top", camera, new Vector3(0f, 12f, 0f));
            Make.Get<BoxCollider2D>(cullTop).isTrigger = true;
            cullTop.AddComponent<OcclusionCulling>();
            GameObject cullBottom = Make.Obj("collider_culling_bottom", camera, new Vector3(0f, -12f, 0f));
            Make.Get<BoxCollider2D>(cullBottom).isTrigger = true;
            cullBottom.AddComponent<OcclusionCulling>();
            GameObject cullCamera = Make.Obj("collider_culling_camera", camera);
            Make.Get<BoxCollider2D>(cullCamera).isTrigger = true;
            cullCamera.AddComponent<OcclusionCullingCamera>();
            Make.Get<BoxCollider2D>(Make.Obj("collider_culling_camera_long", camera)).isTrigger = true;

            FxExplosionGroup fx = controller.fxExplosionGroup.GetComponent<FxExplosionGroup>();
            List<GameObject> explosions = new List<GameObject>();
            foreach (string skin in SkinIds(globalManager))
            {
                GameObject e = Make.Obj("fx_explosion_ball_" + skin, controller.fxExplosionGroup);
                e.AddComponent<FxExplosion>();
                e.AddComponent<Animator>();
                e.AddComponent<SpriteRenderer>();
                explosions.Add(e);
            }
            fx.fxGroup = explosions.ToArray();
            fx.fxContinue = Make.Obj("fx_continue", controller.fxExplosionGroup, false);
            fx.fxContinue.AddComponent<Animator>();
            fx.fxContinue.AddComponent<SpriteRenderer>();

            GameObject tutorialRoot = Make.Obj("tutorial_root", root);
            tutorialRoot.AddComponent<Animator>();
            tutorial.tutorialRoot = tutorialRoot;
            tutorial.tutorialArrowWay = Make.Obj("tutorial_arrow_way", tutorialRoot);
            tutorial.tutorialArrowWay.AddComponent<Animator>();
            tutorial.tutorialAreaClick = Make.Obj("tutorial_area_click", tutorialRoot);
            tutorial.tutorialAreaClick.AddComponent<Animator>();
            tutorial.tutorialHandTemp = Make.Obj("tutorial_hand_temp", tutorialRoot);
            tutorial.tutorialHandTemp.AddComponent<Animator>();
            tutorial.tutorialHandTemp.AddComponent<WindowsEvent>();
            tutorial.tutorialBallShell = Make.Obj("tutorial_ball_shell", root, new Vector3(3.5f, -5.5f, -3.6f));
            tutorial.tutorialBallShell.AddComponent<Animator>();
            tutorial.tutorialBallShell.AddComponent<WindowsEvent>();

            Block block = gc.AddComponent<Block>();
            block.metr_bonus = 100;
            block.levelMetrPrefabe = (GameObject)Resources.Load(Prefabs.LevelMetr);
            block.boardCrackSprite = (GameObject)Resources.Load(Prefabs.BoardCrack);
            block.boardPipeGroupRoot = pipeRoot;

            BuildGameInterface(root, controller, tutorial);
        }

        private static IEnumerable<string> SkinIds(GlobalManager globalManager)
        {
            List<string> ids = new List<string>();
            if (globalManager != null)
            {
                ids.Add(globalManager.GetCurrentSkin().ToString());
                foreach (var skin in globalManager.skins)
                {
                    ids.Add(skin.skinsId.ToString());
                }
            }
            return ids.Distinct();
        }

        private static void BuildGameInterface(GameObject root, GameController controller, Tutorial tutorial)
        {
            GameObject ui = Make.Obj("game_interface", root);
            GameInterface gi = ui.AddComponent<GameInterface>();
            ui.AddComponent<GameXmlParser>();

            // Top panel: heights, crystals, the rivals' strip.
            GameObject top = Make.Obj("top_panel_group", ui);
            top.AddComponent<TopPanelGroup>();
            Make.Get<Image>(top);
            gi.topPanelGroup = top;
            gi.hightValue = Make.Label("hight_value", top, "0 m").gameObject;
            gi.bestHightValue = Make.Label("best_hight_value", top, "0 m").gameObject;
            Make.Label("best_hight_title", top, "str_best_height");
            gi.coinsCount = Make.Label("coins_count", top, "0").gameObject;
            Make.Get<Image>(Make.Obj("coins_icon_glow", top)).enabled = false;
            Make.Obj("fx_coin_object_static_1", top).AddComponent<ParticleSystem>().Stop();
            Make.Obj("coins_fly_crystal", top);
            gi.topPanelRangeSpr = Make.Obj("top_panel_range_spr", top);
            Make.Get<Image>(gi.topPanelRangeSpr);
            gi.topPanelRangeIcons = Make.Obj("top_panel_range_icons", top);
            gi.topPanelPlayerIcon = Make.Obj("top_panel_player_icon", top, false);
            Make.Get<Image>(gi.topPanelPlayerIcon);

            // Buttons on the screen edge; pause and daily show once play starts or a quest is set.
            GameObject buttons = Make.Obj("interface_buttons", ui);
            InterfaceButtons ib = buttons.AddComponent<InterfaceButtons>();
            gi.interfaceButtons = buttons;
            ib.interfaceButtonPause = Button("interface_button_pause", buttons, null, false);
            ib.interfaceButtonDaily = Button("interface_button_daily", buttons, null, false);
            ib.interfaceButtonSettings = Button("interface_button_settings", buttons);
            GameObject group = Make.Window("interface_button_settings_group", buttons, null, false);
            ib.interfaceButtonSettingsGroup = group;
            SettingsToggle("interface_button_settings_music", group, out ib.interfaceButtonSettingsMusicOn, out ib.interfaceButtonSettingsMusicOff);
            SettingsToggle("interface_button_settings_sound", group, out ib.interfaceButtonSettingsSoundOn, out ib.interfaceButtonSettingsSoundOff);
            SettingsToggle("interface_button_settings_record", group, out ib.interfaceButtonSettingsRecordOn, out ib.interfaceButtonSettingsRecordOff);
            Button("interface_button_settings_everyplay", group);
            Button("interface_button_settings_info", group);

            GameObject dark = Make.Window("interface_windows_dark", ui, null, false);
            gi.interfaceWindowsDark = dark;

            gi.windowLosing = BuildLosingWindow(ui);

            gi.windowContinue = Make.Window("window_continue", ui, typeof(WindowContinue));
            Make.Label("window_continue_title", gi.windowContinue, "str_window_continue_title");
            Button("window_continue_button_ads", gi.windowContinue);
            Button("window_continue_button_cancel_click", gi.windowContinue);

            gi.windowInfo = InfoWindow(ui);

            gi.windowPostmessage = Make.Window("window_postmessage", ui, typeof(WindowPostmessage));
            Button("window_postmessage_button_yes", gi.windowPostmessage);
            Button("window_postmessage_button_no", gi.windowPostmessage);

            gi.windowDaily = Make.Window("window_daily", ui, typeof(WindowDaily));
            WindowDaily daily = gi.windowDaily.GetComponent<WindowDaily>();
            daily.windowDailyTextBody = Make.Label("window_daily_text_body", gi.windowDaily, string.Empty).gameObject;
            daily.windowDailyTextReward = Make.Label("window_daily_text_reward", gi.windowDaily, string.Empty).gameObject;
            daily.windowDailyTextRewardValue = Make.Label("window_daily_text_reward_value", gi.windowDaily, string.Empty).gameObject;
            Button("window_daily_button_ok", gi.windowDaily);

            gi.windowPause = BuildPauseWindow(ui);

            gi.windowBonus = Make.Window("window_bonus", ui, typeof(WindowBonus), false);
            gi.windowBonusRange = Make.Window("window_bonus_range", ui, typeof(WindowBonusRange), false);

            gi.windowWinning = Make.Window("window_winning", ui, typeof(WindowWinning));
            WindowWinning winning = gi.windowWinning.GetComponent<WindowWinning>();
            winning.windowWinningTextBody = Make.Label("window_winning_text_body", gi.windowWinning, "str_window_winning_text").gameObject;
            winning.windowWinningTextBodyBig = Make.Label("window_winning_text_body_big", gi.windowWinning, "str_window_winning_text_big", false).gameObject;
            winning.windowWinningSkinGroup = Make.Obj("window_winning_skin_group", gi.windowWinning);
            winning.windowWinningSkin = Make.Obj("window_winning_skin", winning.windowWinningSkinGroup);
            Make.Get<Image>(winning.windowWinningSkin);
            winning.windowWinningSkinBackglow = Make.Obj("window_winning_skin_backglow", winning.windowWinningSkinGroup);
            Make.Get<Image>(winning.windowWinningSkinBackglow);
            winning.windowWinningSkinOverglow = Make.Obj("window_winning_skin_overglow", winning.windowWinningSkinGroup);
            Make.Get<Image>(winning.windowWinningSkinOverglow);
            Button("window_winning_button_ok", gi.windowWinning);

            gi.windowRewardsCrystal = RewardsCrystalWindow(ui);
            gi.windowTutorial = TutorialWindow(ui, tutorial);
            gi.windowWaiting = WaitingWindow(ui);
            gi.windowNetworkError = NetworkErrorWindow(ui);
            gi.windowExit = ExitWindow(ui);

            // The debug panel.
            gi.cheaterBtn = Button("cheater_btn", ui);
            gi.cheater = Make.Obj("cheater", ui, false);
            Button("cheater_skip", gi.cheater, "skip");
            Button("cheater_add_crystal_100", gi.cheater, "+100");
            Button("cheater_next_league", gi.cheater, "next league");
            Button("cheater_hide", gi.cheater, "hide");
            gi.cheaterInfoBlock = Make.Label("cheater_info_block", gi.cheater, string.Empty).gameObject;
            gi.cheaterNextCurleagueText = Make.Label("cheater_next_curleague_text", gi.cheater, string.Empty).gameObject;
            gi.fpsCounter = Make.Label("fps_counter", ui, string.Empty, false);
        }

        private static GameObject BuildLosingWindow(GameObject ui)
        {
            GameObject w = Make.Window("window_losing", ui, typeof(WindowLosing));
            WindowLosing losing = w.GetComponent<WindowLosing>();
            losing.windowLosingTitleText = Make.Label("window_losing_title_text", w, string.Empty).gameObject;
            losing.windowLosingRewards = Make.Obj("window_losing_rewards", w);
            losing.windowLosingAllCoins = Make.Label("window_losing_all_coins", w, string.Empty).gameObject;
            losing.bonusAds = Button("window_losing_bonus_ads", losing.windowLosingRewards, null, false);
            losing.bonusChest = Button("window_losing_bonus_chest", losing.windowLosingRewards, null, false);
            losing.bonusBoxskin = Button("window_losing_bonus_boxskin", losing.windowLosingRewards, null, false);
            losing.bonusWaiting = Button("window_losing_bonus_waiting", losing.windowLosingRewards, null, false);
            losing.bonusWaitingText = Make.Label("window_losing_bonus_waiting_text", losing.bonusWaiting, string.Empty).gameObject;
            losing.bonusWaitingTime = Make.Label("window_losing_bonus_waiting_time", losing.bonusWaiting, string.Empty).gameObject;

            losing.windowLosingListPlayer = Make.Obj("window_losing_list_player", w, false);
            losing.windowLosingListPlayerArray = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject slot = Make.Obj("window_losing_player_" + (i + 1), losing.windowLosingListPlayer);
                WindowLosingPlayer player = slot.AddComponent<WindowLosingPlayer>();
                player.namePlayer = Make.Label("name_player", slot, string.Empty).gameObject;
                player.height = Make.Label("height", slot, string.Empty).gameObject;
                player.position = Make.Label("position", slot, string.Empty).gameObject;
                player.points = Make.Obj("points", slot, false);
                player.iconImage = Make.Get<Image>(Make.Obj("icon_image", slot));
                player.iconFrame = Make.Get<Image>(Make.Obj("icon_frame", slot));
                player.iconFrameMe = Make.Get<Image>(Make.Obj("icon_frame_me", slot));
                losing.windowLosingListPlayerArray[i] = slot;
            }
            losing.windowLosingSocial = Make.Obj("window_losing_social", w);
            Make.Label("window_losing_social_text", losing.windowLosingSocial, "str_window_losing_social");
            Button("window_losing_fb_click", losing.windowLosingSocial);
            Button("window_losing_vk_click", losing.windowLosingSocial);
            losing.windowLosingBestBack = Make.Obj("window_losing_best_back", w);
            losing.windowLosingShare = Make.Obj("window_losing_share", w, false);
            Button("window_losing_share_click", losing.windowLosingShare);
            losing.windowLosingShareIconVK = Make.Obj("window_losing_share_icon_vk", losing.windowLosingShare);
            losing.windowLosingShareIconFB = Make.Obj("window_losing_share_icon_fb", losing.windowLosingShare);

            Button("window_losing_button_leagues", w);
            Button("window_losing_button_restart", w);
            Button("window_losing_button_skins", w);
            losing.windowLosingButtonReplay = Button("window_losing_button_replay", w);
            losing.windowLosingButtonReplay.GetComponent<BoxCollider2D>().enabled = false;
            losing.windowLosingButtonSettings = Button("window_losing_button_settings", w);
            GameObject group = Make.Window("window_losing_settings_group", w, null, false);
            losing.windowLosingSettingsGroup = group;
            SettingsToggle("window_losing_button_settings_music", group, out losing.windowLosingButtonSettingsMusicOn, out losing.windowLosingButtonSettingsMusicOff);
            SettingsToggle("window_losing_button_settings_sound", group, out losing.windowLosingButtonSettingsSoundOn, out losing.windowLosingButtonSettingsSoundOff);
            SettingsToggle("window_losing_button_settings_record", group, out losing.windowLosingButtonSettingsRecordOn, out losing.windowLosingButtonSettingsRecordOff);
            Button("window_losing_button_settings_everyplay", group);
            Button("window_losing_button_settings_info", group);
            losing.botPicture = new Sprite[0];
            return w;
        }

        private static GameObject BuildPauseWindow(GameObject ui)
        {
            GameObject w = Make.Window("window_pause", ui, typeof(WindowPause));
            WindowPause pause = w.GetComponent<WindowPause>();
            pause.windowPauseBack = Make.Obj("window_pause_back", w);
            pause.windowPauseIcon = Make.Obj("window_pause_icon_group", w);
            pause.windowPauseButtonIcon = Button("window_pause_icon", pause.windowPauseIcon);
            Text countdown = Make.Label("window_pause_text", w, "3");
            countdown.enabled = false;
            countdown.gameObject.AddComponent<GradientSprite>();
            pause.windowPauseText = countdown.gameObject;
            pause.windowPauseButtonLeagues = Button("window_pause_button_leagues", w);
            pause.windowPauseButtonSkins = Button("window_pause_button_skins", w);
            pause.windowPauseButtonReplay = Button("window_pause_button_replay", w);
            pause.windowPauseButtonSettings = Button("window_pause_button_settings", w);
            GameObject group = Make.Window("window_pause_settings_group", w, null, false);
            pause.windowPauseSettingsGroup = group;
            SettingsToggle("window_pause_button_settings_music", group, out pause.windowPauseButtonSettingsMusicOn, out pause.windowPauseButtonSettingsMusicOff);
            SettingsToggle("window_pause_button_settings_sound", group, out pause.windowPauseButtonSettingsSoundOn, out pause.windowPauseButtonSettingsSoundOff);
            SettingsToggle("window_pause_button_settings_record", group, out pause.windowPauseButtonSettingsRecordOn, out pause.windowPauseButtonSettingsRecordOff);
            Button("window_pause_button_settings_everyplay", group);
            Button("window_pause_button_settings_info", group);
            return w;
        }

        // ------------------------------------------------------------ menus

        private static void BuildLeagues()
        {
            GameController controller;
            GameObject root = BuildRoot(out controller, true);
            GameObject w = Make.Obj("window_leagues", root);
            WindowLeagues leagues = w.AddComponent<WindowLeagues>();
            leagues.windowLeaguesScroll = Make.Obj("window_leagues_scroll", w, false);
            leagues.windowLeaguesContentPanel = Make.Obj("window_leagues_content_panel", leagues.windowLeaguesScroll);
            Make.Obj("window_leagues_row_top_empty", leagues.windowLeaguesContentPanel);
            leagues.windowLeaguesPlayerPrefabe = (GameObject)Resources.Load(Prefabs.LeaguesPlayer);
            leagues.tempBuffer = Make.Obj("temp_buffer", w, false);
            leagues.windowLeaguesTitleLeftTime = Make.Label("window_leagues_title_left_time", w, "str_window_leagues_left_time").gameObject;
            Button("window_leagues_button_backward", w);
            for (int i = 1; i <= 3; i++)
            {
                Button("window_leagues_rewards_place" + i, w);
            }
            leagues.windowLeaguesRewardsPlaceCrystalValue_1 = Make.Label("window_leagues_rewards_place_crystal_value_1", w, "0").gameObject;
            leagues.windowLeaguesRewardsPlaceCrystalValue_2 = Make.Label("window_leagues_rewards_place_crystal_value_2", w, "0").gameObject;
            leagues.windowLeaguesRewardsPlaceCrystalValue_3 = Make.Label("window_leagues_rewards_place_crystal_value_3", w, "0").gameObject;
            leagues.windowLeaguesCurrentLeagueIcon = Make.Obj("window_leagues_current_league_icon", w);
            Make.Get<Image>(leagues.windowLeaguesCurrentLeagueIcon);
            leagues.windowLeaguesCurrentLeagueName = Make.Label("window_leagues_current_league_name", w, string.Empty).gameObject;
            GameObject strip = Make.Obj("window_leagues_strip", w);
            GlobalManager globalManager = Global;
            string[] names = globalManager != null ? globalManager.GetLeaguesList() : new string[0];
            leagues.windowLeaguesArray = names.Select(n => Make.Get<Image>(Make.Obj("window_leagues_icon_" + n, strip)).gameObject).ToArray();
            leagues.botPicture = new Sprite[0];

            leagues.windowAuth = Make.Window("window_auth", w, null, false);
            Make.Label("window_auth_text", leagues.windowAuth, "str_window_auth_text");
            Button("window_auth_button_close", leagues.windowAuth);
            Button("window_auth_fb_login_click", leagues.windowAuth);
            Button("window_auth_vk_login_click", leagues.windowAuth);
            leagues.windowDark = Make.Window("window_dark", w, null);
            leagues.windowWaiting = WaitingWindow(w);
            leagues.windowInfo = InfoWindow(w);
            leagues.windowNetworkError = NetworkErrorWindow(w);
            leagues.windowRewardsCrystal = RewardsCrystalWindow(w);
            TutorialWindow(w, controller.GetComponent<Tutorial>());
        }

        private static void BuildShopskin()
        {
            GameController controller;
            GameObject root = BuildRoot(out controller, false);
            Make.Obj("purchaser").AddComponent<Purchaser>();
            GameObject w = Make.Obj("window_shopskin", root);
            WindowShopSkin shop = w.AddComponent<WindowShopSkin>();
            shop.buttonBuy = Button("window_shopskin_button_buy", w);
            shop.buttonBuyPrice = Make.Label("button_buy_price", shop.buttonBuy, string.Empty).gameObject;
            shop.buttonBuyName = Make.Label("button_buy_name", shop.buttonBuy, string.Empty).gameObject;
            shop.buttonBuyPriceFly = Make.Label("button_buy_price_fly", shop.buttonBuy, string.Empty).gameObject;
            Make.Get<WindowsEvent>(shop.buttonBuyPriceFly);
            Make.Get<Animator>(shop.buttonBuyPriceFly);
            GameObject random = Button("window_shopskin_button_random", w);
            shop.buttonRandomSkinCheckbox = Make.Obj("button_random_skin_checkbox", random);
            Make.Get<Image>(shop.buttonRandomSkinCheckbox);
            shop.buttonAdsDisable = Button("window_shopskin_button_ads_disable", w);
            shop.nameSkinText = Make.Label("name_skin_text", w, string.Empty).gameObject;
            shop.skinsCountValue = Make.Label("skins_count_value", w, string.Empty).gameObject;
            shop.windowShopskinNameSkin = Make.Obj("window_shopskin_name_skin", w);
            Make.Get<Animator>(shop.windowShopskinNameSkin);
            Make.Get<WindowsEvent>(shop.windowShopskinNameSkin);
            shop.windowShopskinWaiting = Make.Window("window_shopskin_waiting", w, null, false);
            shop.windowNetworkError = NetworkErrorWindow(w);
            shop.windowShopskinScrollcontainer = Make.Obj("window_shopskin_scrollcontainer", w);
            shop.windowShopskinStorage = Make.Obj("window_shopskin_storage", w, false);
            Button("window_shopskin_button_backward", w);
        }

        private static void BuildSettings()
        {
            GameController controller;
            GameObject root = BuildRoot(out controller, false);
            GameObject w = Make.Obj("window_settings", root);
            WindowSettings settings = w.AddComponent<WindowSettings>();
            settings.windowSettingsGroup = Make.Window("window_settings_group", w, null);
            GameObject group = settings.windowSettingsGroup;
            Button("window_settings_button_backward", group);
            Button("window_settings_button_credits", group);
            Button("window_settings_button_support", group);
            Button("window_settings_button_terms", group);
            Button("window_settings_button_policy", group);
            settings.windowSettingsButtonSocialPanel = Make.Obj("window_settings_button_social_panel", group, false);
            settings.windowSettingsButtonFb = Button("window_settings_button_fb", settings.windowSettingsButtonSocialPanel);
            settings.windowSettingsButtonVk = Button("window_settings_button_vk", settings.windowSettingsButtonSocialPanel);
            settings.windowSettingsButtonGuest = Button("window_settings_button_guest", group, null, false);
            settings.windowSettingsButtonGuestVk = Make.Obj("window_settings_button_guest_vk", group, false);
            settings.windowSettingsButtonGuestFb = Make.Obj("window_settings_button_guest_fb", group, false);
            settings.playerInfo = Make.Obj("player_info", group);
            settings.playerInfoImage = Make.Get<Image>(Make.Obj("player_info_image", settings.playerInfo));
            settings.playerInfoName = Make.Label("player_info_name", settings.playerInfo, string.Empty);
            settings.playerInfoVk = Make.Obj("player_info_vk", settings.playerInfo, false);
            settings.playerInfoFb = Make.Obj("player_info_fb", settings.playerInfo, false);

            settings.windowCredits = Make.Window("window_credits", w, null, false);
            settings.windowCreditsNameGroup = Make.Obj("window_credits_name_group", settings.windowCredits);
            settings.windowCreditsNameGroup.AddComponent<Animator>();
            Button("window_credits_buttons_close", settings.windowCredits);
            settings.windowAction = Make.Window("window_action", w, null, false);
            Button("window_action_button_linking", settings.windowAction);
            Button("window_action_button_change_profile", settings.windowAction);
            settings.windowWaiting = WaitingWindow(w);
            settings.windowNetworkError = NetworkErrorWindow(w);
        }

        private static void BuildChest()
        {
            GameController controller;
            GameObject root = BuildRoot(out controller, false);
            GameObject w = Make.Obj("window_chest", root);
            WindowChest chest = w.AddComponent<WindowChest>();
            chest.coinsCount = Make.Label("coins_count", w, "0").gameObject;
            chest.chestAnimController = Make.Obj("chest_anim_controller", w);
            Make.Get<Animator>(chest.chestAnimController);
            Make.Get<WindowsEvent>(chest.chestAnimController);
            chest.chestAnimShow = Make.Obj("chest_anim_show", chest.chestAnimController);
            chest.chestAnimStatic = Make.Obj("chest_anim_static", chest.chestAnimController, false);
            chest.chestAnimOpen = Make.Obj("chest_anim_open", chest.chestAnimController, false);
            chest.chestAnimStaticFin = Make.Obj("chest_anim_static_fin", chest.chestAnimController, false);
            chest.chestAnimGet = Make.Obj("chest_anim_get", chest.chestAnimController, false);
            chest.chestAnimStaticAfterGet = Make.Obj("chest_anim_static_after_get", chest.chestAnimController, false);
            chest.windowChestMessage = Make.Obj("window_chest_message", w, false);
            chest.windowChestMessageText = Make.Label("window_chest_message_text", chest.windowChestMessage, string.Empty).gameObject;
            chest.windowChestMessageTime = Make.Label("window_chest_message_time", chest.windowChestMessage, string.Empty).gameObject;
            chest.windowChestButtonOpen = Button("window_chest_button_open", w, null, false);
            chest.windowChestButtonGetcrystals = Button("window_chest_button_getcrystals", w, null, false);
            chest.windowChestButtonExit = Button("window_chest_button_exit", w, null, false);
            chest.windowChestCountCrystal = Make.Label("window_chest_count_crystal", w, string.Empty).gameObject;
        }

        private static void BuildBoxskin()
        {
            GameController controller;
            GameObject root = BuildRoot(out controller, false);
            GameObject w = Make.Obj("window_boxskin", root);
            WindowBoxskin box = w.AddComponent<WindowBoxskin>();
            box.coinsCount = Make.Label("coins_count", w, "0").gameObject;
            box.boxAnimSkinController = Make.Obj("box_anim_skin_controller", w);
            Make.Get<Animator>(box.boxAnimSkinController);
            Make.Get<WindowsEvent>(box.boxAnimSkinController);
            box.boxAnimShow = Make.Obj("box_anim_show", box.boxAnimSkinController);
            box.boxAnimStatic = Make.Obj("box_anim_static", box.boxAnimSkinController, false);
            box.boxAnimOpen = Make.Obj("box_anim_open", box.boxAnimSkinController, false);
            box.boxAnimFinStatic = Make.Obj("box_anim_fin_static", box.boxAnimSkinController, false);
            box.windowBoxskinPrice = Make.Window("window_boxskin_price", w, null);
            box.windowBoxskinButtonOpen = Button("window_boxskin_button_open", w, null, false);
            box.windowBoxskinButtonGet = Button("window_boxskin_button_get", w, null, false);
            box.windowBoxskinButtonGetball = Button("window_boxskin_button_getball", w, null, false);
            Button("window_boxskin_button_backward", w);
        }
    }
}
