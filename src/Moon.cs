/*
 * Parks a sprite just below the top of the parallax camera's view and drifts it horizontally by
 * speed units per second.
 */
using UnityEngine;

public class Moon : MonoBehaviour
{
	public Camera parallaxCam;
	public float speed;
	private Transform myTransform;
	private Renderer r;
	private Vector3 screenInWorldPointMin;
	private Vector3 screenInWorldPointMax;

	private void Start ()
	{
		myTransform = transform;
		r = GetComponent<Renderer>();
		// Screen bounds are taken once here, so a later parallaxCam move or resize will not shift
		// the wrap points.
		screenInWorldPointMin = parallaxCam.ScreenToWorldPoint(new Vector3(0, 0, 0));
		screenInWorldPointMax = parallaxCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		float extentY = r.bounds.extents.y;
		myTransform.position = new Vector3(myTransform.position.x, screenInWorldPointMax.y - extentY - 0.25f, myTransform.position.z);
	}

	private void Update ()
	{
		myTransform.position = new Vector3(myTransform.position.x + speed*Time.deltaTime, myTransform.position.y, myTransform.position.z);

		// Once 3 units past the left edge, it jumps to 3 units past the right edge; this wrap only
		// happens while it drifts left.
		if (myTransform.position.x < screenInWorldPointMin.x-3)
		{
			myTransform.position = new Vector3(screenInWorldPointMax.x+3, myTransform.position.y, myTransform.position.z);
		}
	}
}
