// Stand-in for the Unity engine's runtime services: Time, Input (set by the host), Camera,
// sprites and renderers (blank placeholders), Resources (text assets beside the program),
// Application, Screen, SystemInfo and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime = 1f / 60f;
        public static float fixedDeltaTime = 1f / 60f;
        public static float timeScale = 1f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode { None, Escape, C, H, R, U }

    /// <summary>What the host sets each frame: the pointer (mouse button 0 and touch 0), keys, tilt.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool pointerHeld, pointerDown, pointerUp, pointerMoved;
        public static KeyCode keyDown = KeyCode.None, keyUp = KeyCode.None;
        public static Vector3 acceleration;

        public static bool GetMouseButtonDown(int button) { return button == 0 && pointerDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && pointerUp; }
        public static bool GetMouseButton(int button) { return button == 0 && (pointerHeld || pointerDown); }
        public static int touchCount { get { return pointerHeld || pointerDown || pointerUp ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            TouchPhase phase = pointerDown ? TouchPhase.Began : pointerUp ? TouchPhase.Ended : pointerMoved ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = mousePosition, phase = phase };
        }
        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
        public static bool GetKeyUp(KeyCode key) { return keyUp == key; }
        public static bool anyKeyDown { get { return keyDown != KeyCode.None || pointerDown; } }
    }

    public class Camera : Behaviour
    {
        public static Camera main = new Camera();
        /// <summary>Screen and world units are the same here.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Sprite : Object
    {
        public Rect rect;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        internal override void CopyTo(Component clone, Func<object, object> map)
        {
            base.CopyTo(clone, map);
            ((SpriteRenderer)clone).sprite = sprite;
            ((SpriteRenderer)clone).color = color;
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Empty body, unlike Unity, where the trigger is set on the animator and can start a
        /// transition.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public class LineRenderer : Behaviour
    {
        public string sortingLayerName;
        public int sortingOrder;
        /// <summary>
        /// The length is fixed at two, so SetPosition with an index of 2 or more throws, unlike
        /// Unity, where positionCount sets the length.
        /// </summary>
        internal Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.xml beside the program; null when it is missing.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
            // A type other than TextAsset always gives null, unlike Unity, which loads assets of
            // any type.
            if (systemTypeInstance != typeof(TextAsset) || !File.Exists(file)) return null;
            return new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, WP8Player,
        WSAPlayerX86, WSAPlayerX64, WSAPlayerARM
    }

    public enum SystemLanguage { English, Russian, Ukrainian, French, German, Unknown }

    public static class Application
    {
        public static string persistentDataPath = "";
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static bool quitRequested;
        public static int loadedLevel { get { return 0; } }
        public static void Quit() { quitRequested = true; }
        /// <summary>
        /// Only writes to the log and loads nothing, unlike Unity, which loads the scene with that
        /// index.
        /// </summary>
        public static void LoadLevel(int index) { Debug.Log("LoadLevel " + index + ": there is one scene only"); }
    }

    public enum ScreenOrientation { Portrait, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight;
        public static ScreenOrientation orientation;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static DeviceType deviceType
        {
            get
            {
                return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer
                    ? DeviceType.Handheld : DeviceType.Desktop;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.log(message == null ? "Null" : message.ToString()); }
    }
}
