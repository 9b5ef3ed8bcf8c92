/*
 * Trigger sensor that marks the player grounded when something enters it and ungrounded when
 * something leaves.
 */
using UnityEngine;

public class CheckGroundTutorial : MonoBehaviour
{
    public PlayerControllerTutorial player;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // A landing is ignored while the player was still rising; zero or negative vertical speed
        // counts as landing.
        if (player.previousVelocityY > 0)
        {
            return;
        }

        player.onGround = true;
        AudioController.instance.PlaySound(2);
    }

    private void OnTriggerExit2D()
    {
        player.onGround = false;
    }
}
