/*
 * Loads a scene by name or build index by passing it straight to SceneManager.
 */
using UnityEngine.SceneManagement;

public static class LoadingScript
{
    public static void LoadLevel(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public static void LoadLevel(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
    }
}
