/*
 * On a trigger with a collider whose tag is at index i of otherObjects, spawns pool explosion
 * explosionIds[i] at that collider and deactivates the collider, leaving this object in place.
 * Nothing happens while frozen or when the pool is empty.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour
{
	public FreezeByCollision freezeByColl;
	public string[] otherObjects;
    public int[] explosionIds;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (freezeByColl != null) 
		{
			if (freezeByColl.frozen) 
			{
				return;
			}
		}

		for (int i = 0; i < otherObjects.Length; i++) 
		{
			if (other.CompareTag (otherObjects [i])) 
			{			
				GameObject explosion = ObjectPoolerScript.current.GetPooledObject (explosionIds[i]);

				if (explosion == null)
					return;
					
				explosion.transform.position = other.transform.position;
				explosion.SetActive (true);
				other.gameObject.SetActive (false);

				return;
			}
		}
	}
}
