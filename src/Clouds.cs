using UnityEngine;

public class Clouds : MonoBehaviour
{
	public Camera parallaxCam;
	public float speed;
	private Transform myTransform;
	private Renderer r;
	private Vector3 screenInWorldPointMin;
	private Vector3 screenInWorldPointMax;

	// Use this for initialization
	void Start () 
	{
		myTransform = transform;
		r = GetComponent<Renderer> ();
		// The screen edges are cached once, so the parallax camera is assumed not to move.
		screenInWorldPointMin = parallaxCam.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
		screenInWorldPointMax = parallaxCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
		float extentY = r.bounds.extents.y;
		myTransform.position = new Vector3 (myTransform.position.x, screenInWorldPointMax.y + extentY, myTransform.position.z);
	}

    void Update()
    {
		myTransform.position = new Vector3 (myTransform.position.x + speed * Time.deltaTime, myTransform.position.y, myTransform.position.z);
		float rightEdge = r.bounds.max.x;

		if (rightEdge <= screenInWorldPointMin.x) 
		{
			// Wraps a cloud that leaves the left edge so that its left edge sits on the right
			// screen edge.
			myTransform.position = new Vector3 (screenInWorldPointMax.x + r.bounds.extents.x, myTransform.position.y, myTransform.position.z);
		}
    }
}
