/*
 * Per-run statistics record holding time, score, distances, kill, death and pickup counters, and
 * flags for special feats. It has no base class and no logic, so other code creates it with new
 * and fills the fields. No field has an initializer, so numbers start at zero, bools at false and
 * the date at null.
 */
using UnityEngine;

public class StatsToSave
{
    /// <summary>
    /// Stored as text; nothing here parses or formats it, so its shape is set by whoever fills it.
    /// </summary>
    public string date;
    /// <summary>
    /// gameTime and redDragonFlightTime are the only floats; the other counters are whole ints.
    /// </summary>
    public float gameTime;
    public int score;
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
    public int diamonds;
    public int powerUpWeapons;
    public int powerUpMagicScrolls;
    public int blockedEnemyBullets;

    /// <summary>
    /// From here the fields mix ints, floats and bools; as plain public fields they carry no
    /// checks, so any rule about their values lives in the code that sets them.
    /// </summary>
    public bool noNeedForBoost;
    public bool noNeedForBoostSet;
    public float redDragonFlightTime;
    public bool dragonPower;
    public int evilShamanKillsByLightningBird;
    public int enemiesKilledByLightningBirdSingleFlight;
    public bool lightningDestroyer;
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
    public int usedMagicScrolls;
    public int usedSuperWeapons;
    public int destroyedEnemiesByType;
    public int discoveredGrounds;
    public int rocketLauncherStreak;
    public int rocketSpecialist;

}
