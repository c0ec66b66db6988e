// Stand-in for Unity's events, immediate-mode GUI, gizmos, scene management, the UI package
// (UnityEngine.UI) and TextMesh Pro (TMPro): not the real thing. GUI and Gizmos record what is drawn
// for the host; scenes come from the build list the host registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => listeners.ToList().ForEach(l => l(arg0));
    }
}

namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize;
    }

    public class GUISkin
    {
        public GUIStyle label { get; } = new GUIStyle();
        public GUIStyle textField { get; } = new GUIStyle();
    }

    /// <summary>Records each call in StandIn.gui; TextField hands back what the host typed.</summary>
    public static class GUI
    {
        internal static string typed = "";
        public static GUISkin skin { get; } = new GUISkin();
        public static Color backgroundColor { get; set; } = Color.white;

        public static void Box(Rect position, string text) => StandIn.gui.Add(("Box", position, text));
        public static void Label(Rect position, string text) => StandIn.gui.Add(("Label", position, text));
        /// <summary>
        /// In this stub the scroll position comes back unchanged and nothing is clipped; Unity
        /// returns the position moved by scroll input and clips the contents to the given rect.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static void EndScrollView() { }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            text = (text ?? "") + typed;
            typed = "";
            StandIn.gui.Add(("TextField", position, text));
            return text;
        }

        /// <summary>Text typed while no GUI text field was drawn goes to the first active InputField.</summary>
        internal static void EndFrame()
        {
            if (typed.Length == 0)
                return;
            var field = Object.FindObjectOfType<UI.InputField>();
            if (field != null)
                field.text += typed;
            typed = "";
        }
    }

    /// <summary>Records each call in StandIn.gizmos.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) => StandIn.gizmos.Add(("Line", color, from, to));
        public static void DrawSphere(Vector3 center, float radius) => StandIn.gizmos.Add(("Sphere", color, center, new Vector3(radius, 0, 0)));
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// This stub drops the pivot argument, whereas Unity's sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }
}

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Slider : MonoBehaviour
    {
        float current;
        /// <summary>
        /// In this stub, changing minValue or maxValue leaves the current value as it was; Unity's
        /// Slider clamps the value again into the new range.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}

namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    /// <summary>Loads from the host's build list at the end of the frame; async loads report progress over frames.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene
        {
            buildIndex = StandIn.activeScene,
            name = StandIn.activeScene >= 0 ? StandIn.buildScenes[StandIn.activeScene].name : ""
        };

        public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName));
        public static void LoadScene(int sceneBuildIndex)
        {
            if (Valid(sceneBuildIndex))
                StandIn.RequestLoad(sceneBuildIndex, false);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(IndexOf(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Valid(sceneBuildIndex) ? StandIn.RequestLoad(sceneBuildIndex, true) : null;

        static int IndexOf(string sceneName)
        {
            int index = StandIn.buildScenes.FindIndex(s => s.name == sceneName);
            if (index < 0)
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return index < 0 ? int.MinValue : index;
        }

        static bool Valid(int index)
        {
            if (index >= 0 && index < StandIn.buildScenes.Count)
                return true;
            if (index != int.MinValue)
                Debug.LogError($"Cannot load scene: Invalid scene with build index {index}");
            return false;
        }
    }
}
