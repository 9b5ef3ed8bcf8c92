/*
 * Sends a projectile horizontally at a fixed speed. Once it leaves the screen's horizontal bounds,
 * it stops, drops its collider and deactivates half a second later.
 */
using UnityEngine;

public class Fireball : MonoBehaviour {

    public float speed;

    private Transform myTransform;
    private Rigidbody2D rb;
    private Collider2D coll;
    private bool isDisabling;
    private float disableTime;

    void OnEnable() {

        if (myTransform == null) {
            myTransform = transform;
        }
        if (rb == null) {
            rb = GetComponent<Rigidbody2D>();
        }
        if (coll == null) {
            coll = GetComponent<Collider2D>();
        }
        coll.enabled = true;
        isDisabling = false;
        rb.velocity = new Vector2(speed, 0.0f);
    } // OnEnable...

    void Update() {

        Vector3 screenInWorldPointMin = Camera.main.ScreenToWorldPoint(Vector3.zero);
        Vector3 screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));

        // The isDisabling guard keeps the half-second delay from restarting on every frame it
        // spends off screen.
        if (myTransform.position.x > screenInWorldPointMax.x || myTransform.position.x < screenInWorldPointMin.x) {
            if (!isDisabling) {
                DisableFireball();
            }
        }

        if(isDisabling && Time.time >= disableTime) {
            gameObject.SetActive(false);
        }


    } // Update...

    void DisableFireball() {
        rb.velocity = Vector2.zero;
        coll.enabled = false;
        // Update compares this time against Time.time to deactivate the object.
        disableTime = Time.time + 0.5f;
        isDisabling = true;

    } // DisableFireball...


} // Fireball...
