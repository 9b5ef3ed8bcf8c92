/*
 * Scrolls decoration objects sideways in step with the player's horizontal velocity, like the
 * landscape scroller. Each new object comes from one of four pools chosen by bgLandscape.bgType: 1
 * MountainValley, 2 WinterMountains, 3 Desert, 4 LavaValley. An object that passes the left screen
 * edge is deactivated and goes back to the pool matching its tag. Screen bounds and bgSizeX are
 * measured once in Start, from the first active object, and that one width is used for every
 * object's edge tests. Awake starts a coroutine that cycles all four pools before reporting
 * loading step 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BGScrollerObjects : MonoBehaviour
{
	public BGScrollerLandscape bgLandscape;
	public PlayerController player;
	public Camera parallaxCam;
	public float speed;

	private Renderer bgRend;
	private float bgSizeX;
	private float posY;
	private Vector3 screenInWorldPointMin;
	private Vector3 screenInWorldPointMax;

	private Transform firstBackground;
	private Transform lastBackground;
	private Transform newBackground;

	public List<Transform> activeObjects;
	public List<Transform> availableObjectsMountainValley;
	public List<Transform> availableObjectsWinterMountains;
	public List<Transform> availableObjectsDesert;
	public List<Transform> availableObjectsLavaValley;


	private void Awake()
	{
		StartCoroutine(Initialization());
	}

	// Use this for initialization
	void Start()
	{
		screenInWorldPointMin = parallaxCam.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
		screenInWorldPointMax = parallaxCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
		bgRend = activeObjects [0].GetComponent<Renderer> ();
		bgSizeX = bgRend.bounds.size.x;
		float bgSizeY = bgRend.bounds.size.y;
		// Same vertical placement as the landscape: bottom edge 0.1 below the screen bottom.
		posY = screenInWorldPointMin.y + bgSizeY / 2.0f - 0.1f;
		foreach (Transform item in activeObjects) 
		{
			item.position = new Vector3 (item.position.x, posY, item.position.z);
		}
	}

	// Update is called once per frame
	void Update()
	{
		foreach (Transform item in activeObjects) 
		{
			item.position = new Vector3 (item.position.x + player.rb.velocity.x * speed * Time.deltaTime, item.position.y, item.position.z);
		}

		lastBackground = activeObjects [activeObjects.Count - 1];

		// Spawning starts once the last object's right edge reaches the screen's right edge, and
		// only one object is added per frame.
		if (lastBackground.position.x + bgSizeX / 2.0f <= screenInWorldPointMax.x) 
		{
			if (bgLandscape.bgType == 1)
            {
				newBackground = availableObjectsMountainValley [Random.Range (0, availableObjectsMountainValley.Count)];
				availableObjectsMountainValley.Remove (newBackground);
			}
			else if (bgLandscape.bgType == 2)
            {
				newBackground = availableObjectsWinterMountains [Random.Range (0, availableObjectsWinterMountains.Count)];
				availableObjectsWinterMountains.Remove (newBackground);
			}
			else if (bgLandscape.bgType == 3)
            {
				newBackground = availableObjectsDesert [Random.Range (0, availableObjectsDesert.Count)];
				availableObjectsDesert.Remove (newBackground);
			}
			else if (bgLandscape.bgType == 4)
            {
				newBackground = availableObjectsLavaValley [Random.Range (0, availableObjectsLavaValley.Count)];
				availableObjectsLavaValley.Remove (newBackground);
			}

			activeObjects.Add (newBackground);
			// Unlike a landscape tile, the new object is not butted against the last one. It is
			// put with its left edge on the screen's right edge: with that edge at x = 9 and width
			// 4 it is placed at x = 11.
			newBackground.position = new Vector3 (screenInWorldPointMax.x + bgSizeX / 2.0f, posY, newBackground.position.z);
			newBackground.gameObject.SetActive (true);
		}

		firstBackground = activeObjects [0];

		if (firstBackground.position.x + bgSizeX / 2.0f <= screenInWorldPointMin.x) 
		{
			activeObjects.Remove (firstBackground);

			// The tag, not the current bgType, picks the return pool, so the return follows the
			// object's own tag even after bgType has moved on.
			if (firstBackground.CompareTag ("MountainValley")) 
			{
				availableObjectsMountainValley.Add (firstBackground);
			}
			else if (firstBackground.CompareTag ("WinterMountains"))
            {
				availableObjectsWinterMountains.Add (firstBackground);
			}
			else if (firstBackground.CompareTag ("Desert"))
            {
				availableObjectsDesert.Add (firstBackground);
			}
			else if (firstBackground.CompareTag ("LavaValley"))
            {
				availableObjectsLavaValley.Add (firstBackground);
			}

			firstBackground.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Each object is active for one frame and inactive the next, so with N objects across all
	/// pools CheckLoading is reached after about 2N + 1 frames.
	/// </summary>
	IEnumerator Initialization()
	{
		foreach (Transform bg in availableObjectsMountainValley) 
		{
			bg.gameObject.SetActive (true);
			yield return null;
			bg.gameObject.SetActive (false);
			yield return null;
		}

		foreach (Transform bg in availableObjectsWinterMountains) 
		{
			bg.gameObject.SetActive (true);
			yield return null;
			bg.gameObject.SetActive (false);
			yield return null;
		}

		foreach (Transform bg in availableObjectsDesert) 
		{
			bg.gameObject.SetActive (true);
			yield return null;
			bg.gameObject.SetActive (false);
			yield return null;
		}

		foreach (Transform bg in availableObjectsLavaValley) 
		{
			bg.gameObject.SetActive (true);
			yield return null;
			bg.gameObject.SetActive (false);
			yield return null;
		}

		yield return null;
		player.gameController.CheckLoading (3);
	}
}
