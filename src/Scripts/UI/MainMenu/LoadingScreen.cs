using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
    // PlayerPrefs key: the build index of the scene to load after the loading screen
    public static string level = "level";

    public float loadingTime = 1f;

    void Start()
    {
        StartCoroutine(LoadLevel());
    }

    IEnumerator LoadLevel()
    {
        yield return new WaitForSecondsRealtime(loadingTime);
        SceneManager.LoadScene(PlayerPrefs.GetInt(level));
    }
}
