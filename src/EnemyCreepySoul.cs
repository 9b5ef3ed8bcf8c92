/*
 * Drives a ground enemy that jumps through its public Jump method, tells the Animator whether it
 * is grounded, and turns itself off past the left camera edge. It fires pooled rotating fire
 * bullets at random intervals while its visibility renderer is on screen. The player's colliders
 * are gathered once in Awake and set to ignore the ground probe on each enable. A shared
 * FreezeByCollision frozen flag halts the body while set, and OnEnable restores it for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyCreepySoul : MonoBehaviour
{
	public GameObject checkGround;
	public LayerMask ground;

	[HideInInspector]
	public FreezeByCollision freezeByColl;
	[HideInInspector]
	public Renderer visibilityRend;
	[HideInInspector]
	public Rigidbody2D rb;

	[Header("Movement")]
	public float jumpPower;
	
	[Header("Shooting")]
	public Transform shootSpawn;
	public float minShootWait;
	public float maxShootWait;
	
	private GameObject player;
	private Transform myTransform;
	private Animator anim;
	private Vector3 screenInWorldPointMin;
	private string myTag;
	private bool onGround;
	private bool shooting;
	private bool isShooting;
	private float shootTime;
	private List<Collider2D> playerColliders;
	
	// ------------------------------ 
	//  MonoBehaviour
	// ------------------------------
	void Awake()
	{
		// Collected once, since the player is looked up by tag only here; OnEnable reuses the list
		// each time the enemy is enabled.
		playerColliders = new List<Collider2D>();

		player = GameObject.FindWithTag("Player");
		foreach (Collider2D collider in player.GetComponentsInChildren<Collider2D>())
		{
			playerColliders.Add(collider);
		}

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

		foreach (Collider2D collider in playerColliders)
		{
			// Keeps the player's colliders from touching the checkGround probe's collider.
			Physics2D.IgnoreCollision(collider, checkGround.GetComponent<Collider2D>());
		}
		
		shooting = false;
		isShooting = false;
		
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
			// This is a visibility-polled timer: the first visible step schedules a shot, later
			// steps fire when it is due, and leaving the screen resets it.
			if (visibilityRend.isVisible)
			{
				shooting = true;
				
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
			
			// The enemy counts as grounded only when it is not rising and a 0.2-unit circle at
			// checkGround overlaps the ground layers, so the first frames of a jump do not read as
			// landed.
			onGround = rb.velocity.y <= 0 && Physics2D.OverlapCircle(checkGround.transform.position, 0.2f, ground);
			anim.SetBool("Ground", onGround);
			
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
			GameObject rotatingFireBullet = ObjectPoolerScript.current.GetPooledObject((int)Entity.RotatingFireBullet);
			
			if (rotatingFireBullet == null)
			{
				return;
			}
			
			rotatingFireBullet.transform.position = shootSpawn.position;
			rotatingFireBullet.SetActive(true);
			shootTime = Time.time + Random.Range(minShootWait, maxShootWait);
			
			AudioController.instance.PlaySound(Sounds.FireBall);
		}
		else
		{
			isShooting = false;
		}
	}
	
	// ------------------------------ 
	//  Animator
	// ------------------------------
	public void Jump()
	{
		// Sets horizontal motion to zero, so each jump goes straight up at jumpPower.
		rb.velocity = new Vector2(0, jumpPower);
	}
}
