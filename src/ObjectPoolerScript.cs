/*
 * Keeps one list of reusable instances per prefab in pooledObjects, reachable through the static
 * current. CreateObjects must run before any method that reads pool. Loading coroutines toggle
 * each instance on for a frame and then off again. loadingObjectsDone stays false while they run,
 * so other scripts can wait for it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolerScript : MonoBehaviour
{
	public static ObjectPoolerScript current;
	public GameObject[] pooledObjects;
	public int[] count;
	public bool willGrow = true;
	public bool loadObjects = true;
	private List<GameObject>[] pool;
	public Transform myTransform;
	public bool loadingObjectsDone;
	public bool loadingWeaponsDone;

	private void Awake ()
	{
		current = this;
		// The pooler and all its parented instances survive scene loads.
		DontDestroyOnLoad(gameObject);
		myTransform = transform;
	}

	public void CreateObjects ()
	{
		StartCoroutine(CreatingObjects());
	}

	private IEnumerator CreatingObjects ()
	{
		loadingObjectsDone = false;
		pool = new List<GameObject>[pooledObjects.Length];

		for(int i=0; i<pooledObjects.Length; i++)
		{
			pool[i] = new List<GameObject>();

			// count must have at least as many entries as pooledObjects; count[i] instances are
			// made for prefab i.
			for(int j=0; j<count[i]; j++)
			{
				GameObject temp = Instantiate(pooledObjects[i]);
				temp.transform.parent = myTransform;
				pool[i].Add(temp);

				temp.SetActive(true);

				// With loadObjects false, no frame passes between activating and deactivating an
				// instance.
				if(loadObjects)
				{
					yield return null;
				}

				temp.SetActive(false);

				if(loadObjects)
				{
					yield return null;
				}
			}
		}

		yield return null;

		loadingObjectsDone = true;
	}

	public void LoadObjects ()
	{
		StartCoroutine(LoadingObjects());
	}

	private IEnumerator LoadingObjects ()
	{
		loadingObjectsDone = false;
		loadObjects = true;

		for(int i=0; i<pool.Length; i++)
		{
			for(int j=0; j<pool[i].Count; j++)
			{
				pool[i][j].SetActive(true);

				yield return null;

				pool[i][j].SetActive(false);

				yield return null;
			}
		}

		yield return null;

		loadingObjectsDone = true;
	}

	public void CreateWeapons (int id, int count)
	{
		StartCoroutine(CreatingWeapons(id, count));
	}

	private IEnumerator CreatingWeapons (int id, int count)
	{
		loadingWeaponsDone = false;

		// Only tops the list up: asking for 10 with 4 already pooled makes 6 more, and asking for
		// 3 makes none.
		count -= pool[id].Count;

		if(count > 0)
		{
			for(int j=0; j<count; j++)
			{
				GameObject temp = Instantiate(pooledObjects[id]);
				temp.transform.parent = transform;
				pool[id].Add(temp);

				temp.SetActive(true);

				yield return null;

				temp.SetActive(false);
			}

			yield return null;
		}

		loadingWeaponsDone = true;
	}

	public GameObject GetPooledObject (int id)
	{
		// Returns the first inactive instance. If all are in use, it grows the list when willGrow
		// is set, otherwise it returns null.
		for(int i=0; i<pool[id].Count; i++)
		{
			if(!pool[id][i].activeInHierarchy)
			{
				return pool[id][i];
			}
		}

		if(willGrow)
		{
			GameObject temp = Instantiate(pooledObjects[id]);
			temp.transform.parent = myTransform;
			temp.SetActive(false);
			pool[id].Add(temp);

			return temp;
		}

		return null;
	}

	public void MoveObjectsToStart (float distance)
	{
		// Move all objects back
		for(int i=0; i<pool.Length; i++)
		{
			for(int j=0; j<pool[i].Count; j++)
			{
				if(pool[i][j].activeInHierarchy)
				{
					Transform enemyTransform = pool[i][j].transform;

					// Objects that have been reparented elsewhere are skipped, since their parent
					// is expected to move them.
					if(enemyTransform.parent == myTransform)
					{
						enemyTransform.position = new Vector2(enemyTransform.position.x-distance, enemyTransform.position.y);

						// Besides their position, pool index 2 and 54 objects have their posMinX
						// and posMaxX shifted by the same distance.
						if(i == 2)
						{
							EnemySkullguard skullguard = pool[i][j].GetComponent<EnemySkullguard>();
							skullguard.posMaxX -= distance;
							skullguard.posMinX -= distance;
						}
						else if(i == 54)
						{
							GroundMoveHorizontal groundH = pool[i][j].GetComponent<GroundMoveHorizontal>();
							groundH.posMaxX -= distance;
							groundH.posMinX -= distance;
						}
					}
				}
			}
		}
	}

	public void ReturnChildren (Transform parent)
	{
		// Reparenting removes the child from parent, so childCount drops each pass and the loop
		// ends.
		while(parent.childCount > 0)
		{
			Transform child = parent.GetChild(0);
			child.parent = myTransform;
			child.gameObject.SetActive(false);
		}
	}

	public void DisableObjects ()
	{
		if(this != null)
		{
			StartCoroutine(DisablingObjects());
		}
	}

	private IEnumerator DisablingObjects ()
	{
		loadingObjectsDone = false;

		// Disable everything from the pool
		for(int i=0; i<pool.Length; i++)
		{
			for(int j=0; j<pool[i].Count; j++)
			{
				if(i == 6 || i == 7)
				{
					// Children of index 6 and 7 instances are moved back under the pooler before
					// those instances are deactivated.
					ReturnChildren(pool[i][j].transform);
				}

				pool[i][j].SetActive(false);
			}
		}

		yield return null;

		// Collection runs one frame after everything is deactivated.
		System.GC.Collect();

		yield return null;

		loadingObjectsDone = true;
	}
}
