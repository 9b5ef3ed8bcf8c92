using UnityEngine;

/// <summary>
/// Platform that oscillates only horizontally between velocityXMin and velocityXMax; vertical
/// velocity is forced to zero every step.
/// </summary>
public class GroundSwipeHorizontal : MonoBehaviour
{
    public float speedX; //moving speed for horizontal
    public float velocityXMin; //velocity x min value.
    public float velocityXMax; //velocity x max value.

    private Transform myTransform;
    private Rigidbody2D rb;
    private Renderer rend;
    private float sizeX; //this object x size.
    private int facingX;
    private GroundGenerator groundGenerator;
    public SecGroundData secGround;

    void OnEnable() //When this object activated...
    {
        //Assign components and necessary values.
        if (myTransform == null)
            myTransform = transform;
        if (rb == null)
            rb = GetComponent<Rigidbody2D>();
        if (rend == null)
            rend = GetComponent<Renderer>();

        if (groundGenerator == null && GameObject.FindWithTag("GroundGenerator") != null)
            groundGenerator = GameObject.FindWithTag("GroundGenerator").GetComponent<GroundGenerator>();
        if (secGround == null)
            secGround = new SecGroundData(9, myTransform, null, null); //add the new sec ground

        sizeX = rend.bounds.size.x;

        //choose to go left or right.
        facingX = Random.Range(0, 2) * 2 - 1;
    }

    void FixedUpdate()
    {
        //Physics for X axis.
        rb.velocity = new Vector2(rb.velocity.x + speedX * facingX, 0f);

        //change movement direction when needed.
        if ((rb.velocity.x <= velocityXMin || rb.velocity.x >= velocityXMax))
        {
            facingX = facingX * -1;
        }

        //if it is on left or bottom border of the screen than disable it.
        Vector3 transitionPos = Camera.main.WorldToScreenPoint(new Vector3(myTransform.position.x + sizeX / 2, myTransform.position.y, 0));
        // Screen coordinates below zero mean the right edge is past the left border or the object
        // is below the bottom border.
        if (transitionPos.x < 0 || transitionPos.y < 0)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        // Skips the list removal during pool loading, when no generator list is available yet.
        if (!ObjectPoolerScript.current.loadingObjectsDone
            || groundGenerator.activeSecGrounds == null || groundGenerator.activeSecGrounds.Count == 0)
        {
            return;
        }

        groundGenerator.activeSecGrounds.Remove(secGround);
    }
}
