/*
 * Fires a frost projectile horizontally. When it leaves the screen or hits an enemy or hazard tag,
 * it hides its first child, stops, disables its collider and deactivates two seconds later.
 */
using UnityEngine;

public class Frostbolt : MonoBehaviour {

    public float speed;

    private Transform myTransform;
    private Rigidbody2D rb;
    private Collider2D coll;
    private bool isDisabling;
    private float disableTime;

	void OnEnable () {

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
        // The first child is hidden on impact, so it must be shown again each time the pooled
        // object is reused.
        myTransform.GetChild(0).gameObject.SetActive(true);
        isDisabling = false;
        rb.velocity = new Vector2(speed, 0.0f);
    } // OnEnable...

    void Update() {
        
        Vector3 screenInWorldPointMin = Camera.main.ScreenToWorldPoint(Vector3.zero);
        Vector3 screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));

        if (myTransform.position.x > screenInWorldPointMax.x || myTransform.position.x < screenInWorldPointMin.x) {
            if (!isDisabling) {
                DisableFrostbolt();
            }
        }

        if(isDisabling && Time.time >= disableTime){
            gameObject.SetActive(false);
        }


    } // Update...

    void OnTriggerEnter2D(Collider2D other) {
        // Once disabling has begun, further hits are ignored, so the two-second timer is not
        // pushed back.
        if (isDisabling)
            return;
        
        // These are the tags FreezeByCollision counts. A frozen Skyrider is untagged, so later
        // bolts pass through it.
        if (other.CompareTag("Enemy") || other.CompareTag("EnemyEvilShaman") 
            || other.CompareTag("HazardBomb") || other.CompareTag("HazardGear")) {
            DisableFrostbolt();
        }

    }

    void DisableFrostbolt() {
        // Hiding the child and stopping the bolt right away, with removal delayed, lets the child
        // vanish at once while the object lingers.
        myTransform.GetChild(0).gameObject.SetActive(false);
        rb.velocity = Vector2.zero;
        coll.enabled = false;
        disableTime = Time.time + 2.0f;
        isDisabling = true;

    } // DisableFrostbolt...

} // Frostbolt...
