/*
 * Lands the menu player on the button it touches, playing sound 2, and clears grounding on any
 * trigger exit.
 */
using UnityEngine;

public class CheckGroundMenu : MonoBehaviour
{
    public PlayerControllerMenu player;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Ignores contacts while both the stored and the current vertical velocity point up, so
        // rising through a button does not land.
        if (player.previousVelocityY > 0 && player.rb.velocity.y > 0)
        {
            return;
        }
        player.onGround = true;
        player.currentBtn = other.gameObject;
        AudioController.instance.PlaySound(2);
    }

    private void OnTriggerExit2D()
    {
        player.onGround = false;
    }
}
