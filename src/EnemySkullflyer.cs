/*
 * Drives a pooled flying enemy that moves left at a fixed speed while its vertical velocity eases
 * toward a target picked again at random intervals. A pooled warning marker sits at the right
 * screen edge and follows the enemy's height until the enemy becomes visible or is disabled.
 * Freezing stops its movement and untags it. It despawns after passing the left screen edge.
 */
using UnityEngine;

public class EnemySkullflyer : MonoBehaviour
{
    public FreezeByCollision freezeByColl;
    public float speed;
    public float dodge;
    public float smoothing;
    private const float SCREEN_MIN_Y = 0.9f;
    private const float SCREEN_MAX_Y = 0.9f;
    private Transform myTransform;
    private Rigidbody2D rb;
    private Animator anim;
    private string myTag;
    private Vector3 screenInWorldPointMin;
    private Vector3 screenInWorldPointMax;
    /// <summary>
    /// Vertical velocity that FixedUpdate eases toward, set by Evade.
    /// </summary>
    private float targetManeuver;
    private float evadeTime;
    /// <summary>
    /// Pooled marker shown while the enemy is still off screen. It is cleared once hidden so the
    /// pooled object is no longer referenced.
    /// </summary>
    private GameObject warning;

    private void Awake()
    {
        myTag = gameObject.tag;
    }

    private void OnEnable()
    {
        if (myTransform == null)
        {
            myTransform = transform;
        }
        if (rb == null)
        {
            rb = GetComponent<Rigidbody2D>();
        }
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }
        screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
        screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
        evadeTime = Time.time + Random.Range(0, 1);
        // Undoes a freeze left over from the pooled object's last use, restoring its animation,
        // tag and sorting orders.
        if (freezeByColl.frozen)
        {
            anim.enabled = true;
            gameObject.tag = myTag;
            for (int i = 0; i < freezeByColl.spriteRends.Length; i++)
            {
                freezeByColl.spriteRends[i].sortingOrder = freezeByColl.spriteRendsOrder[i];
            }
            freezeByColl.frozen = false;
        }
        if (!ObjectPoolerScript.current.loadingObjectsDone)
        {
            return;
        }
        // If the pool has no free warning, the enemy still flies, only without a marker.
        warning = ObjectPoolerScript.current.GetPooledObject(0);
        if (warning == null)
        {
            return;
        }
        warning.transform.position = new Vector2(screenInWorldPointMax.x - 0.5f, myTransform.position.y);
        warning.SetActive(true);
    }

    private void FixedUpdate()
    {
        // Keeps the marker 0.5 units inside the right edge at the enemy's current height.
        if (warning != null && warning.activeInHierarchy)
        {
            screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
            warning.transform.position = new Vector2(screenInWorldPointMax.x - 0.5f, myTransform.position.y);
        }
        if (freezeByColl.frozen)
        {
            rb.velocity = Vector2.zero;
            anim.enabled = false;
            gameObject.tag = "Untagged";
            return;
        }
        if (Time.time >= evadeTime)
        {
            Evade();
        }
        // The vertical velocity moves toward the target by at most smoothing × deltaTime each
        // step. For example, smoothing 10 and a step of 0.02 seconds give 0.2 per step.
        float newManeuver = Mathf.MoveTowards(rb.velocity.y, targetManeuver, Time.deltaTime * smoothing);
        rb.velocity = Vector2.zero;
        rb.velocity = new Vector2(-speed, newManeuver);
        // Clamps y to 0.9 of the bottom and top world edges. The top edge is refreshed only while
        // the warning is shown.
        rb.position = new Vector2(rb.position.x, Mathf.Clamp(rb.position.y, screenInWorldPointMin.y * SCREEN_MIN_Y, screenInWorldPointMax.y * SCREEN_MAX_Y));
        screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
        if (myTransform.position.x < screenInWorldPointMin.x)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called when a renderer on the object enters a camera view, which means the marker is no
    /// longer needed.
    /// </summary>
    private void OnBecameVisible()
    {
        if (warning != null && warning.activeInHierarchy)
        {
            warning.SetActive(false);
            warning = null;
        }
    }

    private void OnDisable()
    {
        if (warning != null && warning.activeInHierarchy)
        {
            warning.SetActive(false);
            warning = null;
        }
    }

    private void Evade()
    {
        // The target runs between 1 and dodge, pointing away from the side of y = 0 the enemy is
        // on.
        targetManeuver = Random.Range(1f, dodge) * -Mathf.Sign(transform.position.y);
        // The int overload gives 0 or 1, so the next target change comes after 0 or 1 seconds.
        evadeTime = Time.time + Random.Range(0, 2);
    }
}
