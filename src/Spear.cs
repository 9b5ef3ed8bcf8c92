/*
 * Launches a spear with one push of movementForce from a 20-degree tilt and turns its nose
 * downward over time. It deactivates once it is fully off the right or bottom of the screen.
 */
using UnityEngine;

public class Spear : MonoBehaviour 
{
    public Vector2 movementForce;
    public float rotationSpeed;

    private Transform myTransform;
    private Renderer rend;
    private Rigidbody2D rb;
    private float extentX;
    private float extentY;

    void OnEnable() 
    {
        if (myTransform == null) myTransform = transform;
        if (rend == null) rend = GetComponent<Renderer>();
        if (rb == null) rb = GetComponent<Rigidbody2D>();
        // Half-sizes measured once per enable serve as the off-screen margins below.
        extentX = rend.bounds.extents.x;
        extentY = rend.bounds.extents.y;
        transform.rotation = Quaternion.Euler(0, 0, 20);
        rb.AddForce(movementForce);
    }

    void Update() 
    {
        // Turning stops once rotation is below -35 degrees; the last step may overshoot slightly.
        if (rb.rotation >= -35) rb.MoveRotation(rb.rotation - rotationSpeed * Time.deltaTime);
        var screenInWorldPointMin = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, 0));
        var screenInWorldPointMax = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, 0));

        if (myTransform.position.x - extentX > screenInWorldPointMax.x)
        {
            gameObject.SetActive(false);
        }
        if (myTransform.position.y + extentY < screenInWorldPointMin.y)
        {
            gameObject.SetActive(false);
        }
    }
}
