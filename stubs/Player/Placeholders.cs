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

        public static T Get<T>(GameObject go) where T : Component
        {
            T found = go.GetComponent<T>();
            return found != null ? found : go.AddComponent<T>();
        }

        /// <summary>
        /// A new object under parent (a root when parent is null); the place-reward names, which
        /// WindowsControlInput finds by a part of the name, get the click parts.
        /// </summary>
        public static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            if (name.StartsWith("window_leagues_rewards_place", StringComparison.Ordinal))
            {
                ClickParts(go);
            }
            if (!active)
            {
                go.SetActive(false);
            }
            return go;
        }

        /// <summary>What a click needs: the script taking it (Cheater for the debug panel's buttons), a collider, an image.</summary>
        public static void ClickParts(GameObject go)
        {
            if (go.name.StartsWith("cheater_", StringComparison.Ordinal))
            {
                Get<Cheater>(go);
            }
            else
            {
                Get<WindowsControlInput>(go);
                Get<WindowsEvent>(go);
                Get<Animator>(go);
            }
            Get<BoxCollider2D>(go);
            Get<Image>(go);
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
            GameObject go = Obj(name, parent, active);
            if (script != null)
            {
                go.AddComponent(script);
            }
            Get<Animator>(go);
            Get<WindowsEvent>(go);
            Get<Image>(go);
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
