/*
 * A platform made of child pieces that collapses once the player comes near. Update starts the
 * Timer coroutine, which hands the pieces to physics one at a time and then turns off both
 * colliders. Awake records where each piece starts, and OnDisable puts the pieces back, re-enables
 * the colliders and removes this object's entry from the generator's active list, so the pooled
 * object can be reused intact.
 */
using System.Collections;
using UnityEngine;

public class GroundTimer : MonoBehaviour
{
    public BoxCollider2D coll1;
    public BoxCollider2D coll2;

    private Transform myTransform;
    private float sizeX;
    private Vector3 screenInWorldPointMin;
    private GroundGenerator groundGenerator;
    private PlayerController player;
    public SecGroundData secGround;

    private Vector3[] groundPartsPos;
    private Transform[] groundPartsTransform;
    private Rigidbody2D[] groundPartsRb;
    private bool timerIsRunning;
    private YieldInstruction wait04 = new WaitForSeconds(0.4f); //Holds the time.
    private YieldInstruction wait005 = new WaitForSeconds(0.05f); //Holds the time.

    void Awake()
    {
        if (myTransform == null)
            myTransform = transform;

        // OnDisable restores these starting local positions, so they must be read before any piece
        // moves.
        groundPartsPos = new Vector3[8];
        groundPartsTransform = new Transform[8];
        groundPartsRb = new Rigidbody2D[8];
        for (int i = 0; i < myTransform.childCount; i++)
        {
            groundPartsTransform[i] = myTransform.GetChild(i);
            groundPartsPos[i] = groundPartsTransform[i].localPosition;
            groundPartsRb[i] = groundPartsTransform[i].GetComponent<Rigidbody2D>();
        }
    }

    void OnEnable()
    {
        if (myTransform == null)
            myTransform = transform;
        if (player == null && GameObject.FindWithTag("Player") != null)
            player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();

        if (groundGenerator == null && GameObject.FindWithTag("GroundGenerator") != null) //when the game starts, the objects are disabled and enabled, but we
                                                                  //dont have a ground generator connection yet. so we have ti check
                                                                  //if it exists and assign it.
            groundGenerator = GameObject.FindWithTag("GroundGenerator").GetComponent<GroundGenerator>();
        if (secGround == null)
            secGround = new SecGroundData(19, myTransform, null, null);

        // Update adds half of this width to the position, so the off-screen test checks the right
        // edge.
        sizeX = coll1.size.x;
        timerIsRunning = false;

        screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0));
    }

    void Update()
    {
        if (!ObjectPoolerScript.current.loadingObjectsDone)
        {
            return;
        }

        // Child 2 is the last piece Timer releases, so once it has fallen below the bottom edge of
        // the screen the collapse is over.
        if (myTransform.GetChild(2).position.y < screenInWorldPointMin.y)
        {
            gameObject.SetActive(false);
        }

        if (player.gameController.IsGameOver()) //if player died before timer ends...
        {
            return;
        }

        // This starts when the platform's x is less than the player's x plus 2.5; with the player
        // at 10, it starts once the platform is left of 12.5. The activeInHierarchy check covers a
        // disable earlier in this same call, because a coroutine can't start on an inactive
        // object.
        if (myTransform.position.x < player.transform.position.x + 2.5f && gameObject.activeInHierarchy && !timerIsRunning)
        {
            StartCoroutine(Timer());
        }

        //if it is on left or bottom border of the screen
        Vector3 transitionPos = Camera.main.WorldToScreenPoint(new Vector3(myTransform.position.x + sizeX / 2, myTransform.position.y, 0));
        if (transitionPos.x < 0 || transitionPos.y < 0)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        if (!ObjectPoolerScript.current.loadingObjectsDone)
        {
            return;
        }

        for (int i = 0; i < myTransform.childCount; i++)
        {
            groundPartsTransform[i].localPosition = groundPartsPos[i];
            // Making each piece kinematic again holds it still at its restored position until the
            // next Timer run.
            groundPartsRb[i].isKinematic = true;
        }

        coll1.enabled = true;
        coll2.enabled = true;

        if (groundGenerator.activeSecGrounds == null || groundGenerator.activeSecGrounds.Count == 0)
        {
            return;
        }

        groundGenerator.activeSecGrounds.Remove(secGround);
    }

    /// <summary>
    /// Pieces 4, 7, 5 and 6 fall 0.4 s apart, then 0, 3, 1 and 2 follow 0.05 s apart, so the last
    /// piece drops 1.75 s after the start (4 × 0.4 + 3 × 0.05).
    /// </summary>
    IEnumerator Timer()
    {
        timerIsRunning = true;
        transform.GetChild(4).GetComponent<Rigidbody2D>().isKinematic = false;

        yield return wait04;
        transform.GetChild(7).GetComponent<Rigidbody2D>().isKinematic = false;

        yield return wait04;
        transform.GetChild(5).GetComponent<Rigidbody2D>().isKinematic = false;

        yield return wait04;
        transform.GetChild(6).GetComponent<Rigidbody2D>().isKinematic = false;

        yield return wait04;
        transform.GetChild(0).GetComponent<Rigidbody2D>().isKinematic = false;

        yield return wait005;
        transform.GetChild(3).GetComponent<Rigidbody2D>().isKinematic = false;

        yield return wait005;
        transform.GetChild(1).GetComponent<Rigidbody2D>().isKinematic = false;

        yield return wait005;
        transform.GetChild(2).GetComponent<Rigidbody2D>().isKinematic = false;

        // OnDisable turns the colliders back on.
        coll1.enabled = false;
        coll2.enabled = false;
    }
}
