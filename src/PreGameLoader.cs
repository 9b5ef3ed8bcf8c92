/*
 * Picks the first scene at startup: the tutorial until the saved tutorialMainDone flag is set,
 * then the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PreGameLoader : MonoBehaviour
{
    void Awake()
    {
        if (SaveManager.Instance.state.tutorialMainDone)
        {
            SceneManager.LoadScene("Game");
        }
        else
        {
            SceneManager.LoadScene("Tutorial");
        }
    }
}
