/*
 * Drives a pooled ground enemy that patrols 1 unit each side of the x where it was enabled. It
 * starts in a random direction at 50–100% of its speed and turns around at each end of the range.
 * Freezing stops its movement and untags it, and it despawns after passing the left screen edge.
 */
using UnityEngine;

public class EnemySkullguard : MonoBehaviour
{
    public FreezeByCollision freezeByColl;
    public float speed;
    // Patrol from a certain point to another
    public float posMinX;
    public float posMaxX;
    private Transform myTransform;
    private Rigidbody2D rb;
    private Animator anim;
    private int facingX;
    private float movement;
    private string myTag;
    private Vector3 screenInWorldPointMin;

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
        // The patrol bounds are set on every enable, so inspector values are replaced by the spawn
        // x ± 1.
        posMinX = myTransform.position.x - 1f;
        posMaxX = myTransform.position.x + 1f;
        // Gives -1 or 1: the int Range result of 0 or 1, doubled, minus 1.
        facingX = Random.Range(0, 2) * 2 - 1;
        // The speed is rolled once per enable, so each patrol runs at a steady random pace.
        movement = speed * Random.Range(0.5f, 1f);
        if (facingX == -1)
        {
            myTransform.rotation = new Quaternion(0f, 0f, 0f, 0f);
        }
        else if (facingX == 1)
        {
            myTransform.rotation = new Quaternion(0f, 180f, 0f, 0f);
        }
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
    }

    private void FixedUpdate()
    {
        if (freezeByColl.frozen)
        {
            rb.velocity = Vector2.zero;
            anim.enabled = false;
            gameObject.tag = "Untagged";
            return;
        }
        // Turns around only when the enemy is past a bound and still moving outward, so it does
        // not flip every step while beyond the bound.
        if (rb.position.x <= posMinX && facingX == -1)
        {
            facingX = facingX * -1;
            myTransform.rotation = new Quaternion(0f, 180f, 0f, 0f);
        }
        if (rb.position.x >= posMaxX && facingX == 1)
        {
            facingX = facingX * -1;
            myTransform.rotation = new Quaternion(0f, 0f, 0f, 0f);
        }
        // Sets the velocity every step, with no vertical part.
        rb.velocity = new Vector2(movement * facingX, 0f);
        screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
        if (myTransform.position.x < screenInWorldPointMin.x)
        {
            gameObject.SetActive(false);
        }
    }
}
