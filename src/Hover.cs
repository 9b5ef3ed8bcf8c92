/*
 * Makes a body bob vertically by pushing its vertical velocity toward one limit, then reversing
 * once that limit is reached.
 */
using UnityEngine;

public class Hover : MonoBehaviour
{
	public float speedY;
	public float velocityYMin;
	public float velocityYMax;
	private Rigidbody2D rb;
	private int facingY;

	private void OnEnable ()
	{
		if(rb == null)
		{
			rb = GetComponent<Rigidbody2D>();
		}

		facingY = 1;
	}

	private void FixedUpdate ()
	{
		rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y + speedY*facingY);

		// The facingY checks mean a limit only flips direction when velocity is heading toward
		// that same limit.
		if(rb.velocity.y >= velocityYMax && facingY==1 || rb.velocity.y <= velocityYMin && facingY==-1)
		{
			facingY *= -1;
		}
	}
}
