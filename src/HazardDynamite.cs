/*
 * A hazard that removes itself in two cases. When the global shockwave hits it, it leaves a pooled
 * explosion in its place; while it is off screen, it also removes itself when the dragon or
 * lightning bird power-up is active.
 */
using UnityEngine;

public class HazardDynamite : MonoBehaviour
{
    private PlayerController player;
    private Transform myTransform;

    void OnEnable()
    {
        if (player == null)
            player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        if (myTransform == null)
            myTransform = transform;
    }

    void Update()
    {
        if (player.powerUps.dragonIsActive || player.powerUps.lightningBirdIsActive)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turning the component off while it is on screen stops Update, so a power-up clears only
    /// dynamite the player can't see.
    /// </summary>
    void OnBecameVisible()
    {
        this.enabled = false;
    }

    void OnBecameInvisible()
    {
        this.enabled = true;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("GlobalShockwave"))
        {
            GameObject explosion = ObjectPoolerScript.current.GetPooledObject(26); //explosion
            // If no explosion is free in the pool, the dynamite stays active.
            if (explosion == null)
            {
                return;
            }
            explosion.transform.position = new Vector2(myTransform.position.x, myTransform.position.y);
            explosion.SetActive(true);

            gameObject.SetActive(false);
        }
    }
}
