// Stands in for the community AutoFade script: the fade is not drawn, the scene is loaded.
using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoFade
{
    public static void LoadLevel(string name, float fadeOutTime, float fadeInTime, Color color)
    {
        Debug.Log("Fade to scene " + name);
        SceneManager.LoadScene(name);
    }
}
