// Stand-in for the Unity engine: only the members that the launcher calls. Nothing is rendered;
// the text that a frame draws is printed by the player loop (Application.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum TextAnchor { MiddleLeft, MiddleCenter, MiddleRight }
    public enum EventType { MouseDown, Repaint }

    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<MonoBehaviour> components = new List<MonoBehaviour>();

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
        }

        public static GameObject Find(string name)
        {
            return all.Find(g => g.name == name);
        }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            component.Call("Awake", null);
            return component;
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour component in components.ToArray())
                received |= component.Call(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class MonoBehaviour : Object
    {
        public GameObject gameObject;

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            gameObject.SendMessage(methodName, value, options);
        }

        // Sends a message by name as Unity does: private methods too, the value only where the method takes one.
        internal bool Call(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                return false;
            method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return true;
        }
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// SetPixel and Apply do nothing in this stub, so a texture keeps no colour. In Unity,
        /// SetPixel stores the pixel and Apply uploads it.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }

        public void Apply() { }
    }

    public static class Resources
    {
        // Finds a picture by name in the Resources folder beside the program.
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
            // Any file named path with any extension gives a fresh 1 by 1 texture, whatever the
            // file holds. Unity loads the asset itself, at its real size.
            if (Directory.GetFiles(folder, path + ".*").Length == 0)
                return null;
            return new Texture2D(1, 1) { name = path };
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color white = new Color(1f, 1f, 1f, 1f);

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(Vector2 v, float d)
        {
            return new Vector2(v.x * d, v.y * d);
        }
    }

    public struct Vector3
    {
        /// <summary>
        /// This stub's Vector3 has only x and y. Unity's also has z.
        /// </summary>
        public float x, y;

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 center
        {
            get { return new Vector2(x + width / 2f, y + height / 2f); }
            set { x = value.x - width / 2f; y = value.y - height / 2f; }
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;

        // No fonts here: each character is taken as half the font size wide.
        public Vector2 CalcSize(GUIContent content)
        {
            return new Vector2(GUI.Plain(content.text).Length * fontSize * 0.5f, fontSize);
        }
    }

    public class Event
    {
        public static Event current = new Event();
        public EventType type = EventType.Repaint;
        public Vector2 mousePosition;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static Color contentColor = Color.white;
        internal static readonly StringBuilder drawn = new StringBuilder();

        public static void DrawTexture(Rect position, Texture2D image) { }

        public static void DrawTextureWithTexCoords(Rect position, Texture2D image, Rect texCoords) { }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            drawn.AppendFormat("  [{0:0} {1:0} {2:0} {3:0}] {4}\n", position.x, position.y, position.width, position.height, Plain(text));
        }

        // The text as shown, without its rich text tags.
        internal static string Plain(string text)
        {
            return Regex.Replace(text ?? string.Empty, "<[^>]*>", string.Empty);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here. In Unity it is the current window or screen size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Time
    {
        internal static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        public static float time
        {
            // This gives the time elapsed at each read. Unity's Time.time stays the same through a
            // frame.
            get { return (float)clock.Elapsed.TotalSeconds; }
        }
    }

    public static class PlayerPrefs
    {
        public static void DeleteKey(string key)
        {
            // This only logs. Unity removes the stored key.
            Debug.Log("PlayerPrefs.DeleteKey " + key);
        }
    }

    public static class Debug
    {
        static Debug()
        {
            Console.OutputEncoding = new UTF8Encoding(false);
        }

        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }
    }
}
