/*
 * Drives a flying enemy that weaves by pushing its Rigidbody2D velocity back and forth between set
 * bounds. It fires pooled bullets at random intervals while its visibility renderer is on screen,
 * and it turns itself off once it passes the left edge of the camera view. While the frozen flag
 * on its shared FreezeByCollision is set, FixedUpdate halts the body and untags it, and OnEnable
 * undoes this so a frozen enemy comes back normal when re-enabled.
 */
using UnityEngine;

public class EnemyAndragon : MonoBehaviour
{
	[HideInInspector]
	public FreezeByCollision freezeByColl;
	[HideInInspector]
	public Renderer visibilityRend;

	[Header("Movement")]
	public float speedX;
	public float speedY;
	public float velocityXMin;
	public float velocityXMax;
	public float velocityYMin;
	public float velocityYMax;
	
	[Header("Shooting")]
	public Transform shootSpawn;
	public float minShootWait;
	public float maxShootWait;
	
	private string myTag;
	private Transform myTransform;
	private Rigidbody2D rb;
	private Animator anim;
	private Vector3 screenInWorldPointMin;
	private Vector3 screenInWorldPointMax;
	private int facingX;
	private int facingY;
	private bool shooting;
	private bool isShooting;
	private float shootTime;
	private const float SCREEN_MIN_Y = 0.9f;
	private const float SCREEN_MAX_Y = 0.9f;
	
	// ------------------------------ 
	//  MonoBehaviour
	// ------------------------------
	void Awake()
	{
		// The tag is kept here because freezing replaces it with Untagged, and OnEnable must put
		// it back.
		myTag = tag;
	}
	
	void OnEnable()
	{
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
		
		screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
		screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
		
		shooting = false;
		isShooting = false;
		facingX = 1;
		facingY = facingX;
		
		// Reverses each change that the frozen branch of FixedUpdate makes, including the sprite
		// sorting orders stored in freezeByColl, so a re-enabled enemy moves, animates and is
		// tagged again.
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
			if (visibilityRend.isVisible)
			{
				shooting = true;
				
				// The first visible step only schedules a shot, and later steps fire once
				// Time.time reaches it; Shoot then sets the next time. Leaving the screen clears
				// isShooting, so a fresh wait starts when the enemy reappears.
				if (!isShooting)
				{
					shootTime = Time.time + Random.Range(minShootWait, maxShootWait);
					isShooting = true;
				}
				else if (isShooting && Time.time >= shootTime)
				{
					Shoot();
				}
			}
			else
			{
				shooting = false;
				isShooting = false;
			}
			
			// Velocity grows by speed times facing every step until it reaches a bound, then
			// facing flips. With speedX 0.5, velocityXMax 3 and a start at 0, x velocity hits 3
			// after six steps and then falls toward velocityXMin.
			rb.velocity = new Vector2(rb.velocity.x + speedX * facingX,
			                          rb.velocity.y + speedY * facingY);
			
			if (rb.velocity.x >= velocityXMax || rb.velocity.x <= velocityXMin)
			{
				facingX *= -1;
			}
			
			if (rb.velocity.y >= velocityYMax || rb.velocity.y <= velocityYMin)
			{
				facingY *= -1;
			}
			
			// Keeps y within 0.9 of the camera's world bottom and top; for a view from -5 to 5,
			// the clamp is -4.5 to 4.5.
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
	
	// ------------------------------ 
	//  Uses
	// ------------------------------
	private void Shoot()
	{
		if (shooting)
		{
			GameObject enemyBullet = ObjectPoolerScript.current.GetPooledObject((int)Entity.EnemyBullet);
			
			if (enemyBullet == null)
			{
				return;
			}
			
			enemyBullet.transform.position = shootSpawn.position;
			enemyBullet.SetActive(true);
			shootTime = Time.time + Random.Range(minShootWait, maxShootWait);
			
			AudioController.instance.PlaySound(Sounds.FireBall);
		}
		else
		{
			isShooting = false;
		}
	}
}
