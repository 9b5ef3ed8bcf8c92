using UnityEngine;

/// <summary>
/// Platform that drifts both horizontally and vertically, reversing on each axis when its velocity
/// reaches that axis's min or max, and returns itself to the pool once its right edge leaves the
/// left or bottom of the screen.
/// </summary>
public class GroundSquareCircle : MonoBehaviour
{
    public float speedX; //moving speed for horizontal
    public float speedY; //moving speed for vertical
    public float velocityXMin; //velocity x min value.
    public float velocityXMax; //velocity x max value.
    public float velocityYMin; //velocity y min value.
    public float velocityYMax; //velocity y max value.

    private Transform myTransform;
    private Rigidbody2D rb;
    private Renderer rend;
    private float sizeX; //this object x size.
    private Vector3 screenInWorldPointMin;
    private int facingX;
    private int facingY;
    private GroundGenerator groundGenerator;
    public SecGroundData secGround;

    private const float SCREEN_MIN_Y = 0.9f; //y position max limit.

    void OnEnable() //When this object activated...
    {
        //Assign components and necessary values.
        if (myTransform == null)
            myTransform = transform;
        if (rb == null)
            rb = GetComponent<Rigidbody2D>();
        if (rend == null)
            rend = GetComponent<Renderer>();

        if (groundGenerator == null && GameObject.FindWithTag("GroundGenerator") != null) //this is here because this object can be one of the first 9 objects.
                                                                                          //when the game starts, the objects are disabled and enabled, but we
                                                                                          //dont have a ground generator connection yet. so we have ti check
                                                                                          //if it exists and assign it.
            groundGenerator = GameObject.FindWithTag("GroundGenerator").GetComponent<GroundGenerator>();
        if (secGround == null)
            secGround = new SecGroundData(18, myTransform, null, null);

        sizeX = rend.bounds.size.x;
        // Bottom-left screen corner in world space; cached once per enable, so a camera that moves
        // vertically afterwards is not reflected in the Y clamp.
        screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0));

        //Decide where this object will go.

        //choose to go left or right.
        facingX = Random.Range(0, 2) * 2 - 1;

        //chose to go top or bottom. (object always goes closer)
        float yValue = screenInWorldPointMin.y / 2;
        // yValue is half the (negative) bottom edge, e.g. bottom at -5 gives -2.5; above that the
        // object heads down, otherwise up.
        if (myTransform.position.y > yValue)
        {
            facingY = -1;
        }
        else
        {
            facingY = 1;
        }
    }

    void FixedUpdate()
    {
        //Physics for moving in X and Y axies.
        rb.velocity = new Vector2(rb.velocity.x + speedX * facingX, rb.velocity.y + speedY * facingY);

        //Change movement direction on X axis when needed.
        if (rb.velocity.x <= velocityXMin || rb.velocity.x >= velocityXMax)
        {
            facingX = facingX * -1;
        }

        //Change movement direction on y axis when needed.
        if (rb.velocity.y <= velocityYMin || rb.velocity.y >= velocityYMax)
        {
            facingY = facingY * -1;
        }

        //Limit its moving on necessary ranges.
        rb.position = new Vector2(rb.position.x, Mathf.Clamp(rb.position.y, screenInWorldPointMin.y * SCREEN_MIN_Y, 0f));

        // Tests the right edge (centre plus half the width), so the object is disabled only after
        // it has fully left on the left.
        Vector3 transitionPos = Camera.main.WorldToScreenPoint(new Vector3(transform.position.x + sizeX / 2, transform.position.y, 0));
        if (transitionPos.x < 0 || transitionPos.y < 0)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        // Early pool loading toggles objects before the generator list exists; groundGenerator is
        // assumed non-null once loading is done.
        if (!ObjectPoolerScript.current.loadingObjectsDone
            || groundGenerator.activeSecGrounds == null || groundGenerator.activeSecGrounds.Count == 0)
        {
            return;
        }

        groundGenerator.activeSecGrounds.Remove(secGround);
    }
}
