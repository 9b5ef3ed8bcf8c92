/*
 * Scrolls a chain of equal-width landscape tiles sideways at a rate tied to the player's
 * horizontal velocity. It extends the chain on the right with random tiles from a pool and returns
 * tiles that pass the left screen edge. The tile under the camera's x sets bgType, which
 * BGScrollerObjects reads and AudioController receives when it changes. Awake starts a coroutine
 * that cycles every pooled tile before reporting loading step 2. Start measures the first active
 * tile for width and vertical position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BGScrollerLandscape : MonoBehaviour
{	
	public PlayerController player;
	public Camera parallaxCam;
	public float speed;
	public int bgType = 1;
	private int lastBgType = 1;

	private Transform parallaxCamTransform;
	private Renderer bgRend;
	private float bgSizeX;
	private float posY;
	private Vector3 screenInWorldPointMin;
	private Vector3 screenInWorldPointMax;

	private Transform firstBackground;
	private Transform lastBackground;
	private Transform newBackground;

	public List<Transform> activeLandscapes;
	public List<Transform> availableLandscapes;
		

	private void Awake()
	{
		StartCoroutine(Initialization());
	}

	// Use this for initialization
	void Start()
	{
		parallaxCamTransform = parallaxCam.transform;
		screenInWorldPointMin = parallaxCam.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
		screenInWorldPointMax = parallaxCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
		bgRend = activeLandscapes [0].GetComponent<Renderer> ();
		bgSizeX = bgRend.bounds.size.x;
		float bgSizeY = bgRend.bounds.size.y;
		// Puts each tile's bottom edge 0.1 below the screen bottom: with the bottom at y = -5 and
		// a tile 4 high, posY = -5 + 2 - 0.1 = -3.1.
		posY = screenInWorldPointMin.y + bgSizeY / 2.0f - 0.1f;
		foreach (Transform item in activeLandscapes) 
		{
			item.position = new Vector3 (item.position.x, posY, item.position.z);
		}
	}

	void Update()
	{
		foreach (Transform item in activeLandscapes) 
		{
			item.position = new Vector3 (item.position.x + player.rb.velocity.x * speed * Time.deltaTime, item.position.y, item.position.z);

			// The two tests pick the tile whose span holds the camera's x, with the left edge
			// exclusive and the right edge inclusive.
			if (item.position.x - bgSizeX / 2.0f < parallaxCamTransform.position.x) 
			{
				if (item.position.x + bgSizeX / 2.0f >= parallaxCamTransform.position.x) 
				{
					if (item.CompareTag ("MountainValley")) 
					{
						bgType = 1;
					}
					else if (item.CompareTag ("WinterMountains")) 
					{
						bgType = 2;
					}
					else if (item.CompareTag ("Desert")) 
					{
						bgType = 3;
					}
					else if (item.CompareTag ("LavaValley")) 
					{
						bgType = 4;
					}

					if (lastBgType != bgType) 
					{
						screenInWorldPointMin = parallaxCam.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));

						// The change is taken only while that tile's left edge is still right of
						// the recomputed screen-left, i.e. the new tile has just come into view.
						// Otherwise bgType changes but lastBgType does not.
						if (item.position.x - bgSizeX / 2.0f > screenInWorldPointMin.x) 
						{
							if (!player.gameController.evilShamanIsActive && !player.powerUps.dragonIsActive && !player.powerUps.lightningBirdIsActive) {
								AudioController.instance.PlayMainMusic ();
							}

							AudioController.instance.currentBgType = bgType;
							lastBgType = bgType;
						}
					}
				}
			}
		}

		lastBackground = activeLandscapes [activeLandscapes.Count - 1];

		// A new tile is spawned as soon as the last tile's right edge is on screen, placed against
		// the last tile.
		if (lastBackground.position.x + bgSizeX / 2.0f <= screenInWorldPointMax.x) 
		{						
			newBackground = availableLandscapes [Random.Range (0, availableLandscapes.Count)];
			availableLandscapes.Remove (newBackground);
			activeLandscapes.Add (newBackground);
			// Places the tile one width right of the last: a last tile at x = 10 with width 20
			// puts the new one at 30. At most one tile is added and one removed per frame.
			newBackground.position = new Vector3 (lastBackground.position.x + bgSizeX, posY, newBackground.position.z);
			newBackground.gameObject.SetActive (true);
		}

		firstBackground = activeLandscapes [0];

		if (firstBackground.position.x + bgSizeX / 2.0f <= screenInWorldPointMin.x) 
		{
			activeLandscapes.Remove (firstBackground);
			availableLandscapes.Add (firstBackground);
			firstBackground.gameObject.SetActive (false);
		}		
	}

	IEnumerator Initialization()
	{
		foreach (Transform bg in availableLandscapes) 
		{
			bg.gameObject.SetActive (true);
			yield return null;
			bg.gameObject.SetActive (false);
			yield return null;
		}

		yield return null;
		player.gameController.CheckLoading (2);
	}
}
