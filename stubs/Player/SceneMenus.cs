// The player that stands in for Unity's player and scenes: the builders of the leagues, skin
// shop, settings, chest and box-of-skins scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        // ------------------------------------------------------------ menus

        private static void BuildLeagues()
        {
            GameController controller = BuildRoot(true);
            GameObject root = controller.gameRootObject;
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
            // The bot pictures are blank 50 by 50 textures made in code, where a Unity scene would
            // take its sprites from imported image assets referenced in the inspector.
            leagues.botPicture = Enumerable.Range(0, 10).Select(n => Sprite.Create(new Texture2D(50, 50) { name = "bot_picture_" + n }, new Rect(0f, 0f, 50f, 50f), new Vector2(0.5f, 0.5f))).ToArray();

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
            GameObject root = BuildRoot(false).gameRootObject;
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
            // The shop field is set here in code, where a Unity scene would fill it from the
            // inspector.
            shop.windowShopskinScrollcontainer.AddComponent<ShopScrollSnap>().shop = shop;
            shop.windowShopskinStorage = Make.Obj("window_shopskin_storage", w, false);
            Button("window_shopskin_button_backward", w);
        }

        private static void BuildSettings()
        {
            GameObject root = BuildRoot(false).gameRootObject;
            GameObject w = Make.Obj("window_settings", root);
            WindowSettings settings = w.AddComponent<WindowSettings>();
            settings.windowSettingsGroup = Make.Window("window_settings_group", w, null);
            GameObject group = settings.windowSettingsGroup;
            Button("window_settings_button_backward", group);
            Button("window_settings_button_credits", group);
            Button("window_settings_button_support", group);
            Button("window_settings_button_terms", group);
            Button("window_settings_button_policy", group);
            settings.windowSettingsButtonSocialPanel = Make.Obj("window_settings_button_social_panel", group);
            settings.windowSettingsButtonFb = Button("window_settings_button_fb", settings.windowSettingsButtonSocialPanel);
            settings.windowSettingsButtonVk = Button("window_settings_button_vk", settings.windowSettingsButtonSocialPanel);
            settings.windowSettingsButtonGuest = Button("window_settings_button_guest", group, null, false);
            settings.windowSettingsButtonGuestVk = Make.Obj("window_settings_button_guest_vk", group, false);
            settings.windowSettingsButtonGuestFb = Make.Obj("window_settings_button_guest_fb", group, false);
            settings.playerInfo = Make.Obj("player_info", group, false);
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
            GameObject root = BuildRoot(false).gameRootObject;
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
            Make.Get<Animator>(chest.windowChestCountCrystal);
            Make.Get<WindowsEvent>(chest.windowChestCountCrystal);
        }

        private static void BuildBoxskin()
        {
            GameObject root = BuildRoot(false).gameRootObject;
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
    /// <summary>
    /// The shop scene's scroll snap (a UI part of the scene, not one of the game's scripts): it
    /// shows one page, a child of the scroll container, at a time and, as the scene hooks it,
    /// tells the shop window which: UpdateValue(index, page name). The first page shows at the
    /// start; a swipe comes as the player's event NextScreen, PreviousScreen or GoToScreen N, and
    /// plays the scroll sound. The game's input lock holds swipes.
    /// </summary>
    public class ShopScrollSnap : MonoBehaviour
    {
        public WindowShopSkin shop;
        private int page;

        private void Start()
        {
            Show(0);
        }

        public void NextScreen()
        {
            Swipe(page + 1);
        }

        public void PreviousScreen()
        {
            Swipe(page - 1);
        }

        public void GoToScreen(string index)
        {
            Swipe(int.Parse(index));
        }

        private void Swipe(int index)
        {
            if (GameObject.Find("global_manager").GetComponent<GlobalManager>().IsLock())
            {
                Debug.Log("LOCK swipe");
                return;
            }
            if (Show(index))
            {
                shop.ShopButtonClickSound();
            }
        }

        private bool Show(int index)
        {
            if (index < 0 || index >= transform.childCount)
            {
                return false;
            }
            page = index;
            shop.UpdateValue(index, transform.GetChild(index).name);
            return true;
        }
    }
}
