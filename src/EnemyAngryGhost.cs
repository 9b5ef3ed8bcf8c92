/*
 * Drives a floating enemy that bobs vertically toward the middle of the view, drifts right with
 * the player while it is left of the camera's right edge, and turns itself off past the left edge.
 * It fires pooled ball bullets at random intervals while on screen. Unity's OnBecameVisible and
 * OnBecameInvisible callbacks start and stop the shooting, and FixedUpdate only fires when the
 * timer is due. A shared FreezeByCollision frozen flag halts the body while set, and OnEnable
 * restores it for reuse.
 */
using UnityEngine;

public class EnemyAngryGhost : MonoBehaviour
{
	[HideInInspector]
	public FreezeByCollision freezeByColl;

	[Header("Movement")]
	public float speedY;
	public Vector2 velocityYRangeMin;
	public Vector2 velocityYRangeMax;
	
	[Header("Shooting")]
	public Transform shootSpawn;
	public float minShootWait;
	public float maxShootWait;

	private PlayerController player;
	private Transform myTransform;
	private Rigidbody2D rb;
	private Animator anim;
	private Vector3 screenInWorldPointMin;
	private Vector3 screenInWorldPointMax;
	private string myTag;
	private float moveX;
	private int facingY;
	private float velocityYMin;
	private float velocityYMax;
	private bool shooting;
	private bool isShooting;
	private float shootTime;
	private const float SCREEN_MIN_Y = 0.8f;
	private const float SCREEN_MAX_Y = 0.8f;

	// ------------------------------ 
	//  MonoBehaviour
	// ------------------------------
	void Awake()
	{
		myTag = tag;
	}

	void OnEnable()
	{
		if (player == null)
		{
			// Looked up once by the Player tag and kept across re-enables; FixedUpdate reads its
			// Rigidbody2D velocity and teleport state.
			player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		}

		if (myTransform == null)
		{
			myTransform = transform;
		}
		
		if (rb == null)
		{
			rb = GetComponent<Rigidbody2D>();
		}
		
		if (anim == null)
		{
			anim = GetComponent<Animator>();
		}

		shooting = false;
		isShooting = false;

		// Starts heading toward y = 0: above it the ghost accelerates down, and at or below it,
		// up.
		if (myTransform.position.y > 0)
		{
			facingY = -1;
		}
		else
		{
			facingY = 1;
		}

		// Each Vector2 range is read as x to y, so the turning speeds change on every enable and
		// every turn.
		velocityYMin = Random.Range(velocityYRangeMin.x, velocityYRangeMin.y);
		velocityYMax = Random.Range(velocityYRangeMax.x, velocityYRangeMax.y);
		screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
		
		if (freezeByColl.frozen)
		{
			rb.isKinematic = false;
			anim.enabled = true;
			tag = myTag;
			
			for (int i = 0; i < freezeByColl.spriteRends.Length; i++)
			{
				freezeByColl.spriteRends[i].sortingOrder = freezeByColl.spriteRendsOrder[i];
			}
			
			freezeByColl.frozen = false;
		}
	}
	
	void FixedUpdate()
	{
		if (freezeByColl.frozen)
		{
			rb.velocity = Vector2.zero;
			rb.isKinematic = true;
			anim.enabled = false;
			tag = "Untagged";
			shooting = false;
		}
		else
		{
			if (isShooting && Time.time >= shootTime)
			{
				Shoot();
			}
			
			// Only the top corner is refreshed before the clamp. screenInWorldPointMin comes from
			// the previous step, or from OnEnable on the first step.
			screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
			
			if (rb.position.x < screenInWorldPointMax.x)
			{
				// Follows the player only while they move right and are not teleporting, at two
				// thirds of their speed; a player velocity of 6 gives a moveX of 4.
				if (player.rb.velocity.x > 0 && !player.powerUps.teleportIsActive)
				{
					moveX = player.rb.velocity.x / 1.5f;
				}
				else
				{
					moveX = 0;
				}
			}
			else
			{
				moveX = 0;
			}
			
			rb.velocity = new Vector2(moveX, rb.velocity.y + speedY * facingY);
			
			// On reaching a bound, facing is re-aimed at y = 0 instead of simply reversed, and new
			// bounds are drawn, so the bob height varies from swing to swing.
			if (rb.velocity.y >= velocityYMax || rb.velocity.y <= velocityYMin)
			{
				if (rb.position.y > 0)
				{
					facingY = -1;
				}
				else
				{
					facingY = 1;
				}
				
				velocityYMin = Random.Range(velocityYRangeMin.x, velocityYRangeMin.y);
				velocityYMax = Random.Range(velocityYRangeMax.x, velocityYRangeMax.y);
			}
			
			// With the 0.8 factors, a view from -5 to 5 keeps y between -4 and 4.
			rb.position = new Vector2(rb.position.x,
			                          Mathf.Clamp(rb.position.y,
			            			 screenInWorldPointMin.y * SCREEN_MIN_Y,
			            			 screenInWorldPointMax.y * SCREEN_MAX_Y));
			
			screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
			
			if (myTransform.position.x < screenInWorldPointMin.x)
			{
				gameObject.SetActive(false);
			}
		}
	}

	void OnBecameVisible()
	{
		if (freezeByColl.frozen)
		{
			return;
		}

		// If isShooting is still set from an earlier appearance, the pending shot time is kept.
		// Only after a due Shoot finds shooting off and clears isShooting does a new appearance
		// draw a new wait.
		shooting = true;
		
		if (!isShooting)
		{
			shootTime = Time.time + Random.Range(minShootWait, maxShootWait);
			isShooting = true;
		}
	}
	
	void OnBecameInvisible()
	{
		// Only shooting is cleared, so the timer keeps running and the next due FixedUpdate call
		// lets Shoot reset isShooting.
		shooting = false;
	}
	
	// ------------------------------ 
	//  Uses
	// ------------------------------
	private void Shoot()
	{
		if (shooting)
		{
			GameObject enemyBallBullet = ObjectPoolerScript.current.GetPooledObject((int)Entity.EnemyBallBullet);
			
			if (enemyBallBullet == null)
			{
				return;
			}
			
			enemyBallBullet.transform.position = shootSpawn.position;
			enemyBallBullet.SetActive(true);
			shootTime = Time.time + Random.Range(minShootWait, maxShootWait);
			
			AudioController.instance.PlaySound(Sounds.FireBall);
		}
		else
		{
			isShooting = false;
		}
	}

}
