/*
 * Runs the splash sequence, where the overlay starts opaque and fades out at 0.01 per frame (about
 * 100 frames). It then holds for one second, fades back in at 0.05 per frame (about 20 frames),
 * shows the loading group and loads the main menu scene asynchronously.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Preloader : MonoBehaviour 
{
	public CanvasGroup overlay;
	public CanvasGroup loadingGroup;

	void Awake()
	{
		// Set in Awake so the overlay is fully opaque before Start launches the fade.
		overlay.alpha = 1;		
	}

	void Start()
	{
		StartCoroutine(Fade());
    }

    IEnumerator Fade()
    {
        while (overlay.alpha > 0)
        {
            overlay.alpha -= .01f;
            yield return null;
        }

        yield return new WaitForSeconds(1);
        
        //Load main menu async
        while (overlay.alpha < 1)
        {
            overlay.alpha += .05f;
            yield return null;
        }
        StartCoroutine(LoadMainMenuAsync());
    }

    IEnumerator LoadMainMenuAsync()
    {
        loadingGroup.gameObject.SetActive(true);
        AsyncOperation async = SceneManager.LoadSceneAsync("MainMenu");
        // Polling only keeps this coroutine alive until loading ends, and the scene switch then
        // happens by itself.
        while (!async.isDone)
        {
            yield return null;
        }
    }
}
