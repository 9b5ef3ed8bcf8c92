/*
 * Drives a flying enemy that drifts and fires while on screen. Each physics step, when the enemy
 * is not frozen, it nudges the velocity toward one bound, then flips direction at the bound. It
 * keeps the height inside a band of the screen and fires after random delays while visible. It
 * deactivates itself once it passes the left edge of the screen. The frozen flag on the linked
 * FreezeByCollision halts it in FixedUpdate, and OnEnable restores it when the object is reused.
 */
using UnityEngine;

public class EnemySkyrider : MonoBehaviour {

    public FreezeByCollision freezeByColl;
    public Renderer visibilityRend;
    public float speedX;
    public float speedY;
    public float velocityXMin;
    public float velocityXMax;
    public float velocityYMin;
    public float velocityYMax;
    public Transform shootSpawn;
    public float minShootWait;
    public float maxShootWait;


    private Transform myTransform;
    private Rigidbody2D rb;
    private Animator anim;
    private Vector3 screenInWorldPointMin;
    private Vector3 screenInWorldPointMax;
    /// <summary>
    /// Captured once in Awake, so OnEnable can put back the tag that freezing replaces with
    /// "Untagged".
    /// </summary>
    private string myTag;
    private int facingX;
    private int facingY;
    private bool shooting;
    private bool isShooting;
    private float shootTime;

    private const float SCREEN_MIN_Y = 0.9f;
    private const float SCREEN_MAX_Y = 0.9f;

    void Awake() {

        myTag = tag;

    } // Awake...

    void OnEnable() {

        if (myTransform == null) {
            myTransform = transform;
        }
        if (rb == null) {
            rb = GetComponent<Rigidbody2D>();
        }
        if (anim == null) {
            anim = GetComponent<Animator>();
        }
        screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
        screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        // The int overload of Random.Range excludes 2, so this yields 0 or 1, mapped to -1 or +1.
        facingX = Random.Range(0, 2) * 2 - 1;
        facingY = 1;
        shooting = false;
        isShooting = false;
        // Undo a freeze left over from the last use. spriteRendsOrder must be at least as long as
        // spriteRends.
        if (freezeByColl.frozen) {
            rb.isKinematic = false;
            anim.enabled = true;
            tag = myTag;
            for (int i = 0; i < freezeByColl.spriteRends.Length; i++) {
                freezeByColl.spriteRends[i].sortingOrder = freezeByColl.spriteRendsOrder[i];
            }
            freezeByColl.frozen = false;
        }
        
    } // OnEnable...


    void FixedUpdate() {

        // While frozen, the body stops and leaves physics, and clearing the tag means tag checks
        // such as Frostbolt's no longer match it.
        if (freezeByColl.frozen) {
            rb.velocity = Vector2.zero;
            rb.isKinematic = true;
            anim.enabled = false;
            tag = "Untagged";
            shooting = false;
            return;
        }

        if (visibilityRend.isVisible) {
            shooting = true;
            // The first visible step only arms a random delay, and a later step fires once it has
            // passed. Going off screen resets this, so the next appearance waits again.
            if (!isShooting) {
                shootTime = Time.time + Random.Range(minShootWait, maxShootWait);
                isShooting = true;
            }
            else if(isShooting && Time.time >= shootTime) {
                Shoot();
            }
        }
        else {
            shooting = false;
            isShooting = false;
        }
        
        // Velocity ramps by speed each step and reverses at the limits. With speedX 0.5 and
        // velocityXMax 3, it rises from 0 to 3 over 6 steps, then starts falling.
        rb.velocity = new Vector2(rb.velocity.x + (speedX * facingX), rb.velocity.y + (speedY * facingY));
        
        if(rb.velocity.x >= velocityXMax || rb.velocity.x <= velocityXMin) {
            facingX = facingX * -1;
        }

        if(rb.velocity.y >= velocityYMax || rb.velocity.y <= velocityYMin) {
            facingY = facingY * -1;
        }
        
        // Both edges are scaled by 0.9. With a camera centred at y 0 and half-height 5, y is held
        // in -4.5..4.5.
        rb.position = new Vector2(rb.position.x, Mathf.Clamp(rb.position.y, screenInWorldPointMin.y * SCREEN_MIN_Y, screenInWorldPointMax.y * SCREEN_MAX_Y));

        // Recomputed every step, so a moving camera still triggers the left-edge despawn.
        screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
        if (myTransform.position.x < screenInWorldPointMin.x) {
            gameObject.SetActive(false);
        }
    }// FixedUpdate...

    void Shoot() {
        if (shooting) {
            GameObject fireball = ObjectPoolerScript.current.GetPooledObject(ObjectPoolerInventory.EnemyFireball);
            // With no fireball available, shootTime is not re-armed, so the shot is retried on the
            // next step.
            if (fireball == null) {
                return;
            }
            else {
                fireball.transform.position = shootSpawn.position;
                fireball.SetActive(true);
                shootTime = Time.time + Random.Range(minShootWait, maxShootWait);
                AudioController.instance.PlaySound(AudioArrayInventory.SkyriderFireballThrow);
            }
        }
        else {
            isShooting = false;
        }
    }


} // EnemySkyrider...
