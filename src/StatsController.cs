/*
 * Collects per-run gameplay counters and merges them into the persistent SaveManager state.
 * Gameplay code reaches the component through the static instance to bump public fields or call
 * small helpers: Death, the bitmask setters, NoNeedForBoost, LightningDestroyer and ShadowNinja.
 * SaveTempStats copies the run into a snapshot. SaveStatistics folds it into the statistical
 * arrays as maxima, sums and averages. SaveAchievements marks achievements done from per-run
 * thresholds, cumulative totals or completed bitmasks. Awake restores two bitmasks from saved
 * achievement values, so they build up across runs instead of restarting each time.
 */
using UnityEngine;
using System;
public class StatsController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if more than one instance wakes, the last one wins.
    /// </summary>
    public static StatsController instance;

    public int score;
    /// <summary>
    /// These three distances are kept as best-ever values in statistical slots 0 to 2, not summed.
    /// </summary>
    public int redDragonDistance;
    public int lightningBirdDistance;
    public int shadowProtectionDistance;
    public int enemiesKilled;
    public int evilShamanKills;
    public int enemiesKilledByJump;
    public int enemiesKilledByRocketLauncher;
    public int enemiesKilledByFlamethrower;
    public int enemiesKilledByFrostGun;
    public int enemiesKilledByLaserGun;
    public int enemiesKilledByRedDragon;
    public int enemiesKilledByLightningBird;
    public int bombsDestroyed;
    public int gearsDestroyed;
    public int deathByEnemyBullet;
    public int deathByEnemyHit;
    public int deathByEvilShaman;
    public int deathByFalling;
    /// <summary>
    /// Used both as a best-run value (slot 17) and as a running total (slot 18).
    /// </summary>
    public int diamonds;
    public int powerUpWeapons;
    public int powerUpMagicScrolls;
    public int blockedEnemyBullets;
    /// <summary>
    /// Private and false until NoNeedForBoost runs; feeds achievement 6 and the snapshot.
    /// </summary>
    bool noNeedForBoost;
    /// <summary>
    /// Set by NoNeedForBoost and only copied into the snapshot here.
    /// </summary>
    public bool noNeedForBoostSet;
    public float redDragonFlightTime; //in sec
    public bool dragonPower;
    public int evilShamanKillsByLightningBird;
    /// <summary>
    /// Reset to zero by LightningDestroyer when a flight ends with fewer than 5 kills; compared
    /// against achievement 19.
    /// </summary>
    public int enemiesKilledByLightningBirdSingleFlight;
    /// <summary>
    /// Only copied into the snapshot in this class.
    /// </summary>
    public bool lightningDestroyer;
    /// <summary>
    /// Set true by ShadowNinja; only copied into the snapshot here.
    /// </summary>
    public bool shadowProtectionIsActive;
    public int enemiesKilledInShadowProtection;
    public int distanceTraveledByTeleport;
    public int gearsDestroyedByLaserGun;
    public int evilShamanKillsByFrostGun;
    public int mineTrap;
    public int backflipCount;
    public bool nowYouAreSamurai;
    public int enemiesKilledByBow;
    public int enemiesKilledBySword;
    public int brokenDefense;
    /// <summary>
    /// Bitmask filled by UsedMagicScrolls; starts at zero each run.
    /// </summary>
    public int usedMagicScrolls;
    /// <summary>
    /// Bitmask seeded in Awake from achievement 8's saved value, so bits carry over between runs.
    /// </summary>
    public int usedSuperWeapons;
    /// <summary>
    /// Bitmask filled by DestroyedEnemiesByType; starts at zero each run.
    /// </summary>
    public int destroyedEnemiesByType;
    /// <summary>
    /// Bitmask seeded in Awake from achievement 30's saved value.
    /// </summary>
    public int discoveredGrounds;
    public int rocketLauncherStreak;
    public int rocketSpecialist;


    /// <summary>
    /// Set true by SaveTempStats; nothing in this class clears it.
    /// </summary>
    public bool saveTempStatsData;

    /// <summary>
    /// Merges this run's counters into SaveManager's statistical data and saves it. Calling it
    /// twice for one run counts the run twice.
    /// </summary>
    public void SaveStatistics()
    {
        if (SaveManager.Instance == null)
        {
            // Without a SaveManager nothing is recorded.
            return;
        }
        // Strict comparison means a tie keeps the older best score and date.
        if (score > SaveManager.Instance.state.statisticalDataBestScore.score)
        {
            SaveManager.Instance.state.statisticalDataBestScore.score = score;
            SaveManager.Instance.state.statisticalDataBestScore.date = System.DateTime.Now.ToString("yyyy-MM-dd");
        }
        // Total distance grows by the run's score, and the average in slot 24 is derived from it.
        SaveManager.Instance.state.statisticalDataTotalDistance += score;
        // Slots 0 to 2 hold best-ever values, so a shorter flight leaves them unchanged.
        if (redDragonDistance > SaveManager.Instance.state.statisticalDataArray[0])
        {
            SaveManager.Instance.state.statisticalDataArray[0] = redDragonDistance;
        }
        if (lightningBirdDistance > SaveManager.Instance.state.statisticalDataArray[1])
        {
            SaveManager.Instance.state.statisticalDataArray[1] = lightningBirdDistance;
        }
        if (shadowProtectionDistance > SaveManager.Instance.state.statisticalDataArray[2])
        {
            SaveManager.Instance.state.statisticalDataArray[2] = shadowProtectionDistance;
        }
        // Slots 3 to 15, 22 and 23 accumulate. The statement order does not matter because each
        // slot is written once.
        SaveManager.Instance.state.statisticalDataArray[3] += enemiesKilled;
        SaveManager.Instance.state.statisticalDataArray[4] += evilShamanKills;
        SaveManager.Instance.state.statisticalDataArray[5] += enemiesKilledByJump;
        SaveManager.Instance.state.statisticalDataArray[6] += enemiesKilledByRocketLauncher;
        SaveManager.Instance.state.statisticalDataArray[7] += enemiesKilledByFlamethrower;
        SaveManager.Instance.state.statisticalDataArray[8] += enemiesKilledByFrostGun;
        SaveManager.Instance.state.statisticalDataArray[9] += enemiesKilledByLaserGun;
        SaveManager.Instance.state.statisticalDataArray[10] += enemiesKilledByRedDragon;
        SaveManager.Instance.state.statisticalDataArray[11] += enemiesKilledByLightningBird;
        SaveManager.Instance.state.statisticalDataArray[22] += bombsDestroyed;
        SaveManager.Instance.state.statisticalDataArray[23] += gearsDestroyed;
        SaveManager.Instance.state.statisticalDataArray[12] += deathByEnemyBullet;
        SaveManager.Instance.state.statisticalDataArray[13] += deathByEnemyHit;
        SaveManager.Instance.state.statisticalDataArray[14] += deathByEvilShaman;
        SaveManager.Instance.state.statisticalDataArray[15] += deathByFalling;
        // Slot 16 counts runs. It is incremented before the averages below, so they include this
        // run.
        SaveManager.Instance.state.statisticalDataArray[16]++;
        // Time.timeSinceLevelLoad is in seconds, so total game time and the average in slot 25 are
        // seconds.
        SaveManager.Instance.state.statisticalDataTotalGameTime += Time.timeSinceLevelLoad;
        if (diamonds > SaveManager.Instance.state.statisticalDataArray[17])
        {
            SaveManager.Instance.state.statisticalDataArray[17] = diamonds;
        }
        SaveManager.Instance.state.statisticalDataArray[18] += diamonds;
        SaveManager.Instance.state.statisticalDataArray[20] += powerUpWeapons;
        SaveManager.Instance.state.statisticalDataArray[21] += powerUpMagicScrolls;
        // Integer average: total distance 10000 over 4 runs stores 2500. The cast drops any
        // fraction.
        SaveManager.Instance.state.statisticalDataArray[24] = (int)(SaveManager.Instance.state.statisticalDataTotalDistance / SaveManager.Instance.state.statisticalDataArray[16]);
        SaveManager.Instance.state.statisticalDataArray[25] = (int)(SaveManager.Instance.state.statisticalDataTotalGameTime / SaveManager.Instance.state.statisticalDataArray[16]);
        // Saving happens once, after every slot is updated.
        SaveManager.Instance.Save();
    }

    public void Death(int death)
    {
        // Codes 1 to 3 map to hit, shaman and falling; 0 and any unknown code count as an enemy
        // bullet.
        switch (death)
        {
            case 0:
            default:
                deathByEnemyBullet++;
                break;
            case 1:
                deathByEnemyHit++;
                break;
            case 2:
                deathByEvilShaman++;
                break;
            case 3:
                deathByFalling++;
                break;
        }
    }

    public void SaveAchievements()  //Wszystkie osiągnięcia ktore w tym czasie trwania gry zostaly spełnione zostaną oficjalnie
                                    //oznaczone jako zaliczone
    {
        // No SaveManager means no achievement changes.
        if (SaveManager.Instance == null)
        {
            return;
        }
        //i - 0
        if (!SaveManager.Instance.state.achievementDataArray[0].done && score > SaveManager.Instance.state.achievementDataArray[0].limitValue)
        {
            // Slots 0 to 2 are separate score thresholds checked independently, so one high run
            // can complete several at once. The comparison is strict, so a score equal to the
            // limit does not count.
            SaveManager.Instance.state.achievementDataArray[0].done = true;
        }

        //i - 1
        if (!SaveManager.Instance.state.achievementDataArray[1].done && score > SaveManager.Instance.state.achievementDataArray[1].limitValue)
        {
            SaveManager.Instance.state.achievementDataArray[1].done = true;
        }

        //i - 2
        if (!SaveManager.Instance.state.achievementDataArray[2].done && score > SaveManager.Instance.state.achievementDataArray[2].limitValue)
        {
            SaveManager.Instance.state.achievementDataArray[2].done = true;
        }

        //i - 3
        if (!SaveManager.Instance.state.achievementDataArray[3].done)
        {
            // Cumulative achievement: the run adds to the saved value. For example, value 4000
            // plus score 1200 gives 5200, which meets a limit of 5000. Once done, the value stops
            // growing.
            SaveManager.Instance.state.achievementDataArray[3].value += score;
            if (SaveManager.Instance.state.achievementDataArray[3].value >= SaveManager.Instance.state.achievementDataArray[3].limitValue)
            {
                SaveManager.Instance.state.achievementDataArray[3].done = true;
            }
        }

        //i - 4
        if (!SaveManager.Instance.state.achievementDataArray[4].done && blockedEnemyBullets >= SaveManager.Instance.state.achievementDataArray[4].limitValue)
        {
            // Per-run threshold: only this run's blocked bullets count, and nothing is stored.
            SaveManager.Instance.state.achievementDataArray[4].done = true;
        }

        //i - 5
        if (!SaveManager.Instance.state.achievementDataArray[5].done)
        {
            // Cumulative, like slot 3, using bombs destroyed.
            SaveManager.Instance.state.achievementDataArray[5].value += bombsDestroyed;
            if (SaveManager.Instance.state.achievementDataArray[5].value >= SaveManager.Instance.state.achievementDataArray[5].limitValue)
            {
                SaveManager.Instance.state.achievementDataArray[5].done = true;
            }
        }

        //i - 6
        if (!SaveManager.Instance.state.achievementDataArray[6].done)
        {
            // Takes the flag directly. The done guard means a later false can never undo it.
            SaveManager.Instance.state.achievementDataArray[6].done = noNeedForBoost;
        }

        //i - 7
        if (!SaveManager.Instance.state.achievementDataArray[7].done && usedMagicScrolls == SaveManager.Instance.state.achievementDataArray[7].limitValue)
        {
            // Equality against a bitmask: limitValue must equal the exact set of required bits.
            // For example, scrolls 0, 1 and 2 give 7. An extra bit would also fail the match.
            SaveManager.Instance.state.achievementDataArray[7].done = true;
        }

        //i - 8
        SaveManager.Instance.state.achievementDataArray[8].value = usedSuperWeapons;
        // The mask is written to value on every save, even when already done, so Awake can restore
        // it next run. Completion needs an exact match with limitValue.
        if (!SaveManager.Instance.state.achievementDataArray[8].done && usedSuperWeapons == SaveManager.Instance.state.achievementDataArray[8].limitValue)
        {
            SaveManager.Instance.state.achievementDataArray[8].done = true;
        }

        //i - 9
        if (!SaveManager.Instance.state.achievementDataArray[9].done)
        {
            // Cumulative over falling deaths.
            SaveManager.Instance.state.achievementDataArray[9].value += deathByFalling;
            if (SaveManager.Instance.state.achievementDataArray[9].value >= SaveManager.Instance.state.achievementDataArray[9].limitValue)
            {
                SaveManager.Instance.state.achievementDataArray[9].done = true;
            }
        }

        //i - 10
        if (!SaveManager.Instance.state.achievementDataArray[10].done && evilShamanKills >= SaveManager.Instance.state.achievementDataArray[10].limitValue)
        {
            // Per-run shaman kills.
            SaveManager.Instance.state.achievementDataArray[10].done = true;
        }

        //i - 11
        if (!SaveManager.Instance.state.achievementDataArray[11].done && enemiesKilledByJump >= SaveManager.Instance.state.achievementDataArray[11].limitValue)
        {
            // Per-run jump kills. The same counter also feeds the cumulative slot 12.
            SaveManager.Instance.state.achievementDataArray[11].done = true;
        }

        //i - 12
        if (!SaveManager.Instance.state.achievementDataArray[12].done)
        {
            SaveManager.Instance.state.achievementDataArray[12].value += enemiesKilledByJump;
            if (SaveManager.Instance.state.achievementDataArray[12].value >= SaveManager.Instance.state.achievementDataArray[12].limitValue)
            {
                // Cumulative jump kills across runs.
                SaveManager.Instance.state.achievementDataArray[12].done = true;
            }
        }

        //i - 13
        if (!SaveManager.Instance.state.achievementDataArray[13].done && destroyedEnemiesByType == SaveManager.Instance.state.achievementDataArray[13].limitValue)
        {
            // Exact-match bitmask of enemy types. It is not persisted, so it must be completed
            // within one run.
            SaveManager.Instance.state.achievementDataArray[13].done = true;
        }

        //i - 14
        if (!SaveManager.Instance.state.achievementDataArray[14].done && redDragonFlightTime >= SaveManager.Instance.state.achievementDataArray[14].limitValue)
        {
            // Flight time is a float in seconds, compared against the stored limit.
            SaveManager.Instance.state.achievementDataArray[14].done = true;
        }

        //i - 15
        if (!SaveManager.Instance.state.achievementDataArray[15].done && lightningBirdDistance > SaveManager.Instance.state.achievementDataArray[15].limitValue)
        {
            // Strict comparison, unlike most per-run checks here.
            SaveManager.Instance.state.achievementDataArray[15].done = true;
        }

        //i - 16
        if (!SaveManager.Instance.state.achievementDataArray[16].done)
        {
            // Same one-way flag pattern as slot 6.
            SaveManager.Instance.state.achievementDataArray[16].done = dragonPower;
        }

        //i - 17
        if (!SaveManager.Instance.state.achievementDataArray[17].done)
        {
            SaveManager.Instance.state.achievementDataArray[17].value += evilShamanKillsByLightningBird;
            if (SaveManager.Instance.state.achievementDataArray[17].value >= SaveManager.Instance.state.achievementDataArray[17].limitValue)
            {
                // Cumulative shaman kills by the bird.
                SaveManager.Instance.state.achievementDataArray[17].done = true;
            }
        }

        //i - 18
        if (!SaveManager.Instance.state.achievementDataArray[18].done)
        {
            SaveManager.Instance.state.achievementDataArray[18].value += enemiesKilledByRedDragon;
            if (SaveManager.Instance.state.achievementDataArray[18].value >= SaveManager.Instance.state.achievementDataArray[18].limitValue)
            {
                // Cumulative red dragon kills.
                SaveManager.Instance.state.achievementDataArray[18].done = true;
            }
        }

        //i - 19
        if (!SaveManager.Instance.state.achievementDataArray[19].done && enemiesKilledByLightningBirdSingleFlight >= SaveManager.Instance.state.achievementDataArray[19].limitValue)
        {
            // Per-run value; LightningDestroyer resets it after flights below 5 kills, so only a
            // qualifying flight's count survives.
            SaveManager.Instance.state.achievementDataArray[19].done = true;
        }

        //i - 20
        if (!SaveManager.Instance.state.achievementDataArray[20].done && shadowProtectionDistance >= SaveManager.Instance.state.achievementDataArray[20].limitValue)
        {
            // Per-run distance under shadow protection.
            SaveManager.Instance.state.achievementDataArray[20].done = true;
        }

        //i - 21
        if (!SaveManager.Instance.state.achievementDataArray[21].done && enemiesKilledInShadowProtection >= SaveManager.Instance.state.achievementDataArray[21].limitValue)
        {
            // Per-run kills under shadow protection; ShadowNinja resets it when a protection ends
            // below 5.
            SaveManager.Instance.state.achievementDataArray[21].done = true;
        }

        //i - 22
        if (!SaveManager.Instance.state.achievementDataArray[22].done)
        {
            SaveManager.Instance.state.achievementDataArray[22].value += distanceTraveledByTeleport;
            if (SaveManager.Instance.state.achievementDataArray[22].value >= SaveManager.Instance.state.achievementDataArray[22].limitValue)
            {
                // Cumulative teleport distance.
                SaveManager.Instance.state.achievementDataArray[22].done = true;
            }
        }

        //i - 23
        if (!SaveManager.Instance.state.achievementDataArray[23].done && rocketLauncherStreak >= SaveManager.Instance.state.achievementDataArray[23].limitValue)
        {
            // Per-run streak threshold.
            SaveManager.Instance.state.achievementDataArray[23].done = true;
        }

        //i - 24
        if (!SaveManager.Instance.state.achievementDataArray[24].done)
        {
            SaveManager.Instance.state.achievementDataArray[24].value += enemiesKilledByFlamethrower;
            if (SaveManager.Instance.state.achievementDataArray[24].value >= SaveManager.Instance.state.achievementDataArray[24].limitValue)
            {
                // Cumulative flamethrower kills.
                SaveManager.Instance.state.achievementDataArray[24].done = true;
            }
        }

        //i - 25
        if (!SaveManager.Instance.state.achievementDataArray[25].done)
        {
            SaveManager.Instance.state.achievementDataArray[25].value += gearsDestroyedByLaserGun;
            if (SaveManager.Instance.state.achievementDataArray[25].value >= SaveManager.Instance.state.achievementDataArray[25].limitValue)
            {
                // Cumulative gears destroyed by laser gun.
                SaveManager.Instance.state.achievementDataArray[25].done = true;
            }
        }

        //i - 26
        if (!SaveManager.Instance.state.achievementDataArray[26].done && evilShamanKillsByFrostGun >= SaveManager.Instance.state.achievementDataArray[26].limitValue)
        {
            // Per-run shaman kills by frost gun.
            SaveManager.Instance.state.achievementDataArray[26].done = true;
        }

        //i - 28
        if (!SaveManager.Instance.state.achievementDataArray[28].done && diamonds >= SaveManager.Instance.state.achievementDataArray[28].limitValue)
        {
            // Per-run diamonds. EditDiamondsStatsAndAchievementsAfterPurchase rechecks this slot
            // with the doubled amount.
            SaveManager.Instance.state.achievementDataArray[28].done = true;
        }

        //i - 29
        if (!SaveManager.Instance.state.achievementDataArray[29].done)
        {
            SaveManager.Instance.state.achievementDataArray[29].value += diamonds;
            if (SaveManager.Instance.state.achievementDataArray[29].value >= SaveManager.Instance.state.achievementDataArray[29].limitValue)
            {
                // Cumulative diamonds across runs.
                SaveManager.Instance.state.achievementDataArray[29].done = true;
            }
        }

        //i - 30
        SaveManager.Instance.state.achievementDataArray[30].value = discoveredGrounds;
        // Same persist-then-exact-match pattern as slot 8, using discovered grounds.
        if (!SaveManager.Instance.state.achievementDataArray[30].done && discoveredGrounds == SaveManager.Instance.state.achievementDataArray[30].limitValue)
        {
            SaveManager.Instance.state.achievementDataArray[30].done = true;
        }

        //i - 31
        if (!SaveManager.Instance.state.achievementDataArray[31].done)
        {
            SaveManager.Instance.state.achievementDataArray[31].value += mineTrap;
            if (SaveManager.Instance.state.achievementDataArray[31].value >= SaveManager.Instance.state.achievementDataArray[31].limitValue)
            {
                // Cumulative mine trap count.
                SaveManager.Instance.state.achievementDataArray[31].done = true;
            }
        }

        //i - 32
        if (!SaveManager.Instance.state.achievementDataArray[32].done && backflipCount >= SaveManager.Instance.state.achievementDataArray[32].limitValue && score > 1500)
        {
            // Also needs a score above the fixed 1500, in addition to the backflip limit.
            SaveManager.Instance.state.achievementDataArray[32].done = true;
        }

        //i - 35
        if (!SaveManager.Instance.state.achievementDataArray[35].done)
        {
            // One-way flag like slots 6 and 16.
            SaveManager.Instance.state.achievementDataArray[35].done = nowYouAreSamurai;
        }

        //i - 36
        if (!SaveManager.Instance.state.achievementDataArray[36].done)
        {
            SaveManager.Instance.state.achievementDataArray[36].value += enemiesKilledByBow;
            if (SaveManager.Instance.state.achievementDataArray[36].value >= SaveManager.Instance.state.achievementDataArray[36].limitValue)
            {
                // Cumulative bow kills.
                SaveManager.Instance.state.achievementDataArray[36].done = true;
            }
        }

        //i - 37
        if (!SaveManager.Instance.state.achievementDataArray[37].done)
        {
            SaveManager.Instance.state.achievementDataArray[37].value += enemiesKilledBySword;
            if (SaveManager.Instance.state.achievementDataArray[37].value >= SaveManager.Instance.state.achievementDataArray[37].limitValue)
            {
                // Cumulative sword kills.
                SaveManager.Instance.state.achievementDataArray[37].done = true;
            }
        }

        //i - 38
        if (!SaveManager.Instance.state.achievementDataArray[38].done)
        {
            SaveManager.Instance.state.achievementDataArray[38].value += enemiesKilled;
            if (SaveManager.Instance.state.achievementDataArray[38].value >= SaveManager.Instance.state.achievementDataArray[38].limitValue)
            {
                // Cumulative total kills.
                SaveManager.Instance.state.achievementDataArray[38].done = true;
            }
        }

        //i - 39
        if (!SaveManager.Instance.state.achievementDataArray[39].done)
        {
            SaveManager.Instance.state.achievementDataArray[39].value += brokenDefense;
            if (SaveManager.Instance.state.achievementDataArray[39].value >= SaveManager.Instance.state.achievementDataArray[39].limitValue)
            {
                // Cumulative broken defenses.
                SaveManager.Instance.state.achievementDataArray[39].done = true;
            }
        }

        //i - 40
        if (!SaveManager.Instance.state.achievementDataArray[40].done && rocketSpecialist >= SaveManager.Instance.state.achievementDataArray[40].limitValue)
        {
            // Per-run threshold on the rocket specialist counter.
            SaveManager.Instance.state.achievementDataArray[40].done = true;
        }

        // All achievement changes are saved in one call at the end.
        SaveManager.Instance.Save();
    }

    public void NoNeedForBoost() //ustawia na false jesli gracz musi skorzystać z wzmocnienia
    {
        // True only if no weapon or scroll power-up was picked up before this call. Pickups after
        // the call do not change it unless the method runs again.
        noNeedForBoost = powerUpWeapons == 0 && powerUpMagicScrolls == 0;
        noNeedForBoostSet = true;
    }

    //Osiagniecie Lightning Destroyer
    public void LightningDestroyer()
    {
        // A flight with 5 or more kills keeps its count for achievement 19; weaker flights start
        // the count again from zero.
        if (enemiesKilledByLightningBirdSingleFlight < 5)
        {
            enemiesKilledByLightningBirdSingleFlight = 0;
        }
    }

    //Osiagniecie Shadow ninja
    public void ShadowNinja()
    {
        // Below 5 kills the count restarts and the active flag is set; at 5 or more both are left
        // as they are.
        if (enemiesKilledInShadowProtection < 5)
        {
            enemiesKilledInShadowProtection = 0;
            shadowProtectionIsActive = true;
        }
    }

    public void UsedMagicScrolls(int index)
    {
        // Each index sets one bit, so repeats are harmless. For example, indices 0 and 2 give 1 |
        // 4 = 5. C# masks an int shift count to its low 5 bits, so index 32 sets bit 0 again.
        usedMagicScrolls |= 1 << index;
    }

    public void UsedSuperWeapons(int index)
    {
        // Same bit setting; the result also persists through achievement 8's value.
        usedSuperWeapons |= 1 << index;
    }

    public void DestroyedEnemiesByType(int index)
    {
        // Bit per enemy type, checked against achievement 13 by exact match.
        destroyedEnemiesByType |= 1 << index;
    }

    public void DiscoveredGrounds(int index)
    {
        // Bit per ground, persisted through achievement 30's value.
        discoveredGrounds |= 1 << index;
    }

    public void EditDiamondsStatsAndAchievementsAfterPurchase() //Ta metoda musi byc zawsze wykonana po SaveStatistics() !!!!
    {
        // Doubles the run's diamonds on top of what SaveStatistics recorded. With 30 diamonds, the
        // best becomes at least 60, and slot 18 receives a second 30 for a total of 60. It does
        // not call Save.
        if (diamonds * 2 > SaveManager.Instance.state.statisticalDataArray[17])
        {
            SaveManager.Instance.state.statisticalDataArray[17] = diamonds * 2;
        }
        SaveManager.Instance.state.statisticalDataArray[18] += diamonds;

        // Rechecks the per-run diamond achievement with the doubled amount.
        if (!SaveManager.Instance.state.achievementDataArray[28].done && diamonds * 2 >= SaveManager.Instance.state.achievementDataArray[28].limitValue)
        {
            SaveManager.Instance.state.achievementDataArray[28].done = true;
        }
    }

    //SaveTempStats->SaveStatistics->SaveAchievements
    public void SaveTempStats(int score, int diamonds)
    {
        // Each call replaces any earlier snapshot with a fresh object. Nothing here calls Save, so
        // the snapshot stays in memory until a later Save.
        SaveManager.Instance.state.gameStatsTempSave = new StatsToSave();
        SaveManager.Instance.state.gameStatsTempSave.date = System.DateTime.Now.ToString("yyyy-MM-dd");
        SaveManager.Instance.state.gameStatsTempSave.gameTime = Time.timeSinceLevelLoad;
        // Uses the score parameter, which shadows the score field.
        SaveManager.Instance.state.gameStatsTempSave.score = score;
        SaveManager.Instance.state.gameStatsTempSave.redDragonDistance = redDragonDistance;
        SaveManager.Instance.state.gameStatsTempSave.lightningBirdDistance = lightningBirdDistance;
        SaveManager.Instance.state.gameStatsTempSave.shadowProtectionDistance = shadowProtectionDistance;
        SaveManager.Instance.state.gameStatsTempSave.enemiesKilled = enemiesKilled;
        SaveManager.Instance.state.gameStatsTempSave.evilShamanKills = evilShamanKills;
        SaveManager.Instance.state.gameStatsTempSave.enemiesKilledByJump = enemiesKilledByJump;
        SaveManager.Instance.state.gameStatsTempSave.enemiesKilledByRocketLauncher = enemiesKilledByRocketLauncher;
        SaveManager.Instance.state.gameStatsTempSave.enemiesKilledByFlamethrower = enemiesKilledByFlamethrower;
        SaveManager.Instance.state.gameStatsTempSave.enemiesKilledByFrostGun = enemiesKilledByFrostGun;
        SaveManager.Instance.state.gameStatsTempSave.enemiesKilledByLaserGun = enemiesKilledByLaserGun;
        SaveManager.Instance.state.gameStatsTempSave.enemiesKilledByRedDragon = enemiesKilledByRedDragon;
        SaveManager.Instance.state.gameStatsTempSave.enemiesKilledByLightningBird = enemiesKilledByLightningBird;
        SaveManager.Instance.state.gameStatsTempSave.bombsDestroyed = bombsDestroyed;
        SaveManager.Instance.state.gameStatsTempSave.gearsDestroyed = gearsDestroyed;
        SaveManager.Instance.state.gameStatsTempSave.deathByEnemyBullet = deathByEnemyBullet;
        SaveManager.Instance.state.gameStatsTempSave.deathByEnemyHit = deathByEnemyHit;
        SaveManager.Instance.state.gameStatsTempSave.deathByEvilShaman = deathByEvilShaman;
        SaveManager.Instance.state.gameStatsTempSave.deathByFalling = deathByFalling;
        // Likewise uses the diamonds parameter rather than the field.
        SaveManager.Instance.state.gameStatsTempSave.diamonds = diamonds;
        SaveManager.Instance.state.gameStatsTempSave.powerUpWeapons = powerUpWeapons;
        SaveManager.Instance.state.gameStatsTempSave.powerUpMagicScrolls = powerUpMagicScrolls;
        SaveManager.Instance.state.gameStatsTempSave.blockedEnemyBullets = blockedEnemyBullets;
        SaveManager.Instance.state.gameStatsTempSave.noNeedForBoost = noNeedForBoost;
        SaveManager.Instance.state.gameStatsTempSave.noNeedForBoostSet = noNeedForBoostSet;
        SaveManager.Instance.state.gameStatsTempSave.redDragonFlightTime = redDragonFlightTime;
        SaveManager.Instance.state.gameStatsTempSave.dragonPower = dragonPower;
        SaveManager.Instance.state.gameStatsTempSave.evilShamanKillsByLightningBird = evilShamanKillsByLightningBird;
        SaveManager.Instance.state.gameStatsTempSave.enemiesKilledByLightningBirdSingleFlight = enemiesKilledByLightningBirdSingleFlight;
        SaveManager.Instance.state.gameStatsTempSave.lightningDestroyer = lightningDestroyer;
        SaveManager.Instance.state.gameStatsTempSave.shadowProtectionIsActive = shadowProtectionIsActive;
        SaveManager.Instance.state.gameStatsTempSave.enemiesKilledInShadowProtection = enemiesKilledInShadowProtection;
        SaveManager.Instance.state.gameStatsTempSave.distanceTraveledByTeleport = distanceTraveledByTeleport;
        SaveManager.Instance.state.gameStatsTempSave.gearsDestroyedByLaserGun = gearsDestroyedByLaserGun;
        SaveManager.Instance.state.gameStatsTempSave.evilShamanKillsByFrostGun = evilShamanKillsByFrostGun;
        SaveManager.Instance.state.gameStatsTempSave.mineTrap = mineTrap;
        SaveManager.Instance.state.gameStatsTempSave.backflipCount = backflipCount;
        SaveManager.Instance.state.gameStatsTempSave.nowYouAreSamurai = nowYouAreSamurai;
        SaveManager.Instance.state.gameStatsTempSave.enemiesKilledByBow = enemiesKilledByBow;
        SaveManager.Instance.state.gameStatsTempSave.enemiesKilledBySword = enemiesKilledBySword;
        SaveManager.Instance.state.gameStatsTempSave.brokenDefense = brokenDefense;
        SaveManager.Instance.state.gameStatsTempSave.usedMagicScrolls = usedMagicScrolls;
        SaveManager.Instance.state.gameStatsTempSave.usedSuperWeapons = usedSuperWeapons;
        SaveManager.Instance.state.gameStatsTempSave.destroyedEnemiesByType = destroyedEnemiesByType;
        SaveManager.Instance.state.gameStatsTempSave.discoveredGrounds = discoveredGrounds;
        SaveManager.Instance.state.gameStatsTempSave.rocketLauncherStreak = rocketLauncherStreak;
        SaveManager.Instance.state.gameStatsTempSave.rocketSpecialist = rocketSpecialist;

        // Marks that a snapshot was taken; nothing in this class resets it.
        saveTempStatsData = true;
    }

    private void Awake()
    {
        // Exposes this component to other code before any Start runs.
        instance = this;
        if (SaveManager.Instance != null)
        {
            // Restores the persistent bitmask so new bits add to those from earlier runs.
            usedSuperWeapons = SaveManager.Instance.state.achievementDataArray[8].value;
        }
        if (SaveManager.Instance != null)
        {
            // Same restore for discovered grounds.
            discoveredGrounds = SaveManager.Instance.state.achievementDataArray[30].value;
        }
    }
}
