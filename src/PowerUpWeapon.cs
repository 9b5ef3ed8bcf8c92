/*
 * Makes the object hop: a coroutine started on each enable waits for a landing, pauses one second,
 * sets vertical speed to jumpPower, and repeats. The player's colliders pass through the ground
 * probe, and LateUpdate keeps the object upright.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpWeapon : MonoBehaviour 
{
    public GameObject checkGround;
    public LayerMask ground;

    private GameObject player;
    private Rigidbody2D rb;
    YieldInstruction wait1 = new WaitForSeconds(1.0f);
    public float jumpPower;
    private bool onGround;
    private Transform myTransform;
    List<Collider2D> playerColliders;
    WaitUntil waitOnGround;

    void Awake()
    {
        playerColliders = new List<Collider2D>();
        player = GameObject.FindWithTag("Player");
        // Gathered once, so colliders the player gains later are not excluded.
        foreach (var coll in player.GetComponentsInChildren<Collider2D>())
        {
            playerColliders.Add(coll);
        }

        waitOnGround = new WaitUntil(() => 
        {
            return onGround;
        });
    }

    void OnEnable() 
    {
        if (myTransform == null) myTransform = transform;
        if (rb == null) rb = GetComponent<Rigidbody2D>();

        foreach (var coll in playerColliders)
        {
            Physics2D.IgnoreCollision(coll, checkGround.GetComponent<Collider2D>());
        }

        // Deactivating the object stops the coroutine, so each reactivation starts one fresh loop.
        StartCoroutine(StayOnGroundTimer());
    }

    void FixedUpdate()
    {
        // Grounded only when not rising and a 0.2-unit circle at the probe touches ground, so a
        // fresh upward jump isn't read as a landing.
        onGround = rb.velocity.y <= 0 && Physics2D.OverlapCircle(checkGround.transform.position, 0.2f, ground) ? true : false;
    }

    void LateUpdate()
    {
        myTransform.rotation = Quaternion.identity;
    }

    IEnumerator StayOnGroundTimer()
    {
        while (true)
        {
            // wait until on ground
            yield return waitOnGround;

            yield return wait1;
            rb.velocity = new Vector2(0, jumpPower);
            // Grounded again only once the next physics step finds it so.
            onGround = false;
        }
    }
}
