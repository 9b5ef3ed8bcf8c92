/*
 * Keeps the dragon fire emitter on the player's dragonFireSpawn point each frame while the dragon
 * power-up is active, once the object pool has finished loading.
 */
using UnityEngine;

public class DragonFire : MonoBehaviour
{
	private PlayerController player;
	private Transform myTransform;

	void OnEnable()
	{
		if (player == null) 
		{
			player = GameObject.FindWithTag ("Player").GetComponent<PlayerController> ();
		}

		if (myTransform == null) 
		{
			myTransform = transform;
		}
	}

	void Update()
	{
		if (!ObjectPoolerScript.current.loadingObjectsDone) 
		{
			return;
		}

		if (player.powerUps.dragonIsActive) 
		{
			myTransform.position = player.dragonFireSpawn.position;
		}
	}
}
