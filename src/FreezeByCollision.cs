/*
 * Handles an object hit by a frostbolt. The first hit takes an ice effect from the pool and sets
 * the frozen flag, which enemy scripts such as EnemySkyrider read to halt themselves. It also
 * raises the sprites' sorting order and records kill statistics based on the tag and objectId. One
 * second later, IceExplosionTimer hides the ice and the object and shows an explosion at its
 * position.
 */
using UnityEngine;

public class FreezeByCollision : MonoBehaviour {

    public EnemyEvilShaman evilShaman;
    public SpriteRenderer[] spriteRends;
    public int[] spriteRendsOrder;
    public bool frozen;

    private GameObject ice;

    /// <summary>
    /// Compared against ObjectPoolerInventory constants to pick the per-type kill counter.
    /// </summary>
    public int objectId;

    void OnTriggerEnter2D(Collider2D other) {

        if (other.CompareTag("Frostbolt")) {
            if (!frozen) {
                ice = ObjectPoolerScript.current.GetPooledObject(ObjectPoolerInventory.Frozen);
                // If the pool is empty, the object is not frozen at all and stays hittable.
                if (ice == null) {
                    return;
                }

                ice.transform.position = transform.position;
                ice.SetActive(true);

                frozen = true;
                // Gives the first renderer order 4, the next 3 and so on. EnemySkyrider restores
                // the original orders from spriteRendsOrder.
                for (int i = 0; i < spriteRends.Length; i++) {
                    spriteRends[i].sortingOrder = 4 - i;
                }

                Invoke("IceExplosionTimer", 1.0f);

                // Enemies and the shaman count as kills, and bombs and gears are counted
                // separately. Any other tag still freezes but records nothing.
                if (gameObject.CompareTag("Enemy") || gameObject.CompareTag("EnemyEvilShaman")) {
                    StatsController.instance.enemiesKilled++;
                    if (gameObject.CompareTag("EnemyEvilShaman")) {
                        StatsController.instance.evilShamanKills++;
                        StatsController.instance.evilShamanKillsByFrostGun++;

                        // A shaman frozen while its shield object is active also counts as
                        // breaking its defense.
                        if (evilShaman.shield.activeInHierarchy)
                            StatsController.instance.brokenDefense++;

                    } // if gameObject Evil Shaman...

                    StatsController.instance.enemiesKilledByFrostGun++;

                    switch (objectId) {
                        case ObjectPoolerInventory.Skyrider:
                            StatsController.instance.DestroyedEnemiesByType(EnemiesDestroyed.Skyrider);
                            break;

                        case ObjectPoolerInventory.Katon:
                            StatsController.instance.DestroyedEnemiesByType(EnemiesDestroyed.Katon);
                            break;

                        case ObjectPoolerInventory.Kawahige:
                            StatsController.instance.DestroyedEnemiesByType(EnemiesDestroyed.Kawahige);
                            break;

                        case ObjectPoolerInventory.FireSpirit:
                            StatsController.instance.DestroyedEnemiesByType(EnemiesDestroyed.FireSpirit);
                            break;

                        case ObjectPoolerInventory.BoarWarrior:
                            StatsController.instance.DestroyedEnemiesByType(EnemiesDestroyed.BoarWarrior);
                            break;

                        case ObjectPoolerInventory.DharkHound:
                            StatsController.instance.DestroyedEnemiesByType(EnemiesDestroyed.DarkHound);
                            break;

                        case ObjectPoolerInventory.FireNinja:
                            StatsController.instance.DestroyedEnemiesByType(EnemiesDestroyed.FireNinja);
                            break;
                    } // switch...

                    if (StatsController.instance.shadowProtectionIsActive) {
                        StatsController.instance.enemiesKilledInShadowProtection++;
                    }
                }
                else if (gameObject.CompareTag("HazardBomb")) {
                    StatsController.instance.bombsDestroyed++;
                }
                else if (gameObject.CompareTag("HazardGear")) {
                    StatsController.instance.gearsDestroyed++;
                }
            }
        }
    } // OnTriggerEnter2D...

    /// <summary>
    /// Runs from the Invoke one second after freezing. The position is still read after
    /// deactivation to place the explosion.
    /// </summary>
    void IceExplosionTimer() {
        ice.SetActive(false);
        gameObject.SetActive(false);

        // No explosion available: the object shatters without one, as the freeze path allows.
        GameObject explosion = ObjectPoolerScript.current.GetPooledObject(ObjectPoolerInventory.FrozenExplosion);
        if (explosion == null) {
            return;
        }
        explosion.transform.position = transform.position;
        explosion.SetActive(true);
    }

} // FreezeByCollision...
