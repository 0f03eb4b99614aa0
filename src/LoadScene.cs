/*
 * Picks a scene and fades into it. In the Garage it returns to the saved LastLoadedScene.
 * Otherwise it uses sceneToLoad, then the saved LevelToLoad, then Chicago.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour 
{

    public string sceneToLoad;

    public void LoadNewScene()
    {
        if (PlayerPrefs.HasKey("LastLoadedScene"))
        {
            if (Application.loadedLevelName == "Garage")
            {
                sceneToLoad = PlayerPrefs.GetString("LastLoadedScene");
            }
        }

        // The current scene is saved only after the old value was read, so leaving the Garage
        // still gets the scene visited before it.
        PlayerPrefs.SetString("LastLoadedScene", Application.loadedLevelName);

        if (!string.IsNullOrEmpty(sceneToLoad))
        {
            StartCoroutine(FadeManager.instance.FadeIn(sceneToLoad, 0f));
        }
        else
        {
            if (PlayerPrefs.HasKey("LevelToLoad") && string.IsNullOrEmpty(sceneToLoad))
            {
                sceneToLoad = PlayerPrefs.GetString("LevelToLoad");
                StartCoroutine(FadeManager.instance.FadeIn(sceneToLoad, 0f));
            }            
            else
            {
                sceneToLoad = "Chicago";
                StartCoroutine(FadeManager.instance.FadeIn(sceneToLoad, 0f));
            }
        }
    }
}
