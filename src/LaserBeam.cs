/*
 * Draws a brief flickering beam from the player's laserBeamSpawn to the right screen edge and
 * deactivates it 0.2 seconds after enabling.
 */
using UnityEngine;

public class LaserBeam : MonoBehaviour
{
	private PlayerController player;
	private Transform myTransform;
	private LineRenderer lineRend;
	private int i;
	private float disableTime;
	private Color[] availableColors = 
	{
		new Color(1, 0.5490196f, 0),
		new Color(1, 0.7568628f, 0.1450981f)
	};

	private void OnEnable ()
	{
		// Find player object
		if(player == null && GameObject.FindWithTag("Player") != null)
		{
			player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
		}

		if(myTransform == null)
		{
			myTransform = transform;
		}

		if(lineRend == null)
		{
			lineRend = GetComponent<LineRenderer>();
		}

		i = 0;
		disableTime = Time.time + 0.2f;
	}

	private void Update ()
	{
		Vector3 screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		lineRend.SetPosition(0, new Vector2(player.laserBeamSpawn.position.x, player.laserBeamSpawn.position.y));
		lineRend.SetPosition(1, new Vector2(screenInWorldPointMax.x, player.laserBeamSpawn.position.y));
		// Centres the object between the spawn point and the screen edge, e.g. spawn x 2 and edge
		// x 10 give x 6.
		myTransform.position = new Vector2((screenInWorldPointMax.x + player.laserBeamSpawn.position.x) / 2, player.laserBeamSpawn.position.y);

		Color col1, col2;

		// Even frames draw both colours at alpha 0.2 and odd frames at alpha 1, so the beam
		// flickers each frame.
		if(i%2 == 0)
		{
			col1 = availableColors[0];
			col1.a = 0.2f;
			col2 = availableColors[1];
			col2.a = 0.2f;
		}
		else
		{
			col1 = availableColors[0];
			col1.a = 1;
			col2 = availableColors[1];
			col2.a = 1;
		}
		lineRend.startColor = col1;
		lineRend.endColor = col2;

		i++;

		if(Time.time >= disableTime)
		{
			gameObject.SetActive(false);
		}
	}
}
