/*
 * Gives a body a constant horizontal velocity of speed*facing, plus an optional vertical bob
 * between two velocity limits when facingY is nonzero.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{
	public float speed;
	public float speedY;
	public int facing;
	public int facingY;
	private int facingYPom;
	public float velocityYMin;
	public float velocityYMax;
	private Rigidbody2D rb;

	private void OnEnable ()
	{
		if(rb == null)
		{
			rb = GetComponent<Rigidbody2D>();
		}

		// Works on a copy so each enable restarts from the inspector's facingY.
		facingYPom = facingY;
		rb.velocity = Vector2.zero;
	}

	private void FixedUpdate ()
	{
		if(facingYPom != 0)
		{
			if(rb.velocity.y >= velocityYMax && facingYPom==1)
			{
				facingYPom *= -1;
			}
			else if(rb.velocity.y <= velocityYMin && facingYPom==-1)
			{
				facingYPom *= -1;
			}

			rb.velocity = new Vector2(speed*facing, rb.velocity.y + speedY*facingYPom);
		}
		else
		{
			rb.velocity = new Vector2(speed*facing, 0);
		}
	}
}
