/*
 * Deactivates the object once its renderer has fully left the screen on a side enabled by right or
 * left.
 */
using UnityEngine;

public class OutOfScreenScript : MonoBehaviour
{
	public bool right;
	public bool left;
	private Transform myTransform;
	private Renderer rend;
	private float extentX;

	private void OnEnable ()
	{
		if(myTransform == null)
		{
			myTransform = transform;
		}

		if(rend == null)
		{
			rend = GetComponent<Renderer>();
		}

		// The half-width is read once per enable, so a later size change is not seen.
		extentX = rend.bounds.extents.x;
	}

	private void Update ()
	{
		if(right)
		{
			Vector3 screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

			// Compares the left edge of the bounds with the right screen edge, so the object must
			// be entirely off screen.
			if(myTransform.position.x - extentX > screenInWorldPointMax.x)
			{
				gameObject.SetActive(false);
			}
		}

		if(left)
		{
			Vector3 screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));

			if(myTransform.position.x + extentX < screenInWorldPointMin.x)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
