using System.Collections;
using UnityEngine;

/// <summary>
/// Platform that starts invisible and without collision, blinks while Enable is active, and fades
/// out when jumped on.
/// </summary>
public class GroundTeleport : MonoBehaviour
{
    public BoxCollider2D coll1;
    public BoxCollider2D coll2;

    private Transform myTransform;
    private SpriteRenderer sprite;
    private float sizeX;
    private bool blinking;
    private YieldInstruction wait01 = new WaitForSeconds(0.1f); //Holds the time.
    private GroundGenerator groundGenerator;
    public SecGroundData secGround;

    public bool isDisabling;

    bool initialization = true;

    void OnEnable()
    {
        if (myTransform == null)
            myTransform = transform;
        if (sprite == null)
            sprite = GetComponent<SpriteRenderer>();

        if (groundGenerator == null && GameObject.FindWithTag("GroundGenerator") != null) //when the game starts, the objects are disabled and enabled, but we
                                                                  //dont have a ground generator connection yet. so we have ti check
                                                                  //if it exists and assign it.
            groundGenerator = GameObject.FindWithTag("GroundGenerator").GetComponent<GroundGenerator>();
        if (secGround == null)
            secGround = new SecGroundData(8, myTransform, this, null); //add the new sec ground

        sizeX = sprite.bounds.size.x;
        // Colliders stay off until Enable is called, so the player cannot land on an unrevealed
        // platform.
        coll1.enabled = false;
        coll2.enabled = false;

        blinking = false;

        //make object invisible in start.
        Color tmpColor = sprite.color;
        // Alpha 0 hides the sprite while keeping its tint for later blinking.
        tmpColor.a = 0f;
        sprite.color = tmpColor;

        isDisabling = false;
    }

    void FixedUpdate()
    {
        //if it is on left border of the screen or down border of the screen
        Vector3 transitionPos = Camera.main.WorldToScreenPoint(new Vector3(myTransform.position.x + sizeX / 2, myTransform.position.y, 0));
        if (transitionPos.x < 0 || transitionPos.y < 0)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        // The first disable happens during pool loading and is skipped.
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

    public void Enable()
    {
        coll1.enabled = true;
        coll2.enabled = true;

        blinking = true;
        // Blinks every 0.1 s until BlinkTimerOnDisable clears blinking.
        StartCoroutine(BlinkTimerOnEnable());
    }

    public void DisableByJump() //when player jumps on this ground, if it is not disabling currently, then disable it.
    {
        if (!isDisabling)
        {
            StartCoroutine(BlinkTimerOnDisable());
            // The guard means repeated jumps do not stack disable coroutines; it is reset only in
            // OnEnable.
            isDisabling = true;
        }
    }

    IEnumerator BlinkTimerOnEnable()
    {
        Color tmp = sprite.color;

        while (blinking)
        {
            tmp.a = 0.25f;
            sprite.color = tmp;

            yield return wait01;

            tmp.a = 1f;
            sprite.color = tmp;

            yield return wait01;
        }

        // Reached only after blinking is cleared; this can set alpha to 0 after the disable
        // sequence has already started.
        tmp.a = 0f;
        sprite.color = tmp;
    }

    IEnumerator BlinkTimerOnDisable()
    {
        // Stops the enable loop at its next check, which happens within 0.1 s.
        blinking = false;

        Color tmp = sprite.color;
        tmp.a = 0.2f;
        sprite.color = tmp;

        yield return wait01;

        tmp.a = 0.5f;
        sprite.color = tmp;

        yield return wait01;

        tmp.a = 0.1f;
        sprite.color = tmp;

        yield return wait01;

        tmp.a = 0.5f;
        sprite.color = tmp;

        yield return wait01;

        tmp.a = 0f;
        sprite.color = tmp;

        // Colliders turn off about 0.4 s after the jump, once the fade-out finishes.
        coll1.enabled = false;
        coll2.enabled = false;
    }
}
