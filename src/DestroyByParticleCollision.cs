/*
 * Counts particle hits on its object per tag. Once a tag's count reaches its limit, it spawns a
 * pooled explosion, removes the object and records the kill in StatsController. otherObjects,
 * hitLimits and the hit counters are parallel arrays by index. Counters are sized in Awake and
 * zeroed in every OnEnable, so each activation starts from zero.
 */
using UnityEngine;

public class DestroyByParticleCollision : MonoBehaviour
{
	public string[] otherObjects;
	public int[] hitLimits;
	private int[] hitsByParticle;

	public int explosionId;

	private Transform myTransform;

	public int objectId;

	public EnemyEvilShaman evilShaman;

	void Awake()
	{
		hitsByParticle = new int[hitLimits.Length];
	}

	void OnEnable()
	{
		if (myTransform == null) 
		{
			myTransform = transform;
		}

		for (int i = 0; i < hitsByParticle.Length; i++) 
		{
			hitsByParticle [i] = 0;
		}
	}

	void OnParticleCollision(GameObject other)
	{
		for (int i = 0; i < otherObjects.Length; i++) 
		{
			if (other.CompareTag (otherObjects [i])) 
			{
				hitsByParticle [i]++;

				// With a limit of 3 the third matching particle destroys the object. If the pool
				// has no explosion the method returns with the count kept, so a later hit tries
				// again.
				if (hitsByParticle [i] >= hitLimits [i]) 
				{
					GameObject explosion = ObjectPoolerScript.current.GetPooledObject (explosionId);

					if (explosion == null)
						return;

					explosion.transform.position = myTransform.position;
					explosion.SetActive (true);

					// When an evil shaman is linked, its Destroy(false) handles removal instead of
					// plain deactivation.
					if(evilShaman == null)
					{
						gameObject.SetActive (false);
					}
					else
					{
						evilShaman.Destroy (false);
					}						

					// The shaman tag counts as an enemy here too, and a shaman kill also adds to
					// evilShamanKills and sets dragonPower.
					if (gameObject.CompareTag ("Enemy") || gameObject.CompareTag ("EnemyEvilShaman")) 
					{
						StatsController.instance.enemiesKilled++;

						if (gameObject.CompareTag ("EnemyEvilShaman")) 
						{
							StatsController.instance.evilShamanKills++;
							StatsController.instance.dragonPower = true;
						}

						// DragonFire is the only particle source given its own kill counter.
						if (other.CompareTag ("DragonFire")) 
						{
							StatsController.instance.enemiesKilledByRedDragon++;
						}

						switch (objectId) 
						{
						case ObjectPoolerInventory.Skyrider:
							StatsController.instance.DestroyedEnemiesByType (EnemiesDestroyed.Skyrider);
							break;
						case ObjectPoolerInventory.Katon:
							StatsController.instance.DestroyedEnemiesByType (EnemiesDestroyed.Katon);
							break;
						case ObjectPoolerInventory.Kawahige:
							StatsController.instance.DestroyedEnemiesByType (EnemiesDestroyed.Kawahige);
							break;
						case ObjectPoolerInventory.FireSpirit:
							StatsController.instance.DestroyedEnemiesByType (EnemiesDestroyed.FireSpirit);
							break;
						case ObjectPoolerInventory.BoarWarrior:
							StatsController.instance.DestroyedEnemiesByType (EnemiesDestroyed.BoarWarrior);
							break;
						case ObjectPoolerInventory.DharkHound:
							StatsController.instance.DestroyedEnemiesByType (EnemiesDestroyed.DarkHound);
							break;
						case ObjectPoolerInventory.FireNinja:
							StatsController.instance.DestroyedEnemiesByType (EnemiesDestroyed.FireNinja);
							break;
						}

						if (StatsController.instance.shadowProtectionIsActive) 
						{
							StatsController.instance.enemiesKilledInShadowProtection++;
						}
					}
					else if (gameObject.CompareTag ("HazardBomb")) 
					{
						StatsController.instance.bombsDestroyed++;
					}
					else if (gameObject.CompareTag ("HazardGear"))
                    {
						StatsController.instance.gearsDestroyed++;
					}
					else if (gameObject.CompareTag ("EnemyBullet"))
                    {
						StatsController.instance.blockedEnemyBullets++;
                    }
				}

				return;
			}
		}
	}
}
