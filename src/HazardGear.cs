/*
 * Moves a spinning gear hazard horizontally at speedX while its vertical velocity bobs between two
 * limits inside a band of the camera view. When enabled, it undoes any freeze left by
 * FreezeByCollision. Once the pool has loaded, it also shows a warning marker at the right screen
 * edge, which follows the gear until the gear is first seen.
 */
using UnityEngine;

public class HazardGear : MonoBehaviour
{
	public FreezeByCollision freezeByColl;

	private PlayerController player;
	public float speedX;
	public float speedY;
	public float speedRotation;
	public float velocityYMin;
	public float velocityYMax;
	private Transform myTransform;
	private Rigidbody2D rb;
	public ParticleSystem psSmoke;
	private GameObject warning;
	private string myTag;
	private bool isVisible;
	private Vector3 screenInWorldPointMin;
	private Vector3 screenInWorldPointMax;
	private int facingY;

	private const int WARNING_ID = 0;
	private const float SCREEN_MIN_Y = 0.9f;
	private const float SCREEN_MAX_Y = 0.9f;

	private void Awake ()
	{
		// Caches the inspector tag so OnEnable can restore it after FixedUpdate has set a frozen
		// gear to Untagged.
		myTag = tag;
	}

	private void OnEnable ()
	{
		// Find player object
		if(player == null)
		{
			player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
		}

		if(myTransform == null)
		{
			myTransform = transform;
		}

		if(rb == null)
		{
			rb = GetComponent<Rigidbody2D>();
		}

		psSmoke.gameObject.SetActive(true);
		isVisible = false;
		screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
		screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		facingY = 1;

		// A gear reused from the pool may still be frozen, so physics, tag and the sorting orders
		// saved in FreezeByCollision are restored here.
		if(freezeByColl.frozen)
		{
			rb.isKinematic = false;
			tag = myTag;

			for(int i=0; i<freezeByColl.spriteRends.Length; i++)
			{
				freezeByColl.spriteRends[i].sortingOrder = freezeByColl.spriteRendsOrder[i];
			}

			freezeByColl.frozen = false;
		}

		// No warning is requested before the pooler finishes loading, so a gear enabled during
		// loading shows none.
		if(!ObjectPoolerScript.current.loadingObjectsDone)
		{
			return;
		}

		warning = ObjectPoolerScript.current.GetPooledObject(WARNING_ID);

		if(warning == null)
		{
			return;
		}

		warning.transform.position = new Vector2(screenInWorldPointMax.x-0.5f, myTransform.position.y);
		warning.SetActive(true);
	}

	private void FixedUpdate ()
	{
		if(warning != null)
		{
			if(warning.activeInHierarchy)
			{
				screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
				warning.transform.position = new Vector2(screenInWorldPointMax.x-0.5f, myTransform.position.y);
			}
		}

		if(freezeByColl.frozen)
		{
			rb.velocity = Vector2.zero;
			rb.isKinematic = true;
			tag = "Untagged";
			psSmoke.gameObject.SetActive(false);
			return;
		}

		ParticleSystem.MainModule psMain = psSmoke.main;
		psMain.gravityModifier = 0.5f*facingY;

		// speedY*facingY is added to vertical velocity each step, and facingY flips whenever
		// velocity reaches either limit.
		rb.velocity = new Vector2(speedX, rb.velocity.y + speedY*facingY);

		if(rb.velocity.y >= velocityYMax || rb.velocity.y <= velocityYMin)
		{
			facingY *= -1;
		}

		rb.MoveRotation(rb.rotation + speedRotation);
		// Clamps y to 0.9 of each screen bound: with a view spanning y -5 to 5, the gear stays
		// between -4.5 and 4.5.
		rb.position = new Vector2(rb.position.x, Mathf.Clamp(rb.position.y, screenInWorldPointMin.y * SCREEN_MIN_Y, screenInWorldPointMax.y * SCREEN_MAX_Y));
		screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));

		// Deactivates once 8 units left of the view, or while off screen with the player's
		// shockwave active.
		if(myTransform.position.x < screenInWorldPointMin.x-8 || (!isVisible && player.globalShockwave.activeInHierarchy))
		{
			gameObject.SetActive(false);
		}
	}

	private void OnBecameVisible ()
	{
		isVisible = true;

		if(warning != null)
		{
			if(warning.activeInHierarchy)
			{
				// Releases the marker when the gear is first seen; clearing the reference stops
				// FixedUpdate moving it.
				warning.SetActive(false);
				warning = null;
			}
		}
	}

	private void OnBecameInvisible ()
	{
		isVisible = false;
	}

	private void OnDisable ()
	{
		if(warning != null)
		{
			if(warning.activeInHierarchy)
			{
				warning.SetActive(false);
				warning = null;
			}
		}
	}
}
