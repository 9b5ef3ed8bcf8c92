/*
 * Moves an arrow rightward at a fixed speed. Once it has fully left the right edge of the screen,
 * it stops, hides, and deactivates itself 0.75 s later. OnEnable caches components and resets all
 * state, so a deactivated arrow can be enabled again and fly anew.
 */
using UnityEngine;

public class SteelBowArrow : MonoBehaviour
{
    public float speed;

    Transform myTransform;
    Rigidbody2D rb;
    Collider2D coll;
    Renderer rend;

    float sizeX;
    bool isDisabling;
    float disableTime;

    private void OnEnable()
    {
        // Components are looked up only on the first enable and reused afterwards.
        if (myTransform == null) 
        {
            myTransform = transform;
        }
        if (rb == null)
        {
            rb = GetComponent<Rigidbody2D>();
        }
        if (coll == null)
        {
            coll = GetComponent<Collider2D>();
        }
        if (rend == null)
        {
            rend = GetComponent<Renderer>();
        }
        coll.enabled = true;
        rend.enabled = true;
        // The width is measured at enable time; the right-edge test uses half of it.
        sizeX = rend.bounds.size.x;
        isDisabling = false;
        rb.velocity = new Vector2(speed, 0);
    }

    private void Update()
    {
        // The top-right screen corner in world space gives the visible right border.
        Vector3 rightBorder = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

        // Triggers once the arrow's left edge passes the border. With width 1 and border at x 10,
        // it fires when the centre exceeds 10.5. isDisabling keeps the timer from restarting each
        // frame.
        if (myTransform.position.x - sizeX / 2 > rightBorder.x && !isDisabling) 
        {
            rb.velocity = Vector2.zero;
            coll.enabled = false;
            rend.enabled = false;
            disableTime = Time.time + 0.75f;
            isDisabling = true;
        }
        // The hidden arrow stays active for the 0.75 s delay before it is deactivated.
        if (isDisabling && Time.time >= disableTime)
        {
            gameObject.SetActive(false);
        }
    }
}
