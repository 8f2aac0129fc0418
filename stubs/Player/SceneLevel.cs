// The player that stands in for Unity's player and scenes: the level scene's builder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        // ------------------------------------------------------------ level

        private static void BuildLevel()
        {
            GameController controller = BuildRoot(true);
            GameObject root = controller.gameRootObject;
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
            GameObject fish = Make.Obj("fish_small_group", water);
            fish.AddComponent<Animator>();
            GameObject fishCollider = Make.Obj("fish_collider", fish);
            fishCollider.AddComponent<BoxCollider2D>();
            fishCollider.AddComponent<FishCollider>();
            // The jumping fish: WaterFish on its collider starts the jump clip, whose end
            // (FishEventJumpEnd) puts it back.
            GameObject jumpingFish = Make.Obj("fish", water, new Vector3(2f, 1f, 0f));
            jumpingFish.AddComponent<Animator>();
            Fish fishParts = jumpingFish.AddComponent<Fish>();
            fishParts.fishStatic = Make.Sprite("fish_static", jumpingFish).gameObject;
            fishParts.fishJump = Make.Obj("fish_jump", jumpingFish, false);
            fishParts.fishJump.AddComponent<Animator>();
            fishParts.fishJump.AddComponent<WindowsEvent>();
            fishParts.fishCollider = Make.Obj("fish_water_collider", jumpingFish);
            fishParts.fishCollider.AddComponent<BoxCollider2D>().isTrigger = true;
            fishParts.fishCollider.AddComponent<WaterFish>().fish = jumpingFish;
            Make.Obj("level_metr_group", root);
            GameObject pipeRoot = Make.Obj("board_pipe_group_root", root);

            // Block starts before the culling colliders, which take its block list in their Start.
            Block block = gc.AddComponent<Block>();
            block.metr_bonus = 100;
            block.levelMetrPrefabe = (GameObject)Resources.Load(Prefabs.LevelMetr);
            block.boardCrackSprite = (GameObject)Resources.Load(Prefabs.BoardCrack);
            block.boardPipeGroupRoot = pipeRoot;
            Make.Obj("pipe_drop_generate", root, new Vector3(-3f, 6f, 0f)).AddComponent<DropGenerate>();

            GameObject camera = controller.cameraObject.gameObject;
            GameObject cameraTarget = Make.Obj("camera_target_small", camera);
            Make.Get<Animator>(cameraTarget);
            cameraTarget.AddComponent<WindowsEvent>(); // the secret room camera clips' events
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
                e.AddComponent<WindowsEvent>(); // the explosion clip's BallExplosionEventEnd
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
            // The windows the queue may open from GameInterface.Start hide themselves in their own
            // Start, so that runs first, as in the scene's script order.
            GameObject continueWindow = Make.Window("window_continue", ui, typeof(WindowContinue));
            GameObject infoWindow = InfoWindow(ui);
            GameInterface gi = ui.AddComponent<GameInterface>();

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

            gi.windowContinue = continueWindow;
            Make.Label("window_continue_title", gi.windowContinue, "str_window_continue_title");
            Button("window_continue_button_ads", gi.windowContinue);
            Button("window_continue_button_cancel_click", gi.windowContinue);

            gi.windowInfo = infoWindow;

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
    }
}
