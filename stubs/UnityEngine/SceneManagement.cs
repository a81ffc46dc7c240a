// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager (no engine here): scene switches at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Runtime.s_PendingScene = sceneName;
        }
    }
}
