/*
 * After a delay in seconds, unloads the SplashScreen scene and loads UI asynchronously, unless UI
 * is already loaded. DoStart uses the inspector delay, while DoStartCustom takes the delay as a
 * parameter.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreenControl : MonoBehaviour
{
    [SerializeField] float delay = 0;

    public void DoStart()
    {
        Invoke(nameof(DoLoadMainMenu), delay);
    }

    public void DoStartCustom(float _delay)
    {
        Invoke(nameof(DoLoadMainMenu), _delay);
    }

    private void DoLoadMainMenu()
    {
        if (!SceneManager.GetSceneByName("UI").isLoaded)
        {
            SceneManager.UnloadSceneAsync("SplashScreen");
            SceneManager.LoadSceneAsync("UI");
        }
    }

}
