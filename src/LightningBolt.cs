/*
 * Fires a bolt rightward at speed. When it passes the right screen edge or touches a listed hazard
 * or enemy tag, it stops, turns off its collider and first child, and deactivates 0.25 seconds
 * later.
 */
using UnityEngine;

public class LightningBolt : MonoBehaviour
{
	public float speed;
	private Transform myTransform;
	private Rigidbody2D rb;
	private Collider2D coll;
	private bool isDisabling;
	private float disableTime;

	private void OnEnable ()
	{
		if(myTransform == null)
		{
			myTransform = transform;
		}

		if(rb == null)
		{
			rb = GetComponent<Rigidbody2D>();
		}

		if(coll == null)
		{
			coll = GetComponent<Collider2D>();
		}

		coll.enabled = true;
		myTransform.GetChild(0).gameObject.SetActive(true);
		isDisabling = false;
		rb.velocity = new Vector2(speed, 0);
	}

	private void Update ()
	{
		Vector3 screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

		// isDisabling stops the fade timer being restarted on later frames or further hits.
		if(myTransform.position.x > screenInWorldPointMax.x && !isDisabling)
		{
			DisableLightningBolt();
		}

		if(isDisabling && Time.time >= disableTime)
		{
			gameObject.SetActive(false);
		}
	}

	private void OnTriggerEnter2D (Collider2D other)
	{
		if(other.CompareTag("Enemy") || other.CompareTag("EnemyEvilShaman") || other.CompareTag("HazardBomb") || other.CompareTag("HazardGear"))
		{
			if(!isDisabling)
			{
				DisableLightningBolt();
			}
		}
	}

	private void DisableLightningBolt ()
	{
		rb.velocity = Vector2.zero;
		coll.enabled = false;
		myTransform.GetChild(0).gameObject.SetActive(false);
		disableTime = Time.time + 0.25f;
		isDisabling = true;
	}
}
