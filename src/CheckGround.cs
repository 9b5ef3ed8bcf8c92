/*
 * Marks the player grounded when its sensor enters a trigger, ignoring the entry while the player
 * is still rising through it.
 */
using UnityEngine;

public class CheckGround : MonoBehaviour
{
	public PlayerController player;

	void OnTriggerEnter2D (Collider2D other)
	{
		if (player.previousVelocityY > 0f) 
		{
			if (player.rb.velocity.y > 0f) 
			{
				return;
			}
		}

		player.onGround = true;
		player.currentGround = other.gameObject;

		if(!player.gameController.IsGameOver() && !player.powerUps.teleportIsActive)
		{
			AudioController.instance.PlaySound(2);
		}
	}

	void OnTriggerExit2D ()
	{
		player.onGround = false;
	}
}
