// Stand-in for the engine: a plain replacement, written from the game's scripts, that lets them
// run here. UI, event system, scene management and the standard assets' cross-platform input.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        float fill = 1;
        public Sprite sprite;
        public Color color = Color.white;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    /// <summary>
    /// The fill is an Image child.
    /// </summary>
    public class Slider : MonoBehaviour
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class StandaloneInputModule : MonoBehaviour
    {
        public bool forceModuleActive;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>
    /// A load asked for during a frame takes effect at its end.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.Load(Engine.IndexOf(sceneName));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Load(sceneBuildIndex);
        }

        /// <summary>
        /// One scene is loaded at a time.
        /// </summary>
        public static Scene GetSceneAt(int index)
        {
            return Engine.current;
        }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButtonDown(string name)
        {
            return Input.GetButtonDown(name);
        }
    }
}
