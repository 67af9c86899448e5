// Stand-in for the Unity engine: scene loads are carried out by Engine at the next frame.
namespace UnityEngine.SceneManagement;

public struct Scene
{
    public int buildIndex { get; internal set; }
}

public static class SceneManager
{
    public static void LoadScene(int sceneBuildIndex)
    {
        Engine.PendingScene = sceneBuildIndex;
    }

    public static Scene GetActiveScene()
    {
        return new Scene { buildIndex = Engine.ActiveScene };
    }
}
