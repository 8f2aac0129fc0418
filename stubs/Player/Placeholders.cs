// The player that stands in for Unity's player and scenes: the general fill rule. In a Unity
// scene every inspector reference is set; here an unset public GameObject or component field of a
// game script gets a blank child object named the way the scripts look it up (windowPause ->
// window_pause), carrying the game component of the same type name or the field's own type.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Placeholders
    {
        private static readonly Assembly GameAssembly = typeof(GameController).Assembly;
        private const int MaxDepth = 3;

        /// <summary>Fills the unset references of every game script in the tree.</summary>
        public static void Fill(GameObject root)
        {
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                FillComponent(mb, MaxDepth);
            }
        }

        private static void FillComponent(MonoBehaviour mb, int depth)
        {
            if (depth <= 0 || mb.GetType().Assembly != GameAssembly)
            {
                return;
            }
            foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = f.FieldType;
                bool isObject = type == typeof(GameObject);
                if ((!isObject && !typeof(Component).IsAssignableFrom(type)) || f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null
                    || f.GetCustomAttribute<HideInInspector>() != null)
                {
                    continue;
                }
                if ((UnityEngine.Object)f.GetValue(mb) != null)
                {
                    continue;
                }
                GameObject go = Make.Obj(SnakeCase(f.Name), mb.gameObject);
                Type own = isObject ? GameAssembly.GetType(PascalCase(f.Name)) : type;
                Component component = null;
                if (own != null && typeof(Component).IsAssignableFrom(own) && !own.IsAbstract)
                {
                    component = typeof(Transform).IsAssignableFrom(own) ? go.transform : (go.GetComponent(own) ?? go.AddComponent(own));
                }
                // A blank UI element: what the scripts most often take from a referenced object.
                Make.Get<Animator>(go);
                Make.Get<Image>(go);
                Text text = Make.Get<Text>(go);
                text.font = Make.Chewy;
                f.SetValue(mb, isObject ? (object)go : component);
                foreach (MonoBehaviour added in go.GetComponents<MonoBehaviour>())
                {
                    FillComponent(added, depth - 1);
                }
            }
        }

        /// <summary>windowPauseButtonIcon -> window_pause_button_icon, boardBack_1 -> board_back_1.</summary>
        public static string SnakeCase(string name)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (char.IsUpper(c))
                {
                    if (i > 0 && name[i - 1] != '_')
                    {
                        sb.Append('_');
                    }
                    sb.Append(char.ToLowerInvariant(c));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        private static string PascalCase(string name)
        {
            return name.Length == 0 ? name : char.ToUpperInvariant(name[0]) + name.Substring(1);
        }
    }

    /// <summary>Small helpers the scene and prefab builders share.</summary>
    public static class Make
    {
        public static readonly Font Chewy = new Font { name = "chewy" };

        // Every name WindowsControlInput.OnMouseDown branches on.
        private static readonly HashSet<string> ClickNames = new HashSet<string>
        {
            "lock_object", "lock_interface",
            "interface_button_settings", "interface_button_settings_music", "interface_button_settings_sound",
            "interface_button_settings_record", "interface_button_settings_everyplay", "interface_button_settings_info",
            "interface_button_pause", "interface_button_daily",
            "button_play", "button_fb", "button_vk",
            "window_pause_icon", "window_pause_button_leagues", "window_pause_button_replay", "window_pause_button_skins",
            "window_pause_button_settings", "window_pause_button_settings_music", "window_pause_button_settings_sound",
            "window_pause_button_settings_record", "window_pause_button_settings_everyplay", "window_pause_button_settings_info",
            "window_network_error_button_ok",
            "window_losing_button_leagues", "window_losing_button_replay", "window_losing_button_restart",
            "window_losing_button_skins", "window_losing_button_settings",
            "window_losing_bonus_ads", "window_losing_bonus_chest", "window_losing_bonus_boxskin", "window_losing_bonus_waiting",
            "window_losing_button_settings_music", "window_losing_button_settings_sound", "window_losing_button_settings_record",
            "window_losing_button_settings_everyplay", "window_losing_button_settings_info",
            "window_losing_fb_click", "window_losing_vk_click", "window_losing_share_click",
            "window_winning_button_ok",
            "window_settings_button_backward", "window_settings_button_credits", "window_settings_button_support",
            "window_settings_button_terms", "window_settings_button_policy", "window_settings_button_fb",
            "window_settings_button_vk", "window_credits_buttons_close", "window_settings_button_guest",
            "window_chest_button_open", "window_chest_button_getcrystals", "window_chest_button_exit",
            "window_boxskin_button_backward", "window_boxskin_button_open", "window_boxskin_button_getball", "window_boxskin_button_get",
            "window_shopskin_button_backward", "window_shopskin_button_buy", "window_shopskin_button_random",
            "window_shopskin_button_ads_disable",
            "window_leagues_button_backward",
            "window_auth_button_close", "window_auth_fb_login_click", "window_auth_vk_login_click",
            "window_daily_button_ok", "window_rewards_crystal_click",
            "window_info_button_ok", "window_info_button_cancel", "window_info_button_ok_center",
            "window_leagueup_button_ok", "window_postmessage_button_yes", "window_postmessage_button_no",
            "window_exit_button_yes", "window_exit_button_no",
            "window_continue_button_ads", "window_continue_button_cancel_click",
            "window_action_button_linking", "window_action_button_change_profile",
        };

        private static readonly HashSet<string> CheaterNames = new HashSet<string>
        {
            "cheater_skip", "cheater_add_crystal_100", "cheater_next_league", "cheater_btn", "cheater_hide",
        };

        public static T Get<T>(GameObject go) where T : Component
        {
            T found = go.GetComponent<T>();
            return found != null ? found : go.AddComponent<T>();
        }

        /// <summary>A new object under parent (a root when parent is null); clickable names get their parts.</summary>
        public static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            if (ClickNames.Contains(name) || name.StartsWith("window_leagues_rewards_place", StringComparison.Ordinal))
            {
                Get<WindowsControlInput>(go);
                Get<WindowsEvent>(go);
                Get<Animator>(go);
                Get<BoxCollider2D>(go);
                Get<Image>(go);
            }
            else if (CheaterNames.Contains(name))
            {
                Get<Cheater>(go);
                Get<BoxCollider2D>(go);
                Get<Image>(go);
            }
            if (!active)
            {
                go.SetActive(false);
            }
            return go;
        }

        public static GameObject Obj(string name, GameObject parent, Vector3 localPosition)
        {
            GameObject go = Obj(name, parent);
            go.transform.localPosition = localPosition;
            return go;
        }

        public static Text Label(string name, GameObject parent, string text, bool active = true)
        {
            GameObject go = Obj(name, parent, active);
            Text t = Get<Text>(go);
            t.text = text;
            t.font = Chewy;
            return t;
        }

        public static TextMesh Mesh(string name, GameObject parent, string text)
        {
            TextMesh t = Get<TextMesh>(Obj(name, parent));
            t.text = text;
            t.font = Chewy;
            return t;
        }

        /// <summary>A window object: its script, an Animator and WindowsEvent for its animation events.</summary>
        public static GameObject Window(string name, GameObject parent, Type script, bool active = true)
        {
            GameObject go = Obj(name, parent);
            if (script != null)
            {
                go.AddComponent(script);
            }
            Get<Animator>(go);
            Get<WindowsEvent>(go);
            Get<Image>(go);
            if (!active)
            {
                go.SetActive(false);
            }
            return go;
        }

        public static SpriteRenderer Sprite(string name, GameObject parent, float heightPixels = 100f, float pixelsPerUnit = 100f)
        {
            SpriteRenderer r = Get<SpriteRenderer>(Obj(name, parent));
            r.sprite = UnityEngine.Sprite.Create(new Texture2D(100, (int)heightPixels) { name = name }, new Rect(0f, 0f, 100f, heightPixels), new Vector2(0.5f, 0.5f), pixelsPerUnit);
            return r;
        }
    }
}
