/*
 * Tints the sky sprite with a random palette color at start, then every 30 seconds picks another
 * palette color and blends toward it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BGSkyColorScript : MonoBehaviour 
{
	public GameController gameController;
	private SpriteRenderer rend;
	private List<Color> availableColors = new List<Color>()
	{
		new Color(154f / 255f, 122f / 255f, 141f / 255f, 1f),		//gentle pink
		new Color(67f / 255f, 111f / 255f, 89f / 255f, 1f),			//soft green
		new Color(1f, 226f / 255f, 220f / 255f, 1f),				//pale pink
		new Color(168f / 255f, 207f / 255f, 243f / 255f, 1f),		//gentle blue
		new Color(1f, 220f / 255f, 156f / 255f, 1f),				//pale orange
		new Color(114f / 255f, 51f / 255f, 28f / 255f, 1f),			//soft brown
		new Color(181f / 255f, 223f / 255f, 165f / 255f, 1f),		//gentle green
		new Color(163f / 255f, 66f / 255f, 59f / 255f, 1f),			//red
		new Color(141f / 255f, 104f / 255f, 109f / 255f, 1f),		//gentle red
		new Color(193f / 255f, 127f / 255f, 72f / 255f, 1f)			//gentle orange
	};
	private Color newColor;

	// Use this for initialization
	void Start () 
	{
		rend = GetComponent<SpriteRenderer> ();
		rend.color = availableColors [Random.Range (0, availableColors.Count)];

		StartCoroutine (ColorGenerator ());
		// The coroutine keeps running after the component is disabled; only deactivating or
		// destroying the object stops it.
		enabled = false;
	}

	private IEnumerator ColorGenerator()
	{
		YieldInstruction waitTime = new WaitForSeconds (30.0f);

		yield return waitTime;

		while (true) 
		{
			newColor = availableColors [Random.Range (0, availableColors.Count)];

			while (rend.color != newColor)
            {				
				// Each frame closes a fraction deltaTime * 0.5 of the remaining gap, so the blend
				// slows as it nears the target. Picking the current color again ends the inner
				// loop at once.
				rend.color = Color.Lerp (rend.color, newColor, Time.deltaTime * 0.5f);
				yield return null;
			}

			yield return waitTime;
		}
	}
}
