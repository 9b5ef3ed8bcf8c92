/*
 * Shows an animated "LOADING" label whose trailing dots cycle while the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingText : MonoBehaviour
{
    Text text;
    /// <summary>
    /// One cached WaitForSeconds is reused for every half-second step instead of allocating a new
    /// one each loop.
    /// </summary>
    YieldInstruction wait05 = new WaitForSeconds(0.5f);

    private void OnEnable()
    {
        if (text == null)
        {
            // The Text is looked up on the first child only once and cached for later enables.
            text = transform.GetChild(0).GetComponent<Text>();
        }
        text.text = "LOADING...";
        // A new cycle starts on each enable, always from three dots.
        StartCoroutine(TextControl());
    }

    IEnumerator TextControl()
    {
        yield return wait05;
        int i = 0;
        while (true)
        {
            // After the first half second the label goes one dot, two, three and back to one,
            // changing every 0.5 s with no exit.
            switch (i)
            {
                case 0:
                {
                    text.text = "LOADING.";
                    i = 1;
                    break;
                }
                case 1:
                {
                    text.text = "LOADING..";
                    i = 2;
                    break;
                }
                case 2:
                {
                    text.text = "LOADING...";
                    i = 0;
                    break;
                }
            }
            yield return wait05;
        }
    }
}
