/*
 * Enemy that finds its physics body, animator and the object tagged "Player" when enabled,
 * refreshes its grounded animation flag each physics step, and jumps straight up when asked. When
 * it is disabled after the player's step 4 flag is set, it starts the player's Step5 coroutine.
 */
using UnityEngine;

public class EnemyCreepySoulTutorial : MonoBehaviour
{
    private PlayerControllerTutorial player;
    public GameObject checkGround;
    public LayerMask ground;
    public float jumpPower;
    private Rigidbody2D rb;
    private Animator anim;
    private bool onGround;

    private void OnEnable()
    {
        // These lookups run only while the fields are still unset, so later enables reuse them.
        if(rb == null)
        {
            rb = GetComponent<Rigidbody2D>();
        }

        if(anim == null)
        {
            anim = GetComponent<Animator>();
        }

        if(player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerControllerTutorial>();
        }
    }

    void FixedUpdate()
    {
        // Grounded only when not rising and a 0.2 radius circle at checkGround overlaps a collider
        // on the ground layers.
        onGround = rb.velocity.y <= 0 && Physics2D.OverlapCircle(checkGround.transform.position, .2f, ground) ? true : false;

        anim.SetBool("Ground", onGround); 
    }

    private void OnDisable()
    {
        if (player.step4IsDone)
        {
            // The coroutine is started on the player because this object is being disabled and
            // cannot run it.
            player.StartCoroutine(player.Step5());
        }
    }

    public void Jump()
    {
        // Sets x velocity to zero too, so a jump cancels any sideways motion.
        rb.velocity = new Vector2(0, jumpPower);
    }

}
