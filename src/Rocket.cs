/*
 * Flies a rocket right at a fixed speed and counts the enemies it passes through. Once it has
 * fully left the screen's right edge, it hides itself, records hit statistics, and deactivates
 * 0.75 seconds later.
 */
using UnityEngine;

public class Rocket : MonoBehaviour 
{
    public float speed;

    private Transform myTransform;
    private Rigidbody2D rb;
    private Collider2D coll;
    private Renderer rend;
    private float sizeX;
    private bool isDisabling;
    private float disableTime;
    private int enemyHit;

    void OnEnable()
    {
        if (myTransform == null) myTransform = transform;
        if (rb == null) rb = GetComponent<Rigidbody2D>();
        if (coll == null) coll = GetComponent<Collider2D>();
        if (rend == null) rend = GetComponent<Renderer>();
        coll.enabled = true;
        rend.enabled = true;
        sizeX = rend.bounds.size.x;
        isDisabling = false;
        enemyHit = 0;
        rb.velocity = new Vector2(speed, 0);
    }

    void Update() 
    {
        var topRightScreenBounds = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, 0));

        // Fires when the left edge is past the screen's right edge, e.g. sizeX 1 and right bound
        // 10 trigger above x 10.5. isDisabling keeps the stats from being updated twice.
        if (myTransform.position.x - sizeX / 2 > topRightScreenBounds.x && !isDisabling)
        {
            DisableRocket();
        }

        if (isDisabling && Time.time >= disableTime)
        {
            gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Enemy") || other.CompareTag("EnemyEvilShaman"))
        {
            // Only active enemies count, and each trigger entry adds one; hits never stop the
            // rocket.
            if (other.gameObject.activeInHierarchy)
            {
                enemyHit++;
            }
        }
    }

    void DisableRocket()
    {
        rb.velocity = Vector2.zero;
        coll.enabled = false;
        rend.enabled = false;
        disableTime = Time.time + 0.75f;
        isDisabling = true;

        // A hitting rocket extends the streak; a miss resets it, unless it has already reached 5,
        // where it stays.
        if (enemyHit > 0)
        {
            StatsController.instance.rocketLauncherStreak++;
        }
        else if (StatsController.instance.rocketLauncherStreak < 5)
        {
            StatsController.instance.rocketLauncherStreak = 0;
        }

        if (enemyHit > StatsController.instance.rocketSpecialist)
        {
            StatsController.instance.rocketSpecialist = enemyHit;
        }
    }
}
