/*
 * Keeps the camera at a fixed horizontal offset from the player. When the player falls below the
 * screen while the bottom-bounds collider is inactive, the camera follows downward and shows a
 * hazard strip below. Update decides when that vertical following starts and stops. LateUpdate
 * applies the follow after the player has moved, with a ceiling of y = 0. SetBounds, run once in
 * Start, fits the top and bottom colliders and the strip to the screen.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public Transform player;
	public GameObject topBounds;
	public GameObject bottomBounds;
	public Transform hazardBottomBounds;

    private Transform myTransform;
	private float hazardBottomBoundsPosY;
    private float offsetX; 
	private float offsetY; 
	private Vector3 screenInWorldPointsMin;
	private bool moveCameraVertically = false;

	void Start()
	{
		myTransform = transform;
		offsetX = myTransform.position.x - player.position.x;
		SetBounds ();
	}

	void Update()
	{
		screenInWorldPointsMin = Camera.main.ScreenToWorldPoint (new Vector3 (0f, 0f, 0f));

		if (player.position.y < screenInWorldPointsMin.y && !moveCameraVertically && !bottomBounds.activeInHierarchy) 
		{			
			// Aims one unit lower relative to the player than now: with the camera at 0 and the
			// player at -6, offsetY = 5.
			offsetY = myTransform.position.y - player.position.y - 1;
			// Unparented, the strip stays fixed in world y while the camera moves, and Update
			// matches only its x to the camera.
			hazardBottomBounds.parent = null;
			hazardBottomBounds.gameObject.SetActive (true);
			moveCameraVertically = true;
		}

		if (moveCameraVertically) 
		{
			// Vertical following stops once the strip has reached the screen bottom, i.e. the
			// camera has come down far enough to show it.
			if (hazardBottomBounds.position.y >= screenInWorldPointsMin.y) 
			{
				moveCameraVertically = false;
			}
		}

		if (hazardBottomBounds.parent == null) 
		{
			hazardBottomBounds.position = new Vector3 (myTransform.position.x, hazardBottomBounds.position.y, hazardBottomBounds.position.z);
		}
	}

    void LateUpdate()
    {		
        myTransform.position = new Vector3(player.position.x + offsetX, myTransform.position.y, myTransform.position.z);

		if (moveCameraVertically) 
		{
			myTransform.position = Vector3.Lerp (myTransform.position, new Vector3 (myTransform.position.x, player.position.y + offsetY, myTransform.position.z), 0.1f);
		}
		
		// The camera never rests above y = 0. Reaching it ends a descent and puts the strip back
		// at its saved y, parented and hidden.
		if (myTransform.position.y >= 0f) 
		{
			myTransform.position = new Vector3 (myTransform.position.x, 0f, myTransform.position.z);
			moveCameraVertically = false;

			if (hazardBottomBounds.parent == null) 
			{
				hazardBottomBounds.position = new Vector3 (myTransform.position.x, hazardBottomBoundsPosY, hazardBottomBounds.position.z);
				hazardBottomBounds.parent = transform;
				hazardBottomBounds.gameObject.SetActive (false);
			}
		}
    }

	private void SetBounds()
	{
        float height = 2f * Camera.main.orthographicSize;
        float width = height * Camera.main.aspect;
        Vector3 screenInWorldPointsMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
        Vector3 screenInWorldPointsMin = Camera.main.ScreenToWorldPoint (new Vector3 (0f, 0f, 0f));
		BoxCollider2D topBoundsCollider = topBounds.GetComponent<BoxCollider2D> ();
		// Colliders and strip span the screen width plus 2, one unit past each side. An
		// orthographic size of 5 at aspect 16:9 gives a width of about 17.8 and a span of about
		// 19.8.
		topBoundsCollider.size = new Vector2 (width + 2f, topBoundsCollider.size.y);
		topBounds.transform.position = new Vector3 (topBounds.transform.position.x, screenInWorldPointsMax.y + 0.2f, topBounds.transform.position.z);
		BoxCollider2D bottomBoundsCollider = bottomBounds.GetComponent<BoxCollider2D> ();
		bottomBounds.transform.position = new Vector3 (bottomBounds.transform.position.x, screenInWorldPointsMin.y - 0.2f, bottomBounds.transform.position.z);
		bottomBoundsCollider.size = new Vector2 (width + 2f, bottomBoundsCollider.size.y);
		SpriteRenderer hazardBottomBoundsRend = hazardBottomBounds.GetComponent<SpriteRenderer> ();
		hazardBottomBounds.position = new Vector3 (hazardBottomBounds.position.x, screenInWorldPointsMin.y - hazardBottomBounds.GetComponent<Renderer>().bounds.extents.y - 2f, hazardBottomBounds.position.z);
		hazardBottomBoundsPosY = hazardBottomBounds.position.y;
		hazardBottomBoundsRend.size = new Vector2 (width + 2f, hazardBottomBoundsRend.size.y);
    }
}
