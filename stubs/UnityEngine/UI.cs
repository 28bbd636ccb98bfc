// Stand-in for the game engine's UI, text, event-system and scene-management parts (UnityEngine.UI.Image,
// TMPro.TMP_Text, UnityEngine.EventSystems.EventSystem, UnityEngine.SceneManagement.SceneManager): state only.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        private void OnEnable() { current = this; }

        /// <summary>Nothing is drawn, so no finger is ever over a UI element.</summary>
        public bool IsPointerOverGameObject() { return false; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Done at the end of the frame, as on the engine.</summary>
        public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }

        public static Scene GetActiveScene() { return new Scene { name = EngineLoop.activeScene }; }
    }
}
