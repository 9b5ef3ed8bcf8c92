/*
 * Deactivates its object when its trigger meets a collider whose tag is in otherObjects,
 * optionally with a pooled explosion and optionally deactivating the other object too. It then
 * records the kill in StatsController. otherObjects and destroyOther are parallel arrays read by
 * the same index, and only the first matching tag is handled.
 */
using UnityEngine;

public class DestroyByCollision : MonoBehaviour
{
	public FreezeByCollision freezeByColl;
	public string[] otherObjects;
	public bool[] destroyOther;
	public int explosionId;
	public bool explosionDisabled = false;

	private Transform myTransform;

	public int objectId;

	void OnEnable()
	{
		if (myTransform == null) 
		{
			myTransform = transform;
		}

        // Trigger messages still reach a disabled behaviour, so collisions keep working.
        enabled = false;
	}

    void OnTriggerEnter2D(Collider2D other)
    {
		if (freezeByColl != null) 
		{
			if (freezeByColl.frozen) 
			{
				return;
			}
		}

		// An inactive collider is skipped, so it neither destroys this object nor adds to the
		// stats.
		if (!other.gameObject.activeInHierarchy) 
		{
			return;
		}

		for (int i = 0; i < otherObjects.Length; i++) 
		{
			if (other.CompareTag (otherObjects [i])) 
			{	
				if (!explosionDisabled) 
				{
					GameObject explosion = ObjectPoolerScript.current.GetPooledObject (explosionId);

					// With the pool exhausted the method returns before anything is deactivated or
					// counted, so this object survives the hit.
					if (explosion == null)
						return;
					
					explosion.transform.position = myTransform.position;
					explosion.SetActive (true);
				}

				gameObject.SetActive(false);

				if (destroyOther [i]) 
				{
					other.gameObject.SetActive (false);
				}

				// Stats are skipped when no StatsController exists and for hits by
				// GlobalShockwave.
				if (StatsController.instance != null) 
				{
					if (!other.CompareTag ("GlobalShockwave")) 
					{
						if (gameObject.CompareTag ("Enemy")) 
						{
							StatsController.instance.enemiesKilled++;

							if (other.CompareTag ("Rocket")) 
							{
								StatsController.instance.enemiesKilledByRocketLauncher++;
							}
							else if (other.CompareTag ("Fireball")) 
							{
								StatsController.instance.enemiesKilledByFlamethrower++;
							}
							else if (other.CompareTag ("LaserBeam")) 
							{
								StatsController.instance.enemiesKilledByLaserGun++;
							}
							else if (other.CompareTag ("LightningBolt")) 
							{
								// A lightning bolt kill adds to both the total and the
								// single-flight counter.
								StatsController.instance.enemiesKilledByLightningBird++;
								StatsController.instance.enemiesKilledByLightningBirdSingleFlight++;
							}

							// objectId is matched against pool ids to count kills per enemy type;
							// other ids count only in the general totals.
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

							// The equipped weapon from the save state adds a bow kill for any of
							// four bows or a sword kill for the katana, whatever tag the hitting
							// object carries.
							switch (SaveManager.Instance.state.activeWeapon) 
							{
							case PlayerItems.WOODEN_BOW_ID:
							case PlayerItems.LONGBOW_ID:
							case PlayerItems.STEEL_BOW_ID:
							case PlayerItems.CROSSBOW_ID:

								StatsController.instance.enemiesKilledByBow++;
								break;
							case PlayerItems.KATANA_ID:
								StatsController.instance.enemiesKilledBySword++;
								break;
							}
						}
						else if (gameObject.CompareTag ("HazardBomb")) 
						{
							StatsController.instance.bombsDestroyed++;
						}
						else if (gameObject.CompareTag ("HazardGear"))
                        {
							StatsController.instance.gearsDestroyed++;

							if (other.CompareTag ("LaserBeam"))
                            {
								StatsController.instance.gearsDestroyedByLaserGun++;
							}
                        }
						else if (gameObject.CompareTag ("EnemyBullet"))
                        {
							StatsController.instance.blockedEnemyBullets++;
                        }
                    }
				}

				// Returning after the first match means a tag listed twice in otherObjects is
				// handled once.
				return;
			}
		}
    }
}
