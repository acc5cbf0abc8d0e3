// Stand-in for the Unity engine's scene, navigation and UI modules: only what the scripts and
// the start use.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is swapped at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public bool isStopped;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    /// <summary>onClick is called by the start when the player presses it.</summary>
    public class Button : Behaviour
    {
        public bool interactable = true;
        public System.Action onClick;
    }
}
