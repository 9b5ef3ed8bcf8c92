using UnityEngine;

/// <summary>
/// Spinning falling hazard that shows a pooled warning icon at the top of the screen until it
/// becomes visible, and explodes when it falls below the screen unseen.
/// </summary>
public class HazardBomb : MonoBehaviour
{
    public FreezeByCollision freezeByColl;
    private PlayerController player;
    public float rotationSpeed;
    private Transform myTransform;
    private Rigidbody2D rb;
    public GameObject flare;
    private string myTag;
    private bool isVisible;
    private Vector3 screenInWorldPointMin;
    private Vector3 screenInWorldPointMax;
    private GameObject warning;

    void Awake()
    {
        // The original tag is cached because freezing changes it to "Untagged" and it must be
        // restored on reuse.
        myTag = tag;
    }

    void OnEnable()
    {
        if (player == null)
            player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        if (myTransform == null)
            myTransform = transform;
        if (rb == null)
            rb = GetComponent<Rigidbody2D>();

        rb.rotation = 0f;
        flare.SetActive(true);
        isVisible = false;

        screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));

        // Undoes the frozen state left over from the previous use of this pooled object.
        if (freezeByColl.frozen) //when hazard was frozen...
        {
            rb.isKinematic = false;
            tag = myTag;
            for (int i = 0; i < freezeByColl.spriteRends.Length; i++)
            {
                freezeByColl.spriteRends[i].sortingOrder = freezeByColl.spriteRendsOrder[i];
            }
            freezeByColl.frozen = false;
        }

        // No warning is shown during pool loading.
        if (!ObjectPoolerScript.current.loadingObjectsDone)
        {
            return;
        }

        warning = ObjectPoolerScript.current.GetPooledObject(0);
        if (warning == null)
        {
            return;
        }

        // The warning sits 0.5 units below the top edge, directly above the hazard.
        warning.transform.position = new Vector2(myTransform.position.x, screenInWorldPointMax.y - 0.5f);
        warning.SetActive(true);
    }

    void FixedUpdate()
    {
        //while the warning is shown, keep it at the top of the screen above this hazard.
        if (warning != null && warning.activeInHierarchy)
        {
            screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
            warning.transform.position = new Vector2(myTransform.position.x, screenInWorldPointMax.y - 0.5f);
        }

        // While frozen, the hazard is held in place and skips rotation and the falling checks.
        if (freezeByColl.frozen) //if it is frozen, update velocity, kinetic, tag and falmes.
        {
            rb.velocity = Vector2.zero;
            rb.isKinematic = true;
            tag = "Untagged";
            flare.SetActive(false);
            return;
        }

        rb.MoveRotation(rb.rotation + rotationSpeed);

        //If it comes down of the screen without being at the screen, instantiate explosion.
        screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0));
        // If no explosion is available in the pool, the hazard stays active and tries again next
        // step.
        if (myTransform.position.y < screenInWorldPointMin.y)
        {
            GameObject explosion = ObjectPoolerScript.current.GetPooledObject(26); //explosion
            if (explosion == null)
            {
                return;
            }
            explosion.transform.position = new Vector2(myTransform.position.x, myTransform.position.y);
            explosion.SetActive(true);
            gameObject.SetActive(false);
        }

        //if global shockwave is active and this enemy is not visible on the screen, then deactivate it.
        if (!isVisible && player.globalShockwave.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
    }

    void OnBecameVisible()
    {
        isVisible = true;

        //if it is on the screen and warning icon still active, than disable it.
        if (warning != null && warning.activeInHierarchy)
        {
            warning.SetActive(false);
            // The reference is cleared so OnDisable does not hide a warning now used by another
            // object.
            warning = null;
        }
    }

    void OnBecameInvisible()
    {
        isVisible = false;
    }

    void OnDisable()
    {
        //non-visible state...
        if (warning != null && warning.activeInHierarchy)
        {
            warning.SetActive(false);
            warning = null;
        }
    }
}
