using UnityEngine;

/// <summary>
/// Platform that stays still until SetMove is called, then accelerates vertically toward the nearer
/// screen border, decelerates back to rest and becomes triggerable again.
/// </summary>
public class GroundSwipeVertical : MonoBehaviour
{
    public float speedY; //moving speed for Y axis.
    public float velocityYMin; //velocity y min value.
    public float velocityYMax; //velocity y max value.
    public Vector2 velocityYRange; //velocitySingle y random result range value.

    private Transform myTransform;
    private Rigidbody2D rb;
    private Renderer rend;
    private ParticleSystem ps;
    private Vector3 screenInWorldPointMin;
    private float sizeX; //this object x size.
    private int facingY;
    private bool move; //is this object can move?
    private bool isMoving; //prevent different swipe vertical objects movement at the same time.

    private const float SCREEN_MIN_Y = 0.9f; //ground objects y position max limit.
    private bool initialization = true;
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
        if (ps == null)
            ps = transform.GetChild(0).GetComponent<ParticleSystem>();

        if (groundGenerator == null && GameObject.FindWithTag("GroundGenerator") != null)
            groundGenerator = GameObject.FindWithTag("GroundGenerator").GetComponent<GroundGenerator>();
        if (secGround == null)
            secGround = new SecGroundData(17, myTransform, null, this); //add the new sec ground.

        sizeX = rend.bounds.size.x;
        screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0));
        move = false;
        isMoving = false;
    }

    void FixedUpdate()
    {
        if (move) //if it is can move...
        {
            //Physics for moving in Y axis.
            rb.velocity = new Vector2(0f, rb.velocity.y + speedY * facingY);
            // Limits are randomised in SetMove; reaching either one ends the acceleration phase.
            if (rb.velocity.y >= velocityYMax || rb.velocity.y <= velocityYMin)
            {
                move = false;
            }
        }
        else if (rb.velocity.y != 0) //Move it until Y velocity is 0.
        {
            // Braking applies the opposite acceleration and stops at exactly 0, which a float sum
            // may step past.
            rb.velocity = new Vector2(0f, Mathf.MoveTowards(rb.velocity.y, 0f, speedY));
        }
        else //When Y velocity is 0, object is useable for swiping vertically again.
        {
            // Only here is SetMove allowed to start a new swipe.
            isMoving = false;

            ParticleSystem.MainModule psMain = ps.main;
            // Particle start speed goes back to its idle value once the platform is at rest.
            psMain.startSpeed = 0.5f;
        }

        //Limit its moving on necessary ranges.
        rb.position = new Vector2(rb.position.x, Mathf.Clamp(rb.position.y, screenInWorldPointMin.y * SCREEN_MIN_Y, 0f));

        //If X position is off the screen border than disable it.
        Vector3 transitionPos = Camera.main.WorldToScreenPoint(new Vector3(myTransform.position.x + sizeX / 2, myTransform.position.y, 0));
        if (transitionPos.x < 0 || transitionPos.y < 0)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        // The first disable comes from pool loading and is skipped, as the generator may not exist
        // yet.
        if (initialization)
        {
            initialization = false;
            return;
        }

        if (!ObjectPoolerScript.current.loadingObjectsDone
            || groundGenerator.activeSecGrounds == null || groundGenerator.activeSecGrounds.Count == 0)
        {
            return;
        }

        groundGenerator.activeSecGrounds.Remove(secGround);
    }

    /// <summary>
    /// Repeated calls are ignored while a swipe is in progress.
    /// </summary>
    public void SetMove() //Start move. (We use random Y velocity range at first. We reset random values on each enable.)
    {
        if (!isMoving)
        {
            move = true;
            isMoving = true;
            // Min is negated, so with a range of (2, 4) the limits fall somewhere in [-4, -2] and
            // [2, 4].
            velocityYMin = Random.Range(velocityYRange.x, velocityYRange.y) * -1;
            velocityYMax = Random.Range(velocityYRange.x, velocityYRange.y);

            //We use this y value for deciding where this object will move. Closer border will be the destination.
            float yValue = screenInWorldPointMin.y / 2;
            if (myTransform.position.y > yValue)
            {
                facingY = -1;

                // Particle speed differs by direction: 0 when moving down, 1 when moving up.
                ParticleSystem.MainModule psMain = ps.main;
                psMain.startSpeed = 0;
            }
            else
            {
                facingY = 1;

                ParticleSystem.MainModule psMain = ps.main;
                psMain.startSpeed = 1;
            }
        }
    }
}
