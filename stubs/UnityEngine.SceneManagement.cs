// Stand-in for Unity's scenes: a name and the objects made in it.
namespace UnityEngine.SceneManagement;

public record struct Scene(string name);

public static class SceneManager
{
    static Scene active;

    public static Scene GetActiveScene() => active;

    /// <summary>
    /// Loads at once, unlike Unity, which finishes the load on the next frame.
    /// </summary>
    public static void LoadScene(string sceneName)
    {
        GameObject.loaded.ForEach(Object.Destroy);
        GameObject.loaded.Clear();
        active = new(sceneName);
    }
}
